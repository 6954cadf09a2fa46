using UnityEngine;

/// <summary>
/// A component that is its own singleton object: the first read of Instance finds the existing one
/// or makes a GameObject named after the type that carries it, kept across scene loads.
/// </summary>
public class Game_SingleTonGameObject<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
            }
            return instance;
        }
    }
}
