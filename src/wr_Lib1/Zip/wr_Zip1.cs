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
			Encoding myUnicode = CodePagesEncodingProvider.Instance.GetEncoding("Windows-874");
			byte[] bStr  = myUnicode.GetBytes(cStr);
			return bStr;
		}
		public string ConvertByteArrayToString(byte[] bByte)
		{
			string returnStr = CodePagesEncodingProvider.Instance.GetEncoding("Windows-874").GetString(bByte);
			return returnStr;
		}
		public string ByteArrayToString64(byte[] buffer)
		{
			int length, length2, blocks;
			int padding;
			String result= "";
			blocks = buffer.Length;
			padding = blocks*8 / 6;
			if (blocks % 3 > 0) padding ++;

			byte b, b_next, b_overnext, b1, b2, b3, b4;
			byte[] ret = new byte[padding];

			length = 0;
			length2 = 0;

			// all char-blocks
			while ((length < blocks) && (length2 < padding))
			{
				b = buffer[length];
				b_next = 0;
				b_overnext = 0;
				if (length + 1 < blocks) b_next = buffer[length+1];
				if (length + 2 < blocks) b_overnext = buffer[length+2];

				b1 = (byte) ((((b & 0xC0 ) >> 2) & 0x30) | (((b_next & 0xC0) >> 4 ) & 0x0C) | (((b_overnext & 0xC0) >> 6) & 0x03) | 0x40);
				b2 = (byte) ((b & 0x30) | ((b_next & 0x30)>>2 ) | ((b_overnext & 0x30) >> 4 ) | 0x40);
				b3 = (byte) (((( b<< 2) & 0x30) | (b_next & 0x0C) | ((b_overnext & 0x0C) >> 2 )) | 0x40);
				b4 = (byte) ((((b << 4) & 0x30)| ((b_next << 2) & 0x0C) | (b_overnext & 0x03)) | 0x40);
				ret[length2] = b1;
				if (length2 +1 < padding) ret[length2+1] = b2;
				if (length2 +2 < padding) ret[length2+2] = b3;
				if (length2 +3 < padding) ret[length2+3] = b4;

				length += 3;
				length2 += 4;
			}
			result += ConvertByteArrayToString(ret);
			return result;
		}

		public byte[] String64ToByteArray(string cData)
		{
			int x,iout,iin,ic;
			byte c1, c2, c3, c4, ch, ch1, ch2, ch3;
			byte[] bData = ConvertStringToByteArray(cData);
			ic = bData.Length;
			x = ic*6/8;
			byte[] retval = new byte[x];
			iin = 0; iout = 0;
			while (iin < ic && iout < x)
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
				if (iout+1 < x) retval[iout+1] = c2;
				if (iout+2 < x) retval[iout+2] = c3;
               				
				iin += 4;
				iout += 3;
			}
			return retval;
		}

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
