using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The edit-profile panel: the user's name and a choice of avatars (index 0 is the Facebook picture
/// for Facebook users), saved with MultiPlayerManager.RequestUpdateUserData.
/// </summary>
public class EditProfileManager : MonoBehaviour
{
    public static EditProfileManager instance;
    public const int NUMBER_OF_AVATARS = 9;

    public Texture[] allProfileAvatars;
    public InputField userNameInputField;
    public GameObject selectedAvatarRotationChip;

    int selectedAvatarIndex;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The Facebook picture is offered as avatar 0 to Facebook users only.
    /// </summary>
    public void SetFacebookDpOnEditProfilePanel(bool isFacebookUser)
    {
        UIManager.instance.editProfilePanelParent.transform.Find("Panel_EditProfile/Button_Avatar_0").gameObject.SetActive(isFacebookUser);
    }

    /// <summary>
    /// Opens the panel with the current name and avatar selected.
    /// </summary>
    public void OpenEditProfilePanel()
    {
        userNameInputField.text = MultiPlayerManager.myData.userName;
        SelectProfileAvatar(MultiPlayerManager.myData.profileDpIndex);
        UIManager.instance.OpenPanel(UIManager.instance.editProfilePanelParent);
    }

    public void SelectProfileAvatar(int avatarIndex)
    {
        if (avatarIndex < 0 || avatarIndex >= allProfileAvatars.Length)
            return;
        selectedAvatarIndex = avatarIndex;
        DoChooseProfileAvatarRotateChipAnimation(true);
    }

    public void SaveProfileData()
    {
        string userName = userNameInputField.text.Trim();
        if (userName == string.Empty)
        {
            UIManager.instance.OpenPanel(UIManager.instance.messageDialoguePanel);
            UIManager.instance.MessageDialogue("Please enter your name.");
            return;
        }
        if (UIManager.instance.CheckIsUserConnectedToInternetAndServer())
        {
            MultiPlayerManager.instance.RequestUpdateUserData(userName, selectedAvatarIndex);
        }
    }

    public void DoChooseProfileAvatarRotateChipAnimation(bool flag)
    {
        LeanTween.cancel(selectedAvatarRotationChip);
        selectedAvatarRotationChip.SetActive(flag);
        if (flag)
        {
            selectedAvatarRotationChip.transform.SetParent(UIManager.instance.editProfilePanelParent.transform.Find("Panel_EditProfile/Button_Avatar_" + selectedAvatarIndex), false);
            LeanTween.rotateZ(selectedAvatarRotationChip, 360f, 2f).setLoopCount(-1);
        }
    }
}
