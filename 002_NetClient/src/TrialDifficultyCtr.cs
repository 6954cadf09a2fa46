/*
 * Shows one trial difficulty entry and forwards clicks on it to the owning trials window. Awake
 * caches the child controls, Init fills them from a TrialData record and remembers the parent, and
 * OnPointerClick uses both. A click before Init does nothing beyond the interaction report.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using NetClient;

public class TrialDifficultyCtr : MonoBehaviour,IPointerClickHandler
{
    GameObject goInfo;
    Text txtTitle;
    Text txtProgress;
    GameObject goStar;
    GameObject goLock;
    Text txtUnLockCondition;
    Image[] imgStarArray = new Image[3];
    List<IDisposable> subscribe = new List<IDisposable>();
    TrialsInfoWin parent;
    TrialData data;



    void Awake()
    {
        goInfo = transform.Find("Go_Info").gameObject;
        txtProgress = UGUITool.GetChildControl<Text>(goInfo, "Txt_Progress");
        goStar = transform.Find("Go_Info/Go_Star").gameObject;
        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Txt_TrialsName");
        for (int i = 0; i < imgStarArray.Length; i++)
        {
            // Builds the paths Img_Star0_Grey/Img_Star through Img_Star2_Grey/Img_Star, one for
            // each slot of the three-element array.
            imgStarArray[i] = UGUITool.GetChildControl<Image>(goStar, string.Format("Img_Star{0}_Grey/Img_Star",i,i));
        }
        goLock = transform.Find("Go_UnLock").gameObject;
        txtUnLockCondition = UGUITool.GetChildControl<Text>(goLock, "Txt_LockCondition");
    }

    void OnDisable()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }

    void OnDestroy()
    {
    }


    public void Init(TrialData _data, TrialsInfoWin _parent)
    {
        data = _data;
        parent = _parent;
        txtTitle.text = string.Format(GameMessage.GetLang("TrialsDifficulty"), data.refData.difficulty);
        if (_data.isUnLock)
        {
            goInfo.SetActive(true);
            goLock.SetActive(false);
            if (data.refData.type == ETrialType.physOnly || data.refData.type == ETrialType.magicOnly)
            {
                goStar.SetActive(false);
                txtProgress.gameObject.SetActive(true);
                // Kill progress is capped at 100 percent and truncated when shown: 30 kills out of
                // 40 gives 0.75 and displays 75.
                float killRatio = Mathf.Min(_data.killNum / (float)_data.refData.monsterMaxCount, 1);
                txtProgress.text = StringUtil.StringBuild(GameMessage.GetLang("$Win_TrialsInfo_11"), (int)(killRatio*100), "%");
            }
            else
            {
                goStar.SetActive(true);
                txtProgress.gameObject.SetActive(false);
                for (int i = 0; i < imgStarArray.Length; i++)
                {
                    // Lights the first star-count images, so a star value of 2 shows stars 0 and
                    // 1, and any value above 3 shows all three.
                    imgStarArray[i].gameObject.SetActive(i < _data.star);
                }
            }
        }
        else
        {
            goInfo.SetActive(false);
            goLock.SetActive(true);
            // Locked entries hide progress and stars and show the required team level instead.
            txtUnLockCondition.text = string.Format(GameMessage.GetLang("$Win_TrialsInfo_10"),data.refData.teamLevel);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The interaction report is sent before the null check, so it goes out for every click,
        // including clicks that are then ignored.
        SingletonMonoBehaviour<UIRootTwoD>.Instance.SendUseInteractiveDataToPhp(gameObject);
        if (parent == null || data == null) { return; }
        if (!data.isUnLock)
        {
            // 等级限制提示
            GameMessage.TipsMessage(string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), data.refData.teamLevel));
            return;
        }
        FMODBankManager.GetInstances().PlayOneShot("event:/ui/button/B_generic", transform.position);
        // Only unlocked entries reach this point. The click sound plays first, and then the parent
        // is handed the whole record.
        parent.SetTrialsInfo(data);
    }
}
