/*
 * Holds the DSA values p, q, g, y and x that each reader subclass fills in its constructor, then
 * turns them into provider keys through CreateKey, which every reader calls last; KeyType 2 marks
 * DSA.
 */
using System;

namespace App.Tagging
{
	internal abstract class DsaKeyParserBase : KeyParserBase
	{
		protected internal BigNumber PrivateValue;

		protected internal BigNumber Prime;

		protected internal BigNumber SubgroupOrder;

		protected internal BigNumber Generator;

		protected internal BigNumber PublicValue;

		protected internal DsaKeyParserBase()
		{
			this.PrivateValue = null;
			this.Prime = null;
			this.SubgroupOrder = null;
			this.Generator = null;
			this.PublicValue = null;
			this.KeyType = 2;
		}

		/// <summary>
		/// Requires p, q and g plus y or x. The public key goes to KeyParameters and, when x is
		/// known, the private key goes to Key. Provider errors surface as ControlException 280.
		/// </summary>
		protected internal void CreateKey(string password)
		{
			if (this.Prime == null || this.SubgroupOrder == null || this.Generator == null)
			{
				throw new ControlException(280, "DSA key data is missing one or more parameters.");
			}
			if (this.PublicValue == null && this.PrivateValue == null)
			{
				throw new ControlException(280, "DSA key data contained no public or private values.");
			}
			// Derives y = g^x mod p, so a public key is always produced; for example g=2, x=3,
			// p=11 gives y=8.
			if (this.PublicValue == null)
			{
				this.PublicValue = this.Generator.ModPow(this.PrivateValue, this.Prime);
			}
			try
			{
				AsymmetricProvider provider = KeyParserBase.CreateProvider("DSA", password);
				if (this.PublicValue != null)
				{
					this.KeyParameters = provider.CreatePublicKey(new DsaPublicParameters(this.PublicValue, this.Prime, this.SubgroupOrder, this.Generator));
				}
				if (this.PrivateValue != null)
				{
					base.Key = provider.CreatePrivateKey(new DsaPrivateParameters(this.PrivateValue, this.Prime, this.SubgroupOrder, this.Generator));
				}
			}
			catch (Exception)
			{
				throw new ControlException(280, "Could not validate DSA key data.");
			}
		}
	}
}
