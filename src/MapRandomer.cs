/*
 * Picks an obstacle map id, instantiates the prefab "prefab/Obstacle/obstacle" plus the id as the
 * only child of the shared ObstacleObjects node, and records the map's side length in mapSize.
 * randomMapId chooses an id by arena type and reloads the tile map; randomMap or initMap then call
 * loadScene. loadScene also refreshes the rank view and, for ids 27 and 28, builds the grass
 * lookup from the new instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
//地图配置
public class MapRandomer : Singleton<MapRandomer>
{
    /// <summary>
    /// Full side length of the square map; MonsterController halves it to get the bound on x and z.
    /// </summary>
    public float mapSize;
    private float minSize = 40;
    
    private int currentMapId = 1;

    private Dictionary<int, Object> mapObjectList = new Dictionary<int, Object>();

    public void onStart()
    {
    }

    /// <summary>
    /// Ids below 1 are ignored.
    /// </summary>
    public void initMap(int mapId)
    {
        if (mapId >= 1)
        {
            loadScene(mapId);
        }
    }

    public void randomMapId()
    {
        if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eLow)
        {
            // The int overload of Random.Range excludes its maximum, so low arenas get 1 or 2 and
            // all others 1 to 9.
            currentMapId = Random.Range(1, 3);
        }
        else
        {
            currentMapId = Random.Range(1, 10);
        }
        Singleton<TileMapManager>.Instance.readTileMap();
    }

    public void randomMap()
    {
        loadScene(currentMapId);
    }

    private void loadScene(int sceneId)
    {
        QualifyingNetManager.Instance.DebugLog("onConnectSocket","loadScene");
        Object obj = null;

        //首先尝试从本地列表中获取
        if (mapObjectList.ContainsKey(sceneId))
        {
            obj = mapObjectList[sceneId];
        }
        else //从资源管理器中加载
        {
            obj = Resources.Load("prefab/Obstacle/obstacle" + sceneId);
        }

        // Old obstacles are destroyed before the new one is parented, leaving a single map under
        // the node.
        NGUITools.DestroyChildren(Singleton<GameValues>.Instance.ObstacleObjects.transform);
        GameObject obstacle = Object.Instantiate(obj) as GameObject;
        obstacle.transform.parent = Singleton<GameValues>.Instance.ObstacleObjects.transform;
        obstacle.transform.localPosition = Vector3.zero;
        Singleton<RankManager>.Instance.initView();

        // Ids 24 to 26 and above 28 match no branch and keep the previous mapSize.
        if(sceneId >= 0 && sceneId <= 18)
            mapSize = 40;
        else if(sceneId >= 19 && sceneId <= 22)
            mapSize = 65;
        else if (sceneId == 23)
            mapSize = 140;
        else if (sceneId == 27 || sceneId == 28)
        {
            mapSize = 120;
            Singleton<GrassMapController>.Instance.Init(obstacle.transform);
        }
    }

    /// <summary>
    /// Waits 0.2 seconds, then starts an async load of the scene "Main" plus the id.
    /// </summary>
    private IEnumerator loadSceneIE(int sceneId)
    {
        yield return new WaitForSeconds(0.2f);
        SceneManager.LoadSceneAsync("Main" + sceneId);
    }

    public int getCurrentMapId()
    {
        return currentMapId;
    }
}
