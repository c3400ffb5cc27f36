/*
 * Turns parsed RSA and DSA key parts into framework algorithm objects, wrapped as KeyParameters
 * for a public key or KeyMaterial for a private one. Each CreatePublicKey or CreatePrivateKey
 * overload copies the BigNumber parts into RSAParameters or DSAParameters. It sizes each byte
 * array from the modulus, or from P and Q, and hands the result to an Import overload. Import
 * makes an instance from the provider's algorithm name and imports the parts. The DSA private path
 * computes the public value itself, because its parts carry none.
 */
using System.Security.Cryptography;

namespace App.Tagging
{
	/// <summary>
	/// Builds framework RSA and DSA keys from parsed key parts; the framework rejects parts that
	/// do not form a key.
	/// </summary>
	internal sealed class AsymmetricProvider
	{
		/// <summary>
		/// Name passed to AsymmetricAlgorithm.Create. It must yield an RSA for the RSA paths and a
		/// DSA for the DSA paths, or the cast in Import throws.
		/// </summary>
		private readonly string algorithm;

		private readonly string password;

		private AsymmetricProvider(string algorithm, string password)
		{
			this.algorithm = algorithm;
			this.password = password;
		}

		internal static AsymmetricProvider Create(string algorithm)
		{
			return new AsymmetricProvider(algorithm, null);
		}

		internal static AsymmetricProvider Create(string algorithm, string password)
		{
			return new AsymmetricProvider(algorithm, password);
		}

		private AsymmetricAlgorithm Import(RSAParameters parameters)
		{
			RSA rsa = (RSA)AsymmetricAlgorithm.Create(this.algorithm);
			// ImportParameters throws when the framework rejects the parts, so no half-built key
			// is ever wrapped.
			rsa.ImportParameters(parameters);
			return rsa;
		}

		private AsymmetricAlgorithm Import(DSAParameters parameters)
		{
			DSA dsa = (DSA)AsymmetricAlgorithm.Create(this.algorithm);
			dsa.ImportParameters(parameters);
			return dsa;
		}

		/// <summary>
		/// G and Y are sized to P's byte length, as the framework expects. P and Q keep their own
		/// length.
		/// </summary>
		private static DSAParameters Domain(BigNumber p, BigNumber q, BigNumber g, BigNumber y)
		{
			DSAParameters parameters = new DSAParameters();
			parameters.P = p.ToBytes(0);
			parameters.Q = q.ToBytes(0);
			parameters.G = g.ToBytes(parameters.P.Length);
			parameters.Y = y.ToBytes(parameters.P.Length);
			return parameters;
		}

		internal KeyParameters CreatePublicKey(RsaPublicParameters key)
		{
			RSAParameters parameters = new RSAParameters();
			parameters.Modulus = key.Modulus.ToBytes(0);
			parameters.Exponent = key.Exponent.ToBytes(0);
			return new KeyParameters(Import(parameters));
		}

		internal KeyParameters CreatePublicKey(DsaPublicParameters key)
		{
			return new KeyParameters(Import(Domain(key.P, key.Q, key.G, key.Y)));
		}

		internal KeyMaterial CreatePrivateKey(RsaPrivateParameters key)
		{
			RSAParameters parameters = new RSAParameters();
			parameters.Modulus = key.Modulus.ToBytes(0);
			// Half the modulus length, rounded up: a 256-byte modulus gives 128 and a 129-byte one
			// gives 65. The framework expects P, Q, DP, DQ and InverseQ at this length, and D at
			// the full modulus length.
			int half = (parameters.Modulus.Length + 1) / 2;
			parameters.Exponent = key.PublicExponent.ToBytes(0);
			parameters.D = key.PrivateExponent.ToBytes(parameters.Modulus.Length);
			parameters.P = key.P.ToBytes(half);
			parameters.Q = key.Q.ToBytes(half);
			parameters.DP = key.DP.ToBytes(half);
			parameters.DQ = key.DQ.ToBytes(half);
			parameters.InverseQ = key.InverseQ.ToBytes(half);
			return new KeyMaterial(Import(parameters));
		}

		internal KeyMaterial CreatePrivateKey(RsaPrivateExponentParameters key)
		{
			RSAParameters parameters = new RSAParameters();
			parameters.Modulus = key.Modulus.ToBytes(0);
			// Only the modulus and the private exponent reach the framework here; there is no
			// public exponent and there are no primes.
			parameters.D = key.PrivateExponent.ToBytes(parameters.Modulus.Length);
			return new KeyMaterial(Import(parameters));
		}

		internal KeyMaterial CreatePrivateKey(DsaPrivateParameters key)
		{
			// y = g^x mod p rebuilds the public value, so the private key can also verify.
			DSAParameters parameters = Domain(key.P, key.Q, key.G, key.G.ModPow(key.X, key.P));
			// X is sized to Q's byte length.
			parameters.X = key.X.ToBytes(parameters.Q.Length);
			return new KeyMaterial(Import(parameters));
		}
	}

	/// <summary>
	/// The public key that the provider built, for verifying.
	/// </summary>
	internal sealed class KeyParameters
	{
		/// <summary>
		/// The imported RSA or DSA instance; users cast it back to the concrete type.
		/// </summary>
		internal readonly AsymmetricAlgorithm Algorithm;

		internal KeyParameters(AsymmetricAlgorithm algorithm)
		{
			this.Algorithm = algorithm;
		}
	}

	/// <summary>
	/// The private key that the provider built, for signing.
	/// </summary>
	internal sealed class KeyMaterial
	{
		internal readonly AsymmetricAlgorithm Algorithm;

		internal KeyMaterial(AsymmetricAlgorithm algorithm)
		{
			this.Algorithm = algorithm;
		}
	}
}
