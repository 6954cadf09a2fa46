/*
 * Keeps at most one ActorDotPile per DotType for an actor and creates each pile the first time a
 * dot of that type arrives. Every dot is forwarded to its type's pile. Clear removes, disposes and
 * releases every pile, which also detaches their per-frame callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ActorDotManager
{
    private ActorInfo parent;
    /// <summary>
    /// Slot index is the DotType value minus one, so a type whose value is 1 maps to slot 0. Empty
    /// slots are null.
    /// </summary>
    private ActorDotPile[] dotPileArray;

    public ActorDotManager(ActorInfo _parent)
    {
        parent = _parent;

        int tmpDotTypeCount = Enum.GetNames(typeof(DotType)).Length;
        dotPileArray = new ActorDotPile[tmpDotTypeCount];
    }

    #region  Porperty
    public ActorDotPile[] DotPileArray
    {
        get { return dotPileArray; }
    }
    #endregion

    public void Add(int _dotId, ActorInfo _caster, int skillId)
    {
        if (parent == null || parent.IsDead())
        {
            return;
        }

        // Id 777 removes the first active pile whose type is not 5, and at most one. The pile's
        // timer callback is released through Dispose.
        if (_dotId == 777)
        {
            for (int i = 0; i < dotPileArray.Length; i++)
            {
                if (dotPileArray[i] != null && dotPileArray[i].DotList.Count > 0)
                {
                    if (dotPileArray[i].RefDotType.Type == (int)DotType.Slow)
                        continue;

                    dotPileArray[i].Remove();
                    dotPileArray[i].Dispose();
                    dotPileArray[i] = null;
                    break;
                }
            }

            return;
        }

        RefDotInfo refData = RefDotInfo.GetRefData(_dotId);

        // The pile keeps the skillId of the first dot of its type; later adds to the same pile do
        // not change it.
        if (dotPileArray[(int)refData.Type - 1] == null)
            dotPileArray[(int)refData.Type - 1] = new ActorDotPile(refData.Type, parent, skillId);

        dotPileArray[(int)refData.Type - 1].Add(_dotId, _caster);
    }

    /// <summary>
    /// Returns null when no dot of that type has been added yet, or after Clear.
    /// </summary>
    public ActorDotPile GetDotPile(DotType _type)
    {
        return dotPileArray[(int)_type - 1];
    }

    public void Clear()
    {
        for (int i = 0; i < dotPileArray.Length; i++)
        {
            if (dotPileArray[i] == null)
                continue;

            dotPileArray[i].Remove();
            dotPileArray[i].Dispose();
            dotPileArray[i] = null;
        }
    }
}
