using System;

namespace App.Tagging
{
	internal sealed class RsaRawPrivateKeyReader : RsaKeyParserBase
	{
		public RsaRawPrivateKeyReader(byte[] pvk, string password)
		{
			try
			{
				// This raw layout stores exponents before the modulus and the coefficient before
				// the primes; the CRT exponents are absent and get derived in CreateKey.
				Asn1RawDecoder wa = new Asn1RawDecoder(pvk);
				wa.wo();
				PublicExponent = new BigNumber(1, wa.wj());
				PrivateExponent = new BigNumber(1, wa.wj());
				Modulus = new BigNumber(1, wa.wj());
				Coefficient = new BigNumber(1, wa.wj());
				Prime1 = new BigNumber(1, wa.wj());
				Prime2 = new BigNumber(1, wa.wj());
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			CreateKey(password);
		}
	}
}
