// Stand-in for J#'s class library (vjslib.dll): the java.io streams that wr_Lib1 calls,
// over System.IO streams. Java's byte is C#'s sbyte; read returns -1 at the end.
using System;
using System.IO;

namespace java.io
{
	// Java's byte[] and C#'s byte[] hold the same bits; the runtime wants a copy between them.
	internal static class Bytes
	{
		internal static byte[] From(sbyte[] b)
		{
			byte[] copy = new byte[b.Length];
			Buffer.BlockCopy(b, 0, copy, 0, b.Length);
			return copy;
		}
		internal static sbyte[] To(byte[] b)
		{
			sbyte[] copy = new sbyte[b.Length];
			Buffer.BlockCopy(b, 0, copy, 0, b.Length);
			return copy;
		}
		// Copies the count bytes that a call wrote into buf over to b from off; returns count.
		internal static int Into(sbyte[] b, int off, byte[] buf, int count)
		{
			Buffer.BlockCopy(buf, 0, b, off, count);
			return count;
		}
	}

	public class InputStream
	{
		internal Stream stream;

		internal InputStream(Stream stream)
		{
			this.stream = stream;
		}
		public int read(sbyte[] b)
		{
			return read(b, 0, b.Length);
		}
		public int read(sbyte[] b, int off, int len)
		{
			byte[] buf = new byte[len];
			int count = Bytes.Into(b, off, buf, stream.Read(buf, 0, len));
			return count == 0 && len > 0 ? -1 : count;
		}
		public void close()
		{
			stream.Close();
		}
	}

	public class FileInputStream : InputStream
	{
		public FileInputStream(string name) : base(new FileStream(name, FileMode.Open, FileAccess.Read))
		{
		}
	}

	public class OutputStream
	{
		internal Stream stream;

		internal OutputStream(Stream stream)
		{
			this.stream = stream;
		}
		public void write(sbyte[] b, int off, int len)
		{
			stream.Write(Bytes.From(b), off, len);
		}
		public void close()
		{
			stream.Close();
		}
	}

	public class FileOutputStream : OutputStream
	{
		public FileOutputStream(string name) : base(new FileStream(name, FileMode.Create))
		{
		}
	}

	public class ByteArrayOutputStream : OutputStream
	{
		public ByteArrayOutputStream(int size) : base(new MemoryStream(size))
		{
		}
		public sbyte[] toByteArray()
		{
			return Bytes.To(((MemoryStream)stream).ToArray());
		}
	}
}
