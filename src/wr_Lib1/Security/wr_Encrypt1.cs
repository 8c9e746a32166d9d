/*
 * Scrambles bytes reversibly with a key. EncryptBin XORs the data with the key cycled forward,
 * rotates the whole array left by three bits five times, then XORs with the key cycled backward
 * from its last byte. DecryptBin undoes those steps in reverse order, and output always has the
 * input's length. The string overloads convert through the Windows-874 code page, and the file
 * methods apply the same transform block by block.
 */
using System.IO;
using System.Text;


namespace wr_Lib1.Security
{
	public class wr_Encrypt1
	{
		/// <summary>
		/// Number of three-bit rotations; both directions must use the same count.
		/// </summary>
		private int nMaxRound = 5;
		public wr_Encrypt1()
		{ }


		public string EncryptBinString(string sData, string sKey)
		{
			byte[] bDatas = EncryptBin(ConvertStringToByteArray(sData),ConvertStringToByteArray(sKey));
			return ConvertByteArrayToString(bDatas);
		}
		public byte[] EncryptBinByte(string sData, string sKey)
		{
			byte[] bDatas = EncryptBin(ConvertStringToByteArray(sData),ConvertStringToByteArray(sKey));
			return bDatas;
		}

		public string EncryptBinString(byte[] bDatas, byte[] bKeys)
		{
			byte[] eData = EncryptBin(bDatas,bKeys);
			return ConvertByteArrayToString(eData);
		}

		public byte[] EncryptBin(byte[] bDatas, string sKey)
		{
			return EncryptBin(bDatas,ConvertStringToByteArray(sKey));
		}

		/// <summary>
		/// Needs a non-empty key whenever the data is non-empty, since the key is indexed for every
		/// byte; empty data returns an empty array.
		/// </summary>
		public byte[] EncryptBin(byte[] bDatas, byte[] bKeys)
		{
			int iPos,iKey,iRound;
			int cDatas = bDatas.Length;
			int cKeys  = bKeys.Length;
			byte bData, bLeftBit;
			byte[] bReturn = new byte[cDatas];

			iKey = 0;
			iPos = 0;
			iRound = 0;
			while(iPos < cDatas)
			{
				bData = (byte)(bDatas[iPos] ^ bKeys[iKey]);
				bReturn[iPos] = bData;
				iKey += 1;
				if (iKey >= cKeys) { iKey = 0;}
				iPos += 1;
			}
			iRound = 0;
			// Each round treats the array as one bit string and rotates it left by three bits.
			// Each byte keeps its low five bits shifted up plus the next byte's top three, and the
			// first byte's top three wrap into the last byte. Example: [0xE1, 0x00] becomes [0x08,
			// 0x07].
			while(iRound < nMaxRound && cDatas > 0)
			{
				iPos = 0;
				bData = (byte)((bReturn[iPos] & 0xE0) >> 5 & 0x07);
				while(iPos < cDatas-1)
				{
					bLeftBit     = (byte)(bReturn[iPos]   << 3 & 0xF8);
					byte bNext   = (byte)((bReturn[iPos+1] & 0xE0) >> 5 & 0x07);
					bLeftBit = (byte)(bLeftBit | bNext);
					bReturn[iPos] = bLeftBit;
					iPos += 1;
				}
				bLeftBit = (byte)(bReturn[iPos]   << 3 & 0xF8);
				bLeftBit = (byte)(bLeftBit | bData);
				bReturn[iPos] = bLeftBit;
				iRound += 1;
			}

			// The second XOR walks the key backward from its last byte, so with a key of length 3,
			// data bytes 0, 1, 2, 3 use key bytes 2, 1, 0, 2.
			iPos = 0; iKey = cKeys-1;
			while(iPos < cDatas)
			{
				bData = (byte)(bReturn[iPos] ^ bKeys[iKey]);
				bReturn[iPos] = bData;
				iKey -= 1;
				if (iKey < 0){ iKey = cKeys-1;}
				iPos += 1;
			}
			return bReturn;
		}

		public string DecryptBinString(string sData, string sKey)
		{
			byte[] bDatas = DecryptBin(ConvertStringToByteArray(sData),ConvertStringToByteArray(sKey));
			return ConvertByteArrayToString(bDatas);
		}
		public byte[] DecryptBinByte(string sData, string sKey)
		{
			byte[] bDatas = DecryptBin(ConvertStringToByteArray(sData),ConvertStringToByteArray(sKey));
			return bDatas;
		}

		public string DecryptBinString(byte[] bDatas, byte[] bKeys)
		{
			byte[] eData = DecryptBin(bDatas,bKeys);
			return ConvertByteArrayToString(eData);
		}

		public byte[] DecryptBin(byte[] bDatas, string sKeys)
		{
			return DecryptBin(bDatas,ConvertStringToByteArray(sKeys));
		}
		public byte[] DecryptBin(byte[] bDatas, byte[] bKeys)
		{
			int iPos,iKey,iRound;
			int cDatas = bDatas.Length;
			int cKeys  = bKeys.Length;
			byte bData, bRightBit;
			byte[] bReturn = new byte[cDatas];

			iPos = 0; iRound = 0;
			iKey = cKeys-1;
			while(iPos < cDatas)
			{
				bData = (byte)(bDatas[iPos] ^ bKeys[iKey]);
				bReturn[iPos] = bData;
				iKey -= 1;
				if (iKey < 0){ iKey = cKeys-1;}
				iPos += 1;
			}
			iRound = 0;
			// Rotates right by three bits, starting at the last byte so each byte still sees its
			// unshifted predecessor. The last byte's low three bits wrap to the top of the first,
			// so [0x08, 0x07] returns to [0xE1, 0x00].
			while(iRound < nMaxRound && cDatas > 0)
			{
				iPos = cDatas-1;
				bData = (byte)((bReturn[iPos]   & 0x07) << 5 & 0xF8);
				while(iPos > 0)
				{
					bRightBit = (byte)((bReturn[iPos] >> 3 & 0x1F));
					byte bPrev = (byte)((bReturn[iPos-1] & 0x07) << 5 & 0xF8);
					bRightBit = (byte)(bRightBit | bPrev);
					bReturn[iPos] = bRightBit;
					iPos -= 1;
				}
				bRightBit = (byte)((bReturn[iPos] >> 3 & 0x1F));
				bRightBit = (byte)(bRightBit | bData);
				bReturn[iPos] = bRightBit;
				iRound += 1;
			}

			iPos = 0; iKey = 0;
			while(iPos < cDatas)
			{
				bRightBit = (byte)(bReturn[iPos] ^ bKeys[iKey]);
				bReturn[iPos] = bRightBit;
				iKey += 1;
				if (iKey >= cKeys) { iKey = 0;}
				iPos += 1;
			}
			return bReturn;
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
		/// Reads the source in blocks of up to 1 MB and encrypts each block on its own, so the key
		/// and rotation restart per block, and DecryptBinFile must use the same block size to
		/// match. Returns 0 on success, -1 if the source is missing and -2 on any exception.
		/// </summary>
		public int EncryptBinFile(string cSrcFile, string cDesFile, string cKey)
		{
			int lSuccess = 0;
			byte[] bDatas;
			byte[] bKeys = ConvertStringToByteArray(cKey);
			int nMaxBlock = 1024*1024;
			int cFileBin = 0;
			int iPos     = 0;
			int nBlock   = 0;
			if (File.Exists(cSrcFile))
			{
				try
				{
					FileStream srcSream = new FileStream(cSrcFile,FileMode.Open,FileAccess.Read);
					srcSream.Position = iPos;
					cFileBin = (int) srcSream.Length;
					FileStream desStream = new FileStream(cDesFile,FileMode.Create);
					while(iPos < cFileBin)
					{
						nBlock = cFileBin - iPos;
						if (nBlock > nMaxBlock) { nBlock = nMaxBlock; }
						bDatas = new byte[nBlock];
						nBlock = srcSream.Read(bDatas,0,nBlock);
						bDatas = EncryptBin(bDatas,bKeys);
						desStream.Write(bDatas,0,nBlock); 
						iPos += nBlock;
					}
					srcSream.Close();
					desStream.Close();
				}
				catch
				{ lSuccess = -2; }
			}
			else
			{
				lSuccess = -1;
			}
			return lSuccess;
		}

		public int DecryptBinFile(string cSrcFile, string cDesFile, string cKey)
		{
			int lSuccess = 0;
			byte[] bDatas;
			byte[] bKeys = ConvertStringToByteArray(cKey);
			int nMaxBlock = 1024*1024;
			int cFileBin = 0;
			int iPos     = 0;
			int nBlock   = 0;
			if (File.Exists(cSrcFile))
			{
				try
				{
					FileStream srcSream = new FileStream(cSrcFile,FileMode.Open,FileAccess.Read);
					srcSream.Position = iPos;
					cFileBin = (int) srcSream.Length;
					FileStream desStream = new FileStream(cDesFile,FileMode.Create);
					while(iPos < cFileBin)
					{
						nBlock = cFileBin - iPos;
						if (nBlock > nMaxBlock) { nBlock = nMaxBlock; }
						bDatas = new byte[nBlock];
						nBlock = srcSream.Read(bDatas,0,nBlock);
						bDatas = DecryptBin(bDatas,bKeys);
						desStream.Write(bDatas,0,nBlock); 
						iPos += nBlock;
					}
					srcSream.Close();
					desStream.Close();
				}
				catch
				{ lSuccess = -2; }
			}
			else
			{
				lSuccess = -1;
			}
			return lSuccess;
		}
	}
}
