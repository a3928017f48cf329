// SlotScene: the save slots (0 campaign, 1 survival), the delete, survival-unlock and Facebook-page
// panels with their texts, and the achievement list with its row prefabs.
using UnityEngine;

public static partial class Scenes
{
    static void Slot()
    {
        // Every array is indexed by slot (0, 1): the default length of 2.
        SlotSceneController slot = Controller<SlotSceneController>();
        // Index 1 is the last one read here, so an array shorter than two entries would throw.
        for (int i = 0; i < 2; i++)
            Under(slot.slotInformationPanels[i], slot.chapterNumberLabels[i], slot.stageNumberLabels[i], slot.timeTexts[i],
                slot.timeLabels[i], slot.stageTexts[i], slot.goldBarCountLabels[i], slot.toBeContinuedTexts[i],
                slot.deleteButtons[i], slot.deleteButtonLabels[i]);
        // Only the campaign slot gets the all-missions text, and only the survival slot gets the
        // best kill count.
        Under(slot.slotInformationPanels[0], slot.allMissionCompletedText);
        Under(slot.slotInformationPanels[1], slot.bestKillsCountLabel);
        // The completed-missions message is a fixed literal assigned straight to the label.
        slot.allMissionCompletedText.Text = "All Missions Completed.";
        // Each dialog panel gathers its own texts: delete asks with yes and no answers, survival
        // unlock adds a restore label, and the Facebook page panel offers visit or cancel.
        Under(slot.askDeletePanel, slot.askDeleteText, slot.alertYesText, slot.alertNoText);
        Under(slot.purchaseSurvivalUnlockPanel, slot.purchaseSurvivalUnlockLabel, slot.survivalDescription, slot.restoreLabel);
        Under(slot.facebookPageLinkPanel, slot.facebookPageLinkVisitText, slot.facebookPageLinkCancelText, slot.facebookPageLinkDescriptionText);
        Under(slot.achievementPanel, slot.achievementScrollList, slot.achievementBackButton);

        // Of the eight row prefabs, one is a list item container, three are packed sprites
        // (background, lock, gold icon) and four are sprite texts.
        slot.achievementListItemContainerPrefab = Prefab(typeof(UIListItemContainer), "AchievementListItemContainer");
        slot.achievementBackgroundPrefab = Prefab(typeof(PackedSprite), "AchievementBackground");
        slot.achievementLockPrefab = Prefab(typeof(PackedSprite), "AchievementLock");
        slot.achievementTitleLabelPrefab = Prefab(typeof(SpriteText), "AchievementTitleLabel");
        slot.achievementDescriptionLabelPrefab = Prefab(typeof(SpriteText), "AchievementDescriptionLabel");
        slot.achievementProgressLabelPrefab = Prefab(typeof(SpriteText), "AchievementProgressLabel");
        slot.achievementGoldIconPrefab = Prefab(typeof(PackedSprite), "AchievementGoldIcon");
        slot.achievementGoldValueLabelPrefab = Prefab(typeof(SpriteText), "AchievementGoldValueLabel");
    }
}
