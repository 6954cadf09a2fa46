/*
 * Shows one hero in the boss invasion lucky hero list: portrait, name and damage ratio. An owned
 * hero draws with its rank, level, star and break details. An unowned hero draws with zeros and
 * shows a button that opens the item acquiring way window.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BossInvadeLuckyHeroController : MonoBehaviour {
    public HeroPortraitCtrl heroHead;
    public Text txtName;
    public Text txtDamageRatio;
    public Button btnAcquireWay;

    int heroId;

    /// <summary>
    /// Each serialized reference is optional and is checked with Unity's object truthiness before
    /// use. heroId is stored for OpenAcquireWay. A break level of 2 adds "+2" to the name, and 0 or
    /// less adds nothing. The name colour comes from the rank's quality.
    /// </summary>
    public void DrawOwnHeroInfo(int _heroId, int _level, int _rank, int _starLevel, int _breakLevel, float _ratio) {
        heroId = _heroId;

        if(heroHead) {
            heroHead.SetContent(_heroId, _rank, _level, _starLevel);
        }

        var _rankRefData = RefRankInfo.GetRefData(_heroId, _rank);
        if(txtName) {
            var _heroRefData = RefActor.GetRefData(_heroId);
            txtName.text = StringUtil.StringBuild(GameMessage.GetLang(_heroRefData.Name), _breakLevel <= 0 ? string.Empty : "+" + _breakLevel);
            txtName.color = Constant.QualityColor[_rankRefData.Quality];
        }

        if(txtDamageRatio) {
            txtDamageRatio.text = _ratio.ToString();
        }

        if(btnAcquireWay) {
            btnAcquireWay.gameObject.SetActive(false);
        }
    }

    public void DrawUnOwnHeroInfo(int _heroId, float _ratio) {
        heroId = _heroId;

        if(heroHead) {
            heroHead.SetContent(_heroId, 0, 0, 0);
        }

        if(txtName) {
            var _heroRefData = RefActor.GetRefData(_heroId);
            txtName.text = GameMessage.GetLang(_heroRefData.Name);
        }

        if(txtDamageRatio) {
            txtDamageRatio.text = _ratio.ToString();
        }

        if(btnAcquireWay) {
            btnAcquireWay.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The listener is wired once here, because the draw methods only toggle the button.
    /// </summary>
    void Awake() {
        if(btnAcquireWay) {
            btnAcquireWay.onClick.AddListener(OpenAcquireWay);
        }
    }

    /// <summary>
    /// Maps the hero to its card shard item, then sets the window's static ItemId before opening
    /// it, so the window reads the right item.
    /// </summary>
    void OpenAcquireWay() {
        var _itemId = RefCardShard.GetItemIdFromHeroId(heroId);
        ItemAcquiringWayWin.ItemId = _itemId;
        Singleton<UIWindowController>.Instance.OpenWindow("ItemAcquiringWayWin");
    }
}
