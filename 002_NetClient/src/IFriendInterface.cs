/*
 * Covers friends, friend applications, recommendations, name search and the blacklist. Every
 * method takes an Action<bool> callback and returns void, so the outcome comes back through the
 * callback, not a return value.
 */
using System;

public interface IFriendInterface
{
    void QueryApplyList(Action<bool> callBack);

    void RequestBlackList(Action<bool> callBack);

    void RequestMyFriendList(Action<bool> callBack);

    void RequestRecommendList(Action<bool> callBack);

    void AcceptFriendApply(int id, Action<bool> callBack);

    void AddFriend(int id, Action<bool> callBack);

    void AddToBlackList(int id, Action<bool> callBack);

    void DeleteFriend(int id, Action<bool> callBack);

    void OneKeyAcceptApply(Action<bool> callBack);

    /// <summary>
    /// Searches by a name string, while the other per-user methods take an int id.
    /// </summary>
    void QueryUserByName(string name, Action<bool> callBack);

    void RejectFriendApply(int id, Action<bool> callBack);

    void RemoveFromBlackList(int id, Action<bool> callBack);

    void DeleteFriendApply(int id, Action<bool> callBack);
}
