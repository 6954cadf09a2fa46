/*
 * A list slot that keeps its owning scroll view as a CandidateEquipScrollRect once Awake has run.
 */
using UnityEngine;

public class CandidateEquipInfiniteItem : InfiniteItem
{
    protected CandidateEquipScrollRect candidateEquipScrollRect;

    protected override void Awake()
    {
        base.Awake();

        candidateEquipScrollRect = (CandidateEquipScrollRect)scrollRect;
    }
}
