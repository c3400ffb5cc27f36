using System;
using System.Numerics;

namespace App.Tagging
{
	/// <summary>
	/// Non-negative big integer read from big-endian unsigned bytes.
	/// </summary>
	internal sealed class BigNumber
	{
		internal static readonly BigNumber One = new BigNumber(BigInteger.One);

		private readonly BigInteger value;

		private BigNumber(BigInteger value)
		{
			this.value = value;
		}

		/// <summary>
		/// Sign 1 with big-endian unsigned magnitude; a leading 0x00 is allowed.
		/// </summary>
		internal BigNumber(int sign, byte[] magnitude)
		{
			byte[] little = new byte[magnitude.Length + 1];
			for (int i = 0; i < magnitude.Length; i++)
			{
				little[i] = magnitude[magnitude.Length - 1 - i];
			}
			this.value = sign < 0 ? -new BigInteger(little) : new BigInteger(little);
		}

		/// <summary>
		/// this^e mod m.
		/// </summary>
		internal BigNumber ModPow(BigNumber e, BigNumber m)
		{
			return new BigNumber(BigInteger.ModPow(this.value, e.value, m.value));
		}

		internal BigNumber Mod(BigNumber m)
		{
			return new BigNumber(BigInteger.Remainder(this.value, m.value));
		}

		internal BigNumber Subtract(BigNumber x)
		{
			return new BigNumber(this.value - x.value);
		}

		/// <summary>
		/// Inverse of this mod m, by the extended Euclidean algorithm.
		/// </summary>
		internal BigNumber ModInverse(BigNumber m)
		{
			BigInteger r0 = m.value, r1 = BigInteger.Remainder(this.value, m.value);
			BigInteger t0 = BigInteger.Zero, t1 = BigInteger.One;
			while (!r1.IsZero)
			{
				BigInteger q = BigInteger.Divide(r0, r1);
				BigInteger r2 = r0 - q * r1;
				r0 = r1;
				r1 = r2;
				BigInteger t2 = t0 - q * t1;
				t0 = t1;
				t1 = t2;
			}
			if (!r0.IsOne)
			{
				throw new ArithmeticException("Value has no inverse.");
			}
			return new BigNumber(t0.Sign < 0 ? t0 + m.value : t0);
		}

		/// <summary>
		/// Big-endian unsigned bytes, left-padded with zeros to at least size bytes.
		/// </summary>
		internal byte[] ToBytes(int size)
		{
			byte[] little = this.value.ToByteArray();
			int length = little.Length;
			while (length > 1 && little[length - 1] == 0)
			{
				length--;
			}
			byte[] result = new byte[Math.Max(size, length)];
			for (int i = 0; i < length; i++)
			{
				result[result.Length - 1 - i] = little[i];
			}
			return result;
		}
	}
}
