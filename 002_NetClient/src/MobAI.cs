/*
 * Builds the behaviour tree that drives a mob, with one tree for bosses and another for every
 * other mob. Each branch node holds a condition and two actions, and the action set with false as
 * the second argument goes into the node's other slot, which the chains below use as the next
 * thing to try. A boss fights a target within 32 units, and otherwise searches for one or heads
 * back to Vector3.zero. Other mobs run their tree only while the controller's boss check passes;
 * they use two skills or chase, and search again when no target is near.
 */
using UnityEngine;

public class MobAI : ControledActorAI {
    public override void InitAICtrl () {
        AiCtrl = new AIAction_Controller ();

        //ai逻辑
        if (ActorData.ActorType == EActorType.Boss) {
            AiCtrl.SetCondition (new AICondition_Alive ());

            AIAction_BranchNode branchCheckEnemy = AIAction_BranchNode.Create ("branchCheckEnemy");
            // All combat sits under this node; when the target distance check fails, its other
            // slot runs the search sequence built below.
            branchCheckEnemy.SetCondition (new AICondition_TargetDistance (32.0f, CatMathUtil.EValueCompareType.LessOrEquals));

            AIAction_BranchNode branchTrySkill1 = AIAction_BranchNode.Create ("branchTrySkill1");

            // Skill 1 needs HP below 70 percent, skill 2 below 80 and skill 3 below 90, and they
            // are tried in that order. At 75 percent HP skill 1 fails its HP test, so skill 2 is
            // the first candidate if its skill check passes.
            branchTrySkill1.SetCondition (AICondition_SetNode.Create ("cndsetTrySkill1",
                                                                      EAIConditionType.AND,
                                                                      new AICondition_SelfPercentHP (0.7f, CatMathUtil.EValueCompareType.Less),
                                                                      new AICondition_CheckUseSkill (1, 0.0f, true, true, false)));
            branchTrySkill1.SetAction (new AIAction_UseSkill (1, false));

            AIAction_BranchNode branchTrySkill2 = AIAction_BranchNode.Create ("branchTrySkill2");

            branchTrySkill2.SetCondition (AICondition_SetNode.Create ("cndsetTrySkill2",
                                                                      EAIConditionType.AND,
                                                                      new AICondition_SelfPercentHP (0.8f, CatMathUtil.EValueCompareType.Less),
                                                                      new AICondition_CheckUseSkill (2, 0.0f, true, true, false)));
            branchTrySkill2.SetAction (new AIAction_UseSkill (2, false));

            AIAction_BranchNode branchTrySkill3 = AIAction_BranchNode.Create ("branchTrySkill3");
            branchTrySkill3.SetCondition (AICondition_SetNode.Create ("cndsetTrySkill3",
                                                                      EAIConditionType.AND,
                                                                      new AICondition_SelfPercentHP (0.9f, CatMathUtil.EValueCompareType.Less),
                                                                      new AICondition_CheckUseSkill (3, 0.0f, true, true, false)));
            branchTrySkill3.SetAction (new AIAction_UseSkill (3, false));

            AIAction_BranchNode branchComboAttack = AIAction_BranchNode.Create ("branchComboAttack");
            branchComboAttack.SetCondition (new AICondition_TargetDistance (3.5f, CatMathUtil.EValueCompareType.LessOrEquals));
            branchComboAttack.SetAction (new AIAction_ComboAttack ());

            // Linking each node's other slot to the next node builds the chain skill 1, skill 2,
            // skill 3, combo attack within 3.5 units, then moving toward the target.
            branchTrySkill1.SetAction(branchTrySkill2, false);
            branchTrySkill2.SetAction (branchTrySkill3, false);
            branchTrySkill3.SetAction (branchComboAttack, false);
            branchComboAttack.SetAction (new AIAction_MoveToTarget (), false);
                
            //回到原位
            AIAction_BranchNode branchMoveToPosition = AIAction_BranchNode.Create ("branchMoveToPosition");
            // Within the check's range of Vector3.zero the boss idles; anywhere else it walks back
            // toward Vector3.zero.
            branchMoveToPosition.SetCondition (new AICondition_CheckPosition (Vector3.zero, 1));
            branchMoveToPosition.SetAction (new AIAction_Idle ());
            branchMoveToPosition.SetAction (new AIAction_MoveToPosition (Vector3.zero), false);

            // The search is added before the return-home branch, and this sequence uses
            // BREAK_IF_TRUE where the ordinary mobs' sequence keeps the default type.
            AIAction_SequenceNode seqSearchEnemy = AIAction_SequenceNode.Create ("seqSearchEnemy", EAIActionSequenceType.BREAK_IF_TRUE);
            seqSearchEnemy.AddAction (new AIAction_SearchOneEnemyByDistance (32.0f));
            seqSearchEnemy.AddAction (branchMoveToPosition);

            branchCheckEnemy.SetAction (branchTrySkill1);
            branchCheckEnemy.SetAction (seqSearchEnemy, false);

            AiCtrl.SetAction (branchCheckEnemy);
        }
        else {
            // Ordinary mobs are gated on the boss rather than on themselves; their own life check
            // is branchAlive below, which is given no action for the failing case.
            AiCtrl.SetCondition (new AICondition_BossAlive ());
            
            //主节点
            AIAction_BranchNode branchAlive         = AIAction_BranchNode.Create ("branchAlive");
            AIAction_BranchNode branchSummon        = AIAction_BranchNode.Create ("branchSummon");


            branchAlive.SetCondition (new AICondition_Alive ());

            branchSummon.SetCondition (new AICondition_TimesLimit (1));

            AIAction_BranchNode branchCheckEnemy    = AIAction_BranchNode.Create ("branchCheckEnemy");
            
            branchCheckEnemy.SetCondition (new AICondition_TargetDistance(32.0f, CatMathUtil.EValueCompareType.LessOrEquals));
            
            AIAction_BranchNode branchTrySkill1     = AIAction_BranchNode.Create ("branchTrySkill1");
            AIAction_BranchNode branchTrySkill2     = AIAction_BranchNode.Create ("branchTrySkill2");

            // These use the same skill-check arguments as the boss but have no HP requirement, and
            // skill 1 is checked before skill 2.
            branchTrySkill1.SetCondition (new AICondition_CheckUseSkill (1, 0.0f, true, true, false));
            branchTrySkill2.SetCondition (new AICondition_CheckUseSkill (2, 0.0f, true, true, false));

            // Unlike the boss version, this sequence keeps the default type and follows the search
            // with a chase instead of a return to a fixed point.
            AIAction_SequenceNode   seqSearchEnemy  = AIAction_SequenceNode.Create ("seqSearchEnemy");

            seqSearchEnemy.AddAction (new AIAction_SearchOneEnemyByDistance (32.0f));
            seqSearchEnemy.AddAction (new AIAction_MoveToTarget());

            //行为树搭载
            branchTrySkill1.SetAction (new AIAction_UseSkill (1, false));
            branchTrySkill1.SetAction (branchTrySkill2, false);
            branchTrySkill2.SetAction (new AIAction_UseSkill (2, false));
            // When neither skill passes, the mob keeps moving toward its target.
            branchTrySkill2.SetAction (new AIAction_MoveToTarget(), false);

            branchCheckEnemy.SetAction (branchTrySkill1);
            branchCheckEnemy.SetAction (seqSearchEnemy, false);

            branchAlive.SetAction (branchCheckEnemy);
            AiCtrl.SetAction (branchAlive);
        }
    }

}
