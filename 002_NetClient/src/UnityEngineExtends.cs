using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Small object helpers: looking a control up by its path under a window or object, extension
    /// methods on objects (show/hide only on change, add a component, find components and named
    /// transforms below), and destroying objects that may already be gone (also go.Destroy()).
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
        /// Shows or hides the object, touching it only when the state changes.
        /// </summary>
        public static void SetActiveEx(this GameObject _go, bool _active)
        {
            if (_go != null && _go.activeSelf != _active)
            {
                _go.SetActive(_active);
            }
        }

        /// <summary>
        /// Adds a new T to the object (so a caller may destroy just that one later).
        /// </summary>
        public static T AddComponentEx<T>(this GameObject _go) where T : Component
        {
            return _go.AddComponent<T>();
        }

        /// <summary>
        /// The T on the object itself or the first one below it.
        /// </summary>
        public static T GetComponentInChildrenFast<T>(this GameObject _go) where T : Component
        {
            T own = _go.GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            return _go.GetComponentInChildren<T>();
        }

        /// <summary>
        /// Every transform named _name at or below _root, depth first (a bone may repeat, as the
        /// shoot points of a multi-barrel model).
        /// </summary>
        public static List<Transform> SearchTransforms(this Transform _root, string _name)
        {
            List<Transform> found = new List<Transform>();
            SearchTransforms(_root, _name, found);
            return found;
        }

        static void SearchTransforms(Transform _node, string _name, List<Transform> _found)
        {
            if (_node.name == _name)
            {
                _found.Add(_node);
            }
            for (int i = 0; i < _node.childCount; i++)
            {
                SearchTransforms(_node.GetChild(i), _name, _found);
            }
        }

        /// <summary>
        /// Fits the camera's picture to the design aspect: _deltaHeight is the device aspect over
        /// the design aspect (UICameraAdjustor.DeltaHeight). Below 1 the picture keeps the full
        /// width and is centred with bars above and below; above 1 it keeps the full height with
        /// bars left and right.
        /// </summary>
        public static void AdjustScreen(this Camera _camera, float _deltaHeight)
        {
            if (_camera == null || _deltaHeight <= 0f)
            {
                return;
            }
            if (_deltaHeight < 1f)
            {
                _camera.rect = new Rect(0f, (1f - _deltaHeight) * 0.5f, 1f, _deltaHeight);
            }
            else
            {
                float width = 1f / _deltaHeight;
                _camera.rect = new Rect((1f - width) * 0.5f, 0f, width, 1f);
            }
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
