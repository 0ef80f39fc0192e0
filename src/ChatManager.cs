/*
 * Shows in-game chat. Text messages and emojis appear for three seconds in a bubble on the
 * sender's profile, and text messages are also added to the gameplay chat log with the sender's
 * name in their token colour. Outgoing items are shown locally and sent through
 * MultiPlayerManager; incoming ones arrive with a peer id that GamePlayManager maps to a player
 * slot. Each player's bubble coroutine is stored on its PlayerManager, so every show path stops
 * the old one and hides the bubble before starting again. The class also slides the chat panels in
 * and out, saves the chat on/off choice in PlayerPrefs, and builds preset message buttons from a
 * JSON list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using System;
using UnityEngine.Events;
using SimpleJSON;

public class ChatManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can reach it from Start onward; a later instance's Awake
    /// would overwrite it.
    /// </summary>
    public static ChatManager instance;

    /// <summary>
    /// PlayerPrefs key holding 1 when chat is enabled and 0 when it is disabled.
    /// </summary>
    public static string PREFS_CHATENABLESTATUS = "chatEnable_status";

    [Header("Chat Bubble GameObject Reference")]
    public GameObject chatBubbleRef;

    [Header("Chat Panel Reference")]
    public GameObject chatPanelParent;
    public RectTransform chatPanelInsideScreenPosition;
    public RectTransform chatPanelOutsideScreenPosition;

    [Header("Global Chat Panel References")]
    public GameObject globalChatPanel;

    [Header("Emojies Sprite References")]
    public Sprite[] emojiesSpriteReference;

    [Header("Emoji And Chat Button Reference")]
    public Button emojiButtonRef;
    public Button chatButtonRef;

    [Header("GamePlayChatManager Script References")]
    public GameplayChatManager gameplayChatManagerRefForLocalChat;

    [Header("Inbuilt Chat Messages Content Reference")]
    public GameObject inbuiltChatMessageContentRef;
    public GameObject inbuiltChatMessageContentParentRef;

    /// <summary>
    /// Passed unchanged with every message added to the gameplay chat window, for both sent and
    /// received messages.
    /// </summary>
    public static float widthToIncrementOfBubbleInChatPanel = 20;
    public static float heightToIncrementOfBubbleInChatPanel = 10;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // On first run the key is missing, so chat starts enabled.
        if (!PlayerPrefs.HasKey(PREFS_CHATENABLESTATUS))
        {
            PlayerPrefs.SetInt(PREFS_CHATENABLESTATUS, 1);
        }

        // Convert.ToBoolean maps 0 to false and any other stored int to true.
        bool chatOnOrOff = Convert.ToBoolean(PlayerPrefs.GetInt(PREFS_CHATENABLESTATUS));
        // Shows the saved setting on the settings toggle; this lookup needs that exact child path
        // to exist under settingPanel.
        UIManager.instance.settingPanel.transform.Find("Panel_Setting/Toggle_ChatOnOff").GetComponent<Toggle>().isOn = chatOnOrOff;
    }

    public void ChatOnOff(bool chatOnOrOff)
    {
        UnityEngine.Debug.Log("Into ChatOnOff = " + chatOnOrOff);

        // true becomes 1 and false becomes 0, matching what Start reads back.
        int chatEnableStatusID = Convert.ToInt32(chatOnOrOff);
        PlayerPrefs.SetInt(PREFS_CHATENABLESTATUS, chatEnableStatusID);

        UnityEngine.Debug.Log("PREFS_SOUNDSTATUS = " + PlayerPrefs.GetInt(PREFS_CHATENABLESTATUS));

        // Outside an online match the chat button is left as it is, though the saved value still
        // changes.
        if (MultiPlayerManager.isOnlineGamePlayOnGoing)
        {
            chatButtonRef.interactable = chatOnOrOff;
        }
    }

    //DO OPEN AND CLOSE CHAT PANEL
    public void DoChatPanelOpenCloseAnimation(bool flag)
    {
        UnityEngine.Debug.Log("Into DoChatPanelAnimation = " + flag);

        // Captured before the try so that the logged report shows how this method was reached if
        // the tween or the lookup fails.
        var stackTrace = new StackTrace();

        try
        {
            if (flag)
            {
                // Opening slides the panel to its parent's origin over 0.3 s with an overshooting
                // ease; closing moves it 1000 units down with no ease.
                LeanTween.move(chatPanelParent.GetComponent<RectTransform>(), new Vector3(0, 0, 0), 0.3f).setEaseOutBack();
            }
            else
            {
                LeanTween.move(chatPanelParent.GetComponent<RectTransform>(), new Vector3(0, -1000, 0), 0.3f);
                // Closing also turns off the input field slide on the gameplay chat panel.
                chatPanelParent.transform.Find("PanelGameplayChat").GetComponent<InputfieldSlideScreen>().InputFieldActive = false;
            }
        }
        catch (Exception ex) {
            // A failure is logged with the flag and the online state and is not rethrown, so the
            // caller carries on.
            UIManager.instance.PrintCustomExceptionMessageForInformation("ChatManager", "DoChatPanelOpenCloseAnimation", "102", "Here Something Wrong! " +
              "Flag == " + flag + " & " +
              "ISONLINEGAMEPLAYONGOING = " + MultiPlayerManager.isOnlineGamePlayOnGoing + " &  " +
              "Exception is = " + ex.ToString() + " & " +
              "\n STACK TRACE ==> " + stackTrace.ToString());
        }
    }

    //DO OPEN AND CLOSE GLOBAL CHAT WITH FRIEND PANEL
    public void DoGlobalChatWithFriendPanelOpenCloseAnimation(bool flag)
    {
        UnityEngine.Debug.Log("Into DoGlobalChatWithFriendPanelOpenCloseAnimation = " + flag);

        if (flag)
        {
            LeanTween.move(globalChatPanel.GetComponent<RectTransform>(), new Vector3(0, 0, 0), 0.3f).setEaseOutBack();
        }
        else
        {
            // The username label is cleared only after the slide-out ends, so the name stays
            // visible while the panel moves away.
            LeanTween.move(globalChatPanel.GetComponent<RectTransform>(), new Vector3(0, -1000, 0), 0.3f).setOnComplete(() => {
                globalChatPanel.transform.Find("PanelGlobalChat/Panel_UpperBar/Text_UserName").GetComponent<Text>().text = string.Empty;
            });

            globalChatPanel.transform.Find("PanelGlobalChat").GetComponent<InputfieldSlideScreen>().InputFieldActive = false;
        }
    }

    //SEND CHAT MESSAGE
    public void SendChatMessage(string messageString)
    {
        UnityEngine.Debug.Log("=> Into SendChatMessage = " + messageString);

        // Empty text is ignored: nothing is shown, sent or added to the chat window.
        if (messageString != string.Empty)
        {
            // Slot 0 is treated as the local player in every send path of this class.
            PlayerManager myPlayerManagerRef = GamePlayManager.instance.GetPlayer(0).GetComponent<PlayerManager>();

            //CHECK IF PREVIOUS COROUTINE IS GOING ON OR NOT
            if (myPlayerManagerRef.myChatMessageShownPanelCoroutine != null)
            {
                UnityEngine.Debug.Log("== StopCoroutine ==" + myPlayerManagerRef.playerId);

                // The old coroutine is stopped before its three-second wait ends so it cannot hide
                // the new bubble early, and the immediate hide clears any text or emoji it left
                // behind.
                StopCoroutine(myPlayerManagerRef.myChatMessageShownPanelCoroutine);
                HideMessageAndEmojiShownPanel(myPlayerManagerRef.playerId, 0f);
            }

            //CLOSE CURRENT PANEL
            UIManager.instance.CloseCurrentActivePanel();

            //START COROUTINE
            myPlayerManagerRef.myChatMessageShownPanelCoroutine = StartCoroutine(CoroutineForMessageAndEmojiShownPanel(myPlayerManagerRef.playerId, messageString, -1, true, false));

            //SEND PACKET TO THE SERVER
            MultiPlayerManager.instance.SendChatMessageToTheServer(messageString);

            //MAKE HTML COLOR STRING
            string htmlColorString = ColorUtility.ToHtmlStringRGB(myPlayerManagerRef.myTokensColor);
            // Builds Unity rich text. ToHtmlStringRGB gives six hex digits without '#', so a red
            // token and the name Player give "<color=#FF0000><i><size=18>Player
            // :</size></i></color> \n" and then the message. The window is passed 1 for the local
            // player's messages and 0 for received ones.
            string messageToShow = "<color=#" + htmlColorString + "><i><size=18>" + MultiPlayerManager.myData.userName + " :</size></i></color> \n" + messageString;

            //SEND CHAT MESSAGE TO GAMEPLAY CHAT PANEL
            gameplayChatManagerRefForLocalChat.AppendMessageToChatWindow(string.Empty, 1, messageToShow, widthToIncrementOfBubbleInChatPanel, heightToIncrementOfBubbleInChatPanel);
        }
    }

    //SEND CHAT MESSAGE
    public void SendChatMessageFromTheChatPanel(InputField messageStringInputField)
    {
        // Follows the same steps as SendChatMessage but reads the input field and does not close
        // the current active panel, so the chat panel stays open.
        UnityEngine.Debug.Log("=> Into SendChatMessageFromTheChatPanel = " + messageStringInputField.text);

        if (messageStringInputField.text != string.Empty)
        {
            PlayerManager myPlayerManagerRef = GamePlayManager.instance.GetPlayer(0).GetComponent<PlayerManager>();

            //CHECK IF PREVIOUS COROUTINE IS GOING ON OR NOT
            if (myPlayerManagerRef.myChatMessageShownPanelCoroutine != null)
            {
                UnityEngine.Debug.Log("== StopCoroutine ==" + myPlayerManagerRef.playerId);

                StopCoroutine(myPlayerManagerRef.myChatMessageShownPanelCoroutine);
                HideMessageAndEmojiShownPanel(myPlayerManagerRef.playerId, 0f);
            }

            //START COROUTINE
            myPlayerManagerRef.myChatMessageShownPanelCoroutine = StartCoroutine(CoroutineForMessageAndEmojiShownPanel(myPlayerManagerRef.playerId, messageStringInputField.text, -1, true, false));

            //SEND PACKET TO THE SERVER
            MultiPlayerManager.instance.SendChatMessageToTheServer(messageStringInputField.text);

            //MAKE HTML COLOR STRING
            string htmlColorString = ColorUtility.ToHtmlStringRGB(myPlayerManagerRef.myTokensColor);
            string messageToShow = "<color=#" + htmlColorString + "><i><size=18>" + MultiPlayerManager.myData.userName + " :</size></i></color> \n" + messageStringInputField.text;

            //SEND CHAT MESSAGE TO GAMEPLAY CHAT PANEL
            gameplayChatManagerRefForLocalChat.AppendMessageToChatWindow(string.Empty, 1, messageToShow, widthToIncrementOfBubbleInChatPanel, heightToIncrementOfBubbleInChatPanel);
        }
    }

    //DISPLAY RECEIVED CHAT MESSAGE
    public void DisplayReceivedChatMessage(int peerId, string messageString)
    {
        UnityEngine.Debug.Log("Into DisplayReceivedChatMessage = " + peerId);

        if (messageString != string.Empty)
        {
            // The incoming peer id is mapped to a local player slot with GetPlayerId before the
            // PlayerManager is looked up.
            PlayerManager peerPlayerManagerRef = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(peerId)).GetComponent<PlayerManager>();

            //CHECK IF PREVIOUS COROUTINE IS GOING ON OR NOT
            if (peerPlayerManagerRef.myChatMessageShownPanelCoroutine != null)
            {
                UnityEngine.Debug.Log("== StopCoroutine ==" + peerPlayerManagerRef.playerId);

                StopCoroutine(peerPlayerManagerRef.myChatMessageShownPanelCoroutine);
                HideMessageAndEmojiShownPanel(GamePlayManager.instance.GetPlayerId(peerId), 0f);
            }

            //START COROUTINE
            peerPlayerManagerRef.myChatMessageShownPanelCoroutine = StartCoroutine(CoroutineForMessageAndEmojiShownPanel(peerPlayerManagerRef.playerId, messageString, -1, true, false));

            //MAKE HTML COLOR STRING
            string htmlColorString = ColorUtility.ToHtmlStringRGB(peerPlayerManagerRef.myTokensColor);
            // The sender's name comes from roomPlayers indexed by the raw peer id, not by the
            // mapped slot.
            string messageToShow = "<color=#" + htmlColorString + "><i><size=18>" + MultiPlayerManager.instance.roomPlayers[peerId].userName + " :</size></i></color> \n" + messageString;
           
            //SEND CHAT MESSAGE TO GAMEPLAY CHAT PANEL
            gameplayChatManagerRefForLocalChat.AppendMessageToChatWindow(string.Empty, 0, messageToShow, widthToIncrementOfBubbleInChatPanel, heightToIncrementOfBubbleInChatPanel);
        }
    }

    //COROUTINE FOR MESSAGE AND EMOJI SHOWN PANEL
    public IEnumerator CoroutineForMessageAndEmojiShownPanel(int playerId, string messageString, int emojiId, bool showMessage, bool showEmoji)
    {
        UnityEngine.Debug.Log("==> Into CoroutineForMessageShownPanel = " + playerId);

        // Each player's bubble is the child Panel_MessageShown_Single_Fix of its profile, the same
        // path HideMessageAndEmojiShownPanel uses.
        GameObject messageShownPanel =  GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().myProfileParent.transform.Find("Panel_MessageShown_Single_Fix").gameObject;

        //CHECK IF TO SHOW MESSAGE OR NOT
        if (showMessage && !showEmoji && messageString != string.Empty)
        {
            // Text is shown only when showMessage is set, showEmoji is not, and the string is not
            // empty.
            messageShownPanel.transform.Find("Text_Message").gameObject.SetActive(true);
            messageShownPanel.transform.Find("Text_Message").GetComponent<Text>().text = messageString;
        }
        //CHECK IF TO SHOW CHAT EMOJI OR NOT
        else if (showEmoji && !showMessage && emojiId != -1)
        {
            // An emoji is shown only when showEmoji is set, showMessage is not, and the id is not
            // -1. If neither case matches, the panel still opens empty and the sound still plays.
            messageShownPanel.transform.Find("Image_EmojiMessage").gameObject.SetActive(true);
            messageShownPanel.transform.Find("Image_EmojiMessage").GetComponent<Image>().sprite = emojiesSpriteReference[emojiId];
        }

        //ACTIVATE PANEL AND SET TWEEN FOR SHOWN
        messageShownPanel.SetActive(true);
        // Grows from the zero scale left by the last hide to full size over 0.3 s. After three
        // seconds the coroutine hides the bubble itself.
        LeanTween.scale(messageShownPanel, Vector3.one, 0.3f);

        //SOUND EFFECT
        SoundManager.instance.PlaySound(SoundManager.instance.chatPopUp);

        //WAIT AND HIDE PANEL AFTER COMPLETION OF WAIT
        yield return new WaitForSeconds(3f);

        //HIDE MESSAGE AND EMOJI PANEL
        HideMessageAndEmojiShownPanel(playerId, 0);
    }

    //SEND EMOJI
    public void SendChatEmoji(int emojiId)
    {
        // Ids at or past the sprite count are dropped, so nothing is shown or sent for them.
        if (emojiId < emojiesSpriteReference.Length)
        {
            PlayerManager myPlayerManagerRef = GamePlayManager.instance.GetPlayer(0).GetComponent<PlayerManager>();

            //CHECK IS PREVIOUS COROUTINE IS RUNNING
            if (myPlayerManagerRef.myChatMessageShownPanelCoroutine != null)
            {
                UnityEngine.Debug.Log("Stop my chat message shown panel coroutine in SendChatEmoji Method");

                StopCoroutine(myPlayerManagerRef.myChatMessageShownPanelCoroutine);
                HideMessageAndEmojiShownPanel(myPlayerManagerRef.playerId, 0f);
            }

            //CLOSE CURRENT PANEL
            UIManager.instance.CloseCurrentActivePanel();

            //START COROUTINE FOR DISPLAY MESSAGE OR EMOJI
            myPlayerManagerRef.myChatMessageShownPanelCoroutine = StartCoroutine(CoroutineForMessageAndEmojiShownPanel(myPlayerManagerRef.playerId, string.Empty, emojiId, false, true));

            //SEND PACKET TO THE SERVER
            MultiPlayerManager.instance.SendChatEmojiToTheServer(emojiId);
        }
    }

    //DISPLAY RECEIVED CHAT EMOJI
    public void DisplayReceivedChatEmoji(int peerId, int emojiId)
    {
        // A valid id shows that sprite. An id at or past the sprite count still shows a bubble,
        // but with sprite 0 in place of the received one.
        if (emojiId < emojiesSpriteReference.Length)
        {
            PlayerManager peerPlayerManagerRef = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(peerId)).GetComponent<PlayerManager>();

            //CHECK IS PREVIOUS COROUTINE IS RUNNING
            if (peerPlayerManagerRef.myChatMessageShownPanelCoroutine != null)
            {
                UnityEngine.Debug.Log("Stop my chat message shown panel coroutine in DisplayReceivedChatEmoji");

                StopCoroutine(peerPlayerManagerRef.myChatMessageShownPanelCoroutine);
                HideMessageAndEmojiShownPanel(GamePlayManager.instance.GetPlayerId(peerId), 0f);
            }

            //START COROUTINE FOR DISPLAY MESSAGE OR EMOJI
            peerPlayerManagerRef.myChatMessageShownPanelCoroutine = StartCoroutine(CoroutineForMessageAndEmojiShownPanel(peerPlayerManagerRef.playerId, string.Empty, emojiId, false, true));
        }
        else {
            // Repeats the stop-and-hide step of the valid branch before showing emoji 0.
            PlayerManager peerPlayerManagerRef = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(peerId)).GetComponent<PlayerManager>();

            //CHECK IS PREVIOUS COROUTINE IS RUNNING
            if (peerPlayerManagerRef.myChatMessageShownPanelCoroutine != null)
            {
                UnityEngine.Debug.Log("Stop my chat message shown panel coroutine in DisplayReceivedChatEmoji");

                StopCoroutine(peerPlayerManagerRef.myChatMessageShownPanelCoroutine);
                HideMessageAndEmojiShownPanel(GamePlayManager.instance.GetPlayerId(peerId), 0f);
            }

            //START COROUTINE FOR DISPLAY MESSAGE OR EMOJI
            peerPlayerManagerRef.myChatMessageShownPanelCoroutine = StartCoroutine(CoroutineForMessageAndEmojiShownPanel(peerPlayerManagerRef.playerId, string.Empty, 0, false, true));
            
        }
    }

    //HIDE MESSAGE SHOWN PANEL
    public void HideMessageAndEmojiShownPanel(int playerId, float timeToHideInLeanTween)
    {
        UnityEngine.Debug.Log("Into HideMessageShownPanel");

        // Works on any player slot; callers pass the mapped slot for remote peers and slot 0 for
        // the local player.
        GameObject messageShownPanel = GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().myProfileParent.transform.Find("Panel_MessageShown_Single_Fix").gameObject;

        //HIDE MESSAGE PANEL
        messageShownPanel.transform.Find("Text_Message").GetComponent<Text>().text = string.Empty;
        // Both children are blanked and hidden so the next show starts with only the part it turns
        // on.
        messageShownPanel.transform.Find("Text_Message").gameObject.SetActive(false);

        //HIDE EMOJI PANEL
        messageShownPanel.transform.Find("Image_EmojiMessage").GetComponent<Image>().sprite = null;
        messageShownPanel.transform.Find("Image_EmojiMessage").gameObject.SetActive(false);
        messageShownPanel.SetActive(false);
        // Scale is reset at once with a zero-length tween, which gives the next show its grow-in
        // from zero.
        LeanTween.scale(messageShownPanel, Vector3.zero, 0f);
    }

    //DRAW UI OF INBUILT CHAT MESSAGES ON EMOJI AND CHAT PANEL
    public void DrawUIOfInBuiltChatMessagesOnEmojiAndChatPanel(JSONNode roomChatMessageList)
    {
        UnityEngine.Debug.Log("Into DrawUIOfInBuiltChatMessagesOnEmojiAndChatPanel = " + roomChatMessageList.ToString());

        // Adds one button per entry in the JSON array. An empty array adds nothing, and calling
        // this again without clearing first adds the buttons a second time.
        for (int i = 0; i < roomChatMessageList.Count; i++)
        {
            GameObject messageUiGObj = Instantiate(inbuiltChatMessageContentRef);
            // The name uses the node's serialized form, so a string entry keeps its quotes; the
            // label and the message use the implicit string conversion, which gives the bare text.
            messageUiGObj.name = roomChatMessageList[i].ToString();
            // Passing false keeps the clone's local layout values under the new parent.
            messageUiGObj.transform.SetParent(inbuiltChatMessageContentParentRef.transform, false);

            //SET UI
            messageUiGObj.transform.GetChild(0).GetComponent<Text>().text = roomChatMessageList[i];

            //SET MESSAGE
            string messageString = roomChatMessageList[i];

            // messageString is a new local on each pass, so each button's listener sends its own
            // entry and not the last one. A tap goes through SendChatMessage, which also closes
            // the active panel.
            messageUiGObj.GetComponent<Button>().onClick.AddListener(delegate {
                SendChatMessage(messageString);
            });

            //ACTIVATE UI OBJECT
            messageUiGObj.SetActive(true);
        }
    }

    //CLEAR UI OF INBUILT CHAT MESSAGES FROM EMOJI AND CHAT PANEL
    public void ClearUIOfInBuiltChatMessagesOnEmojiAndChatPanel()
    {
        // Counts down from the last child and stops before index 0, so the first child under the
        // parent is kept; with one child or none, nothing is destroyed.
        for (int i = inbuiltChatMessageContentParentRef.transform.childCount - 1; i > 0; i--)
        {
            // Destroy takes effect at the end of the frame, so childCount does not drop while this
            // loop runs.
            Destroy(inbuiltChatMessageContentParentRef.transform.GetChild(i).gameObject);
        }
    }

}//CLASS
