using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XLua;
using Xunit;

// DynamicInfinityList (horizontal) and DynamicInfinityListCross (vertical grid) set up by Lua, which
// fills each cell that comes into view.
public class ListTests : IDisposable
{
    readonly LuaEnv lua = new LuaEnv();

    // What a Lua view does with a list named `name`: OnSelect and the data function, 20 rows, first draw.
    const string View = @"
asked = {}
local view = { name = 'shop' }
{0}:InitRendererList(view, function(self, item) selected = self.name .. ':' .. item.mData end, function(self, item) end)
{0}.luaSetDataFunction = function(self, item, index)
    item.mData = 'cell' .. index
    asked[#asked + 1] = index
end
{0}:SetDataProvider(20)
{0}:RefreshDataProvider()";

    public ListTests()
    {
        Host.Reset();
        Host.Step();
    }

    public void Dispose()
    {
        Host.Reset();
        lua.Dispose();
    }

    // A ScrollRect with a mask of the given size, its content holding a list T of cells made from an inactive template.
    static T List<T>(Vector2 mask) where T : DynamicListBase
    {
        GameObject scroll = new GameObject("Scroll", typeof(RectTransform));
        ((RectTransform)scroll.transform).sizeDelta = mask;
        ScrollRect rect = scroll.AddComponent<ScrollRect>();
        rect.inertia = false;
        GameObject content = new GameObject("List", typeof(RectTransform));
        content.transform.SetParent(scroll.transform);
        rect.content = (RectTransform)content.transform;
        return content.AddComponent<T>();
    }

    static GameObject Template()
    {
        GameObject cell = new GameObject("Cell", typeof(RectTransform), typeof(DynamicInfinityItem));
        cell.SetActive(false);
        return cell;
    }

    // Indices Lua was asked for since the last call.
    string Asked()
    {
        return (string)lua.DoString("local s = table.concat(asked, ','); asked = {}; return s")[0];
    }

    // The indices of the shown items, each checked to sit at its cell and hold what Lua gave it.
    static string Shown(Component list, Func<int, Vector2> cellPos)
    {
        var shown = new List<int>();
        foreach (DynamicInfinityItem item in list.GetComponentsInChildren<DynamicInfinityItem>(true))
        {
            if (!item.gameObject.activeSelf)
                continue;
            int index = item.DRect.Index;
            Assert.Equal("cell" + index, item.mData);
            Assert.Equal(cellPos(index), ((RectTransform)item.transform).anchoredPosition);
            shown.Add(index);
        }
        shown.Sort();
        return string.Join(",", shown);
    }

    static Vector2 Stack(int index) { return new Vector2(index * 120f, 0f); }

    static Vector2 Grid(int index) { return new Vector2(index % 3 * 100f, -100f - index / 3 * 120f); }

    DynamicInfinityList Horizontal()
    {
        DynamicInfinityList list = List<DynamicInfinityList>(new Vector2(500f, 100f));
        list.CellSize = new Vector2(100f, 100f);
        list.SpacingSize = new Vector2(20f, 0f);
        list.ColumnCount = 1;
        list.RenderGo = Template();
        lua.Global.Set("list", list);
        lua.DoString(View.Replace("{0}", "list"));
        return list;
    }

    [Fact]
    public void Lua_fills_the_first_cells_of_a_list_of_20_and_new_ones_after_a_scroll()
    {
        DynamicInfinityList list = Horizontal();
        RectTransform content = (RectTransform)list.transform;

        // Mask 500 over blocks of 120: five cells in view, a pool of six copies under the list.
        Assert.Equal("0,1,2,3,4", Asked());
        Assert.Equal(6, list.GetComponentsInChildren<DynamicInfinityItem>(true).Length);
        Assert.Equal("0,1,2,3,4", Shown(list, Stack));

        // A drag over two frames, caught by the list and handed to its ScrollRect.
        var drag = new PointerEventData(null) { delta = new Vector2(-150f, 0f) };
        list.OnBeginDrag(drag);
        Assert.False(list.isCanBeClick);
        list.OnDrag(drag);
        Host.Step();
        list.OnDrag(drag);
        Host.Step();
        list.OnEndDrag(drag);
        Assert.True(list.isCanBeClick);
        Assert.Equal(-300f, content.anchoredPosition.x);
        Assert.Equal("5,6", Asked());
        Assert.Equal("2,3,4,5,6", Shown(list, Stack));
        // A drag of one frame: its position is drawn too.
        list.OnBeginDrag(drag);
        list.OnDrag(drag);
        Host.Step();
        list.OnEndDrag(drag);
        Assert.Equal("7", Asked());

        lua.DoString("list:Reset()");
        Assert.Equal(0f, content.anchoredPosition.x);
        lua.DoString("list:LocateRenderItemAtIndex(3, true)");
        Assert.Equal(-360f, content.anchoredPosition.x);
        Host.Step();
        Assert.Equal("shop:cell3", lua.Global.Get<string>("selected"));
        // The item selected is the one showing the cell, beyond the pool's six copies as well.
        lua.DoString("list:LocateRenderItemAtIndex(8, true)");
        Assert.Equal(-960f, content.anchoredPosition.x);
        Host.Step();
        Assert.Equal("shop:cell8", lua.Global.Get<string>("selected"));
    }

    [Fact]
    public void Locating_near_the_end_clamps_and_a_jump_frees_cells_before_filling_new_ones()
    {
        DynamicInfinityList list = Horizontal();
        Asked();

        Assert.Throws<Exception>(() => list.LocateRenderItemAtIndex(20, false));
        // 19 is pulled back to 20 - 6 + 2 = 16.
        list.LocateRenderItemAtIndex(19, true);
        Assert.Equal(-1920f, ((RectTransform)list.transform).anchoredPosition.x);

        // Four new cells with one spare copy: only freeing the five left behind first makes room.
        Assert.Equal("16,17,18,19", Asked());
        Assert.Equal("16,17,18,19", Shown(list, Stack));
        // The item selected is the one showing 19, not the one at the clamped index.
        Host.Step();
        Assert.Equal("shop:cell19", lua.Global.Get<string>("selected"));

        // A second timed locate takes over from a glide still running.
        list.LocateRenderItemAtIndexInTime(10, 0.5f);
        for (int i = 0; i < 10; i++) Host.Step();
        list.LocateRenderItemAtIndexInTime(2, 0.5f);
        for (int i = 0; i < 60; i++) Host.Step();
        Assert.Equal(-240f, ((RectTransform)list.transform).anchoredPosition.x);
    }

    [Fact]
    public void Cross_grid_glides_over_frames_to_a_clamped_row_filling_cells_on_the_way()
    {
        DynamicInfinityListCross grid = List<DynamicInfinityListCross>(new Vector2(300f, 250f));
        grid.CellSize = new Vector2(100f, 100f);
        grid.SpacingSize = new Vector2(0f, 20f);
        grid.ColumnCount = 3;
        grid.RenderGo = Template();
        lua.Global.Set("grid", grid);
        lua.DoString(View.Replace("{0}", "grid"));
        RectTransform content = (RectTransform)grid.transform;

        // Three rows of three in a mask 250 high, a pool of 3 * (3 + 1) copies.
        Assert.Equal("0,1,2,3,4,5,6,7,8", Asked());
        Assert.Equal(12, grid.GetComponentsInChildren<DynamicInfinityItem>(true).Length);
        Assert.Equal("0,1,2,3,4,5,6,7,8", Shown(grid, Grid));

        // Index 20 passes here; row 6 is pulled back in rows to 7 - 4 + 2 = 5.
        lua.DoString("grid:LocateRenderItemAtIndexInTime(20, 0.5)");
        for (int i = 0; i < 15; i++)
            Host.Step();
        Assert.InRange(content.anchoredPosition.y, 200f, 450f);
        Assert.True(Host.StepUntil(() => content.anchoredPosition.y == 600f, 2f));
        Host.Step();
        Assert.Equal("9,10,11,12,13,14,15,16,17,18,19", Asked());
        Assert.Equal("15,16,17,18,19", Shown(grid, Grid));

        lua.DoString("grid:LocateRenderItemAtIndex(4, true)");
        Assert.Equal(120f, content.anchoredPosition.y);
        Host.Step();
        Assert.Equal("shop:cell4", lua.Global.Get<string>("selected"));
        // Near the end the last row comes into view and its cell is the one selected.
        lua.DoString("grid:LocateRenderItemAtIndex(19, true)");
        Assert.Equal(600f, content.anchoredPosition.y);
        Assert.Equal("15,16,17,18,19", Shown(grid, Grid));
        Host.Step();
        Assert.Equal("shop:cell19", lua.Global.Get<string>("selected"));
        // A second timed locate takes over from a glide still running.
        grid.LocateRenderItemAtIndexInTime(0, 0.5f);
        for (int i = 0; i < 10; i++) Host.Step();
        grid.LocateRenderItemAtIndexInTime(19, 0.5f);
        for (int i = 0; i < 60; i++) Host.Step();
        Assert.Equal(600f, content.anchoredPosition.y);

        grid.Reset();
        Assert.Equal(0f, content.anchoredPosition.y);
        Assert.Throws<Exception>(() => grid.LocateRenderItemAtIndex(20, false));
    }
}
