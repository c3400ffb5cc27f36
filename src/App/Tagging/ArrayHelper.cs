using System;

namespace App.Tagging
{
	internal static class ArrayHelper
	{
		/// <summary>
		/// Copy of count bytes of src from offset.
		/// </summary>
		internal static byte[] CopyRange(byte[] src, int offset, int count)
		{
			byte[] result = new byte[count];
			Array.Copy(src, offset, result, 0, count);
			return result;
		}

		/// <summary>
		/// Equal, ignoring case.
		/// </summary>
		internal static bool EqualsIgnoreCase(string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}
	}
}
