/*
 * Draws a floating combat number as a string of art-font glyphs, placed at a world position
 * converted to canvas space with a random jitter and then animated by UIBloodAnimation. Both Init
 * overloads position the widget, build the text unless the type is Prop, and play the animation
 * for the label type. The text is made from glyph indices that RefArtFont looks up by name: an
 * optional damage-over-time icon, an optional logo, then one glyph per digit. OnFinish and
 * OnDestroy both return the widget to HeadUpNumMgr.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System;

public class HeadUpNum : MonoBehaviour {
    public Text text;
    public Vector2 randomArea;
    public UIBloodAnimation animationCtrl;
    /// <summary>
    /// Reused for every build and emptied with Remove before each one, so no new builder is
    /// allocated for each number.
    /// </summary>
    StringBuilder content = new StringBuilder();

   
    protected void OnDestroy() {
        HeadUpNumMgr.Recycle(this);
    }

    public void Init(int _value, Vector3 _postion, int _buffId, LabelType _type) {
        transform.position = UI3DWidgetManager.WorldToUgui(_postion, null);
        // The x jitter spans -randomArea.x to randomArea.x and the y jitter spans 0 to
        // randomArea.y, so numbers scatter sideways but never drop below the anchor.
        Vector3 area = new Vector3(UnityEngine.Random.Range(-randomArea.x, randomArea.x), UnityEngine.Random.Range(0f, randomArea.y), 0);
        transform.localPosition = new Vector3(transform.localPosition.x + area.x, transform.localPosition.y + area.y, 0);
        // Prop labels play their animation without any text being written.
        if (_type != LabelType.Prop) {
            SetTextContent(text, _value, _buffId, _type);
        }
        animationCtrl.PlayAnimation(_type);
    }

    public void Init(int _value, Vector3 _postion, LabelType _type) {
        transform.position = UI3DWidgetManager.WorldToUgui(_postion, null);
        // Gold widens the x range by 100 on each side and places the result 150 lower than other
        // types.
        if (_type == LabelType.Glod) {
            Vector3 area = new Vector3(UnityEngine.Random.Range(-randomArea.x - 100f, randomArea.x + 100f), UnityEngine.Random.Range(0f, randomArea.y), 0);
            transform.localPosition = new Vector3(transform.localPosition.x + area.x, transform.localPosition.y + area.y - 150f, 0);
        } else {
            Vector3 area = new Vector3(UnityEngine.Random.Range(-randomArea.x, randomArea.x), UnityEngine.Random.Range(0f, randomArea.y), 0);
            transform.localPosition = new Vector3(transform.localPosition.x + area.x, transform.localPosition.y + area.y, 0);
        }
        
        if (_type != LabelType.Prop) {
            SetTextContent(text, _value, _type);
        }
        animationCtrl.PlayAnimation(_type);
    }

    public void OnFinish() {
        HeadUpNumMgr.Recycle(this);
    }

    /// <summary>
    /// Names the family of digit glyphs, and types without a case get an empty prefix. Resist types
    /// reuse the hurt digits, and gold uses the enemy-crit digits.
    /// </summary>
    string GetPrefix(LabelType _type) {
        string prefix = string.Empty;
        LabelType type = _type;
        switch (type) {
            case LabelType.FriendHurt:
                prefix = "friendhurt_";
                break;
            case LabelType.EnemyHurt:
                prefix = "enemyhurt_";
                break;
            case LabelType.FriendHeal:
                prefix = "friendheal_";
                break;
            case LabelType.EnemyHeal:
                prefix = "enemyheal_";
                break;
            case LabelType.FriendCrit:
                prefix = "friendcrit_";
                break;
            case LabelType.EnemyCrit:
                prefix = "enemycrit_";
                break;
            case LabelType.FriendAmplify:
                prefix = "friendamplify_";
                break;
            case LabelType.EnemyAmplify:
                prefix = "enemyamplify_";
                break;
            case LabelType.FriendParry:
                prefix = "friendparry_";
                break;
            case LabelType.EnemyParry:
                prefix = "enemyparry_";
                break;
            case LabelType.Skill:
                prefix = "skill_";
                break;
            case LabelType.Dodge:
                prefix = "dodge_";
                break;
            case LabelType.Immune:
                prefix = "immune_";
                break;
            case LabelType.EnemyResist:
                prefix = "enemyhurt_";
                break;
            case LabelType.FriendResist:
                prefix = "friendhurt_";
                break;
            case LabelType.Glod:
                prefix = "enemycrit_";
                break;
        }
        return prefix;
    }

    /// <summary>
    /// Returns the name of a glyph shown before the digits. Hurt, amplify and any unlisted type get
    /// an empty string, so no logo is added for them.
    /// </summary>
    string GetLogoID(LabelType _type) {
        string logoID = string.Empty;
        LabelType type = _type;
        switch (type) {
            case LabelType.FriendHurt:
                break;
            case LabelType.EnemyHurt:
                break;
            case LabelType.FriendHeal:
                logoID = "friendheal_logo";
                break;
            case LabelType.EnemyHeal:
                logoID = "enemyheal_logo";
                break;
            case LabelType.FriendCrit:
                logoID = "friendcrit_logo";
                break;
            case LabelType.EnemyCrit:
                logoID = "enemycrit_logo";
                break;
            case LabelType.FriendParry:
                logoID = "friendparry_logo";
                break;
            case LabelType.EnemyParry:
                logoID = "enemyparry_logo";
                break;
            case LabelType.Skill:
                logoID = "skill_logo";
                break;
            case LabelType.Dodge:
                logoID = "dodge_logo";
                break;
            case LabelType.Immune:
                logoID = "immune_logo";
                break;
            case LabelType.FriendResist:
                logoID = "friendresist_logo";
                break;
            case LabelType.EnemyResist:
                logoID = "friendresist_logo";
                break;
            case LabelType.Glod:
                logoID = "gold";
                break;
        }
        return logoID;
    }

    /// <summary>
    /// Scale factors come from DungeonDefine, with gold fixed at 0.5 and any other unlisted type
    /// falling back to BloodSize.
    /// </summary>
    float GetSizeRatio(LabelType _type) {
        LabelType type = _type;
        switch (type) {
            case LabelType.FriendHurt:
                return DungeonDefine.Instance.BloodSize;
            case LabelType.FriendHeal:
                return DungeonDefine.Instance.AddBloodSize;
            case LabelType.FriendCrit:
                return DungeonDefine.Instance.PlayerCritSize;
            case LabelType.EnemyCrit:
                return DungeonDefine.Instance.MobCritSize;
            case LabelType.Skill:
                return DungeonDefine.Instance.BloodSize;
            case LabelType.EnemyHurt:
                return DungeonDefine.Instance.EnemyBloodSize;
            case LabelType.Glod:
                return 0.5f;
            default:
                return DungeonDefine.Instance.BloodSize;
        }
    }

    void SetTextContent(Text _text, int _value, int _buffId, LabelType _type) {
        content.Remove(0, content.Length);
        // The sign is dropped, so -250 and 250 both draw the digits 2, 5 and 0.
        string score = Mathf.Abs(_value).ToString();
        string prefix = GetPrefix(_type);
        string logoID = GetLogoID(_type);
        string dotLogo = string.Empty;
        // Only a buff id accepted by RefDotInfo.IsValidDot yields an icon, taken from its dot
        // type's IconId.
        if (RefDotInfo.IsValidDot(_buffId)) {
            RefDotInfo refDotInfo = RefDotInfo.GetRefData(_buffId);
            RefDotType refDotType = RefDotType.GetRefdata(refDotInfo.Type);
            dotLogo = refDotType.IconId;
        }
        float red = GetSizeRatio(_type);
        // The ratio scales the text's parent equally in x and y and leaves z at 1.
        _text.transform.parent.localScale = new Vector3(red, red, 1f);
        if (!string.IsNullOrEmpty(dotLogo)) {
            // Each glyph name maps through RefArtFont.GetIndex to a number, which is cast straight
            // to a char and appended.
            char cd = (char)RefArtFont.GetIndex(dotLogo);
            content.Append(cd);
        }

        if (!string.IsNullOrEmpty(logoID)) {
            char c = (char)RefArtFont.GetIndex(logoID);
            content.Append(c);
        }
        // Example: EnemyCrit with 37 looks up enemycrit_logo, then enemycrit_3 and enemycrit_7,
        // giving a three-character string.
        for (int i = 0; i < score.Length; i++) {
            char c = (char)RefArtFont.GetIndex(prefix + score[i]);
            content.Append(c);
        }
        _text.text = content.ToString();
    }

    /// <summary>
    /// Builds the same way as the overload above, but without the damage-over-time icon.
    /// </summary>
    void SetTextContent(Text _text, int _value, LabelType _type) {
        content.Remove(0, content.Length);
        string score = Mathf.Abs(_value).ToString();
        string prefix = GetPrefix(_type);
        string logoID = GetLogoID(_type);
        float red = GetSizeRatio(_type);
        _text.transform.parent.localScale = new Vector3(red, red, 1f);

        if (!string.IsNullOrEmpty(logoID)) {
            char c = (char)RefArtFont.GetIndex(logoID);
            content.Append(c);
        }
        for (int i = 0; i < score.Length; i++) {
            char c = (char)RefArtFont.GetIndex(prefix + score[i]);
            content.Append(c);
        }
        _text.text = content.ToString();
    }
}
