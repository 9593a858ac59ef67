/*
 * Does all of its work in the constructor and keeps both the given buffer and its GZip
 * counterpart, so both forms and the compressed length are available afterwards.
 */
using System.IO;
using System.IO.Compression;

namespace GarteTo.DataModel.Serialization
{
	/// <summary>
	/// Compresses or decompresses a buffer with GZip.
	/// </summary>
	[ExcludeDocumentation]
	public sealed class ZipBuffer
	{
		private byte[] compressedBuffer;
		private byte[] uncompressedBuffer;

		public ZipBuffer(byte[] buffer, CompressionMode mode)
		{
			if (mode == CompressionMode.Compress)
			{
				uncompressedBuffer = buffer;
				MemoryStream output = new MemoryStream();
				// Disposing the GZip stream writes its last block and closes output. ToArray still
				// works on a closed MemoryStream.
				using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
					zip.Write(buffer, 0, buffer.Length);
				compressedBuffer = output.ToArray();
			}
			else
			{
				compressedBuffer = buffer;
				MemoryStream output = new MemoryStream();
				using (GZipStream zip = new GZipStream(new MemoryStream(buffer), CompressionMode.Decompress))
					zip.CopyTo(output);
				uncompressedBuffer = output.ToArray();
			}
		}

		public byte[] CompressedBuffer
		{
			get { return compressedBuffer; }
		}

		public long CompressedLength
		{
			get { return compressedBuffer.Length; }
		}

		public byte[] UncompressedBuffer
		{
			get { return uncompressedBuffer; }
		}
	}
}
