/*
 * xUnit tests for the key readers. Each test builds keys from DER files or from blobs written by
 * the helpers here. It then checks the framework key, either by exporting its parameters or by
 * signing with one reader's private key and verifying with another reader's public key. Failing
 * input must raise ControlException with set messages. CreateKey on bare parser subclasses shows
 * the order of its part checks.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using App.Tagging;
using Xunit;

namespace ConnectorUI.Tests
{
	public class KeyReaderTests
	{
		/// <summary>
		/// The text that every sign-and-verify check uses.
		/// </summary>
		static readonly byte[] Message = Encoding.ASCII.GetBytes("signed text");

		/// <summary>
		/// Files come from a data folder next to the test assembly, so they must be copied to the
		/// output.
		/// </summary>
		internal static byte[] Data(string name)
		{
			return File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name));
		}

		// A uint32 big-endian word.
		static byte[] Word(int value)
		{
			// Word(256) gives {0, 0, 1, 0}.
			return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
		}

		// Raw private blob: header words, then each integer as a bit count and its bytes.
		static byte[] RawBlob(int headerWords, params byte[][] numbers)
		{
			var stream = new MemoryStream();
			// The header words carry no key part; each holds 7.
			for (int i = 0; i < headerWords; i++) stream.Write(Word(7), 0, 4);
			// The bit count is the byte length times eight, leading zeros included: a 128-byte
			// number gets 1024, written as {0, 0, 4, 0}.
			foreach (byte[] n in numbers) { stream.Write(Word(n.Length * 8), 0, 4); stream.Write(n, 0, n.Length); }
			return stream.ToArray();
		}

		// SSH public key blob: strings with a byte length.
		static byte[] SshBlob(params byte[][] strings)
		{
			var stream = new MemoryStream();
			// Unlike RawBlob, the prefix counts bytes: the seven-byte name "ssh-rsa" gets {0, 0,
			// 0, 7}.
			foreach (byte[] s in strings) { stream.Write(Word(s.Length), 0, 4); stream.Write(s, 0, s.Length); }
			return stream.ToArray();
		}

		static RSAParameters Rsa(KeyParserBase reader, bool priv)
		{
			// With priv set, the helper takes the private key from GetKey and exports its private
			// values. Otherwise it takes the public key from GetKeyParameters and exports it
			// without them.
			return ((RSA)(priv ? reader.GetKey().Algorithm : reader.GetKeyParameters().Algorithm)).ExportParameters(priv);
		}

		static DSAParameters Dsa(KeyParserBase reader, bool priv)
		{
			return ((DSA)(priv ? reader.GetKey().Algorithm : reader.GetKeyParameters().Algorithm)).ExportParameters(priv);
		}

		static void AssertSignsAndVerifies(KeyParserBase signer, KeyParserBase verifier)
		{
			// The signer's key type picks the scheme, so the signer and the verifier must be the
			// same kind.
			if (signer.GetKey().Algorithm is RSA)
			{
				byte[] sig = ((RSA)signer.GetKey().Algorithm).SignData(Message, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
				Assert.True(((RSA)verifier.GetKeyParameters().Algorithm).VerifyData(Message, sig, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
			}
			else
			{
				// DSA signs the SHA-1 hash itself, because CreateSignature takes a hash rather
				// than the message.
				byte[] hash = SHA1.Create().ComputeHash(Message);
				byte[] sig = ((DSA)signer.GetKey().Algorithm).CreateSignature(hash);
				Assert.True(((DSA)verifier.GetKeyParameters().Algorithm).VerifySignature(hash, sig));
			}
		}

		[Fact]
		public void RsaPrivateKeyReadsFromPkcs1AndPkcs8Der()
		{
			var pkcs1 = new RsaEncryptedPrivateKeyReader(Data("rsa-pkcs1.der"), null);
			// The same key in two DER layouts. Signing with one and verifying with the other, then
			// comparing D, shows that both readers built one key.
			var pkcs8 = new RsaEncryptedPrivateKeyReader(Data("rsa-pkcs8.der"), "");
			// The test expects 1 as the RSA key type.
			Assert.Equal(1, pkcs1.GetKeyType());
			AssertSignsAndVerifies(pkcs1, pkcs8);
			Assert.Equal(Rsa(pkcs1, true).D, Rsa(pkcs8, true).D);
		}

		[Fact]
		public void BytesThatAreNotDerAreReportedAsAWrongPassword()
		{
			var e = Assert.Throws<ControlException>(() => new RsaEncryptedPrivateKeyReader(Encoding.ASCII.GetBytes("not a key"), "pw"));
			// Undecodable input gets code 280 and the password message.
			Assert.Equal(280, e.GetCode());
			Assert.Equal("Error decoding key: password was incorrect.", e.Message);
			// A DER structure cut short fails while the key parts are read.
			byte[] cut = Data("rsa-pkcs1.der");
			// Cut to 200 bytes, the DER still starts readably but ends inside the key parts.
			Array.Resize(ref cut, 200);
			e = Assert.Throws<ControlException>(() => new RsaEncryptedPrivateKeyReader(cut, null));
			Assert.Equal("Error decoding key: password was incorrect.", e.Message);
			// A sequence whose first value is not an integer has an unknown layout.
			e = Assert.Throws<ControlException>(() => new RsaEncryptedPrivateKeyReader(new byte[] { 0x30, 6, 2, 1, 0, 4, 1, 5 }, null));
			// A readable sequence of the wrong shape gets a message different from the password
			// one.
			Assert.Equal("Unknown ASN.1 format for RSA key.", e.Message);
		}

		[Fact]
		public void RsaPublicKeyReadsFromSpkiAndPkcs1Der()
		{
			var priv = new RsaEncryptedPrivateKeyReader(Data("rsa-pkcs1.der"), null);
			foreach (string file in new[] { "rsa-spki.der", "rsa-pub-pkcs1.der" })
			{
				var pub = new RsaPublicKeyReader(Data(file), null);
				// A public-only reader has no private key.
				Assert.Null(pub.GetKey());
				AssertSignsAndVerifies(priv, pub);
			}
		}

		[Fact]
		public void RsaRawPrivateKeyDerivesCrtExponentsAndEqualsTheDerKey()
		{
			var der = new RsaEncryptedPrivateKeyReader(Data("rsa-pkcs1.der"), null);
			RSAParameters p = Rsa(der, true);
			// After one header word, the raw blob carries e, d, n, InverseQ, p and q, but no DP or
			// DQ. Their equality with the DER values therefore shows that the reader derived them.
			var raw = new RsaRawPrivateKeyReader(RawBlob(1, p.Exponent, p.D, p.Modulus, p.InverseQ, p.P, p.Q), null);
			RSAParameters q = Rsa(raw, true);
			Assert.Equal(p.Modulus, q.Modulus);
			Assert.Equal(p.D, q.D);
			Assert.Equal(p.DP, q.DP);
			Assert.Equal(p.DQ, q.DQ);
			Assert.Equal(p.InverseQ, q.InverseQ);
		}

		[Fact]
		public void RsaRawPublicKeyReadsAnSshBlobAfterItsName()
		{
			RSAParameters p = Rsa(new RsaEncryptedPrivateKeyReader(Data("rsa-pkcs1.der"), null), true);
			// The blob order is name, then e, then n.
			var decoder = new Asn1RawDecoder(SshBlob(Encoding.ASCII.GetBytes("ssh-rsa"), p.Exponent, p.Modulus));
			// The name is read off first; the reader then continues from the decoder's current
			// position.
			Assert.Equal("ssh-rsa", Encoding.ASCII.GetString(decoder.ReadString()));
			var pub = new RsaRawPublicKeyReader(decoder, null);
			Assert.Null(pub.GetKey());
			Assert.Equal(p.Modulus, Rsa(pub, false).Modulus);
			// A blob cut short inside the modulus is refused.
			Assert.Throws<ControlException>(() => new RsaRawPublicKeyReader(new Asn1RawDecoder(new byte[] { 0, 0, 0, 1, 3, 0, 0, 9 }), null));
		}

		[Fact]
		public void DsaPrivateKeyReadsFromPkcs8AndOpenSslDer()
		{
			var openssl = new DsaEncryptedPrivateKeyReader(Data("dsa-openssl.der"), null);
			var pkcs8 = new DsaEncryptedPrivateKeyReader(Data("dsa-pkcs8.der"), null);
			// The test expects 2 as the DSA key type.
			Assert.Equal(2, pkcs8.GetKeyType());
			// PKCS#8 holds no public value: y = g^x mod p gives the same one.
			Assert.Equal(Dsa(openssl, false).Y, Dsa(pkcs8, false).Y);
			// The PKCS#8 key signs and the OpenSSL key verifies, crossing the two layouts.
			AssertSignsAndVerifies(pkcs8, openssl);
			var e = Assert.Throws<ControlException>(() => new DsaEncryptedPrivateKeyReader(new byte[] { 1, 2, 3 }, null));
			Assert.Equal("Error decoding key: password was incorrect.", e.Message);
		}

		[Fact]
		public void DsaPublicKeyReadsFromSpkiDer()
		{
			// This reader takes the SPKI public key file and yields only a public key.
			var pub = new DsaPkcs8PrivateKeyReader(Data("dsa-spki.der"), null);
			Assert.Null(pub.GetKey());
			AssertSignsAndVerifies(new DsaEncryptedPrivateKeyReader(Data("dsa-openssl.der"), null), pub);
		}

		[Fact]
		public void DsaRawKeysReadPrivateAndSshBlobs()
		{
			DSAParameters p = Dsa(new DsaEncryptedPrivateKeyReader(Data("dsa-openssl.der"), null), true);
			// The raw private blob has two header words and the order p, g, q, y, x, while the SSH
			// blob below uses the order p, q, g, y.
			var priv = new DsaRawPrivateKeyReader(RawBlob(2, p.P, p.G, p.Q, p.Y, p.X), null);
			Assert.Equal(p.X, Dsa(priv, true).X);
			var decoder = new Asn1RawDecoder(SshBlob(Encoding.ASCII.GetBytes("ssh-dss"), p.P, p.Q, p.G, p.Y));
			decoder.ReadString();
			var pub = new DsaRawPublicKeyReader(decoder, null);
			AssertSignsAndVerifies(priv, pub);
			// A blob holding only p is refused.
			Assert.Throws<ControlException>(() => new DsaRawPrivateKeyReader(RawBlob(2, p.P), null));
		}

		/// <summary>
		/// Empty subclasses let the test set key parts directly and call CreateKey.
		/// </summary>
		internal sealed class RsaParts : RsaKeyParserBase { }

		internal sealed class DsaParts : DsaKeyParserBase { }

		[Fact]
		public void CreateKeyRefusesMissingOrRejectedParts()
		{
			var one = new BigNumber(1, new byte[] { 1 });
			var rsa = new RsaParts();
			// Checks run in this order: the modulus, then the presence of any exponent, then the
			// framework import.
			Assert.Equal("RSA key data contained no modulus.", Assert.Throws<ControlException>(() => rsa.CreateKey(null)).Message);
			// A modulus alone passes the first check and fails the second.
			rsa.Modulus = new BigNumber(1, new byte[] { 0, 0xC5 });
			Assert.Equal("RSA key data contained no public or private values.", Assert.Throws<ControlException>(() => rsa.CreateKey(null)).Message);
			// A private exponent with no public exponent and no primes: the framework rejects it.
			rsa.PrivateExponent = one;
			Assert.Equal("Could not validate RSA key data.", Assert.Throws<ControlException>(() => rsa.CreateKey(null)).Message);

			var dsa = new DsaParts();
			// P and G without Q fail the parameter check before any public or private value is
			// looked at.
			dsa.Prime = one;
			dsa.Generator = one;
			Assert.Equal("DSA key data is missing one or more parameters.", Assert.Throws<ControlException>(() => dsa.CreateKey(null)).Message);
			// All three domain values are now set, but there is neither X nor Y.
			dsa.SubgroupOrder = one;
			Assert.Equal("DSA key data contained no public or private values.", Assert.Throws<ControlException>(() => dsa.CreateKey(null)).Message);

			// Primes that do not divide the modulus: the framework rejects the key.
			DSAParameters p = Dsa(new DsaEncryptedPrivateKeyReader(Data("dsa-openssl.der"), null), true);
			dsa.Prime = new BigNumber(1, p.P);
			// Real P, G and Y with only Q replaced, so the parts no longer fit together and the
			// import fails.
			dsa.SubgroupOrder = new BigNumber(1, new byte[40]);
			dsa.Generator = new BigNumber(1, p.G);
			dsa.PublicValue = new BigNumber(1, p.Y);
			Assert.Equal("Could not validate DSA key data.", Assert.Throws<ControlException>(() => dsa.CreateKey(null)).Message);
		}
	}
}
