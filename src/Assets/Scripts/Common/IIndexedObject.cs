///
/// Object that knows its index in a PriorityQueue
///
public interface IIndexedObject
{
	/// <summary>
	/// An object holds only one Index, so it can track its place in only one queue.
	/// </summary>
	int Index { get; set; }
}
