/*
 * Turns literal backslash-n sequences in a string into platform newlines.
 */
using System;
namespace BelsaFen
{
	public class LocalizationUtility
	{
		public static string GetString(string str)
		{
			return str.Replace("\\n", Environment.NewLine);
		}
	}
}
