/*
 * Holds the battle scene's Inspector references, effect and UI prefabs, labels and per-battle
 * state, and prepares a stage in Awake. Awake branches on the save slot. The survival slot builds
 * one shuffled wave list pooled from many stages. Any other slot loads that slot's weapons, ammo,
 * traps and base HP from PlayerPrefs, picks its current stage, and works out which enemy types
 * appeared earlier and which are new. Both branches then place the two defense lines from the
 * stage's defenseLineStep, set each enemy button's visibility and state, fill localized texts and
 * read the swipe sensitivity. Per-touch arrays share one size, and the trap grid arrays share one
 * row-by-column shape.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class BattleSceneController : SceneController
{	
	private const float AimPointSwipeAreaRate = 0.65f; // 총알 조준선을 조작 가능한 영역의 가로 길이 비율
	
	/// <summary>
	/// Sizes every per-touch array: aimMoveCounts, lastTouchedPositions, touchedTypes, isToucheds
	/// and touchedCounts. Any touch index used with them must stay below 20.
	/// </summary>
	private const int MaxTouchInputCount = 20;
	
	/// <summary>
	/// Together with TrapColumnCount this gives a 6 by 4 grid of 24 cells, the shape shared by
	/// trapInstallMap, trapInstallTypeMap and trapInstallButtons.
	/// </summary>
	private const int TrapRowCount = 6;
	private const int TrapColumnCount = 4;
	
	private const float PanelMoveTime = 1.0f;
	
	private const int CoolTimeGaugeStep = 8; // 가스통이나 공습의 쿨타임 효과 애니메이션의 스텝수
	
	private const int ShootingRangeLineCount = 6; // 사격장 라인의 개수
	
	private const float ComboWaitTime = 1.5f;
	
	
	public GUIText damageText;
	
	public States state;
	
	public Camera mainCamera;
	public Camera gunCamera;
	public Transform gunCameraTransform;
	public Camera uiCamera;
	
	public Transform heroHeadTransform;
	
	public HeroController heroController;
	
	public GameObject arenaObstacles;
	
	protected GameObject stageBackground;
	
	public GameObject sniperGunScopePanel;
	
	public GameObject[] defenseLines;
	
	public Transform[] heroBattlePointTransforms;
	public Transform heroTrapShootingPointTransform;
	public Transform heroShootingRangePointTransform;
	
	public Transform frontLinePointTransform;
	
	public Transform unitSpawnForwardPointTransform;
	public Transform unitSpawnBackwardPointTransform;
	public Transform airCarrierSpawnPointTransform;
	public Transform spiderSideSpawnTopPointTransform;
	public Transform spiderSideSpawnBottomPointTransform;
	public Transform nukeSpawnPointTransform;
	public Transform starShellSpawnPointTransform;
	
	public Transform miniMapLeftTopPointTransform;
	public Transform miniMapRightBottomPointTransform;

	public Transform barrelAreaLeftBackwardPointTransoform;
	public Transform barrelAreaRightForwardPointTransoform;
	
	public Transform defaultLookAtPointTransform;
	
	public GameObject baseHpFrame;
	public Transform baseHpBarTransform;
	/// <summary>
	/// Awake subtracts the x position of minBaseHpPointTransform from that of
	/// maxBaseHpPointTransform to get baseHpBarLength, so the max point should lie to the right of
	/// the min point for a positive length.
	/// </summary>
	public Transform maxBaseHpPointTransform;
	public Transform minBaseHpPointTransform;
	
	public FlyingTargetShooterController[] leftFlyingTargetShooters;
	public FlyingTargetShooterController[] rightFlyingTargetShooters;
	
	public GameObject gunShootingRange;
	/// <summary>
	/// There are six appear-point arrays, one for each of the ShootingRangeLineCount lines.
	/// </summary>
	public Transform[] targetBoardLine00AppearPoints;
	public Transform[] targetBoardLine01AppearPoints;
	public Transform[] targetBoardLine02AppearPoints;
	public Transform[] targetBoardLine03AppearPoints;
	public Transform[] targetBoardLine04AppearPoints;
	public Transform[] targetBoardLine05AppearPoints;
	
	public GameObject[] supportExecuterPrefabs;
	public GameObject starShellExecuterPrefab;
	
	/// <summary>
	/// These prefab fields are protected and typed as Object, so Unity does not serialize them from
	/// the Inspector the way it does the public GameObject prefab fields below.
	/// </summary>
	protected Object warriorPrefab;
	protected Object bugPrefab;
	protected Object batPrefab;
	protected Object wizardPrefab;
	protected Object spiderPrefab;
	protected Object wallSpiderPrefab;
	protected Object airCarrierPrefab;
	protected Object bombermanPrefab;
	protected Object molePrefab;
	protected Object tronPrefab;
	protected Object ghoulPrefab;
	protected Object scorpionPrefab;
	
	public GameObject mineFieldPrefab;
	public GameObject minePrefab;
	public GameObject barrelPrefab;
	public GameObject tntPrefab;
	
	public GameObject grenadeWarheadPrefab;
	public GameObject rocketLauncherWarheadPrefab;
	public GameObject bombingWarheadPrefab;
	public GameObject nukeWarheadPrefab;
	public GameObject fireballWarheadPrefab;
	public GameObject stoneWarheadPrefab;
	public GameObject normalTargetBoardPrefab;
	public GameObject bonusTargetBoardPrefab;
	public GameObject dangerTargetBoardPrefab;
	public GameObject normalFlyingTargetPrefab;
	public GameObject bonusFlyingTargetPrefab;
	
	public GameObject coinItemPrefab;
	
	public GameObject starShellWarheadPrefab;
	public GameObject scorpionWarheadPrefab;
	public GameObject bombermanWarheadPrefab;
	
	public GameObject fleshHand00Prefab;
	public GameObject fleshHand01Prefab;
	public GameObject fleshLeg00Prefab;
	public GameObject fleshLeg01Prefab;
	public GameObject explosionParticlePrefab;
	public GameObject groundExplosionParticlePrefab;
	public GameObject explosionSmallEffectPrefab;
	public GameObject grenadeExplosionEffectPrefab;
	public GameObject rocketExplosionEffectPrefab;
	public GameObject nukeExplosionPrefab;
	public GameObject bulletSparkEffectPrefab;
	public GameObject burstEffectPrefab;
	public GameObject grenadeLauncherShotSmokeEffectPrefab;
	public GameObject rocketLauncherShotEffectPrefab;
	public GameObject rocketLauncherShotSmokeEffectPrefab;
	public GameObject bloodSplatEffectPrefab;
	public GameObject bloodGroundEffectPrefab;
	public GameObject groundExplosionSmallEffectPrefab;
	public GameObject rocketGroundExplosionEffectPrefab;
	public GameObject tntGroundExplosionEffectPrefab;
	public GameObject barrelExplosionEffectPrefab;
	public GameObject groundBulletSpatterEffectPrefab;
	public GameObject wizardDieFlameEffectPrefab;
	public GameObject flashBangEffectPrefab;
	public GameObject targetBoardSpatterParticlePrefab;
	public GameObject wallSpatterParticlePrefab;
	public GameObject rocketBoosterEffectPrefab;
	public GameObject spiderBornParticlePrefab;
	public GameObject wizardDieParticleEffectPrefab;
	public GameObject dustOneShotParticleEffectPrefab;
	
	public GameObject trapInstallButtonPrefab;
	public GameObject[] trapMarkPrefabs;
	
	public GameObject clayResultMarkPrefab;
	
	public GameObject newTextTagPrefab;
	
	public GameObject miniMapUnitIconPrefab;
	
	public GUIText unitCountText;
	
	public SpriteText chapterNameLabel;
	public SpriteText stageNameLabel;
	public SpriteText bonusStageText;
	public SpriteText remainAmmoCountLabel;
	public SpriteText totalAmmoCountLabel;
	public SpriteText maxBaseHpLabel;
	public SpriteText remainBaseHpLabel;
	
	public SpriteText currentRecordLabel;
	public SpriteText bestRecordLabel;
	
	public UIButton survivalRetryButton;
	public UIButton continueButton;
	public UIButton reloadButton;
	public UIButton[] supportButtons;
	public UIButton tntButton;
	
	public UIButton[] changeWeaponButtons;
	public UIButton starShellButton;
	public PackedSprite starShellCoolTimeGauge;
	public PackedSprite[] supportCoolTimeGauges;
	
	public SpriteText[] scoreTexts;
	public SpriteText[] scoreLabels;
	
	public SpriteText gameOverRewardText;
	public SpriteText gameOverRewardMoneyLabel;
	
	public SpriteText successInfoLabel;
	public PackedSprite bonusMine;
	public PackedSprite bonusTnt;
	public SpriteText bonusInfoLabel;
	
	public SpriteText[] supportCountLabels;
	public SpriteText[] remainTrapCountLabels;
	public SpriteText[] totalTrapCountLabels;
	
	public GameObject trapPanel;
	
	public GameObject enemyInfoPanel;
	public PackedSprite enemyInfoPicture;
	public GameObject enemySelectedBox;
	public UIStateToggleBtn[] enemyButtons;
	public SpriteText enemyHpLabel;
	public SpriteText enemyAttackLabel;
	public SpriteText enemySpeedLabel;
	public SpriteText enemyCommentLabel;
	
	public GameObject playPanelTop;
	public GameObject playPanelBottom;
	public GameObject playPanelRight;
	
	public GameObject gogglePanel;
	public PackedSprite leftGoggleFrame;
	public PackedSprite rightGoggleFrame;
	
	public GameObject alertPanel;
	public SpriteText alertText;
	public SpriteText alertOkText;
	
	public GameObject pausePanel;
	public GameObject bonusPanel;
	public GameObject scorePanel;
	public GameObject gameOverPanel;
	
	public UIStateToggleBtn bgmButton;
	public UIStateToggleBtn fxButton;
	public UIStateToggleBtn vibrateButton;
	public UIStateToggleBtn controlButton;
	public UIButton achievementsButton;
	public UIButton leaderboardButton;
	
	public PackedSprite weaponIcon;
	public SpriteText weaponNameLabel;
	public UIButton panelFilter;
	
	public GameObject leftTrapPanel;
	public GameObject rightTrapPanel;
	public GameObject topTrapPanel;
	public GameObject bottomTrapPanel;
	public GameObject fieldGrid;
	public GameObject enemyFlowArrow;
	
	public SpriteText noteCommentLabel;
	
	public UIButton[] trapButtons;
	public PackedSprite[] trapPictures;
	public PackedSprite trapSelectedBox;
	public SpriteText[] trapNameTexts;
	public UIButton trapCompleteButton;
	public SpriteText selectedTrapNameLabel;
	public SpriteText trapCommentLabel;
	public SpriteText trapDamageLabel;
	public SpriteText trapDamageText;
	public SpriteText trapCompletedButtonText;
	
	public GameObject loadingText;
	public SpriteText readyText;
	public SpriteText goText;
	public SpriteText noAmmoText;
	public SpriteText reloadText;
	public SpriteText defenseLineBrokenText;
	public SpriteText dropCoinText;
	public SpriteText earnedCoinText;
	
	public GameObject criticalHitBackground;
	public SpriteText criticalHitText;
	
	public GameObject multiHitBackground;
	public GameObject[] comboBackgrounds;
	public GameObject[] comboTexts;
	public SpriteText[] comboCountLabels;
	
	public SpriteText landMineDetectedText;
	public SpriteText noTntText;
	
	public GameObject notAllowedIndoorsBackground;
	public SpriteText notAllowedIndoorsText;
	
	public SpriteText pauseResumeText;
	public SpriteText pauseRestartText;
	public SpriteText pauseExitText;
	
	public SpriteText resultContinueText;
	public SpriteText resultTryAgainText;
	public SpriteText resultSurvivalRetryText;
	public SpriteText resultExitText;
	
	public Material unitMaterial;

	public Material eliteUnitMaterial;

	public Material[] battleStageBackgroundMaterials;
	
	public GameObject nukeFlash;
	public GameObject baseHitSignPanel;
	
	public GameObject[] helpBattlePanels;
	public SpriteText helpPauseText;
	public SpriteText helpTriggerText;
	public SpriteText helpReloadAmmoText;
	public SpriteText helpChangeWeaponText;
	public SpriteText helpAirSupportText;
	public SpriteText helpAmmoCountText;
	public SpriteText helpBaseHpText;
	public SpriteText helpTntText;
	public SpriteText helpAimingText;
	public SpriteText helpPlayerBaseText;
	
	public PackedSprite[] tutorialArrows;
	public SpriteText tutorialText;
	
	public GameObject lockFilterButton;
	
	public GameObject helpBoobyTrapPanel;
	
	public AudioSource[] bgmAudioSources;
	
	public SpriteText snsNoticeText;
	
	public GameObject facebookPageLinkPanel;
	public SpriteText facebookPageLinkVisitText;
	public SpriteText facebookPageLinkCancelText;
	public SpriteText facebookPageLinkDescriptionText;
	
	public UISlider swipeRateSensitivitySlider;
	
	protected GameObject thisGameObject;
	
	/// <summary>
	/// Measured once in Awake as the world-space x distance from the min HP point to the max HP
	/// point.
	/// </summary>
	protected float baseHpBarLength;
	
	protected int aimMoveCount = 0;
	/// <summary>
	/// aimMoveCounts and lastTouchedPositions hold one slot per touch index, up to
	/// MaxTouchInputCount.
	/// </summary>
	protected int[] aimMoveCounts = new int[MaxTouchInputCount];
	protected Vector2[] lastTouchedPositions = new Vector2[MaxTouchInputCount];
	
	protected TouchTypes[] touchedTypes = new TouchTypes[MaxTouchInputCount];
	
	/// <summary>
	/// Grid state for trap placement. The bool map, the trap type map and the install buttons all
	/// share the same row and column index.
	/// </summary>
	protected bool[,] trapInstallMap = new bool[TrapRowCount, TrapColumnCount];
	protected Global.TrapTypes[,] trapInstallTypeMap = new Global.TrapTypes[TrapRowCount, TrapColumnCount];
	protected UIButton[,] trapInstallButtons = new UIButton[TrapRowCount, TrapColumnCount];
	protected List<PackedSprite> trapMineInstallSigns = new List<PackedSprite>();
	protected List<PackedSprite> trapTntInstallSigns = new List<PackedSprite>();
	protected int[] trapInstalledCounts = new int[(int)Global.TrapTypes.Count]; // mine, tnt
	
	protected ArrayList stageWaveInfoList = new ArrayList();
	
	protected List<GameObject> miniMapUnitIconList = new List<GameObject>();
	
	// For Result
	protected bool isFirstDefenseLineBroken = false;
	protected bool isSecondDefenseLineBroken = false;
	protected int lastKilledFrameCount;
	protected int criticalHitCountInCurrentStage = 0;
	protected int maxComboCountInCurrentStage = 0;
	protected int totalKillsCountInCurrentStage = 0;
	/// <summary>
	/// Kill counts indexed first by unit type and then by unit level, from 0 up to
	/// Global.unitLevelCount minus 1.
	/// </summary>
	protected int[,] killsCountsInCurrentStage = new int[(int)Global.UnitTypes.Count, Global.unitLevelCount];
	protected int gainedCoinCountInCurrentStage = 0;
	protected int normalTargetHitCount = 0;
	protected int bonusTargetHitCount = 0;
	protected int dangerTargetHitCount = 0;
	
	/// <summary>
	/// One remaining cool time per support type, in the same index order as the data value Awake
	/// writes into each support button.
	/// </summary>
	protected float[] remainSupportCoolTimes = new float[(int)Global.SupportTypes.Count];
	
	protected float remainStarShellCoolTime = 0.0f;
	
	protected float remainComboWaitTime = 0.0f;
	protected int comboCount = 0;
	protected int currentComboMsgIdx = 0;
	
	protected float remainUnitSpawnTime = 0;
	
	protected int totalWaveCount = 0;
	protected int currentWaveIdx = 0;
	protected int remainWaveUnitCount = 0;
	protected Global.UnitTypes unitTypeInCurrentWave;
	protected int unitLevelInCurrentWave = 0;
	protected float unitAppearIntervalInCurrentWave = 0;
	
	protected int currentClayRoundIdx;
	protected int currentClayNumberOfTimesInRound;
	protected float remainClayShotTime;
	
	protected List<Global.WeaponTypes> equippedWeaponList = new List<Global.WeaponTypes>();
	/// <summary>
	/// Index into equippedWeaponList for the weapon currently in use.
	/// </summary>
	protected int selectedIdxInEquippedWeaponList = 0;
	
	protected float currentPlayTime;
	
	protected int lastScore;
	
	protected Global.TrapTypes selectedTrapType;
	
	protected bool dontShoot = false;
	
	protected bool isChapterCleared = false;
	
	protected Color32 toUnitColor = new Color32(0, 0, 0, 0);
	protected Color32 toBackgroundColor = new Color32(0, 0, 0, 0);
	
	protected Vector3 lookAroundStartAngle = new Vector3(0f, 20f, 0f);
	
	/// <summary>
	/// appearedUnits marks unit types found in any stage before the current one.
	/// appearedUnitsInCurrentStage marks types found in the current stage's waves.
	/// newUnitsInCurrentStage marks types in the current stage that no earlier stage had. In
	/// survival only the second array is filled (all true), and the other two stay false.
	/// </summary>
	protected bool[] appearedUnits = new bool[(int)Global.UnitTypes.Count];
	protected bool[] appearedUnitsInCurrentStage = new bool[(int)Global.UnitTypes.Count];
	protected bool[] newUnitsInCurrentStage = new bool[(int)Global.UnitTypes.Count];
	
	/// <summary>
	/// Field initializers run when the component instance is created, before Awake, so
	/// Global.swipeSpeedClassifyPixelDistance and Global.ppiRate must already hold their values at
	/// that point.
	/// </summary>
	protected float swipeSpeedClassifyPixelDistanceApplyValue = Global.swipeSpeedClassifyPixelDistance * Global.ppiRate;
	
	protected float aimPointSwipeAreaX = 0;
	
	/// <summary>
	/// Reciprocal of Global.ppiRate, so a distance can be rescaled by multiplying. A ppiRate of 0
	/// makes this value infinite.
	/// </summary>
	protected float ppiRateApplyValue = 1.0f / Global.ppiRate;
	
	protected bool[] isToucheds = new bool[MaxTouchInputCount];
	protected int[] touchedCounts = new int[MaxTouchInputCount];
	
	protected bool isMaterialColorChanged = false;
	
	protected float remainHitSignShowTime = 0;
	
	protected float initialComboMsgLocalPositionX;
	protected float initialComboCountLabelLocalPositionX;
	
	protected override void Awake() 
	{
		// Runs the base controller's setup first, before this scene's own initialization.
		base.Awake();
			
		TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
		FacebookAndroid.init("YOUR_FACEBOOK_APP_ID");
	
		Application.targetFrameRate = 60;
		
		thisGameObject = gameObject;
		
		// If no object carries the FrontLinePoint tag, FindGameObjectWithTag returns null and
		// reading its transform throws.
		Global.frontLinePositionX = GameObject.FindGameObjectWithTag("FrontLinePoint").transform.position.x;
		
		// Static lists keep their contents across scene loads, so obstacle colliders from an
		// earlier battle are cleared before this stage adds its own.
		Global.stageObstacleColliderList.Clear();
		
		baseHpBarLength = maxBaseHpPointTransform.position.x - minBaseHpPointTransform.position.x;
		
		// Each enemy, support and trap button stores its own index in data, so the shared click
		// handler can tell which button fired. The support loop runs to SupportTypes.Count, so
		// supportButtons must have at least that many entries.
		for(int i = 0; i < enemyButtons.Length; i++)
		{
			UIStateToggleBtn enemyButton = enemyButtons[i];
			enemyButton.data = i;
			enemyButton.AddValueChangedDelegate(OnEnemyButtonClicked);
		}
		
		for(int i = 0; i < (int)Global.SupportTypes.Count; i++)
		{
			UIButton supportButton = supportButtons[i];
			supportButton.data = i;
			supportButton.AddValueChangedDelegate(OnSupportButtonClicked);
		}
		
		for(int i = 0; i < trapButtons.Length; i++)
		{
			UIButton trapButton = trapButtons[i];
			trapButton.data = i;
			trapButton.AddValueChangedDelegate(OnTrapSelectButtonClicked);
		}

		// Survival mode replaces the saved stage with a generated one and skips loading the
		// per-slot inventory.
		if(Global.currentSlotIdx == (int)Global.SlotTypes.Survival)
		{
			currentRecordLabel.Hide(false);
			bestRecordLabel.Hide(false);
			
			// Loads the stored best survival time, defaulting to 0 when absent, while the label
			// shows the best kill count kept for this slot.
			Global.bestSurvivalTime = PlayerPrefs.GetFloat("best_survival_time", 0);
			bestRecordLabel.Text = string.Format("BEST RECORD : {0} Kills", Global.bestKillsCount[Global.currentSlotIdx]);
			
			Global.currentStageInfo = new StageInfo();
			
			Global.currentStageInfo.title = "SURVIVAL";
			Global.currentStageInfo.barrelCount = 1;
			// A defenseLineStep of 100 puts the first defense line at 100 times
			// DefenseLineInterval plus DefenseLineStartPositionX, far beyond where a normal
			// stage's step would place it.
			Global.currentStageInfo.defenseLineStep = 100f;
			
			Global.currentStageInfo.waveInfoList = new List<WaveInfo>();
			
			// Each pass appends stages 20 to 79 of chapter i, so the survival list pools the waves
			// of every chapter. Each chapter must have at least 80 stages, or the indexer throws.
			for(int i = 0; i < Global.chapterInfoList.Count; i++)
			{
				List<StageInfo> stageInfoList = Global.chapterInfoList[i].stageInfoList;
				
				for(int j = 20; j < 80; j++)
				{
					StageInfo stageInfo = stageInfoList[j];
					
					for(int k = 0; k < stageInfo.waveInfoList.Count; k++)
					{
						Global.currentStageInfo.waveInfoList.Add(stageInfo.waveInfoList[k]);
					}
				}
			}
			
			int waveInfoLength = Global.currentStageInfo.waveInfoList.Count;
			
			// Swaps each position k with a random position from the whole list. Random.Range with
			// int arguments excludes its upper bound, so idx stays within 0 to waveInfoLength
			// minus 1. An empty list skips the loop.
			for(int k = 0 ; k < waveInfoLength ; ++k)
			{
				int idx = UnityEngine.Random.Range(0, waveInfoLength);
				
				WaveInfo tempWaveInfo = Global.currentStageInfo.waveInfoList[k];
				
				Global.currentStageInfo.waveInfoList[k] = Global.currentStageInfo.waveInfoList[idx];
				Global.currentStageInfo.waveInfoList[idx] = tempWaveInfo;
			}
			
			// Every unit type counts as present and none as new, so later every enemy button is
			// shown in state 0 with no NEW tag.
			for(int i = 0; i < (int)Global.UnitTypes.Count; i++)
			{
				appearedUnitsInCurrentStage[i] = true;
				newUnitsInCurrentStage[i] = false;
			}
		}
		else
		{
			// PlayerPrefs.GetInt returns 0 for a missing key, so an unsaved weapon level reads as
			// not owned. For example, weapon 3, level 1, slot 2 reads the key
			// "have_weapon_03_01_in_slot_02".
			for(int i = 0; i < (int)Global.WeaponTypes.Count; i++)
			{
				for(int j = 0; j < Global.MaxWeaponLevelCount; ++j)
				{
					Global.haveWeapons[i, j] = (PlayerPrefs.GetInt("have_weapon_" + 
						string.Format("{0:D2}", i) + "_" + string.Format("{0:D2}", j) +
						"_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx)) != 0) ? 
						true : 
						false;
				}
				
				// Equipped level and ammo count per weapon also fall back to 0 when the slot never
				// saved them.
				Global.equippedWeaponLevels[i] = PlayerPrefs.GetInt("equip_weapon_level_" + 
					string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
				
				Global.haveWeaponAmmoCounts[i] = PlayerPrefs.GetInt("have_weapon_ammo_count_" + 
					string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
			}
			
			for(int i = 0; i < (int)Global.SupportTypes.Count; i++)
			{
				Global.haveSupportAmmoCounts[i] = PlayerPrefs.GetInt("have_support_ammo_count_" + 
					string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
			}
			
			for(int i = 0; i < (int)Global.TrapTypes.Count; i++)
			{
				Global.haveTrapAmmoCounts[i] = PlayerPrefs.GetInt("have_trap_ammo_count_" + 
					string.Format("{0:D2}", i) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
			}
			
			Global.currentBaseHpLevel = PlayerPrefs.GetInt("base_hp_level_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
			// With no saved value, the remaining base HP reads as 0.
			Global.remainBaseHp = PlayerPrefs.GetFloat("remain_base_hp_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
			
			currentRecordLabel.Hide(true);
			bestRecordLabel.Hide(true);
			
			// The chapter and the stage are both chosen through the current slot's saved indices.
			List<StageInfo> stageInfoList = Global.chapterInfoList[Global.currentChapterIdxs[Global.currentSlotIdx]].stageInfoList;
			Global.currentStageInfo = stageInfoList[Global.currentStageIdxs[Global.currentSlotIdx]];
			
			// Covers stages 0 through current minus 1, so on stage 0 no unit type counts as seen
			// before.
			for(int k = 0; k <= (Global.currentStageIdxs[Global.currentSlotIdx] - 1); k++)
			{
			    StageInfo stageInfo = stageInfoList[k];
			
			    for(int i = 0; i < stageInfo.waveInfoList.Count; i++)
			    {
			        WaveInfo waveInfo = stageInfo.waveInfoList[i];
			
			        appearedUnits[(int)waveInfo.unitType] = true;
			    }
			}
			
			// A unit type in the current stage becomes new only if no earlier stage used it. It is
			// marked as present in any case.
			for(int i = 0; i < Global.currentStageInfo.waveInfoList.Count; i++)
			{
			    WaveInfo waveInfo = Global.currentStageInfo.waveInfoList[i];
			
			    if(!appearedUnits[(int)waveInfo.unitType])
			    {
			        newUnitsInCurrentStage[(int)waveInfo.unitType] = true;
			    }
			
			    appearedUnitsInCurrentStage[(int)waveInfo.unitType] = true;
			}
		}
		
		// The second line always sits exactly one DefenseLineInterval beyond the first. For
		// example, a step of 2 puts the lines at 2 and 3 intervals past DefenseLineStartPositionX.
		Global.firstDefenseLinePositionX = (Global.currentStageInfo.defenseLineStep * Global.DefenseLineInterval) + Global.DefenseLineStartPositionX;
		Global.secondDefenseLinePositionX = ((Global.currentStageInfo.defenseLineStep + 1) * Global.DefenseLineInterval) + Global.DefenseLineStartPositionX;
		
		// Only x changes, and each line keeps its scene y and z. defenseLines needs at least two
		// entries.
		defenseLines[0].transform.position = new Vector3(Global.firstDefenseLinePositionX, 
			defenseLines[0].transform.position.y,
			defenseLines[0].transform.position.z);
		
		defenseLines[1].transform.position = new Vector3(Global.secondDefenseLinePositionX, 
			defenseLines[1].transform.position.y,
			defenseLines[1].transform.position.z);
		
		// An enemy button is hidden for types never seen. It gets state 0 for types in this stage
		// and state 1 for types seen only in earlier stages. This requires enemyButtons to have at
		// least UnitTypes.Count entries.
		for(int i = 0; i < (int)Global.UnitTypes.Count; i++)
		{
			if(appearedUnits[i] || appearedUnitsInCurrentStage[i])
			{	
				enemyButtons[i].Hide(false);
				
				if(appearedUnitsInCurrentStage[i])
				{
					enemyButtons[i].SetState(0);
					
					if(newUnitsInCurrentStage[i])
					{
						// The NEW tag is parented to its button and placed one unit toward
						// negative local z, so it follows the button. It renders through uiCamera.
						GameObject newTextTag = (GameObject)Instantiate(newTextTagPrefab, Vector3.zero, Quaternion.identity);
						newTextTag.GetComponent<PackedSprite>().renderCamera = uiCamera;
						newTextTag.transform.parent = enemyButtons[i].transform;
						newTextTag.transform.localPosition = new Vector3(0, 0, -1);
					}
				}
				else
				{
					enemyButtons[i].SetState(1);
				}
			}
			else
			{
				enemyButtons[i].Hide(true);
			}
		}
		
		damageText.material.color = Color.red;
		
		readyText.Text = Localize.textBattleReady;
		goText.Text = Localize.textBattleGo;
		bonusStageText.Text = Localize.textBattleBonusStage;
		noAmmoText.Text = Localize.textBattleNoAmmo;
		reloadText.Text = Localize.textBattleReload;
		landMineDetectedText.Text = Localize.textBattleLandMineDetected;
		noTntText.Text = Localize.textBattleNoTnt;
		notAllowedIndoorsText.Text = Localize.textBattleNotAllowedIndoors;
		
		Debug.Log("No tAll : " + Localize.textBattleNotAllowedIndoors);
		
		pauseResumeText.Text = Localize.textBattleResume;
		pauseRestartText.Text = Localize.textBattleRestart;
		pauseExitText.Text = Localize.textBattleExit;
		
		resultContinueText.Text = Localize.textBattleContinue;
		resultSurvivalRetryText.Text = Localize.textBattleTryAgain;
		resultTryAgainText.Text = Localize.textBattleTryAgain;
		resultExitText.Text = Localize.textBattleExit;
		
		trapCompletedButtonText.Text = Localize.textBattleTrapCompleted;
		
		helpPauseText.Text = Localize.textBattleHelpPauseText;
		helpTriggerText.Text = Localize.textBattleHelpTriggerText;
		helpReloadAmmoText.Text = Localize.textBattleHelpReloadAmmoText;
		helpChangeWeaponText.Text = Localize.textBattleHelpChangeWeaponText;
		helpAirSupportText.Text = Localize.textBattleHelpAirSupportText;
		helpAmmoCountText.Text = Localize.textBattleHelpAmmoCountText;
		helpBaseHpText.Text = Localize.textBattleHelpBaseHpText;
		helpTntText.Text = Localize.textBattleHelpTntText;
		helpAimingText.Text = Localize.textBattleHelpAimingText;
		helpPlayerBaseText.Text = Localize.textBattleHelpPlayerBaseText;
		
		dropCoinText.Text = Localize.textBattleDropCoin;
		
		earnedCoinText.Text = Localize.textBattleEarnedCoin;
		
		// HasKey separates a stored 0 from a missing key, so a saved sensitivity of 0 is kept and
		// only a missing key gives 0.8.
		Global.swipeRateSensitivity = PlayerPrefs.HasKey("swipe_rate_sensitivity") ? 
			PlayerPrefs.GetFloat("swipe_rate_sensitivity") :
			0.8f;
		
		// Starts the slider at the sensitivity value that was just loaded.
		swipeRateSensitivitySlider.defaultValue = Global.swipeRateSensitivity;
	}
	
	/// <summary>
	/// Visits every descendant of parentTransform depth-first by recursing into each direct child,
	/// passing mapIdx down unchanged. Enumerating a Transform yields only its children, never
	/// itself.
	/// </summary>
	private void SetLightmap(Transform parentTransform, int mapIdx)
	{
		foreach(Transform obj in parentTransform)
		{
			if(obj == parentTransform)
			{
				continue;
			}
			
			SetLightmap(obj, mapIdx);
		}
	}
	
	private Vector2 prevMousePosition;
	
	public GUIText DebugGUIText;
	
	private bool facebookPangeLinkClicked = false;
}
