/// <summary>
/// Tracks timed control effects on buildings, keyed by global skill type. Two lists are kept in
/// step so that a type and its control share an index. Callers can test HasType and then either
/// RefreshTime an existing control or AddControll a new one. Update runs each control's timer and
/// removes the expired ones, which recycles their visual effect.
/// </summary>
public class NewUGCBuildingUnderCtrlMgr
{
    private System.Collections.Generic.List<UGCGlobalSkillType> __type_list = new System.Collections.Generic.List<UGCGlobalSkillType>();
    private System.Collections.Generic.List<NewUGCBuildingUnderCtrl> __ctrl_list = new System.Collections.Generic.List<NewUGCBuildingUnderCtrl>();

    public NewUGCBuildingUnderCtrlMgr () {}

    public void Update ()
    {
        // The loop runs backward so that Remove inside it does not shift entries that are still
        // waiting to be visited.
        for (int i = __ctrl_list.Count - 1; i >= 0; i --)
        {
            __ctrl_list[i].Update();

            if (__ctrl_list[i].isOver)
                Remove(__ctrl_list[i]);
        }
    }

    public bool HasType (UGCGlobalSkillType _type)
    {
        return __type_list.Contains(_type);
    }

    public void RefreshTime (UGCGlobalSkillType _type, float _duration)
    {
        // The index found in the type list is used directly on the control list, which depends on
        // the two lists staying aligned.
        int _index = __type_list.IndexOf(_type);
        if (_index != -1)
            __ctrl_list[_index].Reset(_duration);
    }

    public void AddControll (ActorInfo _parent, UGCGlobalSkillType _type, string _effect_name, float _time)
    {
        // Adding to both lists in the same order keeps the shared index valid.
        __type_list.Add(_type);
        NewUGCBuildingUnderCtrl _new_ctrl = new NewUGCBuildingUnderCtrl(_parent, _type, _effect_name, _time);
        __ctrl_list.Add(_new_ctrl);
    }

    private void Remove (NewUGCBuildingUnderCtrl _ctrl)
    {
        _ctrl.OnRemove();
        // List.Remove takes out the first matching entry in each list.
        __type_list.Remove(_ctrl.type);
        __ctrl_list.Remove(_ctrl);
    }

    /// <summary>
    /// Holds one timed control and its optional visual effect.
    /// </summary>
    class NewUGCBuildingUnderCtrl
    {
        private UnityEngine.GameObject __effect;

        private float __start_time;
        private float __duration;

        public UGCGlobalSkillType type;
        public bool isOver;

        public NewUGCBuildingUnderCtrl (ActorInfo _parent, UGCGlobalSkillType _type, string _effect_name, float _time)
        {
            type = _type;
            // With no effect name, __effect stays null and OnRemove has nothing to recycle.
            if (!string.IsNullOrEmpty(_effect_name))
                __effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(_parent.Actor.gameObject, _effect_name,
                    UnityEngine.Vector3.zero, _parent.Refdata.BuffScale, true, false);
            __duration = _time;
            __start_time = UnityEngine.Time.time;
            isOver = false;
        }

        /// <summary>
        /// Restarts the timer so the remaining time becomes the new duration. Example: Reset(4) at
        /// time 3 makes the control end at time 7.
        /// </summary>
        public void Reset (float _duration)
        {
            __start_time = UnityEngine.Time.time;
            __duration = _duration;
        }

        public void Update ()
        {
            // The comparison is strict: if it starts at 3 with a duration of 4, it is still active
            // at exactly 7 and is over once time passes 7.
            if (UnityEngine.Time.time - __start_time > __duration)
                isOver = true;
        }

        public void OnRemove ()
        {
            if (__effect != null) {
                Singleton<LocalAssetMgr>.Instance.RecycleEffect(__effect);
                // Clearing the reference makes a second OnRemove do nothing.
                __effect = null;
            }
        }
    }
}
