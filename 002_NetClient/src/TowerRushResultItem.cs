/*
 * Drives one pooled row of the tower result list. Awake caches the row's star images, time text
 * and four reward slots once, and InitInfo fills them from a TowerResulInfo. When the owning
 * TowerRushResultScrollView recycles the row through DoFirstToLast or DoLastToFirst, the row pulls
 * the next or previous record from the view's sliding window. It hides itself when that record's
 * id is 0, and it plays its scale-in only while the view's reveal sequence is unfinished. Half of
 * the view's interval sets both the animation's start delay and its grow time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 层数挑战成绩的滚动单项脚本
/// </summary>
public class TowerRushResultItem : InfiniteItem {

    protected TowerRushResultScrollView towerRushResultScrollView
    {
        // The 'as' cast yields null when the owning scroll rect is not a
        // TowerRushResultScrollView, and every member that reads the view through it would then
        // throw.
        get { return scrollRect as TowerRushResultScrollView; }
    }

    TowerResulInfo info;

    GameObject goLevelInfoResult;
    Image[] starSet = new Image[3];
    Text txtTime;
    ItemSlotCtrl[] itemSet = new ItemSlotCtrl[4];

    float recorderHeight;

    protected override void Awake()
    {
        base.Awake();

        goLevelInfoResult = transform.Find("Go_LevelInfoResult").gameObject;
        txtTime = UGUITool.GetChildControl<Text>(gameObject, "Go_LevelInfoResult/Txt_Time");

        for (int i = 0; i < starSet.Length; ++i)
        {
            starSet[i] = UGUITool.GetChildControl<Image>(goLevelInfoResult, string.Format("Go_Star/Img_Star{0}/Img_Star", i));
        }

        for (int i = 0; i < itemSet.Length; ++i)
        {
            itemSet[i] = UGUITool.GetChildControl<ItemSlotCtrl>(gameObject, string.Format("Go_RewardList/Go_List/Go_Reward{0}", i));
        }

        recorderHeight = mRect.rect.height;
    }

    public void InitInfo(TowerResulInfo _info)
    {
        txtTime.text = GameMessage.GetLang("Tower_Name", _info.id);

        for (int i = 0; i < starSet.Length; ++i)
        {
            // Star i is shown when the record has at least i+1 stars, so a record with star 2
            // shows the first two images and hides the third.
            starSet[i].gameObject.SetActive(_info.star>=i+1);
        }

        for (int i = 0; i < itemSet.Length; ++i)
        {
            // Slots past the record's item count are hidden: with 2 items, slots 0 and 1 are shown
            // and slots 2 and 3 are hidden. Items past the fourth have no slot and are not
            // displayed.
            if (i < _info.item._item_set.Count)
            {
                itemSet[i].gameObject.SetActive(true);
                itemSet[i].Init(_info.item._item_set[i]._item_id, (int)_info.item._item_set[i]._quantity);
            }else
            {
                itemSet[i].gameObject.SetActive(false);
            }
        }
    }

    public void StartScale()
    {
        gameObject.SetActive(true);
        // Starting at zero scale keeps the row invisible until the coroutine grows it.
        transform.localScale = Vector3.zero;
        // Stopping by name first prevents a second scale coroutine from running alongside an
        // earlier one on the same transform.
        StopCoroutine("Co_TransformScale");
        StartCoroutine("Co_TransformScale", towerRushResultScrollView.interval * 0.5f);
    }

    public void StopScale()
    {
        StopCoroutine("Co_TransformScale");
        // StopScale snaps the row to full size, so a row cut off mid-animation is never left
        // shrunk.
        transform.localScale = Vector3.one;
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();

        TowerResulInfo _info = towerRushResultScrollView.GetNextItem();
        // GetNextItem returns a freshly constructed info when nothing remains below, and the row
        // treats id 0 as that empty case.
        if (_info.id!=0)
        {
            gameObject.SetActive(true);
            InitInfo(_info);
            if (!towerRushResultScrollView.displayResultEnd)
            {
                StartScale();
            }else
            {
                StopScale();
            }
        }else
        {
            StopScale();
            gameObject.SetActive(false);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();

        TowerResulInfo _info = towerRushResultScrollView.GetLastItem();
        if (_info.id != 0)
        {
            gameObject.SetActive(true);
            InitInfo(_info);
            if (!towerRushResultScrollView.displayResultEnd)
            {
                StartScale();
            }else
            {
                StopScale();
            }
        }else
        {
            StopScale();
            gameObject.SetActive(false); 
        }
    }

    IEnumerator Co_TransformScale(float _delay)
    {
        yield return new WaitForSeconds(_delay);
        float _timer = 0f;
        // With interval 1, the row waits 0.5 s and then grows from 0 to full scale over the next
        // 0.5 s.
        while (_timer < towerRushResultScrollView.interval * 0.5f)
        {
            _timer += Time.deltaTime;
            transform.localScale = Vector3.one * Mathf.Clamp01(_timer / (towerRushResultScrollView.interval * 0.5f));
            yield return null;
        }
        transform.localScale = Vector3.one;
    }
}
