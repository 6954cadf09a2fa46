using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chests of a hero soul draw in HeroSoulBoxResultWin: chest i (Go_Chest{i}) shows result i.
/// In double mode a chest click buys a double reward, and a doubled chest is marked.
/// </summary>
public class HeroSoulBoxResultContainer : MonoBehaviour
{
    /// <summary>
    /// One chest: its item slot, the double mark and the button that buys a double reward.
    /// </summary>
    private class Chest
    {
        public GameObject root;
        public ItemSlotCtrl itemSlot;
        public GameObject goDouble;
        public Button btnChest;
    }

    private HeroSoulBoxBiz biz;
    private List<Chest> chestList = new List<Chest>();
    private bool isDoubleMode = false;

    public void Init(HeroSoulBoxBiz _biz)
    {
        Dispose();
        biz = _biz;
        biz.doubleAwardEvent += OnDoubleAward;
    }

    /// <summary>
    /// Shows one chest for each result and hides the chests left from a longer earlier draw.
    /// </summary>
    public void PerformResults(List<HeroSoulBoxModel.HeroSoulBoxResult> _results)
    {
        isDoubleMode = false;
        for (int i = 0; i < _results.Count; i++)
        {
            Chest _chest = GetChest(i);
            _chest.root.SetActive(true);
            _chest.itemSlot.Init(_results[i].itemId, _results[i].count);
            _chest.goDouble.SetActive(_results[i].isDouble);
        }
        for (int i = _results.Count; i < chestList.Count; i++)
        {
            chestList[i].root.SetActive(false);
        }
    }

    /// <summary>
    /// From now on a click on a chest asks for its double reward.
    /// </summary>
    public void TransformToDouble()
    {
        isDoubleMode = true;
    }

    public void HideItems()
    {
        isDoubleMode = false;
        for (int i = 0; i < chestList.Count; i++)
        {
            chestList[i].root.SetActive(false);
        }
    }

    public void Dispose()
    {
        if (biz != null)
        {
            biz.doubleAwardEvent -= OnDoubleAward;
            biz = null;
        }
        for (int i = 0; i < chestList.Count; i++)
        {
            chestList[i].btnChest.onClick.RemoveAllListeners();
        }
        chestList.Clear();
        isDoubleMode = false;
    }

    private Chest GetChest(int _index)
    {
        while (chestList.Count <= _index)
        {
            int _chestIndex = chestList.Count;
            Chest _chest = new Chest();
            _chest.root = transform.Find(string.Format("Go_Chest{0}", _chestIndex)).gameObject;
            _chest.itemSlot = UGUITool.GetChildControl<ItemSlotCtrl>(_chest.root, "ItemSlotCtrl");
            _chest.goDouble = _chest.root.transform.Find("Img_Double").gameObject;
            _chest.btnChest = _chest.root.GetComponent<Button>();
            if (_chest.btnChest == null)
            {
                _chest.btnChest = _chest.root.AddComponent<Button>();
            }
            _chest.btnChest.onClick.AddListener(() => OnChestClick(_chestIndex));
            chestList.Add(_chest);
        }
        return chestList[_index];
    }

    private void OnChestClick(int _index)
    {
        if (!isDoubleMode || biz == null)
        {
            return;
        }
        int _error;
        if (!biz.TestDoubleAward(out _error))
        {
            Singleton<ItemManager>.Instance.ProcessCurrencyLack(ItemType.Diamond);
            return;
        }
        biz.RequestDoubleAward(_index, null);
    }

    /// <summary>
    /// -1 opens double mode with no chest doubled yet; any other index is the chest just doubled.
    /// </summary>
    private void OnDoubleAward(int _index)
    {
        if (_index < 0 || _index >= chestList.Count)
        {
            return;
        }
        HeroSoulBoxModel.HeroSoulBoxResult _result;
        if (biz.QueryHeroSoulResult(_index, out _result))
        {
            chestList[_index].itemSlot.Init(_result.itemId, _result.count * 2);
            chestList[_index].goDouble.SetActive(true);
        }
    }
}
