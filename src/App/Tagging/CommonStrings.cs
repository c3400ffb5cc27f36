namespace App.Tagging
{
	internal static class CommonStrings
	{
		/// <summary>
		/// String-table entry that the controls use as the empty string.
		/// </summary>
		internal static readonly string ql = "";
	}
}
