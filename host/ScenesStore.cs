// StoreScene in place of its scene file: StoreSceneController with its panels and the texts under
// them (the wheel's panel, the store's panel with its four tab panels, the alert and the purchase
// lock), the spin strip's mover and touch band seen by the UI camera, and the prefabs the store and
// its spin items instantiate, kept out of the scene.
using System;
using UnityEngine;

public static partial class Scenes
{
    static void Store()
    {
        StoreSceneController s = Controller<StoreSceneController>(
            ("tabTitleTextLabels", 4), ("tabPanels", 4), ("tabButtons", 4), ("tabButtonActiveImages", 4),
            ("weaponCategoryButtons", 6), ("weaponCategoryPictures", 6), ("inAppItemPictureSprites", 5));

        // The prefabs of the cards, each with the component the code takes from its copies.
        foreach ((string field, Type type) in new[] {
            ("itemTitleLabelPrefab", typeof(SpriteText)), ("scrollItemSupportPrefab", typeof(UIListItem)),
            ("scrollItemEtcPrefab", typeof(UIListItem)), ("ammoIconPrefab", typeof(PackedSprite)),
            ("damageLabelPrefab", typeof(SpriteText)), ("damageTextPrefab", typeof(SpriteText)),
            ("coinIconSmallPrefab", typeof(PackedSprite)), ("goldBarIconSmallPrefab", typeof(PackedSprite)),
            ("priceLabelPrefab", typeof(SpriteText)), ("buyButtonPrefab", typeof(UIButton)),
            ("levelLabelPrefab", typeof(SpriteText)), ("ammoCountLabelPrefab", typeof(SpriteText)),
            ("maxAmmoCountLabelPrefab", typeof(SpriteText)), ("ammoUnitCountLabelPrefab", typeof(SpriteText)),
            ("commentLabelPrefab", typeof(SpriteText)) })
            SetPrefab(s, field, Prefab(type, field.Replace("Prefab", "")));

        // A spin item: its sprite's width is the strip's step and its height widens the touch band.
        SetPrefab(s, "spinItemPrefab", Prefab(typeof(PackedSprite), "spinItem", go =>
        {
            PackedSprite sprite = go.GetComponent<PackedSprite>();
            sprite.width = sprite.height = 100;
            SpinItem item = go.AddComponent<SpinItem>();
            item.spinItemPicturesPrefab = Prefab(typeof(PackedSprite), "spinItemPictures");
            item.spinItemLabelPrefab = Prefab(typeof(SpriteText), "spinItemLabel");
        }));

        // The UI camera looks at the panels from 300 units back, so the touch band around the strip
        // is the middle of the screen (y 171 to 309).
        s.uiCamera.transform.position = new Vector3(0, 0, -300);
        for (int k = 0; k < 6; k++) s.weaponCategoryButtons[k].transform.localPosition = new Vector3(-300, 150 - 50 * k, 0);

        Under(s.gamblePanel, s.spinMover.transform, s.flickBoundTop.transform, s.flickBoundBottom.transform, s.gamblePanelExitButton,
            s.bottomMessageLabel, s.remainCoinsLabel, s.readyText, s.spinResultPanel.transform);
        Under(s.spinResultPanel, s.earnedSpinItemLabel, s.earnedSpinItemPictures);

        Under(s.storePanel, s.totalMoneyLabel, s.totalGoldBarCountLabel, s.baseHpLabel);
        for (int k = 0; k < 4; k++)
        {
            Under(s.tabButtons[k].gameObject, s.tabTitleTextLabels[k], s.tabButtonActiveImages[k]);
            Under(s.storePanel, s.tabButtons[k], s.tabPanels[k].transform);
        }

        GameObject weapons = s.tabPanels[0];
        Under(weapons, s.weaponCategoryPanel, s.weaponCategoryActiveBar, s.currentLevelWeaponPanel.transform, s.nextLevelWeaponPanel.transform,
            s.equipButton.transform, s.unEquipButton.transform, s.upgradePanel.transform, s.haveWeaponPanel.transform, s.haveNotWeaponPanel.transform);
        Under(weapons, s.weaponCategoryButtons);
        Under(weapons, s.weaponCategoryPictures);
        Under(s.currentLevelWeaponPanel, s.currentLevelWeaponPictures, s.weaponNameLabel, s.damageRatingText, s.damageRatingLabel,
            s.accuracyRatingText, s.accuracyRatingLabel, s.capacityRatingText, s.capacityRatingLabel);
        Under(s.nextLevelWeaponPanel, s.nextLevelWeaponPictures, s.nextLevelWeaponCurrencyIcon, s.nextLevelWeaponPriceLabel);
        Under(s.equipButton, s.equipText);
        Under(s.haveWeaponPanel, s.ammoCountLabel, s.maxAmmoCountLabel, s.ammoBuyPanel.transform);
        Under(s.ammoBuyPanel, s.ammoPriceLabel, s.ammoBuyLabel);
        Under(s.haveNotWeaponPanel, s.weaponCurrencyIcon, s.weaponPriceLabel, s.weaponBuyText);
        Under(s.upgradePanel, s.upgradeWeaponPictures, s.upgradeNameLabel, s.upgradeDamageRatingText, s.upgradeDamageRatingLabel,
            s.upgradeAccuracyRatingText, s.upgradeAccuracyRatingLabel, s.upgradeCapacityRatingText, s.upgradeCapacityRatingLabel,
            s.upgradeCurrencyIcon, s.upgradePriceLabel, s.upgradeOkText, s.upgradeCancelText);

        Under(s.tabPanels[1], s.supportScrollList);
        Under(s.tabPanels[1], s.trapPictureSprites);
        Under(s.tabPanels[1], s.supportPictureSprites);
        Under(s.tabPanels[1], s.assistancePictureSprites);
        Under(s.tabPanels[2], s.maintainScrollList);
        Under(s.tabPanels[2], s.maintainPictureSprites);
        Under(s.tabPanels[3], s.extraScrollList);
        Under(s.tabPanels[3], s.inAppItemPictureSprites);

        Under(s.alertPanel, s.equipAlertText, s.okText);
        Under(s.inAppLockFilter, s.inAppPurchaseMsgLabel);
    }
}
