/*
 * Wraps a single value, null included, in a one-element lazy sequence.
 */
using System.Collections.Generic;

namespace CalvoMex.Extensions
{
	public static class GenericExtensions
	{
		public static IEnumerable<T> Yield<T>(this T value)
		{
			yield return value;
		}
	}
}
