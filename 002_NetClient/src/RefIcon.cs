/*
 * Maps a string icon id to a sprite name and an atlas name. Lookups read the icon dictionary on
 * RefDataMgr, not the base class key lookup. The SetSprite overloads resolve an id to a sprite,
 * loading it first through LocalAssetMgr. If that yields nothing, they try a Resources path built
 * from atlas and sprite names and log an error. An unknown id clears the image's sprite.
 */
using System;
using UnityEngine;
using SQLite4Unity3d;

using UnityEngine.UI;

public class RefIcon : CatConfigDataBase<RefIcon>, IDirectSQLiteData
{
	[PrimaryKey]
	public string ID;

	public string SpriteName;

	public string AtlasName;

    public static RefIcon GetRefData(string _id)
    {
        RefIcon refData = null;
        Singleton<RefDataMgr>.Instance.icon.TryGetValue(_id, out refData);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefIcon doesn't exist key : {0}", _id));
            // A miss is logged and replaced by a new instance whose ID, SpriteName and AtlasName
            // are null.
            refData = new RefIcon();
        }
        return refData;
    }

    public static void SetSprite(Image _image, string _id)
    {
        // A null image or a null or empty id returns at once, so the image keeps whatever sprite
        // it had.
        if (_image == null)
            return;

        if (string.IsNullOrEmpty(_id))
            return;

        RefIcon refData = null;
        Singleton<RefDataMgr>.Instance.icon.TryGetValue(_id, out refData);

        if (refData != null)
        {
            _image.sprite = Singleton<LocalAssetMgr>.Instance.Load_UISprite(refData.AtlasName, refData.SpriteName, false);
            if(_image.sprite == null)
            {
                string spriteResourcesPath = StringUtil.StringBuild(refData.AtlasName, "/", refData.SpriteName);
                // For atlas "A" and sprite "B" this loads "Game/ui/SpritePrefab/A/B". The error is
                // logged even when this second load succeeds.
                _image.sprite = Resources.Load<Sprite>("Game/ui/SpritePrefab/" + spriteResourcesPath);
                CatDebugger.LogError("sprite: " + spriteResourcesPath + ", is not exist!");
            }
        }
        else
        {
            if (_id.Length > 0)
            {
                CatDebugger.LogError(string.Format("RefIcon doesn't exist key : {0}", _id));
            }

            // An id missing from the dictionary clears the image rather than leaving an old sprite
            // showing.
            _image.sprite = null;
        }
    }

    /// <summary>
    /// Unlike the first overload, a null or empty id does not return early: the sprite is cleared,
    /// and SetNativeSize still runs when _setNative is true.
    /// </summary>
    public static void SetSprite(Image _image, string _id, bool _setNative)
    {
        if (_image == null)
            return;

        RefIcon refData = null;
        // The null check keeps a null id out of the dictionary lookup, so refData stays null and
        // the else branch clears the sprite.
        if (_id != null)
            Singleton<RefDataMgr>.Instance.icon.TryGetValue(_id, out refData);

        if (refData != null)
        {
            string spriteResourcesPath = refData.AtlasName + "/" + refData.SpriteName;
            _image.sprite = Singleton<LocalAssetMgr>.Instance.Load_UISprite(refData.AtlasName, refData.SpriteName, false);
            if (_image.sprite == null)
            {
                _image.sprite = Resources.Load<Sprite>("Game/ui/SpritePrefab/" + spriteResourcesPath);
                CatDebugger.LogError("sprite: " + spriteResourcesPath + ", is not exist!");
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(_id))
            {
                CatDebugger.LogError(string.Format("RefIcon doesn't exist key : {0}", _id));
            }

            _image.sprite = null;
        }

        if (_setNative)
            _image.SetNativeSize();
    }

    #region IDirectSQLiteData Interface

    public void OnGetValue(IntPtr stmt)
    {
        ID = SQLite3.ColumnString(stmt, 0);
        SpriteName = SQLite3.ColumnString(stmt, 1);
        AtlasName = SQLite3.ColumnString(stmt, 2);
    }

	#endregion
}
