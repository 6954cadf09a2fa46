using UnityEngine;

/// <summary>
/// Stage rule "escape": the boss of the stage cannot be hurt (the stage marks it protecting when
/// it spawns), so the hero has to get away to the stage's destination. Reaching it passes the
/// stage; an OverTime above 0 fails it when it runs out.
/// </summary>
public class EscapeModeController : MonoBehaviour
{
    private bool __isInitialized = false;
    private bool isOver = false;
    private StageData StageData;
    private Vector3 __destination_pos;
    private float curTime = 0;
    private EffectCtrl effect_dest;

    public void Init(StageData _stageData)
    {
        StageData = _stageData;
        __destination_pos = _stageData.Destination;
        curTime = 0;
        isOver = false;
        __isInitialized = true;
        effect_dest = Singleton<SFXPlay>.Instance.PlayInPos(__destination_pos, "E_Destination_1");
    }

    void Update()
    {
        Actor mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (!__isInitialized || isOver || mainHero == null)
        {
            return;
        }

        curTime += Time.deltaTime;
        if (StageData.OverTime > 0 && curTime >= StageData.OverTime)
        {
            MsgSender.SendMsg(SendType.DungeonFail);
            Finish();
            return;
        }

        Vector2 heroPos = new Vector2(mainHero.Position.x, mainHero.Position.z);
        Vector2 destPos = new Vector2(__destination_pos.x, __destination_pos.z);
        if (Vector2.Distance(heroPos, destPos) <= mainHero.GetRadius() * 3)
        {
            MsgSender.SendMsg(SendType.DungeonPass);
            Finish();
        }
    }

    void Finish()
    {
        isOver = true;
        if (effect_dest != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(effect_dest);
            effect_dest = null;
        }
    }
}
