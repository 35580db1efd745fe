/*
 * Saves, names, deletes and describes uploaded files, each reached through an unmanaged shim that
 * Target resolves to a Part (SaFileShim) or the whole Upload (FileUpShim). Every save goes through
 * SaveTo, which picks the folder, the name and the file mode, and then WriteTo, which copies the
 * part's byte range out of the upload's buffered body. A part's unset Path, PreserveMacBinary and
 * SaveName fall back to the upload's settings, the application folder or the client's filename.
 * The FileUp-level file members act on the first file of Form, so calling them reads the body if
 * that has not happened yet.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using RalraRa;
using RalraRa.Net;

internal partial class Module
{
	static unsafe Part PartOf(SaFileShim* h) => (Part)Target(h);

	static string UploadPath(Upload u) => u.Path ?? u.Context.Request.PhysicalApplicationPath;

	static string PathOf(Part p) => p.Path ?? UploadPath(p.Upload);

	// Writes what a save stores of the part to f: a MacBinary part's data fork unless it is
	// preserved, at most MaxBytes bytes; then dates the file when UseDateLastModified.
	static void WriteTo(Part p, string f, FileMode mode)
	{
		long off = p.Offset, len = p.Length;
		// The part's own PreserveMacBinary, when set, overrides the upload's; a part under 128
		// bytes cannot hold the header and is written whole.
		if (!(p.PreserveMacBinary ?? p.Upload.PreserveMacBinary) && len >= 128
			&& string.Equals(p.ContentType, "application/x-macbinary", StringComparison.OrdinalIgnoreCase))
		{
			// A 128-byte header; the data fork's length is the big-endian int at byte 83.
			byte[] n = Range(p.Upload.Body, off + 83, 4);
			// The uint cast keeps a header length of 2^31 or more positive, and Min keeps the copy
			// inside the part; in the tests, header bytes 0,0,0,4 in a 136-byte part give Min(8,
			// 4) = 4 bytes starting at offset 128.
			len = Math.Min(len - 128, (uint)(n[0] << 24 | n[1] << 16 | n[2] << 8 | n[3]));
			off += 128;
		}
		// A MaxBytes of 0 means no cut; any cut applies after the MacBinary header has been
		// dropped.
		if (p.MaxBytes != 0)
			len = Math.Min(len, (long)p.MaxBytes);
		using (FileStream fs = new FileStream(f, mode, FileAccess.Write))
			Copy(p.Upload.Body, off, len, fs);
		DateTimeOffset d;
		// A date that is missing or fails to parse leaves the file's time as written; the offset
		// is applied, so 16:29:51 at -0500 is stored as 21:29:51 UTC.
		if (p.Upload.UseDateLastModified && DateTimeOffset.TryParse(p.ModificationDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
			File.SetLastWriteTimeUtc(f, d.UtcDateTime);
	}

	// Saves the part as name (inside its Path unless rooted), after OverWriteFiles and
	// CreateNewFile; create refuses a file that exists.
	static void SaveTo(Part p, string name, bool create)
	{
		Upload u = p.Upload;
		// Path.Combine returns name alone when it is rooted, so an absolute name ignores PathOf.
		string f = Path.GetFullPath(Path.Combine(PathOf(p), name)), to = f;
		// Only for saves other than Create and only with CreateNewFile: tries a numbered name
		// before the extension until one is free, e.g. a.txt, then a(1).txt, then a(2).txt.
		for (int i = 1; !create && u.CreateNewFile && File.Exists(to); i++)
			to = Path.Combine(Path.GetDirectoryName(f), Path.GetFileNameWithoutExtension(f) + "(" + i + ")" + Path.GetExtension(f));
		// CreateNew makes Create, and every save without OverWriteFiles, throw IOException on an
		// existing file; FileMode.Create replaces it.
		WriteTo(p, to, create || !u.OverWriteFiles ? FileMode.CreateNew : FileMode.Create);
		// Set only after the write succeeds, so GetServerName and Delete(h) refer to the last file
		// actually saved.
		p.ServerName = to;
	}

	static void SaveInVirtual(Part p, string virtualPath)
	{
		string f = null;
		new CSaServer(p.Upload.Context.Server).MapPath(virtualPath, ref f);
		SaveTo(p, f, false);
	}

	/// <summary>
	/// An explicit SaveName wins; otherwise the part is saved under the client's filename stripped
	/// of its folder.
	/// </summary>
	public static unsafe string GetName(SaFileShim* h) => PartOf(h).SaveName ?? GetShortFilename(h);

	public static unsafe void SetName(SaFileShim* h, string v) => PartOf(h).SaveName = v;

	public static unsafe void Create(SaFileShim* h, string Name) => SaveTo(PartOf(h), Name, true);

	public static unsafe string CreateTemp(SaFileShim* h)
	{
		// GetTempFileName has already created the empty file, hence FileMode.Create; the path is
		// returned but not kept in ServerName, so Delete(h) does not remove it.
		string f = Path.GetTempFileName();
		WriteTo(PartOf(h), f, FileMode.Create);
		return f;
	}

	public static unsafe string GetPath(SaFileShim* h) => PathOf(PartOf(h));

	public static unsafe void SetPath(SaFileShim* h, string v) => PartOf(h).Path = v;

	public static unsafe void SaveAs(SaFileShim* h, string inFilename) => SaveTo(PartOf(h), inFilename, false);

	public static unsafe ulong GetMaxBytes(SaFileShim* h) => PartOf(h).MaxBytes;

	public static unsafe void SetMaxBytes(SaFileShim* h, ulong v) => PartOf(h).MaxBytes = v;

	/// <summary>
	/// Parse may already have cut Length to the upload's MaxBytes; the part's own MaxBytes is
	/// applied only when writing.
	/// </summary>
	public static unsafe ulong GetTotalBytes(SaFileShim* h) => (ulong)PartOf(h).Length;

	public static unsafe string GetChecksum(SaFileShim* h)
	{
		// The hash covers the part's bytes as buffered, neither cut by the part's MaxBytes nor
		// stripped of a MacBinary header; the result is upper-case hex without dashes.
		using (MD5 md5 = MD5.Create())
			return BitConverter.ToString(md5.ComputeHash(Bytes(PartOf(h)))).Replace("-", "");
	}

	public static unsafe string GetContentDisposition(SaFileShim* h) => PartOf(h).ContentDisposition;

	public static unsafe string GetUserFilename(SaFileShim* h) => PartOf(h).FileName ?? "";

	public static unsafe string GetContentTransferEncoding(SaFileShim* h) => PartOf(h).ContentTransferEncoding;

	public static unsafe string GetContentType(SaFileShim* h) => PartOf(h).ContentType;

	public static unsafe string GetMimeVersion(SaFileShim* h) => PartOf(h).MimeVersion;

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool GetIsEmpty(SaFileShim* h) => PartOf(h).Length == 0;

	public static unsafe void Delete(SaFileShim* h) => File.Delete(PartOf(h).ServerName);

	public static unsafe void Delete(SaFileShim* h, object varFilename) => File.Delete(Path.Combine(PathOf(PartOf(h)), Convert.ToString(varFilename)));

	public static unsafe string GetServerName(SaFileShim* h) => PartOf(h).ServerName;

	public static unsafe saIsAObjectType GetIsA(SaFileShim* h) => saIsAObjectType.SAFileTX;

	public static unsafe void SaveInVirtual(SaFileShim* h, string inFilename) => SaveInVirtual(PartOf(h), inFilename);

	public static unsafe void Save(SaFileShim* h) => SaveTo(PartOf(h), GetName(h), false);

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool GetPreserveMacBinary(SaFileShim* h) => PartOf(h).PreserveMacBinary ?? PartOf(h).Upload.PreserveMacBinary;

	public static unsafe void SetPreserveMacBinary(SaFileShim* h, [MarshalAs(UnmanagedType.U1)] bool v) => PartOf(h).PreserveMacBinary = v;

	// What follows the last \, / or : of the filename the client sent.
	public static unsafe string GetShortFilename(SaFileShim* h)
	{
		string f = GetUserFilename(h);
		// Pins the string so GetFileNameOffset can scan its chars; e.g. C:\dir\a.txt gives offset
		// 7 and so a.txt.
		fixed (char* c = f)
			return f.Substring((int)GetFileNameOffset((ushort*)c));
	}

	// Saves each SaFile at the top of Form that is not empty under its Name; with deep, also those
	// in multi-select collections.
	static unsafe void SaveAll(FileUpShim* h, bool deep)
	{
		SaUploadDictionary d = GetForm(h);
		for (int i = 0; i < d.Count; i++)
		{
			object o = d.get_Item(i);
			// Empty parts, such as a file input sent with no file, are skipped.
			if (o is SaFile f && !f.IsEmpty)
				f.Save();
			// A name sent more than once becomes a collection, whose files only the deep pass
			// saves.
			if (deep && o is SaMultiSelectCollection c)
				for (int k = 0; k < c.Count; k++)
					if (c[k] is SaFile g && !g.IsEmpty)
						g.Save();
		}
	}

	public static unsafe void Save(FileUpShim* h) => SaveAll(h, false);

	public static unsafe void SaveRecursive(FileUpShim* h) => SaveAll(h, true);

	public static unsafe void SaveAs(FileUpShim* h, string inFilename) => First(h).SaveAs(inFilename);

	public static unsafe void SaveInVirtual(FileUpShim* h, string inFilename) => First(h).SaveInVirtual(inFilename);

	/// <summary>
	/// The name is resolved inside the upload's path or the application folder, never a part's own
	/// Path.
	/// </summary>
	public static unsafe void Delete(FileUpShim* h, object Filename) => File.Delete(Path.Combine(UploadPath(UploadOf(h)), Convert.ToString(Filename)));

	public static unsafe string GetPath(FileUpShim* h) => UploadPath(UploadOf(h));

	public static unsafe void SetPath(FileUpShim* h, string v) => UploadOf(h).Path = v;

	public static unsafe bool GetOverWriteFiles(FileUpShim* h) => UploadOf(h).OverWriteFiles;

	public static unsafe void SetOverWriteFiles(FileUpShim* h, bool v) => UploadOf(h).OverWriteFiles = v;

	public static unsafe bool GetCreateNewFile(FileUpShim* h) => UploadOf(h).CreateNewFile;

	public static unsafe void SetCreateNewFile(FileUpShim* h, bool v) => UploadOf(h).CreateNewFile = v;

	public static unsafe bool GetUseDateLastModified(FileUpShim* h) => UploadOf(h).UseDateLastModified;

	public static unsafe void SetUseDateLastModified(FileUpShim* h, bool v) => UploadOf(h).UseDateLastModified = v;

	public static unsafe bool GetPreserveMacBinary(FileUpShim* h) => UploadOf(h).PreserveMacBinary;

	public static unsafe void SetPreserveMacBinary(FileUpShim* h, bool v) => UploadOf(h).PreserveMacBinary = v;
}
