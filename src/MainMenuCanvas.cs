/*
 * Drives the main-menu canvas: it answers button presses for online, friend and offline play,
 * daily and referral bonuses, the rate-us dialogue and the leaderboards, and passes the choices on
 * to the static fields of BoardManager, OfflineBoardManager, GamePlayManager,
 * OfflineGamePlayManager and MultiPlayerManager. Awake publishes the static instance, and Start
 * seeds missing PlayerPrefs keys before reading the saved token type back into both game-play
 * managers. The online selection panel and the friend bet panel share the static
 * currentSelectedRoomIndex and selectedRoomAmount, so each opener resets the index before it steps
 * through its own amount array. Panels open and close through UIManager and StackManager. Server
 * work goes through MultiPlayerManager requests, whose replies are outside this class.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

/// <summary>
/// Unity component holding the inspector references for the menu panels; most public methods are
/// button handlers, and several Set... methods fill panels from data passed in by other managers.
/// </summary>
public class MainMenuCanvas : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened MainMenuCanvas; other scripts reach
    /// the menu through it.
    /// </summary>
    public static MainMenuCanvas instance = null;

    private BoardManager boardManager = null;

    [Header("Invite Button Plus Icon Reference")]
    public GameObject inviteButtonPlusIcon = null;

    /// <summary>
    /// Image slots whose sprites DoPlayButtonsChipRotationAnimation swaps every step; online and
    /// offline-local run forward through the sprite array while with-friends and offline-computer
    /// run backward.
    /// </summary>
    [Header("Play Button Rotation Chip")]
    public Image onlinePlayButtonRotationChip = null;
    public Image withFriendsPlayButtonRotationChip = null;
    public Image offlineLocalPlayButtonRotationChip = null;
    public Image offlineComputerPlayButtonRotationChip = null;

    /// <summary>
    /// Online selection chips: the player-size chip and both colour chips are moved under the
    /// pressed button and spun by LeanTween, and the token-type chips mark which token style is
    /// chosen.
    /// </summary>
    [Header("Player Selection Animation Chips")]
    public GameObject playerSizeSelectionChip = null;
    public GameObject selectLocationTypeTokenButtonAnimChipRefOfOnline = null;
    public GameObject selectRoundTypeTokenButtonAnimChipRefOfOnline = null;
    public GameObject locationTypeTokenColorSelectionChipForOnline = null;
    public GameObject roundTypeTokenColorSelectionChipForOnline = null;
    public GameObject colorSelectionPanelForOnline = null;

    [Header("Online Game Play Selection Toggle Button's References")]
    public Toggle classicGamePlayToggleButtonForOnlineGamePlay;
    public Toggle quickGamePlayToggleButtonForOnlineGamePlay;
    public Toggle classicGamePlayToggleButtonForOnlineGamePlayInPlayWithFriendPanel;
    public Toggle quickGamePlayToggleButtonForOnlineGamePlayInPlayWithFriendPanel;

    /// <summary>
    /// Offline counterparts of the online selection references; the computer-mode colour panel is
    /// shown only when playing against the computer.
    /// </summary>
    [Header("Player Selection For Offline References")]
    public Toggle localPlayModeToggleButtonForOffline;
    public Toggle computerPlayModeToggleButtonForOffline;
    public GameObject playerSizeSelectionChipForOffline = null;
    public GameObject selectLocationTypeTokenButtonAnimChipRefOfOffline = null;
    public GameObject selectRoundTypeTokenButtonAnimChipRefOfOffline = null;
    public GameObject locationTypeTokenColorSelectionChipForOffline = null;
    public GameObject roundTypeTokenColorSelectionChipForOffline = null;
    public GameObject colorSelectionPanelOfComputerPlayModeForOffline = null;

    [Header("Offline Game Play Selection Toggle Button's References")]
    public Toggle classicGamePlayToggleButtonForOfflineGamePlay;
    public Toggle quickGamePlayToggleButtonForOfflineGamePlay;

    [Header("Room Selection Info")]
    public int[] roomSelectionArray = null;
    /// <summary>
    /// Bet amounts for friend tables, stepped through by ChooseBetForPlayWithFriends with the same
    /// shared index as the online rooms.
    /// </summary>
    public int[] friendRoomSelectionArray = null;
    /// <summary>
    /// Shared by the online room panel and the friend bet panel; each opener resets it to 0 before
    /// the first call, because SelectRoom and ChooseBetForPlayWithFriends add their argument to it.
    /// </summary>
    public static int currentSelectedRoomIndex = 0;
    /// <summary>
    /// The amount last picked in either panel; PlayButton and CreateTableForPlayWithFriends compare
    /// the user's coins against it.
    /// </summary>
    public static int selectedRoomAmount = 0;
    public Text roomSelectionEntryTextRef = null;
    public Text roomSelectionWinnerTextRef = null;
    /// <summary>
    /// Applied as a direct multiplier to the entry amount, not divided by 100: an entry of 500 with
    /// a value of 1.8 shows a win of 900.
    /// </summary>
    public static float betWinValuePercentageOf2Player = 0.0f;
    public static float betWinValuePercentageOf4Player = 0.0f;

    [Header("Play With Friends References")]
    public Text chooseBetAmountTextRef = null;

    [Header("Join Room InputField Reference")]
    public InputField enterRoomCodeForJoinRoomInputField = null;

    [Header("Referral Code References")]
    public InputField enterReferralCodeForSubmitCodeInputField = null;
    /// <summary>
    /// Referral rewards shown on the refer-and-earn panel; the sender amount feeds the "enter
    /// friends code" text and the receiver amount feeds the "invite your friends" text.
    /// </summary>
    public static int referralSenderCoinAmount = 0, referralReceiverCoinAmount = 0;
    /// <summary>
    /// Compared case-insensitively with the code the user types in SubmitReferralCode, to stop
    /// users submitting their own code.
    /// </summary>
    public static string ownReferralCode = null;
    /// <summary>
    /// Set true when a claim request is sent and false again when the bonus is collected.
    /// </summary>
    public static bool isDailyBonusClaimed = false;
    public static bool isShowEditProfilePanelAtFirstTimeGuestUserLogin = false;
    /// <summary>
    /// Set just before a saved room is requested, so that code handling the reply can tell which
    /// play button asked for it; Start clears both flags.
    /// </summary>
    public static bool isPreviousRoomRequestedFromTheOnlinePlayButton = false;
    public static bool isPreviousRoomRequestedFromTheFriendPlayButton = false;

    /// <summary>
    /// PlayerPrefs key holding the last chosen token type as 0 or 1; the online and offline token
    /// choices both write to this one key.
    /// </summary>
    private string PREFS_CURRENTTOKENTYPE = "current_token_type";

    /// <summary>
    /// Public and static so other classes can read the same key; RateUsButtonOfRateUsDialoguePanel
    /// stores 0 under it.
    /// </summary>
    public static string PREFS_STATUSOFALLOWTOSHOWRATEUSDIALOGUE = "status_of_show_rate_us_dialogue";
    /// <summary>
    /// PlayerPrefs key holding DateTime.Now as text; CheckIs24HourCompletedToShowRateUsDialogue
    /// parses it back to measure the elapsed time.
    /// </summary>
    private string PREFS_DATETIMEFORSHOWRATEUSDIALOGUE = "date_time_for_show_rate_us_dialogue";
    /// <summary>
    /// Threshold in hours, compared with the TotalHours between now and the stored timestamp.
    /// </summary>
    static private int TIME_LIMIT_FOR_SHOW_RATEUSDIALOGUE = 24;

    /// <summary>
    /// Runs before any Start in the scene, so the static instance is ready for other scripts' Start
    /// methods.
    /// </summary>
    void Awake()
    {
        instance = this;
        // Sets LeanTween's capacity for simultaneous tweens; the menu keeps several endless
        // rotations running at once.
        LeanTween.init(2000);
    }

    /// <summary>
    /// Resets the per-session flags, seeds defaults only for PlayerPrefs keys that do not exist yet
    /// so saved values survive restarts, then restores the token type and starts the menu
    /// animations.
    /// </summary>
    private void Start()
    {
        Debug.Log("MainMenuCanvasScript Start");

        boardManager = new BoardManager();

        // The edit-profile flag is set true here, so the first guest login of each session can
        // show that panel.
        isDailyBonusClaimed = false;
        isShowEditProfilePanelAtFirstTimeGuestUserLogin = true;
        isPreviousRoomRequestedFromTheOnlinePlayButton = false;
        isPreviousRoomRequestedFromTheFriendPlayButton = false;

        // Each default is written only when its key is missing: a new install starts logged out,
        // with token type 0, rate-us allowed, and the rate-us clock starting now.
        if (!PlayerPrefs.HasKey(MultiPlayerManager.PREFS_LOGINWITH))
        {
            PlayerPrefs.SetInt(MultiPlayerManager.PREFS_LOGINWITH, MultiPlayerManager.LOGOUT);
        }
        if (!PlayerPrefs.HasKey(PREFS_CURRENTTOKENTYPE))
        {
            PlayerPrefs.SetInt(PREFS_CURRENTTOKENTYPE, 0);
        }
        if (!PlayerPrefs.HasKey(PREFS_STATUSOFALLOWTOSHOWRATEUSDIALOGUE))
        {
            PlayerPrefs.SetInt(PREFS_STATUSOFALLOWTOSHOWRATEUSDIALOGUE, 1);
        }
        if (!PlayerPrefs.HasKey(PREFS_DATETIMEFORSHOWRATEUSDIALOGUE))
        {
            PlayerPrefs.SetString(PREFS_DATETIMEFORSHOWRATEUSDIALOGUE, System.DateTime.Now.ToString());
        }
        // The stored int is cast straight to each manager's enum, so 0 and 1 must mean the same
        // token style in both enums.
        GamePlayManager.currentTokenType = (GamePlayManager.OnlineGamePlayTokenType)PlayerPrefs.GetInt(PREFS_CURRENTTOKENTYPE);
        OfflineGamePlayManager.currentTokenType = (OfflineGamePlayManager.OfflineGamePlayTokenType)PlayerPrefs.GetInt(PREFS_CURRENTTOKENTYPE);

        // Login is checked only after the preference keys above exist, since the login state is
        // read from PREFS_LOGINWITH.
        MultiPlayerManager.instance.CheckUserLogin();

        // Starts the sprite cycling, which restarts itself for as long as this component keeps
        // running coroutines.
        StartCoroutine(DoPlayButtonsChipRotationAnimation());
        DoInviteButtonPlusIconAnimation(true);
        UIManager.instance.privacyPolicyAgreementToggleButton.isOn = true;
    }

    /// <summary>
    /// Handles the Escape (Android back) key against the panel stack: on the base screen or the
    /// login screen it offers the exit confirmation, and elsewhere it closes the top panel unless
    /// that panel must not be dismissed this way.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // When the stack is empty or holds the login panel, the user is on a root screen, so
            // back asks for exit confirmation instead of popping.
            if (StackManager.stack.Count == 0 || StackManager.stack.Contains(UIManager.instance.loginPanel))
            {
                if (StackManager.stack.Contains(UIManager.instance.loginPanel))
                {
                    // A guest-login pop-up above the login panel is closed first; the exit
                    // confirmation opens only when no update or maintenance dialog is showing.
                    if (StackManager.stack.Contains(UIManager.instance.loginPopUpPanelForGuestUserLogin))
                    {
                        UIManager.instance.CloseCurrentActivePanel();
                    }
                    else if (!FirebaseManager.instance.panelUpdateOrMaintenanceDialog.activeSelf)
                    {
                        UIManager.instance.OpenPanel(UIManager.instance.confirmationPanel);
                    }
                }
                else if (!FirebaseManager.instance.panelUpdateOrMaintenanceDialog.activeSelf)
                {
                    UIManager.instance.OpenPanel(UIManager.instance.confirmationPanel);
                }
            }
            else if (StackManager.instance.Peek() != UIManager.instance.confirmationPanel && StackManager.instance.Peek() != UIManager.instance.progressPanel && StackManager.instance.Peek() != UIManager.instance.messageDialoguePanel && StackManager.instance.Peek() != UIManager.instance.loginPanel && StackManager.instance.Peek() != UIManager.instance.referralBonusPanelParent && StackManager.instance.Peek() != UIManager.instance.rewardsCollectionPanelParent)
            {
                // Confirmation, progress, message, login, referral-bonus and rewards panels are
                // skipped here, so back never dismisses a dialog that waits for a reply or a
                // claim.
                UIManager.instance.CloseCurrentActivePanel();
            }
        }
    }


    /// <summary>
    /// Opens the refer-and-earn panel only when CheckIsUserConnectedToInternetAndServer returns
    /// true.
    /// </summary>
    public void OpenInviteReferAndEarnPanelFromBottomBarPanel()
    {
        if (UIManager.instance.CheckIsUserConnectedToInternetAndServer())
        {
            UIManager.instance.OpenPanel(UIManager.instance.referAndEarnPanelParent);
        }
    }

    /// <summary>
    /// Same connectivity gate as the refer-and-earn button, for the invite-friends panel.
    /// </summary>
    public void OpenInviteFriendPanelFromBottomBarButton()
    {
        if (UIManager.instance.CheckIsUserConnectedToInternetAndServer())
        {
            UIManager.instance.OpenPanel(UIManager.instance.inviteFriendsPanelParent);
        }
    }

    /// <summary>
    /// Plays the named clip on the plus icon's Animation component when flag is true and stops that
    /// clip when false.
    /// </summary>
    public void DoInviteButtonPlusIconAnimation(bool flag)
    {
        Animation anim = inviteButtonPlusIcon.GetComponent<Animation>();

        if (flag)
        {
            anim.Play("InviteButtonPlusIconAnimation");
        }
        else
        {
            anim.Stop("InviteButtonPlusIconAnimation");
        }
    }

    /// <summary>
    /// Same play/stop switch for the daily-bonus button, whose reference is held by UIManager.
    /// </summary>
    public void DoDailyBonusButtonAnimation(bool flag)
    {
        Animation anim = UIManager.instance.dailyBonusButtonOnMainMenu.GetComponent<Animation>();

        if (flag)
        {
            anim.Play("DailyBonusBoxButtonAnimation");
        }
        else
        {
            anim.Stop("DailyBonusBoxButtonAnimation");
        }
    }


    /// <summary>
    /// Toggles the clip on the "Image_CoinAndDiamond" child of the share-and-earn button rather
    /// than on the button itself.
    /// </summary>
    public void DoFreeRewardForShareOnFacebookButtonAnimation(bool flag)
    {
        Animation anim = UIManager.instance.facebookShareLinkAndEarnButtonInMainMenuRef.transform.Find("Image_CoinAndDiamond").GetComponent<Animation>();

        if (flag)
        {
            anim.Play("FacebookShareLinkAndEarnButtonAnimation");
        }
        else
        {
            anim.Stop("FacebookShareLinkAndEarnButtonAnimation");
        }
    }

    /// <summary>
    /// A non-empty saved room id means the user still has a room, so that room is requested instead
    /// of opening the selection panel; PlayerPrefs.GetString returns an empty string when the key
    /// is missing.
    /// </summary>
    public void OnlinePlayButton()
    {
        if (UIManager.instance.CheckIsUserConnectedToInternetAndServer())
        {
            if (PlayerPrefs.GetString(MultiPlayerManager.PREFS_ROOM_ID) != string.Empty)
            {
                isPreviousRoomRequestedFromTheOnlinePlayButton = true;
                MultiPlayerManager.instance.RequestPreviousRoom();
            }
            else
            {
                isPreviousRoomRequestedFromTheOnlinePlayButton = false;
                SetPlayerSelectionPanelData();
                UIManager.instance.OpenPanel(UIManager.instance.playerSelectionPanel);
            }
        }
    }

    /// <summary>
    /// Resets the online selection panel: player size 2, first colour, the highest room the user
    /// can afford, the saved token type and classic mode; the chips are spun again each time.
    /// </summary>
    public void SetPlayerSelectionPanelData()
    {
        Debug.Log("Into SetPlayerSelectionPanelData");
        // Must be reset before ChoosePlayerSize, because that method calls SelectRoom(0), which
        // reads this index.
        currentSelectedRoomIndex = 0;
        // The 2-player button is made the selected object first, so that ChoosePlayerSize moves
        // the size chip under it.
        EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(UIManager.instance.playerSelectionPanel.transform.Find("Panel_SelectPlayer/Panel_SelectPlayerSize/Button_2Player").gameObject);
        ChoosePlayerSize(2);

        // Same pattern for the colour chips: selecting the red token button lets ChooseColor read
        // its position.
        EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(colorSelectionPanelForOnline.transform.Find("Panel_LocationTypeToken/Button_RedToken").gameObject);
        ChooseColor(0);

        // Walks the ascending room list and keeps the last index the user can afford. Example:
        // rooms 100, 500, 1000 with 700 coins give indexes 0, 1, then a break at 1000, leaving
        // index 1; with fewer coins than the first room the index stays 0.
        for (int i = 0; i < roomSelectionArray.Length; i++)
        {
            long coin = System.Convert.ToInt64(MultiPlayerManager.myData.userCoin);
            int value = roomSelectionArray[i];
            if (coin >= value)
            {
                currentSelectedRoomIndex = i;
            }
            else
            {
                // Stops at the first room above the balance, so a cheaper room later in the array
                // is never chosen.
                break;
            }
        }

        // A delta of 0 shows the room chosen above without moving the index.
        SelectRoom(0);
        DoChoosePlayerSizeAndColorChipRotateAnimation(true);
        // Restores the last saved token type so the panel opens with the user's previous choice.
        ChooseTokenTypeForOnlineGamePlay(PlayerPrefs.GetInt(PREFS_CURRENTTOKENTYPE));
        // Classic mode is the default every time the panel opens, whatever was picked before.
        ChooseOnlineGamePlayMode(0);
    }

    /// <summary>
    /// 0 selects classic and 1 selects quick; the toggles on both the online panel and the
    /// play-with-friends panel are kept in step, and any other value changes nothing.
    /// </summary>
    public void ChooseOnlineGamePlayMode(int value)
    {
        Debug.Log("Into ChooseOnlineGamePlayMode = " + value);
        if (value == 0)//Classic Game Play Mode
        {
            Debug.Log("Classic Game Play Mode");
            classicGamePlayToggleButtonForOnlineGamePlay.isOn = true;
            classicGamePlayToggleButtonForOnlineGamePlayInPlayWithFriendPanel.isOn = true;
            quickGamePlayToggleButtonForOnlineGamePlay.isOn = false;
            quickGamePlayToggleButtonForOnlineGamePlayInPlayWithFriendPanel.isOn = false;
            MultiPlayerManager.onlineGamePlayMode = MultiPlayerManager.OnlineGamePlayMode.CLASSIC_MODE;
        }
        else if (value == 1)//Quick Game Play Mode
        {
            Debug.Log("Quick Game Play Mode");
            quickGamePlayToggleButtonForOnlineGamePlay.isOn = true;
            quickGamePlayToggleButtonForOnlineGamePlayInPlayWithFriendPanel.isOn = true;
            classicGamePlayToggleButtonForOnlineGamePlay.isOn = false;
            classicGamePlayToggleButtonForOnlineGamePlayInPlayWithFriendPanel.isOn = false;
            MultiPlayerManager.onlineGamePlayMode = MultiPlayerManager.OnlineGamePlayMode.QUICK_MODE;
        }
    }

    /// <summary>
    /// Stores the size for the online board and moves the size chip to the pressed button, then
    /// refreshes the room display because the winner amount depends on the player count.
    /// </summary>
    public void ChoosePlayerSize(int playerSize)
    {
        Debug.Log("Into ChoosePlayerSize = " + playerSize);
        BoardManager.playerSize = playerSize;

        // Nothing may be selected when the method is called from code, so the chip is only moved
        // when a selection exists.
        if (EventSystem.current.currentSelectedGameObject != null)
        {
            playerSizeSelectionChip.GetComponent<RectTransform>().anchoredPosition = EventSystem.current.currentSelectedGameObject.GetComponent<RectTransform>().anchoredPosition;
        }

        // The winner text uses the 2-player or the 4-player multiplier, so it is recalculated for
        // the new size.
        SelectRoom(0);
    }

    /// <summary>
    /// Stores the colour index for the online board; both colour chips follow the selected button
    /// along x and keep their own fixed y-values.
    /// </summary>
    public void ChooseColor(int colorIndex)
    {
        Debug.Log("Into ChooseColor = " + colorIndex);
        BoardManager.boardSpriteIndex = colorIndex;

        if (EventSystem.current.currentSelectedGameObject != null)
        {
            Vector2 selectedTokenPosition = EventSystem.current.currentSelectedGameObject.GetComponent<RectTransform>().anchoredPosition;
            // Both chips are moved even though only one token panel is visible, so switching the
            // token type later still shows the chip under the chosen colour.
            locationTypeTokenColorSelectionChipForOnline.GetComponent<RectTransform>().anchoredPosition = new Vector2(selectedTokenPosition.x, -28.0f);
            roundTypeTokenColorSelectionChipForOnline.GetComponent<RectTransform>().anchoredPosition = new Vector2(selectedTokenPosition.x, 3.11f);
        }
    }

    /// <summary>
    /// 0 picks the location-type token and every other value picks the round-type token; the choice
    /// is saved and the matching colour panel, spinning chip and full-size button are shown.
    /// </summary>
    public void ChooseTokenTypeForOnlineGamePlay(int tokenType)
    {
        Debug.Log("Into ChooseTokenTypeForOnlineGamePlay = " + tokenType);
        if (tokenType == 0)
        {
            GamePlayManager.currentTokenType = GamePlayManager.OnlineGamePlayTokenType.LOCATION_TYPE_TOKEN;
            // Persisted at once, so Start and the next panel opening restore this choice.
            PlayerPrefs.SetInt(PREFS_CURRENTTOKENTYPE, tokenType);
            DoChooseTokenTypeRotationChipAnimation(true, selectLocationTypeTokenButtonAnimChipRefOfOnline);
            DoChooseTokenTypeRotationChipAnimation(false, selectRoundTypeTokenButtonAnimChipRefOfOnline);
            // Only the colour panel for the chosen token style is shown, while the unchosen token
            // button is scaled down to 0.7.
            colorSelectionPanelForOnline.transform.Find("Panel_LocationTypeToken").gameObject.SetActive(true);
			colorSelectionPanelForOnline.transform.Find("Panel_RoundTypeToken").gameObject.SetActive(false);
			selectLocationTypeTokenButtonAnimChipRefOfOnline.transform.parent.transform.localScale = Vector3.one;
			selectRoundTypeTokenButtonAnimChipRefOfOnline.transform.parent.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
		}
        else
        {
            GamePlayManager.currentTokenType = GamePlayManager.OnlineGamePlayTokenType.ROUND_TYPE_TOKEN;
            PlayerPrefs.SetInt(PREFS_CURRENTTOKENTYPE, tokenType);
            DoChooseTokenTypeRotationChipAnimation(true, selectRoundTypeTokenButtonAnimChipRefOfOnline);
            DoChooseTokenTypeRotationChipAnimation(false, selectLocationTypeTokenButtonAnimChipRefOfOnline);
            colorSelectionPanelForOnline.transform.Find("Panel_RoundTypeToken").gameObject.SetActive(true);
            colorSelectionPanelForOnline.transform.Find("Panel_LocationTypeToken").gameObject.SetActive(false);
			selectRoundTypeTokenButtonAnimChipRefOfOnline.transform.parent.transform.localScale = Vector3.one;
			selectLocationTypeTokenButtonAnimChipRefOfOnline.transform.parent.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
		}
    }

    /// <summary>
    /// Moves the shared room index by value (-1, 0 or +1 from the buttons), then refreshes the
    /// entry amount, the possible win, the step buttons and the affordability colours. With an
    /// empty array it logs and closes the selection panel if that panel is on top.
    /// </summary>
    public void SelectRoom(int value)
    {
        Debug.Log("Into Select Room");
        if (roomSelectionArray.Length != 0)
        {
            // The index is changed before the range check, so an out-of-range step leaves it out
            // of range and keeps the previous selectedRoomAmount.
            currentSelectedRoomIndex = currentSelectedRoomIndex + value;
            if (currentSelectedRoomIndex < roomSelectionArray.Length && currentSelectedRoomIndex >= 0)
            {
                selectedRoomAmount = roomSelectionArray[currentSelectedRoomIndex];
            }
            else
            {
                // Reports through UIManager instead of throwing; the display below still refreshes
                // with the old amount.
                UIManager.instance.PrintCustomExceptionMessageForInformation("MainMenuCanvas", "SelectRoom", "337", "CurrentSelected Room Index Is Out Of Range Then Room Selection Array, CurrentSelectedRoomIndex = " + currentSelectedRoomIndex + " & Length Of RoomSelectionArray = " + roomSelectionArray.Length);
            }

            Debug.Log("SelectedRoomAmount = " + selectedRoomAmount);

            // Decrement is disabled at index 0 or below and increment at the last index, so the
            // step buttons keep the index in range during normal use.
            if (currentSelectedRoomIndex <= 0)
            {
                roomSelectionEntryTextRef.transform.parent.parent.Find("Button_Decrement").GetComponent<Button>().interactable = false;
            }
            else
            {
                roomSelectionEntryTextRef.transform.parent.parent.Find("Button_Decrement").GetComponent<Button>().interactable = true;
            }


            if (currentSelectedRoomIndex == roomSelectionArray.Length - 1)
            {
                roomSelectionEntryTextRef.transform.parent.parent.Find("Button_Increment").GetComponent<Button>().interactable = false;
            }
            else
            {
                roomSelectionEntryTextRef.transform.parent.parent.Find("Button_Increment").GetComponent<Button>().interactable = true;
            }

            // PutCommaIntoString turns the raw amount into a grouped display string.
            roomSelectionEntryTextRef.text = string.Empty + UIManager.instance.PutCommaIntoString(selectedRoomAmount.ToString());

            // Only sizes 2 and 4 update the winner text; with any other size the previous text
            // stays.
            if (BoardManager.playerSize == 2)
            {
                // The float product is rounded to the nearest long by Convert.ToInt64: 250 × 1.5
                // gives 375.
                long winValue = System.Convert.ToInt64(selectedRoomAmount * betWinValuePercentageOf2Player);
                roomSelectionWinnerTextRef.text = string.Empty + UIManager.instance.PutCommaIntoString(winValue.ToString());
                Debug.Log("2Player ==> " + System.Convert.ToInt64(selectedRoomAmount * betWinValuePercentageOf2Player));
            }
            else if (BoardManager.playerSize == 4)
            {
                long winValue = System.Convert.ToInt64(selectedRoomAmount * betWinValuePercentageOf4Player);
                roomSelectionWinnerTextRef.text = string.Empty + UIManager.instance.PutCommaIntoString(winValue.ToString());
                Debug.Log("4Player ==> " + System.Convert.ToInt64(selectedRoomAmount * betWinValuePercentageOf4Player));
            }


            // The balance is read again on every step, so the colours reflect the current coin
            // count.
            long userCoin = System.Convert.ToInt64(MultiPlayerManager.myData.userCoin);
            Debug.Log("User Coin = " + userCoin + " - SelectedRoomAmount = " + selectedRoomAmount);

            // Rooms the user cannot afford stay selectable but are shown in gray, and PlayButton
            // then routes to the get-more-coins panel.
            if (userCoin < selectedRoomAmount)
            {
                roomSelectionEntryTextRef.color = Color.gray;
                // GetChild(0) of each text's parent is the label next to the amount, which is
                // grayed together with it.
                roomSelectionEntryTextRef.transform.parent.GetChild(0).GetComponent<Text>().color = Color.gray;
                roomSelectionWinnerTextRef.color = Color.gray;
                roomSelectionWinnerTextRef.transform.parent.GetChild(0).GetComponent<Text>().color = Color.gray;
            }
            else
            {
                roomSelectionEntryTextRef.color = Color.white;
                roomSelectionEntryTextRef.transform.parent.GetChild(0).GetComponent<Text>().color = Color.white;
                roomSelectionWinnerTextRef.color = Color.white;
                roomSelectionWinnerTextRef.transform.parent.GetChild(0).GetComponent<Text>().color = Color.white;
            }
        }
        else
        {
            // Without configured rooms the panel cannot work, so it is closed, but only when it is
            // the top of the stack.
            UIManager.instance.PrintCustomExceptionMessageForInformation("MainMenuCanvas", "SelectRoom", "326", "roomSelectionArray Is Not Seted");
            if (StackManager.instance.Peek() == UIManager.instance.playerSelectionPanel)
            {
                UIManager.instance.CloseCurrentActivePanel();
            }
        }
    }

    /// <summary>
    /// Starts an online match at the selected room if the user is connected and can pay the entry;
    /// otherwise it opens the get-more-coins panel on its first tab.
    /// </summary>
    public void PlayButton()
    {
        Debug.Log("Into StartGame");
        // The balance is converted before the connectivity check, so it is read even when the
        // request is never sent.
        long userCoin = System.Convert.ToInt64(MultiPlayerManager.myData.userCoin);
        Debug.Log("User Coin = " + userCoin + " - SelectedRoomAmount = " + selectedRoomAmount);

        if (UIManager.instance.CheckIsUserConnectedToInternetAndServer())
        {
            // The coin check is done on the client against selectedRoomAmount, which SelectRoom
            // keeps current.
            if (userCoin < selectedRoomAmount)
            {
                Debug.Log("Insufficiant Coins");
                UIManager.instance.OpenPanel(UIManager.instance.getMoreCoinsOrDiamondsPanel);
                UIManager.instance.DoToggleListInGetMoreCoinsOrDiamondsPanel(0);
            }
            else
            {
                // The join request is sent first and the progress panel then covers the menu until
                // a reply arrives.
                MultiPlayerManager.instance.RequestForGameJoin();
                UIManager.instance.OpenPanel(UIManager.instance.progressPanel);
                UIManager.instance.DoLoadingProgressAnimation("Joining...", true);
            }
        }
    }

    public void DoPlayButtonRotateAnimation(bool flag)
    {
    }

    /// <summary>
    /// Swaps every play-button chip through the rotation sprites, about one step per 0.01 s and at
    /// least one frame per step, then starts a fresh copy of itself so the cycle repeats. With 4
    /// sprites the forward chips show 0,1,2,3 while the reverse chips show 3,2,1,0.
    /// </summary>
    public IEnumerator DoPlayButtonsChipRotationAnimation()
    {
        int i = 0;
        // j starts at the last sprite and falls as i rises, so i + j always equals the last index.
        int j = GlobalStorage.instance.playButtonRotationSprites.Length - 1;
        while (i < GlobalStorage.instance.playButtonRotationSprites.Length)
        {
            onlinePlayButtonRotationChip.sprite = GlobalStorage.instance.playButtonRotationSprites[i];
            withFriendsPlayButtonRotationChip.sprite = GlobalStorage.instance.playButtonRotationSprites[j];
            offlineLocalPlayButtonRotationChip.sprite = GlobalStorage.instance.playButtonRotationSprites[i];
            offlineComputerPlayButtonRotationChip.sprite = GlobalStorage.instance.playButtonRotationSprites[j];
            j--;

            // WaitForSeconds cannot wait less than one frame, so at high frame rates the pace is
            // set by the frame rate.
            yield return new WaitForSeconds(0.01f);
            i++;
        }

        // The coroutine restarts itself instead of looping inside, which starts a new coroutine
        // for every cycle.
        StartCoroutine(DoPlayButtonsChipRotationAnimation());
    }

    /// <summary>
    /// Starts the three online selection chips spinning without end (the size chip one way every 7
    /// s, the colour chips the other way every 3 s) or cancels all three.
    /// </summary>
    public void DoChoosePlayerSizeAndColorChipRotateAnimation(bool flag)
    {
        if (flag)
        {
            // The spins of an earlier opening are stopped first, so they do not pile up.
            DoChoosePlayerSizeAndColorChipRotateAnimation(false);
            // A loop count of -1 makes LeanTween repeat the rotation until it is cancelled.
            LeanTween.rotate(playerSizeSelectionChip.GetComponent<RectTransform>(), -360.0f, 7.0f).setLoopCount(-1);
            LeanTween.rotate(locationTypeTokenColorSelectionChipForOnline.GetComponent<RectTransform>(), 360.0f, 3.0f).setLoopCount(-1);
            LeanTween.rotate(roundTypeTokenColorSelectionChipForOnline.GetComponent<RectTransform>(), 360.0f, 3.0f).setLoopCount(-1);
        }
        else
        {
            // Cancelling by RectTransform removes every tween on that object, including the
            // endless rotations started above.
            LeanTween.cancel(playerSizeSelectionChip.GetComponent<RectTransform>());
            LeanTween.cancel(locationTypeTokenColorSelectionChipForOnline.GetComponent<RectTransform>());
            LeanTween.cancel(roundTypeTokenColorSelectionChipForOnline.GetComponent<RectTransform>());
        }
    }

    /// <summary>
    /// Same saved-room check as OnlinePlayButton; otherwise it opens the friend panel at the first
    /// bet and in classic mode.
    /// </summary>
    public void PlayWithFriendsButton()
    {
        if (UIManager.instance.CheckIsUserConnectedToInternetAndServer())
        {
            // PlayerPrefs.GetString returns an empty string when the room id key is missing, so a
            // missing key counts as no saved room.
            if (PlayerPrefs.GetString(MultiPlayerManager.PREFS_ROOM_ID) != string.Empty)
            {
                isPreviousRoomRequestedFromTheFriendPlayButton = true;
                MultiPlayerManager.instance.RequestPreviousRoom();
            }
            else
            {
                isPreviousRoomRequestedFromTheFriendPlayButton = false;
                // The shared index is reset because ChooseBetForPlayWithFriends adds its argument
                // to it; friend bets start at the lowest amount, with no affordability
                // preselection.
                currentSelectedRoomIndex = 0;
                ChooseBetForPlayWithFriends(0);
                ChooseOnlineGamePlayMode(0);
                UIManager.instance.OpenPanel(UIManager.instance.playWithFriendsPanel);
            }
        }
    }

    /// <summary>
    /// Moves the shared index by value over friendRoomSelectionArray and refreshes the bet text,
    /// the step buttons and the gray/white affordability colour; with an empty array it logs and
    /// closes the friend panel if it is on top.
    /// </summary>
    public void ChooseBetForPlayWithFriends(int value)
    {
        Debug.Log("Into ChooseBetForPlayWithFriends");
        if (friendRoomSelectionArray.Length != 0)
        {
            // The index shares state with SelectRoom, so switching between the two panels without
            // the reset in each opener would carry the old position over.
            currentSelectedRoomIndex = currentSelectedRoomIndex + value;
            // There is no range check here: the step buttons' interactable state is what keeps the
            // index inside the array.
            selectedRoomAmount = friendRoomSelectionArray[currentSelectedRoomIndex];

            Debug.Log("SelectedRoomAmount = " + selectedRoomAmount);

            if (currentSelectedRoomIndex <= 0)
            {
                chooseBetAmountTextRef.transform.parent.parent.Find("Button_Decrement").GetComponent<Button>().interactable = false;
            }
            else
            {
                chooseBetAmountTextRef.transform.parent.parent.Find("Button_Decrement").GetComponent<Button>().interactable = true;
            }

            // The increment button is disabled at the last bet and the decrement button at index 0
            // or below, as in SelectRoom.
            if (currentSelectedRoomIndex == friendRoomSelectionArray.Length - 1)
            {
                chooseBetAmountTextRef.transform.parent.parent.Find("Button_Increment").GetComponent<Button>().interactable = false;
            }
            else
            {
                chooseBetAmountTextRef.transform.parent.parent.Find("Button_Increment").GetComponent<Button>().interactable = true;
            }
            // Unlike the online room text, this label appends the word "Coin".
            chooseBetAmountTextRef.text = string.Empty + UIManager.instance.PutCommaIntoString(selectedRoomAmount.ToString()) + " Coin";

            long userCoin = System.Convert.ToInt64(MultiPlayerManager.myData.userCoin);
            Debug.Log("User Coin = " + userCoin + " - SelectedRoomAmount = " + selectedRoomAmount);
            // Unaffordable bets stay selectable but are shown gray; CreateTableForPlayWithFriends
            // makes the final coin check.
            if (userCoin < selectedRoomAmount)
            {
                chooseBetAmountTextRef.color = Color.gray;
            }
            else
            {
                chooseBetAmountTextRef.color = Color.white;
            }
        }
        else
        {
            // Same fallback as SelectRoom: report the missing configuration and close the panel
            // only when it is on top.
            UIManager.instance.PrintCustomExceptionMessageForInformation("MainMenuCanvas", "ChooseBetForPlayWithFriends", "507", "friendRoomSelectrionArray Is Not Seted");
            if (StackManager.instance.Peek() == UIManager.instance.playWithFriendsPanel)
            {
                UIManager.instance.CloseCurrentActivePanel();
            }
        }
    }

    /// <summary>
    /// Creates a friend room at the selected bet when the user is connected and can pay for it;
    /// friend tables always use board sprite 0 and four players.
    /// </summary>
    public void CreateTableForPlayWithFriends()
    {
        Debug.Log("Into CreateTableForPlayWithFriends");
        long userCoin = System.Convert.ToInt64(MultiPlayerManager.myData.userCoin);
        Debug.Log("User Coin = " + userCoin + " - SelectedRoomAmount = " + selectedRoomAmount);

        if (UIManager.instance.CheckIsUserConnectedToInternetAndServer())
        {
            if (userCoin < selectedRoomAmount)
            {
                Debug.Log("Insufficiant Coins");
                UIManager.instance.OpenPanel(UIManager.instance.getMoreCoinsOrDiamondsPanel);
                UIManager.instance.DoToggleListInGetMoreCoinsOrDiamondsPanel(0);
            }
            else
            {
                // Colour and size are forced here because the friend panel has no controls for
                // them.
                BoardManager.boardSpriteIndex = 0;

                BoardManager.playerSize = 4;
                // The progress panel is opened before the create request, so it is on the stack
                // when the reply handling runs.
                UIManager.instance.OpenPanel(UIManager.instance.progressPanel);
                UIManager.instance.DoLoadingProgressAnimation("Creating Room...", true);
                MultiPlayerManager.instance.RequestCreatePlayWithFriendRoom();
            }
        }
    }

    /// <summary>
    /// Sends the typed room code as a join request; only a code that is exactly empty is refused
    /// with a message, so spaces count as a code.
    /// </summary>
    public void JoinCreatedTable()
    {
        string enteredRoomCode = enterRoomCodeForJoinRoomInputField.text;
        Debug.Log("Into JoinCreatedTable = " + enteredRoomCode);

        if (UIManager.instance.CheckIsUserConnectedToInternetAndServer())
        {
            // The message dialogue is used for an empty code so the user stays on the join screen.
            if (enteredRoomCode != string.Empty)
            {
                Debug.Log("Entered Code = " + enteredRoomCode);
                MultiPlayerManager.instance.RequestForJoinFriendRoom(enteredRoomCode);
                UIManager.instance.OpenPanel(UIManager.instance.progressPanel);
                UIManager.instance.DoLoadingProgressAnimation("Joining...", true);
            }
            else
            {
                Debug.Log("EnteredRoomCode is Empty");
                UIManager.instance.OpenPanel(UIManager.instance.messageDialoguePanel);
                UIManager.instance.MessageDialogue("Please enter room code..");
            }
        }
    }

    /// <summary>
    /// Local play hides the computer colour panel, records local mode, and resets the shared
    /// offline selection panel before opening it.
    /// </summary>
    public void OfflinePlayButtonForLocalGamePlay()
    {
        Debug.Log("Into OfflinePlayButtonForLocalGamePlay");
        // The colour panel is switched before SetPlayerSelectionPanelDataForOffline, which still
        // finds its red token button by path to position the chips.
        colorSelectionPanelOfComputerPlayModeForOffline.SetActive(false);
        OfflineGamePlayManager.currentGamePlayWithLocalOrComputer = OfflineGamePlayManager.OfflineGamePlayWithLocalOrComputer.WITH_LOCAL_PLAYER;
        SetPlayerSelectionPanelDataForOffline();
        UIManager.instance.OpenPanel(UIManager.instance.playerSelectionPanelForOffline);
    }

    /// <summary>
    /// Same as the local opener, but it shows the colour panel and records computer mode.
    /// </summary>
    public void OfflinePlayButtonForComputerGamePlay()
    {
        Debug.Log("Into OfflinePlayButtonForComputerGamePlay");
        colorSelectionPanelOfComputerPlayModeForOffline.SetActive(true);
        OfflineGamePlayManager.currentGamePlayWithLocalOrComputer = OfflineGamePlayManager.OfflineGamePlayWithLocalOrComputer.WITH_COMPUTER_PLAYER;
        SetPlayerSelectionPanelDataForOffline();
        UIManager.instance.OpenPanel(UIManager.instance.playerSelectionPanelForOffline);
    }

    /// <summary>
    /// Offline counterpart of SetPlayerSelectionPanelData: size 2, first colour, spinning chips,
    /// saved token type and classic mode. No room or bet is involved, so nothing here touches the
    /// shared room index.
    /// </summary>
    public void SetPlayerSelectionPanelDataForOffline()
    {
        Debug.Log("Into SetPlayerSelectionPanelDataForOffline");

        // The 2-player button sits one layout group deeper than in the online panel, hence the
        // longer path.
        EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(UIManager.instance.playerSelectionPanelForOffline.transform.Find("Panel_SelectPlayer/Panel_CenterContent_VerticalLayOutGroup/Panel_SelectPlayerSize/Button_2Player").gameObject);
        ChoosePlayerSizeForOffline(2);

        EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(colorSelectionPanelOfComputerPlayModeForOffline.transform.Find("Panel_LocationTypeToken/Button_RedToken").gameObject);
        ChooseColorForOffline(0);

        // Restarting the spins here means reopening the panel never leaves chips stopped from an
        // earlier PlayButtonForOffline.
        DoChoosePlayerSizeAndColorRotateAnimationForOffline(true);
        ChooseTokenTypeForOfflineGamePlay(PlayerPrefs.GetInt(PREFS_CURRENTTOKENTYPE));
        ChooseOfflineGamePlayMode(0);
    }

    /// <summary>
    /// Offline twin of DoChoosePlayerSizeAndColorChipRotateAnimation, acting on the offline size
    /// and colour chips with the same periods.
    /// </summary>
    public void DoChoosePlayerSizeAndColorRotateAnimationForOffline(bool flag)
    {
        if (flag)
        {
            // The spins of an earlier opening are stopped first, so they do not pile up.
            DoChoosePlayerSizeAndColorRotateAnimationForOffline(false);
            // The size chip turns -360 degrees every 7 s and the colour chips +360 degrees every 3
            // s, each repeating until cancelled.
            LeanTween.rotate(playerSizeSelectionChipForOffline.GetComponent<RectTransform>(), -360.0f, 7.0f).setLoopCount(-1);
            LeanTween.rotate(locationTypeTokenColorSelectionChipForOffline.GetComponent<RectTransform>(), 360.0f, 3.0f).setLoopCount(-1);
            LeanTween.rotate(roundTypeTokenColorSelectionChipForOffline.GetComponent<RectTransform>(), 360.0f, 3.0f).setLoopCount(-1);
        }
        else
        {
            LeanTween.cancel(playerSizeSelectionChipForOffline.GetComponent<RectTransform>());
            LeanTween.cancel(locationTypeTokenColorSelectionChipForOffline.GetComponent<RectTransform>());
            LeanTween.cancel(roundTypeTokenColorSelectionChipForOffline.GetComponent<RectTransform>());
        }
    }

    /// <summary>
    /// 0 selects classic and 1 selects quick for offline play; any other value leaves the toggles
    /// and OfflineGamePlayManager unchanged.
    /// </summary>
    public void ChooseOfflineGamePlayMode(int value)
    {
        Debug.Log("Into ChooseOfflineGamePlayMode = " + value);
        if (value == 0)//Classic Game Play Mode
        {
            Debug.Log("Classic Game Play Mode");
            classicGamePlayToggleButtonForOfflineGamePlay.isOn = true;
            quickGamePlayToggleButtonForOfflineGamePlay.isOn = false;
            OfflineGamePlayManager.offlineGamePlayMode = OfflineGamePlayManager.OfflineGamePlayMode.CLASSIC_MODE;
        }
        else if (value == 1)//Quick Game Play Mode
        {
            Debug.Log("Quick Game Play Mode");
            quickGamePlayToggleButtonForOfflineGamePlay.isOn = true;
            classicGamePlayToggleButtonForOfflineGamePlay.isOn = false;
            OfflineGamePlayManager.offlineGamePlayMode = OfflineGamePlayManager.OfflineGamePlayMode.QUICK_MODE;
        }
    }

    /// <summary>
    /// Stores the size on OfflineBoardManager and moves the offline size chip to the selected
    /// button; unlike the online version it does not refresh any room display.
    /// </summary>
    public void ChoosePlayerSizeForOffline(int playerSize)
    {
        Debug.Log("Into ChoosePlayerSizeForOffline = " + playerSize);
        OfflineBoardManager.playerSize = playerSize;

        // The chip stays put when nothing is selected, for example after a call made from code.
        if (EventSystem.current.currentSelectedGameObject != null)
        {
            playerSizeSelectionChipForOffline.GetComponent<RectTransform>().anchoredPosition = EventSystem.current.currentSelectedGameObject.GetComponent<RectTransform>().anchoredPosition;
        }
    }

    /// <summary>
    /// Stores the offline colour and places both offline colour chips under the selected button,
    /// using the same fixed y-values as the online chips.
    /// </summary>
    public void ChooseColorForOffline(int colorIndex)
    {
        Debug.Log("Into ChooseColorForOffline = " + colorIndex);
        OfflineBoardManager.boardSpriteIndex = colorIndex;

        if (EventSystem.current.currentSelectedGameObject != null)
        {
            Vector2 selectedTokenPosition = EventSystem.current.currentSelectedGameObject.GetComponent<RectTransform>().anchoredPosition;
            locationTypeTokenColorSelectionChipForOffline.GetComponent<RectTransform>().anchoredPosition = new Vector2(selectedTokenPosition.x, -28.0f);
            roundTypeTokenColorSelectionChipForOffline.GetComponent<RectTransform>().anchoredPosition = new Vector2(selectedTokenPosition.x, 3.11f);
        }
    }

    /// <summary>
    /// Offline twin of ChooseTokenTypeForOnlineGamePlay: 0 gives the location-type token, any other
    /// value the round-type token, and it saves to the same PlayerPrefs key.
    /// </summary>
    public void ChooseTokenTypeForOfflineGamePlay(int tokenType)
    {
        Debug.Log("Into ChooseTokenTypeForOfflineGamePlay = " + tokenType);
        if (tokenType == 0)
        {
            // Writing the shared key means the next online panel also opens with this token style.
            OfflineGamePlayManager.currentTokenType = OfflineGamePlayManager.OfflineGamePlayTokenType.LOCATION_TYPE_TOKEN;
            PlayerPrefs.SetInt(PREFS_CURRENTTOKENTYPE, tokenType);
            DoChooseTokenTypeRotationChipAnimation(true, selectLocationTypeTokenButtonAnimChipRefOfOffline);
            DoChooseTokenTypeRotationChipAnimation(false, selectRoundTypeTokenButtonAnimChipRefOfOffline);
            colorSelectionPanelOfComputerPlayModeForOffline.transform.Find("Panel_LocationTypeToken").gameObject.SetActive(true);
			colorSelectionPanelOfComputerPlayModeForOffline.transform.Find("Panel_RoundTypeToken").gameObject.SetActive(false);
			selectLocationTypeTokenButtonAnimChipRefOfOffline.transform.parent.transform.localScale = Vector3.one;
			selectRoundTypeTokenButtonAnimChipRefOfOffline.transform.parent.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
		}
        else
        {
            OfflineGamePlayManager.currentTokenType = OfflineGamePlayManager.OfflineGamePlayTokenType.ROUND_TYPE_TOKEN;
            PlayerPrefs.SetInt(PREFS_CURRENTTOKENTYPE, tokenType);
            DoChooseTokenTypeRotationChipAnimation(true, selectRoundTypeTokenButtonAnimChipRefOfOffline);
            DoChooseTokenTypeRotationChipAnimation(false, selectLocationTypeTokenButtonAnimChipRefOfOffline);
            colorSelectionPanelOfComputerPlayModeForOffline.transform.Find("Panel_RoundTypeToken").gameObject.SetActive(true);
            colorSelectionPanelOfComputerPlayModeForOffline.transform.Find("Panel_LocationTypeToken").gameObject.SetActive(false);
			selectRoundTypeTokenButtonAnimChipRefOfOffline.transform.parent.transform.localScale = Vector3.one;
			selectLocationTypeTokenButtonAnimChipRefOfOffline.transform.parent.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
		}
    }

    /// <summary>
    /// Shows a token-type chip and starts its endless 3-second spin, or stops the spin and hides
    /// the chip; a null chip is only reported, together with the caller chain.
    /// </summary>
    public void DoChooseTokenTypeRotationChipAnimation(bool flag, GameObject rotationChip)
    {
        string stackTraceMsg = "STACK TRACE MESSAGE!";
        // The stack trace is captured on every call, but it is used only in the null-chip message
        // to show who passed the null.
        StackTrace stackTrace = new StackTrace();
        stackTraceMsg = stackTrace.ToString();
        // A null reference is reported instead of dereferenced, so a missing inspector link does
        // not stop the token-type switch from finishing.
        if (rotationChip != null)
        {
            if (flag)
            {
                rotationChip.SetActive(true);
                // A spin already running on this chip is stopped first, so only one runs.
                LeanTween.cancel(rotationChip);
                // Rotating the RectTransform while cancelling by GameObject works on the same
                // object, so the cancel above stops this tween on later calls.
                LeanTween.rotate(rotationChip.GetComponent<RectTransform>(), -360.0f, 3.0f).setLoopCount(-1);
            }
            else
            {
                LeanTween.cancel(rotationChip);
                rotationChip.SetActive(false);
            }
        }
        else
        {
            UIManager.instance.PrintCustomExceptionMessageForInformation("MainMenuCanvas", "DoChooseTokenTypeRotationChipAnimation", "860", "rotationChip Which Is Passed Is Null& \n STACK TRACE = " + stackTraceMsg);
        }
    }

    /// <summary>
    /// 0 switches to local play and every other value to computer play, keeping the two toggles
    /// exclusive and showing the colour panel only for computer play.
    /// </summary>
    public void DoToggleOfLocalAndComputerPlayModeForOffline(int value)//0 - Local , 1 - ComputerPlayMode
    {
        Debug.Log("Into DoToggleOfLocalAndComputerPlayModeForOffline = " + value);
        if (value == 0)
        {
            Debug.Log("LocalPlayMode");
            colorSelectionPanelOfComputerPlayModeForOffline.SetActive(false);
            localPlayModeToggleButtonForOffline.isOn = true;
            computerPlayModeToggleButtonForOffline.isOn = false;
            OfflineGamePlayManager.currentGamePlayWithLocalOrComputer = OfflineGamePlayManager.OfflineGamePlayWithLocalOrComputer.WITH_LOCAL_PLAYER;
        }
        else
        {
            Debug.Log("ComputerPlayMode");
            colorSelectionPanelOfComputerPlayModeForOffline.SetActive(true);
            computerPlayModeToggleButtonForOffline.isOn = true;
            localPlayModeToggleButtonForOffline.isOn = false;
            OfflineGamePlayManager.currentGamePlayWithLocalOrComputer = OfflineGamePlayManager.OfflineGamePlayWithLocalOrComputer.WITH_COMPUTER_PLAYER;
        }
    }

    /// <summary>
    /// Starts an offline game: it stops the selection animations, clears the panel stack, swaps the
    /// menu canvas for the offline game-play canvas and builds a new offline board from the static
    /// selections made earlier.
    /// </summary>
    public void PlayButtonForOffline()
    {
        Debug.Log("Into PlayButtonForOffline - StartOfflineGame");
        // The endless spins are cancelled first because the canvas they run on is about to be
        // deactivated.
        DoChoosePlayerSizeAndColorRotateAnimationForOffline(false);
        DoChooseTokenTypeRotationChipAnimation(false, selectLocationTypeTokenButtonAnimChipRefOfOffline);
        DoChooseTokenTypeRotationChipAnimation(false, selectRoundTypeTokenButtonAnimChipRefOfOffline);
        // All panels are closed so the stack is empty when the player comes back to the menu.
        UIManager.instance.CloseAllActivePanels();
        UIManager.instance.mainMenuCanvasParent.SetActive(false);
        UIManager.instance.offlineGamePlayParent.SetActive(true);
        // SetBoard reads the OfflineBoardManager statics that ChoosePlayerSizeForOffline and
        // ChooseColorForOffline set.
        OfflineBoardManager offlineboardManager = new OfflineBoardManager();
        offlineboardManager.SetBoard();

        // The server is told about offline play only when both the internet and the server
        // connection are up; otherwise the game still starts without the report.
        if (MultiPlayerManager.isInternetConnected && MultiPlayerManager.isUserConectedToServer)
        {
            if (OfflineGamePlayManager.currentGamePlayWithLocalOrComputer == OfflineGamePlayManager.OfflineGamePlayWithLocalOrComputer.WITH_LOCAL_PLAYER)
            {
                MultiPlayerManager.instance.RequestCurrentScreenStatus(MultiPlayerManager.CurrentScreenActivity.OFFLINE_GAME_PLAY_WITH_LOCAL_PLAYER);
            }
            else
            {
                MultiPlayerManager.instance.RequestCurrentScreenStatus(MultiPlayerManager.CurrentScreenActivity.OFFLINE_GAME_PLAY_WITH_COMPUTER_PLAYER);
            }
        }
    }

    /// <summary>
    /// Requests the daily bonus and, only after the connectivity check passes, replaces any pending
    /// local notification with one that fires 24 hours later.
    /// </summary>
    public void ClaimDailyBonus()
    {
        if (UIManager.instance.CheckIsUserConnectedToInternetAndServer())
        {
            Debug.Log("Claim Daily Bonus");
            MultiPlayerManager.instance.RequestClaimDailyBonus();
            // Set before the server replies; CollectDailyBonus clears it again.
            isDailyBonusClaimed = true;

            //setting push notification for next days and this is only for android
            LocalPushNotification.ClearNotifications();
            // Reusing ID 1 keeps at most one daily-bonus reminder scheduled, since a newer one
            // with the same ID replaces the older.
            LocalPushNotification.SendNotification(
                1, // Notification ID. If you the same id, the older notification will be automatically cancelled.
                86400000L, // Delay in milliseconds 24 hours notification after claimed. (86,400 seconds in 1 day)
                "LUDO Plus", // Notification title.
                "Your daily bonus is ready, Claim now.",// Notification body.
                new Color32(50, 205, 50, 255), // Large icon background color.
                true, // Sound enabled.
                true, // Vibrate enabled.
                true, // Lights enabled.
                "", // Android Small Icon.
                null, // Android Large Icon. Loads app icon by default.
                "default", // Android channel ID.
                new LocalPushNotification.Action[0]); // Actions.
        }
    }

    /// <summary>
    /// Switches the daily-bonus panel to its opened state with the amounts received: open chest,
    /// amounts visible, Collect in place of Claim, spinning back chip and the bonus sound.
    /// ResetDailyBonusPanelThings undoes each of these steps.
    /// </summary>
    public void SetCoinAndDiamondAmountOnDailyBonusPanel(string dailyBonusCoin, string dailyBonusDiamond)
    {
        Debug.Log("Into SetCoinAndDiamonsAmountOnDailyBonusPanel");
        // The closed and open chest images are swapped instead of animated.
        UIManager.instance.dailyBonusPanelParent.transform.Find("Panel_DailyBonus/Panel_MegicChestParent/Image_MegicChestCloseBox").gameObject.SetActive(false);
        UIManager.instance.dailyBonusPanelParent.transform.Find("Panel_DailyBonus/Panel_MegicChestParent/Image_MegicChestOpenBox").gameObject.SetActive(true);

        GameObject coinAndDiamondParent = UIManager.instance.dailyBonusPanelParent.transform.Find("Panel_DailyBonus/Panel_CoinAndDiamondAmountParent").gameObject;

        // Only the coin amount gets thousands separators; the diamond amount is shown as passed
        // in.
        coinAndDiamondParent.transform.Find("Text_ClaimCoinAmount").GetComponent<Text>().text = UIManager.instance.PutCommaIntoString(dailyBonusCoin);
        coinAndDiamondParent.transform.Find("Text_ClaimDiamondAmount").GetComponent<Text>().text = dailyBonusDiamond;
        coinAndDiamondParent.SetActive(true);

        // Hiding Claim and showing Collect prevents a second claim request from the same panel.
        UIManager.instance.dailyBonusPanelParent.transform.Find("Panel_DailyBonus/Button_ClaimBonus").gameObject.SetActive(false);
        UIManager.instance.dailyBonusPanelParent.transform.Find("Panel_DailyBonus/Button_CollectBonus").gameObject.SetActive(true);

        GameObject backGroundRotationChip = UIManager.instance.dailyBonusPanelParent.transform.Find("Panel_DailyBonus/Panel_MegicChestParent/Image_MegicChestBackRotationChip").gameObject;
        // Started without cancelling first; ResetDailyBonusPanelThings cancels it.
        DoDailyBonusAndRewardsMagicChestBackChipAnimation(true, backGroundRotationChip);

        SoundManager.instance.PlaySound(SoundManager.instance.dailyBonus);
	}

    /// <summary>
    /// Plays the coin and diamond fly-to-profile animations from the panel icons to the top profile
    /// bar and disables Collect so a second tap cannot start them again.
    /// </summary>
    public void CollectDailyBonus()
    {
        Debug.Log("CollectDailyBonus");
        // The claimed flag goes back to false once the reward is collected.
        isDailyBonusClaimed = false;
        // ResetDailyBonusPanelThings makes the button interactable again for the next claim.
        UIManager.instance.dailyBonusPanelParent.transform.Find("Panel_DailyBonus/Button_CollectBonus").GetComponent<Button>().interactable = false;

        //coin reward animation
        int rewardCoinAmount = 20; //value for only animation purpose only

        Vector3 fromPosition = UIManager.instance.dailyBonusPanelParent.transform.Find("Panel_DailyBonus/Panel_CoinAndDiamondAmountParent/Image_CoinAmountBack/Image_Coin").GetComponent<Transform>().position;
        Vector3 finalObjectPosition = PositionAnimation.instance.upperProfilePanelCoinObjectRef.GetComponent<Transform>().position;

        // The animation starts at the panel's coin icon and ends at the coin object in the top
        // profile bar, both read from their current world positions.
        StartCoroutine(PositionAnimation.instance.GetCoinsRewardAnimation(true, rewardCoinAmount, fromPosition, finalObjectPosition));

        //diamond reward animation
        int rewardDiamondAmount = 20; //value for only animation purpose only

        Vector3 diamondFromPosition = UIManager.instance.dailyBonusPanelParent.transform.Find("Panel_DailyBonus/Panel_CoinAndDiamondAmountParent/Image_DiamondAmountBack/Image_Diamond").GetComponent<Transform>().position;
        Vector3 diamondFinalObjectPosition = PositionAnimation.instance.upperProfilePanelDiamondObjectRef.GetComponent<Transform>().position;

        StartCoroutine(PositionAnimation.instance.GetDiamondsRewardAnimation(false, rewardDiamondAmount, diamondFromPosition, diamondFinalObjectPosition));
    }

    /// <summary>
    /// Returns the daily-bonus panel to its unclaimed state: closed chest, hidden and emptied
    /// amounts, Claim shown, Collect hidden but interactable, and the back chip stopped.
    /// </summary>
    public void ResetDailyBonusPanelThings()
    {
        UIManager.instance.dailyBonusPanelParent.transform.Find("Panel_DailyBonus/Panel_MegicChestParent/Image_MegicChestCloseBox").gameObject.SetActive(true);
        UIManager.instance.dailyBonusPanelParent.transform.Find("Panel_DailyBonus/Panel_MegicChestParent/Image_MegicChestOpenBox").gameObject.SetActive(false);

        GameObject coinAndDiamondParent = UIManager.instance.dailyBonusPanelParent.transform.Find("Panel_DailyBonus/Panel_CoinAndDiamondAmountParent").gameObject;

        coinAndDiamondParent.transform.Find("Text_ClaimCoinAmount").GetComponent<Text>().text = string.Empty;
        coinAndDiamondParent.transform.Find("Text_ClaimDiamondAmount").GetComponent<Text>().text = string.Empty;
        coinAndDiamondParent.SetActive(false);

        UIManager.instance.dailyBonusPanelParent.transform.Find("Panel_DailyBonus/Button_ClaimBonus").gameObject.SetActive(true);
        UIManager.instance.dailyBonusPanelParent.transform.Find("Panel_DailyBonus/Button_CollectBonus").gameObject.SetActive(false);
        // Collect is made interactable again even while hidden, so it works the next time
        // SetCoinAndDiamondAmountOnDailyBonusPanel shows it.
        UIManager.instance.dailyBonusPanelParent.transform.Find("Panel_DailyBonus/Button_CollectBonus").GetComponent<Button>().interactable = true;

        GameObject backGroundRotationChip = UIManager.instance.dailyBonusPanelParent.transform.Find("Panel_DailyBonus/Panel_MegicChestParent/Image_MegicChestBackRotationChip").gameObject;
        DoDailyBonusAndRewardsMagicChestBackChipAnimation(false, backGroundRotationChip);
    }

    /// <summary>
    /// Starts or cancels the endless back-chip rotation used by both the daily-bonus and
    /// referral-bonus chests.
    /// </summary>
    public void DoDailyBonusAndRewardsMagicChestBackChipAnimation(bool flag, GameObject backGroundRotationChip)
    {
        if (flag)
        {
            // Nothing is cancelled before starting, so callers pair each start with a later call
            // using flag false.
            LeanTween.rotate(backGroundRotationChip.GetComponent<RectTransform>(), -360.0f, 3.0f).setLoopCount(-1);
        }
        else
        {
            LeanTween.cancel(backGroundRotationChip.GetComponent<RectTransform>());
        }
    }

    /// <summary>
    /// Writes the given code into the refer-and-earn panel label as it is.
    /// </summary>
    public void SetOwnReferralCodeToTheReferAndEarnPanel(string referralCode)
    {
        Debug.Log("Into SetOwnReferralCodeToTheReferAndEarnPanel = " + referralCode);
        UIManager.instance.referAndEarnPanelParent.transform.Find("Panel_ReferAndEarn/Image_ReferralCodeBack/Text_ReferralCode").GetComponent<Text>().text = referralCode;
    }

    /// <summary>
    /// Enables or disables the enter-code button and rewrites the info text to match, so the text
    /// and the button state agree.
    /// </summary>
    public void EnableDisableEnterRoomCodeButtonOnReferAndEarnPanel(bool flag)
    {
        Debug.Log("Into EnableDisableEnterRoomCodeButtonOnReferAndEarnPanel = " + flag);
        UIManager.instance.referAndEarnPanelParent.transform.Find("Panel_ReferAndEarn/Button_EnterReferralCode").GetComponent<Button>().interactable = flag;

        string referralCodeText = string.Empty;
        if (flag)
        {
            // This text inserts the raw sender amount without thousands separators.
            referralCodeText = "Enter friends code and get " + referralSenderCoinAmount + " coins";
        }
        else
        {
            referralCodeText = "You have already used referral code";
        }
        UIManager.instance.referAndEarnPanelParent.transform.Find("Panel_ReferAndEarn/Text_JoinUsingCodeInfoTexts").GetComponent<Text>().text = referralCodeText;
    }

    /// <summary>
    /// Fills the share and enter-code texts, using the enter button's current interactable state to
    /// choose the enter-code text, so EnableDisableEnterRoomCodeButtonOnReferAndEarnPanel has to
    /// run first for that text to match.
    /// </summary>
    public void SetReferralCodeSenderAndReceiverCoinAmountToTheReferAndEarnPanel()
    {
        Debug.Log("Into SetReferralCodeSenderAndReceiverCoinAmountToTheReferAndEarnPanel");
        // Both amounts are read from the static referral fields, which therefore must be set
        // before this runs.
        string shareCodeInfo = "Invite your friends and get " + UIManager.instance.PutCommaIntoString(referralReceiverCoinAmount.ToString()) + " coins";
        string enterCodeInfo = "Enter friends code and get " + UIManager.instance.PutCommaIntoString(referralSenderCoinAmount.ToString()) + " coins";

        UIManager.instance.referAndEarnPanelParent.transform.Find("Panel_ReferAndEarn/Text_ShareCodeInfoTexts").GetComponent<Text>().text = shareCodeInfo;

        // A disabled button means a code was already used, so the "already used" text replaces the
        // offer.
        if (UIManager.instance.referAndEarnPanelParent.transform.Find("Panel_ReferAndEarn/Button_EnterReferralCode").GetComponent<Button>().interactable)
        {
            UIManager.instance.referAndEarnPanelParent.transform.Find("Panel_ReferAndEarn/Text_JoinUsingCodeInfoTexts").GetComponent<Text>().text = enterCodeInfo;
        }
        else
        {
            enterCodeInfo = "You have already used referral code";
            UIManager.instance.referAndEarnPanelParent.transform.Find("Panel_ReferAndEarn/Text_JoinUsingCodeInfoTexts").GetComponent<Text>().text = enterCodeInfo;
        }
    }

    /// <summary>
    /// Submits a typed referral code when it is non-empty and differs from the user's own code
    /// ignoring case; otherwise it explains the problem in the message dialogue.
    /// </summary>
    public void SubmitReferralCode()
    {
        string enteredReferralCode = enterReferralCodeForSubmitCodeInputField.text;
        Debug.Log("Into SubmitReferralCode = " + enteredReferralCode);

        if (UIManager.instance.CheckIsUserConnectedToInternetAndServer())
        {
            // ToLower on both sides makes "AbC" and "abc" count as the same code.
            if (enteredReferralCode != string.Empty && enteredReferralCode.ToLower() != ownReferralCode.ToLower())
            {
                Debug.Log("Entered Code = " + enteredReferralCode);
                MultiPlayerManager.instance.RequestForSubmitReferralCode(enteredReferralCode);
                UIManager.instance.OpenPanel(UIManager.instance.progressPanel);
                UIManager.instance.DoLoadingProgressAnimation("Submitting...", true);
            }
            else if (enteredReferralCode == string.Empty)
            {
                Debug.Log("EnteredReferralCode is Empty");
                UIManager.instance.OpenPanel(UIManager.instance.messageDialoguePanel);
                UIManager.instance.MessageDialogue("Please enter referral code..");
            }
            else if (enteredReferralCode.ToLower() == ownReferralCode.ToLower())
            {
                Debug.Log("EnteredReferralCode is same as own referral code");
                UIManager.instance.OpenPanel(UIManager.instance.messageDialoguePanel);
                UIManager.instance.MessageDialogue("Please don't enter your own referral code..");
            }
        }
    }

    /// <summary>
    /// Prepares the referral-bonus panel: Claim enabled, the receiver message shown with text or
    /// hidden and cleared, the coin amount with separators, and the chest chip spinning.
    /// </summary>
    public void SetReferralBonusPanel(string claimCoinAmount, bool isAllowToShowReceiverCoinAmountMessage, string receiverCoinAmountMessage)
    {
        Debug.Log("Into SetReferralBonusPanel");
        UIManager.instance.referralBonusPanelParent.transform.Find("Panel_ReferralBonus/Button_ClaimBonus").GetComponent<Button>().interactable = true;

        // The message text is cleared when hidden so stale text cannot show the next time it is
        // enabled.
        if (isAllowToShowReceiverCoinAmountMessage)
        {
            UIManager.instance.referralBonusPanelParent.transform.Find("Panel_ReferralBonus/Text_ReceiverCoinMessage").gameObject.SetActive(true);
            UIManager.instance.referralBonusPanelParent.transform.Find("Panel_ReferralBonus/Text_ReceiverCoinMessage").GetComponent<Text>().text = receiverCoinAmountMessage;
        }
        else
        {
            UIManager.instance.referralBonusPanelParent.transform.Find("Panel_ReferralBonus/Text_ReceiverCoinMessage").gameObject.SetActive(false);
            UIManager.instance.referralBonusPanelParent.transform.Find("Panel_ReferralBonus/Text_ReceiverCoinMessage").GetComponent<Text>().text = string.Empty;
        }

        UIManager.instance.referralBonusPanelParent.transform.Find("Panel_ReferralBonus/Text_ClaimCoinAmount").GetComponent<Text>().text = UIManager.instance.PutCommaIntoString(claimCoinAmount);
        GameObject backGroundRotationChip = UIManager.instance.referralBonusPanelParent.transform.Find("Panel_ReferralBonus/Panel_MegicChestParent/Image_MegicChestBackRotationChip").gameObject;
        DoDailyBonusAndRewardsMagicChestBackChipAnimation(true, backGroundRotationChip);
    }

    /// <summary>
    /// Disables Claim, flies 20 coin images to the profile bar for effect, and stops the chest chip
    /// started in SetReferralBonusPanel.
    /// </summary>
    public void ClaimReferralBonus()
    {
        Debug.Log("ClaimReferralBonus");
        // Disabled at once so a second tap cannot start the animation again before the panel
        // closes.
        UIManager.instance.referralBonusPanelParent.transform.Find("Panel_ReferralBonus/Button_ClaimBonus").GetComponent<Button>().interactable = false;

        int rewardCoinAmount = 20; //value for only animation purpose only

        //coin reward animation
        Vector3 coinFromPosition = UIManager.instance.referralBonusPanelParent.transform.Find("Panel_ReferralBonus/Image_CoinAmountBack/Image_Coin").GetComponent<Transform>().position;
        Vector3 coinFinalObjectPosition = PositionAnimation.instance.upperProfilePanelCoinObjectRef.GetComponent<Transform>().position;

        StartCoroutine(PositionAnimation.instance.GetCoinsRewardAnimation(true, rewardCoinAmount, coinFromPosition, coinFinalObjectPosition));

        GameObject backGroundRotationChip = UIManager.instance.referralBonusPanelParent.transform.Find("Panel_ReferralBonus/Panel_MegicChestParent/Image_MegicChestBackRotationChip").gameObject;
        DoDailyBonusAndRewardsMagicChestBackChipAnimation(false, backGroundRotationChip);
    }


    /// <summary>
    /// Shows the rate-us dialogue only when more than 24 hours have passed since the stored
    /// timestamp and the last game was won at first rank; afterwards it restarts the clock and
    /// clears the win flag.
    /// </summary>
    public void CheckAllowToShowRateUsDialogue()
    {
        Debug.Log("Into CheckAllowToShowRateUsDialogue");
        // The time check comes first, so a first-rank win during the waiting period is not acted
        // on here.
        if (CheckIs24HourCompletedToShowRateUsDialogue())
        {
            if (MultiPlayerManager.isUserIsWinAtFirstRank)
            {
                Debug.Log("===> RATE US DIALOGUE OPENED AND AFTER THIS RESET THE DATE AND TIME");
                // The current top panel is closed before the dialogue opens, so the dialogue
                // replaces it on the stack.
                UIManager.instance.CloseCurrentActivePanel();

                UIManager.instance.OpenPanel(UIManager.instance.rateUsDialoguePanel);
                // Restarting the clock here makes the next dialogue wait another full 24 hours.
                PlayerPrefs.SetString(PREFS_DATETIMEFORSHOWRATEUSDIALOGUE, System.DateTime.Now.ToString());

                // Clearing the flag means a single win can trigger the dialogue at most once.
                MultiPlayerManager.isUserIsWinAtFirstRank = false;
            }
            else
            {
                Debug.Log("PLAYER IS NOT WIN AT FIRST RANK");
            }
        }
    }

    /// <summary>
    /// Returns true when the hours since the stored timestamp are strictly above
    /// TIME_LIMIT_FOR_SHOW_RATEUSDIALOGUE. Example: stored at 10:00 and checked at 10:30 the next
    /// day gives 24.5 hours, which is true; exactly 24.0 hours gives false.
    /// </summary>
    public bool CheckIs24HourCompletedToShowRateUsDialogue()
    {
        Debug.Log("Into CheckIs24HourCompletedToShowRateUsDialogue");
        System.DateTime currentDateTime = System.DateTime.Now;
        // The stored text was written with DateTime.ToString and is parsed back with the current
        // culture, so both must use the same date format.
        System.DateTime customizedDateTime = System.Convert.ToDateTime(PlayerPrefs.GetString(PREFS_DATETIMEFORSHOWRATEUSDIALOGUE));
        double dateTimeDifference = (currentDateTime - customizedDateTime).TotalHours;
        // TotalHours counts fractions, so partial hours count toward the limit.
        if (dateTimeDifference > TIME_LIMIT_FOR_SHOW_RATEUSDIALOGUE)
        {
            Debug.Log("RETURN TRUE FOR RATE US DIALOGUE OPEN TIME");
            return true;
        }
        Debug.Log("RETURN FALSE FOR RATE US DIALOGUE OPEN TIME");
        return false;
    }

    /// <summary>
    /// Opens the store link on Android only; on every platform it then records 0 under the rate-us
    /// status key and closes the dialogue.
    /// </summary>
    public void RateUsButtonOfRateUsDialoguePanel()
    {
        Debug.Log("Into RateUsButtonOfRateUsDialoguePanel");
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(FirebaseManager.playLink);
        }
        // Written whether or not a link was opened, so pressing the button counts as rated on all
        // platforms.
        PlayerPrefs.SetInt(PREFS_STATUSOFALLOWTOSHOWRATEUSDIALOGUE, 0);
        UIManager.instance.CloseCurrentActivePanel();
    }

	/// <summary>
	/// leaderboard panel here
	/// </summary>

	public void DoToggleListInLeaderBoardPanel(int toggleIndex)
    {
        // Index 0 shows the friends list and every other index shows the global list, swapping the
        // tab background sprite to match.
        Debug.Log("Into DoToggleListInLeaderBoardPanel = " + toggleIndex);
        if (toggleIndex == 0)
        {
            Debug.Log("FB Friends");
            UIManager.instance.leaderBoardPanel.transform.Find("Panel_LeaderBoard/Panel_ToggleScrollViews").GetComponent<Image>().sprite = UIManager.instance.leaderBoardFbFriendListToggleBackSprite;
            UIManager.instance.leaderBoardFbFriendListScrollView.SetActive(true);
            UIManager.instance.leaderBoardGlobalListScrollView.SetActive(false);
        }
        else
        {
            Debug.Log("Global");
            UIManager.instance.leaderBoardPanel.transform.Find("Panel_LeaderBoard/Panel_ToggleScrollViews").GetComponent<Image>().sprite = UIManager.instance.leaderBoardGlobalListToggleBackSprite;
            UIManager.instance.leaderBoardGlobalListScrollView.SetActive(true);
            UIManager.instance.leaderBoardFbFriendListScrollView.SetActive(false);
        }

    }

    /// <summary>
    /// Builds the friends leaderboard from the user's friends plus the user's own entry, ordered by
    /// coins from most to least, and adds one row per entry ranked from 1.
    /// </summary>
    public void SetFbFriendsListOnLeaderBoard()
    {
        Debug.Log("Into SetFbFriendsListOnLeaderBoard");
        // The friends list is copied, so adding the user's own entry below leaves UserManager's
        // list unchanged.
        List<FBFriend> listOfFbFriends = new List<FBFriend>(UserManager.instance.myFriends.myFbFriends);
        // The user's own entry is built from myData, with the coin balance converted to long to
        // match coinValue.
        listOfFbFriends.Add(new FBFriend(MultiPlayerManager.myData.userID, MultiPlayerManager.myData.userName, string.Empty, System.Convert.ToInt64(MultiPlayerManager.myData.userCoin), true, "Home", MultiPlayerManager.myData.profileDpIndex, MultiPlayerManager.myData.totalGamePlay, MultiPlayerManager.myData.winGames));
        // OrderBy is stable and Reverse flips the whole result, so players with equal coins come
        // out in the opposite of their list order: friends A and B both on 500 appear as B then A.
        List<FBFriend> sortedListOfFbFriends = new List<FBFriend>(listOfFbFriends.OrderBy(x => x.coinValue).Reverse().ToList());

        // Rows are added to whatever the parent already holds;
        // ClearLeaderBoardPanelFbFriendsContent removes earlier rows.
        for (int i = 0; i < sortedListOfFbFriends.Count; i++)
        {
            GameObject leaderBoardContent = Instantiate(UIManager.instance.leaderBoardContentPanelRef);
            // Each row is named and numbered with its 1-based rank, so the top-coin entry is row
            // "1".
            leaderBoardContent.name = (i + 1).ToString();
            leaderBoardContent.transform.SetParent(UIManager.instance.leaderBoardContentFbFriendListParentRef.transform, false);
            leaderBoardContent.transform.Find("Image_NumberBackImage/Text_Number").GetComponent<Text>().text = (i + 1).ToString();

            string friendName = sortedListOfFbFriends[i].fbName;
            string winGames = "Win : " + sortedListOfFbFriends[i].winGames + "/" + sortedListOfFbFriends[i].totalGamePlay;
            string coin = sortedListOfFbFriends[i].coinValue.ToString();
            Debug.Log(i + " -> friendName = " + friendName + " & winGames = " + winGames + " & coinValue = " + coin);
            leaderBoardContent.transform.Find("Text_UserName").GetComponent<Text>().text = friendName;
            leaderBoardContent.transform.Find("Text_WinGames").GetComponent<Text>().text = winGames;
            leaderBoardContent.transform.Find("Text_CoinAmount").GetComponent<Text>().text = UIManager.instance.PutCommaIntoString(coin);
            leaderBoardContent.SetActive(true);

            RawImage fbProfilePic = leaderBoardContent.transform.Find("Image_ProfileBackImage/RawImage_ProfilePic").GetComponent<RawImage>();
            // The profile picture is set through UserManager with both the id and a picture index
            // for that user.
            UserManager.instance.SetFacebookUserDp(sortedListOfFbFriends[i].fbId, fbProfilePic, sortedListOfFbFriends[i].userDpIndex);
        }
    }

    /// <summary>
    /// Adds one row to the global leaderboard for each call; the caller supplies the rank number,
    /// and the row shows wins as "Win : won/total".
    /// </summary>
    public void SetDataOnLeaderBoardGlobalListPanel(int number, string userId, string userName, string winGames, string totalGames, string userCoin, int userDpIndex)
    {
        Debug.Log("Into SetDataOnLeaderBoardGlobalListPanel");
        // Rows are made from the same template as the friends list and parented without keeping
        // world position, so they take the layout of the list.
        GameObject leaderBoardContent = Instantiate(UIManager.instance.leaderBoardContentPanelRef);
        leaderBoardContent.name = number.ToString();
        leaderBoardContent.transform.SetParent(UIManager.instance.leaderBoardContentGlobalListParentRef.transform, false);
        leaderBoardContent.transform.Find("Image_NumberBackImage/Text_Number").GetComponent<Text>().text = number.ToString();
        leaderBoardContent.transform.Find("Text_UserName").GetComponent<Text>().text = userName;
        leaderBoardContent.transform.Find("Text_WinGames").GetComponent<Text>().text = "Win : " + winGames + "/" + totalGames;
        leaderBoardContent.transform.Find("Text_CoinAmount").GetComponent<Text>().text = UIManager.instance.PutCommaIntoString(userCoin);
        leaderBoardContent.SetActive(true);

        RawImage fbProfilePic = leaderBoardContent.transform.Find("Image_ProfileBackImage/RawImage_ProfilePic").GetComponent<RawImage>();
        UserManager.instance.SetFacebookUserDp(userId, fbProfilePic, userDpIndex);
    }

    /// <summary>
    /// Destroys the global leaderboard rows from the last child down; the child at index 0 is never
    /// destroyed because the loop stops before it.
    /// </summary>
    public void ClearLeaderBoardPanelGlobalListContent()
    {
        // Going from the end keeps the remaining indexes valid, and Unity removes destroyed
        // objects only at the end of the frame.
        for (int i = UIManager.instance.leaderBoardContentGlobalListParentRef.transform.childCount - 1; i > 0; i--)
        {
            Destroy(UIManager.instance.leaderBoardContentGlobalListParentRef.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Same clearing for the friends list: every child except the one at index 0 is destroyed.
    /// </summary>
    public void ClearLeaderBoardPanelFbFriendsContent()
    {
        for (int i = UIManager.instance.leaderBoardContentFbFriendListParentRef.transform.childCount - 1; i > 0; i--)
        {
            Destroy(UIManager.instance.leaderBoardContentFbFriendListParentRef.transform.GetChild(i).gameObject);
        }
    }
}
