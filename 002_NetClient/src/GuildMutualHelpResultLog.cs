using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of the mutual help result window (prefab Go_GuildMutualHelpResultLog): a member who
/// gave shards to the player's request and how many.
/// </summary>
public class GuildMutualHelpResultLog : MonoBehaviour
{
    private Text txtName;
    private Text txtNum;

    void Awake()
    {
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        txtNum = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");
    }

    public void InitInfo(MutualHelpLog _log)
    {
        // The line can be filled before its Awake has run.
        if (txtName == null)
        {
            Awake();
        }
        txtName.text = _log.name;
        txtNum.text = StringUtil.StringBuild("+", _log.quantity);
    }
}
