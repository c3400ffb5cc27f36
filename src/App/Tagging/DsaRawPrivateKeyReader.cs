using System;

namespace App.Tagging
{
	internal sealed class DsaRawPrivateKeyReader : DsaKeyParserBase
	{
		public DsaRawPrivateKeyReader(byte[] binkey, string password)
		{
			Asn1RawDecoder wa = new Asn1RawDecoder(binkey);
			try
			{
				// Two header reads precede the values; note the generator comes before the
				// subgroup order in this layout.
				wa.wo();
				wa.wo();
				Prime = new BigNumber(1, wa.wj());
				Generator = new BigNumber(1, wa.wj());
				SubgroupOrder = new BigNumber(1, wa.wj());
				PublicValue = new BigNumber(1, wa.wj());
				PrivateValue = new BigNumber(1, wa.wj());
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			CreateKey(password);
		}
	}
}
