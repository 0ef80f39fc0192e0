/*
 * Plays sound effects and a looping clip through two AudioSources, and saves sound and vibration
 * on/off flags in PlayerPrefs. Awake stores the component in a static field. Start then fills in
 * any missing prefs (sound and music on, vibration off), copies the saved sound and vibration
 * flags onto the settings panel toggles, and applies them. Start needs UIManager.instance to be
 * set already.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    #region player prefs

    public static string PREFS_SOUNDSTATUS = "sound_status";
    public static string PREFS_MUSICSTATUS = "music_status";
    public static string PREFS_VIBRATIONSTATUS = "vibration_status";

    #endregion

    #region audio sources

    public AudioSource audioSource;
    public AudioSource audioSourceForLooping;

    #endregion

    #region audio clips

    [Header("Audio Clips")]
    public AudioClip buttonClickSound;
    public AudioClip rollDice;
    public AudioClip tokenMove;
    public AudioClip tokenKill;
    public AudioClip tokenReachFinalPosition;
    public AudioClip chatPopUp;
    public AudioClip dailyBonus;
    public AudioClip gameFinish;
    public AudioClip gift;
    public AudioClip matchingLoop;
    public AudioClip matchDone;
    public AudioClip notification;
    public AudioClip timeOutLoop;
    public AudioClip pathBlockImageDestroy;

    #endregion

    public void Awake()
    {
        instance = this;
    }
    public void Start()
    {
        if (!PlayerPrefs.HasKey(PREFS_SOUNDSTATUS))
            PlayerPrefs.SetInt(PREFS_SOUNDSTATUS, 1);

        if (!PlayerPrefs.HasKey(PREFS_MUSICSTATUS))
            PlayerPrefs.SetInt(PREFS_MUSICSTATUS, 1);

        if (!PlayerPrefs.HasKey(PREFS_VIBRATIONSTATUS))
            PlayerPrefs.SetInt(PREFS_VIBRATIONSTATUS, 0);

        //ON Off Settings

        //Sound Manager ON Off
        bool soundOnOff = Convert.ToBoolean(PlayerPrefs.GetInt(PREFS_SOUNDSTATUS));
        // The toggle is found by its hierarchy path, so if the panel's children are renamed, Find
        // returns null and GetComponent throws here.
        UIManager.instance.settingPanel.transform.Find("Panel_Setting/Toggle_SoundOnOff").GetComponent<Toggle>().isOn = soundOnOff;
        SoundOnOff(soundOnOff);

        bool vibrationOnOff = Convert.ToBoolean(PlayerPrefs.GetInt(PREFS_VIBRATIONSTATUS));
        UIManager.instance.settingPanel.transform.Find("Panel_Setting/Toggle_VibrationOnOff").GetComponent<Toggle>().isOn = vibrationOnOff;
        VibrationOnOff(vibrationOnOff);
    }

    public void PlaySound(AudioClip clipToPlay)
    {
        if (clipToPlay != null)
        {
            // PlayOneShot lets effects overlap on the one source without replacing what is
            // playing; a null clip is ignored.
            audioSource.PlayOneShot(clipToPlay);
        }
    }

    public void PlaySoundInLoop()
    {
        // Plays whatever clip is assigned to the looping source; this class never assigns it.
        audioSourceForLooping.Play();
    }

    public void StopSound()
    {
        audioSourceForLooping.Stop();
        if (UIManager.instance.gamePlayParent.activeSelf)
        {
            // Restarts the loop only while gameplay is visible and the room is not full, e.g.
            // playerSize 4 with 3 room players restarts it, and 4 with 4 leaves it stopped.
            if (BoardManager.playerSize != (MultiPlayerManager.instance.roomPlayers.Count))
            {
                PlaySoundInLoop();
            }
        }
        else
        {
            audioSourceForLooping.Stop();
        }
    }

    public void DoVibration()
    {
        // Vibrates only when the stored flag is exactly 1; Start defaults it to 0.
        if (PlayerPrefs.GetInt(PREFS_VIBRATIONSTATUS) == 1)
        {
           Handheld.Vibrate();
        }
    }
    public void PlayButtonClickSound()
    {
        audioSource.PlayOneShot(buttonClickSound);
    }

    #region ON Off

    public void SoundOnOff(bool soundOnOffButton)
    {
        Debug.Log("Into SoundOnOff = " + soundOnOffButton);
        // True becomes 1 and false becomes 0, which Start reads back with ToBoolean (any nonzero
        // value is true).
        int playerPrefsValue = Convert.ToInt32(soundOnOffButton);
        PlayerPrefs.SetInt(PREFS_SOUNDSTATUS, playerPrefsValue);
        Debug.Log("PREFS_SOUNDSTATUS = " + PlayerPrefs.GetInt(PREFS_SOUNDSTATUS));

        // Both sources are muted rather than stopped, so they keep playing silently and become
        // audible again when unmuted.
        audioSource.mute = !soundOnOffButton;
        audioSourceForLooping.mute = !soundOnOffButton;
    }

    public void VibrationOnOff(bool vibrationOnOffButton)
    {
        Debug.Log("Into VibrationOnOff = " + vibrationOnOffButton);
        int playerPrefsValue = Convert.ToInt32(vibrationOnOffButton);
        PlayerPrefs.SetInt(PREFS_VIBRATIONSTATUS, playerPrefsValue);
    }

    #endregion
}
