/*
 * One row of the daily race list: it shows the zero-padded day, the win reward as cash or premium
 * currency, and a completion mark chosen by the DailyState. SetDaily fills the row and then calls
 * RefreshCompletion, which can also be called alone later. SetAnimatedBusted is a separate path:
 * it sets the check mark and tweens the busted picture's alpha from 0 to 1 with DOTween. When the
 * tween completes, it shows the completion slot.
 */
using UnityEngine;
using DG.Tweening;

public class DailyListItem : ButtonListItem {
    const string DailyPrefabPath = "Prefabs/DailyListItem";

    #region members
    public SpritableTextMeshPro rewardAmountDisplay;
    public SpritableTextMeshPro dayText;
    
    public SpriteRenderer completionPic;
    public GameObject completionSlot;
    public GameObject activeLabel;
    public SpriteRenderer icon;
    public Transform rewardGroup;
    
    Material charPicBaseMaterial;

    public SpriteRenderer bustedPic;
    
    Vector3 bustedInitialScale;
    #endregion

    #region Unity Events
    
    void Update()
    {
    }
    
    #endregion
	
    #region statics
	public static DailyListItem CreateDaily()
    {
        return CreationHelper.Spawn<DailyListItem>(DailyPrefabPath, Vector3.zero);
    }
    #endregion
    
    #region Calls
    /// <summary>
    /// Days below 10 are padded, so day 7 shows as "07" and day 12 as "12". The day string also
    /// becomes itemId.
    /// </summary>
    public void SetDaily(DailyRaceData dailyRace, DailyState state)
    {
        if(dailyRace.day < 10)
        {
            dayText.SetText(string.Format("{0}{1}", "0", dailyRace.day.ToString()));
        }
        else
        {
            dayText.SetText(dailyRace.day.ToString());
        }

        nameDisplay.RefreshWithParams(new string[] { string.Empty });
        this.itemId = dailyRace.day.ToString();

        Reward winReward = dailyRace.winReward;
        
        // Cash wins whenever it is positive; otherwise the premium amount is shown, even if it is
        // zero. Both use the "n0" pattern, so 12500 gets group separators and no decimals.
        if (winReward.Cash > 0)
        {
            icon.sprite = MenuSprites.Instance.GetCurrencySprite(MenuSprites.CurrencySpriteType.CashBig);
            rewardAmountDisplay.SetText(winReward.Cash.ToString("n0", FormatHelper.numberFormatter));
        }
        else
        {
            icon.sprite = MenuSprites.Instance.GetCurrencySprite(MenuSprites.CurrencySpriteType.PremiumOrangeBig);
            rewardAmountDisplay.SetText(winReward.PremiumCurrency.ToString("n0", FormatHelper.numberFormatter));
        }

        RefreshCompletion(state);
    }
    
    /// <summary>
    /// Active and ActiveFailed change only the sprite. They leave completionSlot and the picture's
    /// color as earlier calls set them, so results depend on the previous state.
    /// </summary>
    public void RefreshCompletion(DailyState state)
    {
        switch (state)
        {
            case DailyState.Inactive:
                completionPic.sprite = null;
                completionSlot.SetActive(true);
                break;
            case DailyState.Active:
                completionPic.sprite = null;
                break;
            case DailyState.ActiveFailed:
                completionPic.sprite = MenuSprites.Instance.crossSprite;
                break;
            case DailyState.Completed:
                completionPic.sprite = MenuSprites.Instance.checkSprite;
                completionPic.color = Color.white;
                completionSlot.SetActive(true);
                break;
            case DailyState.Failed:
                completionPic.sprite = MenuSprites.Instance.crossSprite;
                completionPic.color = Color.white;
                completionSlot.SetActive(true);
                break;
            default:
                completionPic.sprite = null;
                break;
        }
    }

    /// <summary>
    /// bustedPic is wired in the prefab, like the other pictures.
    /// </summary>
    public void SetAnimatedBusted()
    {
        // The busted picture starts fully transparent, and its scale is recorded before the tween
        // runs.
        completionPic.sprite = MenuSprites.Instance.checkSprite;
        bustedPic.SetSpriteAlpha(0f);
        bustedInitialScale = bustedPic.transform.localScale;

        // The fade starts after 0.5 s and lasts 1 s. The completion slot is null-checked because
        // the row may be destroyed before the tween finishes.
        DOTween.To(Anim, 0.0f, 1.0f, 1.0f).SetDelay(0.5f).OnComplete(()=>
        {
            if(completionSlot)
            {
                completionSlot.SetActive(true);
            }
        });
    }
    
    /// <summary>
    /// DOTween setter: progress 0 to 1 maps directly to the busted picture's alpha.
    /// </summary>
    void Anim(float progress)
    {
        bustedPic.SetSpriteAlpha(progress);
    }
    #endregion
}
