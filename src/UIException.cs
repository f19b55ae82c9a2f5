/*
 * Builds its message from the page, the text and the inner exception, using a placeholder for each
 * null part; the three-argument form passes no inner exception.
 */
using System;

namespace HandheldApp
{
	/// <summary>
	/// Exception raised by the user interface pages.
	/// </summary>
	public class UIException : ApplicationException
	{
		public UIException(int code, string page, string msg, Exception e) : 
			base(((page == null)?"{NullPage}":page) + 
				" - UI Exception - '" + 
				((msg == null)?"{NullMessage}":msg) + 
				"' with Exception " + 
				((e == null)?"{NullException}":e.ToString()) +
				"!")
		{
		}

		public UIException(int code, string page, string msg) : 
			this(code, page, msg, null)
		{} 
	}
}
