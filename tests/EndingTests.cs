using UnityEngine;
using Xunit;

public class EndingTests
{
    public EndingTests() { Play.Fresh(); }

    [Fact]
    public void TheChapterEndingGivesItsAchievementUnlocksSurvivalAndATapOpensTitle()
    {
        Play.Boot("");
        Engine.LoadLevelNow("ChapterEndingScene");
        string output = Play.Then("wait 3\nshow");
        Assert.Contains("unlockMessageLabel: " + Localize.textEndingRewardSurvivalUnlocked, output);
        Assert.Equal(1, PlayerPrefs.GetInt("survival_mode_unlocked"));
        Assert.True(Global.isAchieved[(int)Global.AchievementTypes.CompleteAllMissions]);
        ChapterEndingSceneController ending = (ChapterEndingSceneController)Global.sceneController;
        Assert.True(ending.thanksText.IsHidden());
        Play.Then("wait 5");
        Assert.False(ending.thanksText.IsHidden());
        Assert.Contains("Scene: TitleScene", Play.Then("tap\nwait 3"));
    }

    [Fact]
    public void ContinueOpensTheStore()
    {
        Play.Boot("");
        Engine.LoadLevelNow("ChapterEndingScene");
        Assert.Contains("Scene: StoreScene", Play.Then("wait 1\nclick OnContinueButtonClicked\nwait 3"));
    }
}
