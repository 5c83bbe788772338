/*
 * Tests for the shop and cash screens, built from scene objects wired by hand before activation.
 * Each test resets the game singletons through TestGame.Reset, so the profile starts with
 * 999999999 gold, as the traced balances show. It then builds a screen, presses its buttons and
 * checks the player's gold, guns, items and achievement conditions. OpenShop clears the
 * ShopManager list and sets the shop tab before the ShopController wakes. Tests that subscribe to
 * DelegetManager events always unsubscribe in finally, because the singleton outlives the test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The shop and the cash screen.</summary>
public class ShopTests
{
    /// <summary>
    /// Shorthand for the shared player singleton; the tests read and change it directly.
    /// </summary>
    static PlayerManager Player => Singleton<PlayerManager>.Instance;

    /// <summary>The shop screen as the scene holds it: ShopController with one cell prefab.</summary>
    static ShopController OpenShop(ShopTypes tab)
    {
        // The shop list is cached in a singleton: empty it so it is built from this profile.
        foreach (ShopItem s in Singleton<ShopManager>.Instance.GetGunShopList().ToArray())
            Singleton<ShopManager>.Instance.RemoveGunFromShop(s.ItemID);
        // The tab must be set before activation, because the shop reads it while it builds its
        // cells.
        Singleton<GlobalVariableManager>.Instance.m_ShopType = tab;
        // Scene object carrying the SubWindow tag, as the scene provides.
        new GameObject("SubWindow").tag = "SubWindow";

        // Registered as "Prefabs/Congratulation", so a load by that path returns this object; the
        // item controller also holds it directly.
        GameObject congrats = MetaUi.Prefab("Congratulation");
        GunCongratulationController c = congrats.AddComponent<GunCongratulationController>();
        c.m_WhiteEffect = MetaUi.Image(congrats);
        c.m_LeftBtn = MetaUi.Child(congrats, "Left");
        c.m_RightBtn = MetaUi.Child(congrats, "Right");
        c.m_CenterBtn = MetaUi.Child(congrats, "Center");
        c.m_GunLogo = MetaUi.Image(congrats);
        c.m_Question = MetaUi.Add<Text>(congrats);
        c.m_GunName = MetaUi.Add<Text>(congrats);
        // The empty sprite arrays keep the fields from being null; no test here needs a sprite
        // from them.
        c.m_Sp = new Sprite[0];

        GameObject cell = MetaUi.Prefab("ShopItem");
        ShopItemController item = cell.AddComponent<ShopItemController>();
        item.m_GunCongratulationPrefab = congrats;
        item.m_BuyBtn = MetaUi.Add<Button>(cell);
        item.m_Icon = MetaUi.Image(cell);
        item.m_CostIcon = MetaUi.Image(cell);
        item.m_BtnImage = MetaUi.Image(cell);
        item.m_Background = MetaUi.Image(cell);
        item.m_Title = MetaUi.Add<Text>(cell);
        item.m_GunTitle = MetaUi.Add<Text>(cell);
        item.m_Description = MetaUi.Add<Text>(cell);
        item.m_Price = MetaUi.Add<Text>(cell);
        item.m_Sp = new Sprite[0];
        item.m_DiamondSp = MetaUi.Sprite("diamond");
        item.m_GoldSp = MetaUi.Sprite("gold");
        item.m_GrayBtnSp = MetaUi.Sprite("gray");
        item.m_BuleSp = MetaUi.Sprite("blue");
        item.m_YellowSp = MetaUi.Sprite("yellow");
        // Three border sprites, one per entry.
        item.m_Border = new[] { MetaUi.Sprite("q1"), MetaUi.Sprite("q2"), MetaUi.Sprite("q3") };

        GameObject root = MetaUi.Root("Shop");
        ShopController shop = root.AddComponent<ShopController>();
        shop.m_ShopItemPrefab = cell;
        shop.m_ShopItemParent = MetaUi.Child(root, "Items");
        shop.m_Banner = MetaUi.Image(root);
        shop.m_Sp = new[] { MetaUi.Sprite("b0"), MetaUi.Sprite("b1"), MetaUi.Sprite("b2"), MetaUi.Sprite("b3") };
        // Activation runs Awake with every field already set; the Step that follows lets the shop
        // finish building its cells before OpenShop returns.
        root.SetActive(true);
        EngineHost.Step();
        return shop;
    }

    /// <summary>
    /// GetComponentsInChildren returns cells in hierarchy order, which is the order the shop added
    /// them, so the tests can index cells by position.
    /// </summary>
    static ShopItemController[] Cells(ShopController shop) => shop.m_ShopItemParent.GetComponentsInChildren<ShopItemController>();

    /// <summary>
    /// First throws if the player has no condition of that type, so a missing condition fails the
    /// test instead of reading as zero.
    /// </summary>
    static int Condition(AchieveCompleteTypes type) => Player.ConditionList.First(c => c.type == type).count;

    [Fact]
    public void ShopListsShownUnownedGunsInOrderAndBuyingPutsTheGunInThePackage()
    {
        TestGame.Reset();
        Player.AddDefaultGun();
        Player.AddItem(10003, 1);
        ShopController shop = OpenShop(ShopTypes.ST_GunShop);

        // Owned 10006 and 10003 are hidden, 11006 has IsShow 0.
        ShopItemController[] cells = Cells(shop);
        // The titles must match in both content and order, so a hidden gun that shows up, or a
        // change in sort order, fails here.
        Assert.Equal(new[] { "Scatter Gun", "Quake Drum", "Stone Thrower", "Spear Launcher", "Axe Thrower", "Tesla Coil", "Mine Layer", "Rocket Pod" },
            cells.Select(c => c.m_GunTitle.text));
        Assert.Equal("500", cells[0].m_Price.text);

        // 10001 costs 500 gold and takes the next free slot.
        cells[0].m_BuyBtn.onClick.Invoke();
        // 999999999 - 500 = 999999499.
        Assert.Equal("999999499", Player.Gold);
        Assert.Equal(3, Player.GetGunByID(10001).SlotIndex);
        Assert.False(cells[0].m_BuyBtn.interactable);
        Assert.DoesNotContain(Singleton<ShopManager>.Instance.GetGunShopList(), s => s.ItemID == 10001);
        Assert.Equal("Scatter Gun", Object.FindObjectOfType<GunCongratulationController>().m_GunName.text);
        // The gun-count condition reads 2 after this single purchase.
        Assert.Equal(2, Condition(AchieveCompleteTypes.AT_GunCount));

        // 10002 costs 50 diamonds: the gold stays, the diamond counter moves.
        cells[1].m_BuyBtn.onClick.Invoke();
        Assert.NotNull(Player.GetGunByID(10002));
        Assert.Equal("999999499", Player.Gold);
        // The diamond purchase counts once toward the diamond-spend condition.
        Assert.Equal(1, Condition(AchieveCompleteTypes.AT_CostDiamondCount));
    }

    [Fact]
    public void ToolsGrantByItemType()
    {
        TestGame.Reset();
        int anger = 0, energy = 0;
        // Local totals summed from the events, so the amounts each tool grants can be checked.
        DelegetManager.OnAddAnger onAnger = n => anger += n;
        DelegetManager.OnAddEnergy onEnergy = n => energy += n;
        Singleton<DelegetManager>.Instance.AddAnger += onAnger;
        Singleton<DelegetManager>.Instance.AddEnergy += onEnergy;
        try
        {
            ShopController shop = OpenShop(ShopTypes.ST_ToolsShop);
            ShopItemController[] list = Cells(shop);
            Assert.Equal(new[] { "Gold", "Anger Potion", "Iron Part", "Gold Part", "Red Stone", "Blue Stone", "Energy Drink" }, list.Select(c => c.m_Title.text));
            Dictionary<string, ShopItemController> cells = list.ToDictionary(c => c.m_Title.text);

            cells["Gold"].m_BuyBtn.onClick.Invoke();            // 86400 x GoldStacks of wave 100101 (1)
            // 999999999 + 86400 x 1 = 1000086399.
            Assert.Equal("1000086399", Player.Gold);
            cells["Anger Potion"].m_BuyBtn.onClick.Invoke();    // 500 gold
            // 1000086399 - 500 = 1000085899.
            Assert.Equal("1000085899", Player.Gold);
            Assert.Equal(4000, anger);
            // After one purchase the Anger Potion cell is no longer clickable. Iron Part below can
            // be bought twice, which shows this limit does not apply to every tool.
            Assert.False(cells["Anger Potion"].m_BuyBtn.interactable);
            cells["Energy Drink"].m_BuyBtn.onClick.Invoke();
            Assert.Equal(7200, energy);
            cells["Iron Part"].m_BuyBtn.onClick.Invoke();
            cells["Iron Part"].m_BuyBtn.onClick.Invoke();
            // Two clicks give a count of 2, so each purchase adds one part.
            Assert.Equal(2, Player.GetLevelMaterialCount(30001));
            cells["Red Stone"].m_BuyBtn.onClick.Invoke();
            Assert.Equal(1, Player.GetTrainStoneCount(20001));
        }
        finally
        {
            Singleton<DelegetManager>.Instance.AddAnger -= onAnger;
            Singleton<DelegetManager>.Instance.AddEnergy -= onEnergy;
        }
    }

    [Fact]
    public void ShortOfGoldShowsTheShopAlertAndGrantsNothing()
    {
        TestGame.Reset();
        // Gold is set to exactly 499, one short of the 500 price of the first gun.
        Player.ZeroGold();
        Player.AddGold(499);
        string alert = null;
        DelegetManager.OnShowShopAlert onAlert = msg => alert = msg;
        Singleton<DelegetManager>.Instance.ShowShopAlert += onAlert;
        try
        {
            ShopController shop = OpenShop(ShopTypes.ST_GunShop);
            Cells(shop)[0].m_BuyBtn.onClick.Invoke();
            // The alert text comes from the shared doc table, not from a literal.
            Assert.Equal(DataManager.GetDocText(100003), alert);
            Assert.Null(Player.GetGunByID(10001));
            Assert.Equal("499", Player.Gold);
            // A failed purchase leaves the cell clickable, so the player can retry.
            Assert.True(Cells(shop)[0].m_BuyBtn.interactable);
        }
        finally
        {
            Singleton<DelegetManager>.Instance.ShowShopAlert -= onAlert;
        }
    }

    [Fact]
    public void CashScreenGivesFreeDiamondsOnceADay()
    {
        TestGame.Reset();
        // The root stays inactive while m_BuyBtn is assigned, so the controller never wakes
        // without it.
        GameObject root = MetaUi.Root("Cash");
        CashController cash = root.AddComponent<CashController>();
        cash.m_BuyBtn = MetaUi.Button(root);
        root.SetActive(true);
        // Before any claim, the button shows doc text 58.
        Assert.Equal(DataManager.GetDocText(58), MetaUi.Label(cash.m_BuyBtn));

        MetaUi.Click(cash.m_BuyBtn);
        // The wait is read right after the click, so the range allows for the time that passed in
        // between.
        Assert.InRange(Player.GetGoldLotteryTime(), 86390, 86400);
        Assert.False(MetaUi.Enabled(cash.m_BuyBtn));

        // Opened again, the button counts the day down.
        root.SetActive(false);
        // Toggling the root off and on makes the controller refresh, and the label no longer shows
        // the unclaimed text.
        root.SetActive(true);
        Assert.False(MetaUi.Enabled(cash.m_BuyBtn));
        Assert.NotEqual(DataManager.GetDocText(58), MetaUi.Label(cash.m_BuyBtn));
    }

    [Fact]
    public void CashCellsTradeDiamondsForGoldAndGiveFreeDiamondsOnceADay()
    {
        TestGame.Reset();
        GameObject root = MetaUi.Root("Cells");
        CashCellController gold = MetaUi.Add<CashCellController>(root);
        // The index picks the cell's role: 1 trades diamonds for gold, and 2 gives the free claim.
        gold.m_Index = 1;
        gold.m_BuyBtn = MetaUi.Button(gold.gameObject);
        gold.m_GoldNumber = MetaUi.Add<Text>(gold.gameObject);
        CashCellController free = MetaUi.Add<CashCellController>(root);
        free.m_Index = 2;
        free.m_BuyBtn = MetaUi.Button(free.gameObject);
        Player.PassMaxWaveID = 100103;   // GoldStacks 3
        root.SetActive(true);
        // 86400 x 3 = 259200, formatted the same way the cell formats it.
        Assert.Equal(Utils.FormatGold("259200"), gold.m_GoldNumber.text);

        MetaUi.Click(gold.m_BuyBtn);
        // 999999999 + 259200 = 1000259199.
        Assert.Equal("1000259199", Player.Gold);
        Assert.Equal(1, Condition(AchieveCompleteTypes.AT_CostDiamondCount));

        MetaUi.Click(free.m_BuyBtn);
        Assert.InRange(Player.GetGoldLotteryTime(), 86390, 86400);
        Assert.False(MetaUi.Enabled(free.m_BuyBtn));
        // Even after the clock runs 65 seconds, the free claim stays locked.
        EngineHost.Run(65);
        Assert.False(MetaUi.Enabled(free.m_BuyBtn));
    }
}

/// <summary>The scene pieces the meta screens dereference (shared by ShopTests, MarketTests, AchievementTests).</summary>
static class MetaUi
{
    /// <summary>An inactive root: fields are set before Awake, as a scene loads them.</summary>
    public static GameObject Root(string name)
    {
        // Because the object is inactive, AddComponent does not run Awake until SetActive(true),
        // which lets callers fill fields first, as a scene load does.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static GameObject Prefab(string path)
    {
        GameObject go = new GameObject(path);
        // The key is prefixed with "Prefabs/", so code that loads "Prefabs/<path>" gets this
        // object back.
        EngineHost.RegisterPrefab("Prefabs/" + path, go);
        return go;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the child's local transform as it is instead of changing it to keep
        // the world position.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Each component gets its own child named after its type, so several components of one type
    /// can sit under one parent.
    /// </summary>
    public static T Add<T>(GameObject parent) where T : Component => Child(parent, typeof(T).Name).AddComponent<T>();

    public static Sprite Sprite(string name) => new Sprite { name = name };

    public static Image Image(GameObject parent)
    {
        Image image = Add<Image>(parent);
        // Starts with a sprite so that code reading image.sprite never gets null.
        image.sprite = Sprite("blank");
        return image;
    }

    /// <summary>A ButtonController with its Button, Image and label, enabled/disabled by sprite.</summary>
    public static ButtonController Button(GameObject parent)
    {
        GameObject go = Child(parent, "Button");
        go.AddComponent<Button>();
        // The button starts with a separate "on" sprite, as an enabled button shows.
        go.AddComponent<Image>().sprite = Sprite("on");
        Add<Text>(go);
        ButtonController b = go.AddComponent<ButtonController>();
        b.m_BtnEnableSp = Sprite("on");
        b.m_BtnDisableSp = Sprite("off");
        return b;
    }

    /// <summary>
    /// Calls the handler directly with a pointer event, so no raycast or input module is involved.
    /// </summary>
    public static void Click(ButtonController b) => b.OnPointerClick(new PointerEventData(EventSystem.current));
    public static bool Enabled(ButtonController b) => b.GetComponent<Button>().interactable;
    /// <summary>
    /// The label is the first Text found under the button.
    /// </summary>
    public static string Label(ButtonController b) => b.GetComponentInChildren<Text>().text;
}
