using System;

namespace App.Tagging
{
	/// <summary>
	/// DER reader over one buffer; ReadElement() reads the next element and GetTag() gives its tag.
	/// </summary>
	internal sealed class Asn1Decoder
	{
		private readonly byte[] data;

		private int position;

		private int end;

		private int tag;

		public Asn1Decoder(byte[] data)
		{
			this.data = data;
			this.position = 0;
			this.end = data.Length;
			this.tag = 0;
		}

		/// <summary>
		/// Reads a tag and length; the position is left at the start of the contents.
		/// </summary>
		private int ReadHeader(out int length)
		{
			if (this.position + 2 > this.end)
			{
				throw new FormatException("ASN.1 data is truncated.");
			}
			int t = this.data[this.position++];
			length = this.data[this.position++];
			if (length > 0x80 && length <= 0x84)
			{
				int count = length & 0x7F;
				if (this.position + count > this.end)
				{
					throw new FormatException("ASN.1 data is truncated.");
				}
				length = 0;
				for (int i = 0; i < count; i++)
				{
					length = (length << 8) | this.data[this.position++];
				}
			}
			else if (length >= 0x80)
			{
				throw new FormatException("Unsupported ASN.1 length.");
			}
			if (length < 0 || length > this.end - this.position)
			{
				throw new FormatException("ASN.1 data is truncated.");
			}
			return t;
		}

		/// <summary>
		/// Reads a SEQUENCE header and steps into its contents.
		/// </summary>
		internal void ReadSequence()
		{
			int length;
			if (ReadHeader(out length) != 0x30)
			{
				throw new FormatException("ASN.1 SEQUENCE expected.");
			}
			this.end = this.position + length;
		}

		/// <summary>
		/// Reads and skips one element.
		/// </summary>
		internal void SkipElement()
		{
			ReadElement();
		}

		internal byte[] ReadElement()
		{
			int length;
			this.tag = ReadHeader(out length);
			byte[] content = ArrayHelper.CopyRange(this.data, this.position, length);
			this.position += length;
			return content;
		}

		internal int GetTag()
		{
			return this.tag;
		}

		/// <summary>
		/// Reads the OBJECT IDENTIFIER of an AlgorithmIdentifier.
		/// </summary>
		internal byte[] ReadOid()
		{
			byte[] oid = ReadElement();
			if (this.tag != 0x06)
			{
				throw new FormatException("ASN.1 OBJECT IDENTIFIER expected.");
			}
			return oid;
		}

		/// <summary>
		/// Skips the parameters of an AlgorithmIdentifier, when present.
		/// </summary>
		internal void SkipParameters()
		{
			if (HasMore())
			{
				ReadElement();
			}
		}

		internal bool HasMore()
		{
			return this.position < this.end;
		}
	}
}
