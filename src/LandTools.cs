/*
 * Moves land layouts between XML and Land objects: the two listing methods collect the *.xml files
 * directly under Constant.StreamingAssetPath, FillLevel reads a file from disk into a Land the
 * caller passes, FillLand fetches one by name through WWW and returns a new Land, and SaveLevel
 * writes the element layout both readers query. Each layout has a root Land holding MapWidth,
 * MapHeight, TileWidth, TileHeight and three lists of Point elements with X and Y attributes.
 * LoadImage is a coroutine that fetches an image and shows it on a SpriteRenderer.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;


[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class LandTools
{
    #region 关卡处理相关

    //地图
    public static Land Land;

    /// <summary>
    /// 获取所有地图名称
    /// </summary>
    public static List<FileInfo> GetLandFiles()
    {
        // Only the top directory is searched, and files come in the order the file system returns.
        string[] fileNames = Directory.GetFiles(Constant.StreamingAssetPath, "*.xml");
        List<FileInfo> list = new List<FileInfo>();
        for (int i = 0; i < fileNames.Length; i++)
        {
            FileInfo myFileInfo = new FileInfo(fileNames[i]);
            list.Add(myFileInfo);
        }
        return list;
    }


    /// <summary>
    /// 获取所有地图名称
    /// </summary>
    public static List<DirectoryInfo> AndroidGetLandFiles()
    {
        Debug.Log("=============="+Constant.StreamingAssetPath+"==============");
        string[] fileNames = Directory.GetFiles(Constant.StreamingAssetPath, "*.xml");
        List<DirectoryInfo> list = new List<DirectoryInfo>();
        for (int i = 0; i < fileNames.Length; i++)
        {
            DirectoryInfo myFileInfo = new DirectoryInfo(fileNames[i]);
            list.Add(myFileInfo);
        }
        Debug.Log("=================="+list.Count+"============");
        return list;
    }

    public static void FillLevel(string fileName, ref Land land)
    {
        XmlDocument doc = new XmlDocument();
        // With no resolver, references to external DTDs or entities in the file are not fetched.
        doc.XmlResolver = null;
        FileInfo finfo = new FileInfo(fileName);
        //加载数据
        using (StreamReader reader = new StreamReader(finfo.OpenRead(), Encoding.UTF8))
        {
            doc.Load(reader);
        }
        // A missing element makes SelectSingleNode return null and the read throws; numbers are
        // parsed with the current culture, the same one SaveLevel formats with.
        land.MapWidth = float.Parse(doc.SelectSingleNode("/Land/MapWidth").InnerText);
        land.MapHeight = float.Parse(doc.SelectSingleNode("/Land/MapHeight").InnerText);

        land.TileWidth = float.Parse(doc.SelectSingleNode("/Land/TileWidth").InnerText);
        land.TileHeight = float.Parse(doc.SelectSingleNode("/Land/TileHeight").InnerText);

        XmlNodeList nodeList = doc.SelectNodes("/Land/Tile/Point");
        // Points are appended to what the lists already hold, so filling the same Land twice
        // doubles them.
        for (int i = 0; i < nodeList.Count; i++)
        {
            XmlNode node = nodeList[i];
            Point tile = new Point(int.Parse(node.Attributes["X"].Value), int.Parse(node.Attributes["Y"].Value));
            land.Tile.Add(tile);
        }

        nodeList = doc.SelectNodes("/Land/TileShow/Point");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XmlNode node = nodeList[i];
            Point tile = new Point(int.Parse(node.Attributes["X"].Value), int.Parse(node.Attributes["Y"].Value));
            land.TileShow.Add(tile);
        }

        nodeList = doc.SelectNodes("/Land/TileHide/Point");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XmlNode node = nodeList[i];
            Point tile = new Point(int.Parse(node.Attributes["X"].Value), int.Parse(node.Attributes["Y"].Value));
            land.TileHide.Add(tile);
        }
    }


    public static Land FillLand(string LandName)
    {
        // No separator is added: with name "L1" the path is StreamingAssetPath + "L1.xml", so the
        // base path must already end with one.
        string path = Constant.StreamingAssetPath + LandName + ".xml";
        Land land = new Land();
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        //加载数据
        WWW data = new WWW(path);
        while (!data.isDone)
        {
        }
        // LoadXml parses the downloaded text; the reading below matches FillLevel's.
        doc.LoadXml(data.text);

        land.MapWidth = float.Parse(doc.SelectSingleNode("/Land/MapWidth").InnerText);
        land.MapHeight = float.Parse(doc.SelectSingleNode("/Land/MapHeight").InnerText);

        land.TileWidth = float.Parse(doc.SelectSingleNode("/Land/TileWidth").InnerText);
        land.TileHeight = float.Parse(doc.SelectSingleNode("/Land/TileHeight").InnerText);

        XmlNodeList nodeList = doc.SelectNodes("/Land/Tile/Point");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XmlNode node = nodeList[i];
            Point tile = new Point(int.Parse(node.Attributes["X"].Value), int.Parse(node.Attributes["Y"].Value));
            land.Tile.Add(tile);
        }

        nodeList = doc.SelectNodes("/Land/TileShow/Point");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XmlNode node = nodeList[i];
            Point tile = new Point(int.Parse(node.Attributes["X"].Value), int.Parse(node.Attributes["Y"].Value));
            land.TileShow.Add(tile);
        }

        nodeList = doc.SelectNodes("/Land/TileHide/Point");
        for (int i = 0; i < nodeList.Count; i++)
        {
            XmlNode node = nodeList[i];
            Point tile = new Point(int.Parse(node.Attributes["X"].Value), int.Parse(node.Attributes["Y"].Value));
            land.TileHide.Add(tile);
        }

        return land;
    }

    //保存关卡
    public static void SaveLevel(string fileName, Land level)
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
        builder.AppendLine("<Land>");
        //添加地图长宽
        builder.AppendLine(string.Format("<MapWidth>{0}</MapWidth>", level.MapWidth));
        builder.AppendLine(string.Format("<MapHeight>{0}</MapHeight>", level.MapHeight));

        //添加区块长宽
        builder.AppendLine(string.Format("<TileWidth>{0}</TileWidth>", level.TileWidth));
        builder.AppendLine(string.Format("<TileHeight>{0}</TileHeight>", level.TileHeight));

        //添加区块信息
        builder.AppendLine("<Tile>");
        // Each point becomes a self-closing Point element with X and Y attributes, the form the
        // readers select under /Land/Tile.
        for (int i = 0; i < level.Tile.Count; i++)
        {
            builder.AppendLine(string.Format("<Point X=\"{0}\" Y=\"{1}\"/>", level.Tile[i].X, level.Tile[i].Y));
        }
        builder.AppendLine("</Tile>");

        //添加显示区块信息
        builder.AppendLine("<TileShow>");
        for (int i = 0; i < level.TileShow.Count; i++)
        {
            builder.AppendLine(string.Format("<Point X=\"{0}\" Y=\"{1}\"/>", level.TileShow[i].X, level.TileShow[i].Y));
        }
        builder.AppendLine("</TileShow>");

        //添加隐藏区块信息
        builder.AppendLine("<TileHide>");
        for (int i = 0; i < level.TileHide.Count; i++)
        {
            builder.AppendLine(string.Format("<Point X=\"{0}\" Y=\"{1}\"/>", level.TileHide[i].X, level.TileHide[i].Y));
        }
        builder.AppendLine("</TileHide>");

        builder.AppendLine("</Land>");
        //写入文件
        string str = builder.ToString();
        // WriteAllText replaces any existing file of that name.
        File.WriteAllText(fileName, str);
    }
    #endregion

    public static IEnumerator LoadImage(string url, SpriteRenderer render)
    {
        WWW www = new WWW(url);
        // Yielding the WWW suspends the coroutine until the request completes instead of holding
        // the frame.
        while (!www.isDone)
        {
            yield return www;
        }
        Texture2D texture = www.texture;
        // The rect spans the whole texture and the pivot is its centre; a 256×128 image gives
        // Rect(0, 0, 256, 128).
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        render.sprite = sprite;
    }
}
