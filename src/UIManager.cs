/*
 * Drives the game's menus: it opens and closes UI panels through the shared StackManager stack,
 * sets each panel up as it opens, and fills the profile, winner, game-over, shop and reward panels
 * from MultiPlayerManager and UserManager data. OpenPanel activates a panel and pushes it,
 * CloseCurrentActivePanel stops the top panel's animations and pops it, and CloseAllActivePanels
 * repeats the pop until the stack is empty. Whichever of mainMenuCanvasParent, gamePlayParent and
 * offlineGamePlayParent is active acts as the current mode, and that choice changes panel setup,
 * confirmation text and where back-navigation goes. Login, logout and leaving a game also run
 * here: they write the login type to PlayerPrefs and call the network, ad and chat managers. Other
 * scripts reach everything through the static instance set in Awake.
 */
using Fabric;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The panel fields below are assigned in the Unity inspector, and most of the work inside them
/// uses transform.Find with fixed child paths. Renaming or moving a child in the scene makes the
/// matching Find return null, and the chained GetComponent call then throws a
/// NullReferenceException at runtime.
/// </summary>
public class UIManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so other scripts can use it from their own Start onward. If a second
    /// UIManager wakes later, it replaces this reference.
    /// </summary>
    public static UIManager instance;
    public static int isComeFromThePreviousRoom;

    [Header("Main Menu & Game Play")]
    public GameObject mainMenuCanvasParent;
    /// <summary>
    /// Its active state is read as "online match on screen". It picks the leave-room confirmation,
    /// hides the Facebook login and logout buttons in settings, and makes the invite list disable
    /// challenges to players already in the room.
    /// </summary>
    public GameObject gamePlayParent;
    public GameObject offlineMainMenuCanvasParent;
    public GameObject offlineGamePlayParent;

    [Header("Main Canvas Panels References")]
    public GameObject plainPanelWithLogo;
    public GameObject friendRequestPopUpPanel;
    public GameObject userIsOnlinePopUpPanel;
    public GameObject userIsOfflinePopUpPanel;
    public GameObject allRequestsForGamePlayPanel;
    public GameObject inviteFriendsPanelParent;
    public GameObject getMoreCoinsOrDiamondsPanel;
    /// <summary>
    /// OpenPanel swaps this panel's image and message between a leave-room and a quit-app version,
    /// depending on whether gamePlayParent is active when it opens.
    /// </summary>
    public GameObject confirmationPanel;
    /// <summary>
    /// One-button message box shared by many callers. Each time OpenPanel opens it from closed, its
    /// OK button text returns to "Ok" and all listeners are removed, so a custom OK handler must be
    /// attached after OpenPanel.
    /// </summary>
    public GameObject messageDialoguePanel;
    public GameObject playerProfileInfoPanel;
    public GameObject settingPanel;
    /// <summary>
    /// Referenced by the inspector but never opened by any method in this class.
    /// </summary>
    public GameObject loginPopUpPanelForGuestUserLogin;
    /// <summary>
    /// Opening this panel through OpenPanel also logs the user out locally: it sets the login type
    /// to LOGOUT and resets multiplayer, leaderboard and chat data.
    /// </summary>
    public GameObject loginPanel;
    public GameObject rewardsCollectionPanelParent;
    /// <summary>
    /// Busy overlay whose Image_Progress child spins while DoLoadingProgressAnimation(…, true) is
    /// active. CloseCurrentActivePanel plays no click sound for it, and CloseAllActivePanels stops
    /// its spin before popping it.
    /// </summary>
    public GameObject progressPanel;
    public GameObject classicGamePlayModeRulesInfoPanelParent;
    public GameObject quickGamePlayModeRulesInfoPanelParent;

    [Header("MainMenuCanvas Panels References")]
    public GameObject userUpperProfileInfoPanel;
    public GameObject playerSelectionPanel;
    public GameObject playerSelectionPanelForOffline;
    public GameObject playWithFriendsPanel;
    public GameObject joinCreatedRoomPanel;
    public GameObject referAndEarnPanelParent;
    public GameObject submitReferralCodePanelParent;
    public GameObject referralBonusPanelParent;
    public GameObject leaderBoardPanel;
    public GameObject editProfilePanelParent;
    /// <summary>
    /// When this is the top panel and MainMenuCanvas.isDailyBonusClaimed is true,
    /// CloseCurrentActivePanel leaves it open and on the stack.
    /// </summary>
    public GameObject dailyBonusPanelParent;
    public GameObject dailyBonusButtonOnMainMenu;
    public GameObject rateUsDialoguePanel;
    public GameObject facebookShareLinkAndEarnPanel;
    public Text facebookShareLinkAndEarnPanelDescriptionTextRef;
    public GameObject facebookShareLinkAndEarnButtonInMainMenuRef;
    public GameObject facebookShareLinkAndEarnCompleteMessageDialogue;
    /// <summary>
    /// GuestLogin and FacebookLogin go ahead only while this toggle is on; otherwise they show a
    /// message asking the user to agree to the privacy policy.
    /// </summary>
    public Toggle privacyPolicyAgreementToggleButton;

    [Header("GamePlay Panels References")]
    public GameObject roomInfoPanel;
    public GameObject staticEmojiesAndMessagesPanel;
    public GameObject giftPanelParent;
    public GameObject winnerPanelParent;
    public GameObject gameOverPanelParent;
    public GameObject waitingForPlayerPanel;
    public GameObject createdTableRoomCodePanel;
    public GameObject powerUpDicePanelParent;

    [Header("Token Animation Chip Different Sprite Reference")]
    public Sprite tokensFixedAnimChipSpriteRef;
    public Sprite tokensRotateAnimChipSpriteRef;

    [Header("Default Dp For User")]
    public Texture defaultDpForUser;

    [Header("Confirmation Sprite And Text Ref")]
    public Sprite exitRoomSprite;
    public Sprite leaveRoomSprite;
    public Text confirmationMessageTextRef;

    [Header("Invite Friends Panel Content Reference")]
    public GameObject inviteFriendFbFriendContentPanelRef;
    /// <summary>
    /// OpenPanel matches each child's GameObject name against roomPlayers[j].userID, so entries are
    /// expected to be named by user ID. The scanning loops stop before child index 0, so the first
    /// child is never touched.
    /// </summary>
    public GameObject inviteFriendContentFBFriendListParentRef;
    public GameObject inviteFriendGameBuddyContentPanelRef;
    public GameObject inviteFriendContentGameBuddyListParentRef;
    public GameObject fbFriendListScrollView;
    public GameObject gameBuddyListScrollView;
    public Sprite fbFriendListToggleBackSprite;
    public Sprite gameBuddyListToggleBackSprite;
    public Sprite inviteFriendOnlineStatusBackSprite;
    public Sprite inviteFriendOfflineStatusBackSprite;
    [Header("Invite Friend Button Animation Image Reference")]
    public GameObject inviteFriendButtonAnimationImageRef;

    [Header("LeaderBoard Panel Content Ref")]
    public GameObject leaderBoardContentPanelRef;
    public GameObject leaderBoardContentFbFriendListParentRef;
    public GameObject leaderBoardContentGlobalListParentRef;
    public GameObject leaderBoardFbFriendListScrollView;
    public GameObject leaderBoardGlobalListScrollView;
    public Sprite leaderBoardFbFriendListToggleBackSprite;
    public Sprite leaderBoardGlobalListToggleBackSprite;

    [Header("Get More Coins Or Diamonds Panel Content Ref")]
    public GameObject getMoreCoinsContentPanelRef;
    /// <summary>
    /// DrawUIOfGetMoreCoinsInPanel adds one instance per product here.
    /// ClearUIOfGetMoreCoinsOrDiamondsListFromPanel destroys every child except the one at index 0.
    /// </summary>
    public GameObject getMoreCoinsContentPanelListParentRef;
    public GameObject getMoreDiamondsContentPanelRef;
    public GameObject getMoreDiamondsContentPanelListParentRef;
    public GameObject getMoreCoinsListScrollView;
    public GameObject getMoreDiamondsListScrollView;
    public Button getMoreCoinsButtonInScrollView;
    public Button getMoreDiamondsButtonInScrollView;
    public Sprite getMoreCoinsToggleBackSprite;
    public Sprite getMoreDiamondsToggleBackSprite;
    /// <summary>
    /// Its interactable state is set only when the shop panel opens from closed, from whether AdMob
    /// reports a rewarded video loaded at that moment. It is not updated if an ad finishes loading
    /// while the panel is open.
    /// </summary>
    public Button watchVideoButtonRef;

    [Header("Friend Request Panel Content References")]
    public GameObject friendRequestContentPanelRef;
    public GameObject friendRequestContentParentRef;
    public Text howManyGamePlayRequestCountTextRef;
    public GameObject friendRequestButtonRefInMainMenu;

    [Header("Game Buddy References")]
    public Toggle addAsGameBuddyToggleButton;
    public GameObject acceptRejectButtonsPanelRefOfTheProfilePanel;
    public GameObject addAsGameBuddyRequestPopUpPanelParent;
    public GameObject removeGameBuddyConfirmationDialogueRef;
    public GameObject becomeGameBuddyPopUpPanelParent;

    [Header("Winner And Game Over Panel Sprite References For Changes")]
    public Sprite winnerPanelOriginalSpriteRef;
    public Sprite winnerPanelWithLudoPlusTitleSpriteRef;
    public Sprite gameOverPanelOriginalSpriteRef;
    public Sprite gameOverPanelWithLudoPlusTitleSpriteRef;

    [Header("Path Block Image Destroy Partical Prefab Reference")]
    public GameObject pathBlockImageDestroyParticalPrefabRef;

    private void Awake()
    {
        // Runs before any Start, so scripts calling UIManager.instance in their Start find it set.
        instance = this;
    }

    void Start()
    {
        // Resets the static counter whenever a UIManager starts, because static fields keep their
        // value across scene loads.
        isComeFromThePreviousRoom = 0;
    }

    void Update()
    {

    }

    /// <summary>
    /// Closes only the top panel of StackManager and does nothing when Peek returns null. It first
    /// undoes the side effects tied to that panel (looping chip animations, pending-request flags,
    /// chat button states), then pops it. How it pops depends on the panel: ordinary panels are
    /// deactivated, the daily bonus panel may stay, and chat panels stay active but animate out.
    /// </summary>
    public void CloseCurrentActivePanel()
    {
        if (StackManager.instance.Peek() != null)
        {
            Debug.Log("CloseCurrentActivePanel = " + StackManager.instance.Peek().name);
            // Every close plays the click sound except closing the progress overlay, which code
            // dismisses without a user tap.
            if (StackManager.instance.Peek() != progressPanel)
            {
                SoundManager.instance.PlayButtonClickSound();
            }

            // The selection panels start endless rotation tweens when shown. Each is stopped here,
            // because deactivating the panel would otherwise leave the tweens registered.
            if (StackManager.instance.Peek() == playerSelectionPanel)
            {
                MainMenuCanvas.instance.DoChoosePlayerSizeAndColorChipRotateAnimation(false);
            }
            if (StackManager.instance.Peek() == playerSelectionPanelForOffline)
            {
                MainMenuCanvas.instance.DoChoosePlayerSizeAndColorRotateAnimationForOffline(false);
                MainMenuCanvas.instance.DoChooseTokenTypeRotationChipAnimation(false, MainMenuCanvas.instance.selectLocationTypeTokenButtonAnimChipRefOfOffline);
                MainMenuCanvas.instance.DoChooseTokenTypeRotationChipAnimation(false, MainMenuCanvas.instance.selectRoundTypeTokenButtonAnimChipRefOfOffline);
            }

            // Backing out of the friends panel on the main menu cancels a game request the user
            // began from the home screen. This keeps OpenPanel from hiding the join-by-code
            // controls the next time the panel opens. In a game the flags are left as they are.
            if (StackManager.instance.Peek() == playWithFriendsPanel && mainMenuCanvasParent.activeSelf)
            {
                Debug.Log("======> Clear SendRequestRef ");
                UserManager.isSendRequestForGamePlayFromTheHomeScreen = false;
                UserManager.friendIdRefForSendRequest = string.Empty;
            }

            if (StackManager.instance.Peek() == editProfilePanelParent)
            {
                EditProfileManager.instance.DoChooseProfileAvatarRotateChipAnimation(false);
            }
            if (StackManager.instance.Peek() == giftPanelParent)
            {
                GiftManager.instance.DoSelectedGiftMenuRotationChipAnimation(false);
            }
            // Passing false stops all three winner and game-over backdrop rotations at once, so
            // the null chip argument is never used.
            if (StackManager.instance.Peek() == winnerPanelParent || StackManager.instance.Peek() == gameOverPanelParent)
            {
                DoWinnerPlayerBackChipAnimation(false, null);
            }
            
            // Closing the in-game friend list for global chat swaps its buttons back, so the next
            // tap opens the list again.
            if (StackManager.instance.Peek() == GlobalChatManager.instance.friendListPanelForGlobalChatInGamePlay)
            {
                GlobalChatManager.instance.buttonForOpenFriendListPanelForGlobalChat.gameObject.SetActive(true);
                GlobalChatManager.instance.buttonForCloseFriendListPanelForGlobalChat.gameObject.SetActive(false);
            }

            // The chat panels and the daily bonus panel are kept out of the plain
            // pop-and-deactivate path, because each needs its own closing behaviour below.
            if (StackManager.instance.Peek() != ChatManager.instance.chatPanelParent && StackManager.instance.Peek() != ChatManager.instance.globalChatPanel && StackManager.instance.Peek() != dailyBonusPanelParent)
            {
                StackManager.instance.Pop().SetActive(false);
            }
            else if (StackManager.instance.Peek() == dailyBonusPanelParent)
            {
                // A claimed daily bonus is not closed by Back; the panel stays on top, and some
                // other code must remove it once claiming finishes.
                if (!MainMenuCanvas.isDailyBonusClaimed)
                {
                    StackManager.instance.Pop().SetActive(false);
                }
            }
            else
            {
                // The chat panels stay active and are animated off screen instead of being
                // deactivated. This is why OpenPanel checks stack membership rather than
                // activeSelf before reopening them.
                if (StackManager.instance.Peek() == ChatManager.instance.chatPanelParent)
                {
                    ChatManager.instance.DoChatPanelOpenCloseAnimation(false);
                }
                else if (StackManager.instance.Peek() == ChatManager.instance.globalChatPanel)
                {
                    ChatManager.instance.DoGlobalChatWithFriendPanelOpenCloseAnimation(false);
                    // Removes every listener from the global chat send button so the next
                    // conversation does not also send to this one. The opponent id is cleared
                    // along with it.
                    ChatManager.instance.globalChatPanel.transform.Find("PanelGlobalChat/BottomBar/Button").GetComponent<Button>().onClick.RemoveAllListeners();
                    GlobalChatManager.instance.currentOperatingChatOpponent = string.Empty;
                }
                // Pops the chat panel without SetActive(false); the close animation handles hiding
                // it.
                StackManager.instance.Pop();
            }
        }
    }

    /// <summary>
    /// Empties the whole panel stack by popping one panel per call and then calling itself again,
    /// so the recursion depth equals the number of stacked panels. Unlike CloseCurrentActivePanel,
    /// it plays no sound, stops no chip animations and clears no request flags. It also closes the
    /// daily bonus panel even after the bonus is claimed.
    /// </summary>
    public void CloseAllActivePanels()
    {
        if (StackManager.instance.Peek() != null)
        {
            Debug.Log("CloseCurrentActivePanel = " + StackManager.instance.Peek().name);
            // Stops the progress spinner's endless rotation before the overlay is hidden, so no
            // looping tween survives.
            if (StackManager.instance.Peek() == progressPanel)
            {
                DoLoadingProgressAnimation(string.Empty, false);
            }
            // Same split as CloseCurrentActivePanel: chat panels animate out and stay active, and
            // every other panel is deactivated as it is popped.
            if (StackManager.instance.Peek() != ChatManager.instance.chatPanelParent && StackManager.instance.Peek() != ChatManager.instance.globalChatPanel)
            {
                StackManager.instance.Pop().SetActive(false);
            }
            else
            {
                if (StackManager.instance.Peek() == ChatManager.instance.chatPanelParent)
                {
                    ChatManager.instance.DoChatPanelOpenCloseAnimation(false);
                }
                else if (StackManager.instance.Peek() == ChatManager.instance.globalChatPanel)
                {
                    ChatManager.instance.DoGlobalChatWithFriendPanelOpenCloseAnimation(false);
                    ChatManager.instance.globalChatPanel.transform.Find("PanelGlobalChat/BottomBar/Button").GetComponent<Button>().onClick.RemoveAllListeners();
                    GlobalChatManager.instance.currentOperatingChatOpponent = string.Empty;
                }
                StackManager.instance.Pop();
            }
            // Ends once Peek returns null, which means every panel pushed through OpenPanel has
            // been removed.
            CloseAllActivePanels();
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Shows a panel and records it on StackManager so Back can close it. All the per-panel setup
    /// below runs only when the panel was inactive, so reopening a panel that is already open does
    /// not push it twice or reset it. Chat panels are handled after that block, because they stay
    /// active and are only slid in and out.
    /// </summary>
    public void OpenPanel(GameObject panelToOpen)
    {
        Debug.Log("Into OpenPanel = " + panelToOpen.name);
        // The inactive check makes repeated taps on an open button harmless. The panel stays
        // pushed once, and its setup code does not run again.
        if (!panelToOpen.activeSelf)
        {
            Debug.Log("Push Into Stack = " + panelToOpen.name);
            panelToOpen.SetActive(true);
            StackManager.instance.Push(panelToOpen);

            // Winner and game-over panels open through this method, so the finish sound plays once
            // per opening.
            if (panelToOpen.Equals(winnerPanelParent) || panelToOpen.Equals(gameOverPanelParent))
            {
                SoundManager.instance.PlaySound(SoundManager.instance.gameFinish);
            }

            if (panelToOpen.Equals(confirmationPanel))
            {
                // The same dialog serves two purposes. During an online game it asks about leaving
                // the room; elsewhere it asks about quitting. UserConfirmation makes the same
                // split on mainMenuCanvasParent.
                if (gamePlayParent.activeSelf)
                {
                    confirmationPanel.transform.Find("Panel_Confirmation").GetComponent<Image>().sprite = leaveRoomSprite;

                    confirmationMessageTextRef.text = "Are you sure you want to leave room?";
                }
                else
                {
                    confirmationPanel.transform.Find("Panel_Confirmation").GetComponent<Image>().sprite = exitRoomSprite;

                    confirmationMessageTextRef.text = "Are you sure you want to quit?";
                }
            }

            if (panelToOpen.Equals(getMoreCoinsOrDiamondsPanel))
            {
                // The rewarded-ad button reflects ad availability at opening time only.
                if (AdmobManager.instance.IsRewardVideoAdLoaded())
                {
                    watchVideoButtonRef.interactable = true;
                }
                else
                {
                    Debug.Log("RevardVideoAdNotLoaded");
                    watchVideoButtonRef.interactable = false;
                }
            }

            if (panelToOpen.Equals(playWithFriendsPanel))
            {
                // When the user picked a friend on the home screen, the panel is reused to create
                // a table for that friend, so the private code prompt and the Join button are
                // hidden. CloseCurrentActivePanel clears this flag on the main menu.
                if (UserManager.isSendRequestForGamePlayFromTheHomeScreen)
                {
                    playWithFriendsPanel.transform.Find("Panel_PlayWithFriends/Text_HaveAPrivateTableCode").gameObject.SetActive(false);
                    playWithFriendsPanel.transform.Find("Panel_PlayWithFriends/Button_Join").gameObject.SetActive(false);
                }
                else
                {
                    playWithFriendsPanel.transform.Find("Panel_PlayWithFriends/Text_HaveAPrivateTableCode").gameObject.SetActive(true);
                    playWithFriendsPanel.transform.Find("Panel_PlayWithFriends/Button_Join").gameObject.SetActive(true);
                }
            }
            if (panelToOpen.Equals(settingPanel))
            {
                // Shows Facebook login for guests and logout for Facebook users. With any other
                // stored login type, such as LOGOUT, neither branch runs and both buttons keep
                // their previous state.
                if (PlayerPrefs.GetInt(MultiPlayerManager.PREFS_LOGINWITH) == MultiPlayerManager.GUEST_LOGIN)
                {
                    settingPanel.transform.Find("Panel_Setting/Button_FacebookLogIn").gameObject.SetActive(true);
                    settingPanel.transform.Find("Panel_Setting/Button_FacebookLogOut").gameObject.SetActive(false);
                }
                else if (PlayerPrefs.GetInt(MultiPlayerManager.PREFS_LOGINWITH) == MultiPlayerManager.FACEBOOK_LOGIN)
                {
                    settingPanel.transform.Find("Panel_Setting/Button_FacebookLogIn").gameObject.SetActive(false);
                    settingPanel.transform.Find("Panel_Setting/Button_FacebookLogOut").gameObject.SetActive(true);
                }

                // Runs after the login-type check and overrides it: during an online or offline
                // game both Facebook buttons are hidden.
                if (gamePlayParent.activeSelf || offlineGamePlayParent.activeSelf)
                {
                    settingPanel.transform.Find("Panel_Setting/Button_FacebookLogIn").gameObject.SetActive(false);
                    settingPanel.transform.Find("Panel_Setting/Button_FacebookLogOut").gameObject.SetActive(false);
                }
            }
            if (panelToOpen.Equals(messageDialoguePanel))
            {
                // Resets the shared dialog's OK button to plain "Ok" with no handler. Callers such
                // as RetryForConnectionForFirstTimeListenerForMessageDialogueOkButton re-add their
                // own listener after this call.
                Button button = messageDialoguePanel.transform.Find("Panel_PanelImage/Button_Ok").GetComponent<Button>();
                button.transform.Find("Text").GetComponent<Text>().text = "Ok";
                button.onClick.RemoveAllListeners();
            }
            if (panelToOpen.Equals(submitReferralCodePanelParent))
            {
                // Clears any code typed in an earlier visit, so each opening starts with an empty
                // referral field.
                submitReferralCodePanelParent.transform.Find("Panel_JoinUsingReferralCode/InputField_EnterReferralCode").GetComponent<InputField>().text = string.Empty;
            }

            if (panelToOpen.Equals(inviteFriendsPanelParent))
            {
                // Without Facebook login, the friend list is replaced by the login prompt. The
                // empty-list text is hidden in both cases.
                if (PlayerPrefs.GetInt(MultiPlayerManager.PREFS_LOGINWITH) == MultiPlayerManager.FACEBOOK_LOGIN)
                {
                    fbFriendListScrollView.transform.Find("Viewport/Content_FBFriendList").gameObject.SetActive(true);
                    fbFriendListScrollView.transform.Find("Viewport/Panel_LoginWithFaceBook").gameObject.SetActive(false);
                    fbFriendListScrollView.transform.Find("Text_FriendListEmpty").gameObject.SetActive(false);
                }
                else
                {
                    fbFriendListScrollView.transform.Find("Viewport/Panel_LoginWithFaceBook").gameObject.SetActive(true);
                    fbFriendListScrollView.transform.Find("Viewport/Content_FBFriendList").gameObject.SetActive(false);
                    fbFriendListScrollView.transform.Find("Text_FriendListEmpty").gameObject.SetActive(false);
                }

                if (PlayerPrefs.GetInt(MultiPlayerManager.PREFS_LOGINWITH) == MultiPlayerManager.FACEBOOK_LOGIN)
                {
                    // Runs from the last child down to index 1; child 0 is not visited. For each
                    // friend row, the Challenge button is disabled when that friend's user ID is
                    // already in roomPlayers.
                    for (int i = inviteFriendContentFBFriendListParentRef.transform.childCount - 1; i > 0; i--)
                    {
                        bool flag = false;

                        // Outside an online game flag stays false, so every Challenge button is
                        // enabled again.
                        if (gamePlayParent.activeSelf)
                        {
                            for (int j = 0; j < MultiPlayerManager.instance.roomPlayers.Count; j++)
                            {
                                // Null slots in roomPlayers are skipped. For example, if
                                // roomPlayers holds IDs "a" and "b", only rows named "a" and "b"
                                // lose their Challenge button.
                                if (MultiPlayerManager.instance.roomPlayers[j] != null && MultiPlayerManager.instance.roomPlayers[j].userID == inviteFriendContentFBFriendListParentRef.transform.GetChild(i).gameObject.name)
                                {
                                    flag = true;
                                    break;
                                }
                            }
                        }

                        if (!flag)
                        {
                            inviteFriendContentFBFriendListParentRef.transform.GetChild(i).Find("Button_Challenge").GetComponent<Button>().interactable = true;
                        }
                        else
                        {
                            inviteFriendContentFBFriendListParentRef.transform.GetChild(i).Find("Button_Challenge").GetComponent<Button>().interactable = false;
                        }
                    }
                }

                // The buddy list is scanned the same way, but for every login type, because game
                // buddies do not depend on Facebook.
                for (int i = inviteFriendContentGameBuddyListParentRef.transform.childCount - 1; i > 0; i--)
                {
                    bool flag = false;

                    if (gamePlayParent.activeSelf)
                    {
                        for (int j = 0; j < MultiPlayerManager.instance.roomPlayers.Count; j++)
                        {
                            if (MultiPlayerManager.instance.roomPlayers[j] != null && MultiPlayerManager.instance.roomPlayers[j].userID == inviteFriendContentGameBuddyListParentRef.transform.GetChild(i).gameObject.name)
                            {
                                flag = true;
                                break;
                            }
                        }
                    }

                    if (!flag)
                    {
                        inviteFriendContentGameBuddyListParentRef.transform.GetChild(i).Find("Button_Challenge").GetComponent<Button>().interactable = true;
                    }
                    else
                    {
                        inviteFriendContentGameBuddyListParentRef.transform.GetChild(i).Find("Button_Challenge").GetComponent<Button>().interactable = false;
                    }
                }

                // Facebook users land on the friends tab (index 0) and others on the buddy tab
                // (index 1). The two Image_UnselectedBackImage overlays are set to match the tab
                // shown.
                if (PlayerPrefs.GetInt(MultiPlayerManager.PREFS_LOGINWITH) == MultiPlayerManager.FACEBOOK_LOGIN)
                {
                    UserManager.instance.DoToggleListInInviteFriendsPanel(0);
                    inviteFriendsPanelParent.transform.Find("Panel_InviteFriendsPanel/Panel_ToggleScrollViews/Button_FbFriend/Image_UnselectedBackImage").gameObject.SetActive(false);
                    inviteFriendsPanelParent.transform.Find("Panel_InviteFriendsPanel/Panel_ToggleScrollViews/Button_GameBuddy/Image_UnselectedBackImage").gameObject.SetActive(true);
                }
                else
                {
                    UserManager.instance.DoToggleListInInviteFriendsPanel(1);
                    inviteFriendsPanelParent.transform.Find("Panel_InviteFriendsPanel/Panel_ToggleScrollViews/Button_FbFriend/Image_UnselectedBackImage").gameObject.SetActive(true);
                    inviteFriendsPanelParent.transform.Find("Panel_InviteFriendsPanel/Panel_ToggleScrollViews/Button_GameBuddy/Image_UnselectedBackImage").gameObject.SetActive(false);
                }

                // Opening the invite panel always clears any home-screen game request, so an
                // invite sent from here is not tied to an earlier friend choice.
                UserManager.isSendRequestForGamePlayFromTheHomeScreen = false;
                UserManager.friendIdRefForSendRequest = string.Empty;

                // Starts the invite button animation. No method in this class stops it; only a
                // call with false stops it.
                DoInviteFriendButtonImageAnimationInInviteFriendPanel(true);
            }
            if (panelToOpen.Equals(leaderBoardPanel))
            {
                if (PlayerPrefs.GetInt(MultiPlayerManager.PREFS_LOGINWITH) == MultiPlayerManager.FACEBOOK_LOGIN)
                {
                    leaderBoardFbFriendListScrollView.transform.Find("Viewport/Content_FBFriendList").gameObject.SetActive(true);
                    leaderBoardFbFriendListScrollView.transform.Find("Viewport/Panel_LoginWithFaceBook").gameObject.SetActive(false);
                }
                else
                {
                    leaderBoardFbFriendListScrollView.transform.Find("Viewport/Content_FBFriendList").gameObject.SetActive(false);
                    leaderBoardFbFriendListScrollView.transform.Find("Viewport/Panel_LoginWithFaceBook").gameObject.SetActive(true);
                }

                // Each opening resets the leaderboard to the friends tab and shows the Facebook
                // login prompt there when the user is not a Facebook user.
                leaderBoardPanel.transform.Find("Panel_LeaderBoard/Panel_ToggleScrollViews/Button_FriendsLeaderBoard/Image_UnselectedBackImage").gameObject.SetActive(false);
                leaderBoardPanel.transform.Find("Panel_LeaderBoard/Panel_ToggleScrollViews/Button_GlobalLeaderBoard/Image_UnselectedBackImage").gameObject.SetActive(true);
                MainMenuCanvas.instance.DoToggleListInLeaderBoardPanel(0);
                // A LeanTween move with zero duration snaps both list contents back to the origin,
                // so the lists reopen scrolled to the top.
                LeanTween.move(leaderBoardFbFriendListScrollView.transform.Find("Viewport/Content_FBFriendList").GetComponent<RectTransform>(), Vector3.zero, 0);
                LeanTween.move(leaderBoardGlobalListScrollView.transform.Find("Viewport/Content_GlobalLeaderBoardList").GetComponent<RectTransform>(), Vector3.zero, 0);
            }

            if (panelToOpen.Equals(allRequestsForGamePlayPanel))
            {
                UserManager.instance.CountFriendRequestsForGamePlay();
            }

            if (panelToOpen.Equals(joinCreatedRoomPanel))
            {
                MainMenuCanvas.instance.enterRoomCodeForJoinRoomInputField.text = string.Empty;
            }

            if (panelToOpen.Equals(giftPanelParent))
            {
                // Always opens on gift category 0. The top menu bar is placed 170 units to the
                // left, then slides back to its origin over 0.4 seconds.
                GiftManager.instance.SetContentOfGiftsImagesInScrollView(0);

                GiftManager.instance.upperMenuBarContentsArray[0].transform.parent.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-170f, 0f, 0f);
                LeanTween.move(GiftManager.instance.upperMenuBarContentsArray[0].transform.parent.GetComponent<RectTransform>(), Vector3.zero, 0.4f);
            }

            if (panelToOpen.Equals(playerProfileInfoPanel))
            {
                // The edit button is offered only from the main menu; during a game the profile
                // panel is read-only.
                if (mainMenuCanvasParent.activeSelf)
                {
                    playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Button_EditProfile").gameObject.SetActive(true);
                }
                else
                {
                    playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Button_EditProfile").gameObject.SetActive(false);
                }
            }

            if (panelToOpen.Equals(loginPanel))
            {
                // Opening the login screen logs the user out locally. It stores LOGOUT, clears the
                // Facebook picture, leaderboard friends and global chat notifications, resets
                // multiplayer data, and allows a new Facebook add-user request.
                PlayerPrefs.SetInt(MultiPlayerManager.PREFS_LOGINWITH, MultiPlayerManager.LOGOUT);
                EditProfileManager.instance.SetFacebookDpOnEditProfilePanel(false);
                MainMenuCanvas.instance.ClearLeaderBoardPanelFbFriendsContent();
                GlobalChatManager.instance.ClearUIOfChatMessagesToTheGlobalChatNotificationPanelList();
                MultiPlayerManager.instance.ResetMultiPlayerData();
                MultiPlayerManager.isAddFacebookUserRequestAlreadySent = false;
            }
            
        }
        
        // Runs whether or not the block above ran. A chat panel that stayed active after an
        // animated close skips the block above, so it is pushed and slid in here.
        if (panelToOpen.Equals(ChatManager.instance.chatPanelParent))
        {
            Debug.Log("====> chatPanelParent");
            // If the panel was inactive, the block above has already pushed it, so this membership
            // check stops a second push and the slide-in animation does not run in that case.
            if (!StackManager.stack.Contains(ChatManager.instance.chatPanelParent))
            {
                Debug.Log("CHAT PANEL OPENED");
                StackManager.instance.Push(panelToOpen);
                ChatManager.instance.DoChatPanelOpenCloseAnimation(true);
                
            }
        }
        else if(panelToOpen.Equals(ChatManager.instance.globalChatPanel))
        {
            // Same handling as the private chat: push once and slide in only when the panel is not
            // already on the stack.
            Debug.Log("====> globalChatPanel");
            if (!StackManager.stack.Contains(ChatManager.instance.globalChatPanel))
            {
                Debug.Log("GLOBAL CHAT PANEL OPENED");
                StackManager.instance.Push(panelToOpen);
                ChatManager.instance.DoGlobalChatWithFriendPanelOpenCloseAnimation(true);
            }
        }
    }

    /// <summary>
    /// Returns true when MultiPlayerManager's cached flags say the device is online and logged in
    /// to the server. Otherwise it returns false after opening messageDialoguePanel with a reason.
    /// The message dialog is opened here, so callers only need to stop when false comes back.
    /// </summary>
    public bool CheckIsUserConnectedToInternetAndServer()
    {
        Debug.Log("Into CheckIsUserConnectedToInternetAndServer");
        // Fast path: both cached flags set means no check and no dialog.
        if (MultiPlayerManager.isInternetConnected && MultiPlayerManager.isUserConectedToServer)
        {
            return true;
        }
        else
        {
            string message = "Something Wrong!";
            if (!MultiPlayerManager.isInternetConnected)
            {
                // A stale "no internet" flag is refreshed from the native plugin. If the plugin
                // reports internet, the flag is set and true is returned without checking the
                // server flag. For example, isInternetConnected=false,
                // isUserConectedToServer=false and a plugin result of true gives true.
                if (PluginWrapper.instance.IsInternetAvailable())
                {
                    MultiPlayerManager.isInternetConnected = true;
                    return true;
                }
                else
                {
                    message = "Please check your internet connection...";
                }
            }
            else if (!MultiPlayerManager.isUserConectedToServer)
            {
                message = "You are not connected to server...";
            }
            // OpenPanel runs first because it resets the dialog's button. MessageDialogue then
            // writes the text.
            OpenPanel(messageDialoguePanel);
            MessageDialogue(message);
            return false;
        }
    }

    /// <summary>
    /// Handles the Yes and No buttons of confirmationPanel. On Yes from the main menu the app
    /// quits. From a game it either leaves the current game and returns home, or switches to a
    /// friend's room whose join request the user accepted while playing. On No it only closes the
    /// dialog. Both cases clear the pending room-switch state at the end.
    /// </summary>
    public void UserConfirmation(bool confirm)
    {
        // The confirmation panel closes first, so a panel that the choice opens stays open.
        CloseCurrentActivePanel();
        if (confirm)
        {
            if (mainMenuCanvasParent.activeSelf)
            {
                QuitGame();
            }
            else
            {
                // The leave request sent depends on how far the session got: a running match, a
                // winner still watching, a friend game not yet started, or a joined code room.
                // BackToTheMainMenu then tears down the game UI.
                if (!UserManager.isGamePlayActiveAndAcceptRequestToJoinGameInOtherRoom)
                {
                    Debug.Log("Close The GamePlay, Send Leave Game Request, BackToTheMainMenu");
                    if (MultiPlayerManager.isOnlineGamePlayOnGoing)
                    {
                        Debug.Log("Left From The Game Play");
                        // A player who has already won and is still watching sends the win-leave
                        // request instead of a normal leave.
                        if (MultiPlayerManager.isPlayerWinTheGameAndWatchingGamePlay)
                        {
                            MultiPlayerManager.instance.RequestWinGameLeave();
                        }
                        else
                        {
                            MultiPlayerManager.instance.RequestLeaveGamePlay();
                        }
                    }
                    else if (MultiPlayerManager.isPlayWithOnlineFriend)
                    {
                        Debug.Log("Game Not Started And Back From The Game Play So Call RemoveFromGameJoin");
                        MultiPlayerManager.instance.RemoveFromGameJoin();
                    }
                    else if (MultiPlayerManager.isPlayWithCreatedRoomFriend)
                    {
                        Debug.Log("Game Not Started And Back From Joined Room");
                        MultiPlayerManager.instance.RequestForRemoveFromJoinedFriendRoom();
                    }
                    BackToTheMainMenu();
                }
                else if (UserManager.isGamePlayActiveAndAcceptRequestToJoinGameInOtherRoom)
                {
                    // Joins the accepted room directly and shows the "Joining..." overlay. The
                    // current game UI is not torn down here.
                    Debug.Log("GamePlay Active And Accept Request To Join Other Room");
                    MultiPlayerManager.instance.RequestForJoinFriendRoom(UserManager.roomCodeRefForAcceptedGameRequest);
                    OpenPanel(progressPanel);
                    DoLoadingProgressAnimation("Joining...", true);
                }
            }
        }
        // Runs for Yes and No alike, so a refused room switch does not stay pending for the next
        // confirmation.
        UserManager.isGamePlayActiveAndAcceptRequestToJoinGameInOtherRoom = false;
        UserManager.roomCodeRefForAcceptedGameRequest = string.Empty;
    }

    /// <summary>
    /// Tears down whichever game mode is showing and restores the main menu with its animations, an
    /// interstitial ad and possibly the rate-us prompt. If
    /// UserManager.isGamePlayActiveAndAcceptRequestToJoinGameInOtherRoom is set, the online
    /// gameplay UI is kept instead, ready for the room being joined.
    /// </summary>
    public void BackToTheMainMenu()
    {
        Debug.Log("BackToTheMainMenu");

        if (gamePlayParent.activeSelf)
        {
            // Repeats the win-leave request for a winner who is still watching, so the server
            // releases them even when this method is reached without UserConfirmation.
            if (GamePlayManager.instance.myCurrentStatus == GamePlayManager.PlayerStatus.WIN && MultiPlayerManager.isPlayerWinTheGameAndWatchingGamePlay)
            {
                MultiPlayerManager.instance.RequestWinGameLeave();
            }            
            GamePlayManager.instance.ResetGamePlayThings();
            MultiPlayerManager.instance.ResetMultiPlayerData();
        }

        // Leaving offline play tells the server the user is back at home, but only when connected;
        // the offline reset runs either way.
        if (offlineGamePlayParent.activeSelf)
        {
            offlineGamePlayParent.SetActive(false);
            OfflineGamePlayManager.instance.ResetOfflineGamePlayThings();
            if (MultiPlayerManager.isInternetConnected && MultiPlayerManager.isUserConectedToServer)
            {
                MultiPlayerManager.instance.RequestCurrentScreenStatus((int)MultiPlayerManager.UserCurrentScreenStatus.AT_HOME);
            }
            // When an accepted room switch began from offline play, the online gameplay root is
            // activated so the join can continue there, and the main menu steps below are skipped.
            if (UserManager.isGamePlayActiveAndAcceptRequestToJoinGameInOtherRoom)
            {
                gamePlayParent.SetActive(true);
            }
        }

        // The normal return home: hide gameplay, show the menu and restart its button animations.
        // The daily bonus and Facebook share animations start only if their buttons are visible.
        if (!UserManager.isGamePlayActiveAndAcceptRequestToJoinGameInOtherRoom)
        {
            gamePlayParent.SetActive(false);

            mainMenuCanvasParent.SetActive(true);
            MainMenuCanvas.instance.DoInviteButtonPlusIconAnimation(true);
            if (dailyBonusButtonOnMainMenu.activeSelf)
            {
                MainMenuCanvas.instance.DoDailyBonusButtonAnimation(true);
            }
            if (facebookShareLinkAndEarnButtonInMainMenuRef.activeSelf)
            {
                MainMenuCanvas.instance.DoFreeRewardForShareOnFacebookButtonAnimation(true);
            }
            StartCoroutine(MainMenuCanvas.instance.DoPlayButtonsChipRotationAnimation());
            // An interstitial ad is requested on every normal return to the main menu.
            AdmobManager.instance.ShowInterstitial();
            
            Debug.Log("HERE WE HAVE TO PUT RATE US DIALOGUE");
            // The stored value 1 means the user may still be asked to rate. Any other value,
            // including a missing key read as 0, skips the prompt.
            if (PlayerPrefs.GetInt(MainMenuCanvas.PREFS_STATUSOFALLOWTOSHOWRATEUSDIALOGUE) == 1)
            {
                MainMenuCanvas.instance.CheckAllowToShowRateUsDialogue();
            }
            else
            {
                Debug.Log("=============> DON'T SHOW RATE US DIALOGUE BECAUSE OF ALREADY RATE GIVEN BY THE USER");
            }
        }
        // The looping audio source is stopped on every path, including the room-switch path that
        // keeps gameplay visible.
        SoundManager.instance.audioSourceForLooping.Stop();
    }

    /// <summary>
    /// Sets the overlay's text and starts or stops its spinner; it does not open or close
    /// progressPanel itself. Pass an empty message with false when hiding, as CloseAllActivePanels
    /// does.
    /// </summary>
    public void DoLoadingProgressAnimation(string message, bool flag)
    {
        Debug.Log("DoProgressAnimation = " + flag);
        progressPanel.transform.Find("Text_Message").GetComponent<Text>().text = message;
        if (flag)
        {
            RectTransform rect = progressPanel.transform.Find("Image_Progress").GetComponent<RectTransform>();
            // Rotates the spinner a full turn every 1.5 seconds; a loop count of -1 makes
            // LeanTween repeat it until cancelled.
            LeanTween.rotate(rect, 360, 1.5f).setLoopCount(-1);
        }
        else
        {
            // Cancels every LeanTween tween on the spinner object.
            LeanTween.cancel(progressPanel.transform.Find("Image_Progress").gameObject);
        }

    }

    /// <summary>
    /// Only replaces the dialog text; open the panel with OpenPanel first, because that call does
    /// not touch the text.
    /// </summary>
    public void MessageDialogue(string message)
    {
        messageDialoguePanel.transform.Find("Panel_PanelImage/Text_DialogueMessage").GetComponent<Text>().text = message;
    }

    /// <summary>
    /// OK handler for a room-not-found message. From an online game it first returns to the main
    /// menu, then closes the dialog, which is still on top of the stack.
    /// </summary>
    public void RoomNotFoundListenerForMessageDialogueOkButton()
    {
        Debug.Log("RoomNotFoundListenerForMessageDialogueOkButton");                
        if (gamePlayParent.activeSelf)
        {
            BackToTheMainMenu();
        }
        CloseCurrentActivePanel();
    }

    /// <summary>
    /// OK handler for an expired session. It closes the dialog, leaves any online or offline game,
    /// then opens loginPanel, which also clears the stored login type.
    /// </summary>
    public void SessionExpiredListenerForMessageDialogueOkButton()
    {
        Debug.Log("SessionExpiredListenerForMessageDialogueOkButton");
        CloseCurrentActivePanel();
        if(gamePlayParent.activeSelf || offlineGamePlayParent.activeSelf)
        {
            BackToTheMainMenu();
        }
        // Opening loginPanel here runs OpenPanel's local logout steps, so the user must sign in
        // again.
        OpenPanel(loginPanel);
    }

    /// <summary>
    /// Self-repeating OK handler used while the app first tries to connect. Each tap closes the
    /// dialog and checks again; while still offline it reopens the dialog with Retry text and binds
    /// itself to the button again.
    /// </summary>
    public void RetryForConnectionForFirstTimeListenerForMessageDialogueOkButton()
    {
        Debug.Log("RetryForConnectionForFirstTimeListenerForMessageDialogueOkButton");
        CloseCurrentActivePanel();
        // On failure, CheckIsUserConnectedToInternetAndServer has already opened the dialog with
        // its own message. The OpenPanel below then does nothing because the panel is active, and
        // the text is overwritten with the fuller message.
        if (!CheckIsUserConnectedToInternetAndServer())
        {
            OpenPanel(messageDialoguePanel);
            MessageDialogue("You are not connected to internet. Please check your internet connection and try again...");
            // The listener is added after the dialog is open. OpenPanel did not reset the button
            // this time, so the call before this one may still be bound; the retry handler is
            // added to whatever listeners the button already has.
            Button button = messageDialoguePanel.transform.Find("Panel_PanelImage/Button_Ok").GetComponent<Button>();
            button.onClick.AddListener(RetryForConnectionForFirstTimeListenerForMessageDialogueOkButton);
            button.transform.Find("Text").GetComponent<Text>().text = "Retry";
        }
    }

    /// <summary>
    /// Copies the local user's data from MultiPlayerManager.myData into the main-menu header, the
    /// gameplay diamond counter and the settings player id. Call it again after any coin, diamond
    /// or level change to keep those places in sync.
    /// </summary>
    public void SetUserProfileData()
    {
        Debug.Log("Into SetUserProfileData");
        RawImage userProfileDpImage = userUpperProfileInfoPanel.transform.Find("Image_ProfileBack/RawImage_ProfilePic").GetComponent<RawImage>();
        UserManager.instance.SetFacebookUserDp(MultiPlayerManager.myData.userID, userProfileDpImage, MultiPlayerManager.myData.profileDpIndex);
        userUpperProfileInfoPanel.transform.Find("Text_UserName").GetComponent<Text>().text = MultiPlayerManager.myData.userName;
        userUpperProfileInfoPanel.transform.Find("Text_UserLevel").GetComponent<Text>().text = "Level : " + MultiPlayerManager.myData.userLevel;
        // Coins go through PutCommaIntoString, so userCoin must hold only digits; diamonds are
        // shown as stored.
        userUpperProfileInfoPanel.transform.Find("Image_CoinBackPanel/Text_UserCoin").GetComponent<Text>().text = PutCommaIntoString(MultiPlayerManager.myData.userCoin);

        userUpperProfileInfoPanel.transform.Find("Image_DiamondBackPanel/Text_UserDiamonds").GetComponent<Text>().text = MultiPlayerManager.myData.userDiamonds;

        // The gameplay diamond counter is updated here as well, so it matches the header even
        // while gameplay is hidden.
        gamePlayParent.transform.Find("Canvas_GamePlay/Panel_UpperPanel/Image_DiamondBackPanel/Text_UserDiamonds").GetComponent<Text>().text = MultiPlayerManager.myData.userDiamonds;

        settingPanel.transform.Find("Panel_Setting/Text_DisplayPlayerId").GetComponent<Text>().text = "Player Id : " + MultiPlayerManager.myData.displayUserId;
    }

    /// <summary>
    /// Fills and opens the profile panel. The value -1 shows the local user from myData with the
    /// block, buddy and accept/reject controls hidden. Any other value is treated as a seat id
    /// during a game: it is mapped to an index in roomPlayers, and that player's picture is copied
    /// from their PlayerManager on the board.
    /// </summary>
    public void ShowPlayerProfileDataOnPanel(int playerId)
    {
        Debug.Log("Into ShowPlayerProfileDataPanel = " + playerId);
        // -1 stands for the local user; its picture is copied from the header image set by
        // SetUserProfileData.
        if (playerId == -1)
        {
            playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Image_ProfileBack/RawImage_Profile").GetComponent<RawImage>().texture = userUpperProfileInfoPanel.transform.Find("Image_ProfileBack/RawImage_ProfilePic").GetComponent<RawImage>().texture;
            playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Text_UserName").GetComponent<Text>().text = MultiPlayerManager.myData.userName;
            playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Image_UserLevelBackImage/Text_Level").GetComponent<Text>().text = MultiPlayerManager.myData.userLevel;
            playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Image_TotalCoinsBackImage/Text_TotalCoins").GetComponent<Text>().text = PutCommaIntoString(MultiPlayerManager.myData.userCoin);
            playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Image_TotalWinsBackImage/Text_TotalWins").GetComponent<Text>().text = MultiPlayerManager.myData.winGames + "/" + MultiPlayerManager.myData.totalGamePlay;
            playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Image_Total2PlayerWinsBackImage/Text_Total2PlayerWins").GetComponent<Text>().text = MultiPlayerManager.myData.twoPlayerWins;
            playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Image_Total4PlayerWinsBackImage/Text_Total4PlayerWins").GetComponent<Text>().text = MultiPlayerManager.myData.fourPlayerWins;
            playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Text_AppVersion").GetComponent<Text>().text = "App Version : " + Application.version;
            playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Toggle_BlockUnBlock").gameObject.SetActive(false);
            addAsGameBuddyToggleButton.gameObject.SetActive(false);
            acceptRejectButtonsPanelRefOfTheProfilePanel.SetActive(false);
            OpenPanel(playerProfileInfoPanel);
        }
        else
        {
            if (GamePlayManager.instance.mappingArray!=null)
            {
                // The index at which mappingArray holds playerId becomes the roomPlayers index.
                // For example, mappingArray {2,3,0,1} and playerId 0 give 2; a playerId that is
                // not in the array gives -1.
                int senderPeerId = Array.IndexOf(GamePlayManager.instance.mappingArray, playerId);
                // GetPlayerData returns null both for an index past the list and for -1, so the
                // null check below also covers an unmapped seat.
                RoomPlayers playerData = GetPlayerData(senderPeerId);

                // With no data the panel is not opened at all; only a Crashlytics record is
                // written.
                if (playerData != null)
                {
                    playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Image_ProfileBack/RawImage_Profile").GetComponent<RawImage>().texture = GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().myProfileParent.transform.Find("Image_ProfileBack/RawImage_ProfilePic").GetComponent<RawImage>().texture;
                    playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Text_UserName").GetComponent<Text>().text = playerData.userName;
                    playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Image_UserLevelBackImage/Text_Level").GetComponent<Text>().text = playerData.userLevel;
                    playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Image_TotalCoinsBackImage/Text_TotalCoins").GetComponent<Text>().text = PutCommaIntoString(playerData.userCoin);
                    playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Image_TotalWinsBackImage/Text_TotalWins").GetComponent<Text>().text = playerData.winGames + "/" + playerData.totalGamePlay;
                    playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Image_Total2PlayerWinsBackImage/Text_Total2PlayerWins").GetComponent<Text>().text = playerData.twoPlayerWins;
                    playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Image_Total4PlayerWinsBackImage/Text_Total4PlayerWins").GetComponent<Text>().text = playerData.fourPlayerWins;
                    playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Text_AppVersion").GetComponent<Text>().text = "App Version : " + playerData.appVersion;
                    PerformBlockUnblockButtonThings(playerId);
                    PerformGameBuddyToggleButtonThings(senderPeerId, playerId, playerData);
                    OpenPanel(playerProfileInfoPanel);
                }
                else
                {
                    PrintCustomExceptionMessageForInformation("UIManager", "ShowPlayerProfile", "1110", "PlayerData Is Null Means RoomPlayerData List Is Out Of Range From The Passing PeerId,  RoomPlayerData Count =" + MultiPlayerManager.instance.roomPlayers.Count + " & PlayerId Whos Panel Is Open Is =" + playerId + " & Passing PeerId Is = " + senderPeerId + " & isOnlineGamePlayOnGoing = " + MultiPlayerManager.isOnlineGamePlayOnGoing);
                }
            }
            else
            {
                PrintCustomExceptionMessageForInformation("UIManager", "ShowPlayerProfile", "791", "Mapping Array Null");
            }
        }
    }

    /// <summary>
    /// Returns roomPlayers[peerId], or null after recording a Crashlytics entry when the index is
    /// outside the list.
    /// </summary>
    public RoomPlayers GetPlayerData(int peerId)
    {        
        // Only the upper bound is checked here. A negative index such as -1 passes this test, and
        // the list indexer then throws, which the catch below turns into null.
        if (peerId < MultiPlayerManager.instance.roomPlayers.Count)
        {
            try
            {
                return MultiPlayerManager.instance.roomPlayers[peerId];
            }
            catch (Exception)
            {
                PrintCustomExceptionMessageForInformation("UIManager", "GetPlayerData", "1128", "roomPlayer List is out of range then passed peerId, roomPlayers.Count = " + MultiPlayerManager.instance.roomPlayers.Count + " & Passed PeerId = " + peerId + " & isOnlineGamePlayOnGoing = " + MultiPlayerManager.isOnlineGamePlayOnGoing + " & isPlayerWatchingGame = " + MultiPlayerManager.isPlayerWinTheGameAndWatchingGamePlay);
            }
        }
        else
        {
            PrintCustomExceptionMessageForInformation("UIManager", "GetPlayerData", "1135", "roomPlayer List is out of range then passed peerId, roomPlayers.Count = " + MultiPlayerManager.instance.roomPlayers.Count + " & Passed PeerId = " + peerId + " & isOnlineGamePlayOnGoing = " + MultiPlayerManager.isOnlineGamePlayOnGoing + " & isPlayerWatchingGame = " + MultiPlayerManager.isPlayerWinTheGameAndWatchingGamePlay);
        }
        return null;
    }

    /// <summary>
    /// Shows or hides the block toggle for a seated player and binds it to that player's
    /// PlayerManager.isUserBlock. Seat id 0 never gets the toggle.
    /// </summary>
    public void PerformBlockUnblockButtonThings(int playerId)
    {
        Debug.Log("Into PerformBlockUnblockButtonThings");
        if (playerId == 0)
        {
            playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Toggle_BlockUnBlock").gameObject.SetActive(false);
        }
        else
        {
            playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Toggle_BlockUnBlock").gameObject.SetActive(true);
            Toggle blockUnblokToggle = playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Toggle_BlockUnBlock").GetComponent<Toggle>();
            bool isUserAlreadyBlock = GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().isUserBlock;
            // Listeners are removed before isOn is set, because in Unity UI setting isOn fires
            // onValueChanged. That would call BlockUnblockPerticularUser with the value just read.
            blockUnblokToggle.onValueChanged.RemoveAllListeners();
            blockUnblokToggle.isOn = isUserAlreadyBlock;
            if (isUserAlreadyBlock)
            {
                blockUnblokToggle.transform.Find("Text_BlockUnblock").GetComponent<Text>().text = "Unblock";
            }
            else
            {
                blockUnblokToggle.transform.Find("Text_BlockUnblock").GetComponent<Text>().text = "Block";
            }
            // The lambda captures playerId, so each opening binds the toggle to the player whose
            // profile is now showing.
            blockUnblokToggle.onValueChanged.AddListener((bool isOn) =>
            {
                BlockUnblockPerticularUser(playerId, isOn);
            });
        }
    }

    /// <summary>
    /// Stores the block state on the player's PlayerManager and relabels the toggle. The label
    /// shows the next action: "Unblock" while the player is blocked, "Block" otherwise.
    /// </summary>
    public void BlockUnblockPerticularUser(int playerId, bool isBlockOrUnblock)
    {
        Debug.Log("Into BlockUnblockPerticularUser = playerId = " + playerId + " & isBlockOrUnblock = " + isBlockOrUnblock);
        GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().isUserBlock = isBlockOrUnblock;

        Toggle blockUnblokToggle = playerProfileInfoPanel.transform.Find("Panel_ProfileInfo/Toggle_BlockUnBlock").GetComponent<Toggle>();

        if (isBlockOrUnblock)
        {
            blockUnblokToggle.transform.Find("Text_BlockUnblock").GetComponent<Text>().text = "Unblock";
        }
        else
        {
            blockUnblokToggle.transform.Find("Text_BlockUnblock").GetComponent<Text>().text = "Block";
        }
    }

    /// <summary>
    /// Hides both buddy controls for seat 0, for players who have left or won, and for users
    /// already in the Facebook friend or game buddy list. Otherwise
    /// TakeDecisionForGameBuddyButtonInProfileInfoPanel chooses which control to show.
    /// </summary>
    public void PerformGameBuddyToggleButtonThings(int peerId, int playerId, RoomPlayers playerData)
    {
        Debug.Log("Into PerformGameBuddyToggleButtonThings");
        PlayerManager playerManager = GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>();
        // The checks run left to right and stop at the first true one, so the two list lookups run
        // only for active, non-zero seats.
        if (playerId == 0 || playerManager.playerStatus == GamePlayManager.PlayerStatus.LEFT ||
            playerManager.playerStatus == GamePlayManager.PlayerStatus.WIN ||
            CheckIsPlayerIsAlreadyFacebookFriendOrNot(playerData.userID) ||
            CheckIsPlayerIsAlreadyGameBuddyOrNot(playerData.userID))
        {
            addAsGameBuddyToggleButton.gameObject.SetActive(false);
            acceptRejectButtonsPanelRefOfTheProfilePanel.SetActive(false);
        }
        else
        {
            TakeDecisionForGameBuddyButtonInProfileInfoPanel(playerData, peerId,playerId, playerData.userID);
        }
    }

    /// <summary>
    /// Picks one of three states from the player's PlayerManager flags. An incoming request shows
    /// Accept and Reject; a request already sent shows a disabled "Already Sent" toggle; otherwise
    /// an "Add Buddy" toggle sends a request when changed. Incoming takes priority if both flags
    /// are set.
    /// </summary>
    public void TakeDecisionForGameBuddyButtonInProfileInfoPanel(RoomPlayers playerData,int senderPeerId,int playerId, string userId)
    {
        Debug.Log("Into TakeDecisionForGameBuddyButtonInProfileInfoPanel, playerId = "+playerId + " & userId = "+userId);
        bool isAlreadyGameBuddyRequestSendAndPending = GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().isAlreadyGameBuddyRequestSendAndPending;
        bool isAlreadyGameBuddyRequestComedAndPendingForAction = GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().isAlreadyGameBuddyRequestComedAndPendingForAction;
        // Listeners are cleared before isOn is set so that reflecting the pending state does not
        // fire AddGameBuddy.
        addAsGameBuddyToggleButton.onValueChanged.RemoveAllListeners();
        addAsGameBuddyToggleButton.isOn = isAlreadyGameBuddyRequestSendAndPending;
        // Accept and Reject both clear the pending-incoming flag and hide the pair; only Accept
        // contacts the server.
        if (isAlreadyGameBuddyRequestComedAndPendingForAction)
        {
            Debug.Log("HERE WE HAVE TO PUT ACCEPT AND REJECT BUTTON FOR THE USER");
            Button acceptButton = acceptRejectButtonsPanelRefOfTheProfilePanel.transform.Find("Button_Accept").GetComponent<Button>();
            Button rejectButton = acceptRejectButtonsPanelRefOfTheProfilePanel.transform.Find("Button_Reject").GetComponent<Button>();
            acceptButton.onClick.RemoveAllListeners();
            rejectButton.onClick.RemoveAllListeners();
            // The lambdas capture userId, the player's name and senderPeerId as they are now, so a
            // later seat change does not retarget an earlier binding.
            acceptButton.onClick.AddListener(() =>
            {
                MultiPlayerManager.instance.SendAcceptGameBuddyRequestToTheServer(userId, playerData.userName, senderPeerId);
                GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().isAlreadyGameBuddyRequestComedAndPendingForAction = false;
                acceptRejectButtonsPanelRefOfTheProfilePanel.SetActive(false);
            });
            rejectButton.onClick.AddListener(() =>
            {
                GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().isAlreadyGameBuddyRequestComedAndPendingForAction = false;
                acceptRejectButtonsPanelRefOfTheProfilePanel.SetActive(false);
            });

            acceptRejectButtonsPanelRefOfTheProfilePanel.SetActive(true);
            addAsGameBuddyToggleButton.gameObject.SetActive(false);
        }
        else if (isAlreadyGameBuddyRequestSendAndPending)
        {
            // A request already sent is shown checked and non-interactable, so it cannot be sent
            // twice.
            Debug.Log("Already Game Buddy Request Send And Pending ");
            addAsGameBuddyToggleButton.transform.Find("Text_GameBuddyButtonText").GetComponent<Text>().text = "Already Sent";
            addAsGameBuddyToggleButton.interactable = false;
            addAsGameBuddyToggleButton.gameObject.SetActive(true);
            acceptRejectButtonsPanelRefOfTheProfilePanel.SetActive(false);
        }
        else
        {
            Debug.Log("Game Buddy Request Not Sent And Also Not Comed So Here So The Add Game Buddy Button");
            addAsGameBuddyToggleButton.transform.Find("Text_GameBuddyButtonText").GetComponent<Text>().text = "Add Buddy";
            addAsGameBuddyToggleButton.interactable = true;
            // Any change in value calls AddGameBuddy, unchecking as well as checking.
            addAsGameBuddyToggleButton.onValueChanged.AddListener((bool isOn) =>
            {
                UserManager.instance.AddGameBuddy(playerId, playerData.userID);
            });
            addAsGameBuddyToggleButton.gameObject.SetActive(true);
            acceptRejectButtonsPanelRefOfTheProfilePanel.SetActive(false);
        }
    }

    /// <summary>
    /// True when a Facebook friend's fbId equals userId.
    /// </summary>
    public bool CheckIsPlayerIsAlreadyFacebookFriendOrNot(string userId)
    {
        Debug.Log("Into CheckIsPlayerIsAlreadyFacebookFriendOrNot, userId = "+userId);
        // SingleOrDefault throws InvalidOperationException if two friends share the same fbId, so
        // entries in myFbFriends must have unique ids.
        FBFriend fbFriend = UserManager.instance.myFriends.myFbFriends.Where(friend => friend.fbId == userId).SingleOrDefault();
        if (fbFriend!=null)
        {
            Debug.Log("===> RETURN TRUE, ALREADY IS IN FACEBOOK FRIEND LIST SO");
            return true;
        }
        else
        {
            Debug.Log("===> RETURN FALSE, USER IS NOT IN FACEBOOK FRIEND LIST");
            return false;
        }
    }

    /// <summary>
    /// True when a game buddy's gameBuddyId equals userId. As with the Facebook check,
    /// SingleOrDefault requires the ids in the list to be unique.
    /// </summary>
    public bool CheckIsPlayerIsAlreadyGameBuddyOrNot(string userId)
    {
        Debug.Log("Into CheckIsPlayerIsAlreadyGameBuddyOrNot, UserId = "+userId);
        GameBuddyFriend gameBuddyFriend = UserManager.instance.myGameBuddyFriends.myGameBuddyFriendsList.Where(buddy => buddy.gameBuddyId == userId).SingleOrDefault();
        if (gameBuddyFriend!=null)
        {
            Debug.Log("===> RETURN TRUE, ALREADY IS IN GAME BUDDY FRIEND LIST SO");
            return true;
        }
        else
        {
            Debug.Log("===> RETURN FALSE, USER IS NOT IN GAME BUDDY FRIEND LIST");
            return false;
        }
    }

    /// <summary>
    /// True when the user has at least one Facebook friend or at least one game buddy. Both lists
    /// empty returns false.
    /// </summary>
    public bool CheckIsPlayerHaveAnyFacebookOrGameBuddyFriendOrNot()
    {
        Debug.Log("Into CheckIsPlayerHaveAnyFacebookOrGameBuddyFriendOrNot");
        int countNumberOfFriendsType = 0;
        if (UserManager.instance.myFriends.myFbFriends.Count > 0)
        {
            countNumberOfFriendsType++;
        }
        if (UserManager.instance.myGameBuddyFriends.myGameBuddyFriendsList.Count > 0)
        {
            countNumberOfFriendsType++;
        }
        if (countNumberOfFriendsType > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes one winner's name, comma-formatted coins and picture into the given winner-panel
    /// section, then stops the turn and auto-move indicator animations, because the match has
    /// ended.
    /// </summary>
    public void SetUserProfileDataToWinnerPanel(GameObject winInfoSetParent, string playerName, string winningCoin, string userId,int playerDpIndex)
    {
        Debug.Log("Into SetUserProfileDataToWinnerPanel");
        Debug.Log("WININFOSETPARENT = "+ winInfoSetParent.name);
        winInfoSetParent.transform.Find("Text_PlayerName").GetComponent<Text>().text = playerName;
        winInfoSetParent.transform.Find("Text_CoinAmount").GetComponent<Text>().text = PutCommaIntoString(winningCoin);
        RawImage profileDpImage = winInfoSetParent.transform.Find("Image_ProfileBackImage/RawImage_ProfilePic").GetComponent<RawImage>();
        UserManager.instance.SetFacebookUserDp(userId, profileDpImage, playerDpIndex);
        
        // Both indicators are stopped here, so every winner-panel fill ends their animations
        // whoever the winner is.
        GamePlayManager.instance.DoTurnIndicatorAnimation(false);
        GamePlayManager.instance.DoAutoMoveButtonIndicatorAnimation(false);
    }

    /// <summary>
    /// true starts an endless counter-clockwise rotation of the given chip, one turn every 5
    /// seconds. false cancels the tweens on three fixed backdrop images in the winner and game-over
    /// panels and ignores the argument, so null is accepted.
    /// </summary>
    public void DoWinnerPlayerBackChipAnimation(bool flag, GameObject backGroundRotationChip)
    {
        if (flag)
        {
            LeanTween.rotate(backGroundRotationChip.GetComponent<RectTransform>(), -360, 5f).setLoopCount(-1);
        }
        else
        {
            // These paths name the only backdrops this method stops. A backdrop started elsewhere
            // under a different path would keep spinning.
            GameObject singlePlayerWinInfo = winnerPanelParent.transform.Find("Panel_WinnerPanel/Panel_SingleInfoPlayerWinPanel/Image_BackRotationImage").gameObject;
            GameObject secondPlayerWinInfo = winnerPanelParent.transform.Find("Panel_WinnerPanel/Panel_TwoPlayerInfoWinPanel/Panel_SecondPlayerWinInfo/Image_BackRotationImage").gameObject;
            GameObject gameOverFirstPlayerWinInfo = gameOverPanelParent.transform.Find("Panel_GameOverPanel/Panel_FirstPlayerWinInfo/Image_BackRotationImage").gameObject;
            LeanTween.cancel(singlePlayerWinInfo.GetComponent<RectTransform>());
            LeanTween.cancel(secondPlayerWinInfo.GetComponent<RectTransform>());
            LeanTween.cancel(gameOverFirstPlayerWinInfo.GetComponent<RectTransform>());
        }
    }

    /// <summary>
    /// Fills the child of Panel_GameOverPanel at childIndex with one player's name, coins and
    /// picture, and activates that child. childIndex must be a valid child index, or GetChild
    /// throws.
    /// </summary>
    public void SetUserProfileDataToGameOverPanel(int childIndex, string userName, string winningCoin, string userId,int userDpIndex)
    {
        Debug.Log("Into SetUserProfileDataToGameOverPanel");
        GameObject losePlayerInfoPanel = gameOverPanelParent.transform.Find("Panel_GameOverPanel").GetChild(childIndex).gameObject;
        losePlayerInfoPanel.transform.Find("Text_PlayerName").GetComponent<Text>().text = userName;
        losePlayerInfoPanel.transform.Find("Image_Coin").gameObject.SetActive(true);
        losePlayerInfoPanel.transform.Find("Text_CoinAmount").gameObject.SetActive(true);
        losePlayerInfoPanel.transform.Find("Text_CoinAmount").GetComponent<Text>().text = PutCommaIntoString(winningCoin);
        losePlayerInfoPanel.SetActive(true);

        // Sets the default picture first, so a slot reused from an earlier game shows the default
        // texture unless SetFacebookUserDp replaces it.
        losePlayerInfoPanel.transform.Find("Image_ProfileBackImage/RawImage_ProfilePic").GetComponent<RawImage>().texture = defaultDpForUser;
        RawImage profileDpImage = losePlayerInfoPanel.transform.Find("Image_ProfileBackImage/RawImage_ProfilePic").GetComponent<RawImage>();
        UserManager.instance.SetFacebookUserDp(userId, profileDpImage, userDpIndex);
        
    }

    /// <summary>
    /// Switches the shop between its coin and diamond lists: it swaps the tab background sprite,
    /// the visible scroll view and the unselected overlays. Index 0 selects coins; every other
    /// value selects diamonds.
    /// </summary>
    public void DoToggleListInGetMoreCoinsOrDiamondsPanel(int toggleIndex)
    {
        Debug.Log("Into DoToggleListInGetMoreCoinsOrDiamondsPanel = " + toggleIndex);
        if (toggleIndex == 0) //for Coin List
        {
            Debug.Log("Coins List");

            getMoreCoinsOrDiamondsPanel.transform.Find("Panel_GetMoreCoinsOrDiamondsPanel/Panel_ToggleScrollViews").GetComponent<Image>().sprite = getMoreCoinsToggleBackSprite;

            getMoreCoinsListScrollView.SetActive(true);
            getMoreDiamondsListScrollView.SetActive(false);

            getMoreCoinsButtonInScrollView.transform.Find("Image_UnselectedBackImage").gameObject.SetActive(false);
            getMoreDiamondsButtonInScrollView.transform.Find("Image_UnselectedBackImage").gameObject.SetActive(true);
        }
        else //for Diamonds List
        {
            Debug.Log("Diamonds List");
            getMoreCoinsOrDiamondsPanel.transform.Find("Panel_GetMoreCoinsOrDiamondsPanel/Panel_ToggleScrollViews").GetComponent<Image>().sprite = getMoreDiamondsToggleBackSprite;

            getMoreDiamondsListScrollView.SetActive(true);
            getMoreCoinsListScrollView.SetActive(false);

            getMoreDiamondsButtonInScrollView.transform.Find("Image_UnselectedBackImage").gameObject.SetActive(false);
            getMoreCoinsButtonInScrollView.transform.Find("Image_UnselectedBackImage").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Creates one coin product row from the getMoreCoinsContentPanelRef template and adds it to
    /// the coin list. Its price button starts an in-app purchase of productId.
    /// </summary>
    public void DrawUIOfGetMoreCoinsInPanel(string coinValue,string priceValue, string productId)
    {   
        Debug.Log("Into DrawUIOfGetMoreCoinsInPanel ");
        GameObject contentInstance = Instantiate(getMoreCoinsContentPanelRef);
        // The name joins value and price with an underscore, for example "500" and "1.99" give
        // "500_1.99".
        contentInstance.name = coinValue + "_" + priceValue;
        // worldPositionStays false keeps the template's local layout values under the list parent
        // instead of keeping its world position.
        contentInstance.transform.SetParent(getMoreCoinsContentPanelListParentRef.transform, false);

        contentInstance.transform.Find("Text_NoOfCoins").GetComponent<Text>().text = coinValue + " Coins";
        contentInstance.transform.Find("Button_NoOfRupees/Text_Rupees").GetComponent<Text>().text = priceValue;
        // The lambda captures this productId, so each row buys its own product however many rows
        // exist.
        contentInstance.transform.Find("Button_NoOfRupees").GetComponent<Button>().onClick.AddListener(() =>
        {
            InAppManager.instance.BuyProductID(productId);
        });
        contentInstance.SetActive(true);

    }

    /// <summary>
    /// Diamond counterpart of DrawUIOfGetMoreCoinsInPanel, using the diamond template and list
    /// parent and the " Diamonds" label.
    /// </summary>
    public void DrawUIOfGetMoreDiamondsInPanel(string diamondValue,string priceValue,string productId)
    {   
        Debug.Log("Into DrawUIOfGetMoreDiamondsInPanel ");
        GameObject contentInstance = Instantiate(getMoreDiamondsContentPanelRef);
        contentInstance.name = diamondValue + "_" + priceValue;
        contentInstance.transform.SetParent(getMoreDiamondsContentPanelListParentRef.transform, false);

        contentInstance.transform.Find("Text_NoOfDiamonds").GetComponent<Text>().text = diamondValue +" Diamonds";
        contentInstance.transform.Find("Button_NoOfRupees/Text_Rupees").GetComponent<Text>().text = priceValue;
        contentInstance.transform.Find("Button_NoOfRupees").GetComponent<Button>().onClick.AddListener(() =>
        {
            InAppManager.instance.BuyProductID(productId);
        });
        contentInstance.SetActive(true);
    }

    /// <summary>
    /// Destroys product rows in both shop lists from the last child down to index 1, so the child
    /// at index 0 stays.
    /// </summary>
    public void ClearUIOfGetMoreCoinsOrDiamondsListFromPanel()
    {
        // Destroy is deferred to the end of the frame, so childCount does not drop during the
        // loop, and walking backwards visits each index once.
        for (int i = getMoreCoinsContentPanelListParentRef.transform.childCount - 1; i > 0; i--)
        {
            Destroy(getMoreCoinsContentPanelListParentRef.transform.GetChild(i).gameObject);
        }
        for (int i = getMoreDiamondsContentPanelListParentRef.transform.childCount - 1; i > 0; i--)
        {
            Destroy(getMoreDiamondsContentPanelListParentRef.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Sets up the reward panel for a coin-only, diamond-only or combined reward. Only the collect
    /// button for that case is shown and made clickable again.
    /// </summary>
    public void SetRewardsCollectionOnPanel(string rewardsCoins, string rewardsDiamond, bool isCoinAndDiamondBothRewarded, bool isCoinRewarded, string message)
    {
        Debug.Log("SetRewardsCollectionOnPanel");
        rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Text_CongratulationMessage").GetComponent<Text>().text = message;
        // Re-enables all three collect buttons, because CollectCoinRewards and the other collect
        // methods disable theirs when tapped.
        rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Button_CollectCoinRewards").GetComponent<Button>().interactable = true;
        rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Button_CollectDiamondRewards").GetComponent<Button>().interactable = true;
        rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Button_CollectBothRewards").GetComponent<Button>().interactable = true;

        // Both layouts are hidden first and then exactly one is shown below, so a layout from an
        // earlier reward never remains.
        rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinOrDiamondSingleReward").gameObject.SetActive(false);
        rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinAndDiamondBothReward").gameObject.SetActive(false);

        // isCoinAndDiamondBothRewarded decides first; isCoinRewarded is read only for a single
        // reward, and false there means a diamond reward.
        if (!isCoinAndDiamondBothRewarded)
        {
            if (isCoinRewarded)
            {
                rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinOrDiamondSingleReward/Image_CoinOrDiamondAmountBack/Image_Coin").gameObject.SetActive(true);
                rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinOrDiamondSingleReward/Image_CoinOrDiamondAmountBack/Image_Diamond").gameObject.SetActive(false);
                rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Button_CollectCoinRewards").gameObject.SetActive(true);
                rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Button_CollectDiamondRewards").gameObject.SetActive(false);
                rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Button_CollectBothRewards").gameObject.SetActive(false);
                // Only this single-coin amount passes through PutCommaIntoString, so rewardsCoins
                // must hold only digits in this case.
                rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinOrDiamondSingleReward/Text_CoinOrDiamondAmount").GetComponent<Text>().text = PutCommaIntoString(rewardsCoins);
            }
            else
            {
                rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinOrDiamondSingleReward/Image_CoinOrDiamondAmountBack/Image_Coin").gameObject.SetActive(false);
                rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinOrDiamondSingleReward/Image_CoinOrDiamondAmountBack/Image_Diamond").gameObject.SetActive(true);
                rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Button_CollectCoinRewards").gameObject.SetActive(false);
                rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Button_CollectDiamondRewards").gameObject.SetActive(true);
                rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Button_CollectBothRewards").gameObject.SetActive(false);
                rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinOrDiamondSingleReward/Text_CoinOrDiamondAmount").GetComponent<Text>().text = rewardsDiamond;
            }
            rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinOrDiamondSingleReward").gameObject.SetActive(true);
            rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinAndDiamondBothReward").gameObject.SetActive(false);
        }
        else
        {
            // In the combined layout both amounts are shown as given, without comma grouping.
            rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinAndDiamondBothReward/Image_CoinAmountBack/Text_CoinAmount").GetComponent<Text>().text = rewardsCoins;
            rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinAndDiamondBothReward/Image_DiamondAmountBack/Text_DiamondAmount").GetComponent<Text>().text = rewardsDiamond;
            rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Button_CollectCoinRewards").gameObject.SetActive(false);
            rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Button_CollectDiamondRewards").gameObject.SetActive(false);
            rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Button_CollectBothRewards").gameObject.SetActive(true);
            rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinAndDiamondBothReward").gameObject.SetActive(true);
            rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinOrDiamondSingleReward").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Disables its button at once, so a second tap cannot start another animation. It then flies
    /// 15 coin objects from the reward icon to the header coin icon.
    /// </summary>
    public void CollectCoinRewards()
    {
        rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Button_CollectCoinRewards").GetComponent<Button>().interactable = false;
        int objectRequiredCount = 15;
        Vector3 startPosition = rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinOrDiamondSingleReward/Image_CoinOrDiamondAmountBack/Image_Coin").GetComponent<Transform>().position;
        Vector3 endPosition = PositionAnimation.instance.upperProfilePanelCoinObjectRef.GetComponent<Transform>().position;
        // The coroutine runs on UIManager, so it stops if this object is deactivated or destroyed,
        // not with PositionAnimation.
        StartCoroutine(PositionAnimation.instance.GetCoinsRewardAnimation(true, objectRequiredCount, startPosition, endPosition));
    }

    /// <summary>
    /// Diamond version of CollectCoinRewards: 15 diamond objects fly from the single-reward diamond
    /// icon to the header diamond icon.
    /// </summary>
    public void CollectDiamondRewards()
    {
        rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Button_CollectDiamondRewards").GetComponent<Button>().interactable = false;
        int objectRequiredCount = 15;
        Vector3 startPosition = rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinOrDiamondSingleReward/Image_CoinOrDiamondAmountBack/Image_Diamond").GetComponent<Transform>().position;
        Vector3 endPosition = PositionAnimation.instance.upperProfilePanelDiamondObjectRef.GetComponent<Transform>().position;
        StartCoroutine(PositionAnimation.instance.GetDiamondsRewardAnimation(false, objectRequiredCount, startPosition, endPosition));
    }

    /// <summary>
    /// Starts the coin and diamond fly animations together, 15 objects each, from the combined
    /// layout's icons. Its button is disabled first so the reward cannot be collected twice.
    /// </summary>
    public void CollectCoinAndDiamondBothReward()
    {
        Debug.Log("Into CollectCoinAndDiamondBothReward");
        rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Button_CollectBothRewards").GetComponent<Button>().interactable = false;

        int coinObjectRequiredCount = 15;
        Vector3 coinCollectStartPosition = rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinAndDiamondBothReward/Image_CoinAmountBack/Image_Coin").GetComponent<Transform>().position;
        Vector3 coinCollectEndPosition = PositionAnimation.instance.upperProfilePanelCoinObjectRef.GetComponent<Transform>().position;
        StartCoroutine(PositionAnimation.instance.GetCoinsRewardAnimation(true, coinObjectRequiredCount, coinCollectStartPosition, coinCollectEndPosition));
        

        int diamondObjectRequiredCount = 15;
        Vector3 diamondCollectStartPosition = rewardsCollectionPanelParent.transform.Find("Panel_RewardCollection/Panel_CoinAndDiamondBothReward/Image_DiamondAmountBack/Image_Diamond").GetComponent<Transform>().position;
        Vector3 diamondCollectEndPosition = PositionAnimation.instance.upperProfilePanelDiamondObjectRef.GetComponent<Transform>().position;
        StartCoroutine(PositionAnimation.instance.GetDiamondsRewardAnimation(false, diamondObjectRequiredCount, diamondCollectStartPosition, diamondCollectEndPosition));
    }

    /// <summary>
    /// Adds thousands separators to a whole number given as text, for example "1234567" becomes
    /// "1,234,567" where the current culture groups with commas.
    /// </summary>
    public string PutCommaIntoString(string stringToPutComma)
    {
        Debug.Log("Into PutCommaIntoString = " + stringToPutComma);
        // long.Parse throws on an empty string, text that is not a number, or a value beyond the
        // long range, so callers must pass a plain integer string.
        long value = long.Parse(stringToPutComma);
        // N0 formats with no decimals, using the group separator of the current culture.
        return string.Format("{0:N0}", value);
    }

    /// <summary>
    /// Plays or stops the named clip on the invite button's Animation component. The clip name must
    /// match a clip on that component.
    /// </summary>
    public void DoInviteFriendButtonImageAnimationInInviteFriendPanel(bool flag)
    {
        Debug.Log("Into DoInviteFriendButtonImageAnimationInInviteFriendPanel");
        Animation animation = inviteFriendButtonAnimationImageRef.GetComponent<Animation>();
        if (flag)
        {
            animation.Play("InviteFriendsButtonImageAnimation");
        }
        else
        {
            animation.Stop("InviteFriendsButtonImageAnimation");
        }
    }

    /// <summary>
    /// Maps a mode index to its display name: 0 "Classic", 1 "Quick", 2 "Master". Any other index
    /// falls back to "Classic".
    /// </summary>
    public string GetOnlineGamePlayName(int gamePlayModeIndex)
    {
        string gamePlayModeName = "Classic";
        switch (gamePlayModeIndex)
        {
            case 0:
                gamePlayModeName = "Classic";
                break;
            case 1:
                gamePlayModeName = "Quick";
                break;
            case 2:
                gamePlayModeName = "Master";
                break;
        }
        return gamePlayModeName;
    }

    /// <summary>
    /// Guest sign-in. It needs a connection and an accepted privacy policy, shows "Signing...", and
    /// either reloads an existing guest account from its saved token or creates a new guest. The
    /// login type is stored as GUEST before the server answers.
    /// </summary>
    public void GuestLogin()
    {
        Debug.Log("GuestLogin");
        // Clears the invite-friends list before the connection check, so it is cleared even when
        // sign-in does not go ahead.
        UserManager.instance.ClearInviteFriendsPanelContent();
        if (CheckIsUserConnectedToInternetAndServer())
        {
            if (privacyPolicyAgreementToggleButton.isOn)
            {
                OpenPanel(progressPanel);
                DoLoadingProgressAnimation("Signing...", true);
                // A saved guest token means a returning guest, so the first-login edit profile
                // panel is turned off. A new guest gets the edit profile panel after sign-in.
                if (PlayerPrefs.HasKey(MultiPlayerManager.PREFS_AUTH_GUESTTOKEN))
                {
                    MultiPlayerManager.instance.RequestUserData(PlayerPrefs.GetString(MultiPlayerManager.PREFS_AUTH_GUESTTOKEN));
                    MainMenuCanvas.isShowEditProfilePanelAtFirstTimeGuestUserLogin = false;
                }
                else
                {
                    MultiPlayerManager.instance.RequestAddGuestUser();
                    MainMenuCanvas.isShowEditProfilePanelAtFirstTimeGuestUserLogin = true;
                }
                // Written right after the request is sent, so the stored type is already GUEST
                // while the server reply is still pending.
                PlayerPrefs.SetInt(MultiPlayerManager.PREFS_LOGINWITH, MultiPlayerManager.GUEST_LOGIN);
            }
            else
            {
                OpenPanel(messageDialoguePanel);
                MessageDialogue("Please read and agree privacy policy.");
            }
        }
    }

    /// <summary>
    /// Facebook sign-in with the same connection and privacy checks as GuestLogin. Unlike
    /// GuestLogin, it does not store the login type here.
    /// </summary>
    public void FacebookLogin()
    {
        Debug.Log("FacebookLogin");
        if (CheckIsUserConnectedToInternetAndServer())
        {
            if (privacyPolicyAgreementToggleButton.isOn)
            {
                // FBLogin is started before the progress overlay is pushed.
                UserManager.instance.FBLogin();
                OpenPanel(progressPanel);
                DoLoadingProgressAnimation("Signing...", true);
            }
            else
            {
                OpenPanel(messageDialoguePanel);
                MessageDialogue("Please read and agree privacy policy.");
            }
        }
    }

    /// <summary>
    /// Signs the user out: closes every panel, clears friend, buddy, notification and request data
    /// and their UI, tells the server with authToken, hides the main-menu reward buttons and stores
    /// LOGOUT.
    /// </summary>
    public void LogOut(string authToken)
    {
        Debug.Log("LogOut");
        // All panels close first, so the login panel opened below is the only panel on the stack.
        CloseAllActivePanels();
        UserManager.instance.ClearInviteFriendsPanelContent();
        UserManager.instance.myFriends.myFbFriends.Clear();
        UserManager.instance.ClearInviteGameBuddyFriendsPanelContent();
        UserManager.instance.myGameBuddyFriends.myGameBuddyFriendsList.Clear();
        FirebaseManager.instance.userNotificationDataList.Clear();
        UserManager.instance.ClearAllRequestsFromFriendRequestPanel();
        MultiPlayerManager.instance.SendRequestOfLogout(authToken);
        EditProfileManager.instance.SetFacebookDpOnEditProfilePanel(false);
        MainMenuCanvas.instance.ClearLeaderBoardPanelFbFriendsContent();
        GlobalChatManager.instance.ClearUIOfChatMessagesToTheGlobalChatNotificationPanelList();
        dailyBonusButtonOnMainMenu.SetActive(false);
        MainMenuCanvas.instance.DoDailyBonusButtonAnimation(false);
        facebookShareLinkAndEarnButtonInMainMenuRef.SetActive(false);
        MainMenuCanvas.instance.DoFreeRewardForShareOnFacebookButtonAnimation(false);
        PlayerPrefs.SetInt(MultiPlayerManager.PREFS_LOGINWITH, MultiPlayerManager.LOGOUT);
        // Opens the login screen only when the UI element selected in the current event is the
        // settings logout button, so a logout from any other control leaves opening the login
        // screen to its caller.
        if (EventSystem.current.currentSelectedGameObject == settingPanel.transform.Find("Panel_Setting/Button_FacebookLogOut").gameObject)
        {
            OpenPanel(loginPanel);
        }
    }

    /// <summary>
    /// Records a non-fatal custom exception in Crashlytics, titled with the given file, method and
    /// line label, with the reason as its message. Debug builds also write it to the Unity error
    /// log.
    /// </summary>
    public void PrintCustomExceptionMessageForInformation(string fileName, string methodName, string lineNumber, string reasonMessage)
    {
        // The reason is passed as both the message and the stack-trace text.
        Fabric.Crashlytics.Crashlytics.RecordCustomException("Custom : " + fileName + " : " + methodName + " : Line No.: " + lineNumber, reasonMessage, reasonMessage);
        // The console copy appears only in development builds; release builds send only the
        // Crashlytics record.
        if (UnityEngine.Debug.isDebugBuild)
        {
            UnityEngine.Debug.LogError("CUSTOM = " + fileName + " : " + methodName + " : Line No.: " + lineNumber + " => " + reasonMessage);
        }
    }

    /// <summary>
    /// Exits through PluginWrapper.QuiteApp. UserConfirmation calls it when the quit dialog is
    /// accepted on the main menu.
    /// </summary>
    public void QuitGame()
    {
        Debug.Log("Game Quit");

        PluginWrapper.instance.QuiteApp();
    }
}
