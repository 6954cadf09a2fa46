/*
 * Wraps the coroutine start and stop calls of ICoroutineDisposable objects. The start overloads
 * only forward to StartCoroutine. Each stop first stops the coroutine, then calls the matching
 * dispose hook with the same coroutine, the same name, or all of them.
 */
using System.Collections;
using Debug = CatDebugger;

// 讓MonoBehaviour可以使用的擴充方法
public static class MonoBehaviourExtensionMethod
{
    public static UnityEngine.Coroutine StartCatCoroutine(this ICoroutineDisposable _mb, string _methodName)
    {
        return _mb.StartCoroutine(_methodName);
    }

    public static UnityEngine.Coroutine StartCatCoroutine(this ICoroutineDisposable _mb, string _methodName, object _value)
    {
        return _mb.StartCoroutine(_methodName, _value);
    }

    public static UnityEngine.Coroutine StartCatCoroutine(this ICoroutineDisposable _mb, IEnumerator _routine)
    {
        return _mb.StartCoroutine(_routine);
    }

    public static void StopAllCatCoroutines(this ICoroutineDisposable _mb)
    {
        // The dispose call comes after the stop, so the hook runs once nothing is left running.
        _mb.StopAllCoroutines();
        _mb.AllCoroutineDispose();
    }

    public static void StopCatCoroutine(this ICoroutineDisposable _mb, UnityEngine.Coroutine _routine)
    {
        _mb.StopCoroutine(_routine);
        _mb.CoroutineDispose(_routine);
    }

    public static void StopCatCoroutine(this ICoroutineDisposable _mb, string _methodName)
    {
        _mb.StopCoroutine(_methodName);
        _mb.CoroutineDispose(_methodName);
    }
}
