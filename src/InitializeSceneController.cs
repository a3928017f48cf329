/*
 * Runs once at launch. Awake sets up the display and in-app billing, then Start, which Unity calls
 * after Awake, hands off to the loading scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲーム起動時に最初に呼ばれるシーン
/// </summary>
public class InitializeSceneController : SceneController
{
	protected override void Awake()
	{
		base.Awake();
		Screen.SetResolution(800, 480, true);
		IABAndroid.init ("YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY");
		Global.InAppBillingSupported = true;
		
		AndroidManager.Instance.Activity.Call("ShowToast",Global.ScreenAdjustmentText);
	}

	protected override IEnumerator Start()
	{
		Application.LoadLevel("LoadingScene");
		yield return null;
	}
}
