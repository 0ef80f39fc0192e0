using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gift panel of a match: menus of gifts, each costing the room's gift price, sent to another
/// player through MultiPlayerManager.RequestSendGift; a received gift flies from sender to receiver.
/// </summary>
public class GiftManager : MonoBehaviour
{
    public static GiftManager instance;
    public const int NUMBER_OF_GIFT_MENUS = 3;
    public const int GIFTS_PER_MENU = 6;

    public GameObject[] upperMenuBarContentsArray;
    public GameObject giftImagesContentParent;
    public GameObject selectedMenuRotationChip;
    public GameObject giftTransferImagePrefab;
    public Text giftCoinAmountText;

    int giftCoinAmount;
    int selectedMenuIndex;
    int receiverPlayerId;

    void Awake()
    {
        instance = this;
    }

    public void SetGiftCoinAmount(string giftCoinAmountString)
    {
        int.TryParse(giftCoinAmountString, out giftCoinAmount);
        giftCoinAmountText.text = giftCoinAmountString;
    }

    /// <summary>
    /// Opens the gift panel for a gift to the player on that seat.
    /// </summary>
    public void OpenGiftPanel(int playerId)
    {
        receiverPlayerId = playerId;
        UIManager.instance.OpenPanel(UIManager.instance.giftPanelParent);
    }

    public void SetContentOfGiftsImagesInScrollView(int menuIndex)
    {
        selectedMenuIndex = menuIndex;
        for (int i = 0; i < GIFTS_PER_MENU; i++)
        {
            giftImagesContentParent.transform.Find("Button_Gift_" + i + "/Text_GiftName").GetComponent<Text>().text = "Gift " + (menuIndex + 1) + "-" + (i + 1);
        }
        DoSelectedGiftMenuRotationChipAnimation(true);
    }

    /// <summary>
    /// Sends the gift at that index of the open menu; the server takes its price from the sender.
    /// </summary>
    public void SendGift(int contentGiftIndex)
    {
        if (long.Parse(MultiPlayerManager.myData.userCoin) < giftCoinAmount)
        {
            UIManager.instance.OpenPanel(UIManager.instance.messageDialoguePanel);
            UIManager.instance.MessageDialogue("You do not have enough coins to send this gift.");
            return;
        }
        int receiverPeerId = System.Array.IndexOf(GamePlayManager.instance.mappingArray, receiverPlayerId);
        MultiPlayerManager.instance.RequestSendGift(receiverPeerId, selectedMenuIndex, contentGiftIndex, giftCoinAmount);
        UIManager.instance.CloseCurrentActivePanel();
    }

    public void DoSelectedGiftMenuRotationChipAnimation(bool flag)
    {
        LeanTween.cancel(selectedMenuRotationChip);
        selectedMenuRotationChip.SetActive(flag);
        if (flag)
        {
            selectedMenuRotationChip.transform.SetParent(upperMenuBarContentsArray[selectedMenuIndex].transform, false);
            LeanTween.rotateZ(selectedMenuRotationChip, 360f, 2f).setLoopCount(-1);
        }
    }

    /// <summary>
    /// A gift flies from the sender's seat to the receiver's and stays on the receiver's picture.
    /// </summary>
    public void SetGiftTransferImage(int contentParentIndex, int contentGiftIndex, int senderPeerId, int receiverPeerId)
    {
        Transform sender = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(senderPeerId)).GetComponent<PlayerManager>().myProfileParent.transform;
        Transform receiver = GamePlayManager.instance.GetPlayer(GamePlayManager.instance.GetPlayerId(receiverPeerId)).GetComponent<PlayerManager>().myProfileParent.transform;

        GameObject gift = Instantiate(giftTransferImagePrefab, sender.position, Quaternion.identity);
        gift.name = "Gift_" + contentParentIndex + "_" + contentGiftIndex;
        gift.SetActive(true);
        SoundManager.instance.PlaySound(SoundManager.instance.gift);
        LeanTween.move(gift, receiver, 1f).setOnComplete(() =>
        {
            gift.transform.SetParent(receiver.Find("Image_ProfileBack"), false);
            Destroy(gift, 3f);
        });
    }
}
