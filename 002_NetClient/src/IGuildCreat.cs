/*
 * Creates a guild from a name and a byte icon; the callback gets an int and a bool.
 */
using System;

public interface IGuildCreat
{
    void RequestGuildCreate(string _name,byte _icon, Action<int, bool> _callBack);
}
