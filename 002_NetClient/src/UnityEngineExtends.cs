namespace UnityEngine
{
    /// <summary>
    /// Small object helpers: looking a control up by its path under a window or object, and
    /// destroying objects that may already be gone (also as extension methods of Object).
    /// </summary>
    public static class UnityEngineExtends
    {
        /// <summary>
        /// The T on the child at _path ("Go_List/Btn_Back") under _parent; an empty path means
        /// _parent itself. Null, logged, when the child or its T is missing.
        /// </summary>
        public static T GetChildControl<T>(GameObject _parent, string _path) where T : Component
        {
            if (_parent == null)
            {
                CatDebugger.LogError("GetChildControl<" + typeof(T).Name + ">: parent is null, path " + _path);
                return null;
            }
            return GetChildControl<T>(_parent.transform, _path);
        }

        public static T GetChildControl<T>(Component _parent, string _path) where T : Component
        {
            if (_parent == null)
            {
                CatDebugger.LogError("GetChildControl<" + typeof(T).Name + ">: parent is null, path " + _path);
                return null;
            }
            Transform child = string.IsNullOrEmpty(_path) ? _parent.transform : _parent.transform.Find(_path);
            if (child == null)
            {
                CatDebugger.LogError("GetChildControl<" + typeof(T).Name + ">: " + _parent.name + " has no child " + _path);
                return null;
            }
            T control = child.GetComponent<T>();
            if (control == null)
            {
                CatDebugger.LogError("GetChildControl: " + _parent.name + "/" + _path + " has no " + typeof(T).Name);
            }
            return control;
        }

        /// <summary>
        /// Destroys the object at the end of the frame; an object already destroyed or null is
        /// skipped. Also written obj.Destroy().
        /// </summary>
        public static void Destroy(this Object _obj)
        {
            if (_obj != null)
            {
                Object.Destroy(_obj);
            }
        }

        public static void DestroyImmediate(this Object _obj)
        {
            if (_obj != null)
            {
                Object.DestroyImmediate(_obj);
            }
        }
    }
}
