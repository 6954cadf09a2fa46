/*
 * Drives one battle-display actor: Exhibition loads its exhibition animator controller and shows
 * its model child, SwitchMat swaps body and weapon materials to GUI variants, and SetAnimClip
 * swaps and restarts the shown clip. The skill-start, skill-event and skill-complete handlers
 * either spawn a configured effect or raise OnActorSkillEvent and OnActorSkillComplete, which
 * RobBattleWin subscribes to. After RobBattleWin sets isOver, OnAnimatorMove raises AnimationEnd
 * once when the base-layer state has played through.
 */
using UnityEngine;
using System;

public class RobBattleActor : MonoBehaviour {

    public System.Action AnimationEnd;
    public Action<RobBattleActor> OnActorSkillEvent;
    public Action<RobBattleActor> OnActorSkillComplete;

    private Transform ParentEffect;
    private Animator animator;
    private int actorId;
    /// <summary>
    /// One-shot flag: OnAnimatorMove fires AnimationEnd only while it is true and clears it at the
    /// same moment.
    /// </summary>
    public bool isOver = false;

    private int prevNameHash;
    public ActionCallBack<int, AnimatorStateInfo, AnimatorStateInfo> OnAnimationStateChange = new ActionCallBack<int, AnimatorStateInfo, AnimatorStateInfo>();

    private string winClip = "Victory_1";
    /// <summary>
    /// Clip currently swapped into the controller; SetAnimClip compares against it to skip
    /// reloading when the same clip is requested again.
    /// </summary>
    private string oldName = "NoneShow";

    public Animator GetAnimator
    {
        get { return animator; }
    }


    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void Exhibition(int actorId)
    {
        this.actorId = actorId;

        // For example, actorId 12 loads controller "Exhibition_12_Animator_Controller"; the id is
        // also kept for later SetAnimClip swaps.
        string animatorName = "Exhibition_" + actorId + "_Animator_Controller";
        animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.Load_ExhibitionAnimatorController(animatorName);
        ShowModel(true);
    }

    private void ShowModel(bool _show)
    {
        // Instantiated objects carry a "(Clone)" suffix, so "Knight(Clone)" becomes "Knight", the
        // name of the model child looked up below; names without the suffix are used unchanged.
        string actorGoName = gameObject.name.IndexOf("(Clone)") != -1 ? gameObject.name.Substring(0, gameObject.name.IndexOf("(Clone)")) : gameObject.name;

        Transform model = transform.Find(actorGoName);

        if (model != null && model.gameObject.activeSelf != _show)
            model.gameObject.SetActive(_show);
    }

    public void SwitchMat(int actorId, bool _needInstantiate = false, RefActor _refData = null)
    {
        ActorPresentInfo actorPresentInfo = GetComponent<ActorPresentInfo>();
        if (actorPresentInfo == null)
        {
            CatDebugger.LogError(string.Format("{0} 身上找不到 ActorPresentInfo 组件", gameObject.name));
            return;
        }

        Renderer bodyRender = null;
        Renderer weaponRender = null;

        if (!string.IsNullOrEmpty(actorPresentInfo.bodyRenderName))
        {
            Transform bodyTrans = transform.Find(actorPresentInfo.bodyRenderName);
            if (bodyTrans)
            {
                bodyRender = bodyTrans.GetComponent<Renderer>();
            }
        }

        if (!string.IsNullOrEmpty(actorPresentInfo.weaponRenderName))
        {
            Transform weaponTrans = transform.Find(actorPresentInfo.weaponRenderName);
            if (weaponTrans)
            {
                weaponRender = weaponTrans.GetComponent<Renderer>();
            }
        }

        Material goodmat = null;
        string name;
        string fomatstr = "Race_{0}_{1}";
        if (bodyRender != null)
        {
            if (bodyRender.material)
            {
                Singleton<MaterialFactory>.Instance.Release(bodyRender.material);
            }

            name = string.Format(fomatstr, actorId, "GUI");
            string team1Mat = name;
            // With a colour entry, for example actorId 5 and colour 2, the name becomes
            // "Race_5_GUI_2"; if that material fails to load, the plain "Race_5_GUI" name kept in
            // team1Mat is tried instead.
            if (_refData != null && _refData.Id != 0)
            {
                RefActorColor cRef = RefActorColor.GetRefData(_refData.Id);
                if (cRef != null && cRef.actorId != 0 && cRef.color != 0)
                {
                    name = name + "_" + cRef.color;
                }
            }
            goodmat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(name);
            if (goodmat != null)
            {
                // _needInstantiate picks MaterialFactory.Get for the name over the asset just
                // loaded; if neither name loads, the renderer keeps its current material.
                bodyRender.material = _needInstantiate ? Singleton<MaterialFactory>.Instance.Get(name) : goodmat;
            }
            else
            {
                goodmat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(team1Mat);
                if (goodmat != null)
                {
                    bodyRender.material = _needInstantiate ? Singleton<MaterialFactory>.Instance.Get(team1Mat) : goodmat;
                }
            }
        }

        if (weaponRender != null)
        {
            // The weapon material is replaced only for non-player actor types, and _refData is
            // read here; for example, actorId 5 loads "Race_5_wep_GUI_2".
            if (_refData.ActorType != EActorType.Player)
            {
                if (weaponRender.material)
                {
                    Singleton<MaterialFactory>.Instance.Release(weaponRender.material);
                }

                name = "Race_" + actorId + "_wep_GUI_2";
                goodmat = Singleton<LocalAssetMgr>.Instance.Load_ActorMaterial(name);
                if (goodmat != null)
                {
                    weaponRender.material = _needInstantiate ? Singleton<MaterialFactory>.Instance.Get(name) : goodmat;
                }

            }
        }
    }

    public void SetAnimClip(string clipName)
    {
        if (oldName != clipName)
        {
            // ChangeAnimation receives both the previous and the new clip name and returns the
            // controller to use.
            animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(actorId, animator, oldName, clipName);
        }
        oldName = clipName;

        // Clearing "rob" and restarting the "Show" state at time 0 on layer 0 replays from the
        // beginning even when the clip did not change.
        GetAnimator.SetBool("rob", false);
        GetAnimator.Play("Show", 0, 0f);
    }

    public AnimatorStateInfo AnimatorStateInfo_BaseLayer
    {
        get { return animator.GetCurrentAnimatorStateInfo(0); }
    }

    protected virtual void OnAnimatorMove()
    {
        if (animator != null)
        {
            if (AnimatorStateInfo_BaseLayer.normalizedTime >= 1f)
            {
                if (isOver)
                {
                    isOver = false;
                    if (AnimationEnd != null)
                    {
                        AnimationEnd();
                    }
                }
            }
        }
    }
    void OnSkillStart(string _param)
    {
        DoSkillStart(_param);
    }

    private void DoSkillStart(string _param)
    {
        // _param is ';'-separated and its second field is a skill effect id, so "a;305" plays
        // effect 305; a missing, non-numeric or zero second field plays nothing.
        string[] _params = _param.Split(';');

        // 特效数据
        int seId = 0;
        if (_params.Length > 1 && int.TryParse(_params[1], out seId) && seId != 0)
        {
            ParentEffect = PlaySkillEffect(this.gameObject, seId);
        }
    }

    /// <summary>
    /// The event index is ignored; the actor passes itself so the subscriber can tell attacker from
    /// target.
    /// </summary>
    public void OnSkillEvent(float _eventIndex)
    {
        if (OnActorSkillEvent != null)
            OnActorSkillEvent(this);
    }

    void OnSkillComplete(float _param)
    {
        if (OnActorSkillComplete != null)
            OnActorSkillComplete(this);
    }

    void OnPlayEffect()
    {
    }
    void OnPlayWalkEffect()
    {
    }

    private Transform PlaySkillEffect(GameObject _go, int _skillEffectId)
    {

        RefSkillEffect config = RefSkillEffect.GetRefData(_skillEffectId);

        // The effect is scaled by the actor's x scale, which RobBattleWin sets uniformly from
        // ActorScale.
        float scale = transform.localScale.x;

        if (config != null)
        {
            if (!string.IsNullOrEmpty(config.EffectPostion))
            {
                // With EffectPostion set, the effect attaches to that named bone under _go instead
                // of to _go itself; a missing bone logs an error and yields no effect.
                Transform bone = CommonUtility.FindChildTransform(_go.transform, config.EffectPostion);
                _go = bone != null ? bone.gameObject : null;
            }

            if (_go == null)
            {
                CatDebugger.LogError("PlaySkillEffect, 找不到骨骼: " + config.EffectPostion);
                return null;
            }

            EffectCtrl effectCtrl = Singleton<SFXPlay>.Instance.Play(_go, config.EffectName, config.EffectOffset, scale, config.SetParent, false);

            if (effectCtrl != null)
            {
                effectCtrl.gameObject.SetActive(true);

                // DoSkillStart stores the returned transform in ParentEffect; null means there was
                // no config or no effect was played.
                return effectCtrl.transform;
            }
        }

        return null;
    }
}
