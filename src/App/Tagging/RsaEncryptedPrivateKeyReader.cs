using System;

namespace App.Tagging
{
	internal sealed class RsaEncryptedPrivateKeyReader : RsaKeyParserBase
	{
		public RsaEncryptedPrivateKeyReader(byte[] keyDer, string password)
		{
			// Every failure before the key parts are read is reported as a wrong password, since a
			// bad decryption shows up here as malformed data.
			Asn1Decoder wa = new Asn1Decoder(keyDer);
			try
			{
				wa.wc();
				wa.wo();
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			byte[] l3 = wa.wj();
			// A set 16 bit means a nested structure; its first element is read and skipped, and
			// the next element of the outer decoder becomes the candidate.
			if ((wa.ww() & 16) == 16)
			{
				Asn1Decoder pro = new Asn1Decoder(l3);
				pro.wr();
				pro.wY();
				l3 = wa.wj();
				if ((wa.ww() & 4) == 4)
				{
					wa = new Asn1Decoder(l3);
					wa.wc();
					wa.wo();
					l3 = wa.wj();
				}
			}
			// Only a value with the 2 bit set is accepted as the modulus.
			if ((wa.ww() & 2) != 2)
			{
				throw new ControlException(280, "Unknown ASN.1 format for RSA key.");
			}
			try
			{
				// Private parts are read in fixed order: modulus, public exponent, private
				// exponent, both primes, both CRT exponents, coefficient.
				Modulus = new BigNumber(1, l3);
				PublicExponent = new BigNumber(1, wa.wj());
				PrivateExponent = new BigNumber(1, wa.wj());
				Prime1 = new BigNumber(1, wa.wj());
				Prime2 = new BigNumber(1, wa.wj());
				Exponent1 = new BigNumber(1, wa.wj());
				Exponent2 = new BigNumber(1, wa.wj());
				Coefficient = new BigNumber(1, wa.wj());
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			CreateKey(password);
		}
	}
}
