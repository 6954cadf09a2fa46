/*
 * Loads a set of keyed configuration tables one after another as coroutines, tracks a progress
 * fraction, sets completion flags, and then initializes the general definitions. Init starts
 * loading without waiting for it. Reload and ReloadTable both clear the tables and then run the
 * same Load. InitLanguage fills the shared language dictionary and the blocked word list for the
 * current language, then initializes fonts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class RefDataMgr : BaseRefDataMgr<RefDataMgr> {
	
	/// <summary>
	/// Both flags are set to true together only at the end of Load, and Load resets refdata_Loaded
	/// to false when it starts.
	/// </summary>
	public bool IsLoadingConfigParseOk = false;
	
	public bool refdata_Loaded = false;
	public float progress = 0;

    public Dictionary<string, string> language = new Dictionary<string, string>(4000);
	public Dictionary<string, RefLanguageType> languageType = new Dictionary<string, RefLanguageType>();
	public List<string> blockedWordsList = new List<string>();
	public Dictionary<string, RefDownloadTip> downloadtip = new Dictionary<string, RefDownloadTip>();
	public Dictionary<string, RefLoadingLanguage> loadingLanguage = new Dictionary<string, RefLoadingLanguage>();
	public Dictionary<string, RefGeneral> general = new Dictionary<string, RefGeneral>();
	public Dictionary<string, RefMusic> music = new Dictionary<string, RefMusic>();
    public Dictionary<string, RefAI> ai = new Dictionary<string, RefAI>();
    public Dictionary<string, RefIcon> icon = new Dictionary<string, RefIcon>();
    public Dictionary<string, RefArtFont> artfont = new Dictionary<string, RefArtFont>();
    public Dictionary<string, RefLanguageStringLength> languageStringLength = new Dictionary<string, RefLanguageStringLength>();

	public IEnumerator Load()
	{
		refdata_Loaded = false;
		progress = 0;

		int total = 8;
		int cur = 1;
		progress = cur / total;
		
		// Each step is yielded, so each table finishes loading before the next starts; cur++
		// passes 1 through 7 to the helper in turn.
		yield return CoDelegator.Coroutine(Co_LoadGeneric(general,cur++,total));
		yield return CoDelegator.Coroutine(Co_LoadGeneric(music,cur++,total));
		yield return CoDelegator.Coroutine(Co_LoadGeneric(languageType,cur++,total));
		yield return CoDelegator.Coroutine(Co_LoadGeneric(ai, cur++, total));
		yield return CoDelegator.Coroutine(Co_LoadGeneric(icon, cur++, total));
		yield return CoDelegator.Coroutine(Co_LoadGeneric(artfont, cur++, total));
		yield return CoDelegator.Coroutine(Co_LoadGeneric(languageStringLength, cur++, total));

		// Runs only after every table above has loaded.
		Singleton<GeneralDefine>.Instance.Init();

		CatDebugger.Log("RefDataMgr Init End!!!");
		refdata_Loaded = true;
		IsLoadingConfigParseOk = true;
	}

	IEnumerator Co_LoadGeneric<TKey, TValue>(Dictionary<TKey,TValue> _table, int cur, int total) where TValue : ConfigDataBase,new()
	{
		yield return CoDelegator.Coroutine(BaseRefDataMgr<RefDataMgr>.Co_LoadGeneric(_table, false));

		// Multiplying by 1f forces float division, so cur 3 with total 8 gives 0.375 rather than
		// 0.
		progress = cur*1f / total;
	}

	public void Init()
	{
		// Starts Load without waiting for it; callers must poll refdata_Loaded or
		// IsLoadingConfigParseOk to know when the tables are ready.
		CoDelegator.Coroutine(Load());
	}

	public IEnumerator Reload()
	{
		Clear();
		yield return CoDelegator.Coroutine(Load());
	}

	public void Clear()
	{
		general.Clear();
		music.Clear();
		language.Clear();
		downloadtip.Clear();
		ai.Clear();
        icon.Clear();
        artfont.Clear();
        languageStringLength.Clear();
    }

	public IEnumerator ReloadTable()
	{
		Clear();
		yield return CoDelegator.Coroutine(Load());
	}

	public void InitLanguage(bool initInGameLanguage, bool initPrestageLanguage, System.Action _inGameCallBack, System.Action _PrestageCallBack)
	{
		StringUtil.ResetBlockedWord();

		// Both branches load into the same language dictionary, and the in-game load runs first
		// when both flags are set.
		if (initInGameLanguage)
			LoadLanguage(language,true, LanguageSelectedWin.currentLanguageType,_inGameCallBack);

		if (initPrestageLanguage)
		{
			// Only the prestage path clears and reloads the blocked word list.
			blockedWordsList.Clear();
			LoadLanguage(language, false, LanguageSelectedWin.currentLanguageType,_PrestageCallBack);
			LoadBlockedWords(blockedWordsList, LanguageSelectedWin.currentLanguageType);
		}

        Singleton<FontResource>.Instance.InitFont();
        CatDebugger.Log("---------------------language.Count=" + language.Count);
	}
}
