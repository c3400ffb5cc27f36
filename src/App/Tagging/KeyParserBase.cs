/*
 * Serves as the shared base for key readers: subclasses set Key, KeyParameters and KeyType while
 * constructing, and callers read them back through the getters.
 */
using System.Security.Cryptography;

namespace App.Tagging
{
	internal abstract class KeyParserBase
	{
		protected internal KeyMaterial Key = null;

		protected internal KeyParameters KeyParameters = null;

		protected internal int KeyType;

		protected KeyParserBase()
		{
		}

		/// <summary>
		/// A null or empty password selects the provider overload that takes no password.
		/// </summary>
		protected internal static AsymmetricProvider CreateProvider(string algorithm, string password)
		{
			if (password == null || password.Length <= 0)
			{
				return AsymmetricProvider.Create(algorithm);
			}
			return AsymmetricProvider.Create(algorithm, password);
		}

		public KeyMaterial GetKey()
		{
			return this.Key;
		}

		public KeyParameters GetKeyParameters()
		{
			return this.KeyParameters;
		}

		public int GetKeyType()
		{
			return this.KeyType;
		}
	}
}
