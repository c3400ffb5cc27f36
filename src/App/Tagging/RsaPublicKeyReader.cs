using System;

namespace App.Tagging
{
	internal sealed class RsaPublicKeyReader : RsaKeyParserBase
	{
		public RsaPublicKeyReader(byte[] keyDer, string password)
		{
			// Same wrong-password mapping as the private readers, even though no decryption is
			// involved in reading public data.
			Asn1Decoder wa = new Asn1Decoder(keyDer);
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
				pro.wY();
				l1 = wa.wj();
			}
			// When both low bits are set, the first byte of the value is dropped and the rest
			// decoded as a new structure holding the key.
			if ((wa.ww() & 3) == 3)
			{
				wa = new Asn1Decoder(ArrayHelper.CopyRange(l1, 1, (int)l1.Length - 1));
				wa.wc();
				l1 = wa.wj();
			}
			if ((wa.ww() & 2) != 2)
			{
				throw new ControlException(280, "Unknown ASN.1 format for RSA key.");
			}
			try
			{
				// Only modulus and public exponent are read; CreateKey then builds public
				// parameters only.
				Modulus = new BigNumber(1, l1);
				PublicExponent = new BigNumber(1, wa.wj());
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			CreateKey(password);
		}
	}
}
