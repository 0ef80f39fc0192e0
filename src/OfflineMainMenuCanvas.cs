/*
 * Handles the offline main-menu buttons. The player count and board color go into static fields of
 * OfflineBoardManager. A play button then hides the main menu, shows the offline gameplay parent
 * and has the board manager set up the board.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OfflineMainMenuCanvas : MonoBehaviour
{
    OfflineBoardManager boardManager;

    [Header("Player Selection Animation Chips")]
    public GameObject playerSizeSelectionChip;
    public GameObject OfflineGamePlayParent;
    public GameObject MainMenuParent;

    // Start is called before the first frame update
    void Start()
    {
        boardManager = new OfflineBoardManager();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ChoosePlayerSize(int playerSize)
    {
        Debug.Log("Into ChoosePlayerSize = " + playerSize);
        OfflineBoardManager.playerSize = playerSize;

        // The selection chip moves only when a UI object is currently selected, and takes that
        // button's anchored position so the chip sits on the chosen option.
        if(EventSystem.current.currentSelectedGameObject != null)
        {
            playerSizeSelectionChip.GetComponent<RectTransform>().anchoredPosition = EventSystem.current.currentSelectedGameObject.GetComponent<RectTransform>().anchoredPosition;
        }
    }

    public void ChooseColor(int colorIndex)
    {
        Debug.Log("Into ChooseColor = " + colorIndex);
        OfflineBoardManager.boardSpriteIndex = colorIndex;
    }

    public void PlayButton()
    {
        Debug.Log("Into StartGame");
        UIManager.instance.CloseAllActivePanels();

        UIManager.instance.mainMenuCanvasParent.SetActive(false);
        UIManager.instance.offlineGamePlayParent.SetActive(true);

        // Unlike PlayWithComputer, this leaves the local-or-computer mode and the player count as
        // they were set earlier.
        boardManager.SetBoard();
    }

    public void PlayWithComputer()
    {
        Debug.Log("Into PlayWithComputer");
        UIManager.instance.CloseAllActivePanels();

        UIManager.instance.mainMenuCanvasParent.SetActive(false);
        UIManager.instance.offlineGamePlayParent.SetActive(true);

        OfflineGamePlayManager.currentGamePlayWithLocalOrComputer = OfflineGamePlayManager.OfflineGamePlayWithLocalOrComputer.WITH_COMPUTER_PLAYER;

        // Computer games always use four players, overriding any count picked with
        // ChoosePlayerSize.
        OfflineBoardManager.playerSize = 4;
        boardManager.SetBoard();
    }
}
