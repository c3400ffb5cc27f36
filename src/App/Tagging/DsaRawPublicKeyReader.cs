using System;

namespace App.Tagging
{
	internal sealed class DsaRawPublicKeyReader : DsaKeyParserBase
	{
		public DsaRawPublicKeyReader(Asn1RawDecoder wa, string password)
		{
			try
			{
				// The caller positions the decoder; values are read in prime, subgroup order,
				// generator, public value order.
				Prime = new BigNumber(1, wa.wu());
				SubgroupOrder = new BigNumber(1, wa.wu());
				Generator = new BigNumber(1, wa.wu());
				PublicValue = new BigNumber(1, wa.wu());
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			CreateKey(password);
		}
	}
}
