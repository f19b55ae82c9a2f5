namespace HandheldApp
{
	using System;

	/// <summary>
	/// Flags of an IIS script map entry.
	/// </summary>
	[Flags]
	public enum ScriptMapFlags : int
	{
		/// <summary>
		/// Values are combined into the third field of a script map entry.
		/// </summary>
		ScriptEngine = 1,
		VerifyFile = 4,
	}
}
