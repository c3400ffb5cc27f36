using System;

namespace App.Tagging
{
	/// <summary>
	/// Big-endian SSH-style buffer of uint32 words, bit-counted integers and length-prefixed
	/// strings.
	/// </summary>
	internal sealed class Asn1RawDecoder
	{
		private readonly byte[] data;

		private int position;

		public Asn1RawDecoder(byte[] data)
		{
			this.data = data;
			this.position = 0;
		}

		/// <summary>
		/// Reads a uint32 header word.
		/// </summary>
		internal int ReadUInt32()
		{
			if (this.position + 4 > this.data.Length)
			{
				throw new FormatException("Key data is truncated.");
			}
			int value = (this.data[this.position] << 24) | (this.data[this.position + 1] << 16) | (this.data[this.position + 2] << 8) | this.data[this.position + 3];
			this.position += 4;
			return value;
		}

		private byte[] Read(int count)
		{
			if (count < 0 || count > this.data.Length - this.position)
			{
				throw new FormatException("Key data is truncated.");
			}
			byte[] result = ArrayHelper.CopyRange(this.data, this.position, count);
			this.position += count;
			return result;
		}

		/// <summary>
		/// Reads an integer stored as a uint32 bit count, then (bits + 7) / 8 bytes.
		/// </summary>
		internal byte[] ReadInteger()
		{
			int bits = ReadUInt32();
			return Read((int)(((uint)bits + 7) / 8));
		}

		/// <summary>
		/// Reads an SSH string: a uint32 byte length, then the bytes.
		/// </summary>
		internal byte[] ReadString()
		{
			return Read(ReadUInt32());
		}
	}
}
