using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XLua;
using Xunit;

// UICustomTextGradient, ClickPass, UITest and ArrangerItemContent.
public class UIHelperTests : IDisposable
{
    static readonly Color32 Red = new Color32(255, 0, 0, 255), Blue = new Color32(0, 0, 255, 255);
    readonly LuaEnv lua = new LuaEnv();

    // The pointer events an object got, in order.
    public class Recorder : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, ISubmitHandler
    {
        public List<string> Got = new List<string>();
        public void OnPointerDown(PointerEventData eventData) { Got.Add("down"); }
        public void OnPointerUp(PointerEventData eventData) { Got.Add("up"); }
        public void OnPointerClick(PointerEventData eventData) { Got.Add("click"); }
        public void OnSubmit(BaseEventData eventData) { Got.Add("submit"); }
    }

    // Turns off the UITest beside it after a few downs, so a pass that comes back to its own object ends in a count.
    public class Fuse : MonoBehaviour, IPointerDownHandler
    {
        public int Downs;
        public void OnPointerDown(PointerEventData eventData) { if (++Downs > 3) GetComponent<UITest>().enabled = false; }
    }

    public UIHelperTests()
    {
        Host.Reset();
    }

    public void Dispose()
    {
        Host.Reset();
        lua.Dispose();
    }

    static Canvas NewCanvas(int sortingOrder)
    {
        Canvas canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        canvas.sortingOrder = sortingOrder;
        return canvas;
    }

    // An image in the middle of the screen under parent (later ones lie on top).
    static GameObject NewImage(string name, Component parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform), typeof(Image));
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // A left click at the screen's centre through the event system.
    static void Click()
    {
        Input.mousePosition = new Vector3(640f, 360f, 0f);
        Input.SetMouseButton(0, true);
        Host.Step();
        Input.SetMouseButton(0, false);
        Host.Step();
    }

    // Line 1 of "a\nb" spans y 30..50 and line 2 y 10..30 in a 100 x 100 rect: colours from the top down.
    static Color32[] Gradient(Text text, float center)
    {
        text.GetComponent<UICustomTextGradient>().center = center;
        text.SetVerticesDirty();
        IList<UIVertex> verts = text.meshVertices;
        return new[] { 50f, 30f, 10f }.Select(y => verts.First(v => v.position.y == y).color).ToArray();
    }

    static Text GradientText()
    {
        UICustomTextGradient gradient = new GameObject("Title").AddComponent<UICustomTextGradient>();
        gradient.topColor = Red;
        gradient.bottomColor = Blue;
        Text text = gradient.GetComponent<Text>();
        text.fontSize = 20;
        text.text = "a\nb";
        return text;
    }

    [Fact]
    public void Text_gradient_colours_vertices_bottom_to_top_around_its_centre()
    {
        Text text = GradientText();
        Color32 half = new Color32(127, 0, 127, 255);
        Assert.Equal(new[] { Red, half, Blue }, Gradient(text, 0.5f));
        // The half-way colour moves down to a quarter: the middle is a third of the way from it to the top.
        Assert.Equal(new[] { Red, new Color32(169, 0, 84, 255), Blue }, Gradient(text, 0.25f));
    }

    [Fact]
    public void Gradient_centre_at_0_or_1_paints_the_whole_text_one_colour()
    {
        Text text = GradientText();
        Assert.Equal(new[] { Blue, Blue, Blue }, Gradient(text, 0f));
        Assert.Equal(new[] { Red, Red, Red }, Gradient(text, 1f));
    }

    [Fact]
    public void ClickPass_passes_a_click_once_to_the_set_object_on_its_canvas_or_to_its_parent_on_another()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Canvas guideCanvas = NewCanvas(1), gameCanvas = NewCanvas(0);
        Recorder target = NewImage("Target", guideCanvas).AddComponent<Recorder>();
        GameObject button = new GameObject("Button", typeof(RectTransform));
        button.transform.SetParent(gameCanvas.transform, false);
        Recorder parent = button.AddComponent<Recorder>();
        GameObject hit = NewImage("Hit", button.transform);
        ClickPass pass = NewImage("Guide", guideCanvas).AddComponent<ClickPass>();
        pass.canClickPass = true;

        // Same canvas: down, up and the click go through; after that only downs do.
        pass.SetClickObj(target.gameObject);
        Click();
        Click();
        Assert.Equal(new[] { "down", "up", "click", "down" }, target.Got);

        // Another canvas: the hit's parent gets them, and the pass ends with the up.
        pass.isInSameCanvas = false;
        pass.isPassClick = false;
        pass.SetClickObj(hit);
        Click();
        Click();
        Assert.Equal(new[] { "down", "up", "down" }, parent.Got);
        Assert.Equal(4, target.Got.Count);
    }

    [Fact]
    public void UITest_passes_pointer_events_to_every_other_object_under_the_pointer()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Canvas canvas = NewCanvas(0);
        Recorder bottom = NewImage("Bottom", canvas).AddComponent<Recorder>();
        int pressed = 0;
        NewImage("Button", canvas).AddComponent<Button>().onClick.AddListener(() => pressed++);
        Recorder middle = NewImage("Middle", canvas).AddComponent<Recorder>();
        GameObject top = NewImage("Top", canvas);
        top.AddComponent<UITest>();
        Recorder topGot = top.AddComponent<Recorder>();

        Click();
        Assert.Equal(new[] { "down", "up", "click" }, topGot.Got);
        // What takes the click gets no submit besides: the button underneath fires once.
        Assert.Equal(new[] { "down", "up", "click" }, middle.Got);
        Assert.Equal(new[] { "down", "up", "click" }, bottom.Got);
        Assert.Equal(1, pressed);
    }

    [Fact]
    public void UITest_reached_through_its_child_on_top_passes_on_without_calling_itself()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Canvas canvas = NewCanvas(0);
        Recorder bottom = NewImage("Bottom", canvas).AddComponent<Recorder>();
        GameObject panel = NewImage("Panel", canvas);
        Fuse fuse = panel.AddComponent<Fuse>();
        panel.AddComponent<UITest>();
        NewImage("Label", panel.transform);

        Click();
        Assert.Equal(1, fuse.Downs);
        Assert.Equal(new[] { "down", "up", "click" }, bottom.Got);
    }

    [Fact]
    public void ArrangerItemContent_calls_Lua_as_its_renderer_enters_and_leaves_the_view()
    {
        GameObject eye = new GameObject("Camera") { tag = "MainCamera" };
        eye.AddComponent<Camera>().orthographic = true;
        eye.transform.position = new Vector3(0f, 0f, -10f);
        GameObject item = new GameObject("Item");
        item.AddComponent<SpriteRenderer>();
        lua.Global.Set("item", item.AddComponent<ArrangerItemContent>());
        lua.DoString(@"
row = { shown = 0, hidden = 0 }
item:Init(row, function(self) self.shown = self.shown + 1 end, function(self) self.hidden = self.hidden + 1 end)");

        Host.Step();
        Assert.Equal("1 0", lua.DoString("return row.shown .. ' ' .. row.hidden")[0]);
        item.transform.position = new Vector3(100f, 0f, 0f);
        Host.Step();
        Assert.Equal("1 1", lua.DoString("return row.shown .. ' ' .. row.hidden")[0]);
    }
}
