/*
 * Binds a button to one monster in the attack deploy list. Init shows the monster, or an empty
 * slot, through a UGCMonsterInfo on the same object and rebinds the click. A click removes a
 * non-empty monster from battle if biz allows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGCMonsterAttack : MonoBehaviour
{
    private UnityEngine.UI.Button button;
    private UGCMonsterInfo monsterInfoController;
    private bool isAlreadyBindController = false;
    private UGCMonster monster;
    private UGCAttackDeployBiz biz;

    public void Init(UGCMonster _monster, UGCAttackDeployBiz _biz)
    {
        monster = _monster;
        this.biz = _biz;
        // Components are fetched once, on the first Init.
        if (!isAlreadyBindController) {
            BindController();
        }
        if (monster.id == 0) {
            monsterInfoController.DisplayEmpty();
        }
        else {
            monsterInfoController.DisplayMonsterInfo(monster);
        }
        // Clearing first avoids stacking listeners across repeated Init calls.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(Button_OnClick);
    }

    private void Button_OnClick()
    {
        // Clicks on a slot equal to UGCMonster.Zero do nothing; otherwise biz must approve the
        // removal.
        if (!UGCMonster.Equals(monster, UGCMonster.Zero)) {
            var errorId = 0;
            if (this.biz.CheckRemoveFromBattle(monster, out errorId)) {
                this.biz.RemoveFromBattle(monster);
            }
        }
    }

    private void BindController()
    {
        this.monsterInfoController = this.GetComponent<UGCMonsterInfo>();
        this.button = this.GetComponent<UnityEngine.UI.Button>();
        isAlreadyBindController = true;
    }
}
