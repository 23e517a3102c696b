/*
 * Sends a Firebase Analytics event named eventName each time the button is clicked. It subscribes
 * in Start and disposes the subscription in OnDestroy, and an empty or null name sends nothing.
 */
using System;
using UnityEngine;
using UniRx;
using UnityEngine.EventSystems;

public class ButtonAnalyticsEventSender : MonoBehaviour
{
    public UIButton button;

    public string eventName;
    
    IDisposable subscription;

    void OnDestroy()
    {
        if(subscription != null)
        {
            subscription.Dispose();
        }
    }
    
    void Start()
    {
        // The component is passed in as state, so the lambda captures nothing.
        subscription = button.onClick.AsObservable().SubscribeWithState(this, (_, self) =>
        {
            self.SendEvent();
        });
    }

    void SendEvent()
    {
        if (!string.IsNullOrEmpty(eventName))
        {
            FirebaseUtils.LogEvent(eventName);
        }
    }

}
