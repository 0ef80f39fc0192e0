using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game chat window: one bubble a message, mine (flag 1) on the right, received (flag 0) on the left.
/// </summary>
public class GameplayChatManager : MonoBehaviour
{
    public GameObject chatContentParent;
    public GameObject myBubblePrefab;
    public GameObject otherBubblePrefab;

    public void AppendMessageToChatWindow(string senderName, int flag, string message, float widthToIncrement, float heightToIncrement)
    {
        GameObject bubble = Instantiate(flag == 1 ? myBubblePrefab : otherBubblePrefab, chatContentParent.transform);
        bubble.name = flag == 1 ? "MyMessage" : "OtherMessage";
        Text bubbleText = bubble.transform.Find("Text_Message").GetComponent<Text>();
        bubbleText.text = senderName + message;
        RectTransform bubbleRect = bubble.GetComponent<RectTransform>();
        bubbleRect.sizeDelta = new Vector2(message.Length * 10f + widthToIncrement, 40f + heightToIncrement);
        bubble.SetActive(true);
    }
}
