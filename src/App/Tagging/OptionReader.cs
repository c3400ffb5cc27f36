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
			this.value = index < 0 ? null : setting.Substring(index + 1).Trim();
		}

		internal bool X(string name)
		{
			return ArrayHelper.Y(this.Name, name);
		}

		internal bool wj()
		{
			return this.value == null;
		}

		internal int wa()
		{
			return int.Parse(this.value);
		}

		internal bool wl()
		{
			return this.value == "1" || ArrayHelper.Y(this.value, "true");
		}

		internal string ws()
		{
			return this.value;
		}
	}
}
