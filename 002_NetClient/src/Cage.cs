/*
 * Holds an NPC inside a cage until the main hero comes near, then frees it and removes the cage.
 * Init locks the NPC's AI, protects it and closes the cage. While waiting, Update keeps that lock,
 * shows a help line at 10 units and opens the cage at 3 units. After opening, two countdowns give
 * the AI back and then destroy the cage. DoSave is a separate route that opens the cage and walks
 * the NPC to a fixed point.
 */
using System.Collections;
using UnityEngine;

public class Cage : MonoBehaviour
{
    private int id;
    private ActorInfo actorInfo;
    private Animator animator;

    /// <summary>
    /// Counts down in seconds only after the cage opens; at 1 second the NPC gets its AI back. Both
    /// countdowns start from their field values, and Init does not reset them.
    /// </summary>
    private float endTime = 1;
    /// <summary>
    /// Seconds after opening before the cage object is destroyed.
    /// </summary>
    private float cageDestroyTime = 4.0f;
    private bool isTrigger;
    private float distance;
    private bool isHelp;
    private Actor mainHero;

    private Vector3 pos;

    private void Awake()
    {
        animator = transform.GetComponent<Animator>();
    }

    public void Init(ActorInfo _actorInfo)
    {
        actorInfo = _actorInfo;
        collider.enabled = true;
        if (actorInfo.Actor.AI.enabled)
        {
            actorInfo.Actor.EnableAIControl(false);
        }
        animator.SetTrigger("Closed");
        actorInfo.Actor.IsProtecting = true;

        isTrigger = false;
        isHelp = false;
        gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

        // A point 3 units in front of the NPC in its own local space, where it walks once freed.
        pos = actorInfo.Actor.transform.TransformPoint(0, 0, 3);
    }

    void Update()
    {
        if (actorInfo == null) return;

        if (isTrigger)
        {
            endTime -= Time.deltaTime;
            cageDestroyTime -= Time.deltaTime;
            if (endTime < 0 && !actorInfo.Actor.AI.enabled)
            {
                actorInfo.Actor.EnableAIControl(true);
                actorInfo.Actor.IsProtecting = false;
            }
            if (cageDestroyTime < 0)
            {
                DoDestroy();
            }
            return;
        }
        // While waiting, AI is switched off again and protection on again each frame, even if
        // something else changed them.
        if (actorInfo.Actor.AI.enabled)
        {
            actorInfo.Actor.EnableAIControl(false);
        }
        if (!actorInfo.Actor.IsProtecting)
        {
            actorInfo.Actor.IsProtecting = true;
        }

        mainHero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (mainHero != null)
        {
            // Measures distance on the horizontal plane only, ignoring height.
            distance = Vector2.Distance(new Vector2(actorInfo.Position.x, actorInfo.Position.z), new Vector2(mainHero.Position.x, mainHero.Position.z));
            // The isHelp flag makes the first help line appear only once per Init.
            if (distance <= 10 && !isHelp)
            {
                isHelp = true;
                HeadUpDialogueMgr.RequireActorHeadUpDialogue(actorInfo.Actor, GameMessage.GetLang("HelpTips_1"));
            }
            // Inside 3 units isTrigger is set, so from the next frame only the countdown branch
            // runs and these steps happen once.
            if (distance <= 3)
            {
                isTrigger = true;
                actorInfo.PushAct(ActionCmd.TrackingPosition(pos));
                HeadUpDialogueMgr.RequireActorHeadUpDialogue(actorInfo.Actor, GameMessage.GetLang("HelpTips_2"));
                animator.SetTrigger("Open");
                FMODUnity.RuntimeManager.PlayOneShot("event:/ambience/metaldoor", transform.position);
                MsgSender.SendMsg(SendType.SaveNpc);
            }
        }
    }

    void DoDestroy()
    {
        UnityEngineExtends.Destroy(gameObject);
    }

    public void DoSave()
    {
        if (actorInfo == null)
        {
            return;
        }
        animator.SetTrigger("Open");
        StartCoroutine("Co_DoSave");
    }

    private IEnumerator Co_DoSave()
    {
        yield return new WaitForSeconds(0.5f);
        // Unlike the proximity route, this does not set isTrigger, so the countdowns do not run.
        // The move is marked waitForFinish.
        ActionCmd trackingPos = ActionCmd.TrackingPositionStand(new Vector3(-23.74f, 4.16f, -55.6f), 0);
        trackingPos.waitForFinish = true;
        actorInfo.PushAct(trackingPos);
        HeadUpDialogueMgr.RequireActorHeadUpDialogue(actorInfo.Actor, GameMessage.GetLang("HelpTips_2"));
    }
}
