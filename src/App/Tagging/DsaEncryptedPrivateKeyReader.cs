using System;

namespace App.Tagging
{
	internal sealed class DsaEncryptedPrivateKeyReader : DsaKeyParserBase
	{
		internal DsaEncryptedPrivateKeyReader(byte[] keyDer, string password)
		{
			try
			{
				// The outer try maps any decoding failure, including the format errors below, to
				// the wrong-password message.
				Asn1Decoder wa = new Asn1Decoder(keyDer);
				Asn1Decoder wa2 = wa;
				try
				{
					wa.wc();
					wa.wo();
				}
				catch (Exception)
				{
					throw new ControlException(280, "Error decoding key: password was incorrect.");
				}
				byte[] l2 = wa.wj();
				// With the 16 bit set, the domain parameters come from the second element of the
				// nested structure, read by a separate decoder.
				if ((wa.ww() & 16) == 16)
				{
					Asn1Decoder pro = new Asn1Decoder(l2);
					pro.wr();
					wa2 = new Asn1Decoder(pro.wj());
					l2 = wa2.wj();
				}
				if ((wa2.ww() & 2) != 2)
				{
					throw new ControlException(280, "Unknown ASN.1 format for DSA key.");
				}
				// Domain parameters are read as prime, subgroup order, generator.
				Prime = new BigNumber(1, l2);
				SubgroupOrder = new BigNumber(1, wa2.wj());
				Generator = new BigNumber(1, wa2.wj());
				byte[] numArray = wa.wj();
				if ((wa.ww() & 4) == 4)
				{
					wa = new Asn1Decoder(numArray);
					numArray = wa.wj();
				}
				if ((wa.ww() & 2) != 2)
				{
					throw new ControlException(280, "Unknown ASN.1 format for DSA key.");
				}
				// When a further element follows, the current one is the public value and the next
				// one the private value; otherwise only the private value is present.
				if (wa.wp())
				{
					PublicValue = new BigNumber(1, numArray);
					numArray = wa.wj();
					if ((wa.ww() & 2) != 2)
					{
						throw new ControlException(280, "Unknown ASN.1 format for DSA key.");
					}
				}
				PrivateValue = new BigNumber(1, numArray);
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			CreateKey(password);
		}
	}
}
