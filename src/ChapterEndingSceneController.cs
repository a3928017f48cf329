/*
 * Plays the chapter ending: Start fades the scene in with the ending music while the
 * mission-completed text drifts upward, checks the CompleteAllMissions achievement, then fades in
 * the thanks text and waits for a press to return to the title. ShowAchievementMissionAllCleared
 * saves the survival unlock to PlayerPrefs and runs a 3.3 s panel animation, shorter than the 4 s
 * Start waits after a successful check.
 */
using UnityEngine;
using System.Collections;

public class ChapterEndingSceneController : SceneController
{
	public PackedSprite[] chapter00EndingImages;
	public PackedSprite[] chapter01EndingImages;
	public PackedSprite[] chapter02EndingImages;
	
	public UIButton continueButton;
	public UIButton toBeContinuedButton;
	public SpriteText missionCompletedText;
	public SpriteText thanksText;

	// 도전과제 전체 클리어
	public GameObject achievedAllMissionClearPanel;
	public SpriteText achievedTitleLabel;
	public PackedSprite achievedGoldBarIcon;
	public SpriteText achievedGoldBarRewardAmountLabel;
	public SpriteText unlockMessageLabel;

	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override IEnumerator Start()
	{
		base.Start();
		
		achievedPanel.SetActiveRecursively(false);
		
		Global.soundManager.PlayBgm(SoundManager.BgmTypes.EndingMusic);
		
		thanksText.Hide(true);
		
		iTween.Stop(missionCompletedText.gameObject);
		iTween.MoveBy(missionCompletedText.gameObject, iTween.Hash("y", 1, "time", 3));	

		yield return StartCoroutine(FadeInScene());
		
		// 도전과제 Thanks For Playing 전체 달성 체크
		if (CheckAchievement(Global.AchievementTypes.CompleteAllMissions))
		{
			yield return new WaitForSeconds(4f);
			achievedPanel.SetActiveRecursively(false);
		}

		thanksText.Hide(false);
		// The fade takes 3 s and Start waits the same 3 s, so presses count only once the text has
		// faded in.
		iTween.FadeFrom(thanksText.gameObject, iTween.Hash("alpha", 1, "amount", 0, "easetype", iTween.EaseType.linear, "time", 3));
		
		yield return new WaitForSeconds(3f);

		while (true)
		{
			yield return null;

			// The button is polled every frame; holding mouse button 0 starts the title transition
			// once and leaves the loop so it is not started again.
			if (Input.GetMouseButton(0))
			{
				StartCoroutine(ToTitleScene());
				break;
			}
		}
	}
	
	public void OnContinueButtonClicked()
	{
		StartCoroutine(ToStoreScene());
	}	
	
	public void OnToBeContinuedButtonClicked()
	{
		StartCoroutine(ToTitleScene());
	}
	
	IEnumerator ToTitleScene()
	{
		// Both loaders wait one frame, fade out, then load the scene by name.
		yield return null;
		
		yield return StartCoroutine(FadeOutScene());
		
		Application.LoadLevel("TitleScene");		
	}
	
	IEnumerator ToStoreScene()
	{
		yield return null;
		
		yield return StartCoroutine(FadeOutScene());
		
		Application.LoadLevel("StoreScene");
	}
	
	// 도전과제 전체 클리어(OnAchievementMissionAllCleared -> ShowAchievementMissionAllCleared)
	public override void ShowAchievementMissionAllCleared()
	{		
		achievedPanel.SetActiveRecursively(true);		
		achievedTitleLabel.Text = string.Format("[#ffae00]< {0} >[#ffffff]   {1}", Global.achievementTitleList[(int)Global.AchievementTypes.CompleteAllMissions], Localize.textAchieved);

		achievedGoldBarRewardAmountLabel.Text = string.Format("+ {0}", Global.achievementRewardAmountList[(int)Global.AchievementTypes.CompleteAllMissions]);
		unlockMessageLabel.Text = Localize.textEndingRewardSurvivalUnlocked;
		achievedGoldBarIcon.Hide(true);
		// The reward amount is written, but its icon and label stay hidden, so only the title and
		// the unlock message appear.
		achievedGoldBarRewardAmountLabel.Hide(true);
		
		// Unlocked Survival Mode
		PlayerPrefs.SetInt("survival_mode_unlocked", 1);
		
		// The panel starts at 0.8 scale, grows to full size in 0.5 s while fading in over 0.8 s,
		// then after a 2.8 s delay fades out in 0.3 s and shrinks back in 0.5 s, finishing at 3.3
		// s.
		achievedAllMissionClearPanel.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		iTween.FadeFrom(achievedAllMissionClearPanel.gameObject, iTween.Hash("alpha", 1, "amount", 0, "easetype", iTween.EaseType.linear, "time", 0.8f));
		iTween.ScaleTo(achievedAllMissionClearPanel.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.5f));
		iTween.FadeTo(achievedAllMissionClearPanel.gameObject, iTween.Hash("alpha", 0, "easetype", iTween.EaseType.linear, "delay", 2.8f, "time", 0.3));
		iTween.ScaleTo(achievedAllMissionClearPanel.gameObject, iTween.Hash("x", 0.8f, "y", 0.8f, "delay", 2.8f, "time", 0.5f));
	}
}
