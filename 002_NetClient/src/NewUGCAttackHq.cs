/*
 * Marks the attacking headquarters on the map with an instantiated matrix ground model at its tile
 * centre. A ground effect and the configured protection effect also play at that point. The
 * constructor preloads both effects. Update plays either one again whenever its handle is null.
 * Destroy stops both effects and drops the handles.
 */
using System;
using UnityEngine;

public class NewUGCAttackHq : NewUGCHq {
    private EffectCtrl m_Effect;
    private EffectCtrl m_ProtectedEffect;

    GameObject m_GoMatrix;
    string m_StrProtectedEffect;
    private Vector3 m_Position;

    public NewUGCAttackHq(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group) : base(_baseBuildingInfo, _group)
    {
        UGCModuleDungeon stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as UGCModuleDungeon;
        m_GoMatrix = UnityEngine.Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Map("UGC_Ground_Matrix"));
        Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl("E_UGC_Ground_Matrix_03", 1);
        if(!string.IsNullOrEmpty(stage.ugcConfig.protectEffectName))
        {
            m_StrProtectedEffect = stage.ugcConfig.protectEffectName;
            Singleton<LocalAssetMgr>.Instance.PreLoadEffectCtrl(m_StrProtectedEffect, 1); 
        }

        // Map y sets world x and map x sets world z, each centred in its tile. With a tile size of
        // 5, map position (2, 3) gives (17.5, 0, 12.5).
        m_Position = new Vector3(_baseBuildingInfo.mapPosition.y * UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE * 0.5f, 0, _baseBuildingInfo.mapPosition.x * UGCModuleDungeon.TILE_SIZE + UGCModuleDungeon.TILE_SIZE * 0.5f);
        m_GoMatrix.transform.position = m_Position;
    }

    public Vector3 Position
    {
        get
        {
            return m_Position;
        }
    }

    /// <summary>
    /// Must be called repeatedly; an effect that has not started yet gets another attempt on each
    /// call.
    /// </summary>
    public void Update()
    {
        if (m_Effect == null)
        {
            m_Effect = Singleton<SFXPlay>.Instance.PlayInPos(m_Position, "E_UGC_Ground_Matrix_03", 1f); 
        }
        if(m_ProtectedEffect == null)
        {
            m_ProtectedEffect = Singleton<SFXPlay>.Instance.PlayInPos(m_Position, m_StrProtectedEffect, 1f); 
        }
    }

    public void Destroy()
    {
        if (m_Effect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(m_Effect);
            m_Effect = null;
        }

        if (m_ProtectedEffect)
        {
            Singleton<SFXPlay>.Instance.StopSfx(m_ProtectedEffect);
            m_ProtectedEffect = null;
        }

        m_GoMatrix = null;
    }

}
