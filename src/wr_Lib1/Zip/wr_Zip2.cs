/*
 * Writes a single file into a new zip archive and extracts every file entry of an archive into a
 * folder, using the java.util.zip classes, with EnumerationAdapter for walking the entries.
 */
using System;
using System.IO;
using java.io;
using java.util.zip;


namespace wr_Lib1.Zip
{
	public class wr_Zip2
	{
		/// <summary>
		/// The entry is named after the text following the last backslash of cFileName, so folders
		/// are not stored. After writing, the archive is reopened with ZipFile and true is returned
		/// only if that succeeds; errors while writing propagate.
		/// </summary>
		public bool FileToZip(string cZipFile,string cFileName)
		{
			bool lSuccess = false;
			String[] arr_split;
			arr_split = cFileName.Split('\\');
			string cEntryName = arr_split[arr_split.Length-1];

			ZipOutputStream tOut = new ZipOutputStream(new FileOutputStream(cZipFile));

			ZipEntry e = new ZipEntry(cEntryName);
			e.setMethod(ZipEntry.DEFLATED);
			tOut.putNextEntry(e);

			FileInputStream fIn = new FileInputStream(cFileName);
			sbyte[] b = new sbyte[1024];
			int count = 0;
			while ((count = fIn.read(b, 0, b.Length)) > 0) 
			{
				tOut.write(b, 0, count);
			}
			fIn.close();

			tOut.closeEntry();
			tOut.close();

			try
			{
                ZipFile tZip = new ZipFile(cZipFile);
				tZip.close();
				lSuccess = true;
			}
			catch
			{
				Console.WriteLine("Bug confirmed!");
			}
			return lSuccess;
		}

        public bool ExtractToFile(string cZipFile, string cPath)
        {
            bool lSuccess = false;
            string basefolder = cPath;
            // The root is resolved to a full path ending in a separator, so the prefix test below
            // cannot match a sibling folder such as C:\GrowAccount2.
            string rootFull = Path.GetFullPath(basefolder + Path.DirectorySeparatorChar);
            if (!rootFull.EndsWith(Path.DirectorySeparatorChar.ToString())) rootFull += Path.DirectorySeparatorChar;
            ZipFile za = new ZipFile(cZipFile);
            foreach (ZipEntry ze in new EnumerationAdapter(new EnumerationMethod(za.entries)))
            {
                if (!ze.isDirectory())
                {
                    string entryDir = basefolder + Path.DirectorySeparatorChar + Path.GetDirectoryName(ze.getName());
                    string target = Path.GetFullPath(Path.Combine(entryDir, Path.GetFileName(ze.getName())));
                    // An entry whose resolved path leaves the root, such as ../x.txt under
                    // C:\GrowAccount\ resolving to C:\x.txt, closes the archive and throws before
                    // anything is written for it.
                    if (!target.StartsWith(rootFull, StringComparison.OrdinalIgnoreCase))
                    {
                        za.close();
                        throw new System.IO.IOException("Zip entry is outside the target folder: " + ze.getName());
                    }
                    InputStream s = za.getInputStream(ze);
                    try
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        FileOutputStream streamWriter = new FileOutputStream(target);
                        try
                        {
                            int size = 0;
                            sbyte[] data = new sbyte[1024];
                            // read returns -1 at the end of the entry, ending the copy loop.
                            while ((size = s.read(data)) >= 0)
                            {
                                streamWriter.write(data, 0, size);
                            }
                            lSuccess = true;
                        }
                        finally
                        {
                            streamWriter.close();
                        }
                    }
                    finally
                    {
                        s.close();
                    }
                }
            }
            za.close();
            // True once at least one file entry was copied; an archive with no file entries gives
            // false.
            return lSuccess;
        }

	}
}
