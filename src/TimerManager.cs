using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The turn timer: a ring on the seat's profile picture that empties over TIMER_LIMIT seconds. When
/// the local player's time runs out, the server is asked to stop the user's action (auto move).
/// </summary>
public class TimerManager : MonoBehaviour
{
    public static TimerManager instance;
    public const float TIMER_LIMIT = 20f;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Sets the ring of the seat to fillAmount; when animate is true it empties over the given seconds.
    /// </summary>
    public void DoTimerAnimation(int playerId, float fillAmount, float seconds, bool animate)
    {
        GameObject timerImage = GamePlayManager.instance.GetPlayer(playerId).GetComponent<PlayerManager>().myProfileParent.transform.Find("Image_ProfileBack/Image_Timer").gameObject;
        Image timerFill = timerImage.GetComponent<Image>();

        LeanTween.cancel(timerImage);
        timerFill.fillAmount = fillAmount;
        timerImage.SetActive(animate);

        if (animate)
        {
            LeanTween.value(timerImage, fillAmount, 0f, seconds).setOnUpdate((float value) =>
            {
                timerFill.fillAmount = value;
            }).setOnComplete(() =>
            {
                timerImage.SetActive(false);
                if (playerId == 0 && GamePlayManager.instance.myCurrentStatus == GamePlayManager.PlayerStatus.PLAYING)
                {
                    SoundManager.instance.PlaySound(SoundManager.instance.timeOutLoop);
                    MultiPlayerManager.instance.RequestStopUserAction();
                }
            });
        }
    }
}
