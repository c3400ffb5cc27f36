/*
 * Reads p, q, g and y from a decoder the caller has already positioned, then builds a public-only
 * DSA key through CreateKey; read errors become ControlException 280.
 */
using System;

namespace App.Tagging
{
	internal sealed class DsaRawPublicKeyReader : DsaKeyParserBase
	{
		public DsaRawPublicKeyReader(Asn1RawDecoder decoder, string password)
		{
			try
			{
				Prime = new BigNumber(1, decoder.ReadString());
				SubgroupOrder = new BigNumber(1, decoder.ReadString());
				Generator = new BigNumber(1, decoder.ReadString());
				PublicValue = new BigNumber(1, decoder.ReadString());
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			CreateKey(password);
		}
	}
}
