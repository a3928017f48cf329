// ChapterEndingScene: the chapter's ending, with the all-missions banner that unlocks survival.
public static partial class Scenes
{
    static void ChapterEnding()
    {
        // Each of the three chapters gets an ending image array of three entries.
        ChapterEndingSceneController ending = Controller<ChapterEndingSceneController>(("chapter00EndingImages", 3), ("chapter01EndingImages", 3), ("chapter02EndingImages", 3));
        Under(ending.achievedAllMissionClearPanel, ending.achievedTitleLabel, ending.achievedGoldBarIcon, ending.achievedGoldBarRewardAmountLabel, ending.unlockMessageLabel);
        // Moving the panel's transform under achievedPanel carries the child transforms attached
        // just above along with it.
        ending.achievedAllMissionClearPanel.transform.parent = ending.achievedPanel.transform;
    }
}
