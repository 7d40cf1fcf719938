/*
 * Shows a ranking ladder for a tier's race series, with the player placed among the opponents
 * around their current step, and animates the player overtaking the row above. Show caches each
 * row's starting position. SetForTier restores those positions, fills five rows from the tier's
 * race data, and sets trophies, colors and the progress bar. AnimateForNext then swaps the player
 * with the row above and advances the bar. Rows stay in screen order in items, index 0 being the
 * best rank, and playerItemIndex tracks the player's row.
 */
using UnityEngine;
using System;
using DG.Tweening;
using DG.Tweening.Core;
using System.Collections.Generic;

public class RankingWindow : Window, IEscapeBackable
{
    public Transform body;
    public SpriteRenderer characterPic;
    public Sprite inactiveBG, activeBG, playerBG;
    public Sprite trophyGold, trophySilver, trophyBronze;
    public Transform itemParent;
    /// <summary>
    /// World positions of the rows captured at the first Show, used to undo the moves made by
    /// AnimateForNext.
    /// </summary>
    private List<Vector3> itemPositions;
	
    public RankingWindowItem[] items;
    /// <summary>
    /// Index into items of the player's row; SwapPlayerInfo decrements it as the player moves up.
    /// </summary>
    private int playerItemIndex;

    public ParticleSystem particles;
    public ProgressBar bar;
    /// <summary>
    /// Bar fractions before and after the coming step, both set by SetForTier and tweened between
    /// in AnimateForNext.
    /// </summary>
    private float barProgressInitial, barProgressNext;
    private Action onButtonPress;
    public GameObject gratsGroup;
    public GameObject nonGratsGroup;

    public Color playerColor;
    public Color color;
	
    /// <summary>
    /// Set true only by EnableEscape when the animation sequence completes; AnimateForNext clears
    /// it again.
    /// </summary>
    private bool escapeEnabled = false;

    public RankingWindow()
    {
    }

    private void SetColor()
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].SetColor(this.color);
        }
    }

    /// <summary>
    /// Runs mid-animation after the rows have crossed on screen. Trophies belong to ranks, so their
    /// sprites are exchanged, while the row objects swap places in items to match their new screen
    /// order. It needs playerItemIndex of at least 1.
    /// </summary>
    private void SwapPlayerInfo()
    {
        RankingWindowItem p = items[playerItemIndex];
        RankingWindowItem o = items[playerItemIndex - 1];

        Sprite pt = p.trophyDisplay.sprite;
        Sprite ot = o.trophyDisplay.sprite;

        p.trophyDisplay.sprite = ot;
        o.trophyDisplay.sprite = pt;

        items[playerItemIndex - 1] = p;
        items[playerItemIndex] = o;

        playerItemIndex -= 1;
        SetColor();
        p.SetColor(playerColor);
    }

    private void BounceUp()
    {
        items[playerItemIndex].trophyDisplay.transform.DOScale(1.134f * Vector3.one, 0.5f);
    }

    /// <summary>
    /// offsetForAnim false treats the player as one step further, for showing the ranking without
    /// the overtaking animation. o shifts the player's row: -1 below step 2 (player in the bottom
    /// row), 0 in the middle, and 1, 2 and 3 at MaxStep - 1, MaxStep and MaxStep + 1.
    /// </summary>
    public void SetForTier(int tier, bool offsetForAnim = true)
    {
        // Needs itemPositions, which is filled in Show, so Show must have run once before this
        // call.
        SetItemPositions();
        var manager = RaceManager.Instance;
        InfluenceRaceGroup data = manager.GetTierData(tier).influenceRaceGroup;

        int step = data.CurrentStep;

        if (!offsetForAnim) step += 1;

        int o = 0;
        if (step < 2)
        {
            o = -1;
        }
        else if (step == data.MaxStep - 2)
        {
            o = 0;
        }
        else if (step == data.MaxStep - 1)
        {
            o = 1;
        }
        else if (step == data.MaxStep)
        {
            o = 2;
        }
        else if (step == data.MaxStep + 1)
        {
            o = 3;
        }

        // With MaxStep 20 and step 10, o is 0 and topOfList is 9. The row below the player shows
        // races[8] in items[4] at position 13, the player is items[3] at position 12, and races[9]
        // to races[11] fill items[2] to items[0] at positions 11 to 9.
        int toEnd = data.MaxStep - step;

        int topOfList = toEnd - 1 + o;

        int startBeatStep = step - 1;

        int startAbove = startBeatStep - 1 - o;

        int endBelow = startBeatStep + 2 - o;

        // Rows are filled from index 4 upward: 1 + o opponents below the player, then the player,
        // then 3 - o opponents above, five rows in all. At step MaxStep + 1, o is 3 and the player
        // lands in items[0] at position 1 with the gold trophy.
        int itemIndex = 4;

        for (int i = startAbove; i < startBeatStep; i++)
        {
            Opponent opp = data.races[i].GetOpponent();
            items[itemIndex].Set(topOfList + itemIndex, opp.Name, CarManager.Instance.GetCar(opp.carParams.id).displayName, GetTrophy(topOfList + itemIndex), null);
            itemIndex--;
        }

        items[itemIndex].Set(topOfList + itemIndex, PlayerData.Name, CarManager.Instance.CurrentPlayerCarData.displayName, GetTrophy(topOfList + itemIndex), null);
        playerItemIndex = itemIndex;
        itemIndex--;

        for (int i = startBeatStep; i <= endBelow; i++)
        {
            Opponent opp = data.races[i].GetOpponent();
            items[itemIndex].Set(topOfList + itemIndex, opp.Name, CarManager.Instance.GetCar(opp.carParams.id).displayName, GetTrophy(topOfList + itemIndex), null);
            itemIndex--;
        }

        // The bar shows progress before the coming step: step 10 of 20 starts at 0.45 with the
        // label 9 / 20, and AnimateForNext tweens it to 0.5.
        barProgressInitial = (float)(step - 1) / (float)data.MaxStep;
        barProgressNext = (float)step / (float)data.MaxStep;
        bar.Init();
        bar.Set(this.barProgressInitial);
        bar.SetText(string.Format("{0} / {1}", step - 1, data.MaxStep));

        this.gratsGroup.SetActive(false);

        // All rows get the normal color first, then the player's row is overridden.
        SetColor();
        this.items[playerItemIndex].SetColor(this.playerColor);
    }

    public void AnimateForNext(int tier)
    {
        // Escape stays blocked until the sequence's OnComplete calls EnableEscape.
        escapeEnabled = false;
        if (items[playerItemIndex] != null)
        {
            RankingWindowItem p = items[playerItemIndex];
            RankingWindowItem o = items[playerItemIndex - 1];

            // Position labels are swapped before the rows move, so each label already shows the
            // rank its row is about to take.
            string pPos = p.positionDisplay.tmPro.text;
            string oPos = o.positionDisplay.tmPro.text;
            p.positionDisplay.SetText(oPos);
            o.positionDisplay.SetText(pPos);

            Transform pt = items[playerItemIndex].transform;
            var originalPosition = pt.localPosition;
            // Pushes the player's row to z -3 for the animation; the next SetForTier restores the
            // cached position, z included.
            pt.SetLocalPositionZ(-3);

            Transform ot = items[playerItemIndex - 1].transform;
            var ft = ot.localPosition;

            Sequence s = DOTween.Sequence();
            // From with SetRelative makes the body start 720 units above its current spot and
            // slide back into place.
            s.Append(body.DOLocalMoveY(720, 0.3f).From().SetRelative());
            s.Append(pt.DOScale(1.2f * Vector3.one, 0.3f));
            // The two rows exchange heights in the same 0.25 s, while the bar tweens from its
            // initial to its next fraction.
            s.Append(pt.DOLocalMoveY(ft.y, 0.25f).SetEase(Ease.Linear));
            s.Join(ot.DOLocalMoveY(originalPosition.y, 0.25f).SetEase(Ease.Linear));
            s.Join(DOTween.To(new DOSetter<float>(x => { bar.Set(x); }), barProgressInitial, barProgressNext, 0.25f));
            var data = RaceManager.Instance.GetTierData(tier).influenceRaceGroup;
            int step = data.CurrentStep;
            // The label is set at once from CurrentStep rather than following the bar tween.
            bar.SetText(string.Format("{0} / {1}", step, data.MaxStep));
            // 1.25 s equals 0.3 + 0.3 + 0.25 + 0.25 + 0.15, the moment the 0.96 squeeze ends, so
            // the data swap happens after the rows have crossed.
            s.InsertCallback(1.25f, SwapPlayerInfo);
            s.Append(pt.DOScale(1f * Vector3.one, 0.25f).SetEase(Ease.InSine));
            s.Append(itemParent.DOScale(0.96f * Vector3.one, 0.15f).SetEase(Ease.OutSine).OnComplete(BounceUp));
            s.Append(itemParent.DOScale(1f * Vector3.one, 0.15f).SetEase(Ease.InSine));
            s.OnComplete(() => EnableEscape());
            SetColor();
            p.SetColor(this.playerColor);
        }
        MenuAudio.instance.PlaySwish();
        this.gratsGroup.SetActive(true);
    }

    /// <summary>
    /// Only ranks 1 to 3 get a trophy; any other rank returns null, leaving the trophy renderer
    /// without a sprite.
    /// </summary>
    public Sprite GetTrophy(int position)
    {
        switch(position)
        {
            case 1: return trophyGold;
            case 2: return trophySilver;
            case 3: return trophyBronze;
        }
        return null;
    }

    public void SetButtonAction(Action onButtonPress)
    {
        this.onButtonPress = onButtonPress;
    }

    /// <summary>
    /// The callback is optional and runs before the window hides.
    /// </summary>
    private void ButtonAction()
    {
        if(onButtonPress != null)
        {
            onButtonPress();
        }

        Hide();
    }

    private void EnableEscape()
    {
        this.escapeEnabled = true;
    }

    /// <summary>
    /// Captures positions once per window instance and later calls keep that capture, so rows must
    /// be at rest the first time Show runs.
    /// </summary>
    private void GetItemPositions()
    {
        if(this.itemPositions == null)
        {
            itemPositions = new List<Vector3>();
            for(int i = 0; i < items.Length; i ++)
            {
                itemPositions.Add(items[i].transform.position);
            }
        }
    }

    private void SetItemPositions()
    {
        for(int i = 0; i < items.Length; i ++)
        {
            items[i].transform.position = itemPositions[i];
        }
    }
	
	// Attach/detach from escape button handling.
	public override void Show()  {
		base.Show();
		EscapeButtonHandler.Register(this);

        GetItemPositions();
	}

	public override void Hide()  {
		base.Hide();
		EscapeButtonHandler.Deregister(this);
	}
	
	// Implementation of IEscapeBackable
	public void EscapeButtonAction() {
		// Escape is ignored until the ranking animation has finished.
		if (escapeEnabled)
		{
			Hide();
		}
	}
	
    private void OnGUI()
    {
        // Debug controls: the first previews tier 1 as if the step were already reached, and the
        // others set tier 1's CurrentStep to fixed values.
        if (Global.debugGUIEnabled)
        {
            if (GUIGrid.Button(12, 4, "ROAWR"))
            {
                SetForTier(1, false);
                Show();
            }

            if (GUIGrid.Button(12, 5, "Set0"))
            {
                RaceManager.Instance.GetTierData(1).influenceRaceGroup.CurrentStep = 0;
            }

            if (GUIGrid.Button(12, 6, "Set1"))
            {
                RaceManager.Instance.GetTierData(1).influenceRaceGroup.CurrentStep = 1;
            }

            if (GUIGrid.Button(12, 7, "Set2"))
            {
                RaceManager.Instance.GetTierData(1).influenceRaceGroup.CurrentStep = 2;
            }

            if (GUIGrid.Button(12, 8, "Set3"))
            {
                RaceManager.Instance.GetTierData(1).influenceRaceGroup.CurrentStep = 3;
            }

            if (GUIGrid.Button(13, 4, "Set20"))
            {
                RaceManager.Instance.GetTierData(1).influenceRaceGroup.CurrentStep = 20;
            }

            if (GUIGrid.Button(13, 5, "Set21"))
            {
                RaceManager.Instance.GetTierData(1).influenceRaceGroup.CurrentStep = 21;
            }

            if (GUIGrid.Button(13, 6, "Set22"))
            {
                RaceManager.Instance.GetTierData(1).influenceRaceGroup.CurrentStep = 22;
            }

            if (GUIGrid.Button(13, 7, "Set23"))
            {
                RaceManager.Instance.GetTierData(1).influenceRaceGroup.CurrentStep = 23;
            }

            if (GUIGrid.Button(13, 8, "Set24"))
            {
                RaceManager.Instance.GetTierData(1).influenceRaceGroup.CurrentStep = 24;
            }
        }
    }

    private void mb(float x)
    {
        bar.Set(x);
    }
}
