/*
 * Reads a raw binary DSA private key. Two leading 32-bit values are skipped, then p, g, q, y and x
 * follow in that order, with g before q, before CreateKey builds both keys.
 */
using System;

namespace App.Tagging
{
	internal sealed class DsaRawPrivateKeyReader : DsaKeyParserBase
	{
		public DsaRawPrivateKeyReader(byte[] binkey, string password)
		{
			Asn1RawDecoder decoder = new Asn1RawDecoder(binkey);
			try
			{
				decoder.ReadUInt32();
				decoder.ReadUInt32();
				Prime = new BigNumber(1, decoder.ReadInteger());
				Generator = new BigNumber(1, decoder.ReadInteger());
				SubgroupOrder = new BigNumber(1, decoder.ReadInteger());
				PublicValue = new BigNumber(1, decoder.ReadInteger());
				PrivateValue = new BigNumber(1, decoder.ReadInteger());
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			CreateKey(password);
		}
	}
}
