/*
 * Holds the RSA values that reader subclasses fill in and turns them into provider keys through
 * CreateKey, which each reader calls last; KeyType 1 marks RSA.
 */
using System;

namespace App.Tagging
{
	internal abstract class RsaKeyParserBase : KeyParserBase
	{
		protected internal BigNumber Modulus;

		protected internal BigNumber PublicExponent;

		protected internal BigNumber PrivateExponent;

		protected internal BigNumber Prime1;

		protected internal BigNumber Prime2;

		protected internal BigNumber Exponent1;

		protected internal BigNumber Exponent2;

		protected internal BigNumber Coefficient;

		protected internal RsaKeyParserBase()
		{
			this.Modulus = null;
			this.PublicExponent = null;
			this.PrivateExponent = null;
			this.Prime1 = null;
			this.Prime2 = null;
			this.Exponent1 = null;
			this.Exponent2 = null;
			this.Coefficient = null;
			this.KeyType = 1;
		}

		/// <summary>
		/// Needs the modulus and at least one exponent. Having e yields a public key in
		/// KeyParameters, and having d yields a private key in Key. Any provider failure becomes
		/// ControlException 280.
		/// </summary>
		protected internal void CreateKey(string password)
		{
			if (this.Modulus == null)
			{
				throw new ControlException(280, "RSA key data contained no modulus.");
			}
			if (this.PublicExponent == null && this.PrivateExponent == null)
			{
				throw new ControlException(280, "RSA key data contained no public or private values.");
			}
			try
			{
				AsymmetricProvider provider = KeyParserBase.CreateProvider("RSA", password);
				if (this.PublicExponent != null)
				{
					this.KeyParameters = provider.CreatePublicKey(new RsaPublicParameters(this.Modulus, this.PublicExponent));
				}
				if (this.PrivateExponent != null)
				{
					// With e, p and q known, any missing CRT values are computed. For example
					// p=11, q=3, d=7 gives dP=7, dQ=1 and qInv=4, since 3*4 mod 11 = 1.
					if (this.PublicExponent != null && this.Prime1 != null && this.Prime2 != null)
					{
						if (this.Exponent1 == null)
						{
							// Missing CRT exponents are derived as d mod (p - 1) and d mod (q - 1),
							// as used for raw keys without them.
							this.Exponent1 = this.PrivateExponent.Mod(this.Prime1.Subtract(BigNumber.One));
						}
						if (this.Exponent2 == null)
						{
							this.Exponent2 = this.PrivateExponent.Mod(this.Prime2.Subtract(BigNumber.One));
						}
						if (this.Coefficient == null)
						{
							// The coefficient is the inverse of q modulo p.
							this.Coefficient = this.Prime2.ModInverse(this.Prime1);
						}
						this.Key = provider.CreatePrivateKey(new RsaPrivateParameters(this.Modulus, this.PublicExponent, this.PrivateExponent, this.Prime1, this.Prime2, this.Exponent1, this.Exponent2, this.Coefficient));
					}
					else
					{
						// Without e or a prime, the private key is built from n and d alone.
						this.Key = provider.CreatePrivateKey(new RsaPrivateExponentParameters(this.Modulus, this.PrivateExponent));
					}
				}
			}
			catch (Exception)
			{
				throw new ControlException(280, "Could not validate RSA key data.");
			}
		}
	}
}
