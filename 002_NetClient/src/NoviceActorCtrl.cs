/*
 * Handles clicks on an actor in the novice stage. If the current dungeon stage is a NoviceStage
 * whose camera is not moving, the click selects the actor id set by Init on that stage and sends a
 * select-hero message; otherwise it is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NoviceActorCtrl : MonoBehaviour, IPointerClickHandler
{
    private int actorId;

    public void Init(int _actorId)
    {
        actorId = _actorId;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        NoviceStage noviceStage = DungeonMgr.Instance.GetCurrentDungeonStage() as NoviceStage;
        if (noviceStage != null && !(noviceStage.GetNoviceStageCameraMgr().GetIsMoving()))
        {
            noviceStage.SetSelectHeroId(actorId);
            MsgSender.SendMsg(SendType.NoviceStageSelectHero, new object[] { actorId });
        }
    }
}
