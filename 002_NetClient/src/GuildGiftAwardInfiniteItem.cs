/*
 * Fills one row of a gift reward list. It finds the gift event by the gift's source type, then the
 * gift by that event's giftId, to get the icon and name, and shows the sender prefix, the shard
 * count and the reward slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildGiftAwardInfiniteItem : MonoBehaviour
{

    [SerializeField]
    private Image m_Icon;

    [SerializeField]
    private Text m_GiftName;

    [SerializeField]
    private Text m_Source;

    [SerializeField]
    private Text m_ShardCount;

    public ItemSlotCtrl[] rewards;

    #region Get/Set

    public Image icon
    {
        get { return m_Icon; }
    }

    public Text giftName
    {
        get { return m_GiftName; }
    }

    public Text source
    {
        get { return m_Source; }
    }

    public Text shardCount
    {
        get { return m_ShardCount; }
    }

    #endregion

    public void DisplayAward(GuildGiftReward _giftReward)
    {
        RefGuildGiftEvent _refGuildGiftEvent = RefGuildGiftEvent.GetRefData(_giftReward.gift.sourceType);
        RefGuildGift _refGuildGift = RefGuildGift.GetRefData(_refGuildGiftEvent.giftId);
        RefIcon.SetSprite(icon, _refGuildGift.icon);
        giftName.text = GameMessage.GetLang(_refGuildGift.languageKey);
        // A null or empty player name leaves the source text blank.
        source.text = !string.IsNullOrEmpty(_giftReward.gift.playerName) ? GameMessage.GetLang("GuildGiftEventPlayerPrefix", _giftReward.gift.playerName) : string.Empty;
        shardCount.text = _giftReward.shardCount.ToString();
        // Slots past the reward count are hidden, and rewards past the slot count are not shown.
        // For example, with four slots and two rewards, slots 0 and 1 show and slots 2 and 3 are
        // hidden.
        for (int i = 0; i < rewards.Length; i++)
        {
            if (i < _giftReward.rewards.Count)
            {
                rewards[i].gameObject.SetActive(true);
                rewards[i].Init(_giftReward.rewards[i].Id, _giftReward.rewards[i].Count).ShowCountAlways(true);
            }
            else
            {
                rewards[i].gameObject.SetActive(false);
            }
        }
    }
}
