using System.Collections.Generic;

namespace LormeRex
{
  /// <summary>
  /// Binary min-heap stored in a list. The children of i are 2i+1 and 2i+2, and its parent is
  /// (i-1)/2.
  /// </summary>
  internal class PriorityQueue<T>  where T : IIndexedObject
  {
    protected IComparer<T> mComparer;

    /** Constructs an empty PriorityQueue.
    *  Type T must implement IComparable.
    */
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public PriorityQueue()
    {
      // Each item's Index mirrors its list position. Items outside the queue hold -1 after Pop,
      // but Clear leaves Index unchanged.
      InnerList = new List<T>();
      mComparer = Comparer<T>.Default;
    }

    /**
     * 個々にアイテムがいれられる
     */
    protected List<T> InnerList = new List<T>();

    /// <summary>
    /// Constructs an empty PriorityQueue, with a specified custom IComparer.
    /// </summary>
    /// <param name="comparer"></param>
    public PriorityQueue(IComparer<T> comparer)
    {
      mComparer = comparer;
    }

    /// <summary>
    /// Container capacity
    /// </summary>
    public PriorityQueue(IComparer<T> comparer, int capacity)
    {
      mComparer = comparer;
      InnerList.Capacity = capacity;
    }

    /**
     * 配列についてるインデックスを使ってここが交換される
     */
    protected void SwitchElements(int i, int j)
    {
      T h = InnerList[i];
      InnerList[i] = InnerList[j];
      InnerList[j] = h;

      var itemI = InnerList[i];
      // Both Index fields are rewritten after the swap so that Update can find the items.
      itemI.Index = i;

      var itemJ = InnerList[j];
      itemJ.Index = j;
    }

    /** 比較　ジェネリックで比較してくれる（追加するクラスで異なる）       */
    protected virtual int OnCompare(int i, int j)
    {
      // Negative means i has the higher priority, so the comparer's smallest item stays at the
      // root.
      return mComparer.Compare(InnerList[i], InnerList[j]);
    }

    /** Push an object onto the PQ */
    public int Push(T item)
	{
		int p = InnerList.Count, p2;
		item.Index = InnerList.Count;
		InnerList.Add(item);
		do
		{
			if (p == 0)
				break;
			// Sift up. Example: pushing 2 into [1,4,3] lands at 3, swaps with 4 at 1, stops under
			// 1, and returns 1.
			p2 = (p - 1) / 2;
			if (OnCompare(p, p2) < 0)
			{
				SwitchElements(p, p2);
				p = p2;
			}
			else
				break;
		}
		while (true);
		return p;
	}

    /** Pop the highest priority item from the PQ. */
    public T Pop()
    {
		// The queue must not be empty.
		T result = InnerList[0];
		int p = 0;
		InnerList[0] = InnerList[InnerList.Count - 1];
		var lastInnerListElement = InnerList[0];
		lastInnerListElement.Index = 0;
		InnerList.RemoveAt(InnerList.Count - 1);
		// Set after the moved item gets index 0, so popping the only item still leaves it at -1.
		result.Index = -1;
		do
		{
			int pp = p;
			int pl = 2 * pp + 1, pr = 2 * pp + 2;
			// Moves toward the smaller child, so the heap order holds after the swap.
			if (pl < InnerList.Count && OnCompare(p, pl) > 0) p = pl; //左ノード比較
			if (pr < InnerList.Count && OnCompare(p, pr) > 0) p = pr; //右ノード比較
			if (p == pp) break;
			SwitchElements(p, pp);
		}
		while (true);
		return result;
    }

    /** Notify the PQ that the object at position i has changed
        * and the PQ needs to restore order. */
    public void Update(T item)
	{
		// this is a costly operation , make update not to be called too frequent
		int n = InnerList.Count;
		// The item must still be in the queue. It sifts up first, and then down if it did not move
		// up.
		while (item.Index > 0 && OnCompare((item.Index - 1) / 2, item.Index) > 0)
			SwitchElements((item.Index - 1) / 2, item.Index);
		do
		{
			int pp = item.Index, p = pp;
			int pl = 2 * pp + 1, pr = 2 * pp + 2;
			if (pl < n && OnCompare(p, pl) > 0) p = pl; //左ノード比較
			if (pr < n && OnCompare(p, pr) > 0) p = pr; //右ノード比較
			if (p == pp) break;
			SwitchElements(p, pp);
		}
		while (true);
	}

    /** Get the smallest object without removing it. */
	public T Peek()
    {
		if (InnerList.Count > 0)
			return InnerList[0];
		// Empty gives default(T), which is null for classes.
		return default(T);
    }

    /** Remove all objects from the PQ. */
    public void Clear()
    {
      InnerList.Clear();
    }

    /** Get the number of objects currently in the PQ.
    * Returns the number of objects currently in the PQ.
    */
    public int Count
    {
      get
      {
        return InnerList.Count;
      }
    }

  } // end class PriorityQueue
} // end namespace LormeRex
