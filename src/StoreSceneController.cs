/*
 * Runs a store scene that first offers a spin reel while the current save slot holds spin tokens,
 * then a tabbed shop for weapons, supports, traps, assistance, base maintenance and in-app items.
 * Start copies the slot's saved values from PlayerPrefs into Global, builds every list entry and
 * the reel, then starts either the gamble coroutines or StoreState. The gamble is a chain of
 * coroutines keyed on currentStoreSceneState: idle, play, select, result. Each loop ends once
 * another step changes that field. Every purchase handler checks a cap and a balance, updates
 * Global, writes the matching PlayerPrefs key and redraws through RefreshUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Members used here but not declared here, such as tipText, tipBackground, isFadeIn, FadeInScene,
/// FadeOutScene and CheckAchievement, are inherited from SceneController.
/// </summary>
public class StoreSceneController : SceneController
{

	//////////////////////////////////
	// debug
	public GUIText debugLabel;
	//
	//////////////////////////////////

    public Camera uiCamera;

    /// <summary>
    /// Indexed by TabTypes. Start writes entries 0 to 3 and ShowTab recolours every entry up to
    /// TabTypes.Count, so the array needs at least that many entries.
    /// </summary>
    public SpriteText[] tabTitleTextLabels;
	public SpriteText totalMoneyLabel;
	public SpriteText totalGoldBarCountLabel;
    /// <summary>
    /// Shows the remaining base HP cut down to an int, over the maximum for the current base level.
    /// RefreshUI rewrites it after every purchase.
    /// </summary>
    public SpriteText baseHpLabel;
    /// <summary>
    /// Holds trap entries first, then support entries, then assistance entries, in the order Start
    /// creates them.
    /// </summary>
    public UIScrollList supportScrollList;
    /// <summary>
    /// Holds exactly the rows Start creates for MaintainTypes. RefreshUI treats row 0 as repair and
    /// row 1 as upgrade.
    /// </summary>
    public UIScrollList maintainScrollList;
	public UIScrollList extraScrollList;
	/// <summary>
	/// Visible while Start builds the UI and again during the fade out before a scene load.
	/// </summary>
	public GameObject loadingText;
    /// <summary>
    /// Only one of gamblePanel and storePanel sits at local origin at a time. GambleIdleState and
    /// StoreState each park the other one at Global.hidePosition.
    /// </summary>
    public GameObject gamblePanel;
    public GameObject storePanel;
    /// <summary>
    /// Opened by OnDoneButtonClicked when no weapon type is equipped, and closed by
    /// OnEquipAlertOKButtonClicked.
    /// </summary>
    public GameObject alertPanel;
    public SpriteText equipAlertText;
    public SpriteText okText;
    /// <summary>
    /// tabPanels, tabButtons and tabButtonActiveImages are parallel arrays indexed by TabTypes, and
    /// ShowTab walks them together.
    /// </summary>
    public GameObject[] tabPanels;
    public UIButton[] tabButtons;
    public PackedSprite[] tabButtonActiveImages;
    public UIButton[] itemButtons;

    //////////////////////////////////////////////
    // low memory prefab
    //
    // lobby
    public GameObject itemTitleLabelPrefab;
    /// <summary>
    /// These prefabs are cloned once per list entry in Start. Each clone is parented to its entry
    /// so it scrolls with it.
    /// </summary>
    public GameObject scrollItemSupportPrefab;
    public GameObject scrollItemEtcPrefab;
    public GameObject ammoIconPrefab;
    public GameObject damageLabelPrefab;
    public GameObject damageTextPrefab;
    public GameObject coinIconSmallPrefab;
    public GameObject goldBarIconSmallPrefab;
    public GameObject priceLabelPrefab;
    public GameObject buyButtonPrefab;
    public GameObject levelLabelPrefab;
    public GameObject ammoCountLabelPrefab;
    public GameObject maxAmmoCountLabelPrefab;
    public GameObject ammoUnitCountLabelPrefab;
    public GameObject commentLabelPrefab;
    //
    public PackedSprite[] supportNameSprites;
    /// <summary>
    /// The picture arrays hold sprites that already exist in the scene, not prefabs. Start moves
    /// entry k of each array onto the k-th list item, so each array needs one sprite per type.
    /// </summary>
    public PackedSprite[] supportPictureSprites;
    public PackedSprite[] trapNameSprites;
    public PackedSprite[] trapPictureSprites;
    public PackedSprite[] assistanceNameSprites;
    public PackedSprite[] assistancePictureSprites;
    public PackedSprite[] maintainNameSprites;
    public PackedSprite[] maintainPictureSprites;
    /// <summary>
    /// Indexed by in-app item type value. Start reads entries 0 to 3 of the picture array.
    /// </summary>
    public PackedSprite[] inAppItemNameSprites;
    public PackedSprite[] inAppItemPictureSprites;
    /// <summary>
    /// Start hides this label and loads its loading text.
    /// </summary>
    public SpriteText inAppPurchaseMsgLabel;
    /// <summary>
    /// Activated before every scene change so that further taps land on it. ShowTab deactivates it
    /// again for the weapon, support and maintain tabs.
    /// </summary>
    public UIButton lockFilterButton;
    //
    //////////////////////////////////////////////

    #region low memory prefab
    ////////////////////////////////////////
    // weapon panel
    //
    public PackedSprite weaponCategoryPanel;
    /// <summary>
    /// Indexed by WeaponTypes. Start stores each button's enum value in Data so that
    /// OnWeaponCategoryButtonClicked can recover the type.
    /// </summary>
    public UIButton[] weaponCategoryButtons;
    /// <summary>
    /// refreshWeaponCategoryPictures chooses an animation index for each of these from ownership
    /// and equip state.
    /// </summary>
    public PackedSprite[] weaponCategoryPictures;
    /// <summary>
    /// moveWeaponCategoryActiveBar copies only the selected button's local y into this bar; x and z
    /// stay as placed.
    /// </summary>
    public PackedSprite weaponCategoryActiveBar;

    /// <summary>
    /// currentLevelWeaponPanel sits at y 0 when the next-level panel is shown beside it. It sits at
    /// y -25 when that panel is hidden.
    /// </summary>
    public GameObject currentLevelWeaponPanel;
    public GameObject nextLevelWeaponPanel;

    /// <summary>
    /// Its animations are named by the weapon type number followed by the level, for example type 3
    /// level 2 plays "32".
    /// </summary>
    public PackedSprite currentLevelWeaponPictures;

    public PackedSprite nextLevelWeaponPictures;
    public PackedSprite nextLevelWeaponCurrencyIcon;
    public SpriteText nextLevelWeaponPriceLabel;

    /// <summary>
    /// refreshWeaponEquipPanel shows at most one of equipButton and unEquipButton, and hides both
    /// when no level of the type is owned.
    /// </summary>
    public GameObject equipButton;
    public SpriteText equipText;
    public GameObject unEquipButton;

    /// <summary>
    /// Filled for the next level by refreshWeaponUpgradePanel. Start hides it,
    /// OnShowUpgradePanelButtonClicked shows it, and a successful upgrade or a cancel hides it
    /// again.
    /// </summary>
    public GameObject upgradePanel;
    public PackedSprite upgradeWeaponPictures;
    public SpriteText upgradeNameLabel;

    public SpriteText upgradeDamageRatingText;
    public SpriteText upgradeDamageRatingLabel;
    public SpriteText upgradeAccuracyRatingText;
    public SpriteText upgradeAccuracyRatingLabel;
    public SpriteText upgradeCapacityRatingText;
    public SpriteText upgradeCapacityRatingLabel;

    public PackedSprite upgradeCurrencyIcon;
    public SpriteText upgradePriceLabel;

    public SpriteText upgradeOkText;
    public SpriteText upgradeCancelText;

    /// <summary>
    /// refreashWeaponInformationBoard sets both panels at once: haveWeaponPanel for an owned level,
    /// haveNotWeaponPanel for an unowned one.
    /// </summary>
    public GameObject haveWeaponPanel;
    public GameObject haveNotWeaponPanel;

    public SpriteText weaponNameLabel;

    public SpriteText damageRatingText;
    public SpriteText damageRatingLabel;
    public SpriteText accuracyRatingText;
    public SpriteText accuracyRatingLabel;
    public SpriteText capacityRatingText;
    public SpriteText capacityRatingLabel;

    public SpriteText ammoCountLabel;
    public SpriteText maxAmmoCountLabel;

    /// <summary>
    /// Hidden whenever the board shows a Rifle, so that type never offers ammo for sale.
    /// </summary>
    public GameObject ammoBuyPanel;
    public SpriteText ammoPriceLabel;
    public SpriteText ammoBuyLabel;

    /// <summary>
    /// Its animation index is the integer value of the level's Global.CurrencyTypes.
    /// </summary>
    public PackedSprite weaponCurrencyIcon;
    public SpriteText weaponPriceLabel;

    public SpriteText weaponBuyText;
    //
    ////////////////////////////////////////
    #endregion

    public GameObject inAppLockFilter;

    protected Vector3 detailPosition = new Vector3(55, 13, 0);

    #region low memory prefab
    ////////////////////////////////
    // WEAPON ITEM VARIABLES
    //
    protected Global.WeaponTypes currentWeaponType;
    /// <summary>
    /// The highest owned level of currentWeaponType, or -1 when none is owned.
    /// refreshWeaponImageForEachLevel recomputes it, and a successful upgrade raises it.
    /// </summary>
    protected int currentWeaponLevel;

    protected List<PackedSprite> weaponAmmoIconList = new List<PackedSprite>();
    protected List<SpriteText> weaponAmmoCountLabelList = new List<SpriteText>();
    protected List<SpriteText> weaponMaxAmmoCountLabelList = new List<SpriteText>();

    protected List<PackedSprite> weaponEquippedBoxList = new List<PackedSprite>();
    protected List<UIButton> weaponEquipButtonList = new List<UIButton>();
    protected List<SpriteText> weaponEquipLabelList = new List<SpriteText>();

    protected List<PackedSprite> weaponDamageRatingList = new List<PackedSprite>();
    protected List<PackedSprite> weaponAccuracyRatingList = new List<PackedSprite>();
    protected List<PackedSprite> weaponCapacityRatingList = new List<PackedSprite>();

    protected List<PackedSprite> upgradeWeaponDamageRatingList = new List<PackedSprite>();
    protected List<PackedSprite> upgradeWeaponAccuracyRatingList = new List<PackedSprite>();
    protected List<PackedSprite> upgradeWeaponCapacityRatingList = new List<PackedSprite>();

    protected List<PackedSprite> weaponSubTabSpriteList = new List<PackedSprite>();

    protected List<UIButton> weaponSubTabAmmoButtonList = new List<UIButton>();
    protected List<UIButton> weaponSubTabUpgradeButtonList = new List<UIButton>();

    protected List<SpriteText> weaponSubTabTitleAmmoTextList = new List<SpriteText>();
    protected List<SpriteText> weaponSubTabTitleUpgradeTextList = new List<SpriteText>();

    protected List<UIButton> weaponBuyButtonList = new List<UIButton>();
    protected List<UIButton> weaponAmmoBuyButtonList = new List<UIButton>();
    protected List<UIButton> weaponUpgradeButtonList = new List<UIButton>();

    protected List<PackedSprite> weaponCoinIconList = new List<PackedSprite>();
    protected List<PackedSprite> weaponGoldBarIconList = new List<PackedSprite>();

    protected List<SpriteText> weaponPriceLabelList = new List<SpriteText>();
    protected List<SpriteText> weaponBuyTextLabelList = new List<SpriteText>();
    //
    ////////////////////////////////
    #endregion

    #region low memory prefab
    ////////////////////////////////
    // SUPPORT ITEM VARIABLES
    //
    protected List<SpriteText> supportAmmoTextList = new List<SpriteText>();
    protected List<SpriteText> supportAmmoCountLabelList = new List<SpriteText>();
    protected List<SpriteText> supportMaxAmmoCountLabelList = new List<SpriteText>();
    protected List<PackedSprite> supportGoldBarIconList = new List<PackedSprite>();
    protected List<SpriteText> supportPriceLabelList = new List<SpriteText>();
    protected List<UIButton> supportAmmoBuyButtonList = new List<UIButton>();
    protected List<SpriteText> supportBuyTextLabelList = new List<SpriteText>();

    protected List<SpriteText> trapAmmoCountLabelList = new List<SpriteText>();
    protected List<SpriteText> trapMaxAmmoCountLabelList = new List<SpriteText>();
    protected List<UIButton> trapAmmoBuyButtonList = new List<UIButton>();
    protected List<SpriteText> trapAmmoPriceLabelList = new List<SpriteText>();
    protected List<SpriteText> trapAmmoUnitCountLabelList = new List<SpriteText>();
    //
    ////////////////////////////////
    #endregion

    #region low memory prefab
    ////////////////////////////////
    // ETC ITEM VARIABLES
    //
    protected List<PackedSprite> assistanceGoldBarIconList = new List<PackedSprite>();
    protected List<UIButton> assistanceBuyButtonList = new List<UIButton>();
    protected List<SpriteText> assistancePriceLabelList = new List<SpriteText>();
    protected List<SpriteText> assistanceBuyTextLabelList = new List<SpriteText>();

    /// <summary>
    /// Entry 0 of each maintain list is the repair row and entry 1 is the upgrade row, matching the
    /// creation order in Start.
    /// </summary>
    protected List<SpriteText> maintainAmmoCountLabelList = new List<SpriteText>();
    protected List<SpriteText> maintainMaxAmmoCountLabelList = new List<SpriteText>();
    protected List<UIButton> maintainAmmoBuyButtonList = new List<UIButton>();
    protected List<SpriteText> maintainAmmoPriceLabelList = new List<SpriteText>();
    protected List<SpriteText> maintainAmmoUnitCountLabelList = new List<SpriteText>();

    protected List<SpriteText> inAppItemPriceLabelList = new List<SpriteText>();
    protected List<UIButton> inAppItemBuyButtonList = new List<UIButton>();
    //
    ////////////////////////////////
    #endregion

    protected StoreItemTypes selectedItemType;

    protected bool isDuringInAppLoad = false;

    /// <summary>
    /// Drives the gamble coroutines. Each one loops while this field holds its own state, so
    /// assigning a new state both ends the running loop and marks the next step.
    /// </summary>
    private StoreSceneState currentStoreSceneState;

    /// <summary>
    /// The reel's weighted pool: each spin type appears Global.spinItemCounts times, then the list
    /// is shuffled. A type with more copies lands under the stop point more often.
    /// </summary>
    private List<Global.SpinItemTypes> spinItemTypeList = new List<Global.SpinItemTypes>();
    /// <summary>
    /// The reel objects, from leftmost to rightmost. moveSpinMover takes items off the front and
    /// re-queues them at the far right, so the same objects are reused for the whole scene.
    /// </summary>
    private Queue<SpinItem> spinItemQueue;
    /// <summary>
    /// Number of reel objects Start creates. resetSpinMover reuses the first this many children of
    /// spinMover.
    /// </summary>
    private int spinItemQueueSize = 10;
    /// <summary>
    /// Distance between reel items, taken from the first item's sprite width. Reel positions and
    /// findSpinItemType's rounding are measured in this unit.
    /// </summary>
    private float spacingBetweenItems;
    /// <summary>
    /// The mover x beside which the front reel item was last recycled. It moves left by one spacing
    /// per recycled item.
    /// </summary>
    private float dequeuePosition;
    /// <summary>
    /// Reel speed in local units per second. At 60 frames per second this moves 1200/60 = 20 units
    /// a frame.
    /// </summary>
    private float force = 1200.0f;

    public GameObject flickBoundTop;
    public GameObject flickBoundBottom;
    /// <summary>
    /// Screen-space y of the flick bounds. GamblePlayState only reacts to a touch whose y lies
    /// between these two values.
    /// </summary>
    protected float flickAreaTopScreenPoint;
    protected float flickAreaBottomScreenPoint;

    public UIButton gamblePanelExitButton;
    public GameObject spinMover;
    public GameObject spinItemPrefab;
    public SpriteText bottomMessageLabel;
    public SpriteText remainCoinsLabel;
    /// <summary>
    /// The type under the stop point, chosen in GambleSelectState and read again by
    /// GambleResultState for the result picture.
    /// </summary>
    private Global.SpinItemTypes earnedSpinItemType;
    public GameObject spinResultPanel;
    public SpriteText earnedSpinItemLabel;
    public PackedSprite earnedSpinItemPictures;
    public SpriteText readyText;


	//////////////////////////////////////////////
	//
    protected override void Awake()
    {
        base.Awake();

        // Awake runs before Start, so these alert captions are ready before any alert can open.
        equipAlertText.Text = Localize.textStoreAtLeastOneWeaponEquipAlert;
        okText.Text = Localize.textAlertOK;
    }

	/// <summary>
	/// Runs as a coroutine because it waits a frame between tab switches and ends by awaiting the
	/// fade-in. Save data must be loaded into Global before any entry is built, since RefreshUI
	/// reads it.
	/// </summary>
	protected override IEnumerator Start()
    {
		base.Start();

		// Only OnBuyInAppItemButtonClicked shows this filter again.
		inAppLockFilter.SetActiveRecursively(false);

        Global.soundManager.PlayBgm(SoundManager.BgmTypes.StoreMusic);

        // The loading text and a tip stay visible until the end of this method, which hides them
        // once every entry exists.
        loadingText.SetActiveRecursively(true);
        tipBackground.gameObject.SetActiveRecursively(true);
        tipText.gameObject.SetActiveRecursively(true);

        // Global.currentTipIdx is set before a scene load, as ToTitleScene and ToBattleScene do,
        // so the same tip carries over.
        tipText.Text = Localize.textTipList[Global.currentTipIdx];

		//////////////////////////////////////////////////
		// Load picture and item counts from local
		for (int k = 0; k < (int)Global.WeaponTypes.Count; k++)
		{
			for (int l = 0; l < Global.MaxWeaponLevelCount; l++)
			{	
				// Keys use two-digit fields, so weapon 3, level 1 in slot 0 reads
				// "have_weapon_03_01_in_slot_00". PlayerPrefs.GetInt returns 0 for a missing key,
				// so a level never saved counts as not owned.
				if (PlayerPrefs.GetInt("have_weapon_" + string.Format("{0:D2}", k) + "_" + string.Format("{0:D2}", l) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx)) != 0)
				{
					Global.haveWeapons[k, l] = true;
				}
				else
				{
					Global.haveWeapons[k, l] = false;
				}
			}

			// A missing key reads as 0 here. An explicit -1, as written by OnUnEquipButtonClicked,
			// means the type is not equipped.
			Global.equippedWeaponLevels[k] = PlayerPrefs.GetInt("equip_weapon_level_" + string.Format("{0:D2}", k) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
			Global.haveWeaponAmmoCounts[k] = PlayerPrefs.GetInt("have_weapon_ammo_count_" + string.Format("{0:D2}", k) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
		}

		// Support and trap stocks are kept per slot and per type under keys of the same form as
		// the weapon ones.
		for (int k = 0; k < (int)Global.SupportTypes.Count; k++)
		{
			Global.haveSupportAmmoCounts[k] = PlayerPrefs.GetInt("have_support_ammo_count_" + string.Format("{0:D2}", k) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
		}

        for (int k = 0; k < (int)Global.TrapTypes.Count; k++)
        {
            Global.haveTrapAmmoCounts[k] = PlayerPrefs.GetInt("have_trap_ammo_count_" + string.Format("{0:D2}", k) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
        }

		// The base HP level and remaining HP are per slot. A missing HP key reads as 0.0 through
		// PlayerPrefs.GetFloat.
		Global.currentBaseHpLevel = PlayerPrefs.GetInt("base_hp_level_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
        Global.remainBaseHp = PlayerPrefs.GetFloat("remain_base_hp_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx));
		//
		//////////////////////////////////////////////////

        ///////////////////////////////////////////////////
        // Setup for Layout
        for (int k = 0; k < (int)TabTypes.Count; k++)
        {
            // The tab index is stored in data so that OnTabButtonClicked can turn it back into a
            // TabTypes value.
            UIButton button = tabButtons[k];
            button.data = k;
            button.AddValueChangedDelegate(OnTabButtonClicked);
        }

		// Entries 0 to 3 follow TabTypes order: weapon, support, maintain, extra.
		tabTitleTextLabels[0].Text = Localize.textStoreWeaponTabTitle;
		tabTitleTextLabels[1].Text = Localize.textStoreSupportTabTitle;
		tabTitleTextLabels[2].Text = Localize.textStoreMaintainTabTitle;
		tabTitleTextLabels[3].Text = Localize.textStoreGetExtraTabTitle;

        // Trap entries go into the support list ahead of supports and assistance. Each per-trap
        // list receives exactly one element per k, which keeps index k tied to trap type k.
        for (int k = 0; k < (int)Global.TrapTypes.Count; k++)
        {
            UIListItem item = (UIListItem)supportScrollList.CreateItem(scrollItemSupportPrefab);
            // The entry carries its enum value, so entries of different kinds in the same scroll
            // list can be told apart.
            item.data = (Global.TrapTypes)k;

            SpriteText name = ((GameObject)Instantiate(itemTitleLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            name.RenderCamera = uiCamera;
            name.Text = Global.trapNames[k];
            name.transform.parent = item.transform;
            name.transform.localPosition = new Vector3(0, 61, -1);

            // The scene sprite itself is moved under the item, not copied. Its position becomes
            // relative to the item.
            trapPictureSprites[k].transform.parent = item.transform;
            trapPictureSprites[k].transform.localPosition = new Vector3(0, 24, -1);

            PackedSprite ammoIcon = ((GameObject)Instantiate(ammoIconPrefab, Vector3.zero, Quaternion.identity)).GetComponent<PackedSprite>();
            ammoIcon.transform.parent = item.transform;
            ammoIcon.transform.localPosition = new Vector3(-20, -1, -2);

            SpriteText ammoCountLabel = ((GameObject)Instantiate(ammoCountLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            // A placeholder only; RefreshUI writes the real count, maximum and price.
            ammoCountLabel.Text = "0";
            ammoCountLabel.transform.parent = item.transform;
            ammoCountLabel.transform.localPosition = new Vector3(-2, -4, -2);
            trapAmmoCountLabelList.Add(ammoCountLabel);

            SpriteText maxAmmoCountLabel = ((GameObject)Instantiate(maxAmmoCountLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            maxAmmoCountLabel.Text = "0";
            maxAmmoCountLabel.transform.parent = item.transform;
            maxAmmoCountLabel.transform.localPosition = new Vector3(0, -4, -2);
            trapMaxAmmoCountLabelList.Add(maxAmmoCountLabel);

            SpriteText damageText = ((GameObject)Instantiate(damageTextPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            damageText.Text = Localize.textStoreDamage;
            damageText.transform.parent = item.transform;
            damageText.transform.localPosition = new Vector3(6, -19.5f, -1);

            SpriteText damageLabel = ((GameObject)Instantiate(damageLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            // Trap damage is one value per type, unlike supports, which read column 0 of a
            // two-dimensional table.
            damageLabel.Text = Global.trapDamageRatings[k].ToString();
            damageLabel.transform.parent = item.transform;
            damageLabel.transform.localPosition = new Vector3(10, -19.5f, -1);

            // Traps show a coin icon because OnBuyTrapAmmoButtonClicked charges the slot's money.
            PackedSprite coinIcon = ((GameObject)Instantiate(coinIconSmallPrefab, Vector3.zero, Quaternion.identity)).GetComponent<PackedSprite>();
            coinIcon.transform.parent = item.transform;
            coinIcon.transform.localPosition = new Vector3(-46, -55.5f, -1);
            coinIcon.renderCamera = uiCamera;

            SpriteText ammoPriceLabel = ((GameObject)Instantiate(priceLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            ammoPriceLabel.Text = "0";
            ammoPriceLabel.transform.parent = item.transform;
            ammoPriceLabel.transform.localPosition = new Vector3(-39, -53.5f, -1);
            trapAmmoPriceLabelList.Add(ammoPriceLabel);

            UIButton buyAmmoButton = ((GameObject)Instantiate(buyButtonPrefab, Vector3.zero, Quaternion.identity)).GetComponent<UIButton>();
            // The trap index lets OnBuyTrapAmmoButtonClicked know which stock to raise.
            buyAmmoButton.data = k;
            buyAmmoButton.AddValueChangedDelegate(OnBuyTrapAmmoButtonClicked);
            buyAmmoButton.transform.parent = item.transform;
            buyAmmoButton.transform.localPosition = new Vector3(26, -55, -1);
            trapAmmoBuyButtonList.Add(buyAmmoButton);

            // Left empty here; RefreshUI sets it to "+" and the unit count, or to the max text
            // when the stock is full.
            SpriteText ammoUnitCountLabel = ((GameObject)Instantiate(ammoUnitCountLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            ammoUnitCountLabel.transform.parent = item.transform;
            ammoUnitCountLabel.transform.localPosition = new Vector3(27.0f, -54, -1);
            trapAmmoUnitCountLabelList.Add(ammoUnitCountLabel);
        }

        // Support entries are built like trap entries but priced in gold bars, and each gold bar
        // icon is kept so RefreshUI can show it.
        for (int k = 0; k < (int)Global.SupportTypes.Count; k++)
        {
            UIListItem item = (UIListItem)supportScrollList.CreateItem(scrollItemSupportPrefab);
            item.data = (Global.SupportTypes)k;

            SpriteText name = ((GameObject)Instantiate(itemTitleLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
			name.RenderCamera = uiCamera;
            name.Text = Global.supportNames[k];
            name.transform.parent = item.transform;
            name.transform.localPosition = new Vector3(0, 61, -1);

            supportPictureSprites[k].transform.parent = item.transform;
            supportPictureSprites[k].transform.localPosition = new Vector3(0, 24, -1);

            SpriteText ammoCountLabel = ((GameObject)Instantiate(ammoCountLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            ammoCountLabel.Text = "0";
            ammoCountLabel.transform.parent = item.transform;
            ammoCountLabel.transform.localPosition = new Vector3(-2, -4, -2);
            supportAmmoCountLabelList.Add(ammoCountLabel);

            SpriteText maxAmmoCountLabel = ((GameObject)Instantiate(maxAmmoCountLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            maxAmmoCountLabel.Text = "0";
            maxAmmoCountLabel.transform.parent = item.transform;
            maxAmmoCountLabel.transform.localPosition = new Vector3(0, -4, -2);
            supportMaxAmmoCountLabelList.Add(maxAmmoCountLabel);

            SpriteText damageText = ((GameObject)Instantiate(damageTextPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            damageText.Text = Localize.textStoreDamage;
            damageText.transform.parent = item.transform;
            damageText.transform.localPosition = new Vector3(6, -19.5f, -1);

            SpriteText damageLabel = ((GameObject)Instantiate(damageLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            // Only column 0 of the support damage table is shown on the entry.
            damageLabel.Text = Global.supportDamageRatings[k, 0].ToString();
            damageLabel.transform.parent = item.transform;
            damageLabel.transform.localPosition = new Vector3(10, -19.5f, -1);

            PackedSprite ammoIcon = ((GameObject)Instantiate(ammoIconPrefab, Vector3.zero, Quaternion.identity)).GetComponent<PackedSprite>();
            ammoIcon.transform.parent = item.transform;
            ammoIcon.transform.localPosition = new Vector3(-20, -1, -2);

            // Supports show a gold bar icon because OnBuySupportAmmoButtonClicked charges
            // Global.totalGoldBarCount.
            PackedSprite goldBarIcon = ((GameObject)Instantiate(goldBarIconSmallPrefab, Vector3.zero, Quaternion.identity)).GetComponent<PackedSprite>();
            goldBarIcon.transform.parent = item.transform;
            goldBarIcon.transform.localPosition = new Vector3(-46, -55.5f, -1);
            goldBarIcon.renderCamera = uiCamera;
            supportGoldBarIconList.Add(goldBarIcon);

            SpriteText priceLabel = ((GameObject)Instantiate(priceLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            priceLabel.Text = "0";
            priceLabel.transform.parent = item.transform;
            priceLabel.transform.localPosition = new Vector3(-39, -53.5f, -3);
            supportPriceLabelList.Add(priceLabel);

            UIButton buyAmmoButton = ((GameObject)Instantiate(buyButtonPrefab, Vector3.zero, Quaternion.identity)).GetComponent<UIButton>();
            buyAmmoButton.data = k;
            buyAmmoButton.AddValueChangedDelegate(OnBuySupportAmmoButtonClicked);
            buyAmmoButton.transform.parent = item.transform;
            buyAmmoButton.transform.localPosition = new Vector3(26, -55, -3);
            supportAmmoBuyButtonList.Add(buyAmmoButton);

            SpriteText buyTextLabel = ((GameObject)Instantiate(ammoUnitCountLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            buyTextLabel.transform.parent = item.transform;
            buyTextLabel.transform.localPosition = new Vector3(27.0f, -54, -4);
            supportBuyTextLabelList.Add(buyTextLabel);
        }

        // Assistance entries are one-time purchases. They have no stock labels, and RefreshUI
        // hides their price and buy controls once the item is owned.
        for (int k = 0; k < (int)Global.AssistanceTypes.Count; k++)
        {
            UIListItem item = (UIListItem)supportScrollList.CreateItem(scrollItemEtcPrefab);
            item.data = (Global.AssistanceTypes)k;

            SpriteText name = ((GameObject)Instantiate(itemTitleLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
			name.RenderCamera = uiCamera;
            name.Text = Global.assistanceNames[k];
            name.transform.parent = item.transform;
            name.transform.localPosition = new Vector3(0, 61, -1);

            assistancePictureSprites[k].transform.parent = item.transform;
            assistancePictureSprites[k].transform.localPosition = new Vector3(0, 24, -1);

            SpriteText commentLabel = ((GameObject)Instantiate(commentLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            // Only indices 0 and 1 get comment text. Any further assistance type keeps whatever
            // text the prefab holds.
            if (k == 0)
            {
                commentLabel.Text = Localize.textStoreAutoReloadComment;
            }
            else if (k == 1)
            {
                commentLabel.Text = Localize.textStoreNightVisionGogglesComment;
            }
            commentLabel.transform.parent = item.transform;
            commentLabel.transform.localPosition = new Vector3(-39, -10, -2);

            PackedSprite goldBarIcon = ((GameObject)Instantiate(goldBarIconSmallPrefab, Vector3.zero, Quaternion.identity)).GetComponent<PackedSprite>();
            goldBarIcon.transform.parent = item.transform;
            goldBarIcon.transform.localPosition = new Vector3(-46, -55.5f, -1);
            goldBarIcon.renderCamera = uiCamera;
            assistanceGoldBarIconList.Add(goldBarIcon);

            SpriteText priceLabel = ((GameObject)Instantiate(priceLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            // The price is written once here. RefreshUI never rewrites it, only shows or hides it.
            priceLabel.Text = Global.assistancePrices[k].ToString();
            priceLabel.transform.parent = item.transform;
            priceLabel.transform.localPosition = new Vector3(-39, -53.5f, -1);
            assistancePriceLabelList.Add(priceLabel);

            UIButton buyButton = ((GameObject)Instantiate(buyButtonPrefab, Vector3.zero, Quaternion.identity)).GetComponent<UIButton>();
            buyButton.data = k;
            buyButton.AddValueChangedDelegate(OnBuyAssistanceButtonClicked);
            buyButton.transform.parent = item.transform;
            buyButton.transform.localPosition = new Vector3(26, -55, -1);
            assistanceBuyButtonList.Add(buyButton);

            // Start sets the caption once, unlike the stock entries, which get a "+N" caption from
            // RefreshUI.
            SpriteText buyTextLabel = ((GameObject)Instantiate(ammoUnitCountLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            buyTextLabel.Text = Localize.textStoreBuy;
            buyTextLabel.transform.parent = item.transform;
            buyTextLabel.transform.localPosition = new Vector3(27.0f, -54, -1);
            assistanceBuyTextLabelList.Add(buyTextLabel);
        }

        // Maintain rows reuse the count and maximum labels to show HP and base level. RefreshUI
        // writes rows 0 and 1 directly.
        for (int k = 0; k < (int)Global.MaintainTypes.Count; k++)
        {
            UIListItem item = (UIListItem)maintainScrollList.CreateItem(scrollItemEtcPrefab);
            item.data = (Global.MaintainTypes)k;

            SpriteText name = ((GameObject)Instantiate(itemTitleLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            name.Text = Global.maintainNames[k];
			name.RenderCamera = uiCamera;
            name.transform.parent = item.transform;
            name.transform.localPosition = new Vector3(0, 61, -1);

            maintainPictureSprites[k].transform.parent = item.transform;
            maintainPictureSprites[k].transform.localPosition = new Vector3(0, 24, -1);

            SpriteText levelLabel = ((GameObject)Instantiate(levelLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            levelLabel.transform.parent = item.transform;
            levelLabel.transform.localPosition = new Vector3(-18, -4, -2);

            // Only rows 0 and 1 get a caption. RefreshUI fills those same two rows as HP and
            // level.
            if (k == 0)
            {
                levelLabel.Text = "HP";
            }
            else if (k == 1)
            {
                levelLabel.Text = "Level";
            }

            SpriteText ammoCountLabel = ((GameObject)Instantiate(ammoCountLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            ammoCountLabel.Text = "0";
            ammoCountLabel.transform.parent = item.transform;
            ammoCountLabel.transform.localPosition = new Vector3(6, -4, -2);
            maintainAmmoCountLabelList.Add(ammoCountLabel);

            SpriteText maxAmmoCountLabel = ((GameObject)Instantiate(maxAmmoCountLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            maxAmmoCountLabel.Text = "0";
            maxAmmoCountLabel.transform.parent = item.transform;
            maxAmmoCountLabel.transform.localPosition = new Vector3(7, -4, -2);
            maintainMaxAmmoCountLabelList.Add(maxAmmoCountLabel);

            SpriteText commentLabel = ((GameObject)Instantiate(commentLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            if (k == 0)
            {
                commentLabel.Text = Localize.textStoreRepairComment;
            }
            else if (k == 1)
            {
                commentLabel.Text = Localize.textStoreUpgradeComment;
            }
            commentLabel.transform.parent = item.transform;
            commentLabel.transform.localPosition = new Vector3(-39, -10, -2);

            // Maintain rows are priced in the slot's money, which is what
            // OnBuyMaintainAmmoButtonClicked spends.
            GameObject coinIcon = (GameObject)Instantiate(coinIconSmallPrefab, Vector3.zero, Quaternion.identity);
            coinIcon.transform.parent = item.transform;
            coinIcon.transform.localPosition = new Vector3(-46, -55.5f, -1);
            coinIcon.GetComponent<PackedSprite>().renderCamera = uiCamera;

            SpriteText ammoPriceLabel = ((GameObject)Instantiate(priceLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            ammoPriceLabel.Text = "0";
            ammoPriceLabel.transform.parent = item.transform;
            ammoPriceLabel.transform.localPosition = new Vector3(-39, -53.5f, -1);
            maintainAmmoPriceLabelList.Add(ammoPriceLabel);

            UIButton buyAmmoButton = ((GameObject)Instantiate(buyButtonPrefab, Vector3.zero, Quaternion.identity)).GetComponent<UIButton>();
            buyAmmoButton.data = k;
            buyAmmoButton.AddValueChangedDelegate(OnBuyMaintainAmmoButtonClicked);
            buyAmmoButton.transform.parent = item.transform;
            buyAmmoButton.transform.localPosition = new Vector3(26, -55, -1);
            maintainAmmoBuyButtonList.Add(buyAmmoButton);

            SpriteText ammoUnitCountLabel = ((GameObject)Instantiate(ammoUnitCountLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            ammoUnitCountLabel.transform.parent = item.transform;
            ammoUnitCountLabel.transform.localPosition = new Vector3(27.0f, -54, -1);
            maintainAmmoUnitCountLabelList.Add(ammoUnitCountLabel);
        }

		// Builds in-app entries for item type values 0 to 3. Value 4 is skipped, so no entry or
		// buy button exists for it.
		for (int k = 0; k < 5; k++)
		{
			if (k == 4)
			{
				continue;
			}

			UIListItem item = (UIListItem)extraScrollList.CreateItem(scrollItemEtcPrefab);
            item.data = (Global.InAppItemTypes)k;

			SpriteText name = ((GameObject)Instantiate(itemTitleLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
			name.RenderCamera = uiCamera;
			name.Text = Global.inAppItemNames[k];
			name.transform.parent = item.transform;
			name.transform.localPosition = new Vector3(0, 61, -1);

            inAppItemPictureSprites[k].transform.parent = item.transform;
            inAppItemPictureSprites[k].transform.localPosition = new Vector3(0, 24, -1);

			SpriteText itemPriceLabel = ((GameObject)Instantiate(priceLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
			// The price is a ready-made string from Global.inAppBillingItemPrices and is shown as
			// is, at half scale.
			itemPriceLabel.Text = Global.inAppBillingItemPrices[k];
			itemPriceLabel.transform.parent = item.transform;
			itemPriceLabel.transform.localPosition = new Vector3(-50, -53.5f, -1);
			itemPriceLabel.transform.localScale = new Vector3(0.5f, 0.5f, 1);
			inAppItemPriceLabelList.Add(itemPriceLabel);

			SpriteText commentLabel = ((GameObject)Instantiate(commentLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
			commentLabel.Text = Global.inAppItemDescription[k];
			commentLabel.transform.parent = item.transform;
			commentLabel.transform.localPosition = new Vector3(-39, -10, -2);

            UIButton buyButton = ((GameObject)Instantiate(buyButtonPrefab, Vector3.zero, Quaternion.identity)).GetComponent<UIButton>();
			// The type index is kept in data so that OnBuyInAppItemButtonClicked can look up the
			// product ID.
			buyButton.data = k;
			buyButton.AddValueChangedDelegate(OnBuyInAppItemButtonClicked);
			buyButton.transform.parent = item.transform;
			buyButton.transform.localPosition = new Vector3(26, -55, -1);
			inAppItemBuyButtonList.Add(buyButton);

            // This caption is parented to the button rather than to the item, so its local offset
            // is measured from the button.
            SpriteText ammoUnitCountLabel = ((GameObject)Instantiate(ammoUnitCountLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            ammoUnitCountLabel.transform.parent = buyButton.transform;
            ammoUnitCountLabel.transform.localPosition = new Vector3(27, -54, -1);
            ammoUnitCountLabel.Text = Localize.textStoreBuy;

            SpriteText buyTextLabel = ((GameObject)Instantiate(ammoUnitCountLabelPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteText>();
            buyTextLabel.Text = Localize.textStoreBuy;
            buyTextLabel.transform.parent = item.transform;
            buyTextLabel.transform.localPosition = new Vector3(27.0f, -54, -1);
            // This caption is appended after the assistance captions, at index
            // AssistanceTypes.Count or later. RefreshUI's assistance loop never reaches it, so it
            // stays visible.
            assistanceBuyTextLabelList.Add(buyTextLabel);
		}


        // gray message
        equipText.Text = Localize.textStoreEquippedWeapon;
        // Fixed captions on the shared weapon panels, set once; refreashWeaponInformationBoard
        // only changes the values beside them.
        weaponBuyText.Text = Localize.textStoreBuy;

        upgradeOkText.Text = Localize.textAlertUpgrade;
        upgradeCancelText.Text = Localize.textAlertCancel;

        // damage
        damageRatingText.Text = Localize.textStoreDamage;
        accuracyRatingText.Text = Localize.textStoreAccuracy;
        capacityRatingText.Text = Localize.textStoreCapacity;

        upgradeDamageRatingText.Text = Localize.textStoreDamage;
        upgradeAccuracyRatingText.Text = Localize.textStoreAccuracy;
        upgradeCapacityRatingText.Text = Localize.textStoreCapacity;

        // The next-level picture sprite is enabled here; refreshWeaponImageForEachLevel then
        // chooses its animation or hides its panel.
        nextLevelWeaponPictures.enabled = true;

        for (int k = 0; k < (int)Global.WeaponTypes.Count; k++)
        {
            // Data receives the enum value boxed. OnWeaponCategoryButtonClicked unboxes it through
            // int, which the runtime allows for an enum's underlying type.
            UIButton button = weaponCategoryButtons[k];
            button.Data = (Global.WeaponTypes)k;
            button.AddValueChangedDelegate(OnWeaponCategoryButtonClicked);
        }
		///////////////////////////////////////////////////

        currentWeaponType = Global.WeaponTypes.Rifle;
        moveWeaponCategoryActiveBar();

        // Sets currentWeaponLevel and fills the weapon, equip and category views for the Rifle.
        refreshWeaponImageForEachLevel();
        // The upgrade panel starts parked even though refreshWeaponImageForEachLevel may have
        // filled it.
        hideTransform(upgradePanel.transform, true);

		// The weapon and support panels are each activated for at least one frame before the
		// weapon tab is left active.
		ShowTab(TabTypes.Weapon);
		yield return null;
		ShowTab(TabTypes.Support);
		yield return null;
		ShowTab(TabTypes.Weapon);

		RefreshUI();

        //////////////////////////////////////////////////
        // Gamble setup
        // get reward information
        for (int k = 0; k < (int)Global.SpinItemTypes.Count; k++)
        {
            for (int j = 0; j < Global.spinItemCounts[k]; j++)
            {
                spinItemTypeList.Add((Global.SpinItemTypes)k);
            }
        }
        // Global.Randomize returns the shuffled list, which replaces the field.
        spinItemTypeList = Global.Randomize(spinItemTypeList);

        // make item queue
        spinItemQueue = new Queue<SpinItem>();
        GameObject firstSpinItemGameObject = (GameObject)Instantiate(spinItemPrefab, Vector3.zero, Quaternion.identity);
        firstSpinItemGameObject.GetComponent<PackedSprite>().renderCamera = uiCamera;
        spacingBetweenItems = firstSpinItemGameObject.GetComponent<PackedSprite>().width;
        // Begins one spacing left of the origin. With the mover placed at -2 spacings, the first
        // recycle waits until the reel has travelled more than two more spacings.
        dequeuePosition = -(spacingBetweenItems);
        float heightSpinItem = firstSpinItemGameObject.GetComponent<PackedSprite>().height;

        // Only x changes, so the mover keeps its y and z from the scene.
        spinMover.transform.localPosition = new Vector3(-spacingBetweenItems * 2, spinMover.transform.localPosition.y, spinMover.transform.localPosition.z);

        // Both bounds are pushed outward by half an item height, so a touch anywhere on a reel
        // item's height counts. They must move before the screen points below are taken.
        flickBoundTop.transform.localPosition = flickBoundTop.transform.localPosition + new Vector3(0, heightSpinItem / 2, 0);
        flickBoundBottom.transform.localPosition = flickBoundBottom.transform.localPosition - new Vector3(0, heightSpinItem / 2, 0);
        // Converted once here. If the camera or these bounds move later, the stored screen points
        // no longer match.
        flickAreaTopScreenPoint = uiCamera.WorldToScreenPoint(flickBoundTop.transform.position).y;
        flickAreaBottomScreenPoint = uiCamera.WorldToScreenPoint(flickBoundBottom.transform.position).y;

        firstSpinItemGameObject.transform.parent = spinMover.transform;
        // Item k sits at k spacings from the mover's origin. moveSpinMover keeps that rule by
        // placing recycled items at Index times the spacing.
        firstSpinItemGameObject.transform.localPosition = new Vector3(0 * spacingBetweenItems, 0.0f);
        SpinItem firstSpinItem = firstSpinItemGameObject.GetComponent<SpinItem>();
        firstSpinItem.RenderCamera = uiCamera;
        // wrapSpinItemIndex lets the reel index run past the pool length and wrap back into it.
        firstSpinItem.Type = spinItemTypeList[wrapSpinItemIndex(0)];
        firstSpinItem.Index = 0;
        spinItemQueue.Enqueue(firstSpinItem);
        // Creates the remaining items from index 1 up to spinItemQueueSize minus 1. Enqueue order
        // matches left-to-right order, which moveSpinMover relies on when it takes the front item.
        for (int k = 1; k < spinItemQueueSize; k++)
        {
            Global.SpinItemTypes spinItemType = spinItemTypeList[wrapSpinItemIndex(k)];

            GameObject spinItemGameObject = (GameObject)Instantiate(spinItemPrefab, Vector3.zero, Quaternion.identity);
            spinItemGameObject.GetComponent<PackedSprite>().renderCamera = uiCamera;

            spinItemGameObject.transform.parent = spinMover.transform;
            spinItemGameObject.transform.localPosition = new Vector3(k * spacingBetweenItems, 0.0f);

            SpinItem spinItem = spinItemGameObject.GetComponent<SpinItem>();
            spinItem.RenderCamera = uiCamera;
            spinItem.Type = spinItemType;
            spinItem.Index = k;

            spinItemQueue.Enqueue(spinItem);
        }
        // Shows the count before GambleIdleState spends one, then GambleIdleState rewrites it.
        remainCoinsLabel.Text = Global.totalSpinTokenCounts[Global.currentSlotIdx].ToString();

		RelocateAllUIs();
		ReScaleAllUIs();

        UnloadUnusedAssets();

        // The lock filter and alert start off, and loading text and tip are hidden now that every
        // entry exists.
        lockFilterButton.gameObject.SetActiveRecursively(false);
        alertPanel.SetActiveRecursively(false);
        loadingText.SetActiveRecursively(false);
        tipBackground.gameObject.SetActiveRecursively(false);
        tipText.gameObject.SetActiveRecursively(false);

        // The label is hidden and preloaded with the loading text.
        inAppPurchaseMsgLabel.Hide(true);
        inAppPurchaseMsgLabel.Text = Localize.textStoreInAppLoading;

        // With at least one token the reel opens first and GambleIdleState spends a token; with
        // none the store opens directly.
        if (Global.totalSpinTokenCounts[Global.currentSlotIdx] > 0)
        {
            StartCoroutine(GambleIdleState());
        }
        else
        {
            StartCoroutine(StoreState());
        }

		// Start ends only after the fade-in. GambleIdleState does not move the reel until isFadeIn
		// is set.
		yield return StartCoroutine(FadeInScene());
	}

    /// <summary>
    /// Opens the gamble panel, spends one spin token and spins the reel. Once the fade-in is done
    /// and 0.2 seconds have passed, it switches to GamblePlay.
    /// </summary>
    protected IEnumerator GambleIdleState()
    {
        spinResultPanel.SetActiveRecursively(false);
        // The exit button stays disabled until GambleResultState enables it, so the player cannot
        // leave mid-spin.
        gamblePanelExitButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);

        currentStoreSceneState = StoreSceneState.GambleIdle;
        readyText.Hide(true);

        // Brings the gamble panel to the origin and parks the store panel; StoreState does the
        // reverse.
        gamblePanel.transform.localPosition = new Vector3(0, 0, gamblePanel.transform.localPosition.z);
        storePanel.transform.localPosition = new Vector3(Global.hidePosition.x, Global.hidePosition.y, storePanel.transform.localPosition.z);

        float showMessageTime = 0.0f;

        // use money
        Global.totalSpinTokenCounts[Global.currentSlotIdx]--;
        // Keeps the count from going below zero; for example 0 would become -1 and is clamped back
        // to 0.
        Global.totalSpinTokenCounts[Global.currentSlotIdx] = Mathf.Clamp(Global.totalSpinTokenCounts[Global.currentSlotIdx], 0, int.MaxValue);
        remainCoinsLabel.Text = Global.totalSpinTokenCounts[Global.currentSlotIdx].ToString();
        PlayerPrefs.SetInt("total_spin_coin_count_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.totalSpinTokenCounts[Global.currentSlotIdx]);

        // Waits one frame so the loop below does not start in the same frame as the token change.
        yield return null;

        while (currentStoreSceneState == StoreSceneState.GambleIdle)
        {
            // The reel only moves once the fade-in is done. showMessageTime counts only those
            // frames.
            if (isFadeIn)
            {
                Global.soundManager.PlaySpinItemSound();

                moveSpinMover();
                showMessageTime += Time.deltaTime;
                if (showMessageTime >= 0.2f)
                {
                    // The state changes before the next coroutine starts, so this loop ends at its
                    // next check and only one coroutine moves the reel.
                    currentStoreSceneState = StoreSceneState.GamblePlay;
                    StartCoroutine(GamblePlayState());
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Keeps the reel scrolling until a touch begins inside the flick area, then hands over to
    /// GambleSelectState.
    /// </summary>
    protected IEnumerator GamblePlayState()
    {
        yield return null;

        while (currentStoreSceneState == StoreSceneState.GamblePlay)
        {
            moveSpinMover();

            // Only the first touch is read. Screen y grows upward, so the touch must lie at or
            // below the top bound and at or above the bottom bound.
            if (Input.touchCount > 0)
            {
                if (Input.touches[0].position.y <= flickAreaTopScreenPoint)
                {
                    if (Input.touches[0].position.y >= flickAreaBottomScreenPoint)
                    {
                        // Only the Began phase counts, so a finger already resting on the screen
                        // does not stop the reel.
                        if (Input.touches[0].phase == TouchPhase.Began)
                        {
                            currentStoreSceneState = StoreSceneState.GambleSelect;
                            StartCoroutine(GambleSelectState());
                        }
                    }
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Snaps the reel to the nearest item, waits until the iTween callback changes the state, and
    /// then grants the item under the stop point.
    /// </summary>
    protected IEnumerator GambleSelectState()
    {
        Global.soundManager.PlayFxSound(Global.soundManager.menuSound);

        float spinMoverPlacePosition;
        // findSpinItemType reads the mover's current x, so it must run before the tween starts
        // moving it.
        earnedSpinItemType = findSpinItemType(out spinMoverPlacePosition);

        // iTween calls OnSpinPlayCompleted on this object by name after 0.35 seconds; that
        // callback sets GambleResult and ends the wait loop below.
        iTween.MoveTo(spinMover, iTween.Hash("x", spinMoverPlacePosition, "islocal", true, "easetype", iTween.EaseType.spring, "oncompletetarget", gameObject, "oncomplete", "OnSpinPlayCompleted", "time", 0.35f));

        Global.soundManager.StopLoopFxSound();

        yield return null;

        // The reward below is granted only after the snap has finished.
        while (currentStoreSceneState == StoreSceneState.GambleSelect)
        {
            yield return null;
        }

        // LosingTicket and TryAgain show the bare name. Every other type gets the "earned" suffix.
        if ((earnedSpinItemType == Global.SpinItemTypes.LosingTicket) || (earnedSpinItemType == Global.SpinItemTypes.TryAgain))
        {
            earnedSpinItemLabel.Text = Global.spinItemNames[(int)earnedSpinItemType];
        }
        else
        {
            earnedSpinItemLabel.Text = string.Format("{0} {1}", Global.spinItemNames[(int)earnedSpinItemType], Localize.textStoreGambleEarnedComment);
        }

        // try again
        if (earnedSpinItemType == Global.SpinItemTypes.TryAgain)
        {
            Global.totalSpinTokenCounts[Global.currentSlotIdx]++;
            Global.totalSpinTokenCounts[Global.currentSlotIdx] = Mathf.Clamp(Global.totalSpinTokenCounts[Global.currentSlotIdx], 0, int.MaxValue);
            remainCoinsLabel.Text = Global.totalSpinTokenCounts[Global.currentSlotIdx].ToString();
        }
        // The token count is saved whatever the outcome, which also stores the refund above.
        PlayerPrefs.SetInt("total_spin_coin_count_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.totalSpinTokenCounts[Global.currentSlotIdx]);

        // LosingTicket and TryAgain match no case, so they change no balance.
        switch (earnedSpinItemType)
        {
            // get money 
            case Global.SpinItemTypes.Money:
                // Money is kept per slot, while gold bars below use a single key with no slot
                // suffix and are shared by every slot.
                Global.totalMoneys[Global.currentSlotIdx] += Global.spinItemAmounts[(int)earnedSpinItemType];
                PlayerPrefs.SetInt("total_money_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.totalMoneys[Global.currentSlotIdx]);
                break;
            // get gold
            case Global.SpinItemTypes.Gold:
                Global.totalGoldBarCount += Global.spinItemAmounts[(int)earnedSpinItemType];
                PlayerPrefs.SetInt("total_gold_bar_count", Global.totalGoldBarCount);
                break;
            // get mine
            case Global.SpinItemTypes.Mine:
                // Mine adds to trap index 0 and Tnt to trap index 1, clamped to each trap's
                // maximum. For example, 8 held, 5 won and a cap of 10 leave 10.
                Global.haveTrapAmmoCounts[0] += Global.spinItemAmounts[(int)earnedSpinItemType];
                Global.haveTrapAmmoCounts[0] = Mathf.Clamp(Global.haveTrapAmmoCounts[0], 0, Global.trapMaxAmmoCounts[0]);
                PlayerPrefs.SetInt("have_trap_ammo_count_" + string.Format("{0:D2}", 0) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveTrapAmmoCounts[0]);
                break;
            // get tnt
            case Global.SpinItemTypes.Tnt:
                Global.haveTrapAmmoCounts[1] += Global.spinItemAmounts[(int)earnedSpinItemType];
                Global.haveTrapAmmoCounts[1] = Mathf.Clamp(Global.haveTrapAmmoCounts[1], 0, Global.trapMaxAmmoCounts[1]);
                PlayerPrefs.SetInt("have_trap_ammo_count_" + string.Format("{0:D2}", 1) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveTrapAmmoCounts[1]);
                break;
            // get bombing
            case Global.SpinItemTypes.Bombing:
                // Bombing adds to support index 0 and Nuke to support index 1, with the same clamp
                // to each maximum.
                Global.haveSupportAmmoCounts[0] += Global.spinItemAmounts[(int)earnedSpinItemType];
                Global.haveSupportAmmoCounts[0] = Mathf.Clamp(Global.haveSupportAmmoCounts[0], 0, Global.supportMaxAmmoCounts[0]);
                PlayerPrefs.SetInt("have_support_ammo_count_" + string.Format("{0:D2}", 0) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveSupportAmmoCounts[0]);
                break;

            // get nuke
            case Global.SpinItemTypes.Nuke:
                Global.haveSupportAmmoCounts[1] += Global.spinItemAmounts[(int)earnedSpinItemType];
                Global.haveSupportAmmoCounts[1] = Mathf.Clamp(Global.haveSupportAmmoCounts[1], 0, Global.supportMaxAmmoCounts[1]);
                PlayerPrefs.SetInt("have_support_ammo_count_" + string.Format("{0:D2}", 1) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveSupportAmmoCounts[1]);
                break;
        }
    }

    /// <summary>
    /// Shows the result panel after a short pause and re-enables the exit button. It then idles
    /// until the continue handler changes the state.
    /// </summary>
    protected IEnumerator GambleResultState()
    {
        yield return new WaitForSeconds(0.5f);

        spinResultPanel.SetActiveRecursively(true);
        earnedSpinItemPictures.StopAnim();
        // The result picture plays the animation named after the enum member, so its animation
        // names must match the SpinItemTypes names.
        earnedSpinItemPictures.PlayAnim(earnedSpinItemType.ToString());

        gamblePanelExitButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);

        Global.soundManager.PlayFxSound(Global.soundManager.earnedSpinItemSound);

        yield return null;

        // OnSpinResultContinueButton_Clicked ends this loop by setting GambleIdle or Store.
        while (currentStoreSceneState == StoreSceneState.GambleResult)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Waits one frame, then marks the scene as Store and swaps the panels, putting the store at
    /// the origin.
    /// </summary>
    protected IEnumerator StoreState()
    {
        yield return null;

        currentStoreSceneState = StoreSceneState.Store;
        gamblePanel.transform.localPosition = new Vector3(Global.hidePosition.x, Global.hidePosition.y, gamblePanel.transform.localPosition.z);
        storePanel.transform.localPosition = new Vector3(0, 0, storePanel.transform.localPosition.z);
    }

	private void OnDisable()
	{
		// Sets a flag on Global whenever this component is disabled, including when the scene
		// unloads.
		Global.doUnloadUnusedAssets = true;
	}

    /// <summary>
    /// Activates the selected tab's panel and shows its active image. Its button is disabled so it
    /// cannot be pressed again, and its title takes the highlight colour; every other tab is reset.
    /// Ends with RefreshUI so the newly shown panel has current values.
    /// </summary>
    private void ShowTab(TabTypes selectedTabType)
    {
		for (int k = 0; k < (int)TabTypes.Count; k++)
        {
			if (k == (int)selectedTabType)
            {
				tabPanels[k].SetActiveRecursively(true);
                tabButtons[k].SetControlState(UIButton.CONTROL_STATE.DISABLED);
                tabButtonActiveImages[k].Hide(false);

				// The selected title gets the highlight colour and every other title gets the
				// darker colour below.
				tabTitleTextLabels[k].SetColor(new Color32(255, 158, 22, 255));
            }
            else
            {
				tabPanels[k].SetActiveRecursively(false);
                tabButtons[k].SetControlState(UIButton.CONTROL_STATE.NORMAL);
                tabButtonActiveImages[k].Hide(true);

				tabTitleTextLabels[k].SetColor(new Color32(38, 34, 32, 255));
            }
		}

        // For the first three tabs this clears the lock filter; the Extra tab leaves it as it is.
        switch (selectedTabType)
        {
        case TabTypes.Weapon:
        case TabTypes.Support:
        case TabTypes.Maintain:
            lockFilterButton.gameObject.SetActiveRecursively(false);
            break;
        default:
            break;
        }

        RefreshUI();
    }

    /// <summary>
    /// Rewrites every balance, stock and button state from Global. The buy handlers call it after
    /// each attempt, and ShowTab calls it on every tab change.
    /// </summary>
    public void RefreshUI()
    {
		totalMoneyLabel.Text = Global.totalMoneys[Global.currentSlotIdx].ToString();
		totalGoldBarCountLabel.Text = Global.totalGoldBarCount.ToString();

        // HP is cut down to an int for display, so 87.6 of 100 reads "87/100". maxBaseHps is
        // indexed by the current base level.
        baseHpLabel.Text = ((int)Global.remainBaseHp).ToString() + "/" + Global.maxBaseHps[Global.currentBaseHpLevel];

        maintainAmmoCountLabelList[0].Text = ((int)Global.remainBaseHp).ToString();
        maintainMaxAmmoCountLabelList[0].Text = "/" + Global.maxBaseHps[Global.currentBaseHpLevel].ToString();
        maintainAmmoPriceLabelList[0].Text = Global.baseRepairPrice.ToString();

        string repairAmmoUnitCountLabelText = "+" + Global.baseRepairAmount.ToString();

        // At full HP the repair row shows the max text and its button is disabled. Otherwise it
        // offers "+" and the repair amount.
        if (Global.remainBaseHp >= Global.maxBaseHps[Global.currentBaseHpLevel])
        {
            repairAmmoUnitCountLabelText = Localize.textStoreMax;
            maintainAmmoBuyButtonList[0].SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
        else
        {
            maintainAmmoBuyButtonList[0].SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
        maintainAmmoUnitCountLabelList[0].Text = repairAmmoUnitCountLabelText;

		// Levels are shown counted from 1, so stored level 0 reads "1/" and then
		// Global.BaseLevelCount.
		maintainAmmoCountLabelList[1].Text = (Global.currentBaseHpLevel + 1).ToString();
        maintainMaxAmmoCountLabelList[1].Text = "/" + Global.BaseLevelCount.ToString();
        // The upgrade price is read at the current level even when that level is 5. The price
        // table therefore needs an entry at every level up to 5.
        maintainAmmoPriceLabelList[1].Text = Global.baseHpUpgradePrices[Global.currentBaseHpLevel].ToString();

        string upgradeAmmoUnitCountLabelText = "+1";

        // Level 5 is the top: the upgrade row then shows the max text and its button is disabled,
        // the same limit OnBuyMaintainAmmoButtonClicked checks.
        if (Global.currentBaseHpLevel >= 5)
        {
            upgradeAmmoUnitCountLabelText = Localize.textStoreMax;
            maintainAmmoBuyButtonList[1].SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
        else
        {
            maintainAmmoBuyButtonList[1].SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
        maintainAmmoUnitCountLabelList[1].Text = upgradeAmmoUnitCountLabelText;


		for (int k = 0; k < (int)Global.SupportTypes.Count; k++)
		{
			SpriteText ammoCountLabel = supportAmmoCountLabelList[k];
			SpriteText maxAmmoCountLabel = supportMaxAmmoCountLabelList[k];
			PackedSprite goldBarIcon = supportGoldBarIconList[k];
			SpriteText priceLabel = supportPriceLabelList[k];
			UIButton buyButton = supportAmmoBuyButtonList[k];
			SpriteText buyTextLabel = supportBuyTextLabelList[k];

			ammoCountLabel.Text = Global.haveSupportAmmoCounts[k].ToString();
			maxAmmoCountLabel.Text = "/ " + Global.supportMaxAmmoCounts[k].ToString();
			goldBarIcon.Hide(false);
			priceLabel.Text = Global.supportAmmoPrices[k].ToString();
			buyButton.Hide(false);

			// A full stock disables the buy button and shows the max text. Below the cap the
			// caption offers the unit count, such as "+3".
			if (Global.haveSupportAmmoCounts[k] >= Global.supportMaxAmmoCounts[k])
			{
                buyButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
				buyTextLabel.Text = Localize.textStoreMax;
			}
			else
			{
                buyButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                buyTextLabel.Text = "+" + Global.supportAmmoUnitCounts[k].ToString();
			}
		}

        for (int k = 0; k < (int)Global.AssistanceTypes.Count; k++)
        {
            // An owned assistance item hides its gold icon, price, button and caption; otherwise
            // all four are shown.
            if (Global.haveAssistances[k])
            {
                assistanceGoldBarIconList[k].Hide(true);
                assistancePriceLabelList[k].Hide(true);
                assistanceBuyButtonList[k].Hide(true);
                assistanceBuyTextLabelList[k].Hide(true);
            }
            else
            {
                assistanceGoldBarIconList[k].Hide(false);
                assistancePriceLabelList[k].Hide(false);
                assistanceBuyButtonList[k].Hide(false);
                assistanceBuyTextLabelList[k].Hide(false);
            }
        }

        /////////////////////////////////////////////////////////
        // Write labels for trap's ammo
        for (int k = 0; k < (int)Global.TrapTypes.Count; k++)
        {
            UIButton buyAmmoButton = trapAmmoBuyButtonList[k];
            SpriteText ammoUnitCountLabel = trapAmmoUnitCountLabelList[k];
            SpriteText ammoCountLabel = trapAmmoCountLabelList[k];
            SpriteText maxAmmoCountLabel = trapMaxAmmoCountLabelList[k];
            SpriteText ammoPriceLabel = trapAmmoPriceLabelList[k];

            ammoCountLabel.Text = Global.haveTrapAmmoCounts[k].ToString();
            maxAmmoCountLabel.Text = "/ " + Global.trapMaxAmmoCounts[k].ToString();
            ammoPriceLabel.Text = Global.trapAmmoPrices[k].ToString();

            // Traps follow the same rule as supports: at the cap the button is disabled and the
            // max text is shown.
            if (Global.haveTrapAmmoCounts[k] >= Global.trapMaxAmmoCounts[k])
            {
                buyAmmoButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                ammoUnitCountLabel.Text = Localize.textStoreMax;
                ammoUnitCountLabel.Hide(false);
            }
            else
            {
                buyAmmoButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                ammoUnitCountLabel.Text = "+" + Global.trapAmmoUnitCounts[k].ToString();
                ammoUnitCountLabel.Hide(false);
            }
        }
    }

	public void OnEquipAlertOKButtonClicked()
	{
		// Closes the alert without changing any equip state.
		alertPanel.SetActiveRecursively(false);
	}

	public void OnTabButtonClicked(IUIObject obj)
	{
        UIButton button = (UIButton)obj;
        // data holds the tab index that Start stored on the button.
        ShowTab((TabTypes)(int)button.data);

        Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
	}

    /// <summary>
    /// Sells one unit of support stock for gold bars. A full stock is refused before the balance is
    /// checked.
    /// </summary>
    public void OnBuySupportAmmoButtonClicked(IUIObject obj)
    {
        UIButton button = (UIButton)obj;
        Global.SupportTypes selectedType = (Global.SupportTypes)(int)button.data;

        // This early return skips RefreshUI, which is unchanged anyway since nothing was bought.
        if (Global.haveSupportAmmoCounts[(int)selectedType] >= Global.supportMaxAmmoCounts[(int)selectedType])
        {
            Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
            return;
        }

        // Supports are paid in gold bars, not money.
        if (Global.totalGoldBarCount >= Global.supportAmmoPrices[(int)selectedType])
        {
            Global.totalGoldBarCount -= Global.supportAmmoPrices[(int)selectedType];
            // The stock rises by one unit but never past the cap. With 3 held, a unit of 2 and a
            // cap of 4, the result is 4 and the full price is still charged.
            Global.haveSupportAmmoCounts[(int)selectedType] = Mathf.Clamp(Global.haveSupportAmmoCounts[(int)selectedType] + Global.supportAmmoUnitCounts[(int)selectedType], 0, Global.supportMaxAmmoCounts[(int)selectedType]);
            PlayerPrefs.SetInt("have_support_ammo_count_" + string.Format("{0:D2}", (int)selectedType) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveSupportAmmoCounts[(int)selectedType]);
			// Both the per-slot stock and the shared gold balance are saved, so the two stay
			// consistent after a reload.
			PlayerPrefs.SetInt("total_gold_bar_count", Global.totalGoldBarCount);

			Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
        }
        else
        {
            Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
        }

        RefreshUI();
    }

    /// <summary>
    /// Sells one unit of trap stock for the slot's money. The cap check, clamp and saving follow
    /// the support handler.
    /// </summary>
    public void OnBuyTrapAmmoButtonClicked(IUIObject obj)
    {
        UIButton button = (UIButton)obj;
        Global.TrapTypes selectedType = (Global.TrapTypes)(int)button.data;

        if (Global.haveTrapAmmoCounts[(int)selectedType] >= Global.trapMaxAmmoCounts[(int)selectedType])
        {
            Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
            return;
        }

        // Traps are paid in the slot's money, matching the coin icon built in Start.
        if (Global.totalMoneys[Global.currentSlotIdx] >= Global.trapAmmoPrices[(int)selectedType])
        {
            Global.totalMoneys[Global.currentSlotIdx] -= Global.trapAmmoPrices[(int)selectedType];
            Global.haveTrapAmmoCounts[(int)selectedType] = Mathf.Clamp(Global.haveTrapAmmoCounts[(int)selectedType] + Global.trapAmmoUnitCounts[(int)selectedType], 0, Global.trapMaxAmmoCounts[(int)selectedType]);
            PlayerPrefs.SetInt("have_trap_ammo_count_" + string.Format("{0:D2}", (int)selectedType) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveTrapAmmoCounts[(int)selectedType]);
            PlayerPrefs.SetInt("total_money_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.totalMoneys[Global.currentSlotIdx]);

            Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
        }
        else
        {
            Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
        }

        RefreshUI();
    }

    /// <summary>
    /// Sells a one-time assistance item for gold bars and grants the matching achievement. An item
    /// already owned is refused with the error sound.
    /// </summary>
    public void OnBuyAssistanceButtonClicked(IUIObject obj)
    {
        UIButton button = (UIButton)obj;
        Global.AssistanceTypes selectedType = (Global.AssistanceTypes)(int)button.data;

        if (Global.haveAssistances[(int)selectedType])
        {
            Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
            return;
        }

        if (Global.totalGoldBarCount >= Global.assistancePrices[(int)selectedType])
        {
            Global.totalGoldBarCount -= Global.assistancePrices[(int)selectedType];
            Global.haveAssistances[(int)selectedType] = true;
			// Ownership is stored as 1 or 0 under a per-slot key.
			PlayerPrefs.SetInt("have_assistance_" + string.Format("{0:D2}", (int)selectedType) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveAssistances[(int)selectedType] ? 1 : 0);
			PlayerPrefs.SetInt("total_gold_bar_count", Global.totalGoldBarCount);

            // Each branch picks the achievement for the type just bought.
            if (selectedType == Global.AssistanceTypes.AutoReload)
            {
                CheckAchievement(Global.AchievementTypes.AutoReloadBought);
            }
            else if (selectedType == Global.AssistanceTypes.NightVision)
            {
                CheckAchievement(Global.AchievementTypes.NightVisionGogglesBought);
            }

			Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
        }
        else
        {
            Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
        }

        RefreshUI();
    }

    /// <summary>
    /// Handles the two maintain rows: repair adds a fixed amount of HP for money, and upgrade
    /// raises the base level and refills HP. Each refusal plays the error sound, and RefreshUI runs
    /// in every case.
    /// </summary>
    public void OnBuyMaintainAmmoButtonClicked(IUIObject obj)
    {
        UIButton button = (UIButton)obj;
        Global.MaintainTypes selectedType = (Global.MaintainTypes)(int)button.data;

        ////////////////////////////////////////////////
        // repair
        switch (selectedType)
        {
            case Global.MaintainTypes.Repair:
                // Repair is refused at full HP before the balance is checked.
                if (Global.remainBaseHp < Global.maxBaseHps[Global.currentBaseHpLevel])
                {
                    if (Global.totalMoneys[Global.currentSlotIdx] >= Global.baseRepairPrice)
                    {
                        Global.totalMoneys[Global.currentSlotIdx] -= Global.baseRepairPrice;
                        // HP rises by the repair amount, clamped to the current level's maximum;
                        // 90 plus 25 with a cap of 100 gives 100.
                        Global.remainBaseHp = Mathf.Clamp(Global.remainBaseHp + Global.baseRepairAmount, 0, Global.maxBaseHps[Global.currentBaseHpLevel]);
                        PlayerPrefs.SetFloat("remain_base_hp_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.remainBaseHp);
                        PlayerPrefs.SetInt("total_money_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.totalMoneys[Global.currentSlotIdx]);

                        Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
                    }
                    else
                    {
                        Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
                    }
                }
                else
                {
                    Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
                }
                break;
            ////////////////////////////////////////////
            // upgrade level
            case Global.MaintainTypes.Upgrade:
                // The base level stops at 5, the same limit RefreshUI uses to disable this row.
                if (Global.currentBaseHpLevel < 5)
                {
                    if (Global.totalMoneys[Global.currentSlotIdx] >= Global.baseHpUpgradePrices[Global.currentBaseHpLevel])
                    {
                        Global.totalMoneys[Global.currentSlotIdx] -= Global.baseHpUpgradePrices[Global.currentBaseHpLevel];
                        // The price is taken before the level is raised, so the player pays the
                        // price shown for the old level.
                        Global.currentBaseHpLevel++;

                        // also recover
                        Global.remainBaseHp = Global.maxBaseHps[Global.currentBaseHpLevel];
                        PlayerPrefs.SetFloat("remain_base_hp_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.remainBaseHp);

                        PlayerPrefs.SetInt("base_hp_level_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.currentBaseHpLevel);
                        PlayerPrefs.SetInt("total_money_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.totalMoneys[Global.currentSlotIdx]);

                        // The achievement fires on the purchase that reaches level 5, for example
                        // going from 4 to 5.
                        if (Global.currentBaseHpLevel >= 5)
                        {
                            CheckAchievement(Global.AchievementTypes.FullUpgradeBase);
                        }

                        Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
                    }
                    else
                    {
                        Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
                    }
                }
                else
                {
                    Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
                }
                break;
            default:
                break;
        }
        //
        ////////////////////////////////////////////////

        RefreshUI();
    }

    /// <summary>
    /// Starts an in-app purchase for the entry's product ID and shows the lock filter until a
    /// purchase callback or CloseLoading hides it. When billing is unsupported it only plays the OK
    /// sound.
    /// </summary>
    public void OnBuyInAppItemButtonClicked(IUIObject obj)
    {
        UIButton button = (UIButton)obj;
        Global.InAppItemTypes selectedType = (Global.InAppItemTypes)(int)button.data;

        if (Global.InAppBillingSupported)
        {
			inAppLockFilter.SetActiveRecursively(true);

            Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);

            // The product ID is looked up by the item type value that Start stored on the button.
            IABAndroid.purchaseProduct(Global.inAppBillingItemIDs[(int)selectedType]);
        }
        else
        {
            Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
        }
    }

    public void OnToExtraTabButtonClicked()
    {
        // Switches straight to the Extra tab, which leaves the lock filter as it is.
        ShowTab(TabTypes.Extra);
    }

    public void OnToMaintainTabButtonClicked()
    {
        ShowTab(TabTypes.Maintain);
    }

    public void OnExitButtonClicked()
    {
        // The lock filter takes further taps while the fade-out runs.
        lockFilterButton.gameObject.SetActiveRecursively(true);

		StartCoroutine(ToTitleScene());
    }

    /// <summary>
    /// Leaves for battle only when at least one weapon type has an equipped level above -1.
    /// Otherwise it opens the alert panel.
    /// </summary>
    public void OnDoneButtonClicked()
    {
        bool isAnyWeaponEquipped = false;
        for (int k = 0; k < (int)Global.WeaponTypes.Count; k++)
        {
            if (Global.equippedWeaponLevels[k] > -1)
            {
                isAnyWeaponEquipped = true;
                break;
            }
        }

        if (isAnyWeaponEquipped)
        {
            lockFilterButton.gameObject.SetActiveRecursively(true);

			Global.soundManager.PlayFxSound(Global.soundManager.buttonCompleted);

            StartCoroutine(ToBattleScene());
        }
        else
        {
            alertPanel.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Ignored while an in-app purchase is pending. It does nothing during GambleIdle, GamblePlay
    /// and GambleSelect, so the reel cannot be abandoned mid-spin. From the result screen or the
    /// store it goes back to SlotScene.
    /// </summary>
    public override void OnDeviceBackButtonClicked()
    {
        if (inAppLockFilter.gameObject.active) return;

        switch (currentStoreSceneState)
        {
        case StoreSceneState.GamblePlay:
        case StoreSceneState.GambleSelect:
            break;
        case StoreSceneState.GambleResult:
        case StoreSceneState.Store:
            lockFilterButton.gameObject.SetActiveRecursively(true);
            StartCoroutine(ToSlotScene());
            break;
        }
    }

    private IEnumerator ToSlotScene()
    {
		// Waits for the fade-out to finish before loading, so the fade is seen in full.
		yield return StartCoroutine(FadeOutScene());

        Application.LoadLevel("SlotScene");
    }

    private IEnumerator ToTitleScene()
    {
		// After the fade the loading text and a fresh tip are shown before the load starts.
		yield return StartCoroutine(FadeOutScene());

		loadingText.SetActiveRecursively(true);

        tipBackground.gameObject.SetActiveRecursively(true);
        tipText.gameObject.SetActiveRecursively(true);

        // Random.Range with int bounds excludes the upper bound, so the index is always a valid
        // position in textTipList. The next scene can read it from Global.currentTipIdx.
        Global.currentTipIdx = UnityEngine.Random.Range(0, Localize.textTipList.Count);

		tipText.Text = Localize.textTipList[Global.currentTipIdx];

        Application.LoadLevel("TitleScene");
    }

    private IEnumerator ToBattleScene()
    {
		yield return StartCoroutine(FadeOutScene());

        loadingText.SetActiveRecursively(true);

        tipBackground.gameObject.SetActiveRecursively(true);
        tipText.gameObject.SetActiveRecursively(true);

        Global.currentTipIdx = UnityEngine.Random.Range(0, Localize.textTipList.Count);

        tipText.Text = Localize.textTipList[Global.currentTipIdx];

        Application.LoadLevel("BattleScene");
    }

    #region SPIN METHODS
    /// <summary>
    /// Returns the largest Index in the queue, starting from 0, so the first recycled item receives
    /// max + 1 and goes to the far right.
    /// </summary>
    private int getMaxSpinItemIndex()
    {
        int maxIndex = 0;

        foreach (SpinItem spinItem in spinItemQueue)
        {
            if (spinItem.Index >= maxIndex)
            {
                maxIndex = spinItem.Index;
            }
        }

        return maxIndex;
    }

    /// <summary>
    /// Maps a reel index into the pool. With 8 types in the pool, index 11 gives 3. An empty pool
    /// makes the modulo throw.
    /// </summary>
    private int wrapSpinItemIndex(int index)
    {
        return (index < spinItemTypeList.Count) ? index : (index % spinItemTypeList.Count);
    }

    /// <summary>
    /// Scrolls the reel left and recycles items that have passed the left side, so a fixed set of
    /// objects forms an endless strip.
    /// </summary>
    private void moveSpinMover()
    {
        // Moves the reel by force times the frame time, so its speed does not depend on frame
        // rate.
        spinMover.transform.localPosition = spinMover.transform.localPosition + new Vector3(-force * Time.deltaTime, 0, 0);

        float absLength = Mathf.Abs(spinMover.transform.localPosition.x - dequeuePosition);

        // No item is recycled until the mover is at least three spacings from dequeuePosition.
        if (absLength >= spacingBetweenItems * 3)
        {
            float temp = 0;
            // One item is recycled for each full spacing beyond three. With a spacing of 100 and a
            // distance of 320, one item moves, because 0 is below 20 but 100 is not.
            for (temp = 0; temp < (absLength - spacingBetweenItems * 3); temp += spacingBetweenItems)
            {
                SpinItem spinItem = spinItemQueue.Dequeue();
                // The recycled item is placed one index beyond the rightmost item and takes that
                // index's pool type, keeping the strip continuous.
                spinItem.Index = getMaxSpinItemIndex() + 1;
                spinItem.Type = spinItemTypeList[wrapSpinItemIndex(spinItem.Index)];
                spinItem.gameObject.transform.localPosition = new Vector3(spinItem.Index * spacingBetweenItems, 0.0f);
                spinItemQueue.Enqueue(spinItem);
                dequeuePosition = dequeuePosition - spacingBetweenItems;
            }
        }
    }

    /// <summary>
    /// Invoked by iTween by name when the snap tween ends, so renaming it breaks the gamble flow.
    /// Setting GambleResult ends GambleSelectState's wait loop.
    /// </summary>
    private void OnSpinPlayCompleted()
    {
        currentStoreSceneState = StoreSceneState.GambleResult;
        StartCoroutine(GambleResultState());
    }

    /// <summary>
    /// Puts the reel back for another spin: mover at -1 spacing, pool reshuffled, and the first
    /// spinItemQueueSize children of spinMover re-indexed from 0. It relies on those children being
    /// the reel items.
    /// </summary>
    private void resetSpinMover()
    {
        spinMover.transform.localPosition = new Vector3(-spacingBetweenItems, spinMover.transform.localPosition.y, spinMover.transform.localPosition.z);
        dequeuePosition = -(spacingBetweenItems);

        spinItemTypeList = Global.Randomize(spinItemTypeList);

        spinItemQueue = new Queue<SpinItem>();
        for (int k = 0; k < spinItemQueueSize; k++)
        { 
            Global.SpinItemTypes spinItemType = spinItemTypeList[wrapSpinItemIndex(k)];

            // Children are taken by sibling order, which is the order Start parented them.
            GameObject spinItemGameObject = spinMover.transform.GetChild(k).gameObject;
            spinItemGameObject.transform.localPosition = new Vector3(k * spacingBetweenItems, 0.0f);

            SpinItem spinItem = spinItemGameObject.GetComponent<SpinItem>();
            spinItem.Type = spinItemType;
            spinItem.Index = k;
            spinItemQueue.Enqueue(spinItem);
        }
    }

    /// <summary>
    /// Finds the item nearest the stop point and the mover x that centres it there. The returned
    /// type matches the item at that place because items sit at Index times the spacing.
    /// </summary>
    private Global.SpinItemTypes findSpinItemType(out float spinMoverPlacePosition)
    {
        spinMoverPlacePosition = 0;

        // Converts the mover's offset into item units. For example, x = -1234 with a spacing of
        // 100 gives 12.34.
        float selectedSpinItem = Mathf.Abs(spinMover.transform.localPosition.x / spacingBetweenItems);

        // Adding 0.5 before the cast rounds to the nearest item. With 12.34 and 8 pool entries,
        // 12.84 % 8 = 4.84, which becomes index 4.
        float spinItemIndex = (selectedSpinItem + 0.5f) % spinItemTypeList.Count;

        // The snap target is the rounded item count times the spacing, negated. 12.34 rounds to
        // 12, giving -1200.
        spinMoverPlacePosition = -(Mathf.Floor(selectedSpinItem + 0.5f) * spacingBetweenItems);

        return spinItemTypeList[(int)spinItemIndex];
    }

    /// <summary>
    /// Starts another spin if tokens remain; GambleIdleState spends the next one. Otherwise it
    /// refreshes the store labels and opens the store.
    /// </summary>
    private void OnSpinResultContinueButton_Clicked()
    {
        if (Global.totalSpinTokenCounts[Global.currentSlotIdx] > 0)
        {
            resetSpinMover();
            currentStoreSceneState = StoreSceneState.GambleIdle;
            StartCoroutine(GambleIdleState());
        }
        else
        {
            RefreshUI();
            currentStoreSceneState = StoreSceneState.Store;
            StartCoroutine(StoreState());
        }
    }
    #endregion

    #region WEAPON METHODS
    /// <summary>
    /// Aligns the highlight bar with the selected category button on y only.
    /// </summary>
    private void moveWeaponCategoryActiveBar()
    {
        weaponCategoryActiveBar.transform.localPosition = new Vector3(weaponCategoryActiveBar.transform.localPosition.x, weaponCategoryButtons[(int)currentWeaponType].transform.localPosition.y, weaponCategoryActiveBar.transform.localPosition.z);
    }

    /// <summary>
    /// Picks each category picture's animation from the highest owned level and equip state. Not
    /// owned plays 1. Owned and equipped plays level times 2, so level 2 gives 4. Owned but
    /// unequipped plays level times 2 plus 1, so level 2 gives 5.
    /// </summary>
    private void refreshWeaponCategoryPictures()
    {
        for (int k = 0; k < (int)Global.WeaponTypes.Count; k++)
        {
            int highestLevel = -1;
            for (int j = 0; j < Global.weaponLevelCounts[k]; j++)
            {
                if (Global.haveWeapons[k, j])
                {
                    highestLevel = j;
                }
            }

            if (highestLevel == -1)
            {
                weaponCategoryPictures[k].StopAnim();
                weaponCategoryPictures[k].PlayAnim(1);
                continue;
            }

            if (Global.equippedWeaponLevels[k] == -1)
            {
                weaponCategoryPictures[k].StopAnim();
                weaponCategoryPictures[k].PlayAnim(highestLevel * 2 + 1);
            }
            else
            {
                weaponCategoryPictures[k].StopAnim();
                weaponCategoryPictures[k].PlayAnim(highestLevel * 2);
            }
        }
    }

    /// <summary>
    /// Finds the highest owned level of the selected type and shows it with its stats. When a
    /// higher level exists it also fills the next-level and upgrade panels. It then refreshes the
    /// equip buttons and category pictures.
    /// </summary>
    private void refreshWeaponImageForEachLevel()
    {
        //////////////////////////////////////////////
        // set current weapon level
        int highestLevel = -1;
        // Levels are scanned in order, so the last owned one wins; a gap below it does not matter.
        for (int k = 0; k < Global.weaponLevelCounts[(int)currentWeaponType]; k++)
        {
            if (Global.haveWeapons[(int)currentWeaponType, k])
            {
                highestLevel = k;
            }
        }
        currentWeaponLevel = highestLevel;
        //
        //////////////////////////////////////////////

        if (highestLevel == -1)
        {
            // Nothing owned: the board shows level 0 as a purchase, which
            // refreashWeaponInformationBoard routes to its buy branch.
            currentLevelWeaponPictures.StopAnim();
            currentLevelWeaponPictures.PlayAnim(((int)currentWeaponType).ToString() + 0);
            refreashWeaponInformationBoard(currentWeaponType, 0);

            // With no next-level panel beside it, the current panel drops to y -25.
            currentLevelWeaponPanel.transform.localPosition = new Vector3(0, -25, currentLevelWeaponPanel.transform.localPosition.z);

            hideTransform(nextLevelWeaponPanel.transform, true);
        }
        else
        {
            currentLevelWeaponPictures.StopAnim();
            currentLevelWeaponPictures.PlayAnim(((int)currentWeaponType).ToString() + currentWeaponLevel);

            currentLevelWeaponPanel.transform.localPosition = new Vector3(0, 0, currentLevelWeaponPanel.transform.localPosition.z);
            refreashWeaponInformationBoard(currentWeaponType, currentWeaponLevel);

            // At the top level there is no next level to offer, so the next-level panel is parked.
            if (currentWeaponLevel == (Global.weaponLevelCounts[(int)currentWeaponType] - 1))
            {
                nextLevelWeaponPictures.StopAnim();
                hideTransform(nextLevelWeaponPanel.transform, true);

                currentLevelWeaponPanel.transform.localPosition = new Vector3(0, -25, currentLevelWeaponPanel.transform.localPosition.z);

                hideTransform(nextLevelWeaponPanel.transform, true);
            }
            else
            {
                // The next level's picture, currency icon and price fill the next-level panel, and
                // the upgrade panel is filled for that same level.
                int nextLevel = currentWeaponLevel + 1;

                nextLevelWeaponPictures.StopAnim();
                nextLevelWeaponPictures.PlayAnim(((int)currentWeaponType).ToString() + nextLevel);

                hideTransform(nextLevelWeaponPanel.transform, false);
                refreshWeaponUpgradePanel(currentWeaponType, nextLevel);
                nextLevelWeaponCurrencyIcon.StopAnim();
                nextLevelWeaponCurrencyIcon.PlayAnim((int)Global.weaponBuyCurrencyTypes[(int)currentWeaponType, nextLevel]);
                nextLevelWeaponPriceLabel.Text = Global.weaponPrices[(int)currentWeaponType, nextLevel].ToString();
            }
        }

        refreshWeaponEquipPanel();
        refreshWeaponCategoryPictures();
    }

    /// <summary>
    /// Fills the shared stats board for one level. An owned level gets the ammo section and an
    /// unowned level gets the buy price. Ammo counts are kept per type, not per level.
    /// </summary>
    private void refreashWeaponInformationBoard(Global.WeaponTypes weaponType, int weaponLevel)
    {
        bool active = Global.haveWeapons[(int)weaponType, weaponLevel];

        weaponNameLabel.Text = Global.weaponNames[(int)weaponType, weaponLevel];

        damageRatingLabel.Text = Global.weaponDamageRatings[(int)weaponType, weaponLevel].ToString();
        accuracyRatingLabel.Text = Global.weaponAccuracyRatings[(int)weaponType, weaponLevel].ToString();
        capacityRatingLabel.Text = Global.weaponCapacityRatings[(int)weaponType, weaponLevel].ToString();

        // Each panel receives the opposite flag, so exactly one of the pair is shown.
        hideTransform(haveWeaponPanel.transform, !active);
        hideTransform(haveNotWeaponPanel.transform, active);

        if (active)
        {
            ammoCountLabel.Text = Global.haveWeaponAmmoCounts[(int)weaponType].ToString();
            maxAmmoCountLabel.Text = string.Format("/ {0}", Global.weaponMaxAmmoCounts[(int)weaponType, weaponLevel]);
            ammoPriceLabel.Text = Global.weaponAmmoPrices[(int)weaponType].ToString();
            ammoBuyLabel.Text = string.Format("+{0}", Global.weaponAmmoUnitCounts[(int)weaponType]);

            // The caption switches to the max text only when the stock equals the maximum exactly.
            if (Global.haveWeaponAmmoCounts[(int)currentWeaponType] == Global.weaponMaxAmmoCounts[(int)currentWeaponType, currentWeaponLevel])
            {
                ammoBuyLabel.Text = Localize.textStoreMax;
            }

            // Parks the ammo purchase panel for the Rifle type and shows it for every other type.
            hideTransform(ammoBuyPanel.transform, weaponType == Global.WeaponTypes.Rifle);
        }
        else
        {
            // The currency icon's animation index is the integer value of the level's currency
            // type.
            weaponCurrencyIcon.StopAnim();
            weaponCurrencyIcon.PlayAnim((int)Global.weaponBuyCurrencyTypes[(int)currentWeaponType, weaponLevel]);
            weaponPriceLabel.Text = Global.weaponPrices[(int)weaponType, weaponLevel].ToString();
        }
    }

    /// <summary>
    /// Shows no equip control when nothing is owned. Otherwise it shows unequip when the type has a
    /// saved equip level and equip when it does not.
    /// </summary>
    private void refreshWeaponEquipPanel()
    {
        if (currentWeaponLevel == -1)
        {
            hideTransform(equipButton.transform, true);
            hideTransform(unEquipButton.transform, true);
        }
        else
        {
            if (Global.equippedWeaponLevels[(int)currentWeaponType] != -1)
            {
                hideTransform(equipButton.transform, true);
                hideTransform(unEquipButton.transform, false);
            }
            else
            {
                hideTransform(equipButton.transform, false);
                hideTransform(unEquipButton.transform, true);
            }
        }
    }

    /// <summary>
    /// Fills the upgrade confirmation panel for the given level: picture, name, ratings, currency
    /// icon and price.
    /// </summary>
    private void refreshWeaponUpgradePanel(Global.WeaponTypes weaponType, int level)
    {
        upgradeWeaponPictures.StopAnim();
        upgradeWeaponPictures.PlayAnim(((int)weaponType).ToString() + level);
        upgradeNameLabel.Text = Global.weaponNames[(int)weaponType, level];

        upgradeDamageRatingLabel.Text = Global.weaponDamageRatings[(int)weaponType, level].ToString();
        upgradeAccuracyRatingLabel.Text = Global.weaponAccuracyRatings[(int)weaponType, level].ToString();
        upgradeCapacityRatingLabel.Text = Global.weaponCapacityRatings[(int)weaponType, level].ToString();

        upgradeCurrencyIcon.StopAnim();
        upgradeCurrencyIcon.PlayAnim((int)Global.weaponBuyCurrencyTypes[(int)weaponType, level]);
        upgradePriceLabel.Text = Global.weaponPrices[(int)weaponType, level].ToString();
    }

    /// <summary>
    /// Shows or hides a panel by moving it rather than deactivating it, always keeping z. A shown
    /// panel is always placed at its parent's origin.
    /// </summary>
    private void hideTransform(Transform transform, bool hide)
    {
        if (hide)
        {
            transform.localPosition = new Vector3(Global.hidePosition.x, Global.hidePosition.y, transform.localPosition.z);
        }
        else
        {
            transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
        }
    }

    /// <summary>
    /// Switches the selected weapon category from the button's Data. The checks above it only log;
    /// the method continues either way.
    /// </summary>
    public void OnWeaponCategoryButtonClicked(IUIObject obj)
    {
        UIButton button = obj as UIButton;

        if (null == button)
        {
            Debug.LogError("Fail weaponCategoryButtonClicked");
        }

        if ((button.data is Global.WeaponTypes) == false)
        {
            Debug.LogError("button.data is not Global.WeaponTypes type.");
        }

        currentWeaponType = (Global.WeaponTypes)(int)button.Data;

        moveWeaponCategoryActiveBar();

        refreshWeaponImageForEachLevel();

        Global.soundManager.PlayFxSound(Global.soundManager.menuSound);
    }

    /// <summary>
    /// Buys level 0 of the selected type in whichever currency that level uses. On success it loads
    /// one unit of ammo, equips level 0, and saves ownership, equip level and ammo.
    /// </summary>
    private void OnWeaponBuyButtonClicked()
    {
        bool isEnoughBuyCurrency = false;

        // Only level 0 is sold here; higher levels come from OnUpgradePanelUpgradeButtonClicked.
        int buyPrice = Global.weaponPrices[(int)currentWeaponType, 0];
        Global.CurrencyTypes buyCurrencyType = Global.weaponBuyCurrencyTypes[(int)currentWeaponType, 0];

        // Any currency other than Money or Gold leaves the flag false, so the purchase is refused
        // with the error sound.
        switch (buyCurrencyType)
        {
            case Global.CurrencyTypes.Money:
                isEnoughBuyCurrency = Global.totalMoneys[Global.currentSlotIdx] >= buyPrice;
                break;
            case Global.CurrencyTypes.Gold:
                isEnoughBuyCurrency = Global.totalGoldBarCount >= buyPrice;
                break;
        }

        if (isEnoughBuyCurrency)
        {
            switch (buyCurrencyType)
            {
                case Global.CurrencyTypes.Money:
                    Global.totalMoneys[Global.currentSlotIdx] -= buyPrice;
                    PlayerPrefs.SetInt("total_money_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.totalMoneys[Global.currentSlotIdx]);
                    break;
                case Global.CurrencyTypes.Gold:
                    Global.totalGoldBarCount -= buyPrice;
                    PlayerPrefs.SetInt("total_gold_bar_count", Global.totalGoldBarCount);
                    break;
            }

            Global.haveWeapons[(int)currentWeaponType, 0] = true;

            // The stock is set to one unit, not added to.
            Global.haveWeaponAmmoCounts[(int)currentWeaponType] = Global.weaponAmmoUnitCounts[(int)currentWeaponType];

            // A newly bought weapon is equipped at once, so OnDoneButtonClicked's check passes
            // without a separate equip step.
            Global.equippedWeaponLevels[(int)currentWeaponType] = 0;

            PlayerPrefs.SetInt("have_weapon_" + string.Format("{0:D2}", (int)currentWeaponType) + "_" +  string.Format("{0:D2}", 0) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), 1);
            PlayerPrefs.SetInt("equip_weapon_level_" + string.Format("{0:D2}", (int)currentWeaponType) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), 0);
            PlayerPrefs.SetInt("have_weapon_ammo_count_" + string.Format("{0:D2}", (int)currentWeaponType) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveWeaponAmmoCounts[(int)currentWeaponType]);

            Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);

            RefreshUI();
            refreshWeaponImageForEachLevel();
        }
        else
        {
            Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
        }
    }

    /// <summary>
    /// Sells one unit of ammo for the selected type, paid in the slot's money. The stock is capped
    /// at the maximum for currentWeaponLevel.
    /// </summary>
    private void OnAmmoBuyButtonClicked()
    {
        bool isEnoughBuyCurrency = Global.totalMoneys[Global.currentSlotIdx] >= Global.weaponAmmoPrices[(int)currentWeaponType];

        // A stock exactly at the maximum is refused even when the player can pay.
        if (Global.haveWeaponAmmoCounts[(int)currentWeaponType] == Global.weaponMaxAmmoCounts[(int)currentWeaponType, currentWeaponLevel])
        {
            isEnoughBuyCurrency = false;
        }

        if (isEnoughBuyCurrency)
        {
            Global.totalMoneys[Global.currentSlotIdx] -= Global.weaponAmmoPrices[(int)currentWeaponType];
            // The unit is clamped to the cap, so a stock of 55 with a unit of 10 and a cap of 60
            // ends at 60.
            Global.haveWeaponAmmoCounts[(int)currentWeaponType] = Mathf.Clamp(Global.haveWeaponAmmoCounts[(int)currentWeaponType] + Global.weaponAmmoUnitCounts[(int)currentWeaponType], 0, Global.weaponMaxAmmoCounts[(int)currentWeaponType, currentWeaponLevel]);

            PlayerPrefs.SetInt("have_weapon_ammo_count_" + string.Format("{0:D2}", (int)currentWeaponType) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.haveWeaponAmmoCounts[(int)currentWeaponType]);
            PlayerPrefs.SetInt("total_money_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.totalMoneys[Global.currentSlotIdx]);

            refreashWeaponInformationBoard(currentWeaponType, currentWeaponLevel);
            RefreshUI();

            Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
        }
        else
        {
            Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
        }
    }

    /// <summary>
    /// Equips the highest owned level. The refresh then swaps the equip button for unequip and
    /// updates the category picture.
    /// </summary>
    private void OnEquipButtonClicked()
    {
        Global.equippedWeaponLevels[(int)currentWeaponType] = currentWeaponLevel;
        PlayerPrefs.SetInt("equip_weapon_level_" + string.Format("{0:D2}", (int)currentWeaponType) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), currentWeaponLevel);

        refreshWeaponImageForEachLevel();
        Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
    }

    /// <summary>
    /// Stores -1, the value that OnDoneButtonClicked and the category pictures treat as unequipped.
    /// </summary>
    private void OnUnEquipButtonClicked()
    {
        Global.equippedWeaponLevels[(int)currentWeaponType] = -1;
        PlayerPrefs.SetInt("equip_weapon_level_" + string.Format("{0:D2}", (int)currentWeaponType) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), -1);

        refreshWeaponImageForEachLevel();
        // The error sound serves as the unequip feedback.
        Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
    }

    /// <summary>
    /// Only moves the pre-filled upgrade panel into view; refreshWeaponImageForEachLevel already
    /// filled it for the next level.
    /// </summary>
    private void OnShowUpgradePanelButtonClicked()
    {
        hideTransform(upgradePanel.transform, false);
        Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
    }

    /// <summary>
    /// Buys the level above currentWeaponLevel in that level's currency. It then marks the level
    /// owned, equips it, saves both, and closes the panel.
    /// </summary>
    private void OnUpgradePanelUpgradeButtonClicked()
    {
        int nextWeaponLevel = currentWeaponLevel + 1;
        bool isEnoughBuyCurrency = false;

        // The price table is read at the next level, so this handler expects the panel to have
        // been offered only below the top level.
        int buyPrice = Global.weaponPrices[(int)currentWeaponType, nextWeaponLevel];
        Global.CurrencyTypes buyCurrencyType = Global.weaponBuyCurrencyTypes[(int)currentWeaponType, nextWeaponLevel];

        switch (buyCurrencyType)
        {
            case Global.CurrencyTypes.Money:
                isEnoughBuyCurrency = Global.totalMoneys[Global.currentSlotIdx] >= buyPrice;
                break;
            case Global.CurrencyTypes.Gold:
                isEnoughBuyCurrency = Global.totalGoldBarCount >= buyPrice;
                break;
        }

        if (isEnoughBuyCurrency)
        {
            switch (buyCurrencyType)
            {
                case Global.CurrencyTypes.Money:
                    Global.totalMoneys[Global.currentSlotIdx] -= buyPrice;
                    PlayerPrefs.SetInt("total_money_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), Global.totalMoneys[Global.currentSlotIdx]);
                    break;
                case Global.CurrencyTypes.Gold:
                    Global.totalGoldBarCount -= buyPrice;
                    PlayerPrefs.SetInt("total_gold_bar_count", Global.totalGoldBarCount);
                    break;
            }

            // currentWeaponLevel is raised before the ownership and equip writes, so they target
            // the new level.
            currentWeaponLevel = nextWeaponLevel;
            if (currentWeaponLevel == Global.weaponLevelCounts[(int)currentWeaponType])
            {
                Debug.LogError("ERROR");
            }

            Global.haveWeapons[(int)currentWeaponType, currentWeaponLevel] = true;
            // An upgrade also equips the new level, replacing any earlier equip choice for this
            // type.
            Global.equippedWeaponLevels[(int)currentWeaponType] = currentWeaponLevel;

            PlayerPrefs.SetInt("have_weapon_" + string.Format("{0:D2}", (int)currentWeaponType) + "_" + string.Format("{0:D2}", currentWeaponLevel) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), 1);
            PlayerPrefs.SetInt("equip_weapon_level_" + string.Format("{0:D2}", (int)currentWeaponType) + "_in_slot_" + string.Format("{0:D2}", Global.currentSlotIdx), currentWeaponLevel);

            hideTransform(upgradePanel.transform, true);
            refreshWeaponImageForEachLevel();
            RefreshUI();

            Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);

        }
        else
        {
            Global.soundManager.PlayFxSound(Global.soundManager.buttonErrorSound);
        }
    }

    private void OnUpgradePanelCancelButtonClicked()
    {
        // Closes the panel with no purchase; the panel keeps its filled values for the next time
        // it opens.
        hideTransform(upgradePanel.transform, true);
        Global.soundManager.PlayFxSound(Global.soundManager.buttonOkSound);
    }
    #endregion

    /// <summary>
    /// After the base class handles the purchase, balances are redrawn and the lock filter is
    /// cleared so the store takes input again.
    /// </summary>
    public override void PurchaseInAppItemSucceeded(string p_id)
    {
        base.PurchaseInAppItemSucceeded(p_id);

        RefreshUI();

        inAppLockFilter.SetActiveRecursively(false);
    }

    public override void CloseLoading()
    {
        // Clears the purchase lock without a refresh, since no balance changed.
        inAppLockFilter.SetActiveRecursively(false);
    }

    protected enum StoreItemTypes
    {
        Rifle = 0,
        AssaultRifle = 1,
        SniperRifle = 2,
        GrenadeLauncher = 3,
        MachineGun = 4,
        RocketLauncher = 5,
        GatlingGun = 6,
        Mine = 7,
        Barrel = 8,
        Tnt = 9,
        Bombing = 10,
        Nuke = 11,
        Count = 12,
    }

    /// <summary>
    /// States run in the order GambleIdle, GamblePlay, GambleSelect, GambleResult, then either back
    /// to GambleIdle or on to Store. The scene skips straight to Store when the slot has no tokens.
    /// </summary>
    private enum StoreSceneState
    {
        GambleIdle = 0,
        GamblePlay = 1,
        GambleSelect = 2,
        GambleResult = 3,
        Store = 4,
    }

    protected enum SubTabTypes
    {
        Ammo = 0,
        Upgrade = 1,
        Count = 2,
    }

    /// <summary>
    /// Values index tabPanels, tabButtons, tabButtonActiveImages and tabTitleTextLabels. Count is
    /// the loop bound in Start and ShowTab.
    /// </summary>
    protected enum TabTypes
    {
        Weapon = 0,
        Support = 1,
        Maintain = 2,
        Extra = 3,
        Count = 4,
    }
}
