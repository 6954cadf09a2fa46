/*
 * Holds one fog area's ref data and its optional pooled name label. Clicking the label passes this
 * fog to the callback set with SetClearEndEvent, and destroying the fog recycles the label and
 * drops the callback.
 */
using UnityEngine;

//战争迷雾管理
public class WorldMapFog : MonoBehaviour
{
    private WorldMapFogNameCtrl nameCtrl;

    private RefWorldFog fog = null;

	private WorldMap worldMap;

    private System.Action<WorldMapFog> clearEndEvent = null;

	protected virtual void Awake()
	{
	}

    protected virtual void OnDestroy()
    {
        WorldMapFogNameCtrllMgr.Reycle(nameCtrl);
        nameCtrl = null;
		clearEndEvent = null;
    }

	protected virtual void OnClick()
	{
		if(clearEndEvent != null)
		{
			clearEndEvent(this);
		}
	}

    /// <summary>
    /// Needs the fog's ref data set by CreateFog, which assigns it before calling this.
    /// </summary>
    protected virtual string GetName()
    {
        return GameMessage.GetLang(fog.unlockTxt);
    }
    public WorldMapFogNameCtrl GetNameCtrl()
    {
        return nameCtrl;
    }

    public RefWorldFog GetRefWorldFog()
    {
        return fog;
    }
	
	/// <summary>
	/// A label is taken from the pool only when a parent is given, so GetNameCtrl returns null
	/// otherwise. Clicks on the label route to OnClick.
	/// </summary>
	public virtual void CreateFog(int id, GameObject parent, WorldMap _worldMap)
    {
		worldMap = _worldMap;
		fog = RefWorldFog.GetRefData(id);
        if (parent != null)
        {
            nameCtrl = WorldMapFogNameCtrllMgr.RequireBuildingNameCtrl();
            nameCtrl.name = "worldMapFog_" + id;
            nameCtrl.Init(GetName(), parent.transform, OnClick);
        }
    }

	public void SetClearEndEvent(System.Action<WorldMapFog> _event)
	{
		clearEndEvent = _event;
	}
}
