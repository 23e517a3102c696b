using UnityEngine;

/// <summary>
/// 押している間ボタンを少し縮める。enabled = false で止まる
/// </summary>
public class ButtonAnimation : MonoBehaviour
{
    private const float PressedScale = 0.9f;

    private Vector3 defaultScale;
    private bool isPressed;

    void Awake()
    {
        defaultScale = transform.localScale;
    }

    void OnPress(bool pressed)
    {
        if (!enabled)
        {
            return;
        }
        isPressed = pressed;
        transform.localScale = pressed ? defaultScale * PressedScale : defaultScale;
    }

    void OnDisable()
    {
        if (isPressed)
        {
            isPressed = false;
            transform.localScale = defaultScale;
        }
    }
}
