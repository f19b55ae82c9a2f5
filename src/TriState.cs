namespace HandheldApp
{
	/// <summary>
	/// A boolean value that may also be unknown.
	/// </summary>
	public enum TriState : int
	{
		/// <summary>
		/// Unknown is 0, so default(TriState) means no choice yet.
		/// </summary>
		Unknown = 0,
		False = 1,
		True = 2,
	}
}
