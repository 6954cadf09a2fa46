using System;

/// <summary>
/// 消息接口
/// </summary>
public interface IMessage
{
    /// <summary> 获取消息名称 </summary>
    string Name { get; }

    /// <summary>
    /// 获取或设置消息包
    /// </summary>
    object Body { get; set; }

    /// <summary> 获取或设置消息类型 </summary>
    string Type { get; set; }

    /// <summary> 将消息转化为字符串 </summary>
    /// <returns> 字符串 string </returns>
    string ToString();
}
