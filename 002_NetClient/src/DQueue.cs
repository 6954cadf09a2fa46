// 雙向佇列
public class DQueue
{
    /// <summary>
    /// Keeps the passed array itself, not a copy, so Values and the caller's array see every shift;
    /// __size is fixed at that array's length.
    /// </summary>
    public DQueue(int _min, int _max, ref int[] _init)
    {
        __min = _min;
        __max = _max;
        __size = _init.Length;
        __array = _init;
    }

    private int[] __array;
    private int __min;
    private int __max;
    private int __size;

    public int Max => __max;
    public int[] Values => __array;

    public bool CanMin2Max()
    {
        // Compares only the last slot with the maximum, so this works only while values increase
        // along the array.
        return __array[__size - 1] != __max;
    }

    public bool CanMax2Min()
    {
        return __array[0] != __min;
    }

    public bool Min2Max(out int _value)
    {
        if (!CanMin2Max())
        {
            CatDebugger.Log("已达最大值，无法移动");
            _value = -1;
            return false;
        }

        // Shifts the window up by one. For [3,4,5] with max 7, the array becomes [4,5,6] and
        // _value is 6.
        int oldvalue = __array[__size - 1];
        for (int i = 0; i < __array.Length - 1; i++)
        {
            __array[i] = __array[i + 1];
        }
        __array[__size - 1] = oldvalue + 1;
        _value = __array[__size - 1];
        return true;
    }

    public bool Max2Min(out int _value)
    {
        if (!CanMax2Min())
        {
            CatDebugger.Log("已达最小值，无法移动");
            _value = -1;
            return false;
        }

        // Shifts the window down by one. For [3,4,5], the array becomes [2,3,4] and _value is 2.
        int oldvalue = __array[0];
        for (int i = __array.Length - 1; i >= 1; i--)
        {
            __array[i] = __array[i - 1];
        }
        __array[0] = oldvalue - 1;
        _value = __array[0];
        return true;
    }
}
