/*
 * Shows one received UGC card as an icon with a fixed count of "x1". The icon comes from the
 * monster card or trap table, keyed by the id and level of the given monster or tile.
 */
using UnityEngine;
using UnityEngine.UI;

public class Go_UGCCardReceiveItem : MonoBehaviour
{

    private Image imgIcon;
    private Text txtNum;

    void Awake()
    {
        imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_Card/Img_Icon");
        txtNum = UGUITool.GetChildControl<Text>(gameObject, "Go_Card/Txt_Num");
    }

    public void Init(UGCMonster _monster)
    {
        txtNum.text = string.Format("x{0}", 1);

        RefMosterCard refMosterCard= RefMosterCard.GetRefData(_monster.id, _monster.level);
        RefIcon.SetSprite(imgIcon, refMosterCard.cardIcon);
    }

    public void Init(UGCTile _tile)
    {
        txtNum.text = string.Format("x{0}", 1);

        RefUGCTrap refUGCTrap = RefUGCTrap.GetRefData(_tile.id, _tile.level);
        RefIcon.SetSprite(imgIcon, refUGCTrap.icon);
    }
}
