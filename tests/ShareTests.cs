using System;
using UnityEngine;
using Xunit;
using States = BattleSceneController.States;
using static Battle;
using static Play;

/// <summary>After a battle: sharing the result, the Facebook page prompt and the chapter ending,
/// each from the start command. The stages are won without aiming: a shooting range (stages 9, 19)
/// ends by itself, a night battle (29, 39, 79) falls to one nuke once its waves are out, and
/// survival ends when its base falls (a nuke first, for kills).</summary>
public class ShareTests
{
    public ShareTests() { Play.Fresh(); }

    /// <summary>From the start command: slot 0 (campaign) at the stage, or slot 1 (survival,
    /// unlocked), saved as a game leaves it (rifle and sniper rifle, a nuke, the base HP given); the
    /// title, the slot, the store's Done (campaign); the battle played to its score panel.</summary>
    static void Win(int slot, int stage, float baseHp = 1000)
    {
        SaveSlot(slot, stage, baseHp, 40, ("have_support_ammo_count_01_S", 1));
        if (slot == 1) PlayerPrefs.SetInt("survival_mode_unlocked", 1);
        FromStart(slot);
        Finish();
    }

    static void Finish()
    {
        if (Scene.state == States.BoobyTrap) Do("click OnTrapCompletedButtonClicked\nwait 1.5");
        if (Global.currentStageInfo.stageType != Global.StageTypes.ShootingRange)
        {
            Assert.True(Until(() => Global.currentSlotIdx == 1 ? Global.enemyUnitControllerList.Count >= 8
                : Field<int>("currentWaveIdx") >= Field<int>("totalWaveCount"), 60));
            Do("click OnSupportButtonClicked 1");
        }
        Assert.True(Until(() => Scene.state == States.Score, 300));
        Do("wait 3");
        Assert.Empty(Engine.Exceptions);
    }

    static string Kills(int kills) { return "I took down " + kills + " ghouls in survival mode!"; }

    [Fact]
    public void TheScorePanelSharesTheCampaignDayOnTwitterAndFacebook()
    {
        Win(0, 9);
        string day10 = "Held out to day 10 on Easy difficulty!";
        // Logged in or not, Twitter's button posts: the login comes back through the scene's
        // listener as the confirmation dialog, which the activity answers; the post is toasted.
        string twitter = Press("click OnTwitterButtonClicked");
        Assert.Contains("Twitter post: " + day10 + " #ghouls #defense #shooter by GARVONOR http://link.example/watchtower", twitter);
        Assert.Contains("Toast: " + Global.TwitterPostedText, twitter);
        Assert.True(TwitterAndroid.isLoggedIn());

        // Facebook's button only logs in when not logged in; logged in, it posts.
        bool loggedIn = FacebookAndroid.isSessionValid();
        Assert.Equal(loggedIn, Press("click OnFacebookButtonClicked").Contains("Facebook post:"));
        Assert.True(FacebookAndroid.isSessionValid());
        Assert.Contains("Facebook post: link=" + Global.FacebookPageLink + ", name=" + day10 + ", picture=", Press("click OnFacebookButtonClicked"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SurvivalSharesItsKillsAndARetriedBattleToastsEachPostOnce()
    {
        Win(1, 0, baseHp: 300);
        int kills = Field<int>("totalKillsCountInCurrentStage");
        Assert.True(kills > 0);
        string first = Press("click OnTwitterButtonClicked");
        Assert.Contains("Twitter post: " + Kills(kills) + " #ghouls #defense #shooter by GARVONOR http://link.example/watchtower", first);
        string facebook = Press("click OnFacebookButtonClicked");
        if (!facebook.Contains("Facebook post:")) facebook = Press("click OnFacebookButtonClicked"); // the first press logged in
        Assert.Contains("name=" + Kills(kills) + ", ", facebook);

        // The retried battle's listener takes the place of the first one's: a post shows as many
        // toasts as before (listeners left behind by other runs in this process add to both).
        Do("click OnSurvivalRertyButtoonClicked\nwait 4");
        Finish();
        kills = Field<int>("totalKillsCountInCurrentStage");
        string second = Press("click OnTwitterButtonClicked");
        Assert.Contains("Twitter post: " + Kills(kills) + " #ghouls", second);
        Func<string, int> toastsPerPost = s => Count(s, "Toast: " + Global.TwitterPostedText) / Count(s, "Twitter post:");
        Assert.Equal(toastsPerPost(first), toastsPerPost(second));
        Assert.Empty(Engine.Exceptions);
    }

    static int Count(string s, string part) { return s.Split(part).Length - 1; }

    [Fact]
    public void AfterDayTenThePagePromptsAndVisitGivesTheFanAchievementBackInTheGame()
    {
        Win(0, 9);
        Do("click OnContinueButtonClicked\nwait 1");
        string shown = Show();
        Assert.Contains("facebookPageLinkDescriptionText: " + string.Format(Localize.textBattleFacebookPageLinkDescription, 5), shown);
        Assert.Contains("facebookPageLinkVisitText: " + Localize.textBattleSNSVisit, shown);
        Assert.Contains("facebookPageLinkCancelText: " + Localize.textBattleSNSLater, shown);

        int gold = Global.totalGoldBarCount;
        Assert.Contains("OpenURL: " + Global.FacebookPageLink, Press("click OnFacebookPageLinkVisitButtonClicked\nwait 0.5"));
        Assert.Equal(1, Saved("is_achieved_00"));
        Assert.Equal(gold + 5, Saved("total_gold_bar_count"));
        Assert.Contains("messageLabel: [#ffae00]< Fan >[#ffffff]   " + Localize.textAchieved, Show());
        // The store opens once the banner has had its time (3.7 s).
        Do("wait 3");
        Assert.Equal("BattleScene", Engine.LoadedLevel);
        Do("wait 3");
        Assert.Equal("StoreScene", Engine.LoadedLevel);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ThePromptComesEveryTenDaysUpToItsCountUntilHadAndLaterGoesOnToTheStore()
    {
        // Day 30, the last of the three: Later closes the prompt and goes on; nothing is given.
        Win(0, 29);
        Do("click OnContinueButtonClicked\nwait 1");
        Assert.True(Scene.facebookPageLinkPanel.active);
        string later = Press("click OnFacebookPageLinkCancelButtonClicked");
        Assert.False(Scene.facebookPageLinkPanel.active);
        later += Press("wait 2");
        Assert.DoesNotContain("OpenURL", later);
        Assert.Contains("Scene: StoreScene", later);
        Assert.Equal(0, Saved("is_achieved_00"));

        // Day 40, past the count; day 20 with the achievement had: no prompt.
        foreach ((int stage, bool had) in new[] { (39, false), (19, true) })
        {
            Play.Fresh();
            if (had) PlayerPrefs.SetInt("is_achieved_00", 1);
            Win(0, stage);
            Do("click OnContinueButtonClicked\nwait 0.1");
            Assert.False(Scene.facebookPageLinkPanel.active);
            Assert.Contains("Scene: StoreScene", Press("wait 2"));
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ClearingTheChaptersLastStageOpensTheEndingWhichUnlocksSurvivalAndATapOpensTheTitle()
    {
        Win(0, 79);
        Assert.Equal(1, Saved("current_chapter_idx_S"));
        Assert.Equal(0, Saved("current_stage_idx_S"));
        int gold = Global.totalGoldBarCount;
        Do("click OnContinueButtonClicked\nwait 3.5");
        Assert.Equal("ChapterEndingScene", Engine.LoadedLevel);
        string shown = Show();
        Assert.Contains("achievedTitleLabel: [#ffae00]< Thanks for Playing >[#ffffff]   " + Localize.textAchieved, shown);
        Assert.Contains("unlockMessageLabel: " + Localize.textEndingRewardSurvivalUnlocked, shown);
        Assert.Equal(1, Saved("is_achieved_22"));
        Assert.Equal(gold + 30, Saved("total_gold_bar_count"));
        Assert.Equal(1, Saved("survival_mode_unlocked"));

        // The banner's time, then the thanks; a tap is taken after that.
        ChapterEndingSceneController ending = (ChapterEndingSceneController)Global.sceneController;
        Assert.True(ending.thanksText.IsHidden());
        Do("wait 4");
        Assert.False(ending.thanksText.IsHidden());
        Do("wait 3\ntap\nwait 3");
        Assert.Equal("TitleScene", Engine.LoadedLevel);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheEndingsContinueOpensTheStore()
    {
        Win(0, 79);
        Do("click OnContinueButtonClicked\nwait 3\nclick OnContinueButtonClicked\nwait 2");
        Assert.Equal("StoreScene", Engine.LoadedLevel);
        Assert.Empty(Engine.Exceptions);
    }
}
