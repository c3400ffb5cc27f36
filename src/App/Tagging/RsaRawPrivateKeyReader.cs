/*
 * Reads a raw binary RSA private key. One leading 32-bit value is skipped, then e, d, n, qInv, p
 * and q follow in that order.
 */
using System;

namespace App.Tagging
{
	internal sealed class RsaRawPrivateKeyReader : RsaKeyParserBase
	{
		public RsaRawPrivateKeyReader(byte[] pvk, string password)
		{
			try
			{
				Asn1RawDecoder decoder = new Asn1RawDecoder(pvk);
				decoder.ReadUInt32();
				PublicExponent = new BigNumber(1, decoder.ReadInteger());
				PrivateExponent = new BigNumber(1, decoder.ReadInteger());
				Modulus = new BigNumber(1, decoder.ReadInteger());
				Coefficient = new BigNumber(1, decoder.ReadInteger());
				Prime1 = new BigNumber(1, decoder.ReadInteger());
				Prime2 = new BigNumber(1, decoder.ReadInteger());
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			// dP and dQ are not read, so CreateKey derives them from d, p and q.
			CreateKey(password);
		}
	}
}
