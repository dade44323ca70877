/*
 * Wraps System.IO calls for reading and writing whole files. The two FileRead overloads and
 * FileWrite catch every exception and return false, while the other helpers let framework
 * exceptions reach the caller.
 */
using System.IO;
using System.Text;

public class IOMasterFile
{
	public IOMasterFile()
	{
	}

	/// <summary>
	/// Decodes the bytes as UTF-8 through StreamReader, which also drops a leading byte order mark;
	/// on failure filetext stays null.
	/// </summary>
	public static bool FileRead(string path, out string filetext)
	{
		filetext = null;
		try
		{
			byte[] buffer = File.ReadAllBytes(path);
			if (buffer == null)
			{
				return false;
			}
			using (MemoryStream stream = new MemoryStream(buffer))
			{
				using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
				{
					if (reader == null)
					{
						filetext = null;
						return false;
					}
					filetext = reader.ReadToEnd();
					reader.Close();
					stream.Close();
				}
			}
		}
		catch
		{
			return false;
		}
		return true;
	}

	public static bool FileRead(string path, out byte[] filebytes)
	{
		filebytes = null;
		try
		{
			byte[] array = File.ReadAllBytes(path);
			if (array == null)
			{
				return false;
			}
			filebytes = array;
		}
		catch
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// File.Create replaces any existing file at path; a null dat throws inside the try and so
	/// returns false.
	/// </summary>
	public static bool FileWrite(string path, byte[] dat)
	{
		try
		{
			using (FileStream fileStream = File.Create(path))
			{
				fileStream.Write(dat, 0, dat.Length);
				fileStream.Flush();
			}
		}
		catch
		{
			return false;
		}
		return true;
	}

	public static bool IsExists(string path)
	{
		return File.Exists(path);
	}

	public static bool IsDirectoryExists(string dir)
	{
		return Directory.Exists(dir);
	}

	public static void CreateDirectory(string dir)
	{
		Directory.CreateDirectory(dir);
	}

	public static void Move(string src, string dest)
	{
		File.Move(src, dest);
	}

	public static void Delete(string path)
	{
		File.Delete(path);
	}

	/// <summary>
	/// FileInfo.Length throws when the file does not exist.
	/// </summary>
	public static long FileSize(string path)
	{
		FileInfo fileInfo = new FileInfo(path);
		return fileInfo.Length;
	}
}
