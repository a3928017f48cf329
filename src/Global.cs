/*
 * Holds the game's shared state as static fields on one MonoBehaviour. Enums name each kind of
 * entity, weapon, stage, item and achievement, and the Count member of most of them sizes the
 * lookup arrays that follow. Tuning and price tables are indexed by those enums, player progress
 * is kept per save slot, and static lists hold scene objects. The translator methods turn
 * snake_case names into enum values and return a fixed default for an unknown name, logging it in
 * most of them. Volume and vibration settings round-trip through PlayerPrefs, while Awake
 * classifies the screen size, sets a position rate and keeps its object across scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Global
/// </summary>
public class Global : MonoBehaviour
{
	/// <summary>
	/// Each enum ending in Count uses that member as the number of real members, because C# numbers
	/// members from zero in declaration order. CampTypes.Count is 2, so an array of size
	/// (int)CampTypes.Count holds one entry per camp. Adding a member before Count grows every such
	/// array, but reordering members shifts the index each one maps to.
	/// </summary>
	public enum CampTypes						{Player, Enemy, Count}
	public enum EntityTypes 					{Unit, Warhead, Trap, FlyingTarget, TargetBoard, Item}
	/// <summary>
	/// RankTypes.Count is 18: seven enlisted, five officer and six general members, in declaration
	/// order. Comparing two ranks' int values therefore compares their positions in this list.
	/// </summary>
	public enum RankTypes						{ Private, PrivateFirstClass, Corporal, Sergeant, StaffSergeant, SergeantFirstClass, MasterSergeant, 
												  SecondLieutenant, FirstLieutenant, Captain, LieutenantColonel, Colonel, 
												  BrigadierGeneral, MajorGeneral, LieutenantGeneral, General, GeneralOfTheArmy, GeneralOfTheArmies, Count}
	public enum StageTypes						{Battle, NightBattle, TrapShooting, ShootingRange, Count}
	public enum LanguageTypes					{ EN, KR, JP, COUNT }
	public enum DifficultyTypes					{Easy, Normal, Hard, Count}
	public enum SlotTypes						{Campaign, Survival, Count}

	/// <summary>
	/// WarheadTypes.Count is 8 and sizes warheadDamages and warheadMoveForces. TranslateWarheadType
	/// maps one snake_case name to each of the eight members.
	/// </summary>
	public enum WarheadTypes					{GrenadeWarhead, RocketLauncherWarhead, FireballWarhead, BombingWarhead, NukeWarhead, StarShellWarhead, ScorpionWarhead, BombermanWarhead, Count}

	/// <summary>
	/// ExecuterTypes, EffectTypes, SoundTypes, DamageTypes and the other enums without a Count
	/// member never size an array in this class.
	/// </summary>
	public enum ExecuterTypes					{ Bombing, Nuke, StarShell}

	/// <summary>
	/// UnitTypes.Count is 10, and every unit table below is indexed by (int)UnitTypes, so Ghoul is
	/// slot 0 and Scorpion is slot 9.
	/// </summary>
	public enum UnitTypes						{ Ghoul, Bat, Warrior, Mole, Wizard, Spider, Bomberman, AirCarrier, Tron, Scorpion, Count }

	/// <summary>
	/// WeaponTypes.Count is 6 and MaxWeaponLevelCount is 3. Each per-level weapon table is
	/// therefore 6 by 3, indexed [(int)weapon, level] with level 0 to 2.
	/// </summary>
	public enum WeaponTypes						{Rifle, SniperRifle, ShotGun , MachineGun, GrenadeLauncher , RocketLauncher , Count}

	public enum FleshTypes						{ Hand00, Hand01, Leg00, Leg01 , Count}

	public enum TrapTypes						{ Mine, Tnt, Count}

	/// <summary>
	/// SupportTypes shares the member names Bombing and Nuke with ExecuterTypes and SpinItemTypes,
	/// but these are distinct types. A cast between them goes through int, so the result depends on
	/// each enum's own order: Bombing is 0 here and in ExecuterTypes, but 5 in SpinItemTypes.
	/// </summary>
	public enum SupportTypes					{Bombing, Nuke, Count}
	public enum AssistanceTypes					{AutoReload, NightVision, Count}
	public enum MaintainTypes					{Repair, Upgrade, Count}

	/// <summary>
	/// TargetBoardTypes and FlyingTargetTypes both start with Normal (0) and Bonus (1). Only
	/// TargetBoardTypes adds Danger at 2, so the two enums share names but not sizes.
	/// </summary>
	public enum TargetBoardTypes				{Normal, Bonus, Danger, Count}
	public enum FlyingTargetTypes 				{ Normal, Bonus, Count }
	public enum TargetBoardActionTypes			{ OneWay, UpAndDown, ComeAndGo, Count }

	public enum ItemTypes						{ Coin, Count}

	public enum EffectTypes						{StaticEffect, NukeExplosion , BulletSpark , Burst , RocketLauncherShot , BloodSplat, BloodGround, GroundExplosionSmall, RocketGroundExplosion,
		BarrelExplosion, GroundBulletSpatter, WizardDieFlame, ExplosionSmall, GrenadeExplosion, RocketExplosion, Fireball, FlashBang, RocketLauncherShotSmoke, ExplosionParticle,
		GrenadeLauncherShotSmoke, TntGroundExplosion, GroundExplosionParticle, TargetBoardPieces, TargetBoardSpatter, WallSpatter, RocketBooster, WizardDieParticle, DustOneShotParticle }

	public enum SoundTypes						{RifleShot , AssaultRifleShot, MachineGunShot , RocketLauncherShot , GatlingGunShot, RifleReload, AssaultRifleReload, MachineGunReload, RocketLauncherReload, GatlingGunReload, WeaponChange }

	/// <summary>
	/// Every value is set explicitly, so (int)LayerIds.Unit stays 9 however the members are
	/// reordered. Values such as 11 and 12 have no name here.
	/// </summary>
	public enum LayerIds						{UI = 8 , Unit = 9 , Warhead = 10 ,Arena = 13 ,Trap = 14 , TargetBoard = 15 , MapGrid = 16 }

	/// <summary>
	/// Member order does not follow screen size. Awake picks a member by matching exact width and
	/// height, not by position in this list.
	/// </summary>
	public enum DeviceResolutionTypes			{Res_480x320,  Res_960x640 , Res_1024x768, Res_800x480 , Res_960x540 , Res_1024x600 , Res_1280x720 , Res_1280x752, Res_1280x768, Res_1280x800}
	public enum ShakeTypes						{Small , Big}
	public enum MaterialColorTypes				{Day, Night, NightVision, NightStarShell}

	/// <summary>
	/// SpinItemTypes.Count is 8, and spinItemNames, spinItemAmounts and spinItemCounts hold one
	/// entry per member.
	/// </summary>
	public enum SpinItemTypes					{LosingTicket, Money, Gold, Mine, Tnt, Bombing, Nuke, TryAgain, Count}
	public enum InAppItemTypes					{Money00, GoldBar00, GoldBar01, GoldBar02, SurvivalUnlock, Count}
	public enum CurrencyTypes					{Money, Gold, Count}
	public enum SNSType							{Facebook, Twitter, Count}
	/// <summary>
	/// AchievementTypes.Count is 23, and the five achievement arrays hold one entry per member.
	/// TranslateAchievementType maps one id to each of the 23 real members.
	/// </summary>
	public enum AchievementTypes				{ 
		LikeFacebookPage, FirstStageClear, MaxComboCount10, MaxComboCount40, FirstUseTnt, SniperRifleMultiShotKills3PerOnce, FullUpgradeBase, AutoReloadBought, NightVisionGogglesBought, TotalKills5000, TotalKills10000, TotalKills50000, TotalKills100000,
				TotalHeadShot100, TotalHeadShot1000, TotalHeadShot5000, TotalLandMineKills100, TotalLandMineKills1000, TotalBombingCount20, TotalBlockBusterCount10, CompleteMission20, CompleteMission70, CompleteAllMissions, Count}

	public enum DamageTypes						{ Bullet, Burst , Nuke}

	public static string ScreenAdjustmentText 	= "Screen Adjustment";
	public static string TwitterPostedText		= "Complete posting on Twitter";

	public static string FacebookPageLink 		= "http://www.facebook.com/xlushgames";

	/// <summary>
	/// Starts at zero and is filled from Screen.width and Screen.height in Awake. Code that reads
	/// it before any Global component has woken sees (0, 0).
	/// </summary>
	public static Vector2 ScreenSize			= Vector2.zero;

	public const  string AppVersion				= "0.5";
	public const  string SocialIdPrefix			= "Watchtower";
	public const  string InAppIdPrefix			= "Watchtower";
	/// <summary>
	/// Awake divides this by the matched screen height to get resolutionAdjustPositionRate. For a
	/// 720-pixel height the rate is 768 / 720, about 1.067.
	/// </summary>
	public const  float StandardScreenHeightIOS = 768.0f;
	/// <summary>
	/// Sizes the four battle camera limit arrays and the two battle field-of-view arrays, so their
	/// valid indices are 0 and 1.
	/// </summary>
	public const  int   BattleTypeCount 		= 2;
	public const  float GravityForce 			= 50.0f;
	public const  float GroundFrictionForce		= 20.0f;

	public const float  ChangeWeaponTime 		= 0.5f;

	public const int BasicOfferBulletCount		= 20;

	public const float FadeSceneTime			= 0.9f;
	public const float FadeSceneWaitTime		= 1.0f;

	public const int CarrierDropUnitCount		= 7;
	public const int AirCarrierDropUnitCount	= 7;

	/// <summary>
	/// Sizes maxBaseHps and baseHpUpgradePrices, so base levels run 0 to 5. currentBaseHpLevel must
	/// stay in that range wherever it is used as an index into them.
	/// </summary>
	public const int BaseLevelCount				= 6;
	/// <summary>
	/// Second dimension of every per-weapon-level table. GetWeaponName indexes it directly, so a
	/// level outside 0 to 2, other than -1, throws IndexOutOfRangeException.
	/// </summary>
	public const int MaxWeaponLevelCount		= 3;

	public const float WeaponLevelUpDamageUpRate= 0.1f;

	/// <summary>
	/// Second dimension of supportUpgradePrices and supportDamageRatings, which gives support
	/// levels 0 and 1.
	/// </summary>
	public const int SupportLevelCount			= 2;

	public const float   TimePerWave			= 5.5f;

	public const string 	SNSIconLink			= "http://images.example/icon.jpg";
	public const string 	SNSCaption			= "by GARVONOR";
	public const string 	SNSDescription		= "Watchtower : The Last Stand";

	public const string 	FacebookPageShortLink= "http://short.example/page";

	public const string InAppBillingPublicKey	= "YOUR_IN_APP_BILLING_PUBLIC_KEY";

	/// <summary>
	/// This bool shares its name with AchievementTypes.LikeFacebookPage. Inside this class the bare
	/// name means this field, and the enum member needs its type prefix.
	/// </summary>
	public static bool LikeFacebookPage			= false;
	/// <summary>
	/// This field and the other static fields without an initializer start at their type's default
	/// (0, 0.0f, false, null or the enum's zero member) until some code assigns them.
	/// </summary>
	public static int facebookPageLinkInterval;
	public static int facebookPageLinkMaxCount;

	public static bool InAppBillingSupported	= false;

	public static DeviceResolutionTypes	deviceResolutionType;
	public static float resolutionAdjustPositionRate;
	public static float resolutionAdjustScaleRate;

	public static float swipeSpeedClassifyPixelDistance;
	public static float maxSlowSwipeRate;
	public static float maxFastSwipeRate;
	public static float minSlowSwipeRate;
	public static float minFastSwipeRate;
	public static float swipeRateSensitivity;
	public static float sniperSwipeReduceRate;

	public static float shootingRangeCameraLeftLimitAngle;
	public static float shootingRangeCameraRightLimitAngle;
	public static float shootingRangeCameraUpLimitAngle;
	public static float shootingRangeCameraDownLimitAngle;
	public static float trapShootingCameraLeftLimitAngle;
	public static float trapShootingCameraRightLimitAngle;
	public static float trapShootingCameraUpLimitAngle;
	public static float trapShootingCameraDownLimitAngle;

	public static float zoomOutSwipeRate;
	public static float zoomInSwipeRate;
	public static float sniperSwipeRate;
	public static float zoomOutJoyStickSpeed;
	public static float zoomInJoyStickSpeed;
	public static float verticalMoveRatePerHorizontal;
	public static float quickMoveRate;

	public static float sniperGunMainCameraFieldOfView;
	public static float mainCameraShootingRangeZoomInFieldOfView;
	public static float mainCameraShootingRangeZoomOutFieldOfView;
	public static float zoomInMainCameraFieldOfView;
	public static float zoomOutMainCameraFieldOfView;
	public static float waveAreaWidth;
	public static float maxAimPointDistance;
	public static float sniperSlowTimeRate;

	public static bool isSmallDevice			= false;

	/// <summary>
	/// One entry per battle type, index 0 or 1. These four arrays line up by index, and so do the
	/// two battle field-of-view arrays further down.
	/// </summary>
	public static float[] battleCameraLeftLimitAngles	= new float[BattleTypeCount];
	public static float[] battleCameraRightLimitAngles	= new float[BattleTypeCount];
	public static float[] battleCameraUpLimitAngles		= new float[BattleTypeCount];
	public static float[] battleCameraDownLimitAngles	= new float[BattleTypeCount];

	public static float ppiRate						= 1.0f;

	public static int initialSurvivalMoney			= 0;
	public static int initialCampaignGoldBarCount	= 0;
	public static int initialSurvivalGoldBarCount	= 0;

	public static int gameOverRewardMoney			= 0;
	public static int criticalHitRewardMoney		= 0;
	public static int criticalHitRewardScore		= 0;
	public static int maxComboCountRewardMoneyPerOneCombo		= 0;
	public static int maxComboCountRewardScorePerOneCombo		= 0;

	public static float[] mainCameraBattleZoomInFieldOfViews		= new float[BattleTypeCount];
	public static float[] mainCameraBattleZoomOutFieldOfViews		= new float[BattleTypeCount];

	public static float additionalFieldOfViewForDevice	= 0.0f;

	/// <summary>
	/// A point 10000 units out on each axis. Vector3 is a struct, so assigning this field to a
	/// local or a transform copies it; only a direct write to Global.hidePosition changes the
	/// shared value.
	/// </summary>
	public static Vector3 hidePosition				= new Vector3(10000.0f , 10000.0f , 10000.0f);

	public static int unitLevelCount						= 0;
	public static float unitAdditionalHpRatePerLevel		= 0.0f;
	public static float unitAdditionalRewardRatePerLevel	= 0.0f;
	public static float unitAdditionalSpeedRatePerLevel		= 0.0f;

	public static float coinAppearRatePerWave = 0;

	/// <summary>
	/// Static references like this one and sceneController outlive the scene that set them. A
	/// destroyed Unity object left here compares equal to null under Unity's overloaded equality,
	/// though the reference itself remains.
	/// </summary>
	public static SoundManager soundManager;

	/// <summary>
	/// These five arrays are parallel. The same index (int)AchievementTypes.X reads the title,
	/// description, target amount, reward and achieved flag of one achievement.
	/// </summary>
	public static string[] achievementTitleList		= new string[(int)AchievementTypes.Count];
	public static string[] achievementDescList		= new string[(int)AchievementTypes.Count];
	public static int[] achievementToDoAmountList	= new int[(int)AchievementTypes.Count];
	public static int[] achievementRewardAmountList	= new int[(int)AchievementTypes.Count];
	public static bool[] isAchieved					= new bool[(int)AchievementTypes.Count];

	public static int totalKillsCount				= 0;
	public static int totalHeadShotCount			= 0;
	public static int totalDefenseLineSuccessCounts	= 0;
	/// <summary>
	/// Indexed by (int)SupportTypes and (int)TrapTypes respectively, so each holds two counters.
	/// </summary>
	public static int[] totalSupportCallCounts		= new int[(int)SupportTypes.Count];
	public static int[] totalTrapKillsCounts		= new int[(int)TrapTypes.Count];

	public static int bgmVolume;
	public static int fxVolume;

	public static bool isVibrate					= false;

	public static SceneController sceneController	= null;

	public static Bounds headQuaterBounds;
    public static Bounds floorBounds;

	/// <summary>
	/// This class creates the list but never adds to, removes from or clears it. Because the field
	/// is static, entries stay across scene loads until a caller removes them.
	/// </summary>
	public static List<Collider>	stageObstacleColliderList		= new List<Collider>();

	public static float frontLinePositionX;
    public static float firstDefenseLinePositionX;
    public static float secondDefenseLinePositionX;
	public static float DefenseLineStartPositionX;
	public static float DefenseLineInterval;
	public static int firstDefenseLineSuccessReward;
	public static int secondDefenseLineSuccessReward;

	/// <summary>
	/// Per-slot arrays: index 0 is SlotTypes.Campaign and 1 is SlotTypes.Survival. The two slots
	/// keep separate difficulty, chapter, stage, play time, kills, money, score and spin-token
	/// values.
	/// </summary>
	public static DifficultyTypes[] currentDifficultyTypes			= new DifficultyTypes[(int)SlotTypes.Count];
	public static int[] currentChapterIdxs							= new int[(int)SlotTypes.Count];
	public static int[] currentStageIdxs							= new int[(int)SlotTypes.Count];
	public static int missionAllClearedLevel						= -1;
	public static int currentTipIdx;

	public static bool doUnloadUnusedAssets							= false;
	public static int currentSlotIdx;

	public static LanguageTypes currentLanguageType					= LanguageTypes.EN;

	/// <summary>
	/// bestSurvivalTime and totalGoldBarCount are single values rather than per-slot arrays, so
	/// both slots share them.
	/// </summary>
	public static float[] totalPlayTimes							= new float[(int)SlotTypes.Count];
	public static float bestSurvivalTime;
	public static int[] bestKillsCount								= new int[(int)SlotTypes.Count];
	public static int[] totalMoneys									= new int[(int)SlotTypes.Count];
	public static int[] totalScores									= new int[(int)SlotTypes.Count];
	public static int[] totalSpinTokenCounts						= new int[(int)SlotTypes.Count];
	public static int totalGoldBarCount;
	/// <summary>
	/// nextWeaponType, currentWeaponType and lastWeaponType have no initializer. All three start as
	/// Rifle, the zero member of WeaponTypes.
	/// </summary>
	public static WeaponTypes nextWeaponType;
	public static WeaponTypes currentWeaponType;
	public static WeaponTypes lastWeaponType;
	public static StageInfo currentStageInfo;
	public static bool survivalModeUnLocked;

	/// <summary>
	/// equippedWeaponLevels has one entry per weapon, while haveWeapons is per weapon and level.
	/// For example, haveWeapons[(int)WeaponTypes.ShotGun, 2] reads the flag for the shot gun at
	/// level 2.
	/// </summary>
	public static int[] equippedWeaponLevels						= new int[(int)WeaponTypes.Count];
	public static bool[,] haveWeapons								= new bool[(int)WeaponTypes.Count , MaxWeaponLevelCount];
	public static int[] haveWeaponAmmoCounts						= new int[(int)WeaponTypes.Count];

	public static int[] haveSupportAmmoCounts						= new int[(int)SupportTypes.Count];
	public static int[] haveTrapAmmoCounts							= new int[(int)TrapTypes.Count];

	public static bool[] haveAssistances							= new bool[(int)AssistanceTypes.Count];

	/// <summary>
	/// maxBaseHps and baseHpUpgradePrices line up by base level 0 to 5.
	/// </summary>
	public static int[] maxBaseHps									= new int[BaseLevelCount];
	public static int[] baseHpUpgradePrices							= new int[BaseLevelCount];
	public static int currentBaseHpLevel							= 0;
	public static float remainBaseHp								= 0.0f;
	public static int remainWeaponAmmoCount							= 0;
	public static int remainBunchCount								= 0;

	public static int baseRepairAmount								= 0;
	public static int baseRepairPrice								= 0;

	public static int shotGunSlugCount;
	public static int barrelDamage;

	public static float stageOutUpperPositionY;
	public static float stageOutBottomPositionY;
	public static float stageOutForwardPositionZ;
	public static float stageOutBackwardPositionZ;
	public static float stageOutLeftPositionX;
	public static float stageOutRightPositionX;

	/// <summary>
	/// The ten tables from here to weaponMaxBunchCounts are all 6 by 3, indexed [(int)weapon,
	/// level]. Cells never assigned keep their defaults: null for names, 0 for numbers and
	/// CurrencyTypes.Money, the zero member, for buy currencies.
	/// </summary>
	public static string[,] weaponNames								= new string[(int)WeaponTypes.Count , MaxWeaponLevelCount];
	public static float[,] weaponDamages							= new float[(int)WeaponTypes.Count , MaxWeaponLevelCount];
	public static int[,] weaponPrices								= new int[(int)WeaponTypes.Count , MaxWeaponLevelCount];
	public static CurrencyTypes[,] weaponBuyCurrencyTypes			= new CurrencyTypes[(int)WeaponTypes.Count , MaxWeaponLevelCount];
	public static float[,] weaponShotIntervalTimes					= new float[(int)WeaponTypes.Count , MaxWeaponLevelCount];
	public static float[,] weaponBunchIntervalTimes					= new float[(int)WeaponTypes.Count , MaxWeaponLevelCount];
	public static float[,] weaponReloadTimes						= new float[(int)WeaponTypes.Count , MaxWeaponLevelCount];
	public static int[,] weaponMaxAmmoCounts						= new int[(int)WeaponTypes.Count , MaxWeaponLevelCount];
	public static int[,] weaponMaxAmmoCountInMagazines				= new int[(int)WeaponTypes.Count , MaxWeaponLevelCount];
	public static int[,] weaponMaxBunchCounts						= new int[(int)WeaponTypes.Count , MaxWeaponLevelCount];

	// 사격 명중률
	public static float[,] weaponMinDiffuseRanges					= new float[(int)WeaponTypes.Count , MaxWeaponLevelCount];
	/// <summary>
	/// Like weaponMinDiffuseRanges, these two are indexed [(int)weapon, level].
	/// </summary>
	public static float[,] weaponMaxDiffuseRanges					= new float[(int)WeaponTypes.Count , MaxWeaponLevelCount];
	public static float[,] weaponDiffuseSpeeds						= new float[(int)WeaponTypes.Count , MaxWeaponLevelCount];

	/// <summary>
	/// One entry per weapon, unlike the per-level tables around it.
	/// </summary>
	public static int[] weaponLevelCounts							= new int[(int)WeaponTypes.Count];

	public static int[] weaponAmmoPrices							= new int[(int)WeaponTypes.Count];
	public static int[] weaponAmmoUnitCounts						= new int[(int)WeaponTypes.Count];

	/// <summary>
	/// The rating tables are int per weapon and level, separate from the float weaponDamages table.
	/// </summary>
	public static int[,] weaponDamageRatings						= new int[(int)WeaponTypes.Count , MaxWeaponLevelCount];
	public static int[,] weaponAccuracyRatings						= new int[(int)WeaponTypes.Count , MaxWeaponLevelCount];
	public static int[,] weaponCapacityRatings						= new int[(int)WeaponTypes.Count , MaxWeaponLevelCount];

	public static string[] supportNames								= new string[(int)SupportTypes.Count];
	/// <summary>
	/// Sized SupportTypes.Count by SupportLevelCount, so 2 by 2, indexed [(int)support, level].
	/// </summary>
	public static int[,] supportUpgradePrices						= new int[(int)SupportTypes.Count , SupportLevelCount];
	public static int[] supportMaxAmmoCounts						= new int[(int)SupportTypes.Count];
	public static int[] supportAmmoPrices							= new int[(int)SupportTypes.Count];
	public static int[] supportAmmoUnitCounts						= new int[(int)SupportTypes.Count];

	public static int[,] supportDamageRatings						= new int[(int)SupportTypes.Count , SupportLevelCount];
	public static float[] supportCoolTimes							= new float[(int)SupportTypes.Count];

	/// <summary>
	/// The trap tables hold one entry per TrapTypes member: index 0 for Mine and 1 for Tnt.
	/// </summary>
	public static string[] trapNames								= new string[(int)TrapTypes.Count];
	public static int[] trapMaxAmmoCounts							= new int[(int)TrapTypes.Count];
	public static int[] trapMaxInstallCounts						= new int[(int)TrapTypes.Count];
	public static int[] trapInitialCounts							= new int[(int)TrapTypes.Count];
	public static int[] trapAmmoPrices								= new int[(int)TrapTypes.Count];
	public static int[] trapAmmoUnitCounts							= new int[(int)TrapTypes.Count];
	public static float[] trapDamages								= new float[(int)TrapTypes.Count];

	public static int[] trapDamageRatings							= new int[(int)TrapTypes.Count];

	public static string[] spinItemNames							= new string[(int)SpinItemTypes.Count];
	public static int[] spinItemAmounts								= new int[(int)SpinItemTypes.Count];
	public static int[] spinItemCounts								= new int[(int)SpinItemTypes.Count];

	public static int[] itemEffectAmounts							= new int[(int)ItemTypes.Count];

	public static string[] assistanceNames							= new string[(int)AssistanceTypes.Count];
	public static int[] assistancePrices							= new int[(int)AssistanceTypes.Count];

	public static string[] maintainNames							= new string[(int)MaintainTypes.Count];

	/// <summary>
	/// The five in-app arrays each hold five entries lined up with InAppItemTypes. Prices here are
	/// strings, unlike the int prices used for weapons, supports and traps.
	/// </summary>
	public static string[] inAppBillingItemIDs						= new string[(int)InAppItemTypes.Count];
	public static string[] inAppBillingItemPrices					= new string[(int)InAppItemTypes.Count];
	public static string[] inAppItemNames							= new string[(int)InAppItemTypes.Count];
	public static int[] inAppItemAmounts							= new int[(int)InAppItemTypes.Count];
	public static string[] inAppItemDescription						= new string[(int)InAppItemTypes.Count];

	public static float[] warheadDamages							= new float[(int)WarheadTypes.Count];
	public static float[] warheadMoveForces							= new float[(int)WarheadTypes.Count];

	/// <summary>
	/// The flying-target arrays have two entries (Normal, Bonus), while targetBoardRewardMoneys has
	/// three (Normal, Bonus, Danger).
	/// </summary>
	public static int[] flyingTargetRewardGoldBarCount				= new int[(int)FlyingTargetTypes.Count];
	public static float[] flyingTargetMoveForces					= new float[(int)FlyingTargetTypes.Count];
	public static int[] targetBoardRewardMoneys						= new int[(int)TargetBoardTypes.Count];

	/// <summary>
	/// The unit arrays from here to unitKillRewardScores, plus unitMinFleshCounts,
	/// unitMaxFleshCounts, unitComments and the three rating arrays, all hold one entry per
	/// UnitTypes member.
	/// </summary>
	public static float[] unitHps									= new float[(int)UnitTypes.Count];
	public static float[] unitMarchSpeeds							= new float[(int)UnitTypes.Count];
	public static float[] unitRushSpeeds							= new float[(int)UnitTypes.Count];
	public static float[] unitMaxBulletCounts						= new float[(int)UnitTypes.Count];
	public static float[] unitAttackPowers							= new float[(int)UnitTypes.Count];
	public static float[] unitAttackTimes							= new float[(int)UnitTypes.Count];
	public static float[] unitAttackReloadTimes						= new float[(int)UnitTypes.Count];
	public static float[] unitHitTimes								= new float[(int)UnitTypes.Count];
	public static int[] unitMaxSummonChildCounts					= new int[(int)UnitTypes.Count];

	public static float[] unitTargetDistanceFromFrontLines			= new float[(int)UnitTypes.Count];
	public static float[] unitAdditionalTargetDistanceFromFrontLines	= new float[(int)UnitTypes.Count];

	public static int[] unitKillRewardMoneys						= new int[(int)UnitTypes.Count];
	public static int[] unitKillRewardScores						= new int[(int)UnitTypes.Count];

	/// <summary>
	/// These lists start empty and are only created here. Because they are static, their entries
	/// survive scene loads until a caller removes them.
	/// </summary>
	public static List<UnitController>		nomineeUnitControllerList		= new List<UnitController>();
	public static List<WarheadController>		nomineeWarheadControllerList	= new List<WarheadController>();
	public static List<FleshController>			nomineeFleshControllerList		= new List<FleshController>();
	public static List<EffectController>		nomineeEffectControllerList		= new List<EffectController>();
	public static List<FlyingTargetController>	nomineeFlyingTargetControllerList	= new List<FlyingTargetController>();
	public static List<TargetBoardController>	nomineeTargetBoardControllerList	= new List<TargetBoardController>();
	/// <summary>
	/// ArrayList stores object references, so readers must cast each element back to its type. A
	/// wrong cast throws InvalidCastException at read time, not when the element is added.
	/// </summary>
	public static ArrayList nomineeItemControllerList								= new ArrayList();
	public static ArrayList itemControllerList										= new ArrayList();

	public static List<UnitController> enemyUnitControllerList				= new List<UnitController>();
	public static List<TrapController> tntControllerList					= new List<TrapController>();
	public static List<BarrelController> barrelControllerList				= new List<BarrelController>();
	public static List<MineController> mineFieldControllerList				= new List<MineController>();
	public static List<FlyingTargetController> flyingTargetControllerList	= new List<FlyingTargetController>();
	public static List<TargetBoardController> targetBoardControllerList		= new List<TargetBoardController>();

	public static Transform nukeDeployPointTransform;


	public static Vector3 starShellDeployBasePosition				= Vector3.zero;

	public static bool isStarShellExist								= false;
	public static float starShellCoolTime							= 0.0f;

	public static int[] unitMinFleshCounts							= new int[(int)UnitTypes.Count];
	public static int[] unitMaxFleshCounts							= new int[(int)UnitTypes.Count];

	public static List<ChapterInfo> chapterInfoList					= new List<ChapterInfo>();

	/// <summary>
	/// Each color is given as red, green, blue and alpha bytes with full alpha. Color32 converts to
	/// Color by dividing each byte by 255.
	/// </summary>
	public static Color32 dayFogColor								= new Color32(55, 104, 120 , 255);
	public static Color32 nightFogColor								= new Color32(67, 59, 57 , 255);

	public static Color32 unitDayColor								= new Color32(255, 255, 255 , 255);
	public static Color32 unitNightColor							= new Color32(0, 0, 0 , 255);

	public static Color32 backgroundDayColor						= new Color32(255, 255, 255 , 255);
	public static Color32 backgroundNightColor						= new Color32(0, 0, 0 , 255);

	public static Color32 nightVisionColor							= new Color32(0, 255, 0 , 255);
	public static Color32 nightStarShellColor						= new Color32(205, 211, 126, 255);

	public static string[] unitComments						= new string[(int)UnitTypes.Count];

	public static int[] unitHpRatings						= new int[(int)UnitTypes.Count];
	public static int[] unitAttackRatings					= new int[(int)UnitTypes.Count];
	public static int[] unitSpeedRatings					= new int[(int)UnitTypes.Count];

	/// <summary>
	/// Reads fx_volume from PlayerPrefs. On the first run, when the key is absent, it sets fxVolume
	/// to 1 and writes that back, so every later load takes the first branch. The 0 default passed
	/// to GetInt is never used because HasKey is checked first.
	/// </summary>
	public static void LoadFxVolume()
	{
		if(PlayerPrefs.HasKey("fx_volume"))
		{
			fxVolume = PlayerPrefs.GetInt("fx_volume" , 0);
		}
		else
		{
			fxVolume = 1;
			PlayerPrefs.SetInt("fx_volume" , fxVolume);
		}
	}

	/// <summary>
	/// Writes whatever int fxVolume currently holds, the counterpart read by LoadFxVolume.
	/// </summary>
	public static void SaveFxVolume()
	{
		PlayerPrefs.SetInt("fx_volume" , fxVolume);
	}

	/// <summary>
	/// Same pattern as LoadFxVolume with the bgm_volume key: a missing key makes bgmVolume 1 and
	/// stores it.
	/// </summary>
	public static void LoadBgmVolume()
	{
		if(PlayerPrefs.HasKey("bgm_volume"))
		{
			bgmVolume = PlayerPrefs.GetInt("bgm_volume" , 0);
		}
		else
		{
			bgmVolume = 1;
			PlayerPrefs.SetInt("bgm_volume" , bgmVolume);
		}
	}

	public static void SaveBgmVolume()
	{
		PlayerPrefs.SetInt("bgm_volume" , bgmVolume);
	}

	/// <summary>
	/// Stores the flag as an int, 1 for true and 0 for false. On read, any nonzero value counts as
	/// true, so a stored 2 also enables vibration. A missing key defaults to true and is written
	/// back.
	/// </summary>
	public static void LoadVibrate()
	{
		if(PlayerPrefs.HasKey("is_vibrate"))
		{
			isVibrate = PlayerPrefs.GetInt("is_vibrate" , 0) == 0 ? false : true;
		}
		else
		{
			isVibrate = true;
			PlayerPrefs.SetInt("is_vibrate" , isVibrate ? 1 : 0);
		}
	}

	public static void SaveVibrate()
	{
		PlayerPrefs.SetInt("is_vibrate" , isVibrate ? 1 : 0);
	}

	/// <summary>
	/// Lowercases the name first, so "Night_Battle" and "night_battle" both give NightBattle. An
	/// unknown name is logged and returns Battle, the same value a real "battle" gives, so the
	/// result alone cannot tell them apart. A null name throws NullReferenceException at ToLower,
	/// as in every translator below that lowercases.
	/// </summary>
	public static StageTypes TranslateStageType(string name)
	{
		StageTypes rtType = StageTypes.Battle;

		switch(name.ToLower())
		{
		case "battle":
			rtType = StageTypes.Battle;
			break;
		case "night_battle":
			rtType = StageTypes.NightBattle;
			break;
		case "trap_shooting":
			rtType = StageTypes.TrapShooting;
			break;
		case "shooting_range":
			rtType = StageTypes.ShootingRange;
			break;
		default:
			Debug.Log("Error : stage name : " + name);
			break;
		}

		return rtType;
	}

	/// <summary>
	/// Matches the string as given, without lowercasing, so "Easy" or "EASY" reaches the default
	/// branch, is logged and returns Easy. A null string matches no case and also reaches default,
	/// and the log then prints an empty name.
	/// </summary>
	public static DifficultyTypes TranslateStageDifficultyType(string type)
	{
		DifficultyTypes rtDiff = DifficultyTypes.Easy;

		switch(type)
		{
		case "easy":
			rtDiff = DifficultyTypes.Easy;
			break;
		case "normal":
			rtDiff = DifficultyTypes.Normal;
			break;
		case "hard":
			rtDiff = DifficultyTypes.Hard;
			break;
		default:
			Debug.Log("Error : difficulty type : " + type);
			break;
		}

		return rtDiff;
	}

	/// <summary>
	/// Unknown names reach an empty default branch, so they return Rifle with no log line, unlike
	/// most translators here.
	/// </summary>
	public static WeaponTypes TranslateWeaponType(string name)
	{
		WeaponTypes rtWeaponType = WeaponTypes.Rifle;

		switch(name.ToLower())
		{
		case "rifle":
			rtWeaponType = WeaponTypes.Rifle;
			break;
		case "sniper_rifle":
			rtWeaponType = WeaponTypes.SniperRifle;
			break;
		case "shot_gun":
			rtWeaponType = WeaponTypes.ShotGun;
			break;
		case "machine_gun":
			rtWeaponType = WeaponTypes.MachineGun;
			break;
		case "grenade_launcher":
			rtWeaponType = WeaponTypes.GrenadeLauncher;
			break;
		case "rocket_launcher":
			rtWeaponType = WeaponTypes.RocketLauncher;
			break;
		default:
			break;

		}

		return rtWeaponType;
	}

	/// <summary>
	/// A level of -1 is turned into 0, so (ShotGun, -1) reads weaponNames[2, 0], the same cell as
	/// level 0. Any other level outside 0 to MaxWeaponLevelCount - 1 throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static string GetWeaponName(WeaponTypes weaponType, int weaponLevel)
	{
		if(weaponLevel == -1)
		{
			weaponLevel = 0;
		}

		return weaponNames[(int)weaponType , weaponLevel];
	}

	/// <summary>
	/// Two name pairs share a result: "air_craft" and "air_carrier" both give AirCarrier, and
	/// "catapult" and "scorpion" both give Scorpion. Unknown names return Warrior, not the zero
	/// member Ghoul, and the log prints the lowercased name rather than the input.
	/// </summary>
	public static UnitTypes TranslateUnitType(string name)
	{
		UnitTypes rtUnitType = UnitTypes.Warrior;

		switch(name.ToLower())
		{
		case "warrior":
			rtUnitType = UnitTypes.Warrior;
			break;
		case "wizard":
			rtUnitType = UnitTypes.Wizard;
			break;
		case "spider":
			rtUnitType = UnitTypes.Spider;
			break;
		case "air_craft":
		case "air_carrier":
			rtUnitType = UnitTypes.AirCarrier;
			break;
		case "mole":
			rtUnitType = UnitTypes.Mole;
			break;
		case "bomberman":
			rtUnitType = UnitTypes.Bomberman;
			break;
		case "tron":
			rtUnitType = UnitTypes.Tron;
			break;
		case "ghoul":
			rtUnitType = UnitTypes.Ghoul;
			break;
		case "bat":
			rtUnitType = UnitTypes.Bat;
			break;
		case "catapult":
		case "scorpion":
			rtUnitType = UnitTypes.Scorpion;
			break;
		default:
			Debug.Log("Error : unit name "+name.ToLower());
			break;
		}

		return rtUnitType;
	}

	/// <summary>
	/// The accepted name is "fire_ball_warhead", with an underscore inside "fire_ball", even though
	/// the member is FireballWarhead. Unknown names are logged and return GrenadeWarhead.
	/// </summary>
	public static WarheadTypes TranslateWarheadType(string name)
	{
		WarheadTypes rtType = WarheadTypes.GrenadeWarhead;

		switch(name.ToLower())
		{
		case "grenade_warhead":
			rtType = WarheadTypes.GrenadeWarhead;
			break;
		case "rocket_launcher_warhead":
			rtType = WarheadTypes.RocketLauncherWarhead;
			break;
		case "fire_ball_warhead":
			rtType = WarheadTypes.FireballWarhead;
			break;
		case "bombing_warhead":
			rtType = WarheadTypes.BombingWarhead;
			break;
		case "nuke_warhead":
			rtType = WarheadTypes.NukeWarhead;
			break;
		case "star_shell_warhead":
			rtType = WarheadTypes.StarShellWarhead;
			break;
		case "scorpion_warhead":
			rtType = WarheadTypes.ScorpionWarhead;
			break;
		case "bomberman_warhead":
			rtType = WarheadTypes.BombermanWarhead;
			break;
		default:
			Debug.Log("Error : warhead name : " + name);
			break;
		}

		return rtType;
	}

	/// <summary>
	/// Only "bombing" and "nuke" are recognised; anything else is logged and returns Bombing.
	/// </summary>
	public static SupportTypes TranslateSupportType(string name)
	{
		SupportTypes rtType = SupportTypes.Bombing;

		switch(name.ToLower())
		{
		case "bombing":
			rtType = SupportTypes.Bombing;
			break;
		case "nuke":
			rtType = SupportTypes.Nuke;
			break;
		default:
			Debug.Log("Error : support name : "+name);
			break;
		}

		return rtType;
	}

	/// <summary>
	/// Only "mine" and "tnt" are recognised; anything else is logged and returns Mine.
	/// </summary>
	public static TrapTypes TranslateTrapType(string name)
	{
		TrapTypes rtType = TrapTypes.Mine;

		switch(name.ToLower())
		{
		case "mine":
			rtType = TrapTypes.Mine;
			break;
		case "tnt":
			rtType = TrapTypes.Tnt;
			break;
		default:
			Debug.Log("Error : trap name : "+name);
			break;
		}

		return rtType;
	}

	/// <summary>
	/// Accepts "auto_reload" and "night_vision"; anything else is logged and returns AutoReload.
	/// </summary>
	public static AssistanceTypes TranslateAssistanceType(string name)
	{
		AssistanceTypes rtType = AssistanceTypes.AutoReload;

		switch(name.ToLower())
		{
		case "auto_reload":
			rtType = AssistanceTypes.AutoReload;
			break;
		case "night_vision":
			rtType = AssistanceTypes.NightVision;
			break;
		default:
			Debug.Log("Error : assistance name : " + name);
			break;
		}

		return rtType;
	}

	/// <summary>
	/// Accepts "repair" and "upgrade"; anything else is logged and returns Repair.
	/// </summary>
	public static MaintainTypes TranslateMainTainType(string name)
	{
		MaintainTypes rtType = MaintainTypes.Repair;

		switch(name.ToLower())
		{
		case "repair":
			rtType = MaintainTypes.Repair;
			break;
		case "upgrade":
			rtType = MaintainTypes.Upgrade;
			break;
		default:
			Debug.Log("Error : maintain name : "+name);
			break;
		}

		return rtType;
	}

	/// <summary>
	/// Uses the same "normal" and "bonus" strings as TranslateTargetBoardType, but returns
	/// FlyingTargetTypes values, with Normal for unknown names.
	/// </summary>
	public static FlyingTargetTypes TranslateFlyingTargetType(string name)
	{
		FlyingTargetTypes rtType = FlyingTargetTypes.Normal;

		switch(name.ToLower())
		{
		case "normal":
			rtType = FlyingTargetTypes.Normal;
			break;
		case "bonus":
			rtType = FlyingTargetTypes.Bonus;
			break;
		default:
			Debug.Log("Error : flying target name : "+name);
			break;
		}

		return rtType;
	}

	/// <summary>
	/// Unknown names are logged and return Normal, so a misspelled "danger" yields an ordinary
	/// board type.
	/// </summary>
	public static TargetBoardTypes TranslateTargetBoardType(string name)
	{
		TargetBoardTypes rtType = TargetBoardTypes.Normal;

		switch(name.ToLower())
		{
		case "normal":
			rtType = TargetBoardTypes.Normal;
			break;
		case "bonus":
			rtType = TargetBoardTypes.Bonus;
			break;
		case "danger":
			rtType = TargetBoardTypes.Danger;
			break;
		default:
			Debug.Log("Error : target board name : " + name);
			break;
		}

		return rtType;
	}

	/// <summary>
	/// The default, LosingTicket, is also the zero member. An unknown name therefore looks the same
	/// to callers as a real "losing_ticket".
	/// </summary>
	public static SpinItemTypes TranslateSpinItemType(string name)
	{
		SpinItemTypes rtType = SpinItemTypes.LosingTicket;

		switch(name.ToLower())
		{
		case "losing_ticket":
			rtType = SpinItemTypes.LosingTicket;
			break;
		case "money":
			rtType = SpinItemTypes.Money;
			break;
		case "gold":
			rtType = SpinItemTypes.Gold;
			break;
		case "mine":
			rtType = SpinItemTypes.Mine;
			break;
		case "tnt":
			rtType = SpinItemTypes.Tnt;
			break;
		case "bombing":
			rtType = SpinItemTypes.Bombing;
			break;
		case "nuke":
			rtType = SpinItemTypes.Nuke;
			break;
		case "try_again":
			rtType = SpinItemTypes.TryAgain;
			break;
		default:
			Debug.Log("Error : spin item name : " + name);
			break;
		}

		return rtType;
	}

	/// <summary>
	/// The default is FirstStageClear, not LikeFacebookPage, the zero member, so an unknown id
	/// reports the first-stage-clear achievement. Ids use the plural "head_shots" where the members
	/// say HeadShot, so "total_head_shot_100" counts as unknown.
	/// </summary>
	public static AchievementTypes TranslateAchievementType(string id)
	{
		AchievementTypes rtType = AchievementTypes.FirstStageClear;

		switch(id.ToLower())
		{
		case "first_stage_clear":
			rtType = AchievementTypes.FirstStageClear;
			break;
		case "max_combo_count_10":
			rtType = AchievementTypes.MaxComboCount10;
			break;
		case "max_combo_count_40":
			rtType = AchievementTypes.MaxComboCount40;
			break;
		case "first_use_tnt":
			rtType = AchievementTypes.FirstUseTnt;
			break;
		case "sniper_rifle_multi_shot_kills_3_per_once":
			rtType = AchievementTypes.SniperRifleMultiShotKills3PerOnce;
			break;
		case "full_upgrade_base":
			rtType = AchievementTypes.FullUpgradeBase;
			break;
		case "auto_reload_bought":
			rtType = AchievementTypes.AutoReloadBought;
			break;
		case "night_vision_goggles_bought":
			rtType = AchievementTypes.NightVisionGogglesBought;
			break;
		case "total_kills_5000":
			rtType = AchievementTypes.TotalKills5000;
			break;
		case "total_kills_10000":
			rtType = AchievementTypes.TotalKills10000;
			break;
		case "total_kills_50000":
			rtType = AchievementTypes.TotalKills50000;
			break;
		case "total_kills_100000":
			rtType = AchievementTypes.TotalKills100000;
			break;
		case "total_head_shots_100":
			rtType = AchievementTypes.TotalHeadShot100;
			break;
		case "total_head_shots_1000":
			rtType = AchievementTypes.TotalHeadShot1000;
			break;
		case "total_head_shots_5000":
			rtType = AchievementTypes.TotalHeadShot5000;
			break;
		case "total_land_mine_kills_100":
			rtType = AchievementTypes.TotalLandMineKills100;
			break;
		case "total_land_mine_kills_1000":
			rtType = AchievementTypes.TotalLandMineKills1000;
			break;
		case "total_bombing_count_20":
			rtType = AchievementTypes.TotalBombingCount20;
			break;
		case "total_block_buster_count_10":
			rtType = AchievementTypes.TotalBlockBusterCount10;
			break;
		case "complete_mission_20":
			rtType = AchievementTypes.CompleteMission20;
			break;
		case "complete_mission_70":
			rtType = AchievementTypes.CompleteMission70;
			break;
		case "complete_all_missions":
			rtType = AchievementTypes.CompleteAllMissions;
			break;
		case "like_facebook_page":
			rtType = AchievementTypes.LikeFacebookPage;
			break;
		default:
			Debug.Log("Error : achievement id : " + id);
			break;
		}

		return rtType;
	}

	/// <summary>
	/// Unknown names are logged and return Money00.
	/// </summary>
	public static InAppItemTypes TranslateInAppItemType(string name)
	{
		InAppItemTypes rtType = InAppItemTypes.Money00;

		switch(name.ToLower())
		{
		case "money_00":
			rtType = InAppItemTypes.Money00;
			break;
		case "gold_bar_00":
			rtType = InAppItemTypes.GoldBar00;
			break;
		case "gold_bar_01":
			rtType = InAppItemTypes.GoldBar01;
			break;
		case "gold_bar_02":
			rtType = InAppItemTypes.GoldBar02;
			break;
		case "survival_unlock":
			rtType = InAppItemTypes.SurvivalUnlock;
			break;
		default:
			Debug.Log("Error : inapp name : " + name);
			break;
		}

		return rtType;
	}

	/// <summary>
	/// ItemTypes has only Coin, so every name, known or not, returns Coin, and nothing is logged.
	/// </summary>
	public static ItemTypes TranslateItemType(string name)
	{
		ItemTypes rtType = ItemTypes.Coin;

		switch(name.ToLower())
		{
		case "coin":
			rtType = ItemTypes.Coin;
			break;
		default:
			break;
		}

		return rtType;
	}

	/// <summary>
	/// There is no default branch, so an unknown name keeps the starting Money value and is not
	/// logged.
	/// </summary>
	public static CurrencyTypes TranslateCurrencyType(string name)
	{
		CurrencyTypes rtType = CurrencyTypes.Money;

		switch(name.ToLower())
		{
		case "money":
			rtType = CurrencyTypes.Money;
			break;
		case "gold":
			rtType = CurrencyTypes.Gold;
			break;
		}

		return rtType;
	}

	/// <summary>
	/// Runs when this component's object wakes. It requests an 800x480 fullscreen mode, sets
	/// landscape-left orientation and clears three autorotate flags, then copies Screen.width and
	/// Screen.height into ScreenSize. The chain below sets deviceResolutionType and
	/// resolutionAdjustPositionRate from that size; resolutionAdjustScaleRate is 1.0 in every
	/// branch.
	/// </summary>
	void Awake()
	{
		Screen.SetResolution(800 , 480 , true);
 
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Screen.autorotateToLandscapeRight	= false;
		Screen.autorotateToPortrait			= false;
		Screen.autorotateToPortraitUpsideDown	= false;

		Debug.Log(Screen.width + " : " + Screen.height);

		ScreenSize.x = Screen.width;
		ScreenSize.y = Screen.height;

		// A local copy of StandardScreenHeightIOS, used as the numerator of each position rate
		// below.
		float standScreenHeightIOS = StandardScreenHeightIOS;

		// Set to true before the size checks and not changed by any branch.
		isSmallDevice = true;

		// Each test accepts width-by-height and height-by-width, so a portrait report of 480x800
		// selects the same type as 800x480.
		if(ScreenSize.x == 800 && ScreenSize.y == 480 || ScreenSize.x == 480 && ScreenSize.y == 800)
		{
			// 800x480 keeps the rate at 1.0 and is the only listed size whose rate is not 768
			// divided by its height.
			deviceResolutionType = DeviceResolutionTypes.Res_800x480;

			resolutionAdjustPositionRate = 1.0f;
			resolutionAdjustScaleRate = 1.0f;
		}
		else if(ScreenSize.x == 960 && ScreenSize.y == 540 || ScreenSize.x == 540 && ScreenSize.y == 960)
		{
			deviceResolutionType = DeviceResolutionTypes.Res_960x540;

			// 768 / 540 gives a rate of about 1.422.
			resolutionAdjustPositionRate = standScreenHeightIOS / 540.0f;
			resolutionAdjustScaleRate = 1.0f;
		}
		else if(ScreenSize.x == 1024 && ScreenSize.y == 600 || ScreenSize.x == 600 && ScreenSize.y == 1024)
		{
			deviceResolutionType = DeviceResolutionTypes.Res_1024x600;

			// 768 / 600 gives a rate of exactly 1.28.
			resolutionAdjustPositionRate = standScreenHeightIOS / 600.0f;
			resolutionAdjustScaleRate = 1.0f;
		}
		else if(ScreenSize.x == 1024 && ScreenSize.y == 600 || ScreenSize.x == 768 && ScreenSize.y == 1024)
		{
			deviceResolutionType = DeviceResolutionTypes.Res_1024x768;
			
			resolutionAdjustPositionRate = standScreenHeightIOS / StandardScreenHeightIOS;
			resolutionAdjustScaleRate = 1.0f;
		}
		else if(ScreenSize.x == 1280 && ScreenSize.y == 720 || ScreenSize.x == 720 && ScreenSize.y == 1280)
		{
			deviceResolutionType = DeviceResolutionTypes.Res_1280x720;

			// 768 / 720 gives a rate of about 1.067.
			resolutionAdjustPositionRate = standScreenHeightIOS / 720.0f;
			resolutionAdjustScaleRate = 1.0f;
		}
		else if(ScreenSize.x == 1280 && ScreenSize.y == 752 || ScreenSize.x == 752 && ScreenSize.y == 1280)
		{
			deviceResolutionType = DeviceResolutionTypes.Res_1280x752;

			// 768 / 752 gives a rate of about 1.021.
			resolutionAdjustPositionRate = standScreenHeightIOS / 752.0f;
			resolutionAdjustScaleRate = 1.0f;
		}
		else if(ScreenSize.x == 1280 && ScreenSize.y == 768 || ScreenSize.x == 768 && ScreenSize.y == 1280)
		{
			deviceResolutionType = DeviceResolutionTypes.Res_1280x768;
			
			// 768 / 768, so the rate is exactly 1.0.
			resolutionAdjustPositionRate = standScreenHeightIOS / StandardScreenHeightIOS;
			resolutionAdjustScaleRate = 1.0f;
		}
		else if(ScreenSize.x == 1280 && ScreenSize.y == 800 || ScreenSize.x == 800 && ScreenSize.y == 1280)
		{
			deviceResolutionType = DeviceResolutionTypes.Res_1280x800;

			// 768 / 800 gives 0.96, the only listed rate below 1.
			resolutionAdjustPositionRate = standScreenHeightIOS / 800.0f;
			resolutionAdjustScaleRate = 1.0f;
		}
		else
		{
			// Any size not listed falls here. It is labelled Res_1024x768 with both rates at 1.0.
			deviceResolutionType = DeviceResolutionTypes.Res_1024x768;

			resolutionAdjustPositionRate = 1.0f;
			resolutionAdjustScaleRate = 1.0f;
		}

		// Keeps this GameObject and this component alive through scene loads. Another Global
		// placed in a later scene would run its own Awake and write the same static fields again.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Calls Handheld.Vibrate only when isVibrate is true. Until LoadVibrate or a direct assignment
	/// sets it, the flag keeps its initializer, false, and nothing vibrates.
	/// </summary>
	public static void Vibrate()
	{
		if(isVibrate)
		{
			Handheld.Vibrate();
		}
	}

	/// <summary>
	/// Builds a shuffled copy by picking a random index in [0, Count), since Random.Range's int
	/// overload excludes the upper bound, then appending that element and removing it from the
	/// input. The input list ends up empty, so callers who still need it must pass a copy. Each
	/// RemoveAt shifts later elements, making the loop O(n²) for n items. An empty list returns a
	/// new empty list, and a null list throws NullReferenceException at list.Count.
	/// </summary>
	public static List<T> Randomize<T>(List<T> list)
	{
		List<T> newList = new List<T>();
		while(list.Count > 0)
		{
			int randIdx = UnityEngine.Random.Range(0 , list.Count);
			newList.Add(list[randIdx]);
			list.RemoveAt(randIdx);
		}

		return newList;
	}
}
