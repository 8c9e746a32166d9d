using System;
using System.IO;
using System.IO.Compression;
using Xunit;

// The form tests change the current folder, which the whole process shares.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UGrowAccount01.Tests
{
	static class TestFiles
	{
		public static string NewFolder()
		{
			string cFolder = Path.Combine(Path.GetTempPath(), "ugrowaccount01-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(cFolder);
			return cFolder;
		}

		// A zip of the given entries, each holding nSize random bytes, stored without compression.
		public static void MakeZip(string cZipFile, int nSize, params string[] cEntries)
		{
			Random random = new Random(1);
			using (ZipArchive zip = ZipFile.Open(cZipFile, ZipArchiveMode.Create))
			{
				foreach (string cEntry in cEntries)
				{
					byte[] bData = new byte[nSize];
					random.NextBytes(bData);
					using (Stream s = zip.CreateEntry(cEntry, CompressionLevel.NoCompression).Open())
					{
						s.Write(bData, 0, bData.Length);
					}
				}
			}
		}
	}
}
