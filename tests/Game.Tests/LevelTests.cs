/*
 * Tests that a level saved by LandTools reads back unchanged through FillLevel and FillLand, that
 * TileGenerator turns it into TileEditorState cells at diamond positions, and that mouse input
 * edits those cells by mode. Each test starts from the bundles installed in the constructor, and
 * each generator comes from Generator(). All tests share the one global scene, so Dispose resets
 * it and deletes the level and image files before the next test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Levels saved and read back by LandTools, loaded into tiles by TileGenerator (its Tile_Editor prefab
// from the bundles), and cells edited under the mouse by TileEditorState.
public class LevelTests : IDisposable
{
    static readonly Color Sand = new Color(0.9f, 0.8f, 0.5f, 1f);
    static readonly Color Blocked = new Color(0f, 0f, 0f, 0.23f);
    /// <summary>
    /// The process id keeps this temp image apart from other test processes running at the same
    /// time.
    /// </summary>
    readonly string level, image = Path.Combine(Path.GetTempPath(), "level-tests-" + Environment.ProcessId + ".png");

    public LevelTests()
    {
        // The shipped bundles, the tile prefab's among them, as the start installs them.
        StartScene.Installed();
        // The level sits under the streaming assets path, which is where GetLandFiles,
        // AndroidGetLandFiles and FillLand("lists_level") are shown to look for it.
        level = Constant.StreamingAssetPath + "lists_level.xml";
    }

    public void Dispose()
    {
        // Resetting destroys every object this test made, so the next test starts with an empty
        // scene.
        Host.Reset();
        File.Delete(level);
        File.Delete(image);
    }

    // A generator started in the scene, its prefab (kept by ResourceManager for the run) tinted so a restore shows.
    static TileGenerator Generator()
    {
        TileGenerator generator = new GameObject("Tiles").AddComponent<TileGenerator>();
        // This one frame runs the generator's Start, and tilePrefab is read only after it.
        Host.Step();
        generator.tilePrefab.GetComponent<Image>().color = Sand;
        return generator;
    }

    static string Describe(Land land)
    {
        Func<System.Collections.Generic.List<Point>, string> points = list => string.Join(" ", list.Select(p => p.X + "," + p.Y));
        // Both point lists keep their order in the string, so equal strings mean equal sizes and
        // the same points in the same order.
        return string.Join("|", land.MapWidth, land.MapHeight, land.TileWidth, land.TileHeight, points(land.Tile), points(land.TileShow), points(land.TileHide));
    }

    static Color Colour(TileEditorState tile) { return tile.GetComponent<Image>().color; }

    [Fact]
    public void A_saved_level_is_filled_back_and_loaded_into_tiles()
    {
        Land land = new Land { MapWidth = 2650f, MapHeight = 1440f, TileWidth = 111f, TileHeight = 64.5f };
        // This point goes through save and load, but it does not become a grid cell: the grid
        // holds only the hidden and shown cells.
        land.Tile.Add(new Point(2, -3));
        land.TileShow.Add(new Point(0, 0));
        land.TileShow.Add(new Point(1, 0));
        land.TileHide.Add(new Point(0, 1));
        LandTools.SaveLevel(level, land);

        Assert.Contains("lists_level.xml", LandTools.GetLandFiles().Select(f => f.Name));
        Assert.Contains("lists_level.xml", LandTools.AndroidGetLandFiles().Select(d => d.Name));
        Land filled = new Land();
        LandTools.FillLevel(level, ref filled);
        Land fetched = LandTools.FillLand("lists_level");
        Assert.Equal(Describe(land), Describe(filled));
        Assert.Equal(Describe(land), Describe(fetched));

        TileGenerator generator = Generator();
        generator.LoadLevel(fetched);
        Assert.Same(fetched, generator.land);
        // Hidden cells first, blocked; shown cells walkable in the prefab's colour; each at its diamond position.
        Assert.Equal("0,1,False 0,0,True 1,0,True", string.Join(" ", generator.m_grid.Select(t => t.X + "," + t.Y + "," + t.CanHold)));
        Assert.Equal(new[] { Blocked, Sand, Sand }, generator.m_grid.Select(Colour));
        // Cell (0,1) with half sizes 55.5 and 32 lands at 55.5*(1-0) = 55.5 and 32*(0+1) = 32.
        // Cell (1,0) mirrors it at x = -55.5.
        Assert.Equal(new Vector3(55.5f, 32f, 0f), generator.m_grid[0].transform.localPosition);
        Assert.Equal(new Vector3(-55.5f, 32f, 0f), generator.m_grid[2].transform.localPosition);
        Assert.Same(generator.transform, generator.m_grid[0].transform.parent);

        generator.ClearTile();
        Assert.Empty(generator.m_grid);
        Assert.Equal(0, generator.transform.childCount);

        // The level's picture, loaded by a coroutine into a sprite of the image's size.
        File.WriteAllBytes(image, new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13,
            (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 4, 0, 0, 0, 2, 8, 6, 0, 0, 0 });
        SpriteRenderer background = new GameObject("Background").AddComponent<SpriteRenderer>();
        generator.StartCoroutine(LandTools.LoadImage("file://" + image, background));
        // The coroutine needs frames to run, so frames are stepped for up to 2 real seconds until
        // the sprite is assigned.
        Assert.True(Host.StepUntil(() => background.sprite != null, 2f));
        Assert.Equal(new Rect(0f, 0f, 4f, 2f), background.sprite.rect);
        // The pivot is half the 4 by 2 rect, which puts it at the sprite's centre.
        Assert.Equal(new Vector2(2f, 1f), background.sprite.pivot);
    }

    [Fact]
    public void The_tile_under_the_selected_cell_is_found_in_the_default_grid()
    {
        TileGenerator generator = Generator();
        // No start or end bounds are set here, so CreatTile builds the generator's default grid,
        // and that grid includes (3,-2).
        generator.CreatTile();
        EventSystem events = new GameObject("EventSystem").AddComponent<EventSystem>();
        // GetTileUnderMouse is not public, so it is called by reflection. Each loop pass shows it
        // returning the tile of the EventSystem's selected object.
        MethodInfo underMouse = typeof(TileGenerator).GetMethod("GetTileUnderMouse", BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (Point at in new[] { new Point(0, 0), new Point(3, -2) })
        {
            TileEditorState tile = generator.m_grid.Single(t => t.X == at.X && t.Y == at.Y);
            events.SetSelectedGameObject(tile.gameObject);
            Assert.Same(tile, underMouse.Invoke(generator, null));
        }
    }

    [Fact]
    public void Cells_under_the_mouse_toggle_between_blocked_and_restored_colour_by_mode_until_a_right_click()
    {
        GameObject eye = new GameObject("Camera") { tag = "MainCamera" };
        Camera camera = eye.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 360f;
        eye.transform.position = new Vector3(0f, 0f, -10f);
        TileGenerator generator = Generator();
        // Bounds -1..1 on both axes give 3 x 3 = 9 cells, and every one starts blocked.
        generator.startX = generator.startY = -1;
        generator.endX = generator.endY = 1;
        generator.CreatTile();
        Assert.Equal(9, generator.m_grid.Count);
        Assert.All(generator.m_grid, t => Assert.Equal(Blocked, Colour(t)));
        Func<int, int, TileEditorState> cell = (x, y) => generator.m_grid.Single(t => t.X == x && t.Y == y);
        // One world unit a pixel: the cell's screen point is its position plus the screen's centre.
        Action<int, int> pointAt = (x, y) =>
        {
            // For example, cell (1,1) maps to screen point (640 + 0, 360 + 64) = (640, 424).
            Input.mousePosition = new Vector3(640f + 55.5f * (y - x), 360f + 32f * (x + y), 0f);
            Host.Step();
        };
        Action<int> click = button =>
        {
            // The press and the release each take their own frame, so one click spans two frames.
            Input.SetMouseButton(button, true);
            Host.Step();
            Input.SetMouseButton(button, false);
            Host.Step();
        };

        // Brush: every cell the pointer enters flips.
        generator.Brush = true;
        pointAt(0, 0);
        pointAt(0, 1);
        Assert.True(cell(0, 0).CanHold);
        Assert.Equal(Sand, Colour(cell(0, 1)));
        // Re-entering (0,0) flips it back to blocked, which shows that brush mode toggles a cell
        // rather than setting it.
        pointAt(0, 0);
        Assert.False(cell(0, 0).CanHold);
        Assert.Equal(Blocked, Colour(cell(0, 0)));

        // Single click: entering does nothing, a press flips.
        generator.Brush = false;
        generator.Singleclick = true;
        // In single-click mode, entering (1,1) leaves it blocked until a left press.
        pointAt(1, 1);
        Assert.False(cell(1, 1).CanHold);
        click(0);
        Assert.True(cell(1, 1).CanHold);
        Assert.Equal(Sand, Colour(cell(1, 1)));

        // A right click ends editing.
        click(1);
        Assert.False(generator.Singleclick);
        // Singleclick is now off, so this left click leaves (1,1) as it was.
        click(0);
        Assert.True(cell(1, 1).CanHold);
    }
}
