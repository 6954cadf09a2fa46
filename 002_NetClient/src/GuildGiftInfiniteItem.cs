/*
 * Shows one guild gift in a scrolling list and plays an opening sequence when its button is
 * clicked. Init clears earlier state through Dispose, stores the gift id and biz, fills the icon
 * and texts from reference data, and wires the button. A click starts a coroutine that shuts UI
 * input, plays an effect, waits one second, sends the open request through the biz and reopens
 * input. Dispose stops that coroutine and reopens input, so an item reset in the middle of the
 * sequence does not leave input shut.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GuildGiftInfiniteItem : MonoBehaviour
{
    [SerializeField] private Image m_Icon;
    [SerializeField] private UIEffectTrigger m_EffectTrigger;
    [SerializeField] private Text m_Title;
    [SerializeField] private Text m_Source;
    [SerializeField] private Text m_Player;
    [SerializeField] private Button m_Button;
    [SerializeField] private GameObject m_Decorate;

    private GuildChestBiz biz = null;
    private int giftId = 0;

    public Image icon { get { return m_Icon; } }

    public UIEffectTrigger effectTrigger { get { return m_EffectTrigger; } }

    public Text title { get { return m_Title; } }

    public Text source { get { return m_Source; } }

    public Text player { get { return m_Player; } }

    public Button button { get { return m_Button; } }

    public GameObject decorate { get { return m_Decorate; } }

    public void Init(int _giftId, GuildChestBiz _biz)
    {
        Dispose();
        giftId = _giftId; biz = _biz;
        DisplayGift();
        if (button != null)
        {
            // Clearing before adding keeps exactly one click handler when the same item is
            // initialised again.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnButtonClick);
        }
    }

    public void Dispose()
    {
        biz = null;
        giftId = 0;
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenEventSystem();
        // Stopping by name only affects coroutines started with the string overload, which is how
        // OnButtonClick starts it.
        StopCoroutine("Co_OpenGiftPerform");
        if (button != null) { button.onClick.RemoveAllListeners(); }
    }

    private void DisplayGift()
    {
        if (biz == null) { return; }
        GuildGift guildGift;
        // If the biz has no chest for this id, nothing is redrawn and the texts keep what they
        // showed before.
        if (biz.TryGetChest(giftId,out guildGift))
        {
            RefGuildGiftEvent refGuildGiftEvent = RefGuildGiftEvent.GetRefData(guildGift.sourceType);
            RefGuildGift refGuildGift = RefGuildGift.GetRefData(refGuildGiftEvent.giftId);
            RefIcon.SetSprite(icon, refGuildGift.icon);
            title.text = GameMessage.GetLang(refGuildGift.languageKey);
            // A value of zero or less is passed as an empty format argument, so the source line
            // shows no number.
            source.text = GameMessage.GetLang(refGuildGiftEvent.languageKey, refGuildGiftEvent.value <= 0 ? string.Empty : refGuildGiftEvent.value.ToString());
            player.text = !string.IsNullOrEmpty(guildGift.playerName) ? GameMessage.GetLang("GuildGiftEventPlayerPrefix", guildGift.playerName) : string.Empty;
            // The decoration is shown only for gifts whose source event type is GuildChestOpen.
            decorate.SetActive(refGuildGiftEvent.type == GuildGiftSource.GuildChestOpen);
        }
    }

    private void OnButtonClick()
    {
        StartCoroutine("Co_OpenGiftPerform");
    }

    private IEnumerator Co_OpenGiftPerform()
    {
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpEventSystem();
        effectTrigger.PlayEffect();
        // Input stays shut during this wait, so the effect plays out before the request goes to
        // the biz.
        yield return new WaitForSeconds(1);
        biz.RequestOpenGift(giftId, OpenChestCallBack);
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenEventSystem();
    }

    private void OpenChestCallBack(bool _ok)
    {
        if (_ok)
        {
        }
    }
}
