/*
 * Plain holders for the key parts that a reader parsed, one class per key kind, which the
 * AsymmetricProvider overloads turn into framework keys. Fields are readonly and set once by the
 * constructor without checks, so a null part fails only when the provider uses it.
 */
namespace App.Tagging
{
	internal sealed class RsaPublicParameters
	{
		internal readonly BigNumber Modulus, Exponent;

		internal RsaPublicParameters(BigNumber n, BigNumber e)
		{
			this.Modulus = n;
			this.Exponent = e;
		}
	}

	internal sealed class RsaPrivateParameters
	{
		internal readonly BigNumber Modulus, PublicExponent, PrivateExponent, P, Q, DP, DQ, InverseQ;

		internal RsaPrivateParameters(BigNumber n, BigNumber e, BigNumber d, BigNumber p, BigNumber q, BigNumber dp, BigNumber dq, BigNumber qinv)
		{
			this.Modulus = n;
			this.PublicExponent = e;
			this.PrivateExponent = d;
			this.P = p;
			this.Q = q;
			this.DP = dp;
			this.DQ = dq;
			this.InverseQ = qinv;
		}
	}

	internal sealed class RsaPrivateExponentParameters
	{
		internal readonly BigNumber Modulus, PrivateExponent;

		internal RsaPrivateExponentParameters(BigNumber n, BigNumber d)
		{
			this.Modulus = n;
			this.PrivateExponent = d;
		}
	}

	internal sealed class DsaPublicParameters
	{
		internal readonly BigNumber Y, P, Q, G;

		/// <summary>
		/// The public value y comes first in the arguments, ahead of the domain values p, q and g.
		/// </summary>
		internal DsaPublicParameters(BigNumber y, BigNumber p, BigNumber q, BigNumber g)
		{
			this.Y = y;
			this.P = p;
			this.Q = q;
			this.G = g;
		}
	}

	internal sealed class DsaPrivateParameters
	{
		internal readonly BigNumber X, P, Q, G;

		/// <summary>
		/// Only the private value x is held; the provider derives y from it.
		/// </summary>
		internal DsaPrivateParameters(BigNumber x, BigNumber p, BigNumber q, BigNumber g)
		{
			this.X = x;
			this.P = p;
			this.Q = q;
			this.G = g;
		}
	}
}
