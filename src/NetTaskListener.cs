using System;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// Values start at 1, so a default-initialised NetState field (0) matches no named state.
/// </summary>
public enum NetState
{
    //连接未开始
    E_Connent_None = 1,

    //连接成功
    E_Connent_Success,

    //连接出错
    E_Connent_Error,

    //连接关闭
    E_Connent_Close
}

/// <summary>
/// Invoked with the HttpResponse of a finished HTTP request.
/// </summary>
public delegate void HttpCallback(HttpResponse resp);

/// <summary>
/// 流式Socket相关回调事件，主要是网络下载异常或者断线时有不同的回调，上层必须要实现这些回调
/// </summary>
public interface SocketListener
{
    /// <summary>
    /// 开始流式Socket连接时,多线程回调
    /// </summary>
    void onSocketOpend(string taskLoopName, int reconnectCount);

    /// <summary>
    /// 流式Socket连接被自己关闭，这种回调只是为了通知上层清理连接环境资源而调用
    /// </summary>
    void onSocketClosedBySelf(string taskLoopName);

    /// <summary>
    /// 流式Socket连接被Pause暂停时回调，多线程回调
    /// </summary>
    void onSocketClosedByPause(string taskLoopName);

    /// <summary>
    /// 流式Socket连接是被超时关闭的，上层检查是否需要重连，多线程回调
    /// </summary>
    void onSocketClosedByTimeout(string taskLoopName);

    /// <summary>
    /// 流式Socket连接是被其他原因关闭的，上层检查是否需要重连，多线程回调
    /// </summary>
    void onSocketClosedByElse(string taskLoopName, string reason);

    /// <summary>
    /// 流式Socket连接发生错误时回调，多线程回调
    /// </summary>
    void onSocketConnectError(string taskLoopName);

    /// <summary>
    /// 流式Socket连接发生cancel时回调，多线程回调
    /// </summary>
    void onSocketConnectCancel(string taskLoopName);

    /// <summary>
    /// 流式Socket接收数据积压任务，有时候前台卡顿，后台socket仍然在接收数据，回调次数是10的倍数（10次，20次）就回调通知一次
    /// 这种情况怀疑用户的网络延时可能比较高导致
    /// </summary>
    void onSocketOverstockRise(string taskLoopName);

    /// <summary>
    /// 流式Socket接收数据积压任务，数据积压减少的回调
    /// </summary>
    void onSocketOverstockDrop(string taskLoopName);

    /// <summary>
    /// 流式Socket接收数据积压任务，达到一定阈值（丢弃阈值也就是断开连接），断开socket，让重连起作用（上层不要重写这个回调，使用基类的TaskLoop中）
    /// </summary>
    void onSocketOverstockMax(string taskLoopName);

    /// <summary>
    /// socket将要重连，做上层逻辑检查，并控制socket是否继续重连
    /// </summary>
    bool preSocketTryReconnect(String taskLoopName, String reason, int reconnectCount);

    /// <summary>
    /// 流式Socket已收到完整数据包的回调
    /// </summary>
    void onSocketRecieveData(string taskLoopName, byte[] content, int contentLen, long recvTimestamp);
}
