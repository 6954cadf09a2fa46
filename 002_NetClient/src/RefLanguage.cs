/*
 * Looks up localized text by string key in the language dictionary on RefDataMgr. The text is
 * wrapped in a single static RefLanguage instance that every call reuses. OnGetValue fills Content
 * from the first column.
 */
using System;
using SQLite4Unity3d;

/// <summary>
/// 语言表
/// </summary>
public class RefLanguage : CatConfigDataBase<RefLanguage>, IDirectSQLiteData
{
    #region static

    static RefLanguage language;

    #endregion

    #region constructor

    /// <summary>
    /// constructor
    /// </summary>
    public RefLanguage()
    {
    }

    #endregion

    #region Public Method

    /// <summary>
    /// get language content by language id
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static RefLanguage GetLanguage(string key)
    {
        if (language == null)
        {
            // Created once and reused, so each call overwrites Content on the same object. A
            // caller holding an earlier result sees its text change after the next GetLanguage
            // call.
            language = new RefLanguage();
        }

        // A null or empty key skips the lookup and yields empty Content.
        if (string.IsNullOrEmpty(key))
        {
            language.Content = string.Empty;
            return language;
        }

        string content = string.Empty;
        // The out argument always overwrites the initial string.Empty, so on a miss Content takes
        // whatever the lookup leaves there. The miss is also logged.
        if (!Singleton<RefDataMgr>.Instance.language.TryGetValue(key, out content))
        {
            CatDebugger.LogError(string.Format("语言表找不到id={0}的内容,请找策划补充", key));
        }
        language.Content = content;
        return language;
    }

    #endregion

    #region Constant Field

    public string Content;
    #endregion

    #region IDirectSQLiteData Interface

    public void OnGetValue(IntPtr stmt)
    {
        Content = SQLite3.ColumnString(stmt, 0);
    }

    #endregion
}
