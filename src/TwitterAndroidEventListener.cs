/*
 * Routes Twitter plugin events to game reactions: a successful login opens the Twitter
 * confirmation dialog, and a successful request shows an Android toast. Failure and initialization
 * handlers do nothing.
 */
using UnityEngine;

public class TwitterAndroidEventListener : MonoBehaviour
{
	
	void Awake ()
	{
		TwitterAndroidManager.loginDidSucceedEvent += loginDidSucceedEvent;
		TwitterAndroidManager.loginDidFailEvent += loginDidFailEvent;
		TwitterAndroidManager.requestSucceededEvent += requestSucceededEvent;
		TwitterAndroidManager.requestFailedEvent += requestFailedEvent;
		TwitterAndroidManager.twitterInitializedEvent += twitterInitializedEvent;
	}
	
	/// <summary>
	/// Removes each handler added in Awake, because the events are reached through the type and
	/// would otherwise keep this destroyed component referenced and call into it.
	/// </summary>
	void OnDestroy ()
	{
		TwitterAndroidManager.loginDidSucceedEvent -= loginDidSucceedEvent;
		TwitterAndroidManager.loginDidFailEvent -= loginDidFailEvent;
		TwitterAndroidManager.requestSucceededEvent -= requestSucceededEvent;
		TwitterAndroidManager.requestFailedEvent -= requestFailedEvent;
		TwitterAndroidManager.twitterInitializedEvent -= twitterInitializedEvent;
	}
	
	void loginDidSucceedEvent (string username)
	{
		Global.sceneController.ShowSNSConfirmationDialog (Global.SNSType.Twitter);
	}
	
	void loginDidFailEvent (string error)
	{
	}

	void requestSucceededEvent (object response)
	{
		// Invokes the Java method named "ShowToast" on the current activity, passing the
		// posted-text message.
		AndroidManager.Instance.Activity.Call ("ShowToast", Global.TwitterPostedText);
	}

	void requestFailedEvent (string error)
	{
	}
	
	void twitterInitializedEvent ()
	{
	}
	
}
