/*
 * Compresses and decompresses byte arrays in memory with the java.util.zip Deflater and Inflater,
 * converting between .NET bytes and the sbyte arrays those classes take. Strings are converted
 * through the Windows-874 code page. It also has a reversible text encoding of bytes into
 * characters 0x40 to 0x7F, four characters per three bytes.
 */
using System;
using System.Text;
using java.io;
using java.util.zip;

namespace wr_Lib1.Zip
{
	public class wr_Zip1
	{
		public byte[] CompressString(string sData)
		{
			byte[] bData = ConvertStringToByteArray(sData);
			return CompressByte(bData);
		}
		public byte[] CompressByte(byte[] bData)
		{
			sbyte[] aData = ConvertBytetoSByte(bData);
			Deflater compresser = new Deflater();
			// Deflater's default constructor writes the zlib wrapper, so DecompressByte's plain
			// Inflater reads the output back.
			compresser.setLevel(Deflater.BEST_COMPRESSION);
			compresser.setInput(aData);
			compresser.finish();
			ByteArrayOutputStream bos = new ByteArrayOutputStream(aData.Length);
			try
			{
				sbyte[] buf = new sbyte[1024];
				while (!compresser.finished()) 
				{
					int count = compresser.deflate(buf);
					bos.write(buf,0,count);
				}
			}
			finally
			{
				bos.close();
			}
			return ConvertSBytetoByte(bos.toByteArray());
		}
		public string DecompressString(byte[] bData)
		{
			byte[] buf = DecompressByte(bData);
 			return ConvertByteArrayToString(buf);
		}

		public byte[] DecompressByte(byte[] bData)
		{
			sbyte[] data = ConvertBytetoSByte(bData);
			Inflater decompresser = new Inflater();
			decompresser.setInput(data);
			ByteArrayOutputStream bos = new ByteArrayOutputStream(data.Length);
			try
			{
				sbyte[] buf = new sbyte[1024];
				while (!decompresser.finished()) 
				{
					int count = decompresser.inflate(buf);
					// A pass that produces nothing while needing input or a dictionary means
					// truncated or foreign data; throwing keeps the loop from spinning forever.
					if (count == 0 && (decompresser.needsInput() || decompresser.needsDictionary())) throw new System.IO.InvalidDataException("The data is not a whole deflate stream.");
					bos.write(buf,0,count);
				}
			}
			finally
			{
				bos.close();
			}
			return ConvertSBytetoByte(bos.toByteArray());
		}

		public byte[] ConvertStringToByteArray(string cStr)
		{
			Encoding thaiEncoding = CodePagesEncodingProvider.Instance.GetEncoding("Windows-874");
			byte[] bStr  = thaiEncoding.GetBytes(cStr);
			return bStr;
		}
		public string ConvertByteArrayToString(byte[] bByte)
		{
			string returnStr = CodePagesEncodingProvider.Instance.GetEncoding("Windows-874").GetString(bByte);
			return returnStr;
		}
		/// <summary>
		/// Transposes bit pairs: each group of three bytes becomes four characters, where character
		/// k holds the k-th two-bit pair of each byte, plus 0x40 so every character falls in 0x40
		/// to 0x7F. A short final group pads with zero bytes and keeps only the needed characters.
		/// </summary>
		public string ByteArrayToString64(byte[] buffer)
		{
			int iin, iout, ic;
			int oc;
			ic = buffer.Length;
			// Length is ceil(bits/6): 4 bytes give 32/6 = 5, plus 1 for the partial group, so 6
			// characters; 3 bytes give exactly 4.
			oc = ic*8 / 6;
			if (ic % 3 > 0) oc ++;

			byte b, b_next, b_overnext, b1, b2, b3, b4;
			byte[] ret = new byte[oc];

			iin = 0;
			iout = 0;

			// all char-blocks
			while ((iin < ic) && (iout < oc))
			{
				b = buffer[iin];
				b_next = 0;
				b_overnext = 0;
				if (iin + 1 < ic) b_next = buffer[iin+1];
				if (iin + 2 < ic) b_overnext = buffer[iin+2];

				b1 = (byte) ((((b & 0xC0 ) >> 2) & 0x30) | (((b_next & 0xC0) >> 4 ) & 0x0C) | (((b_overnext & 0xC0) >> 6) & 0x03) | 0x40);
				b2 = (byte) ((b & 0x30) | ((b_next & 0x30)>>2 ) | ((b_overnext & 0x30) >> 4 ) | 0x40);
				b3 = (byte) (((( b<< 2) & 0x30) | (b_next & 0x0C) | ((b_overnext & 0x0C) >> 2 )) | 0x40);
				b4 = (byte) ((((b << 4) & 0x30)| ((b_next << 2) & 0x0C) | (b_overnext & 0x03)) | 0x40);
				ret[iout] = b1;
				if (iout +1 < oc) ret[iout+1] = b2;
				if (iout +2 < oc) ret[iout+2] = b3;
				if (iout +3 < oc) ret[iout+3] = b4;

				iin += 3;
				iout += 4;
			}
			return ConvertByteArrayToString(ret);
		}

		/// <summary>
		/// Reverses ByteArrayToString64 by taking the low six bits of each character and
		/// transposing the pairs back; output length is chars*6/8, so 6 characters give 4 bytes.
		/// </summary>
		public byte[] String64ToByteArray(string cData)
		{
			int oc,iout,iin,ic;
			byte c1, c2, c3, c4, ch, ch1, ch2, ch3;
			byte[] bData = ConvertStringToByteArray(cData);
			ic = bData.Length;
			oc = ic*6/8;
			byte[] retval = new byte[oc];
			iin = 0; iout = 0;
			while (iin < ic && iout < oc)
			{
				ch  = bData[iin];
				ch1 = 0;
				ch2 = 0;
				ch3 = 0;
				if (iin+1 < ic) ch1 = bData[iin+1];
				if (iin+2 < ic) ch2 = bData[iin+2];
				if (iin+3 < ic) ch3 = bData[iin+3];

				c1 = (byte) ((((ch & 0x3F) << 2) & 0xC0) | (ch1 & 0x3F & 0x30) | (((ch2 & 0x3F) >> 2) & 0x0C) | (((ch3 & 0x3F) >> 4) & 0x03));
				c2 = (byte) ((((ch & 0x3F) << 4) & 0xC0) | (((ch1 & 0x3F) << 2) & 0x30) | (ch2 & 0x3F & 0x0C) | (((ch3 & 0x3F) >> 2) & 0x03));
				c3 = (byte) ((((ch & 0x3F) << 6) & 0xC0) | (((ch1 & 0x3F) << 4) & 0x30) | (((ch2 & 0x3F) << 2) & 0x0C) | (ch3 & 0x3F & 0x03));

				retval[iout] = c1;
				if (iout+1 < oc) retval[iout+1] = c2;
				if (iout+2 < oc) retval[iout+2] = c3;
               				
				iin += 4;
				iout += 3;
			}
			return retval;
		}

		/// <summary>
		/// Buffer.BlockCopy copies raw bits, so sbyte -1 becomes byte 255 and back.
		/// </summary>
		public byte[] ConvertSBytetoByte(sbyte[] aSByte)
		{
			int length = aSByte.Length;
			byte[] newByte = new byte[length];
			Buffer.BlockCopy(aSByte, 0, newByte, 0 , length);
			return newByte;
		}

		public sbyte[] ConvertBytetoSByte(byte[] aByte)
		{
			int length = aByte.Length;
			sbyte[] newSByte = new sbyte[length];
			Buffer.BlockCopy(aByte, 0, newSByte, 0 , length);
			return newSByte;
		}

	}
}
