/*
 * Parses one "Name=Value" or bare "Name" setting by splitting at the first '=' and trimming both
 * sides, then offers the value as text, number or flag.
 */
using System;

namespace App.Tagging
{
	/// <summary>
	/// One setting: "Name=Value" sets it, "Name" queries it.
	/// </summary>
	internal sealed class OptionReader
	{
		internal readonly string Name;

		private readonly string value;

		public OptionReader(string setting)
		{
			int index = setting.IndexOf('=');
			this.Name = (index < 0 ? setting : setting.Substring(0, index)).Trim();
			// "a=b=c" gives name "a" and value "b=c". "a=" gives an empty value, which is not a
			// query.
			this.value = index < 0 ? null : setting.Substring(index + 1).Trim();
		}

		internal bool NameIs(string name)
		{
			return ArrayHelper.EqualsIgnoreCase(this.Name, name);
		}

		internal bool IsQuery()
		{
			return this.value == null;
		}

		internal int GetInt()
		{
			// Throws for a query, whose value is null, and for text that is not a whole number.
			return int.Parse(this.value);
		}

		internal bool GetBool()
		{
			// Only "1" or "true" in any case give true; a query gives false.
			return this.value == "1" || ArrayHelper.EqualsIgnoreCase(this.value, "true");
		}

		internal string GetValue()
		{
			return this.value;
		}
	}
}
