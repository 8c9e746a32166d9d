// Stand-in for J#'s class library (vjslib.dll): the java.util.zip classes that wr_Lib1 calls,
// handing on to SharpZipLib. Deflater and Inflater use the zlib format, as Java's do.
using System.Collections;
using java.io;
using java.util;
using Zip = ICSharpCode.SharpZipLib.Zip;
using Compression = ICSharpCode.SharpZipLib.Zip.Compression;

namespace java.util.zip
{
	public class Deflater
	{
		public const int BEST_COMPRESSION = 9;
		private Compression.Deflater deflater = new Compression.Deflater();

		public void setLevel(int level)
		{
			deflater.SetLevel(level);
		}
		public void setInput(sbyte[] b)
		{
			deflater.SetInput(Bytes.From(b));
		}
		public void finish()
		{
			deflater.Finish();
		}
		public bool finished()
		{
			return deflater.IsFinished;
		}
		public int deflate(sbyte[] b)
		{
			byte[] buf = new byte[b.Length];
			return Bytes.Into(b, 0, buf, deflater.Deflate(buf));
		}
	}

	public class Inflater
	{
		private Compression.Inflater inflater = new Compression.Inflater();

		public void setInput(sbyte[] b)
		{
			inflater.SetInput(Bytes.From(b));
		}
		public bool finished()
		{
			return inflater.IsFinished;
		}
		public bool needsInput()
		{
			return inflater.IsNeedingInput;
		}
		public bool needsDictionary()
		{
			return inflater.IsNeedingDictionary;
		}
		public int inflate(sbyte[] b)
		{
			byte[] buf = new byte[b.Length];
			return Bytes.Into(b, 0, buf, inflater.Inflate(buf));
		}
	}

	public class ZipEntry
	{
		public const int DEFLATED = 8;
		private string name;
		internal int method = DEFLATED;

		public ZipEntry(string name)
		{
			this.name = name;
		}
		/// <summary>
		/// Any number is kept in this stub, while Java's setMethod throws IllegalArgumentException
		/// for a method other than STORED or DEFLATED.
		/// </summary>
		public void setMethod(int method)
		{
			this.method = method;
		}
		public bool isDirectory()
		{
			return name.EndsWith("/");
		}
		public string getName()
		{
			return name;
		}
	}

	public class ZipOutputStream : OutputStream
	{
		public ZipOutputStream(OutputStream output) : base(new Zip.ZipOutputStream(output.stream))
		{
		}
		public void putNextEntry(ZipEntry e)
		{
			Zip.ZipEntry entry = new Zip.ZipEntry(e.getName());
			entry.CompressionMethod = (Zip.CompressionMethod)e.method;
			((Zip.ZipOutputStream)stream).PutNextEntry(entry);
		}
		public void closeEntry()
		{
			((Zip.ZipOutputStream)stream).CloseEntry();
		}
	}

	public class ZipFile
	{
		private Zip.ZipFile zip;

		public ZipFile(string name)
		{
			zip = new Zip.ZipFile(name);
		}
		public Enumeration entries()
		{
			ArrayList list = new ArrayList();
			foreach (Zip.ZipEntry entry in zip)
			{
				list.Add(new ZipEntry(entry.Name));
			}
			return new ListEnumeration(list.GetEnumerator());
		}
		public InputStream getInputStream(ZipEntry e)
		{
			return new InputStream(zip.GetInputStream(zip.GetEntry(e.getName())));
		}
		public void close()
		{
			zip.Close();
		}

		private class ListEnumeration : Enumeration
		{
			private IEnumerator items;
			private bool more;

			public ListEnumeration(IEnumerator items)
			{
				this.items = items;
				more = items.MoveNext();
			}
			public bool hasMoreElements()
			{
				return more;
			}
			/// <summary>
			/// Past the last entry, the list enumerator's Current throws InvalidOperationException
			/// here, where Java's Enumeration throws NoSuchElementException.
			/// </summary>
			public object nextElement()
			{
				object current = items.Current;
				more = items.MoveNext();
				return current;
			}
		}
	}
}
