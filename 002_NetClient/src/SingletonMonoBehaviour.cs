/*
 * Keeps one static instance per type T: the first component to run Awake is stored, any later one
 * destroys itself, and the reference is cleared when the stored one is destroyed.
 */
using UnityEngine;

/**
 * @brief MonoBehaviour 用のシングルトン
 */
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    /**
     * @brief インスタンス
     */
    static T instance;

    /**
     * @brief Singleton
     */
    public static T Instance
    {
        get
        {
            // Reading it while playing with nothing stored logs an error but still returns null.
            if (instance == null && Application.isPlaying)
            {
                CatDebugger.LogError(typeof(T) + " is null");
            }

            return instance;
        }
    }


    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }

        // 自分自身以外の自分がいたので自殺する。
        CheckInstance();
    }

    private void OnDestroy()
    {
        // A destroyed duplicate leaves the stored instance untouched.
        if (instance == this)
        {
            instance = null;
        }
    }

    /**
     * @brief 既に存在しているか
     */
    protected bool CheckInstance()
    {
        if (this == Instance)
        {
            return true;
        }

        CatDebugger.LogWarning(TimeUtil.GetNowTimeString() + typeof(T).Name+ " Already Awaked !!! ");
        Destroy(this);
        return false;
    }

    /**
     * @brief 自分のインスタンスが有効かどうか
     * @details シーンに配置されているかどうか（シーンに配置されてなくプロセス中に各ゲームで１個あるかどうか）
     */
    public static bool IsValid()
    {
        // Unlike Instance, this checks without logging an error.
        return (instance != null);
    }
}
