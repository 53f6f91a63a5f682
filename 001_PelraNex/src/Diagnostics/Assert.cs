/*
 * Offers two checks: Check logs a warning and is removed from calls in builds without DEBUG, while
 * CheckCondition throws ApplicationException in every build.
 */
namespace PelraNex.Diagnostics
{
	using System;
	using System.Diagnostics;

	/// <summary>
	/// Summary description for Assert.
	/// </summary>
	public class Assert
	{
		public const int LineNumber = 0;

        /// <summary>
        /// The Conditional attribute drops calls, including the evaluation of their arguments, when
        /// DEBUG is not defined where the call is compiled.
        /// </summary>
        [Conditional("DEBUG")]
		public static void Check(bool condition, string errorText, int lineNumber)
		{
			if( ! condition )
			{
                string currentTrace = string.Empty;
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append("Assert: ")
					  .Append("\r\n")
					  .Append(errorText)
					  .Append("\r\n")
					  .Append(currentTrace);
                Log.WriteWarning(sb.ToString());
			}
		}

		public static void CheckCondition(bool condition, string errorText, int lineNumber )
		{
			if( ! condition )
			{
				throw new System.ApplicationException(errorText);
			}
		}

        [Conditional("DEBUG")]
		static private void GenerateStackTrace( int lineNumber, ref string currentTrace)
		{
			currentTrace = string.Empty;
		}

	}
}
