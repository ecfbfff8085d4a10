using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;

namespace JalneTec.Wpf3D.Core
{
  // Implements a last-in-first-out (LIFO) collection of instances of the same
  // arbitrary type that keeps at most LimitedSize of the most recent items.
  public class LimitedStack<T>:IEnumerable<T>, ICollection
  {
    private const int m_defaultCapacity = 4;

    // Internal array used to store the LimitedStack()
    private T[] m_array;

    // Used in static methods to represent an empty array
    private static T[] m_emptyArray = new T[0];

    // Number of entries in the Stack. This is also the index where the next
    // element will be added using Push().
    private int m_size;

    [NonSerialized]
    private Object m_syncRoot;

    // Version is incremented on every modification to the Stack.
    private int m_version;

    /// <summary>
    /// The bound defaults to 4 and matches the default capacity; setting it has no effect on items
    /// already stored until the next Push.
    /// </summary>
    private int m_limitedSize = 4;

    // Create a stack with default initial capacity.
    public LimitedStack()
    {
      m_array = m_emptyArray;
      m_size = 0;
      m_version = 0;
    }

    // Create a stack with a particular initial capacity.
    public LimitedStack(int capacity)
    {
      if (capacity < 0)
          throw new ArgumentOutOfRangeException("capacity");

      m_array = new T[capacity];
      m_size = 0;
      m_version = 0;
    }

    // Fills a Stack with the contents of a particular collection.  The items are
    // pushed onto the LimitedStack in the order they are read by the enumerator.
    public LimitedStack(IEnumerable<T> collection)
    {
      if (collection == null)
        throw new ArgumentNullException("collection");

      // Special case for ICollections
      var c = collection as ICollection<T>;

      // This path copies every item without trimming to LimitedSize, and the collection's CopyTo
      // order decides which item ends up on top.
      if (c != null)
      {
        int count = c.Count;
        m_array = new T[count];
        c.CopyTo(m_array, 0);
        m_size = count;
      }
      else
      {
          m_size = 0;
          m_array = new T[m_defaultCapacity]; 
        using (var e = collection.GetEnumerator())
        {
          while (e.MoveNext())
          {
            Push(e.Current);
          }
        }
      }
    }

    public int LimitedSize
    {
        get
        {
            return m_limitedSize;
        }
        set
        {
            m_limitedSize = value;
        }
    }
    // Removes all Objects from the Stack.
    public void Clear()
    {
      Array.Clear(m_array, 0, m_size);
      m_size = 0;
      m_version++;
    }

    public bool Contains(T item)
    {
      int count = m_size;
      var c = System.Collections.Generic.EqualityComparer<T>.Default;
      while (count-- > 0)
      {
        // Nulls are matched by reference so the comparer is never called with a null item.
        if (item == null)
        {
          if (m_array[count] == null)
            return true;
        }
        else if (m_array[count] != null && c.Equals(m_array[count], item))
        {
          return true;
        }
      }
      return false;
    }



    // Copies the stack into an array.
    public void CopyTo(T[] array, int arrayIndex)
    {
      Array.Copy(m_array, 0, array, arrayIndex, m_size);
      // Reversing makes the copy top-first, matching the enumeration order. The target needs room
      // for Count items from arrayIndex.
      Array.Reverse(array, arrayIndex, m_size);
    }

    // Returns the top object on the stack without removing it.
    public T Peek()
    {
      // An empty stack throws IndexOutOfRangeException here rather than InvalidOperationException;
      // Pop does the same.
      return m_array[m_size - 1];
    }

    // Pops an item from the top of the stack.
    public T Pop()
    {
      m_version++;
      T item = m_array[--m_size];
      m_array[m_size] = default(T); // Free memory quicker.
      return item;
    }

    // Pushes an item to the top of the stack.
    public void Push(T item)
    {
      if (m_size == m_array.Length)
      {
        var newArray = new T[(m_array.Length == 0) ? m_defaultCapacity : 2 * m_array.Length];
        Array.Copy(m_array, 0, newArray, 0, m_size);
        m_array = newArray;
      }
      m_array[m_size++] = item;
      m_version++;
      // On overflow only the newest LimitedSize items are kept, shifted down to index 0, and the
      // buffer is set to twice the bound. Example: with the bound at 4, after a fifth push items 2
      // to 5 remain and the capacity is 8.
      if (m_size > LimitedSize)
      {
          var newarray = new T[LimitedSize * 2];
          Array.Copy(m_array, m_size - LimitedSize, newarray, 0, LimitedSize);
          m_array = newarray;
           m_size =LimitedSize;
          m_version++;

      }
    }

    // Returns an IEnumerator for this LimitedStack.
    IEnumerator<T> IEnumerable<T>.GetEnumerator()
    {
      return new LimitedEnumerator(this);
    }

    // Copies the LimitedStack into an array.
    void ICollection.CopyTo(Array array, int arrayIndex)
    {
      // A mismatched element type is ignored silently, so the target array may be left unfilled.
      try
      {
        Array.Copy(m_array, 0, array, arrayIndex, m_size);
        Array.Reverse(array, arrayIndex, m_size);
      } catch (ArrayTypeMismatchException)
      {
      }
    }

    // Returns an IEnumerator for this LimitedStack.
    IEnumerator IEnumerable.GetEnumerator()
    {
      return new LimitedEnumerator(this);
    }

    // Returns the LimitedStack as an array.
    public T[] ToArray()
    {
      var objArray = new T[m_size];
      for (int i = 0; i < m_size; i++)
          objArray[i] = m_array[m_size - i - 1];
      return objArray;
    }

    public void TrimExcess()
    {
      // Shrinks only when less than 90 percent of the buffer is used. Example: with a length of 8,
      // the threshold is 7, so 6 items trim to 6 slots.
      int threshold = (int)(m_array.Length * 0.9);
      if (m_size < threshold)
      {
        var newArray = new T[m_size];
        Array.Copy(m_array, 0, newArray, 0, m_size);
        m_array = newArray;
        m_version++;
      }
    }

    /// <summary>
    /// _index is -2 before the first MoveNext and -1 after the end or Dispose. It walks from the
    /// top down, and the recorded _version is never compared, so changes made during enumeration
    /// are not detected.
    /// </summary>
    public struct LimitedEnumerator : IEnumerator<T>, System.Collections.IEnumerator
    {
      private LimitedStack<T> _stack;
      private int _index;
      private int _version;
      private T currentElement;

      internal LimitedEnumerator(LimitedStack<T> stack)
      {
        _stack = stack;
        _version = _stack.m_version;
        _index = -2;
        currentElement = default(T);
      }

      public void Dispose()
      {
        _index = -1;
      }

      public bool MoveNext()
      {
        bool retval;

        if (_index == -2)
        {  
          _index = _stack.m_size - 1;
          retval = (_index >= 0);
          if (retval)
            currentElement = _stack.m_array[_index];
          return retval;
        }

        if (_index == -1)
        {  
          return false;
        }

        retval = (--_index >= 0);
        if (retval)
          currentElement = _stack.m_array[_index];
        else
          currentElement = default(T);
        return retval;
      }

      public T Current
      {
        get
        {
          return currentElement;
        }
      }

      Object System.Collections.IEnumerator.Current
      {
        get
        {
          return currentElement; 
        }
      }

      void System.Collections.IEnumerator.Reset()
      {
        _index = -2;
        currentElement = default(T);
      }
    }

    public int Count
    {
      get
      {
          return m_size;
      }
    }


    bool ICollection.IsSynchronized
    {
      get { return false; }
    }

    Object ICollection.SyncRoot
    {
      get
      {
        if (m_syncRoot == null)
        {
            // CompareExchange lets only the first of two racing threads install its lock object.
            System.Threading.Interlocked.CompareExchange<Object>(ref m_syncRoot, new Object(), null);
        }
        return m_syncRoot; 
      }
    }
  }
}
