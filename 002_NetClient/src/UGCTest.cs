/*
 * Keyboard shortcuts for the UGC features. F opens the tile edit window with a fresh model, E
 * requests cultivation and formation info with no callback, and D requests fight records and opens
 * the record list window only when the request reports success.
 */
using UnityEngine;

public class UGCTest : MonoBehaviour {
    void Update() {
        if (Input.GetKeyDown(KeyCode.F))
        {
            UGCTileEditBiz model = new UGCTileEditBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("UGCTileEditWin", model);
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            UGCCultivateModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCCultivateModel>();
            model.RequestQueryCultivateAndFormInfo(null);
        }

        if (Input.GetKeyDown(KeyCode.D)) {
            var warModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCWarModel>();
            warModel.RequestQueryFightRecords(CallBack);
        }
    }

    /// <summary>
    /// Receives the outcome of RequestQueryFightRecords; on false, nothing is shown.
    /// </summary>
    private void CallBack(bool _ok) {
        if (_ok) {
            UGCRecordListBiz UGCRecordListModel = new UGCRecordListBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("UGCRecordListWin", UGCRecordListModel);
        }
    }
}
