/*
 * Reads e and then n from a decoder the caller has already positioned, and builds a public-only
 * RSA key through CreateKey.
 */
using System;

namespace App.Tagging
{
	internal sealed class RsaRawPublicKeyReader : RsaKeyParserBase
	{
		public RsaRawPublicKeyReader(Asn1RawDecoder decoder, string password)
		{
			try
			{
				PublicExponent = new BigNumber(1, decoder.ReadString());
				Modulus = new BigNumber(1, decoder.ReadString());
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			CreateKey(password);
		}
	}
}
