// Stand-in for the lzip native zip plugin's global lzip class (used by FlightStatsFileManager to
// check and unpack a downloaded archive). The work is done by System.IO.Compression. An archive is
// given either as a file path or, when the path is null, as the bytes in the buffer. Stand-in, not
// the vendor's code.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

public class lzip
{
	/// <summary>The entry names found by the last getFileInfo.</summary>
	public static List<string> ninfo = new List<string>();

	/// <summary>True when the archive opens as a zip file.</summary>
	public static bool validateFile(string zipArchive, byte[] FileBuffer = null)
	{
		try
		{
			using (ZipArchive archive = Open(zipArchive, FileBuffer))
			{
				return archive != null;
			}
		}
		catch (InvalidDataException)
		{
			return false;
		}
		catch (IOException)
		{
			return false;
		}
	}

	/// <summary>
	/// Fills ninfo with the archive's file entries and returns their total unpacked size; -1 when
	/// the archive cannot be read. The path argument is not needed here.
	/// </summary>
	public static long getFileInfo(string zipArchive, string path = null, byte[] FileBuffer = null)
	{
		ninfo.Clear();
		try
		{
			long totalSize = 0;
			using (ZipArchive archive = Open(zipArchive, FileBuffer))
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					if (!string.IsNullOrEmpty(entry.Name))
					{
						ninfo.Add(entry.FullName);
						totalSize += entry.Length;
					}
				}
			}
			return totalSize;
		}
		catch (InvalidDataException)
		{
			return -1;
		}
		catch (IOException)
		{
			return -1;
		}
	}

	/// <summary>
	/// Unpacks every entry into outPath, replacing files already there. progress[0] gets the number
	/// of files written. Returns 1 on success, -1 when the archive cannot be read or written out.
	/// </summary>
	public static int decompress_File(string zipArchive, string outPath, int[] progress, byte[] FileBuffer = null, int[] proc = null)
	{
		try
		{
			int written = 0;
			using (ZipArchive archive = Open(zipArchive, FileBuffer))
			{
				string root = Path.GetFullPath(outPath);
				Directory.CreateDirectory(root);
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					string target = Path.GetFullPath(Path.Combine(root, entry.FullName));
					if (!target.StartsWith(root))
					{
						// An entry may not leave the output folder.
						continue;
					}
					if (string.IsNullOrEmpty(entry.Name))
					{
						Directory.CreateDirectory(target);
						continue;
					}
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					entry.ExtractToFile(target, true);
					written++;
					if (progress != null && progress.Length > 0)
					{
						progress[0] = written;
					}
				}
			}
			return 1;
		}
		catch (InvalidDataException)
		{
			return -1;
		}
		catch (IOException)
		{
			return -1;
		}
	}

	private static ZipArchive Open(string zipArchive, byte[] buffer)
	{
		Stream stream = zipArchive != null ? File.OpenRead(zipArchive) : new MemoryStream(buffer ?? new byte[0], false);
		try
		{
			return new ZipArchive(stream, ZipArchiveMode.Read, false);
		}
		catch
		{
			stream.Dispose();
			throw;
		}
	}
}
