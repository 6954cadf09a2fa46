/*
 * Runs the action of every registered KeyInput each frame in LateUpdate, with axis input taking
 * precedence over touch input; the KeyInput list and a deduplicated ActorInfo list are filled
 * through the public methods and emptied by Clear.
 */
using System.Collections.Generic;
using UnityEngine;


//刷新输入
public class RefreshInput:MonoBehaviour
{
    private List<KeyInput> l_keyInputs = new List<KeyInput>();
    private List<ActorInfo> l_actorInfos = new List<ActorInfo>();
    //---------------------------------------ActorInfo
    public void Clear()
    {
        l_keyInputs.Clear();
        l_actorInfos.Clear();
    }
    //----------------------------添加
    public void AddKeyInputAction(KeyInput _keyInput)
    {
        l_keyInputs.Add(_keyInput);
    }
    public void RemoveKeyInputAction(KeyInput _keyInput)
    {
        if (l_keyInputs.Contains(_keyInput))
        {
            l_keyInputs.Remove(_keyInput);
        }
    }
    /// <summary>
    /// Adds the actor info only if it is not already listed.
    /// </summary>
    public void JudgeAddRefreshInput(ActorInfo _info)
    {
        if (!l_actorInfos.Contains(_info))
        {
            l_actorInfos.Add(_info);
        }
    }
    //------------------
    void LateUpdate()
    {
        // Null entries are skipped; an input that has axis input does not also run its touch
        // action in the same frame.
        for (int i = 0; i < l_keyInputs.Count; i++)
        {
            KeyInput _keyInput = l_keyInputs[i];
            if (_keyInput == null)
            {
                continue;
            }
            if (_keyInput.HasAxis())
            {
                _keyInput.DoAxisAction();
            }
            else if (_keyInput.HasTouchInput())
            {
                _keyInput.DoTouchAction();
            }
        }
    }
}
