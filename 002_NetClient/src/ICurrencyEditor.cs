using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 货币编辑器 修改货币相关数值
/// </summary>
public interface ICurrencyEditor
{
    /// <summary> 获取体力是否可以增加 </summary>
    /// <param name="count"></param>
    /// <param name="_isNatural"></param>
    /// <returns></returns>
    bool VigorCanAdd(int count, bool _isNatural);

    /// <summary> 获取能量是否可以增加 </summary>
    /// <param name="count"></param>
    /// <param name="_isNatural"></param>
    /// <returns></returns>
    bool EnergyCanAdd(int count, bool _isNatural);

    /// <summary> 获取石油是否可以增加 </summary>
    /// <param name="count"></param>
    /// <param name="_isNatural"></param>
    /// <returns></returns>
    bool PetroleumCanAdd(int count, bool _isNatural);


    /// <summary>
    /// Recovery times are stored per currency, so energy, vigor and petroleum each keep their own
    /// timer.
    /// </summary>
    void SetEnergyNextRecoverTime(DateTime lastRecoverDateTime);


    DateTime GetEnergyNextRecoverTime();


    void SetVigorNextRecoverTime(DateTime lastRecoverDateTime);


    /// <summary>
    /// Returns the stored time for vigor, which is separate from the energy and petroleum timers.
    /// </summary>
    DateTime GetVigorNextRecoverTime();


    /// <summary>
    /// Setting the petroleum time does not change the energy or vigor timers.
    /// </summary>
    void SetPetroleumNextRecoverTime(DateTime lastRecoverDateTime);


    DateTime GetPetroleumNextRecoverTime();

    /// <summary> 开始自然恢复倒计时 </summary>
    /// <returns></returns>
    IEnumerator StartRecoverCountDown();
}
