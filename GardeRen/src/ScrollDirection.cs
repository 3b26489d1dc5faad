namespace GardeRen
{
	/// <summary>
	/// Summary description for ScrollDirection.
	/// </summary>
	public enum ScrollDirection
	{
		/// <summary>
		/// Values start at 3, so zero is not a valid direction.
		/// </summary>
		Left = 3,
		Right = 4,
		Up = 5,
		Down = 6
    }
}
