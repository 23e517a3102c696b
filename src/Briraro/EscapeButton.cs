/*
 * While enabled, holds an escape session from EscapeManager and runs the button's onClick
 * delegates on each notification if the button is enabled. Disabling disposes the session.
 */
using System;
using UniRx;
using UnityEngine;

public class EscapeButton : MonoBehaviour
{
  public UIButton button;
  private IEscapeSession session;

  private void Reset() => this.button = this.GetComponent<UIButton>();

  private void OnEnable()
  {
    if (this.session != null)
    {
      this.session.Dispose();
      this.session = null;
    }
    this.session = EscapeManager.Default.BeginSession();
    this.session.Subscribe(_ =>
    {
      if (!this.button.isEnabled)
        return;
      EventDelegate.Execute(this.button.onClick);
    });
  }

  private void OnDisable()
  {
    if (this.session == null)
      return;
    this.session.Dispose();
    this.session = null;
  }
}
