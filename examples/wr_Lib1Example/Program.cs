/*
 * Runs each wr_Lib1 helper once on the command-line input and prints every result beside its round
 * trip. The text is encrypted and decrypted with the key, compressed and decompressed, and turned
 * into a string by ByteArrayToString64 and back. The text and key are put into an Account that is
 * serialized to XML and read back. FILE is zipped to FILE.zip and that zip is extracted into
 * FOLDER. Last come the values that wr_GetHardwareInfo reports.
 */
using System;
using wr_Lib1;
using wr_Lib1.Security;
using wr_Lib1.Xml.Serializtion;
using wr_Lib1.Zip;

namespace wr_Lib1Example
{
	public class Account
	{
		public string Name;
		public string Key;
	}

	class Program
	{
		// wr_Lib1Example.exe TEXT KEY FILE FOLDER
		static void Main(string[] args)
		{
			// All four arguments must be given; with fewer, indexing args throws before anything
			// is printed.
			string cText = args[0], cKey = args[1], cFile = args[2], cFolder = args[3];

			wr_Encrypt1 encrypt = new wr_Encrypt1();
			string cEncrypted = encrypt.EncryptBinString(cText, cKey);
			Console.WriteLine("EncryptBinString: " + cEncrypted);
			Console.WriteLine("DecryptBinString: " + encrypt.DecryptBinString(cEncrypted, cKey));

			wr_Zip1 zip1 = new wr_Zip1();
			byte[] bCompressed = zip1.CompressString(cText);
			Console.WriteLine("CompressString: " + BitConverter.ToString(bCompressed));
			Console.WriteLine("DecompressString: " + zip1.DecompressString(bCompressed));
			string c64 = zip1.ByteArrayToString64(bCompressed);
			Console.WriteLine("ByteArrayToString64: " + c64);
			Console.WriteLine("String64ToByteArray: " + BitConverter.ToString(zip1.String64ToByteArray(c64)));

			wr_XmlSerialization xml = new wr_XmlSerialization();
			string cXml = xml.SerialString(new Account { Name = cText, Key = cKey });
			Console.WriteLine("SerialString: " + cXml);
			Account account = (Account)xml.DeserialString(cXml, new Account());
			Console.WriteLine("DeserialString: " + account.Name + ", " + account.Key);

			wr_Zip2 zip2 = new wr_Zip2();
			Console.WriteLine("FileToZip: " + zip2.FileToZip(cFile + ".zip", cFile));
			Console.WriteLine("ExtractToFile: " + zip2.ExtractToFile(cFile + ".zip", cFolder));

			wr_GetHardwareInfo hardware = new wr_GetHardwareInfo();
			Console.WriteLine("GetVolumeSerial: " + hardware.GetVolumeSerial());
			Console.WriteLine("GetMACAddress: " + hardware.GetMACAddress());
			Console.WriteLine("GetMACAddressAll: " + hardware.GetMACAddressAll());
			Console.WriteLine("GetCPUId: " + hardware.GetCPUId());
			Console.WriteLine("GetCPUIdAll: " + hardware.GetCPUIdAll());
		}
	}
}
