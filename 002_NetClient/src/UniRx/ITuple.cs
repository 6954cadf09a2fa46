/*
 * Declares a comparer-based structural CompareTo and an internal tuple interface requiring
 * ToString.
 */
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
    public interface IStructuralComparable
    {
        int CompareTo(object other, IComparer comparer);
    }

    internal interface ITuple
    {
        string ToString();
    }
}
