// Stand-in for NGUI's BetterList<T>: a growing array that widgets fill with vertices, UVs and colours.
public class BetterList<T>
{
	/// <summary>
	/// Starts at 8, unlike NGUI's, which starts null and allocates 32.
	/// </summary>
	public T[] buffer = new T[8];
	public int size = 0;

	public void Add(T item)
	{
		if (size == buffer.Length)
		{
			System.Array.Resize(ref buffer, buffer.Length * 2);
		}
		buffer[size++] = item;
	}
}
