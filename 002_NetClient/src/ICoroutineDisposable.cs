using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 携程销毁接口
/// </summary>
public interface ICoroutineDisposable
{
    /// <summary> 关闭协程 </summary>
    /// <param name="methodName"></param>
    void CoroutineDispose(string methodName);

    /// <summary> 关闭携程 </summary>
    /// <param name="coroutine"></param>
    void CoroutineDispose(Coroutine coroutine);

    /// <summary> 关闭所有携程 </summary>
    void AllCoroutineDispose();

    /// <summary> 启动携程 </summary>
    /// <param name="routine"></param>
    /// <returns></returns>
    Coroutine StartCoroutine(IEnumerator routine);

    /// <summary>
    /// Starts a coroutine by method name, the same way the Unity MonoBehaviour overload does, so a
    /// later StopCoroutine by name can stop it.
    /// </summary>
    Coroutine StartCoroutine(String methodName);

    /// <summary>
    /// Same as the overload by name, but passes one argument to the named method.
    /// </summary>
    Coroutine StartCoroutine(String methodName, System.Object value);

    /// <summary> 启动携程 </summary>
    /// <param name="routine"></param>
    /// <returns></returns>
    Coroutine StartCoroutine_Auto(IEnumerator routine);

    /// <summary> 停止所有携程 </summary>
    void StopAllCoroutines();

    /// <summary> 停止携程 </summary>
    /// <param name="routine"></param>
    void StopCoroutine(Coroutine routine);

    /// <summary> 停止携程 </summary>
    /// <param name="routine"></param>
    void StopCoroutine(IEnumerator routine);

    /// <summary> 停止携程 </summary>
    /// <param name="methodName"></param>
    void StopCoroutine(String methodName);
}
