/*
 * Loads a tile grid for the current map from an XML resource and caches it per map id. Each load
 * works on a fresh copy, so cells marked as taken start clear again. randomXY claims a free cell
 * and converts it to a world position, and removeXY frees the cell under a world position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class TileMapManager : Singleton<TileMapManager>
{
    int width;
    int height;
    int tilewidth;
    int tileheight;
    int id;
    int[,] tiledata;
    Dictionary<int, int[,]> tileDic = new Dictionary<int, int[,]>();
    public TileMapManager()
    {

    }

    /// <summary>
    /// A cached id only recopies the grid. The first and last text lines are skipped, as is each
    /// line's last comma piece, and line i fills row i-1.
    /// </summary>
    public void readTileMap()
    {
        id = Singleton<MapRandomer>.Instance.getCurrentMapId();
        if (tileDic.ContainsKey(id))
        {
            copyto();
            return;
        }
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        TextAsset textAsset = (TextAsset)Resources.Load("map/map" + id);
        doc.LoadXml(textAsset.text);
        XmlAttributeCollection attributes = doc.SelectSingleNode("map").Attributes;
        width = int.Parse(attributes["width"].Value);
        height = int.Parse(attributes["height"].Value);
        tilewidth = int.Parse(attributes["tilewidth"].Value);
        tileheight = int.Parse(attributes["tileheight"].Value);
        string datastr = doc.SelectSingleNode("map/layer/data").InnerText;
        string[] nodeary = datastr.Split('\n');
        tiledata = new int[width, height];
        for (int i = 1; i < nodeary.Length - 1; i++)
        {
            string[] xline = nodeary[i].Split(',');
            for (int j = 0; j < xline.Length - 1; j++)
            {
                tiledata[i - 1, j] = int.Parse(xline[j]);
            }
        }
        tileDic.Add(id, tiledata);
        copyto();
    }

    void copyto()
    {
        // Cloning keeps marks made through tiledata out of the cached template.
        tiledata = (int[,])tileDic[id].Clone();
    }

    /// <summary>
    /// Draws random cells until one holds 0, marks it 1, writes its column and row into name, and
    /// returns its centre. Example with tilewidth 64: column 21 gives (64+32)/100 = 0.96, and row
    /// 21 gives -0.96.
    /// </summary>
    public Vector2 randomXY(ref Vector2 name)
    {
        name = new Vector2();
        Vector2 pos = new Vector2();
        int randomx = UnityEngine.Random.Range(0, width);
        int randomy = UnityEngine.Random.Range(0, width);
        while (tiledata[randomy, randomx] != 0)
        {
            randomx = UnityEngine.Random.Range(0, width);
            randomy = UnityEngine.Random.Range(0, width);
        }
        name.x = randomx;
        name.y = randomy;
        tiledata[randomy, randomx] = 1;
        pos.x = (randomx - 20) * tilewidth + tilewidth / 2;
        pos.y = (20 - randomy) * tilewidth - tilewidth / 2;
        pos.x /= 100f;
        pos.y /= 100f;
        return pos;
    }

    /// <summary>
    /// Rounds to the nearest cell and clears it only when both indices fall inside 0 to width.
    /// </summary>
    public void removeXY(float x, float y)
    {
        Vector2 posv = getXYByPosition(x, y);
        int posx = Mathf.RoundToInt(posv.x);
        int posy = Mathf.RoundToInt(posv.y);
        if (posx >= 0 && posx < width && posy >= 0 && posy < width)
        {
            tiledata[posy, posx] = 0;
        }
    }

    /// <summary>
    /// Inverse of randomXY, unrounded: with tilewidth 64, x 0.96 gives (96-32)/64+20 = 21.
    /// </summary>
    public Vector2 getXYByPosition(float x, float y)
    {
        x *= 100;
        x = (x - tilewidth / 2) / tilewidth + 20;
        y *= 100;
        y = 20 - (y + tilewidth / 2) / tilewidth;
        return new Vector2(x, y);
    }

    void Update()
    {

    }
}
