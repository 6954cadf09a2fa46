/// <summary>
/// 语言长度表
/// </summary>
public class RefLanguageStringLength : CatConfigDataBase<RefLanguageStringLength>
{
    #region Primitive Field

    /// <summary>
    /// 主键
    /// </summary>
    [PrimaryKey]
    public string id;

    /// <summary>
    /// 英文长度
    /// </summary>
    public int EN;

    /// <summary>
    /// 简体中文
    /// </summary>
    public int CH;

    /// <summary>
    /// 繁体中文
    /// </summary>
    public int TW;

    /// <summary>
    /// 俄罗斯
    /// </summary>
    public int RU;

    /// <summary>
    /// 韩文
    /// </summary>
    public int KR;

    /// <summary>
    /// 德国
    /// </summary>
    public int DE;

    /// <summary>
    /// 法国
    /// </summary>
    public int FR;

    /// <summary>
    /// 西班牙
    /// </summary>
    public int SPA;

    /// <summary>
    /// 峨帆(CBT)
    /// </summary>
    public int BP;

    /// <summary>
    /// 日语
    /// </summary>
    public int JP;

    /// <summary>
    /// 阿拉伯
    /// </summary>
    public int ARAB;

    /// <summary>
    /// 土耳其
    /// </summary>
    public int TR;

    /// <summary>
    /// Length limit for the EN_6WAVES language type.
    /// </summary>
    public int EN_6WAVES;

    #endregion

    #region Public Static Method

    /// <summary>
    /// 获取字符串长度
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    public static int GetStringLength(string _id)
    {
        // This instance is replaced by TryGetValue, which sets refData to null on a miss; the null
        // check below recreates it.
        RefLanguageStringLength refData = new RefLanguageStringLength();
        Singleton<RefDataMgr>.Instance.languageStringLength.TryGetValue(_id, out refData);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefLanguageStringLength does not exist  id:{0}", _id));
            refData = new RefLanguageStringLength();
        }

        // The case strings must match the values of LanguageSelectedWin.currentLanguageType
        // exactly; any other value returns 0, as does a missing row.
        switch (LanguageSelectedWin.currentLanguageType)
        {
            case "EN":
                return refData.EN;
            case "CH":
                return refData.CH;
            case "TW":
                return refData.TW;
            case "RU":
                return refData.RU;
            case "KR":
                return refData.KR;
            case "DE":
                return refData.DE;
            case "FR":
                return refData.FR;
            case "SPA":
                return refData.SPA;
            case "BP":
                return refData.BP;
            case "JP":
                return refData.JP;
            case "ARAB":
                return refData.ARAB;
            case "TR":
                return refData.TR;
            case "EN_6WAVES":
                return refData.EN_6WAVES;
            default:
                return 0;
        }
    }
    #endregion
}
