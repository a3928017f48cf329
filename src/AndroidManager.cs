/*
 * Links the Android Java side to the game. Awake stores the current Unity activity. Instance
 * lazily finds or creates the single component and, on that first lookup, sets
 * Global.currentLanguageType from the device locale. The public methods relay purchase, service,
 * network, dialog and SNS events to Global.sceneController.
 */
using UnityEngine;

public class AndroidManager : MonoBehaviour {
    public string androidLog = "No Log";
    public AndroidJavaObject Activity;

    public int Money
    {
        get;
        private set;
    }

    /// <summary>
    /// Filled on the first Instance access and reused afterwards.
    /// </summary>
    private static AndroidManager _instance;

    void Awake()
    {
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        Activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    }

    private void AndroidLog(string newAndroidLog)
    {
        androidLog = newAndroidLog;
    }

    /// <summary>
    /// The locale is read only while _instance is null, so language detection runs once per lookup
    /// that finds or creates the component. The using blocks dispose the Java references after use.
    /// </summary>
    public static AndroidManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(AndroidManager)) as AndroidManager;
                
                if (_instance == null)
                {
                    _instance = new GameObject("AndroidManager").AddComponent<AndroidManager>();
                }

                using (var localeClass = new AndroidJavaClass("java.util.Locale"))
                {
                    using (var locale = localeClass.CallStatic<AndroidJavaObject>("getDefault"))
                    {
                        _instance.SetLanguageType(locale.Call<string>("getLanguage"));
                    }
                }
            }
            
            return _instance;
        }
    }

    /// <summary>
    /// Null or empty input leaves the current language unchanged. "ko" or "ko_kr" in any case
    /// selects KR, and every other code, such as "en" or "ja", selects EN.
    /// </summary>
    private void SetLanguageType(string local_language){
        if(string.IsNullOrEmpty(local_language)){
            return;
        }

        string temp_language = local_language.ToLower();
        if(temp_language.Equals("ko") || temp_language.Equals("ko_kr"))
        {
            Global.currentLanguageType = Global.LanguageTypes.KR;
        }else
        {
            Global.currentLanguageType = Global.LanguageTypes.EN;
        }
    }

    /// <summary>
    /// Each of these callbacks only forwards to Global.sceneController, which must be set before
    /// any of them fire.
    /// </summary>
    public void SuccessPurchase(string p_id)
    {
        Global.sceneController.PurchaseInAppItemSucceeded(p_id);
    }

    public void SuccessConnectARMService()
    {
        Global.sceneController.SuccessConnectARMService();
    }

    public void FailedIAPLibInit()
    {
        Global.sceneController.FailedIAPLibInit ();
    }

    public void SuccessItemAuthInfo(string p_id)
    {
        Global.sceneController.SuccessItemAuthInfo(p_id);
    }

    public void FailedItemAuthInfo(string p_id)
    {
        Global.sceneController.FailedItemAuthInfo(p_id);
    }

    public void FailedByNetwork()
    {
        Global.sceneController.FailedByNetwork ();
    }

    public void onDlgError()
    {
        Global.sceneController.CloseLoading();
    }

    /// <summary>
    /// Matches the enum names case-insensitively, so "FACEBOOK" selects Facebook. An unknown name
    /// shows nothing.
    /// </summary>
    public void SNSDialogConfirmed(string snsType)
    {
        if (snsType.ToLower().Equals(Global.SNSType.Facebook.ToString().ToLower())) {
            Global.sceneController.ShowSNSPostUpdate (Global.SNSType.Facebook);
        }
        if (snsType.ToLower().Equals(Global.SNSType.Twitter.ToString().ToLower())) {
            Global.sceneController.ShowSNSPostUpdate (Global.SNSType.Twitter);
        }
    }
}
