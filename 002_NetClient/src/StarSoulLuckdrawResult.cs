/*
 * Immutable value holding one draw result's starIndex, itemId and instanceId, set only through the
 * constructor.
 */
using UnityEngine;

public struct StarSoulLuckdrawResult
{
    private int _starIndex;
    public int starIndex
    {
        get
        {
            return _starIndex;
        }
        private set
        {
            _starIndex = value;
        }
    }
    private int _itemId;
    public int itemId
    {
        get
        {
            return _itemId;
        }
        private set
        {
            _itemId = value;
        }
    }
    private int _instanceId;
    public int instanceId
    {
        get
        {
            return _instanceId;
        }
        private set
        {
            _instanceId = value;
        }
    }

    /// <summary>
    /// Calling this() zeroes the backing fields, as a struct constructor requires before its
    /// property setters can run.
    /// </summary>
    public StarSoulLuckdrawResult(int _starIndex, int _itemId, int _instanceId) : this()
    {
        starIndex = _starIndex;
        itemId = _itemId;
        instanceId = _instanceId;
    }
}
