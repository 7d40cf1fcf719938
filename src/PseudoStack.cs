/*
 * A List that adds stack operations at its end. Pop and Peek return default(T) on an empty list
 * instead of throwing.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class PseudoStack<T> : System.Collections.Generic.List<T> {

    public T Pop()
    {
        if (Count > 0)
        {
            var item = this[Count - 1];
            RemoveAt(Count - 1);
            return item;
        }
        return default(T);
    }

    public T Pop(int index)
    {
        // An index at or past Count returns default(T); a negative index reaches the indexer and
        // throws.
        if (Count > index)
        {
            var item = this[index];
            RemoveAt(index);
            return item;
        }
        return default(T);
    }

    public void Push(T element)
    {
        Add(element);
    }

    public T Peek()
    {
        if (Count > 0)
        {
            return this[Count - 1];
        }
        return default(T);
    }

    /// <summary>
    /// Removes only the last matching element: [1,2,1] with item 1 becomes [1,2].
    /// </summary>
    public bool RemoveFromEnd(T item)
    {
        bool found = false;
        for (int i = Count - 1; i >= 0 && !found; i--)
        {
            if (this[i].Equals(item))
            {
                RemoveAt(i);
                found = true;
            }
        }
        return found;
    }

    public bool Compare(T x, T y)
    {
        return EqualityComparer<T>.Default.Equals(x, y);
    }
}
