/*
 * Builds message boxes, floating text tips and an item tool tip in the stepped engine host, and
 * checks them only through what a player sees and does: label text, which buttons are active,
 * scale, position, fade over time and the callbacks that clicks run. Child makes a named child
 * under a parent and returns its component, and Click sends a pointer click to a button through
 * ExecuteEvents. Each test resets the host first. The message box and tip tests call
 * HostScenes.RegisterDialogs before their Show calls.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Message boxes, floating text tips and item tool tips, through the game's own calls.</summary>
public class DialogTests
{
    static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        // A component the new object already carries is returned instead of being added a second
        // time.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static void Click(Button button)
    {
        // ExecuteEvents.Execute calls the click handlers on the object directly with no raycast,
        // so the button needs no screen position.
        ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    [Fact]
    public void MessageBoxRunsTheClickedButtonsCallbackAndCloses()
    {
        EngineHost.Reset();
        HostScenes.RegisterDialogs();
        string clicked = "";
        // The left and right callbacks append different words, so the string records which
        // callback ran and in what order.
        MessageBox.Show("Title", "Sure?", () => clicked += "left", () => clicked += "right");
        MessageBoxController box = Object.FindObjectOfType<MessageBoxController>();
        Assert.Equal("Sure?", box.m_Content.text);
        Assert.Equal(Vector3.zero, box.m_MessageBorder.localScale);
        Assert.True(box.m_RightIcon.activeSelf && box.m_LeftIcon.activeSelf);
        // In the two-button form the left and right icons are shown and the center and close
        // buttons are hidden.
        Assert.False(box.m_CenterBtn.gameObject.activeSelf || box.m_CloseBtn.gameObject.activeSelf);
        Click(box.m_RightBtn);
        EngineHost.Step();
        Assert.Equal("right", clicked);
        // Unity's == on a destroyed object is true, so this checks that one step after the click
        // the box is gone.
        Assert.True(box == null);

        // This appends to the same string, so "right+center" proves the right callback ran only
        // once and the center one ran after it.
        MessageBox.ShowSingle("Title", "Done", "OK", () => clicked += "+center");
        box = Object.FindObjectOfType<MessageBoxController>();
        Assert.Equal("OK", box.m_CenterText.text);
        Assert.False(box.m_CenterIcon.activeSelf || box.m_LeftBtn.gameObject.activeSelf);
        Click(box.m_CenterBtn);
        EngineHost.Step();
        Assert.Equal("right+center", clicked);
        Assert.True(box == null);
    }

    [Fact]
    public void TextTipsRisesUnderItsParentThenFadesAway()
    {
        EngineHost.Reset();
        HostScenes.RegisterDialogs();
        Transform parent = new GameObject("Panel").transform;
        // The parent is scaled by 2, yet the tip's own local scale is expected to be one after it
        // rises.
        parent.localScale = new Vector3(2, 2, 2);

        TextTips.Show(parent, "+100", Color.red, 0.1f);
        Text tip = parent.GetComponentInChildren<Text>();
        Assert.Equal("+100", tip.text);
        Assert.Equal(Color.red, tip.color);
        EngineHost.Run(0.35f);
        // After 0.35 s the tip has risen to local y 80, still fully opaque, and it must be
        // destroyed within another 0.5 s.
        Assert.Equal(80f, tip.transform.localPosition.y, 1);
        Assert.Equal(Vector3.one, tip.transform.localScale);
        Assert.Equal(1f, tip.color.a, 2);
        Assert.True(EngineHost.RunUntil(() => tip == null, 0.5f));
    }

    [Fact]
    public void HoveringAnItemShowsItsToolTipAndLeavingHidesIt()
    {
        TestGame.Reset();
        GameObject tips = new GameObject("ToolTips");
        tips.AddComponent<RectTransform>();
        // The tool tip object is kept inactive while its fields are filled and is switched on only
        // afterwards, so whatever it runs on activation sees them set.
        tips.SetActive(false);
        ToolTipsController tooltip = tips.AddComponent<ToolTipsController>();
        tooltip.m_TipsAnimation = tips.AddComponent<Animation>();
        tooltip.m_ShowHideAnim = new AnimationClip { name = "ShowHide" };
        tooltip.m_Rect2 = Child<RectTransform>(tips, "Box");
        tooltip.m_TooltipTitle = Child<Text>(tips, "Title");
        tooltip.m_TooltipContent = Child<Text>(tips, "Content");
        tooltip.m_ToolTipImage = Child<Image>(tips, "Image");
        tips.SetActive(true);

        ItemController item = TestGame.Add<ItemController>();
        item.m_Sp = new Sprite[0];
        item.m_Icon = Child<Image>(item.gameObject, "Icon");
        item.m_Icon.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        item.m_Border = Child<Image>(item.gameObject, "Border");
        item.m_ItemCount = Child<Text>(item.gameObject, "Count");
        // The id comes from the first row of the item table, so it is one the table is sure to
        // hold.
        int id = DataManager.ItemDB.GetDataByNameByRow<int>(0, "ID");
        item.SetData(id, 1, ItemCountDisplayTypes.ICDT_Number);
        var enter = new PointerEventData(EventSystem.current) { position = new Vector2(500, 900) };

        // A tap shorter than the wait shows nothing.
        ExecuteEvents.Execute(item.gameObject, enter, ExecuteEvents.pointerEnterHandler);
        EngineHost.Step();
        // Exit comes one frame after enter, and 0.3 s later the title is still empty.
        ExecuteEvents.Execute(item.gameObject, enter, ExecuteEvents.pointerExitHandler);
        EngineHost.Run(0.3f);
        Assert.Equal("", tooltip.m_TooltipTitle.text);

        ExecuteEvents.Execute(item.gameObject, enter, ExecuteEvents.pointerEnterHandler);
        // Held for 0.3 s, the title, content and sprite come from the item's table row and its
        // icon.
        EngineHost.Run(0.3f);
        Assert.Equal(DataManager.ItemDB.GetDataByNameByID<string>(id, "ItemName"), tooltip.m_TooltipTitle.text);
        Assert.Equal(DataManager.ItemDB.GetDataByNameByID<string>(id, "ItemDescription"), tooltip.m_TooltipContent.text);
        Assert.Same(item.m_Icon.sprite, tooltip.m_ToolTipImage.sprite);
        RectTransform rect = (RectTransform)tips.transform;
        // With the pointer at (500, 900) the tip lands at anchored (180, 332), and the box pivot
        // is its top-right corner (1, 1).
        Assert.Equal(new Vector2(180, 332), rect.anchoredPosition);
        Assert.Equal(new Vector2(1, 1), tooltip.m_Rect2.pivot);
        // The box height is 90 plus the content's preferred height, so it grows with the
        // description.
        Assert.Equal(90 + tooltip.m_TooltipContent.preferredHeight, tooltip.m_Rect2.sizeDelta.y);

        ExecuteEvents.Execute(item.gameObject, enter, ExecuteEvents.pointerExitHandler);
        // Leaving moves the tip off screen to (0, -1000) at once, with no step needed.
        Assert.Equal(new Vector2(0, -1000), rect.anchoredPosition);
    }
}
