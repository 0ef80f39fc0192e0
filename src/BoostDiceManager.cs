/*
 * Handles the boost die: picking a die kind from a panel, checking diamonds, and applying it to
 * the next roll. SelectPowerUpDiceArrayFromPanel toggles a kind on or off and records it in the
 * static indexNumberOfArrayToChoosePowerUpsArray, where -1 means nothing is chosen, and in
 * lastSelectedPowerUpDice. PerformPowerUpDice needs a kind chosen first. It sets
 * DiceHandler.diceValue from that kind's values, plays a pop-and-fly animation, sends
 * RequestBoostDices with the kind and its amount, then resets the selection and uses up one
 * remaining boost.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostDiceManager : MonoBehaviour
{
    /// <summary>
    /// The enum values match the indexes used in powerUpDiceArrays, powerUpDiceValueArray, the
    /// panel buttons and the label switch.
    /// </summary>
    public enum PowerUpDiceNameEnum
    {
        ODD_DICES = 0,
        EVEN_DICES = 1,
        LOW_DICEC = 2,
        MEDIUM_DICES = 3,
        HIGH_DICES = 4
    }

    public static BoostDiceManager instance;

    /// <summary>
    /// One entry per die kind, indexed like the enum. Each entry is compared with the user's
    /// diamonds before selection and sent with the boost request.
    /// </summary>
    public static int[] powerUpDiceValueArray = new int[5];


    /// <summary>
    /// Dice values that each powerup dice can roll.
    /// </summary> 
    [Header("Dice Value Arrays")]
    public int[][] powerUpDiceArrays = new int[5][] { new int[] { 1, 3, 5 }, new int[] { 2, 4, 6 }, new int[] { 1, 2 }, new int[] { 3, 4 }, new int[] { 5, 6 } };
    /// <summary>
    /// Button of the currently highlighted kind, so the next selection can switch its highlight
    /// off.
    /// </summary>
    public static GameObject lastSelectedPowerUpDice;

    /// <summary>
    /// PowerUpDiceSprite Reference
    /// </summary>
    [Header("PowerUp Dice Sprite References")]
    public Button powerUpDiceButton;

    public Text powerUpDiceNameTextRef;
    public Text remainPowerUpDicesCounterTextRef;
    public Sprite greenSpriteForPowerUpDice;
    public Sprite boostSpriteForPowerUpDice;
    public GameObject animationObjectOfBoostDice;
    public Transform animationCloneGenerateTransformRef;
    /// <summary>
    /// The chosen kind, or -1 when none is chosen. It must be 0–4 when PerformPowerUpDice runs,
    /// because it indexes arrays there.
    /// </summary>
    public static int indexNumberOfArrayToChoosePowerUpsArray;
    public static bool isPowerUpDiceSelected;
    /// <summary>
    /// Decremented once per performed boost. At zero or below, ResetPowerUpDiceThings disables the
    /// boost button.
    /// </summary>
    public static int remainPowerUpDicesCounter;
    public static int totalPowerUpDiceAllowToBoostPerGame;

    [Header("Boost Dice Info Panel Reference")]
    public Text perGameBoostInfoTextRefOfBoostDiceInfoPanel;

    /// <summary>
    /// All BoostDiceButton's GameObject Array Of SelectBoostDicePanel
    /// </summary>
    [Header("Boost Dice Panel's Button Array ")]
    public GameObject[] allBoostDiceButtonRefOfSelectBoostDicePanel;
    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Static fields outlive this component, so each new instance clears any selection left by
        // an earlier one.
        indexNumberOfArrayToChoosePowerUpsArray = -1;
        isPowerUpDiceSelected = false;
        lastSelectedPowerUpDice = null;
    }

    void Update()
    {
        

    }



    /// <summary>
    /// Open Boost dice panel on click of powerup dice button
    /// </summary>
    public void OpenPowerUpDicePanel()
    {
        Debug.Log("Into OpenPowerUpDicePanel");
        int userDiamonds = System.Convert.ToInt32(MultiPlayerManager.myData.userDiamonds);
        // A user with zero or fewer diamonds is sent to the get-more panel, switched to list 1,
        // instead of the boost panel.
        if (userDiamonds <= 0)
        {
            Debug.Log("Insufficiant Diamonds");
            UIManager.instance.OpenPanel(UIManager.instance.getMoreCoinsOrDiamondsPanel);
            UIManager.instance.DoToggleListInGetMoreCoinsOrDiamondsPanel(1);
            return;
        }

        UIManager.instance.OpenPanel(UIManager.instance.powerUpDicePanelParent);
    }


    /// <summary>
    /// New To Select A PowerUpDice GameObject(1st = odd dices , 2nd = even dices etc) From SelectPowerUpDicePanel(It's consider as buttons).
    /// </summary>
    /// <param name="powerUpDiceArrayIndex"></param>    
    public void SelectPowerUpDiceArrayFromPanel(int powerUpDiceArrayIndex)
    {
        Debug.Log("Into SelectPowerUpDiceArrayFromPanel = " + powerUpDiceArrayIndex);
        GameObject currentSelectedGameObject = allBoostDiceButtonRefOfSelectBoostDicePanel[powerUpDiceArrayIndex];
        // Tapping the kind that is already chosen deselects it, so the same button works as a
        // toggle.
        if (indexNumberOfArrayToChoosePowerUpsArray == powerUpDiceArrayIndex)
        {
            Debug.Log("=> Deselect = " + powerUpDiceArrayIndex);
            DeselectPowerUpDice(currentSelectedGameObject);
        }
        else
        {
            Debug.Log("=> Select = " + powerUpDiceArrayIndex);
            int userDiamonds = System.Convert.ToInt32(MultiPlayerManager.myData.userDiamonds);
            // If the user has fewer diamonds than this kind's amount, the get-more panel opens and
            // the current selection stays as it was.
            if (userDiamonds < powerUpDiceValueArray[powerUpDiceArrayIndex])
            {
                Debug.Log("Insufficiant Diamonds");
                UIManager.instance.OpenPanel(UIManager.instance.getMoreCoinsOrDiamondsPanel);
                UIManager.instance.DoToggleListInGetMoreCoinsOrDiamondsPanel(1);
                return;
            }
            SelectPowerUpDice(powerUpDiceArrayIndex, currentSelectedGameObject);

            // The panel closes only after a successful selection. A deselect leaves it open.
            UIManager.instance.CloseCurrentActivePanel();
        }

    }

    /// <summary>
    /// Select A PowerUpDice GameObject(1st = odd dices , 2nd = even dices etc) From SelectPowerUpDicePanel(It's consider as buttons). 
    /// </summary>
    /// <param name="powerUpDiceArrayIndex"></param>
    public void SelectPowerUpDice(int powerUpDiceArrayIndex, GameObject currentSelectedGameObject)
    {
        Debug.Log("Into SelectPowerUpDice = " + powerUpDiceArrayIndex);
        isPowerUpDiceSelected = true;
        indexNumberOfArrayToChoosePowerUpsArray = powerUpDiceArrayIndex;

        if (currentSelectedGameObject != null)
        {
            currentSelectedGameObject.transform.Find("Image_DiceOnSprite").gameObject.SetActive(true);
        }
        else
        {
            UIManager.instance.PrintCustomExceptionMessageForInformation("BoostDiceManager", "SelectPowerUpDice", "137", "Current Selected GameObject Is Null");
        }


        // The previous kind's highlight is switched off after the new one is switched on. The two
        // are always different objects here, because choosing the same index deselects instead.
        if (lastSelectedPowerUpDice != null)
        {
            lastSelectedPowerUpDice.transform.Find("Image_DiceOnSprite").gameObject.SetActive(false);
        }

        if (currentSelectedGameObject != null)
        {
            lastSelectedPowerUpDice = currentSelectedGameObject;
        }
        else
        {
            UIManager.instance.PrintCustomExceptionMessageForInformation("BoostDiceManager", "SelectPowerUpDice", "151", "Current Selected GameObject Is Null");
        }

        // A green button plus the short label marks that a boost is armed.
        powerUpDiceButton.GetComponent<Image>().sprite = greenSpriteForPowerUpDice;
        SetPowerUpDiceNameOnToTheBoostButton(powerUpDiceArrayIndex);
    }

    /// <summary>
    /// Set  the  powerup dice name on to the powerup dice button.
    /// </summary>
    /// <param name="powerUpDiceArrayIndex"></param>
    public void SetPowerUpDiceNameOnToTheBoostButton(int powerUpDiceArrayIndex)
    {
        Debug.Log("Into SetPowerUpDiceNameOnToTheBoostButton = " + powerUpDiceArrayIndex);
        // An index outside 0–4 matches no case and leaves the label as it was.
        switch (powerUpDiceArrayIndex)
        {
            case 0: powerUpDiceNameTextRef.text = "Odd";
                break;
            case 1: powerUpDiceNameTextRef.text = "Even";
                break;
            case 2: powerUpDiceNameTextRef.text = "Low";
                break;
            case 3: powerUpDiceNameTextRef.text = "Med";
                break;
            case 4: powerUpDiceNameTextRef.text = "High";
                break;
        }
    }

    /// <summary>
    ///Deselect the seleted powerup dice array(1st = odd dices , 2nd = even dices etc) from SelectPowerUpDicePanel. 
    /// </summary>
    /// <param name="currentSelectedGameObject"></param>    
    public void DeselectPowerUpDice(GameObject currentSelectedGameObject)
    {
        Debug.Log("Into DeselectPowerUpDice");
        // Clears the selection like ResetPowerUpDiceThings, but does not use up a remaining boost.
        isPowerUpDiceSelected = false;
        indexNumberOfArrayToChoosePowerUpsArray = -1;

        if (currentSelectedGameObject != null)
        {
            currentSelectedGameObject.transform.Find("Image_DiceOnSprite").gameObject.SetActive(false);
        }
        else
        {
            UIManager.instance.PrintCustomExceptionMessageForInformation("BoostDiceManager", "DeselectPowerUpDice", "196", "Current Selected Game Object Is Null");
        }


        lastSelectedPowerUpDice = null;
        powerUpDiceButton.GetComponent<Image>().sprite = boostSpriteForPowerUpDice;
        powerUpDiceNameTextRef.GetComponent<Text>().text = string.Empty;
    }

    /// <summary>
    /// Perform PowerUpDIce
    /// </summary>
    public void PerformPowerUpDice()
    {
        Debug.Log("Into PerformPowerUpDice");

        // The armed label is copied to the animation object before ResetPowerUpDiceThings clears
        // it.
        animationObjectOfBoostDice.transform.Find("Text_PowerUpDiceName").GetComponent<Text>().text = powerUpDiceNameTextRef.GetComponent<Text>().text;

        DoPowerUpDiceAnimation(true);

        int totalCounter = powerUpDiceArrays[indexNumberOfArrayToChoosePowerUpsArray].Length;
        // After two sixes in a row, a high or even boost excludes its last face, 6. Integer
        // Random.Range leaves out its upper bound, so high uses Range(0,1) and always rolls 5, and
        // even uses Range(0,2) and rolls 2 or 4.
        if ((indexNumberOfArrayToChoosePowerUpsArray == (int)PowerUpDiceNameEnum.HIGH_DICES || indexNumberOfArrayToChoosePowerUpsArray == (int)PowerUpDiceNameEnum.EVEN_DICES) && (GamePlayManager.instance.last2DiceValueArray[0] == 6 && GamePlayManager.instance.last2DiceValueArray[1] == 6))
        {
            DiceHandler.diceValue = powerUpDiceArrays[indexNumberOfArrayToChoosePowerUpsArray][Random.Range(0, totalCounter - 1)];
        }
        else
        {

            // Otherwise every face is equally likely. For example, odd uses Range(0,3) for 1, 3 or
            // 5.
            DiceHandler.diceValue = powerUpDiceArrays[indexNumberOfArrayToChoosePowerUpsArray][Random.Range(0, totalCounter)];
        }


        // The request reads the index before the reset below sets it to -1, so these two calls
        // must stay in this order.
        MultiPlayerManager.instance.RequestBoostDices(indexNumberOfArrayToChoosePowerUpsArray, powerUpDiceValueArray[indexNumberOfArrayToChoosePowerUpsArray]);
        ResetPowerUpDiceThings();
    }

    public void DoPowerUpDiceAnimation(bool flag)
    {
        Debug.Log("Into DoPowerUpDiceAnimation");

        RectTransform animationObjectRectTransformRef = animationObjectOfBoostDice.GetComponent<RectTransform>();
        Transform diceTransformRef = GamePlayManager.instance.allPlayers[0].transform.Find("DiceHandller/DiceSprite").GetComponent<Transform>();

        if (flag)
        {
            // Zero-duration tweens snap the object to the spawn point at full size and opacity, so
            // an earlier run can't leave it moved or faded.
            LeanTween.move(animationObjectOfBoostDice, animationCloneGenerateTransformRef.position, 0);
            LeanTween.scale(animationObjectRectTransformRef, Vector3.one, 0);
            LeanTween.alpha(animationObjectRectTransformRef, 1, 0);
            animationObjectOfBoostDice.transform.rotation = Quaternion.identity;
            animationObjectOfBoostDice.SetActive(true);
            // The sequence is: grow to 2.5× in 0.1 s, shake, then fly to the first seat's dice
            // sprite while shrinking to zero, and finally hide.
            LeanTween.scale(animationObjectRectTransformRef, new Vector3(2.5f, 2.5f, 2.5f), 0.1f).setOnComplete(() =>
            {

                var objTransform = animationObjectOfBoostDice.transform;
                var defaultPos = objTransform.position;
                var defaultRot = objTransform.rotation;

                float decreaseSpeed = 0.15f;

                // For 0.1 s, each update offsets x and y by up to 0.15 around the grown position,
                // keeping z, and tilts the object by up to ±4°.
                LeanTween.value(0, 1, 0.1f).setOnUpdate((float value) =>
                {
                    var newPos = defaultPos + Random.insideUnitSphere * decreaseSpeed;
                    newPos.z = defaultPos.z;

                    objTransform.position = newPos;
                    objTransform.rotation = defaultRot * Quaternion.AngleAxis(Random.Range(-4f, 4f), new Vector3(0, 0, 1));
                }).setOnComplete(() =>
                {
                    animationObjectOfBoostDice.transform.rotation = Quaternion.identity;
                    // The move to the dice runs alongside the shrink. The object is hidden when
                    // the shrink completes.
                    LeanTween.move(animationObjectOfBoostDice, diceTransformRef, 0.1f).setOnComplete(() =>
                    {
                    });
                    LeanTween.alpha(animationObjectRectTransformRef, 0.5f, 0);
                    LeanTween.scale(animationObjectRectTransformRef, Vector3.zero, 0.1f).setOnComplete(() =>
                    {

                        animationObjectOfBoostDice.SetActive(false);

                    });


                });
            }); ;

        }
        else
        {
            // Stops tweens on both the object and its RectTransform's object, and hides it
            // mid-animation.
            LeanTween.cancel(animationObjectOfBoostDice);
            LeanTween.cancel(animationObjectRectTransformRef.gameObject);
            animationObjectOfBoostDice.SetActive(false);
        }
    }


    /// <summary>
    /// Reanitilize the powerup dice selected  thing to it's default setting.
    /// </summary> 
    public void ResetPowerUpDiceThings()
    {
        Debug.Log("Into ResetPowerUpDiceThings");
        isPowerUpDiceSelected = false;
        indexNumberOfArrayToChoosePowerUpsArray = -1;
        if (lastSelectedPowerUpDice != null)
        {

            lastSelectedPowerUpDice.transform.Find("Image_DiceOnSprite").gameObject.SetActive(false);
        }
        lastSelectedPowerUpDice = null;
        powerUpDiceButton.GetComponent<Image>().sprite = boostSpriteForPowerUpDice;
        powerUpDiceNameTextRef.GetComponent<Text>().text = string.Empty;
        // Uses up one boost. For example, a count of 3 becomes 2 and the label shows "2 Left";
        // going from 1 to 0 also disables the boost button.
        remainPowerUpDicesCounter--;
        remainPowerUpDicesCounterTextRef.text = remainPowerUpDicesCounter + " Left";
        Debug.Log("LeftPowerUpDicesCounter = " + remainPowerUpDicesCounter);
        if (remainPowerUpDicesCounter <= 0)
        {
            powerUpDiceButton.interactable = false;
        }
    }
}
