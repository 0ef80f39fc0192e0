// The scene that Unity would load, built in code: one root object per manager with its component, the
// player seats with their tokens for the online, offline and tutorial boards, and the few parents,
// lists and prefabs the scene shows or holds that the code cannot run without.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>Components that live on objects the code or the scene makes, not on a root of their own.</summary>
    static readonly Type[] notRoots =
    {
        typeof(CoroutinerInstance), typeof(DestroyObjectDemo), typeof(TutorialTokenHandler), typeof(AnimationScript),
        typeof(PlayerManager), typeof(TokenHandler), typeof(DiceHandler),
        typeof(OfflinePlayerManager), typeof(OfflineTokenHandler), typeof(OfflineDiceHandler),
        typeof(InputfieldSlideScreen), typeof(GameplayChatManager), typeof(MainMenuCanvas),
        typeof(GamePlayManager), typeof(OfflineGamePlayManager),
    };

    public static void Build()
    {
        // The engine is reset and the panel stack cleared, so a rebuild starts from an empty scene
        // with no panels open.
        Engine.Reset();
        StackManager.stack.Clear();
        // One root object named after its type is made for each concrete MonoBehaviour in the
        // game's assembly that has no namespace and is not listed in notRoots. Ordering by name
        // fixes the creation order.
        foreach (Type type in typeof(StackManager).Assembly.GetTypes()
                     .Where(t => t.IsSubclassOf(typeof(MonoBehaviour)) && !t.IsAbstract && !notRoots.Contains(t) && t.Namespace == null)
                     .OrderBy(t => t.Name))
            new GameObject(type.Name).AddComponent(type);
        // Art comes first, filling the sprite and texture arrays before any other part of the
        // build runs.
        Art();

        DemoScene();
        UIManager ui = Find<UIManager>();
        // The profile bar is moved under the main menu canvas; passing false keeps its local
        // transform instead of its world position.
        ui.userUpperProfileInfoPanel.transform.SetParent(ui.mainMenuCanvasParent.transform, false);
        foreach (GameObject shown in new[] { ui.mainMenuCanvasParent, ui.userUpperProfileInfoPanel, ui.plainPanelWithLogo }) shown.SetActive(true);
        // The main menu's script is on the main menu, and the boards' scripts on the boards, so each is
        // idle while the others are shown.
        ui.mainMenuCanvasParent.AddComponent<MainMenuCanvas>();
        ui.gamePlayParent.AddComponent<GamePlayManager>();
        ui.offlineGamePlayParent.AddComponent<OfflineGamePlayManager>();
        ListsWithTemplates(ui);
        InPanels(ui);
        // The result is discarded; the call is made only for its effect of bringing this path into
        // the hierarchy, as At's own comment sets Transform.Find apart.
        ui.gameOverPanelParent.transform.Find("Panel_GameOverPanel/Panel_FirstPlayerWinInfo");
        // With i from 1 to 3 the names are Panel_PlayerWinInfo_2 to _4; the first player's info
        // has its own name on the previous line.
        for (int i = 1; i < 4; i++) ui.gameOverPanelParent.transform.Find("Panel_GameOverPanel/Panel_PlayerWinInfo_" + (i + 1));

        PositionAnimation rewards = Find<PositionAnimation>();
        // The reward animation's coin and diamond texts point at the texts inside the profile bar
        // that was just moved under the main menu.
        rewards.upperProfilePanelCoinTextRef = ui.userUpperProfileInfoPanel.transform.Find("Image_CoinBackPanel/Text_UserCoin").GetComponent<Text>();
        rewards.upperProfilePanelDiamondTextRef = ui.userUpperProfileInfoPanel.transform.Find("Image_DiamondBackPanel/Text_UserDiamonds").GetComponent<Text>();
        rewards.coinImage.transform.SetParent(ui.mainMenuCanvasParent.transform, false);
        rewards.diamondImage.transform.SetParent(ui.mainMenuCanvasParent.transform, false);

        FirebaseManager firebase = Find<FirebaseManager>();
        // The dialog's title, message and four buttons are placed inside the update or maintenance
        // dialog panel, so they are shown and hidden with it.
        foreach (Component part in new Component[] { firebase.panelDialogueTitleTextRef, firebase.panelDialogueTextMessageRef, firebase.updateButton, firebase.letterButton, firebase.downloadButton, firebase.okButton })
            part.transform.SetParent(firebase.panelUpdateOrMaintenanceDialog.transform, false);

        Transform settings = ui.settingPanel.transform.Find("Panel_Setting");
        // The settings toggles are wired to the sound, vibration and chat handlers, so "toggle
        // PATH on" reaches the handler through onValueChanged.
        settings.Find("Toggle_SoundOnOff").GetComponent<Toggle>().onValueChanged.AddListener(SoundManager.instance.SoundOnOff);
        settings.Find("Toggle_VibrationOnOff").GetComponent<Toggle>().onValueChanged.AddListener(SoundManager.instance.VibrationOnOff);
        settings.Find("Toggle_ChatOnOff").GetComponent<Toggle>().onValueChanged.AddListener(ChatManager.instance.ChatOnOff);
        settings.Find("Button_FacebookLogOut").GetComponent<Button>().onClick.AddPersistentListener(UserManager.instance.FBLogout);
        settings.Find("Button_FacebookLogIn").GetComponent<Button>().onClick.AddPersistentListener(ui.FacebookLogin);
        ui.messageDialoguePanel.transform.Find("Panel_PanelImage/Button_Ok").GetComponent<Button>().onClick.AddPersistentListener(ui.CloseCurrentActivePanel);

        BoostDiceManager boost = Find<BoostDiceManager>();
        // The array index follows this list: 0 Odd, 1 Even, 2 Low, 3 Medium, 4 High.
        boost.allBoostDiceButtonRefOfSelectBoostDicePanel = new[] { "Odd", "Even", "Low", "Medium", "High" }
            .Select(name => ui.powerUpDicePanelParent.transform.Find("Panel_SelectPowerUpDices/Button_" + name + "Dices").gameObject).ToArray();

        ChatManager chat = Find<ChatManager>();
        chat.chatPanelParent.transform.Find("PanelGameplayChat").gameObject.AddComponent<InputfieldSlideScreen>();
        chat.chatPanelParent.transform.Find("PanelGameplayChat/InputField").gameObject.AddComponent<InputField>();
        // Twelve emoji sprites, named Emoji_1 to Emoji_12.
        chat.emojiesSpriteReference = Sprites("Emoji", 12);
        chat.globalChatPanel.transform.Find("PanelGlobalChat").gameObject.AddComponent<InputfieldSlideScreen>();

        OnlineBoard(Find<GamePlayManager>(), ui.gamePlayParent.transform.Find("LudoBoard"));
        OfflineBoard(Find<OfflineGamePlayManager>(), ui.offlineGamePlayParent.transform.Find("OfflineLudoBoard"));
        // The tutorial board lives under the offline gameplay parent, next to the offline board.
        TutorialBoard(Find<TutorialGamePlayManager>(), ui.offlineGamePlayParent.transform.Find("TutorialLudoBoard"));
    }

    /// <summary>The art the scene holds, as blank placeholders, as many as the code indexes.</summary>
    static void Art()
    {
        GlobalStorage storage = Find<GlobalStorage>();
        // Sprites are named from 1, so a count of 4 gives Board_1 to Board_4 at indexes 0 to 3.
        storage.differentBoardSprites = Sprites("Board", 4);
        storage.diceHolderBackGroundSprites = Sprites("DiceHolder", 4);
        storage.diceHolderBackGroundSpritesForOfflineGamePlayMode = Sprites("DiceHolderOffline", 4);
        storage.emojiButtonBackGroundSprites = Sprites("EmojiButton", 4);
        storage.chatButtonBackGroundSprites = Sprites("ChatButton", 4);
        storage.diceNormalSprites = Sprites("DiceFace", 6);
        storage.diceAnimSprites = Sprites("DiceRoll", 8);
        storage.playButtonRotationSprites = Sprites("PlayButtonChip", 8);
        // One texture per avatar, Avatar_0 to Avatar_8, so the avatar count matches the range that
        // SelectProfileAvatar accepts.
        Find<EditProfileManager>().allProfileAvatars = Enumerable.Range(0, EditProfileManager.NUMBER_OF_AVATARS).Select(i => new Texture2D { name = "Avatar_" + i }).ToArray();
    }

    static Sprite[] Sprites(string name, int count)
    {
        // Each placeholder has only a name, 1-based: Sprites("DiceFace", 6) gives DiceFace_1 to
        // DiceFace_6.
        return Enumerable.Range(1, count).Select(i => new Sprite { name = name + "_" + i }).ToArray();
    }

    static void DemoScene()
    {
        DateTimeDemo dateTimeDemo = Find<DateTimeDemo>();
        // The demo prefab gets its destroy script and is activated before it is ever copied.
        dateTimeDemo.objectPrefab.AddComponent<DestroyObjectDemo>();
        dateTimeDemo.objectPrefab.SetActive(true);
        EffectsManager effects = Find<EffectsManager>();
        effects.effectPrefab.SetActive(true);
        effects.winEffectPrefab.SetActive(true);
    }

    /// <summary>The lists of the panels: shown, with child 0 the row that the code keeps when it clears them.</summary>
    static void ListsWithTemplates(UIManager ui)
    {
        // Only components on root objects are scanned. Any public GameObject field whose name ends
        // in "ParentRef" or contains "ContentParent" is treated as a list: the list is shown and
        // its "Template" child hidden.
        foreach (MonoBehaviour manager in Engine.AllObjects.Where(g => g.transform.parent == null).SelectMany(g => g.GetComponents<MonoBehaviour>()))
            foreach (var field in manager.GetType().GetFields().Where(f => f.FieldType == typeof(GameObject) && (f.Name.EndsWith("ParentRef") || f.Name.Contains("ContentParent"))))
            {
                GameObject list = (GameObject)field.GetValue(manager);
                list.SetActive(true);
                list.transform.Find("Template").gameObject.SetActive(false);
            }
        Find<ChatManager>().inbuiltChatMessageContentRef.transform.Find("Text_Message");
        // The winner panel's child n - 1 is the layout for n winners: one place for each, in order (a single
        // winner's layout is that place itself).
        Transform winners = ui.winnerPanelParent.transform.Find("Panel_WinnerPanel");
        winners.Find("Panel_SingleInfoPlayerWinPanel/Image_BackRotationImage");
        string[] counts = { "Two", "Three", "Four" }, places = { "First", "Second", "Third", "Fourth" };
        // For n from 2 to 4 and each of the n places, e.g. n = 3 gives the First, Second and Third
        // entries under Panel_ThreePlayerInfoWinPanel; that is 9 paths, plus the single-winner
        // layout.
        for (int n = 2; n <= 4; n++)
            for (int place = 0; place < n; place++)
                winners.Find("Panel_" + counts[n - 2] + "PlayerInfoWinPanel/Panel_" + places[place] + "PlayerWinInfo/Image_BackRotationImage");
    }

    /// <summary>The lists, and the parts the code reads as parts of a panel, inside the panels and scroll
    /// views whose paths the code names; the shop shows its first tab.</summary>
    static void InPanels(UIManager ui)
    {
        Put(ui.confirmationMessageTextRef.gameObject, ui.confirmationPanel, "Panel_Confirmation");
        Put(ui.fbFriendListScrollView, ui.inviteFriendsPanelParent, "Panel_InviteFriendsPanel");
        // The content list goes under the scroll view's Viewport and is renamed, so the code finds
        // it by the name Content_FBFriendList.
        Put(ui.inviteFriendContentFBFriendListParentRef, ui.fbFriendListScrollView, "Viewport", "Content_FBFriendList");
        Put(ui.gameBuddyListScrollView, ui.inviteFriendsPanelParent, "Panel_InviteFriendsPanel");
        Put(ui.inviteFriendContentGameBuddyListParentRef, ui.gameBuddyListScrollView, "Viewport");
        Put(ui.leaderBoardFbFriendListScrollView, ui.leaderBoardPanel, "Panel_LeaderBoard");
        Put(ui.leaderBoardContentFbFriendListParentRef, ui.leaderBoardFbFriendListScrollView, "Viewport", "Content_FBFriendList");
        Put(ui.leaderBoardGlobalListScrollView, ui.leaderBoardPanel, "Panel_LeaderBoard");
        Put(ui.leaderBoardContentGlobalListParentRef, ui.leaderBoardGlobalListScrollView, "Viewport", "Content_GlobalLeaderBoardList");
        Put(ui.getMoreCoinsListScrollView, ui.getMoreCoinsOrDiamondsPanel, "Panel_GetMoreCoinsOrDiamondsPanel");
        Put(ui.getMoreCoinsContentPanelListParentRef, ui.getMoreCoinsListScrollView, "Viewport");
        Put(ui.getMoreDiamondsListScrollView, ui.getMoreCoinsOrDiamondsPanel, "Panel_GetMoreCoinsOrDiamondsPanel");
        Put(ui.getMoreDiamondsContentPanelListParentRef, ui.getMoreDiamondsListScrollView, "Viewport");
        // Only the coins scroll view is activated here, so the shop opens on its coins tab.
        ui.getMoreCoinsListScrollView.SetActive(true);
        Put(ui.friendRequestContentParentRef, ui.allRequestsForGamePlayPanel, "Panel_AllRequests");
        // A null path puts the part directly under the panel.
        Put(ui.facebookShareLinkAndEarnPanelDescriptionTextRef.gameObject, ui.facebookShareLinkAndEarnPanel, null);
        GlobalChatManager globalChat = Find<GlobalChatManager>();
        Put(globalChat.friendListContentParentRef, globalChat.friendListPanelForGlobalChatInGamePlay, null);
        Put(globalChat.conversationContentParentRef, ChatManager.instance.globalChatPanel, "PanelGlobalChat");
        Put(ChatManager.instance.inbuiltChatMessageContentParentRef, ChatManager.instance.chatPanelParent, "PanelGameplayChat");
        Put(GiftManager.instance.giftImagesContentParent, ui.giftPanelParent, null);
        // Gift menu buttons are looked up as Button_GiftMenu_0 up to NUMBER_OF_GIFT_MENUS - 1, in
        // index order.
        GiftManager.instance.upperMenuBarContentsArray = Enumerable.Range(0, GiftManager.NUMBER_OF_GIFT_MENUS)
            .Select(i => ui.giftPanelParent.transform.Find("Panel_UpperMenuBar/Button_GiftMenu_" + i).gameObject).ToArray();
        Put(MainMenuCanvas.instance.enterReferralCodeForSubmitCodeInputField.gameObject, ui.submitReferralCodePanelParent, "Panel_JoinUsingReferralCode", "InputField_EnterReferralCode");
        Put(EditProfileManager.instance.userNameInputField.gameObject, ui.editProfilePanelParent, "Panel_EditProfile");
    }

    /// <summary>Moves an object to a path inside a panel, under the name the code finds it by.</summary>
    static void Put(GameObject part, GameObject panel, string path, string name = null)
    {
        // Passing false to SetParent keeps the part's local transform; with a path, the part goes
        // under the object found at that path inside the panel.
        part.transform.SetParent(path == null ? panel.transform : panel.transform.Find(path), false);
        if (name != null) part.name = name;
    }

    /// <summary>A token prefab: the root (moved on the board) and child 0 (the token a player taps).</summary>
    static GameObject TokenPrefab(GameObject prefab, Type handler)
    {
        prefab.AddComponent<Animation>();
        GameObject token = prefab.transform.Find("Token").gameObject;
        // The token's collider starts disabled, so a token cannot be tapped until the game enables
        // it.
        token.AddComponent<BoxCollider2D>().enabled = false;
        foreach (string part in new[] { "ColorDot", "location", "PlayerHolderBlack32", "AnimChip", "CenterIcon" })
            token.transform.Find(part).gameObject.AddComponent<SpriteRenderer>();
        // The handler goes on the child, not the root; Show and the tutorial read it from child 0.
        token.AddComponent(handler);
        return token;
    }

    static GameObject Seat(Transform board, int playerId, Type seatType, Type diceType)
    {
        // Seats are named Player_1 to Player_4 from the zero-based player id.
        GameObject seat = new GameObject("Player_" + (playerId + 1));
        seat.transform.SetParent(board, false);
        // Only the first seat starts active.
        seat.SetActive(playerId == 0);
        GameObject dice = seat.transform.Find("DiceHandller").gameObject;
        dice.transform.Find("DiceSprite").gameObject.AddComponent<SpriteRenderer>();
        dice.AddComponent<BoxCollider2D>().enabled = false;
        // The dice starts hidden with its collider disabled, so it cannot be tapped until the game
        // shows it.
        dice.SetActive(false);
        dice.AddComponent(diceType);
        seat.AddComponent(seatType);
        return seat;
    }

    /// <summary>A seat's tokens stand on the board, in its frame.</summary>
    static void TokenParent(GameObject parent, Transform board, int playerId)
    {
        parent.transform.SetParent(board, false);
        // The token parent is placed on the board, activated, and renamed Tokens_1 to Tokens_4.
        parent.SetActive(true);
        parent.name = "Tokens_" + (playerId + 1);
    }

    static void OnlineBoard(GamePlayManager game, Transform board)
    {
        game.boardImage.transform.SetParent(board, false);
        // The resume button shows only while the server plays for the player.
        game.autoMoveButton.gameObject.SetActive(false);
        game.autoMoveButton.onClick.AddPersistentListener(MultiPlayerManager.instance.RequestChangeStatusOfAutoMove);
        foreach (GameObject prefab in new[] { game.locationTypeTokenPrefab, game.roundTypeTokenPrefab })
            TokenPrefab(prefab, typeof(TokenHandler)).GetComponent<TokenHandler>().tokenAnimChip = prefab.transform.Find("Token/AnimChip").gameObject;
        for (int i = 0; i < 4; i++)
        {
            GameObject seat = Seat(board, i, typeof(PlayerManager), typeof(DiceHandler));
            PlayerManager player = seat.GetComponent<PlayerManager>();
            player.playerId = i;
            TokenParent(player.myTokenParent, board, i);
            // The game offers the chat button when a match starts.
            player.myProfileParent.transform.Find("Button_Chat").GetComponent<Button>().interactable = false;
            DiceHandler dice = seat.transform.Find("DiceHandller").GetComponent<DiceHandler>();
            dice.diceSprite = seat.transform.Find("DiceHandller/DiceSprite").GetComponent<SpriteRenderer>();
            dice.diceUndoButton = player.myProfileParent.transform.Find("Button_UndoDice").GetComponent<Button>();
            // Seats are added in id order, so allPlayers[i] holds the seat whose playerId is i.
            game.allPlayers.Add(seat);
        }
    }

    static void OfflineBoard(OfflineGamePlayManager game, Transform board)
    {
        game.offlineLudoBoard = board.gameObject;
        game.boardImage.transform.SetParent(board, false);
        foreach (GameObject prefab in new[] { game.locationTypeTokenPrefab, game.roundTypeTokenPrefab })
            TokenPrefab(prefab, typeof(OfflineTokenHandler)).GetComponent<OfflineTokenHandler>().tokenAnimChip = prefab.transform.Find("Token/AnimChip").gameObject;
        for (int i = 0; i < 4; i++)
        {
            GameObject seat = Seat(board, i, typeof(OfflinePlayerManager), typeof(OfflineDiceHandler));
            OfflinePlayerManager player = seat.GetComponent<OfflinePlayerManager>();
            player.playerId = i;
            TokenParent(player.myTokenParent, board, i);
            seat.transform.Find("DiceHandller").GetComponent<OfflineDiceHandler>().diceSprite = seat.transform.Find("DiceHandller/DiceSprite").GetComponent<SpriteRenderer>();
            game.allPlayers.Add(seat);
        }
    }

    /// <summary>The tutorial's prepared board: two seats with their paths, colours and tokens in the yard (it
    /// builds none itself), and the main menu's button that shows it on the offline board and starts it.</summary>
    static void TutorialBoard(TutorialGamePlayManager tutorial, Transform board)
    {
        UIManager ui = UIManager.instance;
        Button start = ui.mainMenuCanvasParent.transform.Find("Button_Tutorial").gameObject.AddComponent<Button>();
        // The listeners run in the order added: hide the main menu, show the offline parent, show
        // the tutorial board, then start the tutorial.
        start.onClick.AddPersistentListener(() => ui.mainMenuCanvasParent.SetActive(false));
        start.onClick.AddPersistentListener(() => ui.offlineGamePlayParent.SetActive(true));
        start.onClick.AddPersistentListener(() => board.gameObject.SetActive(true));
        start.onClick.AddPersistentListener(tutorial.StartGame);
        tutorial.tutorialLudoBoard = board.gameObject;
        // The board stays hidden until the tutorial button is pressed.
        board.gameObject.SetActive(false);
        TokenPrefab(tutorial.locationTypeTokenPrefab, typeof(OfflineTokenHandler)).GetComponent<OfflineTokenHandler>().tokenAnimChip = tutorial.locationTypeTokenPrefab.transform.Find("Token/AnimChip").gameObject;
        for (int i = 0; i < 4; i++)
        {
            GameObject seat = Seat(board, i, typeof(OfflinePlayerManager), typeof(OfflineDiceHandler));
            // The seat is renamed so its tokens and its Show entry are not confused with the
            // offline board's Player_N seats.
            seat.name = "Tutorial_Player_" + (i + 1);
            OfflinePlayerManager player = seat.GetComponent<OfflinePlayerManager>();
            player.playerId = i;
            seat.transform.Find("DiceHandller").GetComponent<OfflineDiceHandler>().diceSprite = seat.transform.Find("DiceHandller/DiceSprite").GetComponent<SpriteRenderer>();
            tutorial.allPlayers.Add(seat);
            // Only seats 0 and 2 are set up and put on the board; seats 1 and 3 stay inactive,
            // listed only in allPlayers.
            if (i % 2 == 1) continue;
            seat.SetActive(true);
            tutorial.playerOnBoard.Add(seat);
            player.myTokenInitialPosition = GlobalStorage.instance.playerInitialPositions[i];
            player.myLocalPath = GlobalStorage.instance.playersPathPositions[i];
            player.myTokensColor = GlobalStorage.instance.playersColors[i];
            for (int t = 0; t < 4; t++)
            {
                GameObject token = UnityEngine.Object.Instantiate(tutorial.locationTypeTokenPrefab, board);
                // Tokens are named Tutorial_Player_1_Token0 to 3 (and likewise for seat 3), the
                // prefix Show uses to find a seat's tokens.
                token.name = seat.name + "_Token" + t;
                OfflineTokenHandler handler = token.transform.GetChild(0).GetComponent<OfflineTokenHandler>();
                handler.myId = t;
                // Index -1 marks a token still in the yard.
                handler.currentPositionIndex = -1;
                handler.myPlayer = seat;
                player.myTokens.Add(handler.gameObject);
                // Each token starts at its own yard position, one per token index t.
                token.transform.localPosition = GlobalStorage.instance.playerInitialPositions[i][t];
                token.SetActive(true);
            }
        }
        // myTokens holds seat 0's tappable child objects, the ones the handlers sit on.
        tutorial.myTokens = tutorial.allPlayers[0].GetComponent<OfflinePlayerManager>().myTokens.ToArray();
        tutorial.diceSprite = tutorial.allPlayers[0].transform.Find("DiceHandller").GetComponent<OfflineDiceHandler>().diceSprite;
    }

    public static T Find<T>() where T : Component
    {
        // Returns the T on the first object in AllObjects order that has one, or null when no
        // object does.
        return Engine.AllObjects.Select(g => g.GetComponents<T>().FirstOrDefault()).FirstOrDefault(c => c != null);
    }

    public static Component Find(string typeName)
    {
        // Matched by simple type name only, ignoring namespace, against every MonoBehaviour on
        // every object.
        return Engine.AllObjects.SelectMany(g => g.GetComponents<MonoBehaviour>()).FirstOrDefault(c => c.GetType().Name == typeName);
    }

    /// <summary>The object at a path of names ("a/b/c"), matched from a root or as the end of a longer
    /// path; active objects first. Unlike Transform.Find it makes nothing.</summary>
    public static GameObject At(string path)
    {
        // A path matches exactly from a root, or as a tail that starts at a '/' boundary. Active
        // objects sort before inactive ones, and ties keep AllObjects order. Example:
        // "DiceHandller" matches every seat's dice, and an active one is returned if any is
        // active.
        return Engine.AllObjects.Where(g => { string full = PathOf(g.transform); return full == path || full.EndsWith("/" + path); })
            .OrderByDescending(g => g.activeInHierarchy).FirstOrDefault();
    }

    /// <summary>
    /// Builds the full path from the root down: a dice under seat Player_1 gives
    /// ".../Player_1/DiceHandller".
    /// </summary>
    public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
