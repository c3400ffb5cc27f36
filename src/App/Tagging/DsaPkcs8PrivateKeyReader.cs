using System;

namespace App.Tagging
{
	internal sealed class DsaPkcs8PrivateKeyReader : DsaKeyParserBase
	{
		internal DsaPkcs8PrivateKeyReader(byte[] keyDer, string password)
		{
			try
			{
				// Same structure as the encrypted reader, but the key part holds only the public
				// value.
				Asn1Decoder wa = new Asn1Decoder(keyDer);
				Asn1Decoder wa2 = wa;
				byte[] l1 = null;
				try
				{
					wa.wc();
					l1 = wa.wj();
				}
				catch (Exception)
				{
					throw new ControlException(280, "Error decoding key: password was incorrect.");
				}
				if ((wa.ww() & 16) == 16)
				{
					Asn1Decoder pro = new Asn1Decoder(l1);
					pro.wr();
					wa2 = new Asn1Decoder(pro.wj());
					l1 = wa2.wj();
				}
				if ((wa2.ww() & 2) != 2)
				{
					throw new ControlException(280, "Unknown ASN.1 format for DSA key.");
				}
				Prime = new BigNumber(1, l1);
				SubgroupOrder = new BigNumber(1, wa2.wj());
				Generator = new BigNumber(1, wa2.wj());
				l1 = wa.wj();
				// With both low bits set, the leading byte is dropped before decoding the inner
				// value.
				if ((wa.ww() & 3) == 3)
				{
					wa = new Asn1Decoder(ArrayHelper.CopyRange(l1, 1, (int)l1.Length - 1));
					l1 = wa.wj();
				}
				if ((wa.ww() & 2) != 2)
				{
					throw new ControlException(280, "Unknown ASN.1 format for DSA key.");
				}
				// No private value is read, so CreateKey yields public parameters only.
				PublicValue = new BigNumber(1, l1);
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			CreateKey(password);
		}
	}
}
