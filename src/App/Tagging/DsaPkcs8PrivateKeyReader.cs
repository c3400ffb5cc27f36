/*
 * Reads a DER DSA public key into p, q, g and y and builds it through CreateKey. No private value
 * is read, so only KeyParameters gets set. The parameters come from an algorithm-identifier
 * sequence when one is present, else inline, and y may be wrapped in a BIT STRING.
 */
using System;

namespace App.Tagging
{
	internal sealed class DsaPkcs8PrivateKeyReader : DsaKeyParserBase
	{
		internal DsaPkcs8PrivateKeyReader(byte[] keyDer, string password)
		{
			try
			{
				Asn1Decoder decoder = new Asn1Decoder(keyDer);
				Asn1Decoder domain = decoder;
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
				// The SEQUENCE tag bit marks an algorithm identifier whose OID is skipped; its
				// parameter sequence then supplies p, q and g.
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
				element = decoder.ReadElement();
				// A BIT STRING starts with a byte that counts unused bits, which is dropped before
				// the wrapped INTEGER is decoded.
				if ((decoder.GetTag() & 3) == 3)
				{
					decoder = new Asn1Decoder(ArrayHelper.CopyRange(element, 1, element.Length - 1));
					element = decoder.ReadElement();
				}
				if ((decoder.GetTag() & 2) != 2)
				{
					throw new ControlException(280, "Unknown ASN.1 format for DSA key.");
				}
				PublicValue = new BigNumber(1, element);
			}
			catch (Exception)
			{
				throw new ControlException(280, "Error decoding key: password was incorrect.");
			}
			CreateKey(password);
		}
	}
}
