/*
 * Runs a menu panel for a social key-collection promotion and rebuilds it from PlayerPrefs on
 * every enable. Key codes are kept as one '|'-separated string under KC_IDS, and completion state
 * under KC_COMPLETE, COMMENT_SHARED and FreeCarClaimed. InitKeys, UnlockKeyAnimated and IsLastKey
 * each count the non-empty entries in that string. Once three are present the complete flag is
 * set, and on the animated path the car is bought through CarManager and the garage pane is shown.
 * The open button follows network reachability and SocialMedia's promo status, polling again while
 * offline. Facebook requests and shares go through SocialMedia, logging in first when the session
 * is not valid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class SocialPromotion : MonoBehaviour
{
    /// <summary>
    /// Init assigns this, so it refers to the panel that was initialized most recently.
    /// </summary>
    public static SocialPromotion instance;

    public StringLabel openButtonLabel;

    public BoxCollider openButtonCol;
    public MeshRenderer freeCarMesh;
    public MeshRenderer competitionLogoMesh;
    /// <summary>
    /// Holds three key objects addressed by index; InitKeys only touches indices 0 to 2.
    /// </summary>
    public GameObject[] keys;
    /// <summary>
    /// UnlockKeyAnimated picks an entry by key count, and ClaimPrize moves element 0 onto the
    /// garage button.
    /// </summary>
    public ParticleSystem[] keysParticle;
    public GameObject progressBar;
    public TextMesh currRacesCntLabel;
    public TextMesh refRacesCntLabel;
    public TextMesh timeToEndLabel;

    public GameObject joinEventOn;
    public GameObject joinEventOff;

    /// <summary>
    /// Seconds value taken from SocialMedia.GetServerTime; GetServerTime treats 0 as "no server
    /// time" and falls back to DateTime.Now.
    /// </summary>
    private long currTimeLong;
    /// <summary>
    /// End of the competition in the same seconds format that SocialMedia.ToDateTimeFromEpoch
    /// converts.
    /// </summary>
    private long refEndTime = 1435665600;

    private DateTime refDateTime;
    private DateTime currDateTime;
    private DateTime timeToEnd;
 
    /// <summary>
    /// Set to one past the index of the latest non-empty code, or forced to 3 when KC_COMPLETE is
    /// set; InitJoinButton compares it with 3.
    /// </summary>
    private int unlockedKeys;
    /// <summary>
    /// Upper bound for the race counter and the denominator of the progress bar scale.
    /// </summary>
    private int racesCountGoal = 10;

    public GameObject eventSmall;
    public GameObject freeCarSmall;
    public GameObject freeCarBig;
    public GameObject eventConditions;

    public GameObject timer;

    public GameObject checkResultsOn;
    public GameObject checkResultsOff;

    public GameObject realMoneyCompLogo;

    public GameObject resultsLabel;

    public GameObject eventStatusLow;
    public GameObject newCompetitionSoonLabel;
    public GameObject eventEndedNoResults;

    public GameObject indicator;

    public GameObject commentDialog;

    public GameObject promoInfoButton;

    public OnScreenKeyboardField nameField;

    private bool competitionIsOn;
    private bool resultsAvailable;
    private bool commentShared;

    public GameObject separatorLow;
    public GameObject complete;
    public GameObject requestCode;
    public GameObject freeCarBigSimplified;

    public SocialPromotionWindow socialPromotionWindow;

    /// <summary>
    /// Static, so the bar's full width is captured only once, from its unscaled local X; a later
    /// Init on an already shrunk bar would otherwise take the reduced width as full.
    /// </summary>
    private static float raceProgressBarRefX;
    private static bool raceProgressBarInitialized = false;

    public GameObject sendToFriendIndicator;
    /// <summary>
    /// Static, so the state outlives any one panel; Init applies it each time.
    /// </summary>
    public static bool sendToFriendIndicatorState = false;

    private string initialMessage = "ENTER MESSAGE";

    /// <summary>
    /// Init takes the simplified layout while this is true, which skips the race bar, timer and
    /// lower box.
    /// </summary>
    private static bool isSimplified = true;

    /// <summary>
    /// Init runs first so that commentShared and the keys are loaded before the checks; the checks
    /// can only switch the indicator on, never off.
    /// </summary>
    void OnEnable()
    {
        Init();
        CheckIndicator();

        CheckForNewCompetition();
        CheckDayBeforeCompetitionEnd();
        CheckForNewResults();
    }

    /// <summary>
    /// Init and InitOpenButton start these repeating invokes on each enable, so cancelling them
    /// here stops schedules from stacking across enable cycles.
    /// </summary>
    void OnDisable()
    {
        CancelInvoke("RecheckConnection");
        CancelInvoke("InitKeys");
    }

    void OnDestroy()
    {
        // Undoes the AddDoneCallback registration made in Init.
        nameField.RemoveDoneCallback(NameConfirmed);
    }

    void ServerConfigLoaded()
    {
    }

    void ServerConfigFailedToLoad(string error)
    {
    }

    void GetServerPromoConfiguration()
    {
        Revive.CompetitionManager.CheckServerForCompetition();
    }

    public void Init()
    {
        instance = this;

        // Records the reference width before SetProgressBarValue rescales the bar.
        if (!raceProgressBarInitialized)
        {
            raceProgressBarRefX = progressBar.transform.localScale.x;
            raceProgressBarInitialized = true;
        }

        nameField.SetText(initialMessage);
        nameField.AddDoneCallback(NameConfirmed);

        // Any non-zero value counts as shared; nothing here resets the flag to false.
        int commentShared_temp = PlayerPrefs.GetInt("COMMENT_SHARED", 0);
        if (commentShared_temp != 0)
            commentShared = true;

        int keysCompleted = PlayerPrefs.GetInt("KC_COMPLETE", 0);

        InitOpenButton();

        // Until keys are complete, InitKeys runs now and every 5 seconds, so codes added to KC_IDS
        // later still light up; SetKeysCompleteFlag stops it.
        if (keysCompleted == 0)
        {
            InvokeRepeating("InitKeys", 0, 5.0f);
        }
        else
        {
            // With the complete flag set, all three keys count as unlocked and one InitKeys pass
            // colours them.
            unlockedKeys = 3;
            InitKeys();
        }

        if (!isSimplified)
        {
            InitRaceProgressBar();
            InitTimer();
            InitLowerBox(keysCompleted);
        }
        else
        {// simplified
            eventSmall.SetActive(false);
            separatorLow.SetActive(false);
            freeCarBig.SetActive(false);
            freeCarBigSimplified.SetActive(true);
            promoInfoButton.SetActive(false);

            // The simplified layout swaps the request-code object for the complete object and
            // colours every key.
            if (keysCompleted != 0)
            {
                complete.SetActive(true);
                requestCode.SetActive(false);

                for (int i = 0; i < keys.Length; i++)
                {
                    UnlockKey(keys[i]);
                }
            }
        }

        SetSendToFriendIndicatorState(sendToFriendIndicatorState);
    }

    /// <summary>
    /// Static, so it can be called without a panel; it checks the same car id that ClaimPrize buys.
    /// </summary>
    public static bool CheckIfRewardAlreadyOwned()
    {
        return CarManager.Instance.IsCarOwned("8");
    }

    public void CreateRewardAlreadyOwnedPopup()
    {
        // The complete flag is set each time the car is owned, but the popup appears only once per
        // install, because ALREADY_OWNED_FB_REWARD is saved before it is shown.
        if (CheckIfRewardAlreadyOwned())
        {
            SetKeysCompleteFlag();
            int animation_played = PlayerPrefs.GetInt("ALREADY_OWNED_FB_REWARD", 0);
            if (animation_played == 0)
            {
                PlayerPrefs.SetInt("ALREADY_OWNED_FB_REWARD", 1);
                PlayerPrefs.Save();

                Popup popup = PopupManager.GetCleanPopup();
                popup.Init();
                popup.HideLabel();
                popup.SetBody("update_car_already_own");
                popup.SetButtons(new PopupButtonParams[] {
                    new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_ok")
                });
            }
        }
    }

    public void GoToRegulations()
    {
    }

    void CheckForNewResults()
    {
        if (commentShared && resultsAvailable)
        {
            IndicatorState(true);
        }
    }

    void CheckDayBeforeCompetitionEnd()
    {
        if (timeToEnd.Hour != 0 && timeToEnd.Day < 1 && !commentShared)
        {
            IndicatorState(true);
        }
    }

    void CheckForNewCompetition()
    {
        bool newCompetition = false;

        if (newCompetition)
        {
            IndicatorState(true);
        }
    }

    void CheckIndicator()
    {
        // ASK_KC_LATER holds '|'-separated entries. For example "|123|" splits into "", "123", "",
        // and the non-empty "123" turns the indicator on. An empty string splits into a single ""
        // and leaves the indicator unchanged.
        string state = PlayerPrefs.GetString("ASK_KC_LATER", string.Empty);
        string[] tabloids = state.Split('|');
        foreach (string tabloid in tabloids)
        {
            if (!string.IsNullOrEmpty(tabloid))
            {
                IndicatorState(true);
                break;
            }
        }
    }

    public void IndicatorState(bool state)
    {
        // Guarded because the indicator is optional, unlike sendToFriendIndicator.
        if (indicator != null)
        {
            indicator.SetActive(state);
        }
    }

    public void SetSendToFriendIndicatorState(bool state)
    {
        sendToFriendIndicator.SetActive(state);
    }

    /// <summary>
    /// Picks one of four layouts from keysCompleted and competitionIsOn, then CommentSuccess runs
    /// last and overrides positions and buttons once a comment has been shared.
    /// </summary>
    void InitLowerBox(int keysCompleted)
    {
        if (keysCompleted == 0)
        {
            if (competitionIsOn)
            {
                eventConditions.SetActive(true);
                realMoneyCompLogo.SetActive(true);
                timer.SetActive(true);
                joinEventOff.SetActive(true);
                joinEventOn.SetActive(false);
                competitionLogoMesh.enabled = true;

                checkResultsOff.SetActive(false);
                checkResultsOn.SetActive(false);

                eventStatusLow.SetActive(false);
                newCompetitionSoonLabel.SetActive(false);
            }
            else // if not competitionIsOn
            {
                eventConditions.SetActive(false);
                realMoneyCompLogo.SetActive(true);
                timer.SetActive(false);
                joinEventOff.SetActive(false);
                joinEventOn.SetActive(false);
                competitionLogoMesh.enabled = false;

                checkResultsOff.SetActive(true);
                eventStatusLow.SetActive(true);
                newCompetitionSoonLabel.SetActive(true);

                if (!resultsAvailable || !commentShared)
                {
                    checkResultsOff.SetActive(true);
                    checkResultsOff.GetComponentInChildren<StringLabel>().RefreshWithId("fc_face_btm_btn_6");
                    checkResultsOn.SetActive(false);

                    // Only the id is assigned here, so this label shows the new text when it is
                    // next refreshed.
                    eventStatusLow.GetComponent<StringLabel>().id = "competition_ended";
                    newCompetitionSoonLabel.GetComponent<StringLabel>().RefreshWithId("new_competition_soon");
                }
                else
                {
                    checkResultsOff.SetActive(false);
                    checkResultsOn.SetActive(true);
                    checkResultsOn.GetComponentInChildren<StringLabel>().RefreshWithId("fc_face_btm_btn_6");
                }
            }
        }
        else // keys complete
        {
            // Runs before the branches below, which then overwrite the join objects it set.
            InitJoinButton();

            if (competitionIsOn)
            {
                if (!commentShared)
                {
                    joinEventOff.SetActive(false);
                    joinEventOn.SetActive(true);
                    checkResultsOff.SetActive(false);
                    checkResultsOn.SetActive(false);
                }
                else
                {
                    joinEventOff.SetActive(false);
                    joinEventOn.SetActive(false);
                    checkResultsOff.SetActive(true);
                    checkResultsOff.GetComponentInChildren<StringLabel>().RefreshWithId("fc_face_btm_btn_5");
                    checkResultsOn.SetActive(false);
                }
            }
            else // if not competitionIsOn
            {
                timer.SetActive(false);
                joinEventOff.SetActive(false);
                joinEventOn.SetActive(false);
                checkResultsOff.SetActive(true);
                checkResultsOff.GetComponentInChildren<StringLabel>().RefreshWithId("fc_face_btm_btn_5");
                checkResultsOn.SetActive(false);

                resultsLabel.SetActive(false);

                // Replaces the label assigned a few lines above when no comment has been shared.
                if (!commentShared)
                {
                    checkResultsOn.SetActive(false);
                    checkResultsOff.SetActive(true);
                    checkResultsOff.GetComponentInChildren<StringLabel>().RefreshWithId("fc_face_btm_btn_6");
                }
            }
        }

        // Runs after the layout so that its repositioning and result buttons take precedence.
        if (commentShared)
        {
            CommentSuccess();
        }
    }

    /// <summary>
    /// Saves the shared flag and moves the timer and logo to fixed local positions; the results
    /// buttons then depend on competitionIsOn and resultsAvailable.
    /// </summary>
    public void CommentSuccess()
    {
        PlayerPrefs.SetInt("COMMENT_SHARED", 1);
        PlayerPrefs.Save();

        eventConditions.SetActive(false);
        timer.transform.SetLocalPositionX(-128);
        timer.transform.SetLocalPositionY(295);
        joinEventOn.SetActive(false);
        realMoneyCompLogo.transform.SetLocalPositionY(265);

        resultsLabel.SetActive(true);

        if (!competitionIsOn)
        {
            if (resultsAvailable)
            {
                checkResultsOn.SetActive(true);
                checkResultsOn.GetComponentInChildren<StringLabel>().RefreshWithId("fc_face_btm_btn_4");
                checkResultsOff.SetActive(false);
                resultsLabel.SetActive(true);
                resultsLabel.GetComponent<StringLabel>().RefreshWithId("results_yes");
            }
            else
            {
                checkResultsOn.SetActive(false);
                checkResultsOff.SetActive(true);
                timer.SetActive(false);
                eventEndedNoResults.SetActive(true);
            }
        }
        else
        {
            checkResultsOn.SetActive(false);
            checkResultsOff.SetActive(true);
        }
    }

    void AddKey()
    {
        string keyCodeIds = PlayerPrefs.GetString("KC_IDS", string.Empty);
        // The upper bound is exclusive, so codes range from 1000000 to 3999999 (always seven
        // digits). Contains is a substring test, so a new code that already appears inside the
        // stored string is not added again.
        string newCode = UnityEngine.Random.Range(1000000, 4000000).ToString();
        if (!keyCodeIds.Contains(newCode))
        {
            keyCodeIds += newCode + "|";
        }
        PlayerPrefs.SetString("KC_IDS", keyCodeIds);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Counts the non-empty codes and plays the particle for the newest key. For example "111|222|"
    /// gives 2 and plays keysParticle[1]. On the third key, KeysCompleted is delayed one second so
    /// that the effect can play, and ClaimPrize clears isClaimingKeyCode afterwards.
    /// </summary>
    public void UnlockKeyAnimated()
    {
        string keyCodeIds = PlayerPrefs.GetString("KC_IDS", string.Empty);
        int keysCount = 0;
        if (!string.IsNullOrEmpty(keyCodeIds))
        {
            string[] codes = keyCodeIds.Split('|');
            for (int i = 0; i < codes.Length; i++)
            {
                if (!string.IsNullOrEmpty(codes[i]))
                {
                    keysCount++;
                }
            }
        }

        int keyId = keysCount - 1;

        if (keyId >= 0 && keyId < keysParticle.Length)
        {
            keysParticle[keyId].Play();
        }

        if (IsLastKey())
        {
            Invoke("KeysCompleted", 1);
        }
        else
        {
            SocialMedia.instance.isClaimingKeyCode = false;
        }
    }

    /// <summary>
    /// Returns true once at least three non-empty codes are stored; an empty or missing string
    /// gives false.
    /// </summary>
    public bool IsLastKey()
    {
        string keyCodeIds = PlayerPrefs.GetString("KC_IDS", string.Empty);
        int keysCount = 0;
        bool lastKey = false;

        if (!string.IsNullOrEmpty(keyCodeIds))
        {
            string[] codes = keyCodeIds.Split('|');
            for (int i = 0; i < codes.Length; i++)
            {
                if (!string.IsNullOrEmpty(codes[i]))
                {
                    keysCount++;
                    if (keysCount >= 3)
                    {
                        lastKey = true;
                    }
                }
            }
        }

        return lastKey;
    }

    /// <summary>
    /// Uses each code's position in the split array, empty slots included, so "|111" colours
    /// keys[1] and sets unlockedKeys to 2.
    /// </summary>
    public void InitKeysOnlyColor()
    {
        string keyCodeIds = PlayerPrefs.GetString("KC_IDS", string.Empty);
        if (!string.IsNullOrEmpty(keyCodeIds))
        {
            string[] codes = keyCodeIds.Split('|');
            for (int i = 0; i < codes.Length; i++)
            {
                if (!string.IsNullOrEmpty(codes[i]))
                {
                    UnlockKey(keys[i]);
                    unlockedKeys = i + 1;
                }
            }
        }
    }

    /// <summary>
    /// Only the first three positions are coloured, but unlockedKeys still follows the raw index.
    /// In a session numbered 1 or lower, a code at index 2 or beyond completes silently and ends
    /// the loop; otherwise polling goes on.
    /// </summary>
    void InitKeys()
    {
        string keyCodeIds = PlayerPrefs.GetString("KC_IDS", string.Empty);
        if (!string.IsNullOrEmpty(keyCodeIds))
        {
            string[] codes = keyCodeIds.Split('|');
            for (int i = 0; i < codes.Length; i++)
            {
                if (!string.IsNullOrEmpty(codes[i]))
                {
                    if (i < 3)
                    {
                        UnlockKey(keys[i]);
                    }
                    
                    unlockedKeys = i + 1;

                    if (i >= 2 && GameSessionInfo.sessionNumber <= 1)
                    {
                        KeysCompleteSilent();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shared by the silent, animated and already-owned completion paths; it also stops the
    /// InitKeys polling.
    /// </summary>
    void SetKeysCompleteFlag()
    {
        CancelInvoke("InitKeys");
        PlayerPrefs.SetInt("KC_COMPLETE", 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Set by KeysCompleteSilent and ClaimPrize; BuyCar in ClaimPrize is the only place shown that
    /// reads it.
    /// </summary>
    string carIdToUnlock;

    /// <summary>
    /// Records completion without calling ClaimPrize; the car id is stored only once the tutorial
    /// is done.
    /// </summary>
    void KeysCompleteSilent()
    {
        SetKeysCompleteFlag();

        if (TutorialManager.Instance.IsDone())
        {
            string purchasedItem = "8";
            carIdToUnlock = purchasedItem;
        }
    }

    public void KeysCompleted()
    {
        SetKeysCompleteFlag();
        ClaimPrize();
    }

    /// <summary>
    /// Static, and reads only the FreeCarClaimed flag that ClaimPrize writes.
    /// </summary>
    public static bool IsFreeCarClaimed()
    {
        bool claimed = false;
        int codeClaimed = PlayerPrefs.GetInt("FreeCarClaimed", 0);

        if (codeClaimed != 0)
        {
            claimed = true;
        }

        return claimed;
    }

    void ClaimPrize()
    {
        // Parents the shared particle to the garage use button so that the delayed PlayParticle
        // bursts there once the garage pane is open.
        GameObject button = MenuControl.instance.garagePane.useButton.gameObject;
        keysParticle[0].transform.parent = button.transform;
        keysParticle[0].transform.localPosition = Vector3.zero;

        // The claim is saved before the purchase and pane change.
        PlayerPrefs.SetInt("FreeCarClaimed", 1);
        PlayerPrefs.Save();

        string purchasedItem = "8";
        carIdToUnlock = purchasedItem;

        CarManager.Instance.BuyCar(carIdToUnlock, true, 0, false);

        MenuControl.instance.garagePane.ForceCar(purchasedItem);
        MenuControl.instance.ShowPane(PaneType.Garage, true);
        socialPromotionWindow.Hide();
        SocialMedia.instance.isClaimingKeyCode = false;
        Invoke("PlayParticle", 0.5f);
    }

    /// <summary>
    /// Stop and Clear before Play restart the effect from an empty state at its new position.
    /// </summary>
    void PlayParticle()
    {
        keysParticle[0].Stop();
        keysParticle[0].Clear();
        keysParticle[0].Play();
    }

    /// <summary>
    /// Sets up one of three button states: online with the promo on (enabled, images fetched),
    /// online with the promo off (disabled and hidden), or offline. The chosen label id is applied
    /// once, at the end.
    /// </summary>
    void InitOpenButton()
    {
        string competitionMsgId = "main_competition_button";
        string competitionMsgId_off = "main_competition_button_off";
        string competitionMsgId_noInternet = "main_competition_button_nointernet";

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            CancelInvoke("RecheckConnection");

            bool socialPromoStatus = SocialMedia.instance.GetSocialPromoStatus();

            if (socialPromoStatus)
            {
                openButtonLabel.id = competitionMsgId;
                openButtonCol.enabled = true;
                FetchFreeCarImage();
                FetchCompetitionLogoImage();
            }
            else
            {
                openButtonLabel.id = competitionMsgId_off;
                openButtonCol.enabled = false;
                openButtonLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            openButtonLabel.id = competitionMsgId_noInternet;
            openButtonCol.enabled = false;

            // Polls every 5 seconds after a 5-second delay; RecheckConnection reruns Init once the
            // network is reachable.
            InvokeRepeating("RecheckConnection", 5, 5);
        }

        openButtonLabel.Refresh();
    }

    void InitRaceProgressBar()
    {
        int racesCompleted = RaceManager.Instance.TotalRacesCompleted;

        // For example, 13 completed races with a goal of 10 show "10" of "10" and a full bar.
        if (racesCompleted > racesCountGoal)
        {
            racesCompleted = racesCountGoal;
        }

        refRacesCntLabel.text = racesCountGoal.ToString();
        currRacesCntLabel.text = racesCompleted.ToString();

        SetProgressBarValue(racesCompleted, racesCountGoal);
    }

    void InitTimer()
    {
        // GetServerTime updates the countdown label every second from the start.
        InvokeRepeating("GetServerTime", 0, 1.0f);
        refDateTime = SocialMedia.ToDateTimeFromEpoch(refEndTime);
        currDateTime = SocialMedia.ToDateTimeFromEpoch(currTimeLong);
    }

    void InitJoinButton()
    {
        if (unlockedKeys >= 3)
        {
            joinEventOn.SetActive(true);
            joinEventOff.SetActive(false);
            CancelInvoke("InitJoinButton");
            InitMoneyPromotion();
        }
        else
        {
            joinEventOn.SetActive(false);
            joinEventOff.SetActive(true);
        }
    }

    void InitMoneyPromotion()
    {
        eventSmall.transform.SetLocalPositionY(96);

        freeCarSmall.SetActive(true);
        freeCarBig.SetActive(false);
    }

    /// <summary>
    /// The placeholder text set by Init is cleared only the first time per instance, which the
    /// cleared flag tracks; later openings keep whatever was typed.
    /// </summary>
    void ShareToTbull()
    {
        commentDialog.SetActive(true);

        if (!cleared)
        {
            nameField.text = string.Empty;
            cleared = true;
        }

        nameField.ToggleKeyboard(true);
    }

    bool cleared = false;

    void ComfirmComment()
    {
        string appId = "YOUR_FACEBOOK_APP_ID";
        string message = "raz dawa trzy";

        // Closes the dialog and hands a fixed app id and message to SocialMedia.ShareToObratia.
        commentDialog.SetActive(false);
        SocialMedia.instance.ShareToObratia(appId, message);
    }

    void NameConfirmed()
    {
    }

    void SetProgressBarValue(int currVal, int refVal)
    {
        if (currVal > refVal)
            currVal = refVal;

        // Scale per race. For example, a reference X of 2.0 with a goal of 10 gives 0.2, so 4
        // races scale the bar to 0.8 while Y and Z stay the same.
        float pixelToProgressRatio = raceProgressBarRefX / refVal;

        progressBar.transform.localScale = new Vector3(pixelToProgressRatio * currVal, progressBar.transform.localScale.y, progressBar.transform.localScale.z);
    }

    void UnlockKey(GameObject key)
    {
        key.SetActive(true);
        Renderer[] rends = key.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rends.Length; i++)
        {
            // Reading Renderer.material gives each renderer its own material instance, so this
            // colours only this key; a factor of 0 removes the grayscale.
            rends[i].material.SetFloat("_GrayscaleFactor", 0);
        }
    }

    void RecheckConnection()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Stops polling before rerunning the full Init, which can schedule the polling again.
            CancelInvoke("RecheckConnection");
            Init();
        }
    }

    #region Get Images

    void FetchFreeCarImage()
    {
        StartCoroutine("GetFreeCarImage");
    }

    IEnumerator GetFreeCarImage()
    {
        yield return null;
    }

    void FetchCompetitionLogoImage()
    {
        StartCoroutine("GetCompetitionLogoImage");
    }

    IEnumerator GetCompetitionLogoImage()
    {
        yield return null;
    }

    void SetImage(MeshRenderer rend, Texture2D tex)
    {
        rend.gameObject.SetActive(true);
        // Switches to an unlit transparent shader before assigning the texture, and shows the
        // renderer's object.
        rend.material.shader = Shader.Find("Unlit/Transparent");
        rend.material.mainTexture = tex;
    }

    #endregion

    /// <summary>
    /// When the Facebook session is not valid, it logs in and passes itself as the callback, so the
    /// ask-for request is sent after login.
    /// </summary>
    public void RequestCode()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (!SocialMedia.instance.IsFbSessionValid())
            {
                SocialMedia.LoginToFb(RequestCode);
            }
            else
            {
                SocialMedia.instance.CreateRequest(SocialMedia.RequestType.AskFor, SocialMedia.RewardType.RewardKeyCode);
            }
        }
        else
        {
            PopupManager.CreateNoNetPopup();
        }
    }

    /// <summary>
    /// Sends a key-code request marked as owned by the user; ShareCode reaches it through
    /// CheckPermissions.
    /// </summary>
    void ReqCode()
    {
        SocialMedia.instance.CreateRequest(SocialMedia.RequestType.Send, SocialMedia.RewardType.RewardKeyCode, userOwned: true);
    }

    /// <summary>
    /// Follows the same login-then-retry pattern as RequestCode, but checks permissions before
    /// sending.
    /// </summary>
    public void ShareCode()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (!SocialMedia.instance.IsFbSessionValid())
            {
                SocialMedia.LoginToFb(ShareCode);
            }
            else
            {
                SocialMedia.instance.CheckPermissions(ReqCode);
            }
        }
        else
        {
            PopupManager.CreateNoNetPopup();
        }
    }

    void GetServerTime()
    {
        currTimeLong = SocialMedia.instance.GetServerTime();

        // The remaining seconds go through the same epoch conversion, and the label takes its
        // hours and minutes from that result.
        long timeToEndLong = refEndTime - currTimeLong;

        if (currTimeLong != 0)
        {
            currDateTime = SocialMedia.ToDateTimeFromEpoch(currTimeLong);
        }
        else
        {
            currDateTime = DateTime.Now;
        }
        timeToEnd = SocialMedia.ToDateTimeFromEpoch(timeToEndLong);

        // The day count is the difference between the day-of-month values of the end date and the
        // current date.
        int days = refDateTime.Day - currDateTime.Day;
        int hours = timeToEnd.Hour;
        int minutes = timeToEnd.Minute;

        timeToEndLabel.text = days.ToString() + " days " + hours.ToString() + " hours " + minutes.ToString() + " minutes";
    }

    public void CheckResults()
    {
        // Opens a fixed profile URI through Application.OpenURL.
        Application.OpenURL("fb://profile/100000000000001");
    }


}
