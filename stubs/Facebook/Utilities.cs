// Stand-in for the Facebook SDK's Utilities: TryGetValue reads a dictionary entry of the wanted type.
using System.Collections.Generic;

namespace Facebook.Unity
{
	internal static class Utilities
	{
		/// <summary>True and the entry when the key is present with a value of type T; false and default(T) otherwise.</summary>
		public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T value)
		{
			object entry;
			if (dictionary.TryGetValue(key, out entry) && entry is T)
			{
				value = (T)entry;
				return true;
			}
			value = default(T);
			return false;
		}
	}
}
