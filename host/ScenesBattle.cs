// BattleScene in place of its scene file: BattleSceneController with its panels and the texts under
// them, the hero at its post with the cameras as its children, the points the code finds by tag and
// its transform fields laid out as a field (enemies spawn on the line x = -100 between z = -40 and
// 40 and march along +x on the base at the front line x = 70; the hero's posts look down on them
// from x = 140), and the prefabs: those of the controller's prefab fields and those Resources.Load
// hands out (StageBackgrounds/..., Units/<UnitType>), each built out of the scene.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    /// <summary>Every clip name the units' code plays or sets the speed of.</summary>
    static readonly string[] UnitClips = { "March", "Rush", "PrimaryAttack", "Idle", "NormalDie", "HeadShotDie", "Hit", "Appear", "Summon", "DigUp", "DigDown", "LookAround" };

    /// <summary>
    /// Builds BattleScene in a fixed order. Controller&lt;T&gt; first fills every empty field, and
    /// every later step reads those fields. Then come positions and tags, the hero and cameras, the
    /// HUD and panel hierarchy, and the button bindings. Last, SetPrefab replaces blank prefab
    /// fields with built prefabs.
    /// </summary>
    static void Battle()
    {
        // Each pair names an array field and its length. Any other array of objects gets Fill's
        // default length of 2, so the loops below over the flying-target shooters, defenseLines
        // and comboBackgrounds run to 2, and heroBattlePointTransforms and changeWeaponButtons use
        // only indices 0 and 1. enemyButtons gets one entry for each Global.UnitTypes value below
        // Count.
        BattleSceneController b = Controller<BattleSceneController>(
            ("enemyButtons", (int)Global.UnitTypes.Count), ("scoreTexts", 5), ("scoreLabels", 5), ("helpBattlePanels", 3),
            ("tutorialArrows", 7), ("targetBoardLine00AppearPoints", 5), ("targetBoardLine01AppearPoints", 5),
            ("targetBoardLine02AppearPoints", 5), ("targetBoardLine03AppearPoints", 5), ("targetBoardLine04AppearPoints", 5),
            ("targetBoardLine05AppearPoints", 5));

        // The field: the points found by tag and the controller's transform fields.
        BattlePlace(b.frontLinePointTransform, 70, 0, 0).gameObject.tag = "FrontLinePoint";
        // A yaw of 90 degrees turns a transform's forward (+z) to +x, so the spawn points face
        // along +x toward the front line at x = 70.
        Quaternion towardBase = Quaternion.Euler(0, 90, 0);
        // The forward and backward spawn points are the two ends of the spawn line at x = -100: z
        // = 40 and z = -40.
        BattlePlace(b.unitSpawnForwardPointTransform, -100, 0, 40).rotation = towardBase;
        BattlePlace(b.unitSpawnBackwardPointTransform, -100, 0, -40).rotation = towardBase;
        b.unitSpawnForwardPointTransform.gameObject.tag = "UnitSpawnForwardPoint";
        b.unitSpawnBackwardPointTransform.gameObject.tag = "UnitSpawnBackwardPoint";
        BattlePlace(b.airCarrierSpawnPointTransform, -40, 50, -50);
        // Both spider side points sit at x = -100, z = 42, just past the forward end of the spawn
        // line, 10 units apart in height.
        BattlePlace(b.spiderSideSpawnTopPointTransform, -100, 12, 42);
        BattlePlace(b.spiderSideSpawnBottomPointTransform, -100, 2, 42);
        // A pitch of 90 degrees turns forward (+z) to straight down (-y), so this point, 100 units
        // up, faces the ground.
        BattlePlace(b.nukeSpawnPointTransform, -20, 100, 0).rotation = Quaternion.Euler(90, 0, 0);
        b.nukeSpawnPointTransform.gameObject.tag = "NukeDeployPoint";
        BattlePlace(b.starShellSpawnPointTransform, -20, 60, 0).gameObject.tag = "StarShellDeployBasePoint";
        // The barrel area is the box between these two corners: x from -30 to 40, z from -30 to
        // 30.
        BattlePlace(b.barrelAreaLeftBackwardPointTransoform, -30, 0, -30);
        BattlePlace(b.barrelAreaRightForwardPointTransoform, 40, 0, 30);
        BattlePlace(b.defaultLookAtPointTransform, 20, 14, 0);
        // The hero's two posts are 6 units apart along z, both at x = 140 and height 26.
        BattlePlace(b.heroBattlePointTransforms[0], 140, 26, 0);
        BattlePlace(b.heroBattlePointTransforms[1], 140, 26, 6);
        // The trap-shooting point is at height 1.7 over the origin, and the shooting-range point
        // is 70 units along -z at the same height.
        BattlePlace(b.heroTrapShootingPointTransform, 0, 1.7f, 0);
        BattlePlace(b.heroShootingRangePointTransform, 0, 1.7f, -70);
        BattlePlace(b.gunShootingRange.transform, 0, 0, -60);
        Transform[][] lines = { b.targetBoardLine00AppearPoints, b.targetBoardLine01AppearPoints, b.targetBoardLine02AppearPoints,
            b.targetBoardLine03AppearPoints, b.targetBoardLine04AppearPoints, b.targetBoardLine05AppearPoints };
        // Lays out six rows of five appear points at x = -20 + 10·col and z = -40 + 8·row. For row
        // 2, col 3 this gives (10, 0, -24), and the whole grid spans x -20..20 and z -40..0.
        for (int row = 0; row < lines.Length; row++)
            for (int col = 0; col < lines[row].Length; col++)
                BattlePlace(lines[row][col], -20 + 10 * col, 0, -40 + 8 * row);
        // Two shooters a side, at z = 30 and z = 35: left ones at x = -25, right ones at x = 25.
        for (int i = 0; i < 2; i++)
        {
            BattleShooter(b.leftFlyingTargetShooters[i], -25, 30 + 5 * i);
            BattleShooter(b.rightFlyingTargetShooters[i], 25, 30 + 5 * i);
        }
        // Each tuple becomes a new object whose name and tag are the same string. The stage-out
        // points bound the field from x -150 to 200, y -10 to 300 and z -80 to 80, and the bombing
        // points run from x = 60 to x = -100.
        foreach ((string tag, float x, float y, float z) in new[] {
            ("StageOutUpperPoint", 0f, 300f, 0f), ("StageOutBottomPoint", 0f, -10f, 0f), ("StageOutForwardPoint", 0f, 0f, 80f),
            ("StageOutBackwardPoint", 0f, 0f, -80f), ("StageOutLeftPoint", -150f, 0f, 0f), ("StageOutRightPoint", 200f, 0f, 0f),
            ("BombingStartPoint", 60f, 0f, 0f), ("BombingEndPoint", -100f, 0f, 0f) })
            BattlePlace(new GameObject(tag) { tag = tag }.transform, x, y, z);
        // Both defense lines are placed at the origin.
        for (int i = 0; i < 2; i++) BattlePlace(b.defenseLines[i].transform, 0, 0, 0);

        // The hero at its first post, the cameras following it; the main camera is the tagged one
        // the billboards face.
        GameObject hero = b.heroController.gameObject;
        hero.name = "Hero";
        // The hero takes post 0's world position, (140, 26, 0).
        hero.transform.position = b.heroBattlePointTransforms[0].position;
        b.mainCamera.gameObject.tag = "MainCamera";
        // Fill gave gunCameraTransform a blank object of its own. That object is destroyed, and
        // the field then names the gun camera's transform.
        Object.Destroy(b.gunCameraTransform.gameObject);
        b.gunCameraTransform = b.gunCamera.transform;
        // The parent is set before the local pose. Zeroing localPosition and localRotation
        // afterwards puts each camera and the head transform exactly on the hero's position and
        // facing.
        foreach (Transform t in new[] { b.mainCamera.transform, b.gunCamera.transform, b.heroHeadTransform })
        {
            t.parent = hero.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
        }

        // The HUD (the play panels slide and are never deactivated), with the base HP bar running
        // from its min point to its max point.
        Under(b.playPanelTop, b.remainAmmoCountLabel, b.totalAmmoCountLabel, b.weaponIcon, b.weaponNameLabel, b.baseHpFrame.transform,
            b.currentRecordLabel, b.bestRecordLabel, b.miniMapLeftTopPointTransform, b.miniMapRightBottomPointTransform);
        // baseHpFrame has just been put under playPanelTop, and its bar and end points go under
        // it. The local positions set below are therefore measured from the frame.
        Under(b.baseHpFrame, b.baseHpBarTransform, b.maxBaseHpPointTransform, b.minBaseHpPointTransform, b.maxBaseHpLabel, b.remainBaseHpLabel);
        // With the max point at local x = 4 and the min point at x = -4, the bar's range is 8
        // units wide. The bar starts at the max point.
        b.maxBaseHpPointTransform.localPosition = new Vector3(4, 0, 0);
        b.minBaseHpPointTransform.localPosition = new Vector3(-4, 0, 0);
        b.baseHpBarTransform.localPosition = new Vector3(4, 0, 0);
        // The minimap corners are at (-4, 8) and (4, 4), a box 8 wide and 4 high, local to
        // playPanelTop.
        b.miniMapLeftTopPointTransform.localPosition = new Vector3(-4, 8, 0);
        b.miniMapRightBottomPointTransform.localPosition = new Vector3(4, 4, 0);
        // A component array passes as Under's params list. Each of changeWeaponButtons,
        // supportButtons, supportCountLabels and supportCoolTimeGauges therefore goes under its
        // panel in a call of its own.
        Under(b.playPanelBottom, b.reloadButton);
        Under(b.playPanelBottom, b.changeWeaponButtons);
        Under(b.playPanelRight, b.tntButton, b.starShellButton, b.starShellCoolTimeGauge);
        Under(b.playPanelRight, b.supportButtons);
        Under(b.playPanelRight, b.supportCountLabels);
        Under(b.playPanelRight, b.supportCoolTimeGauges);

        // The panels, with their texts and buttons under them.
        Under(b.pausePanel, b.bgmButton, b.fxButton, b.vibrateButton,
            b.controlButton, b.swipeRateSensitivitySlider);
        // Both scoreTexts and scoreLabels have five entries. They join the buttons and texts under
        // scorePanel in separate calls.
        Under(b.scorePanel, b.continueButton, b.survivalRetryButton, b.resultSurvivalRetryText, b.snsNoticeText);
        Under(b.scorePanel, b.scoreTexts);
        Under(b.scorePanel, b.scoreLabels);
        Under(b.gameOverPanel, b.gameOverRewardText, b.gameOverRewardMoneyLabel);
        Under(b.bonusPanel, b.successInfoLabel, b.bonusMine, b.bonusTnt, b.bonusInfoLabel);
        // trapPanel gets four sub-panels plus the grid and the flow arrow. Each sub-panel then
        // gets its own children below, making a two-level hierarchy.
        Under(b.trapPanel, b.leftTrapPanel.transform, b.rightTrapPanel.transform, b.topTrapPanel.transform, b.bottomTrapPanel.transform,
            b.fieldGrid.transform, b.enemyFlowArrow.transform);
        Under(b.leftTrapPanel, b.trapSelectedBox, b.selectedTrapNameLabel, b.trapCommentLabel, b.trapDamageLabel, b.trapDamageText);
        Under(b.leftTrapPanel, b.trapButtons);
        Under(b.leftTrapPanel, b.trapPictures);
        Under(b.leftTrapPanel, b.trapNameTexts);
        Under(b.leftTrapPanel, b.remainTrapCountLabels);
        Under(b.leftTrapPanel, b.totalTrapCountLabels);
        Under(b.rightTrapPanel, b.enemySelectedBox.transform);
        Under(b.rightTrapPanel, b.enemyButtons);
        Under(b.topTrapPanel, b.noteCommentLabel);
        Under(b.bottomTrapPanel, b.trapCompleteButton, b.trapCompletedButtonText);
        Under(b.enemyInfoPanel, b.enemyInfoPicture, b.enemyHpLabel, b.enemyAttackLabel, b.enemySpeedLabel, b.enemyCommentLabel);
        Under(b.alertPanel, b.alertText, b.alertOkText);
        Under(b.gogglePanel, b.leftGoggleFrame, b.rightGoggleFrame);
        Under(b.notAllowedIndoorsBackground, b.notAllowedIndoorsText);
        Under(b.criticalHitBackground, b.criticalHitText);
        // comboBackgrounds, comboTexts and comboCountLabels are paired by index, and each has
        // Fill's default length of 2.
        for (int i = 0; i < 2; i++) Under(b.comboBackgrounds[i], b.comboTexts[i].transform, b.comboCountLabels[i]);
        // helpBattlePanels was given three entries. The help texts go under the third one.
        Under(b.helpBattlePanels[2], b.helpPauseText, b.helpTriggerText, b.helpReloadAmmoText, b.helpChangeWeaponText, b.helpAirSupportText,
            b.helpAmmoCountText, b.helpBaseHpText, b.helpTntText, b.helpAimingText, b.helpPlayerBaseText);
        Under(b.facebookPageLinkPanel, b.facebookPageLinkVisitText, b.facebookPageLinkCancelText, b.facebookPageLinkDescriptionText);

        // The buttons the scene file binds to the controller's handlers, so `click NAME` presses them
        // (not while hidden, inactive or disabled): reload, next and previous weapon, Continue on the
        // score panel, and Try Again and Exit on the game-over panel, which have no fields.
        Bind(b.reloadButton, b, "OnReloadAmmoButtonClicked");
        // Index 0 of changeWeaponButtons is bound to next weapon and index 1 to previous.
        Bind(b.changeWeaponButtons[0], b, "OnNextWeaponButtonClicked");
        Bind(b.changeWeaponButtons[1], b, "OnPrevWeaponButtonClicked");
        Bind(b.continueButton, b, "OnContinueButtonClicked");
        Under(b.continueButton.gameObject, b.resultContinueText);
        // The try-again and exit buttons exist only here, under gameOverPanel, because the
        // controller has no fields for them. Each result text goes under its button's object.
        Under(BattleButton(b, b.gameOverPanel, "tryAgainButton", "OnTryAgainButtonClicked").gameObject, b.resultTryAgainText);
        Under(BattleButton(b, b.gameOverPanel, "exitButton", "OnExitButtonClicked").gameObject, b.resultExitText);

        // The prefabs of the controller's fields.
        GameObject fireball = BattleWarhead<FireballWarheadController>("FireballWarhead", false, Global.DamageTypes.Burst, 1.5f, 0, w =>
            w.fireballBillboard = BattleBillboard(BattleChild(w.gameObject, "Billboard", Vector3.zero), false));
        // A blast size of 0 leaves the fireball without a damageCollider. Its billboard is built
        // with oneShot false, so it loops over 4 frames.
        SetPrefab(b, "fireballWarheadPrefab", fireball);
        // Arguments after the name are gravity, damage type, body cube size and blast cube size.
        // For example, the grenade falls, has a 1-unit body and a 12-unit blast.
        SetPrefab(b, "grenadeWarheadPrefab", BattleWarhead<WarheadController>("GrenadeWarhead", true, Global.DamageTypes.Burst, 1, 12));
        SetPrefab(b, "rocketLauncherWarheadPrefab", BattleWarhead<WarheadController>("RocketLauncherWarhead", false, Global.DamageTypes.Burst, 1, 16));
        SetPrefab(b, "bombingWarheadPrefab", BattleWarhead<BombingWarheadController>("BombingWarhead", true, Global.DamageTypes.Burst, 1.5f, 14));
        // The nuke is the one warhead with damage type Nuke. It has a 3-unit body and no blast
        // collider.
        SetPrefab(b, "nukeWarheadPrefab", BattleWarhead<NukeWarheadController>("NukeWarhead", false, Global.DamageTypes.Nuke, 3, 0));
        SetPrefab(b, "stoneWarheadPrefab", BattleWarhead<WarheadController>("StoneWarhead", true, Global.DamageTypes.Burst, 1.5f, 0));
        SetPrefab(b, "scorpionWarheadPrefab", BattleWarhead<WarheadController>("ScorpionWarhead", true, Global.DamageTypes.Burst, 1.5f, 0));
        SetPrefab(b, "bombermanWarheadPrefab", BattleWarhead<WarheadController>("BombermanWarhead", true, Global.DamageTypes.Burst, 1.5f, 0));
        SetPrefab(b, "starShellWarheadPrefab", BattleWarhead<StarShellWarheadController>("StarShellWarhead", false, Global.DamageTypes.Burst, 1, 0, w =>
            w.starShellBillboard = BattleBillboard(BattleChild(w.gameObject, "Billboard", Vector3.zero), false)));

        // The barrel's body box is 2×3×2 and its blast box 20×6×20, both centred 1.5 up.
        SetPrefab(b, "barrelPrefab", BattleMade("Barrel", go =>
        {
            BarrelController barrel = go.AddComponent<BarrelController>();
            barrel.useGravity = true;
            barrel.bodyCollider = BattleBox(BattleChild(go, "Body", Vector3.zero), new Vector3(0, 1.5f, 0), new Vector3(2, 3, 2));
            barrel.damageCollider = BattleBox(BattleChild(go, "Blast", Vector3.zero), new Vector3(0, 1.5f, 0), new Vector3(20, 6, 20));
            barrel.modelAxisTransform = BattleChild(go, "ModelAxis", new Vector3(0, 1.5f, 0)).transform;
        }));
        // The coin's box collider sits on the root itself rather than on a child.
        SetPrefab(b, "coinItemPrefab", BattleMade("CoinItem", go =>
        {
            go.AddComponent<ItemController>().useGravity = true;
            BattleBox(go, new Vector3(0, 1.5f, 0), new Vector3(3, 3, 3));
        }));
        // Tnt's blast box is 24 wide and the mine's 12. Both are 4 high and centred 2 up.
        SetPrefab(b, "tntPrefab", BattleTrap<TntController>("Tnt", 24));
        SetPrefab(b, "minePrefab", BattleTrap<MineController>("Mine", 12));
        // The detect box is 10×4×10. The min and max points sit 8 units either side along z.
        SetPrefab(b, "mineFieldPrefab", BattleMade("MineField", go =>
        {
            MineFieldController mines = go.AddComponent<MineFieldController>();
            mines.detectCollider = BattleBox(BattleChild(go, "Detect", Vector3.zero), new Vector3(0, 2, 0), new Vector3(10, 4, 10));
            mines.minDetectPointTransform = BattleChild(go, "MinDetectPoint", new Vector3(0, 0, -8)).transform;
            mines.maxDetectPointTransform = BattleChild(go, "MaxDetectPoint", new Vector3(0, 0, 8)).transform;
        }));
        // Each prefab is named from the enum value, for example "BonusTargetBoard". Its box is
        // thin along z: 4×4×0.5.
        foreach ((string field, Global.TargetBoardTypes type) in new[] { ("normalTargetBoardPrefab", Global.TargetBoardTypes.Normal),
            ("bonusTargetBoardPrefab", Global.TargetBoardTypes.Bonus), ("dangerTargetBoardPrefab", Global.TargetBoardTypes.Danger) })
            SetPrefab(b, field, BattleMade(type + "TargetBoard", go =>
            {
                go.AddComponent<TargetBoardController>().targetBoardType = type;
                BattleBox(go, new Vector3(0, 2, 0), new Vector3(4, 4, 0.5f));
            }));
        // The names follow the enum, for example "FleshHand00".
        foreach ((string field, Global.FleshTypes type) in new[] { ("fleshHand00Prefab", Global.FleshTypes.Hand00), ("fleshHand01Prefab", Global.FleshTypes.Hand01),
            ("fleshLeg00Prefab", Global.FleshTypes.Leg00), ("fleshLeg01Prefab", Global.FleshTypes.Leg01) })
            SetPrefab(b, field, BattleMade("Flesh" + type, go => go.AddComponent<FleshController>().fleshType = type));
        // The effects: the sprite-sheet ones (those DeployEffect starts) play once and go back to
        // the pool; the others stay where they were put.
        foreach (string field in new[] { "groundExplosionSmallEffectPrefab", "rocketGroundExplosionEffectPrefab", "tntGroundExplosionEffectPrefab",
            "barrelExplosionEffectPrefab", "explosionSmallEffectPrefab", "grenadeExplosionEffectPrefab", "rocketExplosionEffectPrefab",
            "grenadeLauncherShotSmokeEffectPrefab", "rocketLauncherShotSmokeEffectPrefab" })
            SetPrefab(b, field, BattleMade(field.Replace("Prefab", ""), go => BattleBillboard(go, true)));
        // These effects get only an EffectController, with no billboard or renderer.
        foreach (string field in new[] { "nukeExplosionPrefab", "bulletSparkEffectPrefab", "burstEffectPrefab", "rocketLauncherShotEffectPrefab",
            "bloodSplatEffectPrefab", "bloodGroundEffectPrefab", "groundBulletSpatterEffectPrefab", "wizardDieFlameEffectPrefab",
            "explosionParticlePrefab", "groundExplosionParticlePrefab", "targetBoardSpatterParticlePrefab", "wallSpatterParticlePrefab",
            "rocketBoosterEffectPrefab", "spiderBornParticlePrefab", "wizardDieParticleEffectPrefab", "dustOneShotParticleEffectPrefab" })
            SetPrefab(b, field, BattleMade(field.Replace("Prefab", ""), go => go.AddComponent<EffectController>()));
        // Passing null as the build action gives a bare object; BattleMade skips a null action.
        SetPrefab(b, "flashBangEffectPrefab", BattleMade("FlashBangEffect", null));
        // The executers of the support buttons (bombing, nuke) and of the star shell.
        SetPrefab(b, "supportExecuterPrefabs", new[] {
            BattleExecuter<BombingExecuterController>("BombingExecuter", Global.ExecuterTypes.Bombing),
            BattleExecuter<NukeExecuterController>("NukeExecuter", Global.ExecuterTypes.Nuke) });
        // supportExecuterPrefabs is set just above with bombing at index 0 and nuke at index 1.
        // The star shell executer has a field of its own.
        SetPrefab(b, "starShellExecuterPrefab", BattleExecuter<StarShellExecuterController>("StarShellExecuter", Global.ExecuterTypes.StarShell));
        // The UI pieces made by the code.
        SetPrefab(b, "trapInstallButtonPrefab", BattleMade("TrapInstallButton", go => { go.AddComponent<Renderer>(); go.AddComponent<UIButton>(); }));
        // The marks go in array order: MineMark at index 0, TntMark at index 1.
        SetPrefab(b, "trapMarkPrefabs", new[] { Prefab(typeof(PackedSprite), "MineMark"), Prefab(typeof(PackedSprite), "TntMark") });
        SetPrefab(b, "clayResultMarkPrefab", Prefab(typeof(PackedSprite), "ClayResultMark"));
        SetPrefab(b, "newTextTagPrefab", Prefab(typeof(PackedSprite), "NewTextTag"));
        SetPrefab(b, "miniMapUnitIconPrefab", Prefab(typeof(PackedSprite), "MiniMapUnitIcon"));
        BattleBonus(b);
        BattleShare(b);
        BattleModes(b);
        BattleSupport(b);
    }

    /// <summary>The prefabs Resources.Load hands out: the stage backgrounds and the units.</summary>
    public static Object LoadPrefab(string path)
    {
        // Each call builds a new object, even for a path loaded before.
        switch (path)
        {
            case "StageBackgrounds/BattleStage":
                return BattleBackground("BattleStage", root =>
                {
                    // The floor is centred at y = -1 and is 2 high, so its top is at y = 0. It
                    // spans x -220..180 and z -100..100. The walls stand at z = ±60, running from
                    // the ground to a height of 10.
                    BattleObstacle(root, "Floor", "Floor", new Vector3(-20, -1, 0), new Vector3(400, 2, 200));
                    BattleObstacle(root, "LeftWall", "Untagged", new Vector3(-20, 5, -60), new Vector3(200, 10, 2));
                    BattleObstacle(root, "RightWall", "Untagged", new Vector3(-20, 5, 60), new Vector3(200, 10, 2));
                });
            case "StageBackgrounds/TrapShootingStage":
                return BattleBackground("TrapShootingStage", root =>
                    BattleObstacle(root, "Floor", "Floor", new Vector3(-20, -1, 0), new Vector3(400, 2, 200)));
            case "StageBackgrounds/ShootingRangeStage":
                return BattleBackground("ShootingRangeStage", root =>
                {
                    // This floor spans z -80..20 with its top at y = 0, and the back wall stands
                    // at z = 15.
                    BattleObstacle(root, "Floor", "Floor", new Vector3(0, -1, -30), new Vector3(100, 2, 100));
                    BattleObstacle(root, "BackWall", "Untagged", new Vector3(0, 10, 15), new Vector3(100, 20, 2));
                });
            case "StageBackgrounds/ShootingRangeBlocks":
                return BattleBackground("ShootingRangeBlocks", root =>
                {
                    // Six blocks at z = -41 + 8·row, from -41 for row 0 to -1 for row 5. Each
                    // block is 60 wide and 1.2 high, centred 0.6 up, so it rests on y = 0.
                    for (int row = 0; row < 6; row++)
                        BattleObstacle(root, "Block" + row, "Untagged", new Vector3(0, 0.6f, -41 + 8 * row), new Vector3(60, 1.2f, 1));
                });
            // Arguments after the name are width, height, head size, gravity, bullet and attack
            // action time. For the Ghoul, the body box is 2.4×3.6×2.4 centred at y = 1.8, and the
            // head is centred at 3.6 + 1.1 - 0.2 = 4.5.
            case "Units/Ghoul": return BattleUnit<GhoulController>("Ghoul", 2.4f, 3.6f, 2.2f, true, false, 0.5f);
            // Bat and AirCarrier are the two units built without gravity.
            case "Units/Bat": return BattleUnit<BatController>("Bat", 3, 1.5f, 1.6f, false, false, 0);
            case "Units/Warrior": return BattleUnit<WarriorController>("Warrior", 3, 4.4f, 2.2f, true, false, 0.7f);
            case "Units/Mole": return BattleUnit<MoleController>("Mole", 2.6f, 2.4f, 1.8f, true, false, 0.5f, m =>
            {
                // The mole's march, dig and look-around times are set here, after its base fields.
                m.marchTime = 2.5f;
                m.digUpTime = m.digDownTime = 1;
                m.lookAroundTime = 1.5f;
                m.dustParticleEmitter = BattleChild(m.gameObject, "Dust", Vector3.zero).AddComponent<ParticleEmitter>();
            });
            // Wizard, Bomberman and Scorpion are the units built with useBullet true. Each gets
            // its own shot point in front of it and up high.
            case "Units/Wizard": return BattleUnit<WizardController>("Wizard", 2.4f, 4, 2, true, true, 1, w =>
            {
                w.fireballShotPointTransform = BattleChild(w.gameObject, "FireballShotPoint", new Vector3(0, 3.2f, 1.5f)).transform;
            });
            case "Units/Spider": return BattleUnit<SpiderController>("Spider", 3, 1.6f, 1.6f, true, false, 0);
            case "Units/Bomberman": return BattleUnit<BombermanController>("Bomberman", 2.6f, 3.8f, 2, true, true, 1, u =>
                u.bombShotPointTransform = BattleChild(u.gameObject, "BombShotPoint", new Vector3(0, 3, 1.5f)).transform);
            case "Units/AirCarrier": return BattleUnit<AirCarrierController>("AirCarrier", 8, 4, 3.5f, false, false, 0, a =>
            {
                // The carrier's child-born effect is built anew on every load of this path.
                a.childBornParticleEffectPrefab = BattleMade("ChildBornParticle", go => go.AddComponent<EffectController>());
                a.childBornPointTransform = BattleChild(a.gameObject, "ChildBornPoint", new Vector3(0, -1, 0)).transform;
                a.bornParticlePointTransform = BattleChild(a.gameObject, "BornParticlePoint", new Vector3(0, -1, 0)).transform;
            });
            case "Units/Tron": return BattleUnit<TronController>("Tron", 4, 5.5f, 2.6f, true, false, 1.2f, t =>
                t.rushExplosionPointTransform = BattleChild(t.gameObject, "RushExplosionPoint", new Vector3(0, 1, 2.5f)).transform);
            case "Units/Scorpion": return BattleUnit<ScorpionController>("Scorpion", 4, 3, 2.2f, true, true, 1.2f, s =>
                s.warheadShotPointTransform = BattleChild(s.gameObject, "WarheadShotPoint", new Vector3(0, 3, 2)).transform);
        }
        // Any path not listed above returns null.
        return null;
    }

    /// <summary>A unit: its controller on the root (standing at its feet), the body's renderer and
    /// animation with every clip, a body collider and above it a head collider tagged "Head", and
    /// the point its flesh flies from.</summary>
    static GameObject BattleUnit<T>(string name, float width, float height, float head, bool gravity, bool bullet, float attackActionTime,
        Action<T> more = null) where T : EnemyController
    {
        // Every unit prefab is built by the same steps. The optional action runs last, so it can
        // add fields or override the ones set here.
        return BattleMade(name, go =>
        {
            T unit = go.AddComponent<T>();
            GameObject body = BattleChild(go, "Body", Vector3.zero);
            unit.bodyRenderer = body.AddComponent<Renderer>();
            unit.bodyAnimationTarget = body.AddComponent<Animation>();
            // Every name in UnitClips is added to the body's animation as a clip under that name.
            foreach (string clip in UnitClips) unit.bodyAnimationTarget.AddClip(new AnimationClip(clip, 1f), clip);
            Collider bodyCollider = BattleBox(BattleChild(go, "BodyCollider", Vector3.zero), new Vector3(0, height * 0.5f, 0), new Vector3(width, height, width));
            // The head box's centre is height + head/2 - 0.2. Its bottom therefore sits 0.2 below
            // the top of the body box, so the two boxes overlap.
            GameObject headObject = BattleChild(go, "Head", new Vector3(0, height + head * 0.5f - 0.2f, 0));
            headObject.tag = "Head";
            // The head collider comes first in colliders and the body collider second.
            unit.colliders = new[] { BattleBox(headObject, Vector3.zero, new Vector3(head, head, head)), bodyCollider };
            // Each unit prefab gets a new material named after it, for example "GhoulHit".
            unit.hitMaterial = new Material { name = name + "Hit" };
            // The flesh point is at mid-height, the same height as the body box's centre.
            unit.fleshDeployPointTransform = BattleChild(go, "FleshDeployPoint", new Vector3(0, height * 0.5f, 0)).transform;
            unit.useGravity = gravity;
            unit.useBullet = bullet;
            unit.attackActionTime = attackActionTime;
            more?.Invoke(unit);
        });
    }

    /// <summary>A warhead: its body collider, and the blast collider it damages with (if any).</summary>
    static GameObject BattleWarhead<T>(string name, bool gravity, Global.DamageTypes damageType, float body, float blast,
        Action<T> more = null) where T : WarheadController
    {
        return BattleMade(name, go =>
        {
            // The body is a cube of side `body`, centred on the warhead's root.
            T warhead = go.AddComponent<T>();
            warhead.useGravity = gravity;
            warhead.damageType = damageType;
            warhead.bodyCollider = BattleBox(BattleChild(go, "Body", Vector3.zero), Vector3.zero, new Vector3(body, body, body));
            // With a blast size of 0 or less, damageCollider is not set here.
            if (blast > 0) warhead.damageCollider = BattleBox(BattleChild(go, "Blast", Vector3.zero), Vector3.zero, new Vector3(blast, blast, blast));
            more?.Invoke(warhead);
        });
    }

    static GameObject BattleTrap<T>(string name, float blast) where T : TrapController
    {
        return BattleMade(name, go =>
        {
            // Every trap is given damage type Burst and the same 1.5×1×1.5 body box.
            T trap = go.AddComponent<T>();
            trap.damageType = Global.DamageTypes.Burst;
            trap.bodyCollider = BattleBox(BattleChild(go, "Body", Vector3.zero), new Vector3(0, 0.5f, 0), new Vector3(1.5f, 1, 1.5f));
            trap.damageCollider = BattleBox(BattleChild(go, "Blast", Vector3.zero), new Vector3(0, 2, 0), new Vector3(blast, 4, blast));
        });
    }

    static GameObject BattleExecuter<T>(string name, Global.ExecuterTypes type) where T : ExecuterController
    {
        return BattleMade(name, go =>
        {
            // Every executer gets a waitTime of 1.
            T executer = go.AddComponent<T>();
            executer.executerType = type;
            executer.waitTime = 1;
        });
    }

    /// <summary>A sprite-sheet effect facing the main camera; a one-shot one goes back to the pool
    /// when it ends.</summary>
    static BillboardEffect BattleBillboard(GameObject go, bool oneShot)
    {
        BillboardEffect effect = go.AddComponent<BillboardEffect>();
        effect.targetRenderer = go.AddComponent<Renderer>();
        // The sheet has 4×4 = 16 cells. A one-shot effect plays all 16 frames at 30 fps, about
        // 0.53 s, while a looping one uses a frameCount of 4.
        effect.colCount = effect.rowCount = 4;
        effect.frameCount = oneShot ? 16 : 4;
        effect.fps = 30;
        effect.isOneShot = oneShot;
        // Both kinds are given the WorkOut end action.
        effect.onAnimEnd = BillboardEffect.EndActions.WorkOut;
        return effect;
    }

    /// <summary>A button under the panel, bound to the controller's handler.</summary>
    static UIButton BattleButton(BattleSceneController b, GameObject panel, string name, string method)
    {
        GameObject go = new GameObject(name);
        // The renderer is added before the button, as Blank does for sprite and text components.
        go.AddComponent<Renderer>();
        go.transform.parent = panel.transform;
        UIButton button = go.AddComponent<UIButton>();
        Bind(button, b, method);
        return button;
    }

    /// <summary>A stage background: its root with the obstacles under a "StageObstacleRoot" child.</summary>
    static GameObject BattleBackground(string name, Action<GameObject> obstacles)
    {
        // The obstacles go under the "StageObstacleRoot" child, not on the background's root.
        return BattleMade(name, go => obstacles(BattleChild(go, "StageObstacleRoot", Vector3.zero)));
    }

    static void BattleObstacle(GameObject root, string name, string tag, Vector3 position, Vector3 size)
    {
        GameObject go = BattleChild(root, name, position);
        // Floors are tagged "Floor"; the walls and blocks are given "Untagged".
        go.tag = tag;
        BattleBox(go, Vector3.zero, size);
    }

    /// <summary>A flying-target shooter: its head, which the yaw of the base carries, one unit up.</summary>
    static void BattleShooter(FlyingTargetShooterController shooter, float x, float z)
    {
        // The shooter's base stands at ground level, and its head is a child one unit above, so
        // the head follows the base's yaw.
        BattlePlace(shooter.transform, x, 0, z);
        shooter.headTransform = new GameObject("Head").transform;
        shooter.headTransform.parent = shooter.transform;
        shooter.headTransform.localPosition = new Vector3(0, 1, 0);
    }

    /// <summary>
    /// Returns the same transform so callers can chain a tag or a rotation onto it.
    /// </summary>
    static Transform BattlePlace(Transform t, float x, float y, float z)
    {
        t.position = new Vector3(x, y, z);
        return t;
    }

    /// <summary>An object made out of the scene (a prefab), built by the action given.</summary>
    static GameObject BattleMade(string name, Action<GameObject> build)
    {
        // The object is created inside the action passed to Engine.Author and returned through
        // this captured local.
        GameObject made = null;
        Engine.Author(() =>
        {
            made = new GameObject(name);
            build?.Invoke(made);
        });
        return made;
    }

    static GameObject BattleChild(GameObject parent, string name, Vector3 localPosition)
    {
        // The parent is set before localPosition, so the position given is an offset from the
        // parent rather than from the world origin.
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        return go;
    }

    static Collider BattleBox(GameObject go, Vector3 center, Vector3 size)
    {
        // Every collider in these prefabs is set up as a box given by a centre and a size.
        Collider c = go.AddComponent<Collider>();
        c.center = center;
        c.size = size;
        return c;
    }
}
