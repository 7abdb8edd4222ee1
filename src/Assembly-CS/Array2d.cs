namespace LormeRex
{
	/// <summary>
	/// This implements a 2d array.
	/// 
	/// It is easier to read than this:
	///    alwaysAllowed[ 2 * 3 + 2 ] = true; //  x / y
	/// because this is the exact same thing and it's easier to see what is going on.
	///    alwaysAllowed[ 2, 3 ] = true; //  x / y
	/// </summary>
	public class Array2d< T >
	{
		// A single, flat array of the data
		private T[]		data;

		public Array2d( int width, int height )
		{
			this.Width	= width;
			this.Height	= height;
			
			// Width and Height are fixed at construction, and the storage is never resized.
			this.data	= new T[ width * height ];
		}

		public int Width { get; private set; }
		
		public int Height { get; private set; }
		
		public T this[ int x, int y ]
		{
			// Row-major: with Width 3, [2, 1] is data[2 + 1 * 3] = data[5].
			get { return data[ x + (y * Width) ]; }
			set { data[ x + (y * Width) ] = value; }
		}
	}
}
