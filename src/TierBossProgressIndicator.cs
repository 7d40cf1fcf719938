/*
 * Shows boss progress within a tier. `Setup` marks defeated bosses with a checkmark, a dimmed line
 * and grayscale. The current boss is shown white without a padlock, and later bosses are gray with
 * a padlock. `AnimateForNext` then pops the current boss's checkmark and, unless that boss is
 * last, unlocks the next padlock with particles.
 */
using UnityEngine;
using DG.Tweening;

public class TierBossProgressIndicator : MonoBehaviour {

	// Properties
	public SpriteRenderer[] tierBossPics;
	public Renderer[] lines;
	public SpriteRenderer[] checkmarks;
	public GameObject[] lockpads;
	public ParticleSystem lockParticles;
	private bool lockpadSet;

	// Refs

	// Fields
	private int currentBossIndex;
	
	// Static methods
	
	// Details
	
	public void Setup(int currentBoss, string[] tierBossIds) {
		for(int i = 0; i < tierBossPics.Length; i++) {
			var tierBossPic = tierBossPics[i];
			// For example, with `currentBoss` 2, bosses 0 and 1 are checked and boss 2 is current.
			if(currentBoss > i) {
				checkmarks[i].enabled = true;
				lines[i].SetMaterialAlpha(0.5f);
				tierBossPic.material.SetFloat("_GrayscaleFactor", 1f);
				// `lockpads[i-1]` belongs to boss i, so the first boss has no padlock.
				if(i > 0) lockpads[i-1].SetActive(false);
			} else {
				checkmarks[i].enabled = false;
				if(i > 0) {
					if(currentBoss != i) {
						lockpads[i-1].SetActive(true);
						tierBossPic.color = new Color(0.5f, 0.5f, 0.5f);
					} else {
						lockpads[i-1].SetActive(false);
						tierBossPic.color = Color.white;
					}
				}
			}
		}


		if(lockParticles) {
			// Places the particles on the first active padlock, which belongs to the nearest
			// locked boss.
			for (int i = 0; i < lockpads.Length; i++)
			{
				if(lockpads[i].activeSelf) {
					lockParticles.transform.SetPositionX(lockpads[i].transform.position.x);
					break;
				}
			}
		}
		currentBossIndex = currentBoss;
	}

	public void AnimateForNext(float delay) {
		this.Invoke(AnimateForNext, delay);
	}

	public void AnimateForNext() {
		Sequence s = DOTween.Sequence ();
		s.Append(DOTween.To(AnimCurrentBossShine, 1, 0, 0.3f));
		s.Append(DOTween.To(AnimCurrentBossGrayscale, 0, 1, 0.3f));
		// `Join` runs the checkmark pop alongside the grayscale tween.
		s.Join(GetCheckmarkAnim(0.3f));
		if(currentBossIndex < tierBossPics.Length - 1)
			s.OnComplete(AnimateForNextBoss);
	}

	private void AnimateForNextBoss() {
		AnimPadlock();
		Sequence s = DOTween.Sequence ();
		s.Join(DOTween.To(AnimCurrentBossColor, 1, 0, 0.3f));
		s.Append(DOTween.To(AnimCurrentBossShine, 1, 0, 0.3f));
		s.Play();
	}

	private void AnimCurrentBossShine(float progress) {
	}

	private void AnimCurrentBossGrayscale(float progress) {
	}

	private void AnimCurrentBossColor(float progress) {
	}

	Tweener GetCheckmarkAnim(float time) {
		checkmarks[currentBossIndex].enabled = true;

		Transform checkTransform = checkmarks[currentBossIndex].transform;

		Vector3 smallScale = checkTransform.localScale;
		// The pop grows from zero back to the checkmark's own scale.
		Vector3 biggerScale = smallScale;

		checkTransform.localScale = Vector3.zero;
		return checkTransform.DOScale(biggerScale, time).SetEase(Ease.OutBack);
	}
	
	private void AnimPadlock() {
		// The padlock at index `currentBossIndex` belongs to the next boss. The padlock drops 200
		// units over 0.5 seconds.
		GameObject lockpad = lockpads[currentBossIndex];
		lockpad.GetComponent<SpriteRenderer>().sprite = MenuSprites.Instance.iconUnlock;
		lockParticles.Emit(20);
		lockpad.transform.DOLocalMoveY(-200f, 0.5f)
			.SetRelative()
			.SetEase(Ease.InExpo);
	}
}
