/*
 * Plays the "ButtonNegative" sound effect when the object receives an OnClick message.
 */
using UnityEngine;

public class CancelButtonSound : MonoBehaviour
{
  private void OnClick() => SoundManager.PlaySE("ButtonNegative");
}
