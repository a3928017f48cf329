/*
 * Base MonoBehaviour for scenes: Awake registers the instance in Global.sceneController and forces
 * an 800x480 full-screen resolution, which is applied again whenever the app resumes. Update sends
 * the Android back key to the virtual OnDeviceBackButtonClicked hook and shows queued achievement
 * panels one at a time. CheckAchievement grants each achievement once, saves it and its gold-bar
 * reward in PlayerPrefs, and hands it to ShowAchievement for display. The fade coroutines animate
 * the alpha of mainFadeFilter, and NextState starts a state coroutine by looking up its name
 * through reflection. Most virtual methods are empty hooks that derived controllers fill in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;

public class SceneController : MonoBehaviour
{
    public UIButton mainFadeFilter;
    public Transform[] relocateUIRoots;
    public Transform[] rescaleUIRoots;

    public PackedSprite tipBackground;
    public SpriteText tipText;
    
    /// <summary>
    /// Set to false when FadeOutScene starts and to true only when FadeInScene finishes;
    /// ShowFadeFilter leaves it unchanged.
    /// </summary>
    protected bool isFadeIn;
    protected enum SocicalToDoTypes
    {
        DoNothing,
        ShowLeaderBoard,
        ShowArchievements,
        Count,
    }
    protected SocicalToDoTypes socialTodo;
    /// <summary>
    /// Achievements waiting to be shown, filled by ShowAchievement and drained by Update one per
    /// frame, so panels appear in the order they were earned and never overlap.
    /// </summary>
    private Queue<Global.AchievementTypes> showAchievedPanelQueue = new Queue<Global.AchievementTypes>();

    public GameObject achievedPanel;
    /// <summary>
    /// Looked up lazily on the first ShowAchievement call; until then Update does not drain the
    /// queue.
    /// </summary>
    private AchievedPanelScript achievedPanelScript;

    protected virtual void Awake()
    {
        // Derived controllers that override Awake without calling base skip this resolution change
        // and the Global registration.
        Screen.SetResolution(800, 480, true);

        Global.sceneController = this;
    }

    void OnApplicationFocus()
    {
    }

    /// <summary>
    /// Unity calls this with false when the app resumes, so the toast, the resolution reset and the
    /// achievement check all run on resume. Because CheckAchievement acts only on the first grant,
    /// repeated resumes award the page-like achievement once.
    /// </summary>
    protected virtual void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus != true)
        {
            AndroidManager.Instance.Activity.Call("ShowToast", Global.ScreenAdjustmentText);
            Screen.SetResolution(800, 480, true);

            if (PlayerPrefs.GetInt("like_facebook_page", 0) == 1)
            {
                CheckAchievement(Global.AchievementTypes.LikeFacebookPage);
            }
        }
    }

    void OnApplicationQuit()
    {
    }

    protected virtual IEnumerator Start()
    {
        Time.timeScale = 1f;

        yield return null;
    }
    
    protected void Update()
    {
        // The back key is ignored while mainFadeFilter is active, which covers a running fade and
        // a filter shown by ShowFadeFilter(true).
        if (Application.platform == RuntimePlatform.Android && mainFadeFilter.gameObject.active == false)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                OnDeviceBackButtonClicked();
            }
        }

        // A new panel starts only after the previous one reports IsShow false, so a burst of
        // achievements is shown in sequence.
        if (null != achievedPanelScript && showAchievedPanelQueue.Count > 0 && achievedPanelScript.IsShow == false)
        {
            achievedPanelScript.Show(showAchievedPanelQueue.Dequeue());
        }
    }

    protected void UnloadUnusedAssets()
    {
        Debug.Log("Do Unload Assets");
        
        Resources.UnloadUnusedAssets();
        // Clears the Global request flag so the unload is not repeated until something sets the
        // flag again.
        Global.doUnloadUnusedAssets = false;
    }

    protected void ReScaleAllUIs()
    {
    }

    protected void RelocateAllUIs()
    {
    }

    /// <summary>
    /// Recursively multiplies the local x and y of every descendant by adjustValue and keeps z. For
    /// example, with 1.5, a child at (10, -4, 2) becomes (15, -6, 2). Each level's local offset is
    /// scaled once, so world positions scale uniformly around the root.
    /// </summary>
    private void AdjustLocalPositions(Transform parentTransform, float adjustValue)
    {
        foreach (Transform childTransform in parentTransform)
        {
            if (childTransform == parentTransform)
            {
                continue;
            }

            childTransform.localPosition = new Vector3(childTransform.localPosition.x * adjustValue, childTransform.localPosition.y * adjustValue, childTransform.localPosition.z);
            AdjustLocalPositions(childTransform, adjustValue);
        }
    }

    protected void ProcessLoadedAchievements(UnityEngine.SocialPlatforms.IAchievement[] achievements)
    {
        Debug.Log("ProcessLoadedAchievements");

        // An empty array is only logged; progress is still reported and the UI still opens.
        if( achievements.Length == 0)
        {
            Debug.Log("Error: no achievements found");
        }
        else{
            Debug.Log("Got " + achievements.Length + " achievements");
        }
        
        // Reports 100 percent for a fixed achievement ID. The callback runs asynchronously and
        // only logs, so ShowAchievementsUI is called without waiting for the result.
        Social.ReportProgress("Achievement01", 
                               100.0,
                              ( bool result ) => {
            if (result) {
                Debug.Log("Successfully reported achievement progress");
            }
            else {
                Debug.Log("Failed to report achievement");
            }
        });
       
        Social.ShowAchievementsUI();
    }

    protected IEnumerator ShowBanner()
    {
        Debug.Log("Wait Banner loading");

        yield return null;
    }

    public virtual void ShowOneShotMultiHitMessage(int multiHitCount)
    {

    }

    public virtual void ShowCriticalHitMessage()
    {

    }

    public virtual void ShowComboMessage()
    {

    }
    public virtual void ShowLandmineDetectedMessage()
    {

    }

    public virtual void ShowNoTntMessage()
    {

    }

    public virtual void OnShowDamage(float damage)
    {

    }

    public virtual void OnShowNukeFlash()
    {

    }

    public virtual void OnItemGet(Global.ItemTypes itemType)
    {

    }

    public virtual void OnDamaged(float damage)
    {

    }

    public virtual void OnEnemyCriticalHitted()
    {

    }

    public virtual void OnEnemyKilled(Global.UnitTypes unitType, int unitLevel)
    {

    }

    public virtual void OnFlyingTargetHitted(Global.FlyingTargetTypes targetType)
    {

    }

    public virtual void OnTargetBoardHitted(Global.TargetBoardTypes targetType)
    {

    }

    public virtual void OnFlyingTargetMissed()
    {

    }

    public virtual void ShakeCamera(Global.ShakeTypes shakeType)
    {

    }

    protected IEnumerator FadeOutScene()
    {
        // The scale of 1000 stretches the filter over the whole view, and the alpha is reset to 0
        // before fading. Writing to sharedMaterial changes every renderer that shares that
        // material.
        mainFadeFilter.transform.localScale = new Vector3(1000, 1000, 1f);
        mainFadeFilter.gameObject.SetActiveRecursively(true);
        mainFadeFilter.Hide(false);
        mainFadeFilter.renderer.sharedMaterial.color = new Color(mainFadeFilter.renderer.sharedMaterial.color.r, mainFadeFilter.renderer.sharedMaterial.color.g, mainFadeFilter.renderer.sharedMaterial.color.b, 0f);
        Color newColor = mainFadeFilter.renderer.sharedMaterial.color;

        isFadeIn = false;
        // At 0.8 alpha per second the fade takes about 1.25 s. The loop stops at alpha 1 or above
        // and leaves the filter opaque and active.
        while (newColor.a < 1f)
        {
            newColor.a += Time.deltaTime * 0.8f;
            mainFadeFilter.renderer.sharedMaterial.color = newColor;
            yield return null;
        }
    }

    protected IEnumerator FadeInScene()
    {
        mainFadeFilter.transform.localScale = new Vector3(1000, 1000, 1f);
        mainFadeFilter.gameObject.SetActiveRecursively(true);
        mainFadeFilter.Hide(false);
        // Assigning through material gives the renderer its own material instance, which
        // sharedMaterial then returns, so newColor starts at alpha 1.
        mainFadeFilter.renderer.material.color = new Color(mainFadeFilter.renderer.sharedMaterial.color.r, mainFadeFilter.renderer.sharedMaterial.color.g, mainFadeFilter.renderer.sharedMaterial.color.b, 1f);
        Color newColor = mainFadeFilter.renderer.sharedMaterial.color;

        // After about 1.25 s the alpha reaches 0 or below. The filter is then shrunk, deactivated
        // and hidden, so Update handles the back key again.
        while (newColor.a > 0f)
        {
            newColor.a -= Time.deltaTime * 0.8f;
            mainFadeFilter.renderer.material.color = newColor;
            yield return null;
        }

        mainFadeFilter.transform.localScale = Vector3.zero;
        mainFadeFilter.gameObject.SetActiveRecursively(false);
        mainFadeFilter.Hide(true);

        isFadeIn = true;
    }

    /// <summary>
    /// Shows or hides the filter instantly at full opacity, without animation.
    /// </summary>
    protected void ShowFadeFilter(bool show)
    {
        if (show == true)
        {
            mainFadeFilter.transform.localScale = new Vector3(1000, 1000, 1f);
            mainFadeFilter.gameObject.SetActiveRecursively(true);
            mainFadeFilter.Hide(false);
            mainFadeFilter.renderer.material.color = new Color(mainFadeFilter.renderer.sharedMaterial.color.r, mainFadeFilter.renderer.sharedMaterial.color.g, mainFadeFilter.renderer.sharedMaterial.color.b, 1f);
        }
        else
        {
            mainFadeFilter.transform.localScale = new Vector3(0f, 0f, 1f);
            mainFadeFilter.gameObject.SetActiveRecursively(false);
            mainFadeFilter.Hide(true);
        }
    }

    /// <summary>
    /// Returns true only when the achievement is newly granted. The PlayerPrefs key pads the index
    /// to two digits, so type 3 is saved under "is_achieved_03", and the reward is taken from
    /// achievementRewardAmountList at the same index.
    /// </summary>
    public bool CheckAchievement(Global.AchievementTypes achievementType)
    {
        if (Global.isAchieved[(int)achievementType] == false)
        {
            //notify achievement!!
            Global.isAchieved[(int)achievementType] = true;
            PlayerPrefs.SetInt("is_achieved_" + string.Format("{0:D2}", (int)achievementType), 1);

            Global.totalGoldBarCount += Global.achievementRewardAmountList[(int)achievementType];
            PlayerPrefs.SetInt("total_gold_bar_count", Global.totalGoldBarCount);

            // The reward is granted even when no panel is assigned; only the display is skipped.
            // CompleteAllMissions goes to a separate hook, which is empty in this class.
            if (null != achievedPanel)
            {
                if (achievementType == Global.AchievementTypes.CompleteAllMissions)
                {
                    ShowAchievementMissionAllCleared();
                }
                else
                {
                    ShowAchievement(achievementType);
                }
            }

            return true;
        }

        return false;
    }

    public virtual void ShowAchievement(Global.AchievementTypes achievementType)
    {
        if( null == achievedPanelScript )
        {
            achievedPanelScript = achievedPanel.GetComponent<AchievedPanelScript>();
        }

        // Display is deferred to Update, which dequeues once the panel is free.
        showAchievedPanelQueue.Enqueue(achievementType);
    }

    protected void NextState(string stateName)
    {
        // For example, "Ready" looks up "ReadyState". The method must be a non-public instance
        // method on the runtime type that takes no arguments and returns IEnumerator. If no such
        // method exists, stateMethod is null and Invoke throws.
        string nextStateName = stateName + "State";

        MethodInfo stateMethod = GetType().GetMethod(nextStateName, BindingFlags.NonPublic | BindingFlags.Instance);
        StartCoroutine((IEnumerator)stateMethod.Invoke(this, null));
    }

    public virtual UnitController DeployUnit(Global.UnitTypes unitType, int level, Global.CampTypes campType, bool isElite, Vector3 position, Quaternion rotation)
    {
        return null;
    }

    public virtual void DeployTrap(Global.TrapTypes trapType, Global.CampTypes campType, Vector3 position, Quaternion rotation)
    {

    }

    public virtual void DeployFlyingTarget(Global.FlyingTargetTypes targetType, Vector3 position, Quaternion rotation)
    {

    }

    public virtual void DeployTargetBoard(Global.TargetBoardTypes targetType, Global.TargetBoardActionTypes actionType, float moveAmount,
                                        float actionTime, int loopCount, Vector3 position, Quaternion rotation)
    {

    }

    public virtual GameObject DeployWarhead(Global.WarheadTypes warheadType, Global.CampTypes campType, Vector3 position, Quaternion rotation)
    {
        return null;
    }

    public virtual void DeployItem(Global.ItemTypes itemType, Vector3 position, Quaternion rotation)
    {

    }

    public virtual void DeployFlesh(Global.FleshTypes fleshType, Vector3 position, Quaternion rotation, Vector3 moveAngle, float moveForce)
    {

    }

    public virtual void DeployEffect(Global.EffectTypes effectType, Vector3 position, Quaternion rotation)
    {

    }

    public virtual void OnAchievementsButtonClicked()
    {
        Debug.Log("On Archievements Button Clicked");
    }

    public void OnLeaderboardButtonClicked()
    {
        // Only logs the local user id.
        Debug.Log("user id :" + Social.localUser.id + ":");
    }

    public virtual void OnDeviceBackButtonClicked()
    {

    }

    public virtual void ShowAchievementMissionAllCleared()
    {

    }

    public virtual void PurchaseInAppItemSucceeded(string p_id)
    {
        // Unknown IDs map to Count and are logged as an error. Money is added to the current slot,
        // so slot 2 is saved under "total_money_in_slot_02", and each branch saves PlayerPrefs
        // immediately.
        Global.InAppItemTypes l_itemTypes = findInAppItemTypes(p_id);
        switch (l_itemTypes)
        {
            case Global.InAppItemTypes.Money00:
                Global.totalMoneys[Global.currentSlotIdx] += Global.inAppItemAmounts[(int)l_itemTypes];
                PlayerPrefs.SetInt("total_money_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.totalMoneys[Global.currentSlotIdx]);
                PlayerPrefs.Save();
                break;
            case Global.InAppItemTypes.GoldBar00:
                Global.totalGoldBarCount += Global.inAppItemAmounts[(int)l_itemTypes];
                PlayerPrefs.SetInt("total_gold_bar_count", Global.totalGoldBarCount);
                PlayerPrefs.Save();
                break;
            case Global.InAppItemTypes.GoldBar01:
                Global.totalGoldBarCount += Global.inAppItemAmounts[(int)l_itemTypes];
                PlayerPrefs.SetInt("total_gold_bar_count", Global.totalGoldBarCount);
                PlayerPrefs.Save();
                break;
            case Global.InAppItemTypes.GoldBar02:
                Global.totalGoldBarCount += Global.inAppItemAmounts[(int)l_itemTypes];
                PlayerPrefs.SetInt("total_gold_bar_count", Global.totalGoldBarCount);
                PlayerPrefs.Save();
                break;

            case Global.InAppItemTypes.SurvivalUnlock:
                Global.survivalModeUnLocked = true;
                PlayerPrefs.SetInt("survival_mode_unlocked", 1);
                PlayerPrefs.Save();
                break;

            case Global.InAppItemTypes.Count:
                Debug.LogError("Product ID error.");
                break;
        }
    }

    /// <summary>
    /// Linear search in which an index in inAppBillingItemIDs is cast directly to the enum, so the
    /// ID array must list products in the enum's order. The first match wins, and no match returns
    /// Count.
    /// </summary>
    protected Global.InAppItemTypes findInAppItemTypes(string p_id)
    {
        Global.InAppItemTypes l_itemTypes = Global.InAppItemTypes.Count;

        for (int i = 0; i < Global.inAppBillingItemIDs.Length; i++)
        {
            if (Global.inAppBillingItemIDs[i].Equals(p_id))
            {
                l_itemTypes = (Global.InAppItemTypes)i;
                break;
            }
        }

        return l_itemTypes;
    }

    public virtual void SuccessConnectARMService()
    {
    }

    public virtual void FailedIAPLibInit()
    {
    }

    public virtual void SuccessItemAuthInfo(string p_id)
    {
    }

    public virtual void FailedItemAuthInfo(string p_id)
    {
    }

    public virtual void FailedByNetwork()
    {
    }

    public virtual void CloseLoading()
    {

    }

    public virtual void ShowSNSConfirmationDialog(Global.SNSType snsType)
    {

    }

    public virtual void ShowSNSPostUpdate(Global.SNSType snsType)
    {

    }

    /// <summary>
    /// Only sets the saved flag here; the achievement itself is granted by OnApplicationPause when
    /// the app resumes after the link opens.
    /// </summary>
    protected void GoToFacebookPage()
    {
        Application.OpenURL(Global.FacebookPageLink);

        if (Global.LikeFacebookPage == false)
        {
            PlayerPrefs.SetInt("like_facebook_page", 1);
            Global.LikeFacebookPage = true;
            PlayerPrefs.Save();
        }
    }
}
