/*
 * Builds and maintains a 21 by 21 grid of 3D map tiles under one root object, driven by the
 * opponent list of a UGCBiz. BuildUGCMap must be called first, because it lays out the cell
 * positions, creates the root and subscribes to the list. Each list change builds a fresh desired
 * map, with cloud cells for the region index lists and castles for opponents. TileUGCMap then
 * reconciles that map with the live grid cell by cell, reusing, creating or destroying cloud and
 * castle objects. When destroyed, the view disposes its subscriptions and the biz.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UGCView : MonoBehaviour
{
    /// <summary>
    /// Both arrays and every grid loop below use these two sizes.
    /// </summary>
    private const int TILE_ROW = 21;
    private const int TILE_COLUMN = 21;

    private GameObject mGoTileToot;
    private UGCBiz mUGCBiz;

    protected List<IDisposable> subscribe = new List<IDisposable>();

    /// <summary>
    /// Live state for each cell: its position, current cloud object, castle component and opponent
    /// info.
    /// </summary>
    private UGCMapTileGridData[,] gridData = new UGCMapTileGridData[TILE_ROW, TILE_COLUMN];
    private Dictionary<UGCSceneTileType, string> type2NameDict;

    /// <summary>
    /// Maps tile types to map resource names. Castle names get a level suffix appended in
    /// TileUGCMap.
    /// </summary>
    public UGCView()
    {
        type2NameDict = new Dictionary<UGCSceneTileType, string>
        {
            {UGCSceneTileType.None        ,"Tile_0"},
            {UGCSceneTileType.Cloud       ,"Tile_0"},
            {UGCSceneTileType.UserCastle  ,"Tile_Castle00"},
            {UGCSceneTileType.EnemyCastle ,"Tile_EnemyCastle00"},
            {UGCSceneTileType.ResourceCastle ,"Tile_1"},
        };
    }

    /// <summary>
    /// Positions step by -10 from 100 on both axes, at height 20. Cell [0,0] is at (100, 20, 100),
    /// cell [0,20] is at (-100, 20, 100), and cell [20,20] is at (-100, 20, -100). Rows move along
    /// z and columns along x.
    /// </summary>
    public void BuildUGCMap(UGCBiz biz)
    {   
        mUGCBiz = biz;

        float StartZ = 100;
        float intervalZ = -10;
        float StartX = 100;
        float intervalX = -10;
        for (int i = 0; i < TILE_ROW; ++i)
        {
            for (int j = 0; j < TILE_COLUMN; ++j)
            {
                gridData[i, j] = new UGCMapTileGridData(new Vector3(StartX + j * intervalX, 20, StartZ + i * intervalZ));
            }
        }

        // The root is created only when absent, so a repeated call keeps a single root.
        if (mGoTileToot == null)
        {
            GameObject go = new GameObject("Tile21_21");
            UGUITool.SetParentEx(transform, go.transform);
            go.transform.localPosition = new Vector3(0,0,0);
            mGoTileToot = go;
        }

        subscribe.Add(mUGCBiz.mUGCSceneOpponentInfoList.Subscribe(x =>
        {
            OnUGCSceneOpponentInfoListChange(x);
        }));
    }

    /// <summary>
    /// The view disposes the biz it was handed along with its own subscriptions.
    /// </summary>
    void OnDestroy()
    {
        UGUITool.DisposeSubscribeList(subscribe);
        if (mUGCBiz != null)
        {
            mUGCBiz.Dispose();
        }
    }

    /// <summary>
    /// For each cell, compares the wanted tile type with the live objects: missing ones are loaded,
    /// unneeded ones are destroyed and existing ones are reused. Every handled cell is written back
    /// into gridData so the next call starts from the updated state.
    /// </summary>
    private void TileUGCMap(UGCMapTileGridData[,] mapInfo)
    {
        for (int i = 0; i < TILE_ROW; ++i)
        {
            for (int j = 0; j < TILE_COLUMN; ++j)
            {
                UGCMapTileGridData curTile = gridData[i, j];
                UGCMapTileGridData newTile = mapInfo[i, j];
                switch (newTile.mTileType)
                {
                    // An empty cell drops both its castle and its cloud and clears the opponent
                    // info.
                    case UGCSceneTileType.None:
                    {
                        if (curTile.Castle != null)
                        {
                            Destroy(curTile.Castle.gameObject);
                            curTile.Castle = null;
                        }

                        if (curTile.cloud != null)
                        {
                            Destroy(curTile.cloud);
                            curTile.cloud = null;
                        }

                        curTile.mUGCOppInfo = default(UGCSceneOpponentInfo);
                        gridData[i, j] = curTile;
                    }
                        break;
                    // A cloud cell removes any castle and keeps or creates exactly one cloud.
                    case UGCSceneTileType.Cloud:
                    {
                        if (curTile.Castle != null)
                        {
                            Destroy(curTile.Castle.gameObject);
                            curTile.Castle = null;
                        }

                        // A cloud is loaded only when absent, so repeated updates keep the same
                        // object.
                        if (curTile.cloud == null)
                        {
                            GameObject go = GetTileRes(type2NameDict[UGCSceneTileType.Cloud]);
                            go.transform.SetParentEx(mGoTileToot.transform, curTile.LocalPosition, Quaternion.identity, Vector3.one);
                            go.name = string.Format("Cloud_{0}_{1}", i, j);
                            curTile.cloud = go;
                        }

                        curTile.mUGCOppInfo = default(UGCSceneOpponentInfo);
                        gridData[i, j] = curTile;
                    }
                        break;
                    case UGCSceneTileType.UserCastle:
                    {
                        // An existing castle is kept and only re-initialised, so the resource is
                        // chosen only when the cell had no castle.
                        if (curTile.Castle == null)
                        {
                            // The suffix is (mMapLevel + 1) / 2 with integer division. Levels 1
                            // and 2 give 1 and levels 3 and 4 give 2, so level 3 loads
                            // Tile_Castle002.
                            GameObject go = GetTileRes(type2NameDict[UGCSceneTileType.UserCastle]+(newTile.mUGCOppInfo.mMapLevel+1)/2);
                            go.transform.SetParentEx(mGoTileToot.transform, curTile.LocalPosition, Quaternion.identity, Vector3.one);
                            go.name = string.Format("UserCastle_{0}_{1}", i, j);
                            curTile.Castle = UGUITool.AddMissingComponent<UGCCastle>(go);
                        }
                        if (curTile.cloud != null)
                        {
                            Destroy(curTile.cloud);
                            curTile.cloud = null;
                        }
                        // The player's castle gets the bubble name from the desired tile, while
                        // enemy castles below get null.
                        curTile.Castle.InitCastle(newTile.mUGCOppInfo, mUGCBiz, newTile.name);
                        curTile.mUGCOppInfo = newTile.mUGCOppInfo;
                        gridData[i, j] = curTile;
                    }
                        break;
                    case UGCSceneTileType.EnemyCastle:
                    {
                        if (curTile.Castle == null)
                        {
                            GameObject go = GetTileRes(type2NameDict[UGCSceneTileType.EnemyCastle]+(newTile.mUGCOppInfo.mMapLevel+1)/2);
                            go.transform.SetParentEx(mGoTileToot.transform, curTile.LocalPosition, Quaternion.identity, Vector3.one);
                            go.name = string.Format("EnemyCastle_{0}_{1}", i, j);
                            curTile.Castle = UGUITool.AddMissingComponent<UGCCastle>(go);
                        }
                        if (curTile.cloud != null)
                        {
                            Destroy(curTile.cloud);
                            curTile.cloud = null;
                        }
                        curTile.Castle.InitCastle(newTile.mUGCOppInfo, mUGCBiz, null);
                        curTile.mUGCOppInfo = newTile.mUGCOppInfo;

                        // The material depends on which region list holds the position id: 1 for
                        // the Jokul list, 2 for the Volcano list and 3 otherwise. The castle needs
                        // a UGCCastleMaterialController among its children for this.
                        var castleMaterialController = curTile.Castle.GetComponentInChildren<UGCCastleMaterialController>();

                        if (GeneralDefine.UGCWorldJokulIndexList.Contains(curTile.mUGCOppInfo.mPosId))
                        {
                            castleMaterialController.SetMaterial(1);
                        }
                        else if(GeneralDefine.UGCWorldVolcanoIndexList.Contains(curTile.mUGCOppInfo.mPosId))
                        {
                            castleMaterialController.SetMaterial(2);
                        }
                        else
                        {
                            castleMaterialController.SetMaterial(3);
                        }

                        gridData[i, j] = curTile;
                    }
                        break;
                    case UGCSceneTileType.ResourceCastle:
                    {
                    }
                        break;
                    case UGCSceneTileType.PveCastle:
                    {
                        if (curTile.Castle == null)
                        {
                            // Pve castles reuse the enemy castle resource and level suffix but
                            // pass the tile's bubble name, as the player's castle does.
                            GameObject go = GetTileRes(type2NameDict[UGCSceneTileType.EnemyCastle]+(newTile.mUGCOppInfo.mMapLevel+1)/2);
                            go.transform.SetParentEx(mGoTileToot.transform, curTile.LocalPosition, Quaternion.identity, Vector3.one);
                            go.name = string.Format("PveCastle_{0}_{1}", i, j);
                            curTile.Castle = UGUITool.AddMissingComponent<UGCCastle>(go);
                        }
                        if (curTile.cloud != null)
                        {
                            Destroy(curTile.cloud);
                            curTile.cloud = null;
                        }

                        var mUGCMapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
                        curTile.Castle.InitCastle(newTile.mUGCOppInfo, mUGCBiz, newTile.name);
                        curTile.mUGCOppInfo = newTile.mUGCOppInfo;

                        var castleMaterialController = curTile.Castle.GetComponentInChildren<UGCCastleMaterialController>();

                        if (GeneralDefine.UGCWorldJokulIndexList.Contains(curTile.mUGCOppInfo.mPosId))
                        {
                            castleMaterialController.SetMaterial(1);
                        }
                        else if(GeneralDefine.UGCWorldVolcanoIndexList.Contains(curTile.mUGCOppInfo.mPosId))
                        {
                            castleMaterialController.SetMaterial(2);
                        }
                        else
                        {
                            castleMaterialController.SetMaterial(3);
                        }
                        gridData[i, j] = curTile;
                    }
                        break;
                }

            }
        }
    }

    /// <summary>
    /// Loads the named map resource and returns a fresh instance. The caller parents, positions and
    /// names it.
    /// </summary>
    private GameObject GetTileRes(string name)
    {
        GameObject res = Singleton<LocalAssetMgr>.Instance.Load_Map(name);
        return Instantiate(res);
    }

    /// <summary>
    /// The event arguments are ignored; the handler only has the map model request the opponent
    /// list.
    /// </summary>
    private void OnEnterUGCMap(params object[] objs)
    {
        IUGCMapInterface mUGCMapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        mUGCMapModel.RequestUGCSceneOpponentList();
    }

    private void OnLeaveUGCMap(params object[] objs)
    {

    }

    /// <summary>
    /// Rebuilds the whole desired map on every change. Cells named in no list end as None, so
    /// TileUGCMap clears whatever they held.
    /// </summary>
    void OnUGCSceneOpponentInfoListChange(List<UGCSceneOpponentInfo> list)
    {
        UGCMapTileGridData[,] ugcMapTile = new UGCMapTileGridData[TILE_ROW, TILE_COLUMN];
        for (int i = 0; i < TILE_ROW; ++i)
        {
            for (int j = 0; j < TILE_COLUMN; ++j)
            {
                UGCMapTileGridData tile = new UGCMapTileGridData();
                tile.mTileType = UGCSceneTileType.None;
                ugcMapTile[i, j] = tile;
            }
        }

        int row, column;
        // The three region lists are all marked as cloud, so their order does not matter, since
        // each writes the same type.
        for (int i = 0; i < GeneralDefine.UGCWorldVolcanoIndexList.Count; i++)
        {
            UGCMapTileGridData tile = new UGCMapTileGridData();
            int volcanoId = GeneralDefine.UGCWorldVolcanoIndexList[i];
            CatMathUtil.ServerUGCScenePosIndexToRowColumn(volcanoId, out row, out column);
            tile.mTileType = UGCSceneTileType.Cloud;
            ugcMapTile[row, column] = tile;
        }

        for (int i = 0; i < GeneralDefine.UGCWorldJokulIndexList.Count; i++)
        {
            UGCMapTileGridData tile = new UGCMapTileGridData();
            int jokuId = GeneralDefine.UGCWorldJokulIndexList[i];
            CatMathUtil.ServerUGCScenePosIndexToRowColumn(jokuId, out row, out column);
            tile.mTileType = UGCSceneTileType.Cloud;
            ugcMapTile[row, column] = tile;
        }

        for (int i = 0; i < GeneralDefine.UGCWorldGrassLandIndexList.Count; i++)
        {
            UGCMapTileGridData tile = new UGCMapTileGridData();
            int grassId = GeneralDefine.UGCWorldGrassLandIndexList[i];
            CatMathUtil.ServerUGCScenePosIndexToRowColumn(grassId, out row, out column);
            tile.mTileType = UGCSceneTileType.Cloud;
            ugcMapTile[row, column] = tile;
        }
     
        // Opponents are written last, so a castle placed on a region cell replaces the cloud set
        // there, and it later takes that region's material.
        for (int i = 0; i < list.Count; i++)
        {
            UGCMapTileGridData tile = new UGCMapTileGridData();
            UGCSceneOpponentInfo data = list[i];
            int id = data.mPosId; 
            CatMathUtil.ServerUGCScenePosIndexToRowColumn(id, out row, out column);

            var mUGCMapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();

            // An entry whose name equals the player's team name is the player's castle. Other
            // entries are Pve castles while the map guide is unfinished, named by list position
            // (the second entry gives UGCCasteInfoBubbleEnemy2), and enemy castles once the guide
            // is finished.
            if (list[i].mName.Equals(Singleton<CharacterMgr>.Instance.TeamName.Value))
            {
                tile.mTileType = UGCSceneTileType.UserCastle;
                tile.name = "UGCCasteInfoBubblePlayer";
            }
            else
            {
                if(!mUGCMapModel.IsGuideFinished)
                {
                    tile.mTileType = UGCSceneTileType.PveCastle;
                    tile.name = "UGCCasteInfoBubbleEnemy"+(i+1);
                }
                else
                {
                    tile.mTileType = UGCSceneTileType.EnemyCastle;
                }
            }

            tile.mUGCOppInfo = list[i];
            ugcMapTile[row, column] = tile;
        }

        TileUGCMap(ugcMapTile); 
    }
}
