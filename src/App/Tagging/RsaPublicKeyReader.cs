/*
 * Reads an RSA public key, either as a bare sequence of n and e or wrapped in an algorithm
 * identifier and a BIT STRING, and builds a public-only key through CreateKey.
 */
using System;

namespace App.Tagging
{
	internal sealed class RsaPublicKeyReader : RsaKeyParserBase
	{
		public RsaPublicKeyReader(byte[] keyDer, string password)
		{
			Asn1Decoder decoder = new Asn1Decoder(keyDer);
			byte[] element = null;
			try
			{
				decoder.ReadSequence();
				element = decoder.ReadElement();
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			// A first element tagged SEQUENCE is an algorithm identifier. It is stepped over so
			// that the next outer element, the key bits, is examined.
			if ((decoder.GetTag() & 16) == 16)
			{
				Asn1Decoder algorithm = new Asn1Decoder(element);
				algorithm.ReadOid();
				algorithm.SkipParameters();
				element = decoder.ReadElement();
			}
			// The leading unused-bits byte of the BIT STRING is dropped, and the wrapped sequence
			// is opened to reach n.
			if ((decoder.GetTag() & 3) == 3)
			{
				decoder = new Asn1Decoder(ArrayHelper.CopyRange(element, 1, element.Length - 1));
				decoder.ReadSequence();
				element = decoder.ReadElement();
			}
			if ((decoder.GetTag() & 2) != 2)
			{
				throw new ControlException(280, "Unknown ASN.1 format for RSA key.");
			}
			try
			{
				Modulus = new BigNumber(1, element);
				PublicExponent = new BigNumber(1, decoder.ReadElement());
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			CreateKey(password);
		}
	}
}
