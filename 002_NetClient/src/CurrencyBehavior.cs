/*
 * Shows one currency's icon and amount in the UI and keeps the amount current while the object is
 * enabled. Setting currencyId or enabling the object reads the held amount from ItemManager, sets
 * the icon from the item's reference data, and subscribes to the CurrencyMgr stream that matches
 * the item's type. ItemStackChangeEvent sends further updates for that id. A team-level
 * subscription, made only in OnEnable, stores the caps that Vigour, Energy and Petroleum show as
 * "count/cap". The heartBeat flag is true only between OnEnable and OnDisable, and it decides
 * whether each update also plays the pulse animation.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using HeartBeatHandle = UnityEngine.Events.UnityAction<HeartBeatScale>;
using BuyHandle= UnityEngine.Events.UnityAction;
public class CurrencyBehavior : MonoBehaviour
{
    [SerializeField] private int m_CurrencyId;
    [SerializeField] private Image m_Icon;
    [SerializeField] private Text m_Quantity;
    [SerializeField] private HeartBeatScale m_HeartBeat;
    [SerializeField] private Button m_BtnBuy;

    /// <summary>
    /// Handle for the CurrencyMgr stream chosen by AddCurrencySubscribe; it is disposed before each
    /// resubscription so at most one stream drives the label.
    /// </summary>
    private IDisposable currencySubscribe;//货币subscribe
    private IDisposable teamLevelSubscribe;
    private bool heartBeat;
    /// <summary>
    /// Caps for Vigour, Petroleum and Energy, written by the team-level callback; they stay 0 until
    /// it runs, so an earlier capped update shows "count/0".
    /// </summary>
    private int vigourLimit;
    private int petroleumLimit;
    private int energyLimit;//最大精力值
    public int currencyId
    {
        get { return m_CurrencyId; }
        // Changing the id disposes the current subscriptions, then redraws at once from
        // ItemManager. The setter resubscribes the currency stream but not the team-level stream,
        // which is only added in OnEnable.
        set
        {
            if (currencySubscribe != null)
            {
                currencySubscribe.Dispose();
                currencySubscribe = null;
            }
            if (teamLevelSubscribe != null)
            {
                teamLevelSubscribe.Dispose();
                currencySubscribe = null;
            }
            m_CurrencyId = value;
            
            int count = ItemManager.Instance.GetItemNum(m_CurrencyId);
            UpdateCount(count);
            RefUniformItem item = RefUniformItem.GetRefdata(m_CurrencyId);
            RefIcon.SetSprite(icon, item.Icon);
            AddCurrencySubscribe(item.ItemType);//添加货币监听      
        }
    }

    public Image icon
    {
        get{ return m_Icon; }
    }

    public Text quantity
    {
        get { return m_Quantity; }
    }

    public HeartBeatScale heartBeatBehavior
    {
        get { return m_HeartBeat; }
    }

    public Button btnBuy{
        get{ return m_BtnBuy;}
    }

    private void OnEnable()
    {
        // An id of 0 or less means nothing is assigned, so the object stays idle and heartBeat
        // stays false.
        if (currencyId > 0)
        {
            // The team-level subscription is made before the currency one, so any caps it sets are
            // already stored when Vigour, Energy or Petroleum updates read them.
            AddTeamLevelSubscribe();
            RefUniformItem item = RefUniformItem.GetRefdata(currencyId);
            RefIcon.SetSprite(icon, item.Icon);
            AddCurrencySubscribe(item.ItemType);//添加货币监听
            int count = ItemManager.Instance.GetItemNum(currencyId);
            UpdateCount(count);
            // Item stack changes also reach the label, covering types such as Protection and
            // RefreshBrand that get no CurrencyMgr stream; OnDisable removes this handler.
            ItemManager.Instance.ItemStackChangeEvent += OnItemChange;
            heartBeat = true;
            if (btnBuy != null)
            {
                btnBuy.onClick.AddListener(BuyItem);
            }
        }
    }

    private void OnDisable()
    {
        heartBeat = false;
        if (currencySubscribe != null)
        {
            currencySubscribe.Dispose();
            currencySubscribe = null;
        }
        if (teamLevelSubscribe != null)
        {
            teamLevelSubscribe.Dispose();
            currencySubscribe = null;
        }
        ItemManager.Instance.ItemStackChangeEvent -= OnItemChange;
        if (btnBuy != null)
        {
            // RemoveAllListeners clears every listener on the button, including any added outside
            // this class, not only BuyItem.
            btnBuy.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Updates the count.
    /// </summary>
    /// <param name="_count">Count.</param>
    public void UpdateCount(int _count)
    {
        // The pulse plays only while enabled, so draws made while the object is disabled update
        // the text without animation.
        if (heartBeat)
        {
            heartBeatBehavior.Trigger(1.1f, 0.3f);
        }
        quantity.text = UintConversion(_count);
    }

    public void UpdateCount(int _count,int _maxCount)
    {
        if (heartBeat)
        {
            heartBeatBehavior.Trigger(1.1f, 0.3f);
        }
        // Used for capped resources: for example 45 and 120 give "45/120", with no abbreviation
        // applied.
        quantity.text = _count + "/" + _maxCount;
    }

    public void UpdateDiamondCount(int _count)
    {
        if (heartBeat)
        {
            heartBeatBehavior.Trigger(1.1f, 0.3f);
        }
        // Diamonds are shown as the full number, skipping the abbreviation in UintConversion.
        quantity.text = _count.ToString();
    }

    private void OnItemChange(ItemStack _stack)
    {
        // Matches by item id only; capped resources that arrive here go through the
        // single-argument overload, without the cap.
        if (_stack.Item.UniformRefdata.ItemID == currencyId)
        {
            UpdateCount(_stack.Count.Value);
        }
    }

    /// <summary>
    /// 数量显示换算
    /// </summary>
    /// <returns>The build.</returns>
    /// <param name="_count">Count.</param>
    private string UintConversion(int _count)
    {
        string stb = String.Empty;
        // Integer division truncates: 250000000 becomes 250 followed by the NumAbbreviation2 text,
        // and 123456 becomes 123 followed by the NumAbbreviation1 text. Values below 100000,
        // including negatives, are printed as they are.
        if (_count >= 100000000)
        {
            stb = _count/1000000 + GameMessage.GetLang("NumAbbreviation2");
        }
        else if (_count >= 100000)
        {
            stb = _count/1000 + GameMessage.GetLang("NumAbbreviation1");
        }
        else
        {
            stb = _count.ToString();
        }
        return stb ;
    }
    /// <summary>
    /// 增加货币监听
    /// </summary>
    /// <param name="_itemType">Item type.</param>
    private void AddCurrencySubscribe(ItemType _itemType)
    {
        if (currencySubscribe != null)
        {
            currencySubscribe.Dispose();
            currencySubscribe = null;
        }
        // Each case binds one CurrencyMgr stream to the matching UpdateCount overload; Protection,
        // RefreshBrand and unlisted types leave currencySubscribe null.
        switch (_itemType)
        {
            case ItemType.DuelistCoin:
                currencySubscribe = CurrencyMgr.Instance.DuelistCoin.Subscribe(
                    x => UpdateCount(x)
                );
                break;
            case ItemType.Protection:
                break;
            case ItemType.MagicSpar:
                currencySubscribe = CurrencyMgr.Instance.MagicSpar.Subscribe(
                    x => UpdateCount(x)
                );
                break;
            case ItemType.RefreshBrand:
                break;
            case ItemType.Diamond:
                currencySubscribe = CurrencyMgr.Instance.DiamondCount.Subscribe(
                    x => UpdateDiamondCount(x)
                );
                break;
            case ItemType.Gold:
                currencySubscribe = CurrencyMgr.Instance.GoldCount.Subscribe(
                    x => UpdateCount(x)
                );
                break;
            case ItemType.Crystal:
                currencySubscribe = CurrencyMgr.Instance.CrystalCount.Subscribe(
                    x => UpdateCount(x)
                );
                break;
            case ItemType.Vigour:
                currencySubscribe = CurrencyMgr.Instance.Vigor.Subscribe(
                    x => UpdateCount(x,vigourLimit)
                );
                break;
            case ItemType.Energy:
                currencySubscribe = CurrencyMgr.Instance.Energy.Subscribe(
                    x => UpdateCount(x,energyLimit)
                );
                break;
            case ItemType.BossCoin:
                currencySubscribe = CurrencyMgr.Instance.BossCoin.Subscribe(
                    x => UpdateCount(x)    
                );
                break;
            case ItemType.TowerCoin:
                currencySubscribe = CurrencyMgr.Instance.TowerCoin.Subscribe(
                    x => UpdateCount(x)    
                );
                break;
            case ItemType.Petroleum:
                currencySubscribe = CurrencyMgr.Instance.Petroleum.Subscribe(
                    x => UpdateCount(x,petroleumLimit)    
                );
                break;
            case ItemType.RefStone:
                currencySubscribe = CurrencyMgr.Instance.RefStone.Subscribe(
                    x => UpdateCount(x)    
                );
                break;
            case ItemType.Reputation:
                currencySubscribe = CurrencyMgr.Instance.ReputationCount.Subscribe(
                    x => UpdateCount(x)
                    );
                break;
            case ItemType.CloudIron:
                currencySubscribe = CurrencyMgr.Instance.CloudIron.Subscribe(
                    x => UpdateCount(x)    
                );
                break;
            case ItemType.GuildMedal:
                currencySubscribe = CurrencyMgr.Instance.GuildMedal.Subscribe(
                    x => UpdateCount(x)    
                );
                break;
            default:
                break;
        }
    }
    private void AddTeamLevelSubscribe()
    {
        // Each reported team level is looked up in RefPlayerExp, and its three caps replace the
        // stored limits. The label is not redrawn here, so a new cap shows on the next currency
        // update.
        teamLevelSubscribe = CharacterMgr.Instance.TeamLevel.Subscribe(
            x =>
        {
            RefPlayerExp exp = RefPlayerExp.GetRefdata(x);
            vigourLimit = exp.VigourMax;
            petroleumLimit = exp.PetroleumMax;
            energyLimit = exp.energyMax;
        }
        );
    }

    /// <summary>
    /// 买东西
    /// </summary>
    private void BuyItem()
    {
        // ProcessItemLack receives only assigned ids.
        if (currencyId > 0)
        {
            ItemManager.Instance.ProcessItemLack(currencyId);
        }
    }
}
