/*
 * Shows an achievement banner. Show fills in the title and gold reward text, slides the background
 * down, holds it there, then slides it back and clears IsShow when the return tween ends.
 */
using UnityEngine;

public class AchievedPanelScript : MonoBehaviour {

    public PackedSprite background;
    public SpriteText messageLabel;
    public SpriteText goldAmountLabel;

    public bool IsShow
    {
        get;
        private set;
    }

    /// <summary>
    /// Both lists are indexed by the enum's integer value. Both tweens are queued now. The 2.35 s
    /// delay lets the 0.35 s slide-in finish and hold for 2 s, so IsShow stays true for about 3.7
    /// s.
    /// </summary>
    internal void Show(Global.AchievementTypes achievementType)
    {
        messageLabel.Text = string.Format("[#ffae00]< {0} >[#ffffff]   {1}", Global.achievementTitleList[(int)achievementType], Localize.textAchieved);
        goldAmountLabel.Text = string.Format("+ {0}", Global.achievementRewardAmountList[(int)achievementType]);

        IsShow = true;
        
        iTween.MoveTo(background.gameObject, iTween.Hash(
            "y",
            -(background.height * 0.9f),
            "islocal",
            true,
            "easetype",
            iTween.EaseType.linear,
            "time",
            0.35f
            ));

        iTween.MoveTo(background.gameObject, iTween.Hash(
            "y",
            0,
            "islocal",
            true,
            "delay",
            2.35f,
            "easetype",
            iTween.EaseType.linear,
            "oncompletetarget",
            this.gameObject,
            "oncomplete",
            "OnAchievementBoardClosed",
            "time",
            1.35f));
    }

    /// <summary>
    /// iTween calls this by name on this GameObject as the return tween's oncomplete, so renaming
    /// it leaves IsShow stuck at true.
    /// </summary>
    void OnAchievementBoardClosed()
    {
        IsShow = false;
    }
}
