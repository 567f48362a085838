/*
 * Builds and edits an isometric diamond grid of TileEditorState tiles. Awake publishes the
 * component as Instance, which the tiles read for the Brush and Singleclick modes; Start derives
 * the counts from the bounds and loads the tile prefab, so CreatTile and LoadLevel need Start to
 * have run. CreatTile fills every coordinate from (startX, startY) to (endX, endY), both ends
 * included, with tiles that start unable to hold, while LoadLevel builds tiles only at a Land's
 * points. All tiles go into m_grid, which GetTile indexes by CreatTile's order.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileGenerator : MonoBehaviour
{
    public static TileGenerator Instance;
    //设置tile的大小
    public float MapWidth = 2650f;
    public float MapHeight = 1440f;
    public float TileWidth = 111f;
    public float TileHeight = 64f;

    //设置生成行和列的数量
    public int RowCount;
    public int ColumnCount;

    //设置生成的边界,除2之后为主角的x和y
    public int startX = -15;
    public int endX = 30;
    public int startY = -15;
    public int endY = 30;

     //生成的菱形
    public GameObject tilePrefab;

    public string LandName;
    //tile集合
    public List<TileEditorState> m_grid = new List<TileEditorState>();
    public List<TileEditorState> m_gridShow = new List<TileEditorState>();
    public List<TileEditorState> m_gridHide = new List<TileEditorState>();

    //关卡
    private Land m_land;

    /// <summary>
    /// Modes read by TileEditorState: hover edits need Brush set and Singleclick clear, clicks need
    /// the reverse.
    /// </summary>
    public bool Singleclick;
    public bool Brush;

    public Land land
    {
        get { return m_land; }
    }

    public string BackgroundImage
    {
        set
        {
        }
    }

	private void Awake()
	{
		Instance = this;
	}

    // Use this for initialization
    void Start()
    {
        // With the default bounds both counts are 30 - (-15) = 45; the loops include both ends, so
        // 46 tiles per axis and 2116 in all.
        ColumnCount = endX - startX;
        RowCount = endY - startY;
        tilePrefab = ResourceManager.LoadResource<GameObject>("Tile_Editor", Constant.TILE_PREFABS, false);
    }

    void Update()
    {
        // Right click turns both modes off, so tiles ignore the mouse until one is set again.
        if (Input.GetMouseButtonDown(1))
        {
            Singleclick = false;
            Brush = false;
        }
        if (Input.GetMouseButtonDown(0))
        {
        }
    }

    //生成tile
    public void CreatTile()
    {
		for (int i = startX; i <= endX; i++)
		{
			// Outer loop on x, inner on y: tile (i, j) lands at index (RowCount + 1) * (i -
			// startX) + (j - startY), the layout GetTile relies on.
			for (int j = startY; j <= endY; j++)
			{
				Vector2 pos = convertTileToPos(i, j);
				//创建区块
                GameObject tile = Instantiate(tilePrefab);
                BoxCollider2D boxCol = tile.AddComponent<BoxCollider2D>();
                // A box of half the tile's width and height has its corners on the diamond's
                // edges, so it stays inside its own diamond.
                boxCol.size = new Vector2(TileWidth / 2, TileHeight / 2);
                //添加组件
                TileEditorState component = tile.AddComponent<TileEditorState>();
                //设置父物体
                component.SetParent(transform);
                //设置坐标
                component.Init(i, j);
                component.SetLocalPosition(pos.x, pos.y, 0f);
                //设置菱形区块宽和高
                component.SetScale(TileWidth, TileHeight);
                //设置菱形区块是否可以覆盖
                component.SetState(false);
                //添加到集合中
                m_grid.Add(component);
            }
        }
    }

    private void DataCreatTileHandler(List<Point> tiles, bool show)
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            Point point = tiles[i];
            Vector2 pos = convertTileToPos(point.X, point.Y);
            //创建区块
            GameObject tile = Instantiate(tilePrefab);
            //添加组件
            TileEditorState component = tile.AddComponent<TileEditorState>();
            //设置父物体
            component.SetParent(transform);
            //设置坐标
            component.Init(point.X, point.Y);
            component.SetLocalPosition(pos.x, pos.y, 0f);
            //设置菱形区块宽和高
            component.SetScale(TileWidth, TileHeight);
            BoxCollider2D boxCol = tile.AddComponent<BoxCollider2D>();
            boxCol.size = new Vector2(TileWidth / 2, TileHeight / 2);
            //添加到集合中
            m_grid.Add(component);
            // TileShow points become holdable tiles and TileHide points dimmed ones.
            component.SetState(show);
        }
    }

    public void DataCreatTile()
    {
        // Hidden tiles are added to m_grid before shown ones.
        DataCreatTileHandler(land.TileHide, false);
        DataCreatTileHandler(land.TileShow, true);
    }

    public void ClearHolder()
    {
        foreach (TileEditorState item in m_grid)
        {
            //是否踩上
            if (item.CanHold)
            {
                // Only the flag changes; the tile keeps its current colour.
                item.CanHold = false;
            }
        }
    }

    public void ClearTile()
    {
        if (m_grid.Count == 0)
        {
            return;
        }
        // Going backwards keeps RemoveAt from shifting tiles not yet visited.
        for (int i = m_grid.Count - 1; i >= 0; i--)
        {
            m_grid[i].DestroyThis();
            m_grid.RemoveAt(i);
        }

        m_grid.Clear();
    }

    public void Clear()
    {
        m_land = null;
        ClearHolder();
    }


    //载入关卡
    public void LoadLevel(Land level)
    {
        // Clear drops the level and resets CanHold but leaves the tiles in m_grid; ClearTile is
        // what destroys them.
        Clear();
        this.m_land = level;
        DataCreatTile();
    }

    //计算格子的长宽
    private void CalculateSize()
    {
        ColumnCount = endY - startY;
        RowCount = endX - startX;
    }

    //地图坐标转换
    private Vector3 GetPosition(Tile t)
    {
        return new Vector3(-MapWidth / 2 + (t.X + 0.5f) * TileWidth, -MapHeight / 2 + (t.Y + 0.5f) * TileHeight);
    }


    private TileEditorState GetTile(int tileX, int tileY)
    {
        // CreatTile's order: with the default bounds, tile (0,0) gives 46 * 15 + 15 = 705. An index
        // outside m_grid returns null.
        int index = (RowCount + 1) * (tileX - startX) + (tileY - startY);
        Debug.Log(tileX + "####" + tileY);
        Debug.Log(index+"--------"+m_grid.Count);
        if (index < 0 || index >= m_grid.Count)
        {
            return null;
        }

        return m_grid[index];
    }

    //获取菱形块的点击的相关坐标
    private TileEditorState GetTileUnderMouse()
    {
        Vector2 mousePosition = GetWorldPosition();

        float mouseX = mousePosition.x;
        float mouseY = mousePosition.y;

        //菱形块的长宽
        float halfTileHeight = TileHeight / 2;
        float halfTileWidth = TileWidth / 2;

        //转换为x、y行列
        int tileX = (int) ((mouseY * halfTileWidth - mouseX * halfTileHeight) / (2 * halfTileHeight * halfTileWidth));
        int tileY = (int) ((mouseX * halfTileHeight + mouseY * halfTileWidth) / (2 * halfTileHeight * halfTileWidth));
        //在集合中获取到相关的行列数据
        return GetTile(tileX, tileY);
    }

    //获取世界坐标位置
    private Vector3 GetWorldPosition()
    {
        // The position comes from the EventSystem's currently selected object, through its
        // transform.
        var selectedObject = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        Debug.Log(selectedObject.transform.position);
        return selectedObject.transform.position;
    }

    //坐标系转换(X为水平方向上的列，Y为垂直方向上的行)
    //以菱形块的中心点为整体设置坐标
    //(x,y)为世界坐标系
    private Vector2 convertTileToPos(float x, float y)
    {
        //菱形块的长宽
        float halfTileHeight = TileHeight / 2;
        float halfTileWidth = TileWidth / 2;

        //坐标系
        float posX = halfTileWidth * (y - x);
        float posY = halfTileHeight * (x + y);

        return new Vector2(posX, posY);
    }

    //坐标系转换(X为水平方向上的列，Y为垂直方向上的行)
    //以菱形块的中心点为整体设置坐标
    //(x,y)为世界坐标系	
    private Vector2 convertPosToTile(Vector2 pos)
    {
        //菱形块的长宽
        float halfTileWidth = TileWidth / 2;
        float halfTileHeight = TileHeight / 2;

        //坐标系转换 转换为 行列数据
        float x = 0.5f * (pos.y / halfTileHeight - pos.x / halfTileWidth);
        float y = 0.5f * (pos.x / halfTileWidth + pos.y / halfTileHeight);
        return new Vector2(x, y);
    }
}
