/*
 * Creates particle effects from named assets, places them on targets, in the UI, an overlay canvas
 * or at world points, and keeps them in one registry so they can later be found, shown, paused,
 * sped up or stopped. Every Play method loads the effect through CreateEffectObject or
 * CreateBuffEffectObject, sets its parent, position, rotation, scale and render sorting, stores it
 * in sfxList, then activates it. The registry key is usually the target object's instance id with
 * the effect name appended. Stop, StopAndUnload and IsShow rebuild that same key. ScaleEffect and
 * ScaleEffectOnlyParticleSystem resize particles from base values stored on the EffectCtrl, so
 * scaling an effect again does not compound.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One shared instance through Singleton, so every caller reads and writes the same sfxList.
/// </summary>
public class SFXPlay : Singleton<SFXPlay>
{
	/// <summary>
	/// Maps a key to a live effect. The key is usually the target's instance id followed by the
	/// effect name, for example id 4821 and "Fire" give "4821Fire". PlayInPos uses the bare name
	/// instead, and PlayOverLayEffect uses the overlay canvas id.
	/// </summary>
	Dictionary<string, EffectCtrl> sfxList = new Dictionary<string, EffectCtrl>();

    /// <summary>
    /// Returns the loaded effect renamed to _name. If loading fails it returns an EffectCtrl on a
    /// new empty GameObject, so callers never get null and skip their own checks.
    /// </summary>
    private EffectCtrl CreateBuffEffectObject(string _name)
    {
        EffectCtrl effectCtrl = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl(_name);

        // The placeholder keeps its default name, so StopSfx's name-based removal won't find it
        // under _name.
        if (effectCtrl == null)
        {
            GameObject placeholder = new GameObject();
            return placeholder.AddComponent<EffectCtrl>();
        }
        else
        {
            effectCtrl.name = _name;
            return effectCtrl;
        }
    }
		
	/// <summary>
	/// Same load-or-placeholder rule as CreateBuffEffectObject. Every Play method except
	/// PlayDoorEffect goes through one of these two.
	/// </summary>
	private EffectCtrl CreateEffectObject(string _name)
	{
        EffectCtrl effectCtrl = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl(_name);
		
		if (effectCtrl == null)
		{
			GameObject placeholder = new GameObject();
			return placeholder.AddComponent<EffectCtrl>();
		}
		else
        {          
            effectCtrl.name = _name;
            return effectCtrl;
		}		
	}
	
    /// <summary>
    /// Shortcut to the offset overload with a zero offset.
    /// </summary>
    public EffectCtrl Play(GameObject _obj, string _sfxName, float _scale = 1, bool _modifyParent = true, bool _isUIEffect = false)
	{
        return Play(_obj, _sfxName, Vector3.zero, _scale, _modifyParent, _isUIEffect);
	}	

    /// <summary>
    /// Places an effect on a UI object. Particle sizes are scaled by the screen-scale reciprocal
    /// from CatGame, and the effect's renderers are given a sorting order worked out from the
    /// window type.
    /// </summary>
    public EffectCtrl PlayUIEffect(GameObject _obj, string _sfxName, float _scale = 1f, 
        bool _modifyParent = true, WindowType _winType = WindowType.Flag, int _sortingOrger = 0)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;

        EffectCtrl ctrl = CreateEffectObject(_sfxName);

        float scaleReciprocal;
        // When parented, the transform keeps unit scale and inherits the parent's size, so only
        // the particle values are adjusted. When not parented, the transform itself takes _scale
        // and the particle factor includes it too.
        if (_modifyParent)
        {
            ctrl.transform.SetParent(_obj.transform);
            ctrl.transform.localScale = Vector3.one;
            scaleReciprocal=CatGame.Instance.ScreenScaleReciprocal;
        }
        else
        {
            ctrl.transform.localScale = Vector3.one * _scale;

            scaleReciprocal=CatGame.Instance.ScreenScaleReciprocal*_scale;
        }

        // Only particle size, speed and gravity are changed here. The transform scale was set just
        // above.
        ScaleEffectOnlyParticleSystem(ctrl, scaleReciprocal);

        ctrl.transform.position = _obj.transform.position;
        ctrl.transform.rotation = _obj.transform.rotation;
        // Each window type step adds 1000. If (int)_winType is 2, the order is 2500 + 2000 = 4500.
        // A nonzero _sortingOrger replaces this value.
        int sortingOrder=2500 + (int)_winType * 1000;
        if (_sortingOrger != 0)
            sortingOrder = _sortingOrger;

        Layer.SetMaskLayer(ctrl.gameObject, Layer.UILayer, true);
        if (ctrl != null && ctrl.rendererList != null)
        {
            for (int i = 0; i < ctrl.rendererList.Count; i++)
            {
                Renderer render = ctrl.rendererList[i];
                if (render != null)
                {
                    render.sortingLayerName = Layer.UILayerName;
                    render.sortingOrder = sortingOrder;
                }
            }
        }

        // Keyed by target id plus name, so Stop(_obj, _sfxName) can find this entry again.
        sfxList[_obj.GetInstanceID() + _sfxName] = ctrl;

        ctrl.gameObject.SetActive(true);

        return ctrl; 
    }

    /// <summary>
    /// Attaches a buff effect with an offset that is local to _obj when parented and world-space
    /// when not. The rotation is reset to identity in both cases.
    /// </summary>
    public EffectCtrl PlayBuffEffect(GameObject _obj, string _sfxName, Vector3 _Offset, float _scale = 1,
        bool _modifyParent = true, bool _isUIEffect = false)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;

        EffectCtrl ctrl = CreateBuffEffectObject(_sfxName);

        if (_modifyParent)
        {
            Transform rootParent = UGUITool.GetRootParent(_obj.transform);
            float rootScale = rootParent.localScale.x;

            // Divides by the root's x scale so the effect keeps its requested size under a scaled
            // hierarchy. With _scale 1 and a root scale of 0.5, the effect is scaled by 2.
            _scale = _scale / rootScale;
            ctrl.transform.SetParent(_obj.transform);
            ctrl.transform.localPosition = Vector3.zero + _Offset;
            ctrl.transform.rotation = Quaternion.identity;
        }
        else
        {
            ctrl.transform.position = _obj.transform.position + _Offset;
            ctrl.transform.rotation = Quaternion.identity;
        }

        if (_isUIEffect)
        {
            Layer.SetMaskLayer(ctrl.gameObject, Layer.UILayer, true);
            // This changes the renderers under the effect itself, inactive ones included, not the
            // ones under the target _obj.
            Renderer[] renderCom = ctrl.GetComponentsInChildren<Renderer>(true);

            foreach (Renderer render in renderCom)
            {
                render.sortingOrder = 1000;
                render.sortingLayerName = "UI";
            }
        }

        ScaleEffect(ctrl, _scale, _scale);
        sfxList[_obj.GetInstanceID() + _sfxName] = ctrl;

        ctrl.gameObject.SetActive(true);
        return ctrl;
    }

    /// <summary>
    /// Same as the buff overload above but with a given rotation. This one skips the root-scale
    /// division, so a parented effect also inherits the hierarchy's scale.
    /// </summary>
    public EffectCtrl PlayBuffEffect(GameObject _obj, string _sfxName, Vector3 _Offset, Quaternion _rot, float _scale = 1,
        bool _modifyParent = true, bool _isUIEffect = false)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;

        EffectCtrl ctrl = CreateBuffEffectObject(_sfxName);

        if (_modifyParent)
        {
            ctrl.transform.SetParent(_obj.transform);
            ctrl.transform.localPosition = Vector3.zero + _Offset;
            ctrl.transform.rotation = _rot;
        }
        else
        {
            ctrl.transform.position = _obj.transform.position + _Offset;
            ctrl.transform.rotation = _rot;
        }


        if (_isUIEffect)
        {
            Layer.SetMaskLayer(ctrl.gameObject, Layer.UILayer, true);
            Renderer[] renderCom = ctrl.GetComponentsInChildren<Renderer>(true);

            foreach (Renderer render in renderCom)
            {
                render.sortingOrder = 1000;
                render.sortingLayerName = "UI";
            }
        }

        ScaleEffect(ctrl, _scale, _scale);
        sfxList[_obj.GetInstanceID() + _sfxName] = ctrl;

        ctrl.gameObject.SetActive(true);
        return ctrl;
    }

    /// <summary>
    /// Always parents the effect to _obj and compensates for the root parent's x scale before
    /// scaling.
    /// </summary>
    public EffectCtrl Play(GameObject _obj, string _sfxName, Vector3 _Offset, Quaternion _rot, float _scale = 1)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;

        EffectCtrl ctrl = CreateEffectObject(_sfxName);

        Transform rootParent = UGUITool.GetRootParent(_obj.transform);
        float rootScale = rootParent.localScale.x;

        _scale = _scale / rootScale;
        ctrl.transform.SetParent(_obj.transform);
        ctrl.transform.localPosition = Vector3.zero + _Offset;
        ctrl.transform.rotation = _rot;


        ScaleEffect(ctrl, _scale, _scale);

        sfxList[_obj.GetInstanceID() + _sfxName] = ctrl;

        ctrl.gameObject.SetActive(true);
        return ctrl;
    }

    /// <summary>
    /// Parents and positions the effect on _obj but registers it under _actorGo, so stopping by the
    /// actor also clears effects placed on its child objects.
    /// </summary>
    public EffectCtrl PlayOnActorGameObject(GameObject _actorGo, GameObject _obj, string _sfxName,
            Vector3 _Offset, float _scale = 1, bool _modifyParent = true, bool _isUIEffect = false)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;

        EffectCtrl ctrl = CreateEffectObject(_sfxName);

        if (_modifyParent)
        {
            Transform rootParent = UGUITool.GetRootParent(_obj.transform);
            float rootScale = rootParent.localScale.x;

            _scale = _scale / rootScale;
            ctrl.transform.SetParent(_obj.transform);

            ScaleEffect(ctrl, _scale, _scale);
        }
        else
        {
            ScaleEffect(ctrl, _scale, _scale);
        }

        // Position is set after parenting and in world space, so _Offset is a world offset here.
        // Rotation follows _obj.
        ctrl.transform.position = _obj.transform.position + _Offset;
        ctrl.transform.rotation = _obj.transform.rotation;


        if (_isUIEffect)
        {
            Layer.SetMaskLayer(ctrl.gameObject, Layer.UILayer, true);
            Renderer[] renderCom = ctrl.GetComponentsInChildren<Renderer>(true);

            foreach (Renderer render in renderCom)
            {
                render.sortingLayerName = "UI";
                render.sortingOrder = 1000;
            }
        }

        // The key uses the actor's id, not _obj's, so Stop(_obj, _sfxName) won't find this entry.
        sfxList[_actorGo.GetInstanceID() + _sfxName] = ctrl;

        ctrl.gameObject.SetActive(true);
        return ctrl;
    }

    /// <summary>
    /// Root-scale compensation applies only when parenting. Otherwise _scale is used as given.
    /// </summary>
    public EffectCtrl Play(GameObject _obj, string _sfxName, Vector3 _Offset, float _scale = 1, 
        bool _modifyParent = true, bool _isUIEffect = false)
	{
        if (string.IsNullOrEmpty(_sfxName))
            return null;

        EffectCtrl ctrl = CreateEffectObject(_sfxName);

        if (_modifyParent)
        {
            Transform rootParent = UGUITool.GetRootParent(_obj.transform);
            float rootScale = rootParent.localScale.x;

            _scale = _scale / rootScale;
            ctrl.transform.SetParent(_obj.transform);

            ScaleEffect(ctrl, _scale, _scale);
        }
        else
        {
            ScaleEffect(ctrl, _scale, _scale);
        }

        ctrl.transform.position = _obj.transform.position + _Offset;
        ctrl.transform.rotation = _obj.transform.rotation;


        if (_isUIEffect)
        {
            Layer.SetMaskLayer(ctrl.gameObject, Layer.UILayer, true);
            Renderer[] renderCom = ctrl.GetComponentsInChildren<Renderer>(true);

            foreach (Renderer render in renderCom)
            {
                render.sortingLayerName = "UI";
                render.sortingOrder = 1000;
            }
        }

        sfxList[_obj.GetInstanceID() + _sfxName] = ctrl;

        ctrl.gameObject.SetActive(true);
        return ctrl;
	}

    /// <summary>
    /// Takes a per-axis scale. The transform's y is fixed at 1, and particle values follow only
    /// _scale.x.
    /// </summary>
    public EffectCtrl Play(GameObject _obj, string _sfxName, Vector3 _Offset, Vector3 _scale, bool _modifyParent= true,
        bool _isUIEffect = false)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;

        EffectCtrl ctrl = CreateEffectObject(_sfxName);

        if (_modifyParent)
        {
            ctrl.transform.SetParent(_obj.transform);
        }

        ctrl.transform.position = _obj.transform.position + _Offset;
        ctrl.transform.rotation = _obj.transform.rotation;

        if (_isUIEffect)
        {
            Layer.SetMaskLayer(ctrl.gameObject, Layer.UILayer, true);
            // This collects renderers from the target _obj, not from the effect.
            Renderer[] renderCom = _obj.GetComponentsInChildren<Renderer>(true);

            foreach (Renderer render in renderCom)
            {
                render.sortingLayerName = "UI";
                render.sortingOrder = 1000;
            }
        }

        ScaleEffect(ctrl, _scale);
        sfxList[_obj.GetInstanceID() + _sfxName] = ctrl;

        ctrl.gameObject.SetActive(true);

        return ctrl;
    }

    /// <summary>
    /// Shows an effect on the overlay net-message canvas at a world position, on the loading layer,
    /// above ordinary UI.
    /// </summary>
    public EffectCtrl PlayOverLayEffect(Vector3 _position, string _sfxName)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;

        EffectCtrl ctrl = CreateEffectObject(_sfxName);

        ctrl.transform.SetParent(SingletonMonoBehaviour<UIRootOverLay>.Instance.netMessageCanvas.transform);
        ctrl.transform.position = _position;
        ctrl.transform.rotation = Quaternion.identity;
        ctrl.transform.localScale = Vector3.one;

        // Every renderer under the effect, inactive ones included, gets this order on the
        // "LoadingLayer" sorting layer.
        int sortingOrder = 25000;
        Layer.SetMaskLayer(ctrl.gameObject, Layer.LoadingLayer, true);
        Renderer[] renderCom = ctrl.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderCom.Length; i++)
        {
            renderCom[i].sortingLayerName = "LoadingLayer";
            renderCom[i].sortingOrder = sortingOrder;
        }

        // Stored under the overlay canvas's id, so Stop called on that canvas object clears all
        // such effects.
        sfxList[SingletonMonoBehaviour<UIRootOverLay>.Instance.netMessageCanvas.gameObject.GetInstanceID() + _sfxName] = ctrl;

        ctrl.gameObject.SetActive(true);
        return ctrl;
    }

    /// <summary>
    /// Places a guide effect at _position. It is not added to sfxList, so Stop and IsShow never
    /// reach it, and the caller must keep the returned EffectCtrl to remove it.
    /// </summary>
    public EffectCtrl PlayGuideEffect(Transform _parent, Vector3 _position, string _sfxName)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;

        EffectCtrl ctrl = CreateEffectObject(_sfxName);
        // z is 100 when there is no parent. Otherwise it is the parent's world z, so the effect
        // sits in the parent's depth plane.
        float zOffset = 100;
        if(_parent!=null)
        {
            ctrl.transform.SetParent(_parent);
            ctrl.transform.localPosition = Vector3.zero;

            zOffset = _parent.position.z;
        }

        // The world position set here replaces the zero local position set just above while
        // parenting.
        ctrl.transform.position = new Vector3(_position.x,_position.y,zOffset);
        ctrl.transform.rotation = Quaternion.identity;
        ctrl.transform.localScale = Vector3.one;


        Layer.SetMaskLayer(ctrl.gameObject, Layer.GameGuideLayer, true);
        // Only particle renderers get the guide sorting layer. Other renderers on the effect keep
        // their own.
        for (int i = 0; i < ctrl.particleSystemList.Count; i++)
        {
            int sortingOrder = 25000;
            ParticleSystem ps = ctrl.particleSystemList[i];
            if(ps.renderer!=null)
            {
                ps.renderer.sortingLayerName = Layer.GameGuideLayerName;
                ps.renderer.sortingOrder = sortingOrder;
            }
        }

        ctrl.gameObject.SetActive(true);
        return ctrl;
    }


    /// <summary>
    /// Converts the target's world position plus offset to a UGUI point, moves it onto the normal
    /// canvas's z plane, and turns the effect toward the UI camera. The effect is not parented to
    /// anything.
    /// </summary>
    public EffectCtrl PlayWorldToUIEffect(GameObject _obj, string _sfxName, float _scale,Vector3 _offset)
    {
        if (string.IsNullOrEmpty(_sfxName))
            return null;

        EffectCtrl ctrl = CreateEffectObject(_sfxName);


        Vector3 trans = UI3DWidgetManager.WorldToUgui(_obj.transform.position + _offset, null);
        ctrl.transform.position = trans;
        ctrl.transform.position = Unity.SetZ(ctrl.transform.position, UIRootThreeD.Instance.normalCanvas.transform.position.z);
        ctrl.transform.LookAt(UIRootThreeD.Instance.mCamera.transform);

        ScaleEffect(ctrl, _scale, _scale);

        sfxList[_obj.GetInstanceID() + _sfxName] = ctrl;


        ctrl.gameObject.SetActive(true);

        return ctrl;
    }

    /// <summary>
    /// Sets the transform to (_scale, _sacley, _scale) and rescales particles from stored base
    /// values. The particle size, speed and gravity lists must be parallel to particleSystemList
    /// and at least as long.
    /// </summary>
    public void ScaleEffect(EffectCtrl _effectCtrl, float _scale, float _sacley = 1)
    {
        if (_effectCtrl == null)
		{
			return;
		}
		
        _effectCtrl.transform.localScale = new Vector3(_scale, _sacley, _scale);
		
        for (int i = 0, count = _effectCtrl.particleSystemList.Count; i < count; i++)
		{
            ParticleSystem particle = _effectCtrl.particleSystemList[i];
			
			if (particle == null)
				continue;
			
			// Reading the stored base values rather than the current ones means repeated calls
			// don't compound. A base size of 0.4 with _scale 2 gives 0.8 on every call.
			float oriScale = _effectCtrl.particleSystemScaleList[i];
			float oriSpeed = _effectCtrl.particleSystemSpeedList[i];
            float particleGravityModifier = _effectCtrl.particleGravityModifierList[i];

			particle.startSize = oriScale * _scale;
			particle.startSpeed = oriSpeed * _scale;
            particle.gravityModifier = particleGravityModifier * _scale;
		}
	}

    /// <summary>
    /// Same particle rescaling as ScaleEffect, but the transform scale is left alone. PlayUIEffect
    /// uses it to set the transform separately.
    /// </summary>
    public void ScaleEffectOnlyParticleSystem(EffectCtrl _effectCtrl, float _scale)
    {
        if (_effectCtrl != null)
        {
            for (int i = 0, count = _effectCtrl.particleSystemList.Count; i < count; i++)
            {
                ParticleSystem particle = _effectCtrl.particleSystemList[i];

                if (particle == null)
                    continue;

                float oriScale = _effectCtrl.particleSystemScaleList[i];
                float oriSpeed = _effectCtrl.particleSystemSpeedList[i];
                float particleGravityModifier = _effectCtrl.particleGravityModifierList[i];

                particle.startSize = oriScale * _scale;
                particle.startSpeed = oriSpeed * _scale;
                particle.gravityModifier = particleGravityModifier * _scale;
            }
        }
    }

    /// <summary>
    /// Per-axis version used by the Vector3 Play overload. Particle values take only the x
    /// component.
    /// </summary>
    void ScaleEffect(EffectCtrl _effectCtrl, Vector3 _scale)
    {
        if (_effectCtrl != null)
        {
            // y is forced to 1 whatever _scale.y holds.
            _effectCtrl.transform.localScale = new Vector3(_scale.x, 1, _scale.z);

            for (int i = 0, count = _effectCtrl.particleSystemList.Count; i < count; i++)
            {
                ParticleSystem particle = _effectCtrl.particleSystemList[i];

                if (particle == null)
                    continue;

                float oriScale = _effectCtrl.particleSystemScaleList[i];
                float oriSpeed = _effectCtrl.particleSystemSpeedList[i];

                particle.startSize = oriScale * _scale.x;
                particle.startSpeed = oriSpeed * _scale.x;
                // The gravity modifier is the stored value multiplied by _scale.x.
                float particleGravityModifier = _effectCtrl.particleGravityModifierList[i];
                particle.gravityModifier = particleGravityModifier * _scale.x;
            }
        }
    }

    /// <summary>
    /// Plays at a world point with no rotation.
    /// </summary>
    public EffectCtrl PlayInPos(Vector3 _pos, string _sfxName, float _scale = 1)
	{
        return PlayInPos(_pos, Quaternion.identity, _sfxName, _scale);
	}
		
	public EffectCtrl PlayInPos(Vector3 _pos, Quaternion _qua, string _sfxName, float _scale = 1)
	{
		// Only the empty string is caught here.
		if (string.Empty == _sfxName)
			return null;
			
		EffectCtrl ctrl = CreateEffectObject(_sfxName);
		
		ctrl.transform.position = _pos;
        ctrl.transform.rotation = _qua;

        ScaleEffect(ctrl, _scale, _scale);

        // The key is the bare effect name, so two of these calls with the same name share one
        // entry. Stop(GameObject) reaches these entries only if the name starts with the target's id.
        sfxList[_sfxName] = ctrl;
		
		ctrl.gameObject.SetActive(true); 
		return ctrl;
	}
	
	/// <summary>
	/// Places the effect with no scaling, so it keeps the loaded asset's transform and particle
	/// values. It shares the bare-name key with the other PlayInPos overload.
	/// </summary>
	public EffectCtrl PlayInPos(Vector3 _pos, Quaternion _qua, string _sfxName, bool _isPlayHitAudio)
	{
		if (string.Empty == _sfxName)
			return null;
			
		EffectCtrl ctrl = CreateEffectObject(_sfxName);
		
		ctrl.transform.position = _pos;
        ctrl.transform.rotation = _qua;
		
        sfxList[_sfxName] = ctrl;
		
		ctrl.gameObject.SetActive(true);
		return ctrl;
	}
	
    /// <summary>
    /// True only for an exact key, so callers must build it the same way as the Play method that
    /// stored the effect.
    /// </summary>
    public bool IsShow(string buffKey)
	{
		if (sfxList.ContainsKey(buffKey))
		{
            return true;
		}
		else
		{
			return false;
		}
	}
	
    /// <summary>
    /// Shows or hides a stored effect, reparents it to followGo and replaces its local x position
    /// with offsetValue. The Dictionary indexer throws KeyNotFoundException if buffKey isn't
    /// stored, and a stored null causes a NullReferenceException.
    /// </summary>
    public void ShowEffect(string buffKey, bool isShow, GameObject followGo,float offsetValue)
	{
        sfxList[buffKey].gameObject.SetActive(isShow);
        sfxList[buffKey].transform.parent = followGo.transform;

        sfxList[buffKey].transform.localPosition=Unity.SetX(sfxList[buffKey].transform.localPosition, offsetValue);
	}

    /// <summary>
    /// Stops the one effect stored under _obj's id plus _gfxName, then drops that entry.
    /// </summary>
    public void Stop(GameObject _obj, string _gfxName)
    {
        if (!sfxList.ContainsKey(_obj.GetInstanceID() + _gfxName))
            return;

        EffectCtrl _effectCtrl = sfxList[_obj.GetInstanceID() + _gfxName];

        // A null entry stays in the dictionary, because this return comes before the Remove.
        if (_effectCtrl == null)
        {
            return;
        }

        StopSfx(_effectCtrl);

        sfxList.Remove(_obj.GetInstanceID() + _gfxName);
    }

	/// <summary>
	/// Checks that _key starts with _id and that the next character, if any, is not a digit. With
	/// id "12", "12Hit" matches and "123Hit" does not. An effect name that starts with a digit is
	/// never matched: "12" plus "3Fire" is "123Fire".
	/// </summary>
	private static bool KeyBelongsTo(string _key, string _id)
	{
		if (!_key.StartsWith(_id, System.StringComparison.Ordinal))
			return false;
		return _key.Length == _id.Length || !char.IsDigit(_key[_id.Length]);
	}

	/// <summary>
	/// Picks keys that start with the instance id and don't go on with another digit, so an id
	/// that sits inside a longer one, for example "12" inside "123Hit", isn't matched.
	/// Keys are collected first and removed after the loop, because changing the dictionary during
	/// foreach would throw.
	/// </summary>
	public void Stop(GameObject _obj)
	{
        
        string str = _obj.GetInstanceID().ToString();
        List<string> list = new List<string>();

        foreach (KeyValuePair<string, EffectCtrl> item in sfxList){

            if (KeyBelongsTo(item.Key, str))
            {
                list.Add(item.Key);
                if (item.Value != null)
                {
                    StopSfx(item.Value);
                }
            }
        
        }

        for (int i = 0; i < list.Count; i++)
        {
            sfxList.Remove(list[i]);
        }
	}

	/// <summary>
	/// Unlike the Play methods, this uses no placeholder: if loading fails, nothing is created or
	/// stored. The loaded object is not renamed either.
	/// </summary>
	public void PlayDoorEffect(GameObject go,string effectName)
	{
		EffectCtrl ctrl = Singleton<LocalAssetMgr>.Instance.LoadEffectCtrl(effectName);
		
		if(ctrl!=null)
		{
			// Sits at the door's origin with unit local scale and takes the door's world rotation.
			ctrl.transform.parent = go.transform;
            ctrl.transform.localPosition = Vector3.zero;
            ctrl.transform.localScale = Vector3.one;
            ctrl.transform.rotation = go.transform.rotation;
           
            ctrl.gameObject.SetActive(true);
            
			sfxList[go.GetInstanceID()+effectName]=ctrl;		
		}
	}

    /// <summary>
    /// Same key selection as Stop(GameObject), but each non-null effect is also handed to
    /// LocalAssetMgr.UnloadEffect after being recycled.
    /// </summary>
    public void StopAndUnload(GameObject _obj)
    {
        string str = _obj.GetInstanceID().ToString();
        List<string> list = new List<string>();

        foreach (KeyValuePair<string, EffectCtrl> item in sfxList)
        {

            if (KeyBelongsTo(item.Key, str))
            {
                list.Add(item.Key);
                if (item.Value != null)
                {
                    StopSfx(item.Value);
                    Singleton<LocalAssetMgr>.Instance.UnloadEffect(item.Value.gameObject);
                }
            }

        }

        for (int i = 0; i < list.Count; i++)
        {
            sfxList.Remove(list[i]);
        }
    }
	
	/// <summary>
	/// Returns the effect to LocalAssetMgr for reuse, then removes any entry stored under the
	/// effect object's own id plus its name. Stop and StopAndUnload remove their own target-based
	/// keys afterwards.
	/// </summary>
	public void StopSfx(EffectCtrl effectCtrl)
	{
		if (effectCtrl == null)
			return;
        Singleton<LocalAssetMgr>.Instance.RecyleEffectCtrl(effectCtrl);
		sfxList.Remove(effectCtrl.gameObject.GetInstanceID()+ effectCtrl.gameObject.name);
	
	}
	
	/// <summary>
	/// pause true freezes every listed particle system, Animator and Animation. pause false sets
	/// them back to speed 1, not to a speed set earlier by ChangeSpeed.
	/// </summary>
	public void Pause(EffectCtrl _effectCtrl, bool pause = true)
	{
		if (_effectCtrl == null)
			return;
		
		if (pause)
		{
            for (int i = 0; i < _effectCtrl.particleSystemList.Count; i++)
            {
                ParticleSystem particle = _effectCtrl.particleSystemList[i];

                if (particle != null)
                    particle.Pause(false);
            }

            for (int i = 0; i < _effectCtrl.effectAnimator.Count; i++)
            {
                Animator effectAnita = _effectCtrl.effectAnimator[i];
                effectAnita.speed = 0;
            }

            for (int i = 0; i < _effectCtrl.effectAnimation.Count; i++)
            {
                Animation effectAnima = _effectCtrl.effectAnimation[i];
                effectAnima.GetPlayingAnimation().speed = 0;
            }
		}
		else
		{
            for (int i = 0; i < _effectCtrl.particleSystemList.Count; i++)
			{
                ParticleSystem particle = _effectCtrl.particleSystemList[i];
			
				if (particle != null)
					particle.Play(false);
			}

            for (int i = 0; i < _effectCtrl.effectAnimator.Count; i++)
			{
                Animator effectAnita = _effectCtrl.effectAnimator[i];
				effectAnita.speed = 1;
			}

            for (int i = 0; i < _effectCtrl.effectAnimation.Count; i++)
            {
                Animation effectAnima = _effectCtrl.effectAnimation[i];
                effectAnima.GetPlayingAnimation().speed = 1;
            }
		}
	}

	/// <summary>
	/// Applies one speed factor to particle playback, Animators and the playing Animation clip.
	/// Calling Pause(effect, false) afterwards sets the speed back to 1.
	/// </summary>
	public void ChangeSpeed(EffectCtrl _effectCtrl, float _speed)
	{
		if (_effectCtrl == null)
			return;

        for (int i = 0; i < _effectCtrl.particleSystemList.Count; i++)
		{
            ParticleSystem particle = _effectCtrl.particleSystemList[i];
		
			if (particle != null)
				particle.playbackSpeed = _speed;
		}

        for (int i = 0; i < _effectCtrl.effectAnimator.Count; i++)
		{
            Animator effectAnita = _effectCtrl.effectAnimator[i];
			effectAnita.speed = _speed;
		}

        for (int i = 0; i < _effectCtrl.effectAnimation.Count; i++)
        {
            Animation effectAnima = _effectCtrl.effectAnimation[i];
            effectAnima.GetPlayingAnimation().speed = _speed;
        }
	}
	
	/// <summary>
	/// Only forgets the references. The effects are neither stopped nor recycled, so any that are
	/// still live must be handled by their holders.
	/// </summary>
	public void Clear()
	{
		sfxList.Clear();		
	}
}
