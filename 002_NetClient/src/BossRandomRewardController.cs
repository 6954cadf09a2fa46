/*
 * Draws one boss random reward, and shows a lock hint when the boss level is below the reward's
 * unlock level.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossRandomRewardController : MonoBehaviour {
    public Text txtUnLock;
    public Text txtName;
    public ItemSlotCtrl itemCtrl;
    public GameObject goUnLockBg;

    public void DrawRandomReward(int _bossLevel, int _randonRewardId) {
        var _refData = RefBossRandomRewardSet.GetRefdata(_randonRewardId);

        // With bossLevelLimit 5, a level of 3 shows the hint with 5, and a level of 5 or more
        // hides it.
        if(_bossLevel >= _refData.bossLevelLimit) {
            txtUnLock.gameObject.SetActive(false);
            goUnLockBg.SetActive(false);
        }
        else {
            txtUnLock.gameObject.SetActive(true);
            goUnLockBg.SetActive(true);
            txtUnLock.text = GameMessage.GetLang("BossRandomRewardUnlock", _refData.bossLevelLimit);
        }

        var itemRefData = RefUniformItem.GetRefdata(_refData.itemId);
        txtName.text = GameMessage.GetLang(itemRefData.Name);

        itemCtrl.Init(_refData.itemId, _refData.count);
    }
}
