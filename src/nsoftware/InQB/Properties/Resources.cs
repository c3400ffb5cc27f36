/*
 * Typed access to the assembly's embedded images and icons through one ResourceManager created on
 * first use. Each property looks up its name and casts the result. A name missing from the
 * resources gives null, and a resource of another type throws on the cast.
 */
namespace nsoftware.InQB.Properties
{
	using System.Drawing;
	using System.Resources;

	/// <summary>
	/// The program's images and icons, read from Properties/Resources.resx.
	/// </summary>
	internal class Resources
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				// The base name must match the embedded resource name, or every lookup fails.
				if (resourceMan == null)
					resourceMan = new ResourceManager("nsoftware.InQB.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		internal static Icon app_active
		{
			get { return (Icon)ResourceManager.GetObject("app_active"); }
		}

		internal static Icon app_inactive
		{
			get { return (Icon)ResourceManager.GetObject("app_inactive"); }
		}

		internal static Bitmap PlayHS
		{
			get { return (Bitmap)ResourceManager.GetObject("PlayHS"); }
		}

		internal static Bitmap RepeatHS
		{
			get { return (Bitmap)ResourceManager.GetObject("RepeatHS"); }
		}

		internal static Bitmap StopHS
		{
			get { return (Bitmap)ResourceManager.GetObject("StopHS"); }
		}

		internal static Bitmap SaveHS
		{
			get { return (Bitmap)ResourceManager.GetObject("SaveHS"); }
		}

		internal static Bitmap ExitHS
		{
			get { return (Bitmap)ResourceManager.GetObject("ExitHS"); }
		}

		internal static Bitmap Help
		{
			get { return (Bitmap)ResourceManager.GetObject("Help"); }
		}
	}
}
