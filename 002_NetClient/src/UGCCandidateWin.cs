/*
 * Lists candidate heroes for a camp edit: when subscriptions are added, one prefab item per hero
 * from the biz is created under the hero container and given that hero and the biz. Closing
 * removes the back-button handler and destroys every created item, so each opening builds the list
 * from scratch. The back button closes this window by name.
 */
using static HeroModule;
using UnityEngine;
using UnityEngine.UI;


public class UGCCandidateWin : UIBaseWindow
{

    Button mBtnBack;
    GameObject mGoHeroContainer;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        mBtnBack = UGUITool.GetChildControl<Button>(gameObject, "Btn_Back");
        mGoHeroContainer = transform.Find("Panel_HeroList/Hero_Container").gameObject;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Added in OnPreOpen and removed in OnPreClose, so each opening has one handler.
        mBtnBack.onClick.AddListener(BtnBack_OnClick);
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        mBtnBack.onClick.RemoveAllListeners();

        // Destroy takes effect at the end of the frame, so the child count and GetChild indices
        // stay valid through this loop.
        int _itemCount = mGoHeroContainer.transform.childCount;
        for (int i = 0; i < _itemCount; i++)
        {
            var _goItem = mGoHeroContainer.transform.GetChild(i).gameObject;
            Destroy(_goItem);
        }
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        CampEditBiz biz = windowBiz as CampEditBiz;

        System.Collections.Generic.List<BoHeroInList> _candidateHeroList = biz.GetCandidateHeroList();

        // Loaded once per subscription and shared by every hero item.
        GameObject _ItemPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UGCStationCandidate");

        for (int i = 0; i < _candidateHeroList.Count; i++)
        {
            BoHeroInList _bo = _candidateHeroList[i];

            var _goItem = Instantiate(_ItemPrefab);
            this.mGoHeroContainer.transform.SetParentEx(_goItem.transform);
            _goItem.SetActive(true);

            
            UGCCandidateHeroInfoCtrl _ctrl = _goItem.GetComponent<UGCCandidateHeroInfoCtrl>();

            // Each item gets its own hero plus the shared biz.
            _ctrl.InitCtrl(_bo, biz);
           

        }

    }

    void BtnBack_OnClick()
    {
        
        Singleton<UIWindowController>.Instance.CloseWindow("UGCCandidateWin");
    }
}
