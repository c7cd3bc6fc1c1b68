/*
 * Builds a lookup of grass cells from the children of a map's "grass" node, keyed "x:z" from each
 * cell's world x and z rounded as (int)(v + 0.5f), and answers point queries against it. Init must
 * run before GetGrassTileByPos, while IsInGrass returns false until tiles exists. Init also
 * records the rectangle of an optional "roofBox" child for IsInBlackRoom. When both "grass1" and
 * "grass2" exist, it passes each group's cells to MeshCombine. Clear empties the lookup but keeps
 * the room rectangle.
 */
using UnityEngine;
using System.Collections.Generic;

//定义了一个草丛地块类
public class GrassMapController : Singleton<GrassMapController>
{
    //草丛地块字典表
    public Dictionary<string, GameObject> tiles;
    public Transform halfGrassMeshObj1;
    public Transform grassMeshObj1;
    public Transform halfGrassMeshObj2;
    public Transform grassMeshObj2;

    /// <summary>
    /// Both corners stay at zero until a roofBox is found, so IsInBlackRoom is then true only at
    /// exactly (0, 0); x holds world x and y holds world z.
    /// </summary>
    private Vector2 blackRoomMin = Vector2.zero;
    private Vector2 blackRoomMax = Vector2.zero;
    /// <summary>
    /// 初始化，从场景物体生成tiles字典表
    /// </summary>
    /// <param name="map"></param>
    public void Init(Transform map)
    {
        //查找草丛根节点
        Transform grass = map.Find("grass");

        // Runs even when roofBox is absent; a null argument leaves the previous rectangle in
        // place.
        InitBlackRoomRange(map.Find("roofBox"));

        // The dictionary is reused and cleared, so a second Init replaces every earlier cell.
        if(tiles == null)
        {
            tiles = new Dictionary<string, GameObject>();
        }
        tiles.Clear();

        int halfGrassGroupCount = grass.childCount;
        string key = string.Empty;
        Transform halfGrassObject;
        Transform halfGrassGroupObject;
        int x = 0;
        int y = 0;
        for(int i = 0; i < halfGrassGroupCount; i++)
        {
            //取出草丛组
            halfGrassGroupObject = grass.GetChild(i);

            int halfGrassChildCount = halfGrassGroupObject.transform.childCount;
            for (int j = 0; j < halfGrassChildCount; j++) //遍历所有满格子或半格子
            {
                //取出草丛格子
                halfGrassObject = halfGrassGroupObject.transform.GetChild(j);

                //获取当前草丛格子的坐标
                x = (int)(halfGrassObject.position.x + 0.5f);
                y = (int)(halfGrassObject.position.z + 0.5f);

                //生成字典的key值
                key = x + ":" + y;

                GameObject findTile = null;
                //添加草丛格子到字典表中
                if (!tiles.TryGetValue(key, out findTile))
                {
                    tiles.Add(key, halfGrassObject.gameObject);
                }
                else
                {
                    Debug.Log(key);
                }
            }
        }

        // Transform.Find searches only direct children of grass, so these are group nodes with
        // these exact names.
        grassMeshObj1 = grass.Find("grass1");
        halfGrassMeshObj1 = grass.Find("halfgrass1");
        grassMeshObj2 = grass.Find("grass2");
        halfGrassMeshObj2 = grass.Find("halfgrass2");

        if (grassMeshObj1 != null && grassMeshObj2 != null)
        {
            Dictionary<string, GameObject> grassMeshChildDic1 = new Dictionary<string, GameObject>();
            Dictionary<string, GameObject> grassMeshChildDic2 = new Dictionary<string, GameObject>();
            var keys = new List<string>(tiles.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                var obj = tiles[keys[i]];
                // Cells are split by the name of their immediate parent; cells under any other
                // group, including the half-grass groups, go into neither dictionary.
                var parName = obj.transform.parent.name;
                if (parName == "grass1")
                {
                    grassMeshChildDic1.Add(keys[i], obj);
                }
                else if (parName == "grass2")
                {
                    grassMeshChildDic2.Add(keys[i], obj);
                }
            }
            MeshCombine.Combine(grassMeshObj1, grassMeshChildDic1);
            MeshCombine.Combine(grassMeshObj2, grassMeshChildDic2);
        }
    }

    /// <summary>
    /// 初始化黑暗安全区域的范围
    /// </summary>
    /// <param name="blackRoom"></param>
    private void InitBlackRoomRange(Transform blackRoom)
    {
        if (blackRoom != null)
        {
            // The box is treated as unit-sized, so its scale is its extent: position x 10 with
            // scale x 6 gives x from 7 to 13. localScale.y supplies the extent along world z.
            blackRoomMin.x = blackRoom.position.x - blackRoom.localScale.x * 0.5f;
            blackRoomMax.x = blackRoom.position.x + blackRoom.localScale.x * 0.5f;
            blackRoomMin.y = blackRoom.position.z - blackRoom.localScale.y * 0.5f;
            blackRoomMax.y = blackRoom.position.z + blackRoom.localScale.y * 0.5f;
        }
    } 

    /// <summary>
    /// 清除数据
    /// </summary>
    public void Clear()
    {
        if(tiles != null)
            tiles.Clear();
    }

    /// <summary>
    /// 获取目标格子上的瓦片对象
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public GameObject GetGrassTileByPos(int x, int y)
    {
        GameObject obj = null;
        string key = x + ":" + y;
        if (tiles.TryGetValue(key, out obj))
        {
            return obj;
        }

        return null;
    }

    /// <summary>
    /// 根据key值直接获取
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public GameObject GetGrassTileByPos(string key)
    {
        GameObject obj = null;
        if (tiles.TryGetValue(key, out obj))
        {
            return obj;
        }

        return null;
    }

    /// <summary>
    /// 判断当前坐标是不是草地
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public bool IsInGrass(float x, float y)
    {
        //如果当前字典表中没有数据
        if(tiles == null)
        {
            return false;
        }

        // Same rounding as Init, so a query point maps to the key its cell was stored under;
        // (2.49, 5.5) gives "2:6".
        int dx = (int)(x + 0.5f);
        int dy = (int)(y + 0.5f);
        string key = dx + ":" + dy;
        
        if(tiles.ContainsKey(key))
            return true;

        return false;
    }

    public bool IsInBlackRoom(float x, float y)
    {
        bool isIn = false;
        // Bounds are inclusive on all four sides.
        if(x >= blackRoomMin.x && x <= blackRoomMax.x
            && y >= blackRoomMin.y && y <= blackRoomMax.y)
        {
            isIn = true;
        }

        return isIn;
    }
}
