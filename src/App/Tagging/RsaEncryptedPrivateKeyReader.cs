/*
 * Parses DER RSA private-key data, where the RSA integers may sit inside an OCTET STRING after an
 * algorithm identifier. It reads n, e, d, p, q, dP, dQ and qInv in order before CreateKey builds
 * both keys.
 */
using System;

namespace App.Tagging
{
	internal sealed class RsaEncryptedPrivateKeyReader : RsaKeyParserBase
	{
		public RsaEncryptedPrivateKeyReader(byte[] keyDer, string password)
		{
			Asn1Decoder decoder = new Asn1Decoder(keyDer);
			try
			{
				decoder.ReadSequence();
				decoder.SkipElement();
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			byte[] element = decoder.ReadElement();
			// After an algorithm identifier, the OID and its parameters are skipped on a separate
			// decoder and the next outer element is read. An OCTET STRING there holds an inner
			// sequence whose first element is skipped to reach the modulus.
			if ((decoder.GetTag() & 16) == 16)
			{
				Asn1Decoder algorithm = new Asn1Decoder(element);
				algorithm.ReadOid();
				algorithm.SkipParameters();
				element = decoder.ReadElement();
				if ((decoder.GetTag() & 4) == 4)
				{
					decoder = new Asn1Decoder(element);
					decoder.ReadSequence();
					decoder.SkipElement();
					element = decoder.ReadElement();
				}
			}
			// Without an identifier, the modulus is the element already read from the outer
			// sequence.
			if ((decoder.GetTag() & 2) != 2)
			{
				throw new ControlException(280, "Unknown ASN.1 format for RSA key.");
			}
			try
			{
				Modulus = new BigNumber(1, element);
				PublicExponent = new BigNumber(1, decoder.ReadElement());
				PrivateExponent = new BigNumber(1, decoder.ReadElement());
				Prime1 = new BigNumber(1, decoder.ReadElement());
				Prime2 = new BigNumber(1, decoder.ReadElement());
				Exponent1 = new BigNumber(1, decoder.ReadElement());
				Exponent2 = new BigNumber(1, decoder.ReadElement());
				Coefficient = new BigNumber(1, decoder.ReadElement());
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			CreateKey(password);
		}
	}
}
