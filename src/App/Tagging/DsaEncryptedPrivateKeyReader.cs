/*
 * Parses DER DSA private-key data into p, q, g, an optional public value y and the private value
 * x, then hands them to CreateKey. Any decode failure, even a malformed layout, is reported as
 * ControlException 280 with the wrong-password message.
 */
using System;

namespace App.Tagging
{
	internal sealed class DsaEncryptedPrivateKeyReader : DsaKeyParserBase
	{
		internal DsaEncryptedPrivateKeyReader(byte[] keyDer, string password)
		{
			try
			{
				Asn1Decoder decoder = new Asn1Decoder(keyDer);
				Asn1Decoder domain = decoder;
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
				// A tag with the SEQUENCE bit (16) marks an algorithm identifier: its OID is
				// skipped and its parameter sequence supplies p, q and g. Otherwise the parameters
				// follow inline in the outer sequence.
				if ((decoder.GetTag() & 16) == 16)
				{
					Asn1Decoder algorithm = new Asn1Decoder(element);
					algorithm.ReadOid();
					domain = new Asn1Decoder(algorithm.ReadElement());
					element = domain.ReadElement();
				}
				if ((domain.GetTag() & 2) != 2)
				{
					throw new ControlException(280, "Unknown ASN.1 format for DSA key.");
				}
				Prime = new BigNumber(1, element);
				SubgroupOrder = new BigNumber(1, domain.ReadElement());
				Generator = new BigNumber(1, domain.ReadElement());
				byte[] value = decoder.ReadElement();
				// An OCTET STRING tag means the key integer is wrapped one level deeper, so it is
				// decoded again from the inner bytes.
				if ((decoder.GetTag() & 4) == 4)
				{
					decoder = new Asn1Decoder(value);
					value = decoder.ReadElement();
				}
				if ((decoder.GetTag() & 2) != 2)
				{
					throw new ControlException(280, "Unknown ASN.1 format for DSA key.");
				}
				// If another element follows, the one just read was y and the last one is x. With
				// a single integer, y stays null for CreateKey to derive.
				if (decoder.HasMore())
				{
					PublicValue = new BigNumber(1, value);
					value = decoder.ReadElement();
					if ((decoder.GetTag() & 2) != 2)
					{
						throw new ControlException(280, "Unknown ASN.1 format for DSA key.");
					}
				}
				PrivateValue = new BigNumber(1, value);
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			CreateKey(password);
		}
	}
}
