/*
 * Plays the "ButtonPositive" sound effect when the object receives an OnClick message.
 */
using UnityEngine;

public class OKButtonSound : MonoBehaviour
{
  private void OnClick() => SoundManager.PlaySE("ButtonPositive");
}
