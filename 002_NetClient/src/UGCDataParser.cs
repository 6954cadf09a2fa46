/*
 * Turns bytes into a list of 0/1 ints, most significant bit of each byte first, and reads unsigned
 * values off the front of such a list, removing the bits it consumed. Repeated CovertBits calls on
 * one list therefore walk it field by field.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class UGCDataParser
{
    //刚解码出来的数据
    public static void CovertBytes2bits(List<int> _bits, byte[] _bytes2conver)
    {
        if (_bytes2conver == null)
            return;

        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < _bytes2conver.Length; i++)
        {
            string s = Convert.ToString(_bytes2conver[i], 2);
            // Left-pads each byte to 8 digits: byte 5 converts to "101", so five zeros go first,
            // giving 00000101.
            for (int j = 0; j < 8 - s.Length; j++)
            {
                stringBuilder.Append("0");
            }
            stringBuilder.Append(s);
        }

        string bits4byte = stringBuilder.ToString();
        if (bits4byte == null)
            return;

        foreach (var _charbit in bits4byte.ToCharArray())
        {
            switch (_charbit)
            {
                case '0':
                    _bits.Add(0);
                    break;
                case '1':
                    _bits.Add(1);
                    break;
                default:
                    CatDebugger.LogError("CovertBytes2bits 错误");
                    break;
            }
        }
    }

    /// <summary>
    /// Needs at least bitsSize entries in the list. For example, bits 1,0,1 with size 3 give 4 + 0
    /// + 1 = 5.
    /// </summary>
    public static double CovertBits(List<int> _bits, int bitsSize)
    {
        double result = 0;
        int index = bitsSize - 1;
        for (int i = 0; i < bitsSize; ++i)
        {
            int temp_bit = _bits[i];
            result += temp_bit * Math.Pow(2, index);
            index--;
        }
        _bits.RemoveRange(0, bitsSize);
        return result;
    }
}
