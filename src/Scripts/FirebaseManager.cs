/*
 * Subscribes to Firebase Cloud Messaging's static token and message events when the component
 * starts, and writes each received registration token and each message sender to the Unity log.
 */
using UnityEngine;
using Firebase.Messaging;
using Firebase.Analytics;

/// <summary>
/// FireBase機能
/// </summary>
public class FirebaseManager : MonoBehaviour
{

	public FirebaseManager ()
	{
	}
	 
	public void Start ()
	{
		FirebaseMessaging.TokenReceived += OnTokenReceived;
		FirebaseMessaging.MessageReceived += OnMessageReceived;

	}

	public void OnTokenReceived(object sender,TokenReceivedEventArgs token){
		Debug.Log ("Received Registration Token: " + token.Token);
	}
	public void OnMessageReceived(object sender,MessageReceivedEventArgs e){
		Debug.Log ("Received a new message from: " + e.Message.From);
	}

}
