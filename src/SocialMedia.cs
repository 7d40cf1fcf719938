/*
 * Runs the game's Facebook and Twitter features: rewarded shares and screenshot posts, game
 * requests that send or ask friends for fuel, power boosts and key codes, a daily send task, and a
 * free car unlocked by collected keys. Init must run first: it spawns the persistent singleton,
 * wires the share and login events, creates the id lists, and starts two self-rescheduling
 * 5-second loops (CheckRewards and CheckFreeCar). Pending share state is held in statics: TryShare
 * sets currentShare and isSharing, a login callback resumes the share, and ShareSuccess or
 * ShareFailed clears it. Most lists are saved in PlayerPrefs as ids each followed by '|', so
 * membership tests are substring checks and every split ends with an empty item.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using System.Text.RegularExpressions;
using System.IO;

public class SocialMedia : MonoBehaviour
{
    //--- ENUMS

    public enum RequestType
    {
        Send,
        AskFor
    }

    /// <summary>
    /// Becomes the second '|' field of request data ("FUEL", "PB" or "KC"); KC requests use their
    /// own excluded-id keys and feed key collection instead of the fuel and boost counters.
    /// </summary>
    public enum RewardType
    {
        Fuel,
        PowerBoost,
        RewardKeyCode
    }

    [Serializable]
    public class Share
    {
        public enum ShareType
        {
            Facebook,
            Twitter
        }

        /// <summary>
        /// Keys for the reward dictionary; a different enum from the outer RewardType even though
        /// both contain Fuel.
        /// </summary>
        public enum RewardType
        {
            Fuel,
            Silver
        }

        public ShareType shareType;
        public Dictionary<string, object> fbParameters;         //Facebook params for Prime31 post method
        public Dictionary<string, string> twParameters;         //Twitter params for Prime31 post method
        /// <summary>
        /// ShareSuccess indexes both Fuel and Silver on Facebook shares, so both keys must exist;
        /// the constructor always adds them.
        /// </summary>
        public Dictionary<RewardType, int> reward;


        /// <summary>
        /// shareLink and pictureUrl are copied into fbParameters when the constructor runs, so
        /// changing those statics later does not alter Share objects that already exist. The
        /// Twitter post uses linkName alone as its status text.
        /// </summary>
        public Share(string linkName, string caption, string description, int fuelReward, int silverReward)
        {
            fbParameters = new Dictionary<string, object>
            {
                {
                    "contentURL",
                    shareLink
                },
                {
                    "name",
                    linkName
                },
                {
                    "imageURL",
                    pictureUrl
                },
                {
                    "title",
                    caption
                },
                {
                    "description",
                    description
                }
            };

            twParameters = new Dictionary<string, string>
            {
                {
                    "status",
                    linkName
                }
            };

            reward = new Dictionary<RewardType, int>
            {
                {
                    RewardType.Fuel,
                    fuelReward
                },
                {
                    RewardType.Silver,
                    silverReward
                }

            };
        }
    }

    /// <summary>
    /// Raised with the request dialog's result URL by CreatePopupAlreadySentToday, but only when no
    /// recipient turned out to be excluded.
    /// </summary>
    public static event Action<string> itemWasSend;

    /// <summary>
    /// Assigned by Init; static members such as LoginSuccess, LoginFailed and TryTakePicture
    /// dereference it, so none of them may run before Init.
    /// </summary>
    public static SocialMedia instance;

    private static readonly string twitterConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
    private static readonly string twitterConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
    private static readonly string fbAppId = "YOUR_FACEBOOK_APP_ID";
    private static readonly string fbAppSecret = "YOUR_FACEBOOK_APP_SECRET";

    /// <summary>
    /// The share waiting for login or a network result; LoginSuccess replays it, and success,
    /// failure or a failed login clears it.
    /// </summary>
    private static Share currentShare;
    /// <summary>
    /// Set by TryTakePicture and read by the TakeScreen coroutine after the frame ends, since a
    /// coroutine started by name receives no arguments.
    /// </summary>
    private static Share.ShareType photoShareType;

    public const string screenshotFilename = "someScreenshot.png";


    public Camera pictureCam;
    public Camera uiCam;
    /// <summary>
    /// Path of the temporary JPEG written for a Twitter photo post; DeleteTwTempPhoto removes it
    /// once the post succeeds or fails.
    /// </summary>
    public static string currentTwPhotoFileName;
    /// <summary>
    /// Cash paid by DailyTaskCompleted; GetDailyCashAmount overwrites it from the unlocked tier, so
    /// the payout depends on whether that method ran beforehand.
    /// </summary>
    private int dailyReward = 1000;

    /// <summary>
    /// Request object ids of received fuel SEND requests; DeleteFuel always consumes the entry at
    /// index 0.
    /// </summary>
    public List<string> fuelRequestIds;
    public List<string> powerBoostsRequestIds;
    /// <summary>
    /// Sender user ids rather than request ids: the players who asked for fuel, counted into
    /// FUEL_ASK_CNT.
    /// </summary>
    public List<string> fuelAskIds;
    public List<string> powerBoostsAskIds;
    /// <summary>
    /// User ids of players who sent items and are listed for a favor in return; merged into the
    /// "Donors" pref.
    /// </summary>
    public List<string> fbDonorsIds;
    public List<string> fbRequesterIds;
    /// <summary>
    /// Request ids whose server deletion is still pending; mirrored to the "ReqsToDel" pref so
    /// failed deletions are retried by the next Init.
    /// </summary>
    public List<string> requestIdsToDelete;
    /// <summary>
    /// User ids that sent a key code in this session; UpdateSavedKeyCodes merges them into
    /// "KC_IDS".
    /// </summary>
    private List<string> receivedKeys;
    /// <summary>
    /// Filled by InitReturnData and created lazily there, since Init does not create these two
    /// lists.
    /// </summary>
    public List<string> addedDonors;
    public List<string> addedRequesters;
    /// <summary>
    /// Row index for the next player box; InitReturnData resets it, and each arriving profile
    /// response takes the next row, so rows follow response order rather than list order.
    /// </summary>
    private int playerBoxSlot;
    /// <summary>
    /// Donor and requester counts from the last completed online poll; the offline path sets them
    /// to 0.
    /// </summary>
    private int donorsCnt;
    private int requestersCnt;

    /// <summary>
    /// Returned by GetSocialPromoStatus.
    /// </summary>
    static bool isSocialPromoActive = true;

    public static string shareLink = "https://www.facebook.com/games/boat__racing/";
    public static string pictureUrl = "http://media.example/images/fb_logo_3.png";

    private DateTime refDateTime;
    private DateTime currDateTime;
    private DateTime timeToEnd;

    /// <summary>
    /// Value parsed by GetServerTimeCor; stays 0 until a fetch completes and is set to 0 on an
    /// error response.
    /// </summary>
    private long currTimeLong;

    /// <summary>
    /// Static one-shot guard, so CheckAskPopups replays saved key-code asks only once per process.
    /// </summary>
    static bool checkAskPopups;

    public static SpriteRenderer twitterFuelIcon;
    public static SpriteRenderer followFuelIcon;

    /// <summary>
    /// Fuel and power boost SEND requests counted by the latest poll; compared with prevFuelCnt and
    /// prevPowerBoostCnt to detect new arrivals.
    /// </summary>
    private int donorFuelCnt;
    private int donorPbCnt;

    /// <summary>
    /// Set when a key-received popup is shown; while true it blocks CheckFreeCar and any further
    /// key popups.
    /// </summary>
    public bool isClaimingKeyCode;

    /// <summary>
    /// ShareSuccess only pays out while this is true, so Twitter request-finished events that
    /// arrive with no share in progress grant nothing.
    /// </summary>
    public static bool isSharing;

    /// <summary>
    /// Counts exposed by the GetFuelCount family: read from FUEL_CNT and PB_CNT before each poll
    /// stores new values, then lowered by one on each use.
    /// </summary>
    private int prevFuelCnt;
    private int prevPowerBoostCnt;


    /// <summary>
    /// Remembered by CreateRequest for UpdateExcludedRecipents and the already-sent popup text; a
    /// newer CreateRequest overwrites them before an older dialog result is handled.
    /// </summary>
    private RequestType currReqType;
    private RewardType currRewardType;

    //--- Social Center notification related
    public static bool dailyNotifCenterNotifOnce;
    public static bool dailyFreeCarNotifOnce;
    int dailyCompletedSends;


    /// <summary>
    /// Static count of name lookups finished for the current already-sent popup; reset by
    /// CreatePopupAlreadySentToday.
    /// </summary>
    static int responsesPassed;

    public static int SecondsUntilDayEnd
    {
        get
        {
            // Tomorrow's local midnight, found by adding a day to now and subtracting today's
            // elapsed time; at 22:30:00 it is the next 00:00, so the property returns 5400.
            DateTime dayEnd = DateTime.Now.AddDays(1d).Subtract(DateTime.Now.TimeOfDay);
            // Now is read again here, so the difference can be a fraction of a second off; the
            // clamp keeps it non-negative and inside the int range before flooring.
            float seconds = Mathf.Clamp((float)(dayEnd - DateTime.Now).TotalSeconds, 0f, int.MaxValue);
            return Mathf.FloorToInt(seconds);
        }
    }

    public static void Init()
    {
        // The singleton and both event listeners are parented to the persistent anchor, so they
        // outlive scene changes.
        SocialMedia sm = CreationHelper.SpawnScriptInstance<SocialMedia>(PersistentAnchor.Get());
        sm.name = "SocialMedia";

        instance = sm;

        FacebookEventListener fbListener = CreationHelper.SpawnScriptInstance<FacebookEventListener>(PersistentAnchor.Get());
        fbListener.name = "FacebookEventListener";

        TwitterEventListener twEventListener = CreationHelper.SpawnScriptInstance<TwitterEventListener>(PersistentAnchor.Get());
        twEventListener.name = "TwitterEventListener";

        // Facebook share dialog results and Twitter request results both route to the same
        // ShareSuccess and ShareFailed handlers, which then branch on currentShare.shareType.
        FacebookManager.sessionOpenedEvent += LoginSuccess;
        FacebookManager.loginFailedEvent += LoginFailed;
        FacebookManager.shareDialogSucceededEvent += ShareSuccess;
        FacebookManager.shareDialogFailedEvent += ShareFailed;


        TwitterManager.loginSucceededEvent += LoginSuccess;
        TwitterManager.requestDidFinishEvent += ShareSuccess;
        TwitterManager.requestDidFailEvent += ShareFailed;

        FacebookCombo.init();
        TwitterCombo.init(twitterConsumerKey, twitterConsumerSecret);

        // These lists must exist before CheckRequestsToDelete and CheckRewards below, which read
        // and fill them.
        instance.fuelRequestIds = new List<string>();
        instance.powerBoostsRequestIds = new List<string>();
        instance.fuelAskIds = new List<string>();
        instance.powerBoostsAskIds = new List<string>();
        instance.fbDonorsIds = new List<string>();
        instance.fbRequesterIds = new List<string>();
        instance.requestIdsToDelete = new List<string>();
        instance.receivedKeys = new List<string>();

        PlayerPrefs.SetInt("CAN_ADD_DONOR", 0);
        PlayerPrefs.Save();

        // Deletions saved from an earlier run are retried first; CheckRewards and CheckFreeCar
        // then each start their own 5-second polling loop.
        instance.CheckRequestsToDelete();
        instance.CheckRewards();

        instance.CheckFreeCar();

        // When a Facebook session survives from a previous run, no login event will fire, so
        // LoginSuccess is called directly to fetch the app token and resume any pending share.
        if (FacebookCombo.isSessionValid())
        {
            LoginSuccess();
        }

        instance.InitFreeCarIndicator();
    }

    void Test()
    {
        GameServices.LoadSnapshot();
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Setting the flag to true hides the free-car notification; it is cleared again only when a
    /// key-code ask saved for later is still waiting.
    /// </summary>
    public void InitFreeCarIndicator()
    {
        dailyFreeCarNotifOnce = true;

        if (HasPendingKeyCodesRequests())
        {
            dailyFreeCarNotifOnce = false;
        }
        else
        {
            SocialPromotion.sendToFriendIndicatorState = false;
        }
    }

    bool HasPendingKeyCodesRequests()
    {
        // An empty pref splits into a single empty item, and a stored list always ends with an
        // empty item after its last '|', so only a non-empty item proves a pending ask.
        string s = PlayerPrefs.GetString("ASK_KC_LATER", string.Empty);
        string[] items = s.Split('|');

        foreach (var item in items)
        {
            if (!string.IsNullOrEmpty(item))
            {
                return true;
            }
        }

        return false;
    }

    void CheckFreeCar()
    {
        // "KC_IDS" holds one id per collected key; "a|b|c|" splits into four items, three of them
        // non-empty, which meets the three-key threshold below.
        string keyCodes = PlayerPrefs.GetString("KC_IDS", string.Empty);
        int keysCount = 0;

        if (!string.IsNullOrEmpty(keyCodes))
        {
            string[] arr = keyCodes.Split('|');
            for (int i = 0; i < arr.Length; i++)
            {
                if (!string.IsNullOrEmpty(arr[i]))
                {
                    keysCount++;
                }
            }
        }

        // Every condition must hold for the congratulations popup to appear; once it does, the
        // method stops rescheduling itself, and otherwise it checks again in 5 seconds.
        if (!SocialPromotion.IsFreeCarClaimed() && keysCount >= 3 && Application.loadedLevelName.Equals("Menu")
            && !PopupManager.HasActivePopups() && TutorialManager.Instance.IsDone() && !isClaimingKeyCode)
        {
            Popup congratsPopup = PopupManager.GetCleanPopup();
            congratsPopup.Init(TryShowPromotionWindow);
            congratsPopup.HideLabel();

            string body = StringManager.Get("fc_ppup_succ_6");
            congratsPopup.SetBodyExplicit(body);

            congratsPopup.SetButtons(new PopupButtonParams[] { new PopupButtonParams(PopupButton.Variant.Green, TryShowPromotionWindow, true, "fc_face_btn_3") });
        }
        else
        {
            Invoke("CheckFreeCar", 5f);
        }

    }

    public static void GetFBName(Action<string> completionEvent)
    {
        // completionEvent fires only on success; on an error or a null result the caller is never
        // called back.
        Facebook.instance.getMe((error, result) =>
            {
                if (error != null)
                  return;

                if (result == null)
                    return;

                completionEvent.fire(result.name);
            });
    }

    public static void TryShare(Share share, Share.ShareType shareType)
    {

        // The share is stored before any login check, so a login that succeeds later can replay it
        // from LoginSuccess.
        currentShare = share;
        currentShare.shareType = shareType;
        isSharing = true;

        if (share.shareType == Share.ShareType.Facebook)
        {
            if (!FacebookCombo.isSessionValid())
            {
                // Passing null clears any earlier post-login action; once the session opens,
                // LoginSuccess replays currentShare.
                LoginToFb(null);
            }
            else
            {
                // Reference equality against ShareList entries: these three shares post text or
                // link content only, and every other share posts a screenshot.
                if (share == ShareList.shares[ShareList.ShareName.ShareForFuel] ||
                    share == ShareList.shares[ShareList.ShareName.LevelUp] ||
                    share == ShareList.shares[ShareList.ShareName.RaceWon])
                {
                    FacebookCombo.showFacebookShareDialog(share.fbParameters);
                }
                else
                {
                    TryTakePicture(MenuControl.instance.GetShowcaseCamera(), MenuControl.instance.GetUICamera(), currentShare.shareType);
                }
            }
        }
        else if (share.shareType == Share.ShareType.Twitter)
        {
            if (!TwitterCombo.isLoggedIn())
            {
                // A successful Twitter login raises LoginSuccess, which calls TryShare again with
                // the stored share.
                TwitterCombo.showLoginDialog();
            }
            else
            {
                if (share == ShareList.shares[ShareList.ShareName.ShareForFuel] ||
                    share == ShareList.shares[ShareList.ShareName.LevelUp] ||
                    share == ShareList.shares[ShareList.ShareName.RaceWon])
                {
                    TwitterCombo.postStatusUpdate(share.twParameters["status"]);
                }
                else
                {
                    TryTakePicture(MenuControl.instance.GetShowcaseCamera(), MenuControl.instance.GetUICamera(), currentShare.shareType);
                }
            }
        }
    }

    static void DeleteTwTempPhoto()
    {
        if (!string.IsNullOrEmpty(currentTwPhotoFileName))
        {
            if (File.Exists(currentTwPhotoFileName))
            {
                File.Delete(currentTwPhotoFileName);
                // The path is cleared only when the file existed; a name whose file is already
                // gone stays set until a later call.
                currentTwPhotoFileName = null;
            }
        }
    }

    static void ShareSuccess(object url)
    {
        // Facebook rewards come from the share's own reward amounts, while a Twitter share always
        // grants exactly one fuel and shows a popup, whatever the reward dictionary holds.
        if (isSharing)
        {
            if (currentShare != null)
            {
                ResultsPane.SetShared(true);
            }

            if (currentShare != null)
            {
                if (currentShare.shareType == Share.ShareType.Facebook)
                {
                    PlayerData.AddPremium(currentShare.reward[Share.RewardType.Fuel]);
                    PlayerData.AddCash(currentShare.reward[Share.RewardType.Silver]);
                }
                else if (currentShare.shareType == Share.ShareType.Twitter)
                {
                    PlayerData.AddFuel(1);
                    Popup congrats = PopupManager.GetCleanPopup();
                    congrats.Init(null);
                    congrats.SetLabel("popup_iap_label");
                    congrats.SetBody("popup_iap", "1", StringManager.Get("mb_mc_fuel_ab"));
                    congrats.SetButtons(new PopupButtonParams[] { new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_ok") });
                }
            }

            currentShare = null;
            DeleteTwTempPhoto();
        }

        isSharing = false;
    }

    void CreatePopupAlreadySentToday(string excludedIds, bool isFromDonors, string url)
    {
        // excludedIds is '|'-terminated, so "11|22|" splits into three items; each non-empty id
        // starts a name lookup, and ids.Length - 1 = 2 responses are then required before the
        // popup appears.
        responsesPassed = 0;

        string[] ids = excludedIds.Split('|');

        List<string> excludedNames = new List<string>();

        bool noWinnersNames = false;

        for (int i = 0; i < ids.Length; i++)
        {
            if (!string.IsNullOrEmpty(ids[i]))
            {
                noWinnersNames = true;

                Facebook.instance.graphRequest(
                ids[i],
                HTTPVerb.GET,
                (error, response) =>
                {
                    // A failed lookup returns without counting, so responsesPassed never reaches
                    // the total and the popup for this batch is not shown.
                    if (error != null)
                        return;

                    IDictionary dict = response as IDictionary;

                    string firstName = dict["first_name"] as string;
                    string lastName = dict["last_name"] as string;
                    string fullName = firstName + " " + lastName;
                    excludedNames.Add(fullName);

                    responsesPassed++;

                    TryShowAlreadySentPopup(ids.Length - 1, excludedNames, isFromDonors);
                });
            }
        }

        // The event fires only when every recipient was new; whenever names are being looked up
        // the caller gets the popup instead.
        if (itemWasSend != null)
        {
            if (!noWinnersNames)
            {
                itemWasSend.fire(url);
            }
        }
    }

    void TryShowAlreadySentPopup(int recipentsCnt, List<string> excludedNames, bool isFromDonors)
    {
        // Every response calls this method, and only the one that brings the count up to
        // recipentsCnt builds the popup.
        if (responsesPassed < recipentsCnt)
        {
            return;
        }
        else
        {
            if (TutorialManager.Instance.IsDone() && !PopupManager.HasActivePopups())
            {
                string excludedNamesStr = string.Empty;
                foreach (var name in excludedNames)
                {
                    excludedNamesStr += name + ",";
                }
                // Trims the trailing comma left by the loop; "Ann Lee,Bo Kim," becomes "Ann Lee,Bo
                // Kim".
                excludedNamesStr = excludedNamesStr.Substring(0, excludedNamesStr.Length - 1);

                Popup alreadySentPopup = PopupManager.GetCleanPopup();
                alreadySentPopup.Init();
                alreadySentPopup.HideLabel();

                // The first two ':'-separated fields of the rewards pane countdown text are
                // inserted into the limit messages below.
                string[] time = MenuControl.instance.socialRewardsPane.timeUntilDailyEnd.tmPro.text.Split(':');

                // Key code requests have their own messages: a send repeats to someone already
                // sent to, and an ask goes to someone who already gave a key or is already being
                // asked.
                if (currRewardType == RewardType.RewardKeyCode)
                {
                    if (currReqType == RequestType.Send)
                    {
                        alreadySentPopup.SetBody("key_already_sent", excludedNamesStr);
                    }
                    else
                    {
                        //AskFor
                        if(!isFromDonors)
                        {
                            alreadySentPopup.SetBody("already_received_key", excludedNamesStr);
                        }
                        else
                        {
                            alreadySentPopup.SetBody("request_already_sent", excludedNamesStr);
                        }
                    }


                    alreadySentPopup.SetButtons(new PopupButtonParams[] { new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_ok") });
                }
                else
                {
                    if (currReqType == RequestType.Send)
                    {
                        alreadySentPopup.SetBody("limit_reach_send", excludedNamesStr, time[0], time[1]);
                    }
                    else
                    {
                        //In donors list
                        if (isFromDonors)
                        {
                            if (currRewardType == RewardType.Fuel)
                            {
                                alreadySentPopup.SetBody("already_received_fuel", excludedNamesStr);
                            }
                            else
                            {
                                alreadySentPopup.SetBody("already_received_boost", excludedNamesStr);
                            }
                        }
                        else
                        {
                            alreadySentPopup.SetBody("limit_reach_request", excludedNamesStr, time[0], time[1]);
                        }
                    }



                    alreadySentPopup.SetButtons(new PopupButtonParams[] { new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_ok") });
                }


            }
        }
    }

    void UpdateExcludedRecipents(string url)
    {
        // Pulls recipient ids out of the decoded result URL: "to[0]=123&to[1]=456" yields 123 and
        // 456.
        string pattern = @"to\[\d*\]=(?<id>\d*)";
        List<string> allSendIds = new List<string>();

        string decodedUrl = Uri.UnescapeDataString(url);

        MatchCollection collection = Regex.Matches(decodedUrl, pattern);
        foreach (Match match in collection)
        {
            allSendIds.Add(match.Groups["id"].Value);
        }

        string excludedKey = "EXCLUDED_SEND_IDS";
        string excludekeyForAsk = "EXCLUDED_ASK_IDS";

        // Key codes keep separate excluded lists, and InitDaily resets only the non-key lists, so
        // key sends are never repeated to the same player.
        if (currRewardType == RewardType.RewardKeyCode)
        {
            excludedKey = "EXCLUDED_SEND_KC_IDS";
            excludekeyForAsk = "EXCLUDED_ASK_KC_IDS";
        }

        string excludedIds = PlayerPrefs.GetString(excludedKey, string.Empty);
        if (currReqType == RequestType.AskFor)
            excludedIds = PlayerPrefs.GetString(excludekeyForAsk, string.Empty);

        string excludedSenders = string.Empty;
        foreach (var sendId in allSendIds)
        {
            // Substring test against the '|'-joined list: ids not yet present are appended, and
            // each new send counts toward the daily task; ids already present are reported as
            // excluded.
            if (!excludedIds.Contains(sendId))
            {
                excludedIds += sendId + "|";

                //--- DAILY
                if (currReqType == RequestType.Send)
                {
                    instance.DailySenderAdd();
                }
            }
            else
            {
                excludedSenders += sendId + "|";
            }
        }

        bool isFromDonors = false;

        if (currRewardType != RewardType.RewardKeyCode)
        {
            // Every current donor missing from the dialog's recipients is treated as excluded, so
            // the popup explains why that donor was left out.
            foreach (var donorId in fbDonorsIds)
            {
                if (!excludedSenders.Contains(donorId) && !url.Contains(donorId))
                {
                    excludedSenders += donorId + "|";
                    isFromDonors = true;
                }
            }
        }
        else
        {
            if (currReqType == RequestType.AskFor)
            {
                // When asking for keys, every player who already gave a key is added to the
                // excluded names.
                string codes = PlayerPrefs.GetString("KC_IDS", string.Empty);
                string[] codesArr = codes.Split('|');

                foreach (var code in codesArr)
                {
                    if (!string.IsNullOrEmpty(code) && !excludedSenders.Contains(code))
                    {
                        excludedSenders += code + "|";
                    }
                }
            }
        }


        // Only the list matching the current request type is written back; the other keeps its
        // stored value.
        if (currReqType == RequestType.Send)
        {
            PlayerPrefs.SetString(excludedKey, excludedIds);
        }
        else
        {
            PlayerPrefs.SetString(excludekeyForAsk, excludedIds);
        }

        PlayerPrefs.Save();

        CreatePopupAlreadySentToday(excludedSenders, isFromDonors, url);
    }



    /// <summary>
    /// Both overloads end a share the same way: drop the pending share, delete any temporary photo,
    /// and clear isSharing. This string form is also called directly when a screenshot cannot be
    /// posted while offline.
    /// </summary>
    static void ShareFailed(string error)
    {
        currentShare = null;
        DeleteTwTempPhoto();

        isSharing = false;
    }


    static void ShareFailed(P31Error error)
    {
        currentShare = null;
        DeleteTwTempPhoto();

        isSharing = false;
    }

    /// <summary>
    /// Does the same work as the parameterless overload, for events that pass a message. The app
    /// access token response goes to Resp, which runs the stored post-login action.
    /// </summary>
    public static void LoginSuccess(string message)
    {
        if (currentShare != null)
        {
            TryShare(currentShare, currentShare.shareType);
        }

        Facebook.instance.getAppAccessToken(fbAppId, fbAppSecret, instance.Resp);
        Facebook.instance.getSessionPermissionsOnServer(
            (error, response) =>
            {
                if (error != null)
                    return;

                foreach (string permission in response)
                {
                }
            });

    }

    public static void LoginSuccess()
    {
        if (currentShare != null)
        {
            TryShare(currentShare, currentShare.shareType);
        }

        Facebook.instance.getAppAccessToken(fbAppId, fbAppSecret, instance.Resp);
        Facebook.instance.getSessionPermissionsOnServer(
            (error, response) =>
            {
                if (error != null)
                    return;

                foreach (string permission in response)
                {
                }
            });

    }

    /// <summary>
    /// The handler runs only when "publish_actions" is already granted; otherwise a login
    /// requesting that permission starts and the handler is not called from here. On an error
    /// nothing happens.
    /// </summary>
    public void CheckPermissions(System.Action completeHandler)
    {
        Facebook.instance.getSessionPermissionsOnServer(
            (error, response) =>
            {
                if (error != null)
                    return;

                foreach (string permission in response)
                {
                    if (permission.Equals("publish_actions"))
                    {
                        if (completeHandler != null)
                            completeHandler.fire();
                        return;
                    }
                }

                instance.LoginWithPublishActions();
            });
    }


    void LoginWithPublishActions()
    {
        string[] publishPermissions = new string[] { "publish_actions" };
        FacebookCombo.loginWithPublishPermissions(publishPermissions);
    }


    static void LoginFailed(P31Error error)
    {
        // Clearing both prevents a later, unrelated login from replaying a stale share or
        // post-login action.
        currentShare = null;
        instance.afterSignAction = null;
    }

    public static void TryTakePicture(Camera pictureCam, Camera uiCam, Share.ShareType shareType)
    {
        // Offline, the share is ended at once through ShareFailed, so isSharing and currentShare
        // do not stay set.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            photoShareType = shareType;
            // The cameras are stored on the instance because TakeScreen, started by name, cannot
            // take them as parameters.
            instance.pictureCam = pictureCam;
            instance.uiCam = uiCam;
            instance.StartCoroutine("TakeScreen");
        }
        else
        {
            ShareFailed("Cant post photo, connection problem.");
        }
    }

    private IEnumerator TakeScreen()
    {
        // Waiting for the end of the frame lets rendering finish before the cameras are redirected
        // into the texture.
        yield return new WaitForEndOfFrame();
        int resHeight = 576;
        int resWidth = 1024;

        // Height is fixed at 576 and width follows the screen aspect; a 1920x1080 screen gives 576
        // × 1.7778 = 1024, so the initial 1024 is always replaced.
        resWidth = (int)(resHeight * ((float)Screen.width / (float)Screen.height));
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);

        pictureCam.targetTexture = rt;
        pictureCam.Render();

        // The UI camera renders into the same texture after the scene camera, so its output is
        // drawn over the scene image.
        uiCam.targetTexture = rt;
        uiCam.Render();

        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        screenShot.Apply();

        // Target textures and the active render texture are reset so both cameras draw to the
        // screen again.
        pictureCam.targetTexture = null;
        uiCam.targetTexture = null;
        RenderTexture.active = null;

        byte[] bytes = screenShot.EncodeToJPG();

        if (photoShareType == Share.ShareType.Facebook)
        {
            // Facebook is rewarded right after the image post is issued, without waiting for its
            // result.
            Facebook.instance.postImage(bytes, currentShare.fbParameters["description"].ToString());
            ShareSuccess(string.Empty);
        }
        else if (photoShareType == Share.ShareType.Twitter)
        {
            // Twitter needs a file path, so the JPEG is written to persistent storage; the Twitter
            // result event later calls ShareSuccess or ShareFailed, which deletes the file.
            string filename = ScreenShotName(resWidth, resHeight);
            currentTwPhotoFileName = filename;
            File.WriteAllBytes(filename, bytes);
            TwitterCombo.postStatusUpdate(currentShare.twParameters["status"].ToString(), filename);
        }

    }

    public static string ScreenShotName(int width, int height)
    {
        // A 1024x576 capture gives "screen_1024x576_" followed by the local time to the second;
        // two captures within one second share a name.
        return string.Format("{0}/screen_{1}x{2}_{3}.jpg",
                             Application.persistentDataPath,
                             width, height,
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    void ReadRequest(string requestObjectID)
    {
        Facebook.instance.graphRequest(
            requestObjectID,
            HTTPVerb.GET,
            (error, response) =>
            {
                if (error != null)
                    return;
            });
    }


    void CheckRequestsToDelete()
    {
        // The stored list ends with '|', so its last split item is empty, and DeleteRequest
        // ignores empty ids.
        string requests = PlayerPrefs.GetString("ReqsToDel", string.Empty);

        if (!string.IsNullOrEmpty(requests))
        {
            string[] arr = requests.Split('|');

            for (int i = 0; i < arr.Length; i++)
            {
                DeleteRequest(arr[i]);
            }
        }
    }

    void UpdateRequestToDelete(string requestID)
    {
        // Rebuilds the saved list as the union of pending in-memory ids, previously saved ids and
        // this id, all '|'-terminated; an empty split item is never appended because every string
        // contains the empty string.
        string requests = string.Empty;
        if (requestIdsToDelete.Count > 0)
        {
            foreach (var id in requestIdsToDelete)
            {
                requests += id + "|";
            }
        }

        string storedRequests = PlayerPrefs.GetString("ReqsToDel", string.Empty);
        string[] arr = null;
        if (!string.IsNullOrEmpty(storedRequests))
        {
            arr = storedRequests.Split('|');
        }

        if (arr != null && arr.Length > 0)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                if (!requests.Contains(arr[i]))
                {
                    requests += arr[i] + "|";
                }
            }
        }

        if (!requests.Contains(requestID))
        {
            requests += requestID + "|";
        }

        PlayerPrefs.SetString("ReqsToDel", requests);
        PlayerPrefs.Save();
    }

    void DeleteRequest(string requestID, bool additionalDelete = true)
    {
        if (string.IsNullOrEmpty(requestID))
            return;

        // Recorded before the network call, so UpdateRequestToDelete can save it if the deletion
        // fails.
        if (!requestIdsToDelete.Contains(requestID))
        {
            requestIdsToDelete.Add(requestID);
        }

        Facebook.instance.graphRequest(
            requestID,
            HTTPVerb.DELETE,
            (error, response) =>
            {
                if (error != null)
                {
                    // A 404 means the request no longer exists, so it is dropped from the retry
                    // list; any other error saves it for the retry at the next Init.
                    if (!error.Contains("404"))
                    {
                        UpdateRequestToDelete(requestID);
                    }
                    else
                    {
                        RemoveFromDeleteList(requestID);
                    }

                    return;
                }

                // CheckRewards passes false for rejected duplicate sends so the fuel and boost
                // counters stay unchanged; a default delete also lowers the matching stored count
                // and removes the head of a list.
                if (additionalDelete)
                {
                    bool isFuel = false;

                    // This is the same list object, not a copy; the loop breaks before anything
                    // modifies it.
                    List<string> tempFuel = fuelRequestIds;
                    foreach (var fuelId in tempFuel)
                    {
                        if (fuelId.Equals(requestID))
                        {
                            UpdateFuelCnt();
                            isFuel = true;
                            break;
                        }
                    }

                    List<string> tempPB = powerBoostsRequestIds;
                    foreach (var pbId in tempPB)
                    {
                        if (pbId.Equals(requestID))
                        {
                            UpdatePowerBoostCount();
                            break;
                        }
                    }

                    // The fuel list's head is removed when the id was a fuel request; for any
                    // other id the power boost list's head is removed.
                    if (isFuel)
                    {
                        DeleteFuel(false);
                    }
                    else
                    {
                        DeletePowerBoost(false);
                    }
                }

                RemoveFromDeleteList(requestID);
            });
    }

    void RemoveFromDeleteList(string requestID)
    {
        if (requestIdsToDelete.Contains(requestID))
        {
            requestIdsToDelete.Remove(requestID);
        }

        string requests = PlayerPrefs.GetString("ReqsToDel", string.Empty);
        // Removes the '|'-terminated form so one id cannot erase part of a longer id.
        if (requests.Contains(requestID + "|"))
        {
            requests = requests.Replace(requestID + "|", string.Empty);
        }
        PlayerPrefs.SetString("ReqsToDel", requests);
        PlayerPrefs.Save();
    }

    void DeleteObject(string objectID)
    {
        if (string.IsNullOrEmpty(objectID))
            return;
        Facebook.instance.graphRequest(
            objectID,
            HTTPVerb.DELETE,
            (error, response) =>
            {
                if (error != null)
                    return;


            });
    }


    /// <summary>
    /// Runs the post-login action each time an app token arrives; it is not cleared here, so a
    /// later token response runs it again until LoginToFb or LoginFailed replaces it.
    /// </summary>
    void Resp(string response)
    {
        if (afterSignAction != null)
        {
            afterSignAction.fire();
        }
    }

    string GetObjectId(object response)
    {
        IDictionary dict = response as IDictionary;
        return dict["id"] as string;
    }

    public void CreateRequest(RequestType requestType, RewardType rewardType, bool userOwned = false, string recipent = null, string excludedRecipents = null)
    {
        string objectId = string.Empty;
        // Defaults describe a send; with PowerBoost the data becomes "SEND|PB", and AskFor with a
        // key code gives "ASK|KC".
        string requestTypeStr = "send";
        string dialogTitle = "Select to SEND";
        string additionalData = "SEND";
        currReqType = requestType;
        currRewardType = rewardType;

        if (requestType == RequestType.AskFor)
        {
            requestTypeStr = "askfor";
            dialogTitle = "Select to ASK";
            additionalData = "ASK";
        }

        string rewardTypeStr = "top_boat:fuel";
        if (rewardType == RewardType.PowerBoost)
        {
            rewardTypeStr = "top_boat:power_boost";
            additionalData += "|PB";
        }
        else if (rewardType == RewardType.RewardKeyCode)
        {
            rewardTypeStr = "top_boat:reward_key_code";
            additionalData += "|KC";
        }
        else
        {
            additionalData += "|FUEL";
        }

        // App-owned objects are looked up with the app access token, and user-owned ones under the
        // player's own path.
        string ownerPrefix = "app/";
        if (userOwned)
        {
            ownerPrefix = "me/";
        }

        var parameters = new Dictionary<string, object>();
        if (!userOwned && !string.IsNullOrEmpty(Facebook.instance.appAccessToken))
            parameters.Add("access_token", Facebook.instance.appAccessToken);
        Facebook.instance.graphRequest(
            ownerPrefix + "objects/" + rewardTypeStr,
            HTTPVerb.GET,
            parameters,
            (error, response) =>
            {
                if (error != null)
                    return;

                IDictionary postData = response as IDictionary;
                IList objData = postData["data"] as IList;

                // When several objects are returned, objectId ends as the last one's id; an empty
                // list leaves it empty, which triggers creating one.
                for (int i = 0; i < objData.Count; i++)
                {
                    IDictionary objDict = objData[i] as IDictionary;
                    objectId = objDict["id"] as string;
                }

                // No object of this type exists yet, so one is created from a fixed set of og:
                // fields and the dialog opens only after the POST returns its id.
                if (string.IsNullOrEmpty(objectId))
                {
                    var oldPostData = new Dictionary<string, object>
                    {
                        {
                            "og:title",
                            "Sample Fuel"
                        },
                        {
                            "og:description",
                            "Some descroption"
                        },
                        {
                            "og:url",
                            "http://samples.ogp.me/846650502050965"
                        },
                        {
                            "og:image",
                            "http://upload.wikimedia.org/wikipedia/commons/thumb/2/23/Enchiladas_suizas.jpg/800px-Enchiladas_suizas.jpg"
                        }
                    };

                    var request = new Dictionary<string, object>
                    {
                        {
                            "object",
                            SimpleJson.encode(oldPostData)
                        }
                    };

                    if (!userOwned)
                        request.Add("access_token", Facebook.instance.appAccessToken);

                    Facebook.instance.graphRequest(
                        ownerPrefix + "objects/" + rewardTypeStr,
                        HTTPVerb.POST,
                        request,
                        (postError, postResponse) =>
                        {
                            if (postError != null)
                                return;

                            objectId = GetObjectId(postResponse);

                            ShowDialog("Top Boat", dialogTitle, additionalData, requestTypeStr, objectId, recipent, excludedRecipents);
                        });
                }
                else
                {
                    ShowDialog("Top Boat", dialogTitle, additionalData, requestTypeStr, objectId, recipent, excludedRecipents);
                }
            });
    }

    /// <summary>
    /// The game request dialog receives message, title, data and object id, plus a single recipient
    /// when one is given; the data string is what CheckRewards parses when the request arrives.
    /// </summary>
    void ShowDialog(string message, string title, string data, string actionType, string objectId, string recipent, string excludedRecipents)
    {
        var dialogParameters = new Dictionary<string, object>
        {
            {
                "message",
                message
            },
            {
                "title",
                title
            },
            {
                "data",
                data
            },
            {
                "action_type",
                actionType
            },
            {
                "object_id",
                objectId
            }
        };

        if (!string.IsNullOrEmpty(recipent))
        {
            dialogParameters.Add("to", recipent);
        }

        foreach (var node in dialogParameters)
        {
        }

        var content = new FacebookGameRequestContent { message = message, title = title, data = data, objectId = objectId };
        if (!string.IsNullOrEmpty(recipent))
        {
            content.recipients = new List<string> { recipent };
        }
        FacebookCombo.showGameRequestDialog(content);
    }

    void OnGUI()
    {

    }

    public void CheckRewards()
    {
        // Rescheduled first, so polling continues every 5 seconds even when this pass returns
        // early or finds no session.
        Invoke("CheckRewards", 5.0f);
        if (FacebookCombo.isSessionValid() && Application.internetReachability != NetworkReachability.NotReachable)
        {
            Facebook.instance.graphRequest(
            "me/apprequests",
            HTTPVerb.GET,
            (error, response) =>
            {
                if (error != null)
                    return;

                IDictionary dict = response as IDictionary;
                IList dataList = dict["data"] as IList;
                Dictionary<string, DateTime> lastSendDates = new Dictionary<string, DateTime>();
                bool wasNotAcceptedRequest = false;

                // Walks the list from the end, keeping each sender's latest accepted send time; a
                // second non-key send from the same sender on the same day is deleted without
                // touching the counters.
                for (int i = dataList.Count - 1; i >= 0; i--)
                {
                    IDictionary reqDict = dataList[i] as IDictionary;
                    string[] dif = (reqDict["data"] as string).Split('|');

                    IDictionary fromDict = reqDict["from"] as IDictionary;
                    string fromId = fromDict["id"] as string;
                    string createdTime = reqDict["created_time"] as string;
                    DateTime time = DateTime.Parse(createdTime);

                    // Assumes the data string has at least two '|' fields, as every string built
                    // by CreateRequest does.
                    if (dif[0].Equals("SEND") && !dif[1].Equals("KC"))
                    {
                        if (lastSendDates.ContainsKey(fromId) && IsSameDay(lastSendDates[fromId], time))
                        {
                            DeleteRequest(reqDict["id"] as string, false);
                            wasNotAcceptedRequest = true;

                        }
                        else
                        {
                            if (lastSendDates.ContainsKey(fromId))
                            {
                                lastSendDates.Remove(fromId);
                                lastSendDates.Add(fromId, time);
                            }
                            else
                            {
                                string loadedLastSendDate = PlayerPrefs.GetString("LRD" + fromId, string.Empty);
                                DateTime dateTime = DateTime.Now;
                                if (!string.IsNullOrEmpty(loadedLastSendDate))
                                {
                                    dateTime = DateTime.Parse(loadedLastSendDate);
                                }

                                // The sender's stored time from an earlier poll also limits sends:
                                // a newer request on the same day as that stored time is rejected.
                                if (!string.IsNullOrEmpty(loadedLastSendDate) && IsSameDay(dateTime, time) && (time > dateTime))
                                {
                                    DeleteRequest(reqDict["id"] as string, false);
                                    wasNotAcceptedRequest = true;
                                }
                                else
                                {
                                    lastSendDates.Add(fromId, time);
                                }
                            }
                            // The time is stored even when the request was just rejected, so the
                            // next poll compares against it.
                            PlayerPrefs.SetString("LRD" + fromId, time.ToString());
                            PlayerPrefs.Save();
                        }
                    }
                }

                // Any rejection ends this pass; the remaining requests are processed by the next
                // poll, once the duplicates are gone.
                if (wasNotAcceptedRequest)
                {
                    return;
                }

                int localFuelCount = 0;
                int localPowerBoostCount = 0;
                for (int i = 0; i < dataList.Count; i++)
                {
                    IDictionary reqDict = dataList[i] as IDictionary;

                    string[] dif = (reqDict["data"] as string).Split('|');

                    IDictionary fromDict = reqDict["from"] as IDictionary;
                    string fromId = fromDict["id"] as string;

                    // Per-sender counters stored under "RFF" and "RFPB"; the sender becomes a
                    // donor only while at least one of them is 0.
                    int locFuelCnt = PlayerPrefs.GetInt("RFF" + fromId, 0);
                    int locPowerBoostCnt = PlayerPrefs.GetInt("RFPB" + fromId, 0);

                    if (dif[0].Equals("SEND"))
                    {
                        bool isExcluded = false;
                        string excludedSenders = PlayerPrefs.GetString("EXCLUDED_SEND_IDS", string.Empty);
                        if (excludedSenders.Contains(fromId))
                        {
                            isExcluded = true;
                        }

                        // A sender becomes a donor only if not already listed, not already sent to
                        // today, and not sending a key.
                        if (!fbDonorsIds.Contains(fromId))
                        {
                            if (locFuelCnt == 0 || locPowerBoostCnt == 0)
                            {
                                if (!isExcluded && !dif[1].Equals("KC"))
                                {
                                    fbDonorsIds.Add(fromId);
                                }
                            }
                        }

                        if (dif[1].Equals("FUEL"))
                        {
                            localFuelCount++;
                            if (!fuelRequestIds.Contains(reqDict["id"] as string))
                            {
                                fuelRequestIds.Add(reqDict["id"] as string);
                            }
                        }
                        else if (dif[1].Equals("PB"))
                        {
                            localPowerBoostCount++;
                            if (!powerBoostsRequestIds.Contains(reqDict["id"] as string))
                            {
                                powerBoostsRequestIds.Add(reqDict["id"] as string);
                            }
                        }
                        else if (dif[1].Equals("KC"))
                        {
                            // Each key sender is recorded once per session, and none are recorded
                            // once the reward is already owned.
                            if (!receivedKeys.Contains(fromId) && !SocialPromotion.CheckIfRewardAlreadyOwned())
                            {
                                receivedKeys.Add(fromId);
                                dailyFreeCarNotifOnce = false;
                            }
                        }
                    }
                    else if (dif[0].Equals("ASK"))
                    {
                        if (!dif[1].Equals("KC") && !fbRequesterIds.Contains(fromId))
                        {
                            dailyFreeCarNotifOnce = false;
                            fbRequesterIds.Add(fromId);
                        }



                        if (dif[1].Equals("KC"))
                        {
                            // A key ask from a player who was already sent a key is deleted
                            // without a popup; otherwise the popup path deletes it after the name
                            // lookup.
                            string excludedSenders = PlayerPrefs.GetString("EXCLUDED_SEND_KC_IDS");
                            string reqObjId = reqDict["id"] as string;
                            if (!excludedSenders.Contains(fromId))
                            {
                                CreatePopupAskForKeyCode(reqObjId, fromId);
                            }
                            else
                            {
                                DeleteRequest(reqObjId);
                            }
                        }
                        else if (dif[1].Equals("FUEL"))
                        {
                            if (!fuelAskIds.Contains(fromId))
                            {
                                fuelAskIds.Add(fromId);
                            }
                        }
                        else if (dif[1].Equals("PB"))
                        {
                            if (!powerBoostsAskIds.Contains(fromId))
                            {
                                powerBoostsAskIds.Add(fromId);
                            }
                        }
                    }
                }

                donorFuelCnt = localFuelCount;
                donorPbCnt = localPowerBoostCount;

                // Saved so the offline branch below can restore the same lists without a session.
                string fMerged = string.Empty;
                foreach (var item in fuelRequestIds)
                {
                    fMerged += item + "|";
                }
                PlayerPrefs.SetString("FUEL_IDS", fMerged);

                string pbMerged = string.Empty;
                foreach (var item in powerBoostsRequestIds)
                {
                    pbMerged += item + "|";
                }
                PlayerPrefs.SetString("PB_IDS", pbMerged);

                string fAskMerged = string.Empty;
                foreach (var item in fuelAskIds)
                {
                    fAskMerged += item + "|";
                }
                PlayerPrefs.SetString("FUEL_ASK_IDS", fAskMerged);

                string pbAskMerged = string.Empty;
                foreach (var item in powerBoostsAskIds)
                {
                    pbAskMerged += item + "|";
                }
                PlayerPrefs.SetString("PB_ASK_IDS", pbAskMerged);


                //--- NEW KEYS ADDED
                UpdateSavedKeyCodes();


                // Merged into the saved lists that InitReturnData reads; the substring test keeps
                // each id once.
                string donorsMerged = PlayerPrefs.GetString("Donors", string.Empty);
                foreach (var item in fbDonorsIds)
                {
                    if (!donorsMerged.Contains(item))
                    {
                        donorsMerged += item + "|";
                    }
                }
                PlayerPrefs.SetString("Donors", donorsMerged);


                string requestersMerged = PlayerPrefs.GetString("Requesters", string.Empty);
                foreach (var item in fbRequesterIds)
                {
                    if (!requestersMerged.Contains(item))
                    {
                        requestersMerged += item + "|";
                    }
                }
                PlayerPrefs.SetString("Requesters", requestersMerged);


                // Read before the new counts are written, so the getters report the stored counts
                // and any growth is detectable.
                prevFuelCnt = PlayerPrefs.GetInt("FUEL_CNT", 0);
                prevPowerBoostCnt = PlayerPrefs.GetInt("PB_CNT", 0);

                donorsCnt = fbDonorsIds.Count;
                requestersCnt = fbRequesterIds.Count;

                PlayerPrefs.SetInt("FUEL_CNT", donorFuelCnt);
                PlayerPrefs.SetInt("PB_CNT", donorPbCnt);
                PlayerPrefs.SetInt("FUEL_ASK_CNT", fuelAskIds.Count);
                PlayerPrefs.SetInt("PB_ASK_CNT", powerBoostsAskIds.Count);



                PlayerPrefs.Save();
            });
        }
        else
        {
            // Offline path: the id lists are restored from saved prefs without duplicates, and the
            // donor and requester counts are zeroed for the notification check.
            prevFuelCnt = PlayerPrefs.GetInt("FUEL_CNT", 0);
            prevPowerBoostCnt = PlayerPrefs.GetInt("PB_CNT", 0);

            string fuelIds = PlayerPrefs.GetString("FUEL_IDS", string.Empty);
            if (!string.IsNullOrEmpty(fuelIds))
            {
                string[] fuelIdsArr = fuelIds.Split('|');
                for (int i = 0; i < fuelIdsArr.Length; i++)
                {
                    if (!fuelRequestIds.Contains(fuelIdsArr[i]))
                    {
                        fuelRequestIds.Add(fuelIdsArr[i]);
                    }
                }
            }

            string pbIds = PlayerPrefs.GetString("PB_IDS", string.Empty);
            if (!string.IsNullOrEmpty(pbIds))
            {
                string[] pbIdsArr = pbIds.Split('|');
                for (int i = 0; i < pbIdsArr.Length; i++)
                {
                    if (!powerBoostsRequestIds.Contains(pbIdsArr[i]))
                    {
                        powerBoostsRequestIds.Add(pbIdsArr[i]);
                    }
                }
            }

            string fuelAskIds1 = PlayerPrefs.GetString("FUEL_ASK_IDS", string.Empty);
            if (!string.IsNullOrEmpty(fuelAskIds1))
            {
                string[] fuelAskIdsArr = fuelAskIds1.Split('|');
                for (int i = 0; i < fuelAskIdsArr.Length; i++)
                {
                    if (!fuelAskIds.Contains(fuelAskIdsArr[i]))
                    {
                        fuelAskIds.Add(fuelAskIdsArr[i]);
                    }
                }
            }

            string pbAskIds = PlayerPrefs.GetString("PB_ASK_IDS", string.Empty);
            if (!string.IsNullOrEmpty(pbAskIds))
            {
                string[] pbAskIdsArr = pbAskIds.Split('|');
                for (int i = 0; i < pbAskIdsArr.Length; i++)
                {
                    if (!powerBoostsAskIds.Contains(pbAskIdsArr[i]))
                    {
                        powerBoostsAskIds.Add(pbAskIdsArr[i]);
                    }
                }
            }

            donorsCnt = 0;
            requestersCnt = 0;
        }

        // This comparison sits outside the request callback, so on the online path it uses the
        // counts left by the latest finished callback; prev 2 and new 3 re-arm the notification
        // center indicator.
        if (donorFuelCnt > prevFuelCnt || donorPbCnt > prevPowerBoostCnt)
        {
            dailyNotifCenterNotifOnce = false;
        }
    }

    public static bool IsSameDay(DateTime datetime1, DateTime datetime2)
    {
        // Compares calendar fields only; 23:59 on one day and 00:01 on the next give false.
        if (datetime1.Year != datetime2.Year ||
            datetime1.Month != datetime2.Month ||
            datetime1.Day != datetime2.Day)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public static void RemoveFromPlayerList(string playerId, bool isRequester)
    {
        string listName = "Donors";

        if (isRequester)
        {
            listName = "Requesters";
        }

        string donors = PlayerPrefs.GetString(listName, string.Empty);
        if (donors.Contains(playerId))
        {
            // Removes the '|'-terminated entry from the saved list, then drops the id from the
            // matching in-memory list.
            donors = donors.Replace(playerId + "|", string.Empty);
        }
        PlayerPrefs.SetString(listName, donors);
        PlayerPrefs.Save();

        if (!isRequester)
        {
            instance.fbDonorsIds.Remove(playerId);
        }
        else
        {
            instance.fbRequesterIds.Remove(playerId);
        }
    }

    void CreatePopupAskForKeyCode(string askRequestId, string askUserId)
    {
        // Popup state is checked again after the lookup because another popup may have opened
        // meanwhile; if the first check fails nothing happens, the request is not deleted, and the
        // next poll finds it again.
        if (TutorialManager.Instance.IsDone() && !PopupManager.HasActivePopups())
        {
            Facebook.instance.graphRequest(
                askUserId,
                HTTPVerb.GET,
                (error, response) =>
                {
                    if (error != null)
                        return;

                    IDictionary dict = response as IDictionary;

                    string firstName = dict["first_name"] as string;
                    string lastName = dict["last_name"] as string;


                    if (TutorialManager.Instance.IsDone() && !PopupManager.HasActivePopups())
                    {
                        Popup popup = PopupManager.GetCleanPopup();
                        // Closing the popup counts as "not now", so the ask is saved and can be
                        // shown again later.
                        popup.Init(() => AskNotNow(askUserId));
                        popup.HideLabel();
                        popup.SetBody("fc_face_ppup_request_received_1", firstName, lastName);
                        popup.SetButtons(new PopupButtonParams[]
                        {
                            new PopupButtonParams(PopupButton.Variant.Green, () => AskNotNow(askUserId), true, "fc_face_ppup_request_received_btn_2"),
                            new PopupButtonParams(PopupButton.Variant.Green, () => AskResend(askUserId), true, "fc_face_ppup_request_received_btn_1")
                        });
                    }

                    // CheckAskPopups passes null because those asks were already deleted on the
                    // server when first shown.
                    if (!string.IsNullOrEmpty(askRequestId))
                    {
                        DeleteRequest(askRequestId);
                    }


                });
        }
    }

    void AskResend(string askUserId)
    {
        // Sends a user-owned key code request straight to the asking player, then removes that
        // player from the saved "later" list.
        CreateRequest(RequestType.Send, RewardType.RewardKeyCode, true, askUserId);

        DeleteAskUserId(askUserId);
    }

    void AskNotNow(string askUserId)
    {
        // Saved '|'-terminated so HasPendingKeyCodesRequests and CheckAskPopups can find it; the
        // free car indicator is switched on for it.
        string askNotNow = PlayerPrefs.GetString("ASK_KC_LATER", string.Empty);
        if (!askNotNow.Contains(askUserId))
        {
            askNotNow += askUserId + "|";
        }

        dailyFreeCarNotifOnce = false;
        SocialPromotion.sendToFriendIndicatorState = true;
        SocialPromotion.instance.SetSendToFriendIndicatorState(true);

        PlayerPrefs.SetString("ASK_KC_LATER", askNotNow);
        PlayerPrefs.Save();
    }

    public void CheckAskPopups()
    {
        if (checkAskPopups)
            return;

        checkAskPopups = true;

        string str = PlayerPrefs.GetString("ASK_KC_LATER", string.Empty);
        string[] items = str.Split('|');

        foreach (var item in items)
        {
            if (string.IsNullOrEmpty(item))
                continue;

            CreatePopupAskForKeyCode(null, item);
        }

        // The value is written back unchanged; entries leave this list only through
        // DeleteAskUserId.
        PlayerPrefs.SetString("ASK_KC_LATER", str);
        PlayerPrefs.Save();
    }

    void DeleteAskUserId(string askUserId)
    {
        string list = PlayerPrefs.GetString("ASK_KC_LATER", string.Empty);

        string[] arr = list.Split('|');

        foreach (var item in arr)
        {
            if (string.IsNullOrEmpty(item))
                continue;

            // Exact match before removal, so an id that is only a substring of another entry does
            // not trigger removal.
            if (askUserId.Equals(item))
            {
                list = list.Replace(item + "|", string.Empty);
            }
        }

        PlayerPrefs.SetString("ASK_KC_LATER", list);
        PlayerPrefs.Save();
    }

    private void UpdateSavedKeyCodes()
    {
        // Until the tutorial ends nothing is saved; collected keys stay in receivedKeys and are
        // saved by a later poll.
        if (!TutorialManager.Instance.IsDone())
            return;

        string donors = PlayerPrefs.GetString("KC_IDS", string.Empty);
        string old = donors;

        foreach (var item in receivedKeys)
        {
            if (!donors.Contains(item))
            {
                donors += item + "|";
            }
        }

        PlayerPrefs.SetString("KC_IDS", donors);
        PlayerPrefs.Save();

        if (!SocialPromotion.IsFreeCarClaimed())
        {
            // Popups are requested only for ids absent from the list as it was before this merge;
            // if several arrive together, isClaimingKeyCode lets only the first popup appear.
            foreach (var item in receivedKeys)
            {
                if (!old.Contains(item))
                {
                    CreatePopupNewKeyReceived(item);
                }
            }
        }
    }

    public void AddKeyDebug()
    {
        // Unity's integer Range excludes the maximum, so the id is a number from 1000000 to
        // 3999999.
        string newEntry = UnityEngine.Random.Range(1000000, 4000000).ToString();

        if (!receivedKeys.Contains(newEntry))
            receivedKeys.Add(newEntry);

        UpdateSavedKeyCodes();
    }

    void CreatePopupNewKeyReceived(string entry)
    {
        Facebook.instance.graphRequest(
                entry,
                HTTPVerb.GET,
                (error, response) =>
                {
                    if (error != null)
                        return;

                    IDictionary dict = response as IDictionary;

                    string firstName = dict["first_name"] as string;
                    string lastName = dict["last_name"] as string;

                    if (TutorialManager.Instance.IsDone() && !PopupManager.HasActivePopups() && !isClaimingKeyCode)
                    {
                        isClaimingKeyCode = true;

                        // The final key shows the received message and the free car text in one
                        // popup, without showing a second popup.
                        if (!SocialPromotion.instance.IsLastKey())
                        {
                            Popup popup = PopupManager.GetCleanPopup();
                            popup.Init(TryShowPromotionWindow);
                            popup.HideLabel();
                            popup.SetBody("fc_face_ppup_key_received_1", firstName, lastName);
                            popup.SetButtons(new PopupButtonParams[] { new PopupButtonParams(PopupButton.Variant.Green, TryShowPromotionWindow, true, "fc_face_ppup_key_received_2") });
                        }
                        else
                        {
                            Popup popup = PopupManager.GetCleanPopup();
                            popup.Init(TryShowPromotionWindow);
                            popup.HideLabel();

                            string body = StringManager.Get("fc_face_ppup_key_received_1", firstName, lastName) + "\n" + StringManager.Get("fc_ppup_succ_6");
                            popup.SetBodyExplicit(body);

                            popup.SetButtons(new PopupButtonParams[] { new PopupButtonParams(PopupButton.Variant.Green, TryShowPromotionWindow, true, "fc_face_btn_3") });
                        }


                    }

                });
    }

    void TryShowPromotionWindow()
    {
        if (MenuControl.instance != null)
        {
            // The rewards pane is closed first so the promotion window is not opened behind it.
            if (MenuControl.instance.socialRewardsPane.gameObject.activeInHierarchy)
            {
                MenuControl.instance.GoBack();
            }
        }

        if (SocialPromotion.instance != null)
        {
            SocialPromotion.instance.socialPromotionWindow.Show();
            SocialPromotion.instance.UnlockKeyAnimated();
        }
    }

    /// <summary>
    /// Returns the stored count from the last poll minus any uses since, not the count just seen on
    /// the server.
    /// </summary>
    public string GetFuelCount()
    {
        return prevFuelCnt.ToString();
    }

    public string GetPowerBoostsCount()
    {
        return prevPowerBoostCnt.ToString();
    }

    public int GetFuelCountInt()
    {
        return prevFuelCnt;
    }

    public int GetPowerBoostsCountInt()
    {
        return prevPowerBoostCnt;
    }

    void DeleteFuel(bool delFromServ)
    {
        // Removes the oldest id; with delFromServ the server deletion runs too, and its callback
        // repeats the count and list handling described in DeleteRequest.
        if (fuelRequestIds.Count > 0)
        {
            if (delFromServ)
            {
                DeleteRequest(fuelRequestIds[0]);
            }
            fuelRequestIds.RemoveAt(0);
        }
    }

    void DeletePowerBoost(bool delFromServ)
    {
        if (powerBoostsRequestIds.Count > 0)
        {
            if (delFromServ)
            {
                DeleteRequest(powerBoostsRequestIds[0]);
            }
            powerBoostsRequestIds.RemoveAt(0);
        }
    }

    /// <summary>
    /// Removes the oldest fuel request and lowers the stored fuel count by one.
    /// </summary>
    public void UseFuel(bool delFromServ)
    {
        DeleteFuel(delFromServ);
        UpdateFuelCnt();
    }

    void UpdateFuelCnt()
    {
        int localCnt = prevFuelCnt;


        localCnt -= 1;


        // Clamped at 0, so using fuel with a stored count of 0 keeps it at 0. The pref is not
        // flushed here; the next PlayerPrefs.Save writes it.
        if (localCnt < 0)
            localCnt = 0;

        PlayerPrefs.SetInt("FUEL_CNT", localCnt);
        prevFuelCnt = localCnt;
    }

    public void UsePowerBoost(bool delFromServ)
    {
        DeletePowerBoost(delFromServ);
        UpdatePowerBoostCount();
    }

    void UpdatePowerBoostCount()
    {
        int localCnt = prevPowerBoostCnt;

        localCnt -= 1;

        if (localCnt < 0)
            localCnt = 0;

        PlayerPrefs.SetInt("PB_CNT", localCnt);
        prevPowerBoostCnt = localCnt;
    }

    public void InitReturnData(GameObject playerBoxesParent, PlayerBoxRoller playerBoxRoller, bool isReqs)
    {
        bool isReqsFetch = isReqs;

        //Clear old boxes
        Transform[] oldBoxes = playerBoxesParent.GetComponentsInChildren<Transform>();

        for (int i = 0; i < oldBoxes.Length; i++)
        {
            if (oldBoxes[i] != playerBoxesParent.transform)
            {
                Destroy(oldBoxes[i].gameObject);
            }
        }

        playerBoxSlot = 0;

        string donors = "Donors";
        if (isReqsFetch)
        {
            donors = "Requesters";
        }

        string donorsImgList = PlayerPrefs.GetString(donors, string.Empty);


        if (addedDonors == null)
            addedDonors = new List<string>();

        if (addedRequesters == null)
            addedRequesters = new List<string>();

        if (!string.IsNullOrEmpty(donorsImgList))
        {


            float yOffset = -136.6f;

            string[] arr = donorsImgList.Split('|');

            // Four or fewer items means no scrolling; "a|b|c|d|e|" splits into 6 items, so end =
            // -100 - (-136.6 × 4) = 446.4.
            if (arr.Length <= 4)
            {
                playerBoxRoller.end = playerBoxRoller.start;
            }
            else
            {
                playerBoxRoller.end = -100.0f - yOffset * (arr.Length - 2);
            }

            playerBoxRoller.MoveToStart();

            for (int i = 0; i < arr.Length; i++)
            {
                if (!string.IsNullOrEmpty(arr[i]))
                {
                    if (isReqsFetch)
                    {
                        if (!addedRequesters.Contains(arr[i]))
                        {
                            addedRequesters.Add(arr[i]);
                        }

                        // Each id starts its own profile lookup, and boxes appear as responses
                        // arrive; a failed lookup leaves no box.
                        Facebook.instance.graphRequest(
                        arr[i],
                        (error, response) =>
                        {
                            if (error != null)
                                return;

                            IDictionary dict = response as IDictionary;

                            CreatePlayerBox(playerBoxesParent, yOffset, dict, true);
                        });

                    }
                    else
                    {
                        if (!addedDonors.Contains(arr[i]))
                        {
                            addedDonors.Add(arr[i]);
                        }

                        Facebook.instance.graphRequest(
                        arr[i],
                        (error, response) =>
                        {
                            if (error != null)
                                return;

                            IDictionary dict = response as IDictionary;

                            CreatePlayerBox(playerBoxesParent, yOffset, dict, false);
                        });


                    }
                }
            }


        }
    }

    void CreatePlayerBox(GameObject playerBoxesParent, float yOffset, IDictionary respDict, bool isReqs)
    {
        string thisPlayerBoxPath = "Prefabs/ReturnFavorPlayerBox";

        if (isReqs)
        {
            thisPlayerBoxPath = "Prefabs/ReturnAskPlayerBox";
        }

        GameObject newPlayerBox = Instantiate(Resources.Load(thisPlayerBoxPath)) as GameObject;
        newPlayerBox.transform.parent = playerBoxesParent.transform;
        newPlayerBox.transform.localPosition = Vector3.zero;
        // Rows stack downward 136.6 units apart: slot 0 at 0, slot 1 at -136.6, slot 2 at -273.2.
        newPlayerBox.transform.SetLocalPositionY(yOffset * playerBoxSlot);
        playerBoxSlot++;

        ReturnFavorPlayerBox playerBox = newPlayerBox.GetComponent<ReturnFavorPlayerBox>();

        playerBox.SetPlayerName(respDict["name"] as string);
        playerBox.playerId = respDict["id"] as string;

        // The profile picture arrives asynchronously and is applied only when a texture is
        // returned.
        Facebook.instance.fetchProfileImageForUserId(
           respDict["id"] as string,
            tex =>
            {
                if (tex != null)
                {
                    playerBox.SetPlayerPicture(tex);
                }
            });

        // Donor boxes scroll with the donor roller and requester boxes with the ask roller, so
        // touch drags on their buttons move the right list.
        if (!isReqs)
        {
            playerBox.sendFuelBtn.roller = SocialRewardsPane.instance.playerBoxRoller;
            playerBox.sendPowerBoostBtn.roller = SocialRewardsPane.instance.playerBoxRoller;
        }
        else
        {
            playerBox.sendFuelBtn.roller = SocialRewardsPane.instance.playerBoxAskRoller;
            playerBox.sendPowerBoostBtn.roller = SocialRewardsPane.instance.playerBoxAskRoller;
        }

        playerBox.isRequester = isReqs;
        playerBox.Init();
    }

    public int GetDonorsCount()
    {
        return donorsCnt;
    }

    public int GetRequestersCount()
    {
        return requestersCnt;
    }

    public bool GetSocialPromoStatus()
    {
        return isSocialPromoActive;
    }

    public bool IsFbSessionValid()
    {
        return FacebookCombo.isSessionValid();
    }

    public static void LoginToFb(System.Action afterSignInAction)
    {
        // The action runs from Resp once login succeeds and the app token arrives.
        instance.afterSignAction = afterSignInAction;

        string[] readPermissions = new string[] { "email" };
        FacebookCombo.loginWithReadPermissions(readPermissions);
    }

    System.Action afterSignAction;

    public void ShareToObratia(string commentId, string message)
    {
        var parameters = new Dictionary<string, object>
        {
            {
                "message",
                message
            }
        };

        // Posts the message to a fixed graph object's comments and notifies SocialPromotion only
        // on success.
        Facebook.instance.graphRequest("420796478123061/comments", HTTPVerb.POST, parameters, (error, response) =>
            {
                if (error != null)
                    return;
                if (SocialPromotion.instance != null)
                {
                    SocialPromotion.instance.CommentSuccess();
                }
            });
    }


    //--- DAILY
    public bool IsNewNotificationCenterNotif()
    {
        // No indicator while offline, after it was dismissed for the day, or during the tutorial;
        // otherwise stock, donors, requesters or an unfinished daily task turn it on.
        if (Application.internetReachability == NetworkReachability.NotReachable || dailyNotifCenterNotifOnce
            || !TutorialManager.Instance.IsDone())
        {
            return false;
        }

        if (prevFuelCnt != 0 || prevPowerBoostCnt != 0
            || GetDonorsCount() > 0 || GetRequestersCount() > 0 ||
            PlayerPrefs.GetInt("DAILY_STATE", 0) == 0)
        {
            return true;
        }

        return false;
    }

    public bool IsNewFreeCarNotif()
    {
        // The free car indicator shows unless the player is offline, it is already dismissed, or
        // the tutorial is unfinished.
        if (Application.internetReachability == NetworkReachability.NotReachable || dailyFreeCarNotifOnce
            || !TutorialManager.Instance.IsDone())
        {
            return false;
        }

        return true;
    }

    public long GetServerTime()
    {
        return currTimeLong;
    }

    void FetchServerTime()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            StartCoroutine("GetServerTimeCor");
        }
    }

    IEnumerator GetServerTimeCor()
    {
        string url = "https://api.facebook.com/method/fql.query?query=SELECT+now%28%29+FROM+link_stat+WHERE+url+%3D+%271.2%27&format=json";

        WWW www = new WWW(url);

        yield return www;

        string rawTime = www.text;
        string time = string.Empty;
        long timeLong = 0;

        if (rawTime.Contains("error") && !rawTime.Contains("anon"))
        {
            timeLong = 0;
        }
        else
        {
            // Strips the literal "anon", brackets and braces, then the first three characters:
            // [{"anon":12345}] becomes "":12345 and then 12345. Any other format makes
            // Convert.ToInt64 throw.
            time = rawTime.Replace("anon", string.Empty).Replace("{", string.Empty).Replace("}", string.Empty).
                Replace("[", string.Empty).Replace("]", string.Empty).Remove(0, 3);

            timeLong = Convert.ToInt64(time);
        }

        currTimeLong = timeLong;
    }

    public static DateTime ToDateTimeFromEpoch(long intDate)
    {
        // Whole seconds times 10,000,000 ticks of 100 ns; 86400 gives exactly one day after the
        // Unix epoch, in UTC.
        long baseTicks = intDate * 10000000;
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddTicks(baseTicks);
    }

    public void FollowOnTwitter()
    {
        if (ConnectChecker.GetInstance.Connected())
        {
            int followed = PlayerPrefs.GetInt("TWFollowed", 0);

            // The reward is paid once ever, before the follow page opens, whether or not the
            // player then follows.
            if (followed == 0)
            {
                PlayerPrefs.SetInt("TWFollowed", 1);
                PlayerPrefs.Save();

                PlayerData.AddFuel(10);
                Application.OpenURL("https://twitter.com/intent/user?screen_name=examplestudio");
            }
        }
        else
        {
            Popup popup = PopupManager.GetCleanPopup();
            popup.Init();
            popup.SetLabel("popup_no_net_label");
            popup.SetBody("popup_no_net");
            popup.SetButtons(new PopupButtonParams[] { new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_ok") });
        }
    }

    public void TweetForFuel()
    {
        if (ConnectChecker.GetInstance.Connected())
        {
            string prevTimeStr = PlayerPrefs.GetString("PrevTweetTimeTicks", string.Empty);
            // Starts as zero; it is only read when a previous tweet time exists.
            TimeSpan span = DateTime.Now - DateTime.Now;

            if (!string.IsNullOrEmpty(prevTimeStr))
            {
                DateTime previousTime = new DateTime(Convert.ToInt64(prevTimeStr));
                DateTime currTime = DateTime.Now;

                span = currTime - previousTime;
            }

            // Twelve-hour cooldown: a previous tweet 11 hours ago blocks this one, and one 12.5
            // hours ago allows it.
            if (string.IsNullOrEmpty(prevTimeStr) || span.TotalHours > 12.0)
            {
                // The time is saved before sharing, so a share that fails or is cancelled still
                // starts the cooldown.
                PlayerPrefs.SetString("PrevTweetTimeTicks", DateTime.Now.Ticks.ToString());
                PlayerPrefs.Save();

                string[] tags = new string[] { "http://smarturl.it/top_boat" };
                ShareList.UpdateShareParameters(
                    ShareList.ShareName.ShareForFuel,
                    tags,
                    null,
                    "0",
                    "0");

                TryShare(ShareList.shares[ShareList.ShareName.ShareForFuel], Share.ShareType.Twitter);
            }
        }
        else
        {
            Popup popup = PopupManager.GetCleanPopup();
            popup.Init();
            popup.SetLabel("popup_no_net_label");
            popup.SetBody("popup_no_net");
            popup.SetButtons(new PopupButtonParams[] { new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_ok") });
        }
    }

    public void InitDaily()
    {
        string epochStr = PlayerPrefs.GetString("LAST_DAILY_EPOCH", string.Empty);

        if (string.IsNullOrEmpty(epochStr))
        {
            PlayerPrefs.SetString("LAST_DAILY_EPOCH", DateTimeExtensions.toEpochTime(DateTime.Now).ToString());
            PlayerPrefs.Save();

            epochStr = DateTimeExtensions.toEpochTime(DateTime.Now).ToString();
        }


        long epoch = DateTimeExtensions.toEpochTime(DateTime.Now);
        long.TryParse(epochStr, out epoch);

        DateTime prevDateTime = ToDateTimeFromEpoch(epoch);
        DateTime now = DateTime.Now;

        // Both times are reduced to midnight, so any change of calendar day counts: a stored 23:50
        // and a current 00:10 differ by one day.
        DateTime date1 = new DateTime(prevDateTime.Year, prevDateTime.Month, prevDateTime.Day, 0, 0, 0);
        DateTime date2 = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);

        TimeSpan span = date2 - date1;

        // Abs also resets the daily state when the clock has moved back a day or more.
        if (Math.Abs(span.TotalDays) >= 1)
        {
            SocialRewardsPane.instance.DailyReactivate();
            PlayerPrefs.SetInt("DAILY_SENDERS", 0);
            PlayerPrefs.SetInt("DAILY_STATE", 0);
            PlayerPrefs.SetString("EXCLUDED_SEND_IDS", string.Empty);
            PlayerPrefs.SetString("EXCLUDED_ASK_IDS", string.Empty);
            PlayerPrefs.SetString("LAST_DAILY_EPOCH", DateTimeExtensions.toEpochTime(DateTime.Now).ToString());
            PlayerPrefs.Save();
        }
    }

    public void DailyTaskCompleted(int prevState)
    {
        // Cash is paid only while the daily state is still 0; the pane is told the task is
        // complete either way.
        if (prevState == 0)
        {
            PlayerData.AddCash(dailyReward);
        }

        SocialRewardsPane.instance.DailyCompleted();
    }

    public void DailySenderAdd()
    {
        int sendersCount = PlayerPrefs.GetInt("DAILY_SENDERS", 0);
        dailyCompletedSends = sendersCount;

        // The third new recipient completes the task: a stored 2 becomes 3, the task completes,
        // and 0 is saved along with state 1, so later triples pay nothing until InitDaily resets
        // the state.
        dailyCompletedSends++;
        if (dailyCompletedSends >= 3)
        {
            DailyTaskCompleted(PlayerPrefs.GetInt("DAILY_STATE", 0));
            dailyCompletedSends = 0;

            PlayerPrefs.SetInt("DAILY_STATE", 1);
        }

        PlayerPrefs.SetInt("DAILY_SENDERS", dailyCompletedSends);
        PlayerPrefs.Save();
    }

    public int GetDailyCashAmount()
    {
        // Tiers 1 to 5 and above each set a fixed amount; any other tier keeps the field's current
        // value.
        if (RaceManager.Instance.ClampedUnlockedTier == 1)
        {
            //Default 1000
            dailyReward = 4750;
        }
        else if (RaceManager.Instance.ClampedUnlockedTier == 2)
        {
            dailyReward = 7500;
        }
        else if (RaceManager.Instance.ClampedUnlockedTier == 3)
        {
            dailyReward = 10000;
        }
        else if (RaceManager.Instance.ClampedUnlockedTier == 4)
        {
            dailyReward = 14500;
        }
        else if (RaceManager.Instance.ClampedUnlockedTier >= 5)
        {
            dailyReward = 27750;
        }


        return dailyReward;
    }

    //--- Events
    public void ReportEvent(string eventName, Dictionary<string, object> parameters = null)
    {
        // Forwards the event name and parameters to the Facebook analytics logging call unchanged.
        FacebookCombo.logEvent(eventName, parameters);
    }

    public void ReportPurchaseEvent(float value, string currencyCode, Dictionary<string, object> parameters = null)
    {
        FacebookCombo.logPurchaseEvent(value, currencyCode);
    }
}
