/*
 * Loads assets by name and hands them to Lua callbacks: a UI prefab, or an icon sprite found
 * through the icon reference table. It can also put a loading material on a transform's mesh
 * renderer. Each load is synchronous, so the callback runs before the method returns.
 */
using UnityEngine;  
using LuaFramework;  
using LuaInterface; 


namespace LuaFramework
{
    public class AssertManager : Manager  
    {   
        public AssertManager()
        {

        }
        public void LoadUIPref(string name, LuaFunction func)
        {
            GameObject go = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(name, false, true);
            if (func != null)
            {
                func.Call(go);
            }
        }
        public void LoadIcon(string name, object which,LuaFunction func)
        {
            Sprite sprite = null;
            RefIcon icon = null;
            // An unknown name leaves icon null, so the callback still runs but gets a null sprite.
            Singleton<RefDataMgr>.Instance.icon.TryGetValue(name, out icon);
            if (icon != null)
            {
                sprite = Singleton<LocalAssetMgr>.Instance.Load_UISprite(icon.AtlasName, icon.SpriteName,false);
            }
            if (func != null)
            {
                func.Call(which,sprite);
            }
        }
        public void LoadCharacterLoadingMaterial(string name,Transform transform)
        {
            Material material = Singleton<LocalAssetMgr>.Instance.Load_LoadScenesMaterial(name);
            MeshRenderer mr = transform.GetComponent<MeshRenderer>();
            // Nothing happens if the material fails to load or the transform has no MeshRenderer.
            if (material != null && mr != null)
            { 
                mr.material = material;
            }
        }
    }
}
