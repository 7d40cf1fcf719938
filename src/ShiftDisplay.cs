/*
 * Plays a sliding banner animation for an early, perfect or late gear shift, together with a
 * particle burst. Each ShiftDisplayData owns one banner group and its DOTween sequence, and all
 * three share the component's TweenParams. Setup must run, as Start does, before any Play, because
 * it captures the banner's resting scale. Playing one banner first stops the other two, so only
 * one shows at a time.
 */
using UnityEngine;
using DG.Tweening;

public class ShiftDisplay : MonoBehaviour
{
	/// <summary>
	/// Positions are local X values. A banner enters from startX and leaves toward -startX.
	/// </summary>
	[System.Serializable]
	public class TweenParams
	{
		public float startX = 1000;
		public float initialMoveTargetX = 100;
		public float initialMoveTime = 1;
		public float initialMoveBlurDelay = 0.1f;
		public Ease initialMoveEase = Ease.OutSine;
		public float slowMoveTargetX = -100;
		public float slowMoveTime = 1;
		public Ease slowMoveEase = Ease.Linear;
		public float endMoveTime = 1;
		public Ease endMoveEase = Ease.InSine;
	}

	[System.Serializable]
	public class ShiftDisplayData
	{
		public Transform group;
		public SpriteRenderer normalSprite;
		public SpriteRenderer blurredSprite;
		public Sequence seq;
		Vector3 initialScale;
		TweenParams tweenParams;

		public void Setup(TweenParams tweenParams)
		{
			this.tweenParams = tweenParams;
			// Captured before Reset stretches the width, so initialScale is the resting size that
			// the tweens return to.
			initialScale = group.localScale;
			Reset();
		}

		/// <summary>
		/// Cross-fades the two sprites: 0 shows only the normal sprite, and 1 shows only the
		/// blurred one.
		/// </summary>
		void SetBlurred(float blurProgress)
		{
			blurredSprite.SetSpriteAlpha(blurProgress);
			normalSprite.SetSpriteAlpha(1 - blurProgress);
		}

		void Reset()
		{
			group.SetLocalPositionX(tweenParams.startX);
			// The banner starts at double width so that the entry squashes it back to normal size.
			group.localScale = new Vector3(initialScale.x * 2, initialScale.y, initialScale.z);
			SetShine(0);
		}

		void SetShine(float progress)
		{
			normalSprite.material.SetFloat("_Progress", progress);
		}

		public void Play()
		{
			// Kills any running sequence so that two sequences never drive the same transform.
			if (seq != null && seq.IsActive()) seq.Kill();
			Reset();
			seq = DOTween.Sequence();
			// Append starts a phase after the previous one ends, and Join runs alongside it. There
			// are three phases: a fast entry, a slow drift with a shine sweep, and an exit.
			seq.Append(group.DOLocalMoveX(tweenParams.initialMoveTargetX, tweenParams.initialMoveTime).SetEase(tweenParams.initialMoveEase));
			seq.Join(group.DOScale(initialScale, tweenParams.initialMoveTime).SetEase(tweenParams.initialMoveEase));
			// The blur tween is shortened by its delay so it ends with the move. With the
			// defaults, a 0.1 s delay plus a 0.9 s tween finishes at 1 s.
			seq.Join(DOTween.To(SetBlurred, 1, 0, tweenParams.initialMoveTime - tweenParams.initialMoveBlurDelay).SetEase(tweenParams.initialMoveEase).SetDelay(tweenParams.initialMoveBlurDelay));
			seq.Append(group.DOLocalMoveX(tweenParams.slowMoveTargetX, tweenParams.slowMoveTime).SetEase(tweenParams.slowMoveEase));
			seq.Join(DOTween.To(SetShine, 0f, 1f, tweenParams.slowMoveTime).SetEase(Ease.Linear));
			seq.Append(group.DOLocalMoveX(-tweenParams.startX, tweenParams.endMoveTime).SetEase(tweenParams.endMoveEase));
			seq.Join(group.DOScale(new Vector3(initialScale.x * 2, initialScale.y, initialScale.z), tweenParams.endMoveTime).SetEase(tweenParams.endMoveEase));
			seq.Join(DOTween.To(SetBlurred, 0, 1, tweenParams.endMoveTime).SetEase(tweenParams.endMoveEase));
		}

		public void Stop()
		{
			// Resets only when a sequence was running; an idle banner is left where it is.
			if (seq != null && seq.IsActive())
			{
				seq.Kill();
				Reset();
			}
		}
	}

	public TweenParams tweenParams;
	public ShiftDisplayData early;
	public ShiftDisplayData perfect;
	public ShiftDisplayData late;
	public ParticleSystem particles;
	public float particleTime;



	void Start()
	{
		Setup();
	}

	public void Setup()
	{
		early.Setup(tweenParams);
		perfect.Setup(tweenParams);
		late.Setup(tweenParams);
	}

	void Play(ShiftDisplayData displayData)
	{
		early.Stop();
		perfect.Stop();
		late.Stop();
		displayData.Play();
		particles.Clear();
		particles.Play();
		this.Reinvoke(DisableParticles, particleTime);
	}

	public void PlayEarly()
	{
		Play(early);
	}

	public void PlayPerfect()
	{
		Play(perfect);
	}

	public void PlayLate()
	{
		Play(late);
	}

	void DisableParticles()
	{
		particles.Stop();
	}
}
