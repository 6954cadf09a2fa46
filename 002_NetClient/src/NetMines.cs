/*
 * Places a networked skill's mine in the world: Create finds the skill's hit entry for the mine
 * id, loads its ammo effect and sets it at the given x and z at the caster's height. Blast plays
 * that entry's explosion effect at the mine, and Destroy returns the ammo effect to the asset
 * manager.
 */
using UnityEngine;

public class NetMines
{
    private int skillId;
    private uint skillInstId;
    private int idx;
    private int hitIdx;
    private HitData hitData;
    private EffectCtrl ammoGo;

    public NetMines(int _skillId, uint _skillInstId, int _idx, EffectCtrl _ammoGo, int _hitIdx, HitData _hitData)
    {
        skillId = _skillId;
        skillInstId = _skillInstId;
        idx = _idx;
        ammoGo = _ammoGo;
        hitIdx = _hitIdx;
        hitData = _hitData;
    }

    public int SkillId
    {
        get
        {
            return this.skillId;
        }
    }

    public uint SkillInstId
    {
        get
        {
            return this.skillInstId;
        }
    }

    public int Idx
    {
        get
        {
            return this.idx;
        }
    }

    public int HitIdx
    {
        get
        {
            return this.hitIdx;
        }
    }

    /// <summary>
    /// Logs and returns null when the skill has no hit event, no entry matches _mineId, or the ammo
    /// effect fails to load, so callers must check the result.
    /// </summary>
    public static NetMines Create(NetHero _caster, int _skillId, uint _skillInstId, int _idx, uint _mineId, float _x, float _z, bool _visible)
    {
        HitEvent hitEvent = Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(_skillId);
        if (hitEvent == null)
        {
            CatDebugger.Log("NetMines.Create()，找不到技能配置");
            return null;
        }
        HitData hitData = null;
        // There is no break here, so when several entries share the phase id the last one wins.
        for (int i = 0; i < hitEvent.HitDataList.Count; i++)
        {
            if (hitEvent.HitDataList[i].SkillPhaseId == _mineId)
            {
                hitData = hitEvent.HitDataList[i];
            }
        }
        if (hitData == null)
        {
            CatDebugger.Log("NetMines.Create()，hitData == null");
            return null;
        }
        int hitIdx = 0;
        for (int j = 0; j < hitEvent.AllHitEventList.Count; j++)
        {
            // Tags hold the list entry plus one as text, so an entry of 2 matches tag "3"; with no
            // match hitIdx stays 0.
            if (hitData.Tag.Equals((hitEvent.AllHitEventList[j] + 1).ToString()))
            {
                hitIdx = j;
                break;
            }
        }
        EffectCtrl ammoGo = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl(hitData.AmmoName);
        if (ammoGo == null)
        {
            CatDebugger.Log("NetMines.Create()，ammoGo == null");
            return null;
        }
        // Effect scale is the configured actor scale times the caster's current x scale, so 1.2
        // and 1.5 give 1.8.
        Singleton<SFXPlay>.Instance.ScaleEffect(ammoGo, _caster.ActorInfo.Refdata.ActorScale * _caster.ActorInfo.Actor.transform.localScale.x, 1);
        float y = _caster.ActorInfo.Position.y;
        ammoGo.transform.position = new Vector3(_x, y, _z);
        ammoGo.gameObject.SetActive(_visible);
        return new NetMines(_skillId, _skillInstId, _idx, ammoGo, hitIdx, hitData);
    }

    public void Destroy()
    {
        Singleton<LocalAssetMgr>.Instance.RecyleEffectCtrl(ammoGo);
    }

    public void Blast()
    {
        if (!string.IsNullOrEmpty(hitData.blastEffectName))
        {
            Singleton<SFXPlay>.Instance.PlayInPos(ammoGo.transform.position, hitData.blastEffectName);
        }
    }
}
