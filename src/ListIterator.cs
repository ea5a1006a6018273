/*
 * A cursor that walks a list cyclically, wrapping at either end. next and prev move the cursor
 * before reading, so on a fresh iterator next returns the element at index 1. ListIteratorBehaivor
 * adds moves that jump to the nearest element whose Behaviour is inactive or disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListIterator<T>
{
    public List<T> list;

    protected int _iterator;
    public T next
    {
        get
        {
            // The cursor advances before the read and wraps: for 3 items starting at 0, next
            // yields indexes 1, 2, 0. An empty list makes the modulo throw DivideByZeroException.
            _iterator = (_iterator + 1) % list.Count;
            return list[_iterator];
        }
    }
    public T prev
    {
        get
        {
            _iterator = _iterator - 1;
            if (_iterator < 0)
            {
                // Wraps below 0 to the last index. With an empty list this gives -1 and the read
                // throws.
                _iterator = list.Count - 1;
            }
            return list[_iterator];
        }
    }
    public int count { get { return list.Count; } }

    public ListIterator(List<T> list)
    {
        this.list = list;
        _iterator = 0;
    }

    public ListIterator()
    {
        this.list = new List<T>();
        _iterator = 0;
    }

}

public class ListIteratorBehaivor<T> : ListIterator<T> where T : Behaviour
{


    public T nextInactive
    {
        get
        {
            // Tries offsets 1..count-1 and never the current element: count 4 at index 2 checks 3,
            // 0, 1. If all are active, it falls back to next.
            for (int i = 1; i < list.Count; i++)
            {
                int newIterator = (_iterator + i) % list.Count;
                if (!list[newIterator].isActiveAndEnabled)
                {
                    _iterator = newIterator;
                    return list[_iterator];
                }
            }
            return next;
        }
    }

    public T prevInactive
    {
        get
        {
            for (int i = 1; i < list.Count; i++)
            {
                // Backward scan with wrap: at index 0 with count 4 it checks 3, 2, 1.
                int newIterator = _iterator - i;
                if (newIterator < 0)
                    newIterator += list.Count;
                if (!list[newIterator].isActiveAndEnabled)
                {
                    _iterator = newIterator;
                    return list[_iterator];
                }
            }
            return prev;
        }
    }

    public ListIteratorBehaivor(List<T> list)
        : base(list)
    {
    }

    public ListIteratorBehaivor()
        : base()
    {
    }

}
