using UnityEngine;

/// <summary>
/// Slides a chat panel up while its input field is being edited, so the keyboard does not cover it.
/// </summary>
public class InputfieldSlideScreen : MonoBehaviour
{
    public bool InputFieldActive;

    void Update()
    {
        RectTransform panel = GetComponent<RectTransform>();
        panel.anchoredPosition = new Vector2(panel.anchoredPosition.x, InputFieldActive ? 400f : 0f);
    }
}
