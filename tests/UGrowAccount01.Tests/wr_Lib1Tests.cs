using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using wr_Lib1;
using wr_Lib1.Security;
using wr_Lib1.Xml.Serializtion;
using wr_Lib1.Zip;
using Xunit;

namespace UGrowAccount01.Tests
{
	/// <summary>
	/// Unlike the Account in the example program, this one has a long Balance, so the serialization
	/// round trip also covers a number.
	/// </summary>
	public class Account
	{
		public string Name;
		public long Balance;
	}

	public class wr_Encrypt1Tests
	{
		private wr_Encrypt1 encrypt = new wr_Encrypt1();

		[Fact]
		public void EncryptBin_then_DecryptBin_gives_back_a_Thai_text()
		{
			byte[] bData = encrypt.ConvertStringToByteArray("บัญชีรายรับ 2549");
			byte[] bEncrypted = encrypt.EncryptBin(bData, "กุญแจ");
			// This only proves that the output differs from the input; the assertions below prove
			// it can be reversed.
			Assert.NotEqual(bData, bEncrypted);
			Assert.Equal("บัญชีรายรับ 2549", encrypt.ConvertByteArrayToString(encrypt.DecryptBin(bEncrypted, "กุญแจ")));
			Assert.Equal("บัญชีรายรับ 2549", encrypt.DecryptBinString(encrypt.EncryptBinString("บัญชีรายรับ 2549", "กุญแจ"), "กุญแจ"));
		}

		[Fact]
		public void EncryptBinFile_then_DecryptBinFile_gives_back_the_file()
		{
			string cFolder = TestFiles.NewFolder();
			// i*7 is cut to a byte, so the values wrap. For example, i=37 gives 259, which is
			// stored as 3.
			byte[] bData = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
			File.WriteAllBytes(Path.Combine(cFolder, "a.bin"), bData);
			// The file methods report by result code: 0 for success, and -1 for a missing input
			// file, as checked below, rather than throwing.
			Assert.Equal(0, encrypt.EncryptBinFile(Path.Combine(cFolder, "a.bin"), Path.Combine(cFolder, "a.enc"), "key1"));
			Assert.Equal(0, encrypt.DecryptBinFile(Path.Combine(cFolder, "a.enc"), Path.Combine(cFolder, "a.dec"), "key1"));
			Assert.NotEqual(bData, File.ReadAllBytes(Path.Combine(cFolder, "a.enc")));
			Assert.Equal(bData, File.ReadAllBytes(Path.Combine(cFolder, "a.dec")));
			Assert.Equal(-1, encrypt.EncryptBinFile(Path.Combine(cFolder, "missing.bin"), Path.Combine(cFolder, "b.enc"), "key1"));
		}
	}

	public class wr_XmlSerializationTests
	{
		private wr_XmlSerialization xml = new wr_XmlSerialization();

		[Fact]
		public void SerialString_then_DeserialString_gives_back_the_object()
		{
			// DeserialString takes a new Account and returns an object that must be cast back.
			Account account = (Account)xml.DeserialString(xml.SerialString(new Account { Name = "สมชาย", Balance = 1500 }), new Account());
			Assert.Equal("สมชาย", account.Name);
			Assert.Equal(1500, account.Balance);
		}

		[Fact]
		public void SerialFile_then_DeserialFile_gives_back_the_object()
		{
			string cFile = Path.Combine(TestFiles.NewFolder(), "account.xml");
			Assert.True(xml.SerialFile(cFile, new Account { Name = "สมชาย", Balance = 1500 }));
			Account account = (Account)xml.DeserialFile(cFile, new Account());
			Assert.Equal("สมชาย", account.Name);
			Assert.Equal(1500, account.Balance);
		}
	}

	public class wr_Zip1Tests
	{
		private wr_Zip1 zip = new wr_Zip1();

		[Fact]
		public void CompressString_then_DecompressString_gives_back_a_Thai_text()
		{
			string cText = string.Concat(Enumerable.Repeat("โปรแกรมมีการปรับปรุง ", 200));
			byte[] bCompressed = zip.CompressString(cText);
			// The 200 repeats make the text very redundant, so the compressed size must fall below
			// a tenth of cText.Length. That length counts UTF-16 characters, not bytes.
			Assert.True(bCompressed.Length < cText.Length / 10);
			Assert.Equal(cText, zip.DecompressString(bCompressed));
		}

		[Fact]
		public void CompressByte_then_DecompressByte_gives_back_the_bytes()
		{
			// i % 251 cycles through 0 to 250, so the 5000 bytes hold about 19.9 cycles.
			byte[] bData = Enumerable.Range(0, 5000).Select(i => (byte)(i % 251)).ToArray();
			byte[] bCompressed = zip.CompressByte(bData);
			Assert.Equal(bData, zip.DecompressByte(bCompressed));
			// Half of the compressed bytes are decompressed inside a Task, so that a decompressor
			// that never ends fails after 10 seconds instead of hanging. Wait wraps the thrown
			// exception in AggregateException, whose inner exception must be InvalidDataException.
			// A timeout makes Wait return false, and then Assert.Throws fails.
			Task<byte[]> truncated = Task.Run(() => zip.DecompressByte(bCompressed.Take(bCompressed.Length / 2).ToArray()));
			Assert.IsType<InvalidDataException>(Assert.Throws<AggregateException>(() => truncated.Wait(TimeSpan.FromSeconds(10))).InnerException);
		}

		[Fact]
		public void ByteArrayToString64_then_String64ToByteArray_gives_back_the_bytes()
		{
			// 255 - i goes negative past i=255 and wraps when cast to a byte. For example, i=256
			// gives -1, which becomes 255.
			byte[] bData = Enumerable.Range(0, 300).Select(i => (byte)(255 - i)).ToArray();
			string c64 = zip.ByteArrayToString64(bData);
			// The expected 400 is the base-64 length of 300 bytes: 100 groups of three bytes at
			// four characters each, with no padding.
			Assert.Equal(400, c64.Length);
			Assert.Equal(bData, zip.String64ToByteArray(c64));
		}
	}

	// Run with MONO_IOMAP=all, as the updater is: C:\GrowAccount\ is the folder C:/GrowAccount of the current folder.
	public class wr_Zip2Tests
	{
		private wr_Zip2 zip = new wr_Zip2();
		/// <summary>
		/// Each test gets its own instance, so it has a fresh folder that becomes the current
		/// folder before the test runs.
		/// </summary>
		private string cFolder = TestFiles.NewFolder();

		public wr_Zip2Tests()
		{
			Directory.CreateDirectory(Path.Combine(cFolder, "C:", "GrowAccount"));
			Directory.SetCurrentDirectory(cFolder);
		}

		[Fact]
		public void FileToZip_names_the_entry_by_the_last_part_of_the_path()
		{
			File.WriteAllText(Path.Combine(cFolder, "GrowAccount.lnk"), "shortcut");
			// The source path is joined with a backslash, and the entry must still be named by the
			// part after it.
			Assert.True(zip.FileToZip(Path.Combine(cFolder, "a.zip"), cFolder + "\\GrowAccount.lnk"));
			using (ZipArchive archive = ZipFile.OpenRead(Path.Combine(cFolder, "a.zip")))
			{
				Assert.Equal("GrowAccount.lnk", archive.Entries.Single().FullName);
				Assert.Equal("shortcut", new StreamReader(archive.Entries[0].Open()).ReadToEnd());
			}
		}

		[Fact]
		public void ExtractToFile_writes_every_file_into_the_folder()
		{
			// Data/ReadMe.txt puts one entry in a subfolder, so extraction must create Data under
			// the target.
			TestFiles.MakeZip(Path.Combine(cFolder, "a.zip"), 2000, "GrowAccount.lnk", "GrowAccount01.exe", "Data/ReadMe.txt");
			Assert.True(zip.ExtractToFile(Path.Combine(cFolder, "a.zip"), "C:\\GrowAccount\\"));
			using (ZipArchive archive = ZipFile.OpenRead(Path.Combine(cFolder, "a.zip")))
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					MemoryStream expected = new MemoryStream();
					entry.Open().CopyTo(expected);
					// Each entry's full name is taken relative to the target folder, and its bytes
					// must match exactly.
					Assert.Equal(expected.ToArray(), File.ReadAllBytes(Path.Combine(cFolder, "C:", "GrowAccount", entry.FullName)));
				}
			}
		}

		[Fact]
		public void ExtractToFile_refuses_an_entry_that_climbs_out()
		{
			// ../evil.txt would resolve to the C: folder, one level above GrowAccount.
			TestFiles.MakeZip(Path.Combine(cFolder, "a.zip"), 10, "../evil.txt");
			Assert.Throws<IOException>(() => zip.ExtractToFile(Path.Combine(cFolder, "a.zip"), "C:\\GrowAccount\\"));
			// Directory.GetFiles lists files only, so the GrowAccount folder does not count. No
			// file may have been written at the C: level.
			Assert.Empty(Directory.GetFiles(Path.Combine(cFolder, "C:")));
		}
	}

	// Answers from instance data that each test writes for the WMI stand-in.
	public class wr_GetHardwareInfoTests
	{
		private wr_GetHardwareInfo hardware = new wr_GetHardwareInfo();
		private string cData = TestFiles.NewFolder();

		public wr_GetHardwareInfoTests()
		{
			Environment.SetEnvironmentVariable("WMI_DATA", cData);
			// Two disks with different serials let the tests tell which drive was chosen.
			File.WriteAllLines(Path.Combine(cData, "Win32_LogicalDisk.txt"), new[] { "DeviceID=C:;VolumeSerialNumber=1A2B3C4D", "DeviceID=D:;VolumeSerialNumber=99887766" });
		}

		[Fact]
		public void GetVolumeSerial_gives_the_drive_serial()
		{
			Assert.Equal("1A2B3C4D", hardware.GetVolumeSerial());
			Assert.Equal("1A2B3C4D", hardware.GetVolumeSerial(""));
			// No argument and an empty argument both give C:'s serial, while "D" gives D:'s.
			Assert.Equal("99887766", hardware.GetVolumeSerial("D"));
		}

		[Fact]
		public void GetMACAddress_gives_the_IP_enabled_adapters()
		{
			// The first adapter has IPEnabled=False, and its address appears in neither expected
			// result.
			File.WriteAllLines(Path.Combine(cData, "Win32_NetworkAdapterConfiguration.txt"), new[] {
				"IPEnabled=False;MacAddress=00:11:22:33:44:55",
				"IPEnabled=True;MacAddress=AA:BB:CC:DD:EE:01",
				"IPEnabled=True;MacAddress=AA:BB:CC:DD:EE:02" });
			Assert.Equal("AABBCCDDEE01", hardware.GetMACAddress());
			// The expected values have no colons, and the enabled adapters are joined by a comma
			// in file order.
			Assert.Equal("AABBCCDDEE01,AABBCCDDEE02", hardware.GetMACAddressAll());
		}

		[Fact]
		public void GetCPUId_gives_the_processor_ids()
		{
			File.WriteAllLines(Path.Combine(cData, "Win32_Processor.txt"), new[] { "ProcessorId=BFEBFBFF000006F6", "ProcessorId=BFEBFBFF000006F7" });
			Assert.Equal("BFEBFBFF000006F6", hardware.GetCPUId());
			Assert.Equal("BFEBFBFF000006F6,BFEBFBFF000006F7", hardware.GetCPUIdAll());
		}

		[Fact]
		public void MAC_and_CPU_calls_fall_back_when_the_class_is_missing()
		{
			// No file for Win32_NetworkAdapterConfiguration or Win32_Processor exists in this
			// folder, so the expected results are the fixed fallback strings.
			Assert.Equal("000000000000", hardware.GetMACAddress());
			Assert.Equal("000000000000", hardware.GetMACAddressAll());
			Assert.Equal("ABCDEFGHIJKLMNOP", hardware.GetCPUId());
			Assert.Equal("ABCDEFGHIJKLMNOP", hardware.GetCPUIdAll());
		}
	}
}
