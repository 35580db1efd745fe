/*
 * Reads an upload's request body once, on first use, buffers it in memory or a temporary file, and
 * splits it into parts that Form, FormEx and the file members read. NewFileUp keeps the Upload
 * behind an unmanaged shim through a GCHandle, every other member resolves the shim back to it,
 * and FileUpDestroy undoes that. ReadBody feeds the shared progress table and is paced by Pace,
 * whose per-server budget all uploads share. Settings that ReadBody and Parse use, such as
 * UseMemory, BufferSize, MaxBytes, MaxBytesToCancel and CodePage, affect the read only when set
 * before the first Form or FormEx access.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using RalraRa;
using RalraRa.Net;

internal partial class Module
{
	public static unsafe FileUpShim* NewFileUp(HttpContext ctx)
	{
		Upload u = new Upload { Context = ctx, CodePage = ctx.Request.ContentEncoding.CodePage };
		FileUpShim* h = (FileUpShim*)Marshal.AllocHGlobal(sizeof(FileUpShim));
		// The GCHandle keeps the Upload alive while only unmanaged code holds the shim;
		// FileUpDestroy frees it.
		h->m_hUpload = GCHandle.ToIntPtr(GCHandle.Alloc(u));
		return h;
	}

	// Frees every shim the upload handed out, its body and temporary file, then its own handle.
	public static unsafe void FileUpDestroy(FileUpShim* h)
	{
		Upload u = UploadOf(h);
		// Frees run newest first, so a shim handed out later is freed before those registered
		// earlier.
		for (int i = u.Frees.Count - 1; i >= 0; i--)
			u.Frees[i]();
		u.Body?.Dispose();
		if (u.BodyFile != null)
			File.Delete(u.BodyFile);
		FreeHandle(h);
	}

	static unsafe Upload UploadOf(FileUpShim* h) => (Upload)Target(h);

	// The upload, its body read the first time a member needs it.
	static unsafe Upload Loaded(FileUpShim* h)
	{
		Upload u = UploadOf(h);
		// Read is set at the start of ReadBody, so after a read that threw, the body is never read
		// again.
		if (!u.Read)
			ReadBody(u, true);
		return u;
	}

	static unsafe long TotalBytes(Upload u)
	{
		int n;
		new CSaRequest(u.Context.Request).get_TotalBytes((IntPtr)(&n));
		return n;
	}

	// Reads the rest of the request body, paced by the bandwidth limits and reported to the
	// upload's progress record; keeps it and splits it into parts, or (Flush) throws it away.
	static unsafe void ReadBody(Upload u, bool keep)
	{
		u.Read = true;
		u.Parts.Clear();
		u.Form = u.FormEx = null;
		long total = TotalBytes(u), done = 0;
		// Only a kept read checks the limit, so Flush can still drain a refused upload; 0 means no
		// limit, and the check uses the declared total before any byte is read.
		if (keep && u.MaxBytesToCancel != 0 && (ulong)total > u.MaxBytesToCancel)
			throw new HttpException(413, "The upload of " + total + " bytes exceeds MaxBytesToCancel (" + u.MaxBytesToCancel + " bytes).");
		// Flush writes into Stream.Null; a temporary file is remembered in BodyFile so
		// FileUpDestroy deletes it.
		Stream to = !keep ? Stream.Null : u.UseMemory ? (Stream)new MemoryStream()
			: new FileStream(u.BodyFile = Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite);
		if (keep)
			u.Body = to;
		SaStream s = new SaStream(u.Context.Request);
		byte[] buf = new byte[u.BufferSize];
		Stopwatch sw = Stopwatch.StartNew();
		int n;
		do
		{
			// The record shows the bytes done before each read; the last read returns 0 and ends
			// the loop, after which the record is marked completed.
			SetProgress(u.ProgressID, total, done, false);
			s.Read(buf, buf.Length, (IntPtr)(&n));
			to.Write(buf, 0, n);
			done += n;
			Pace(u, sw, done, n);
		}
		while (n > 0);
		SetProgress(u.ProgressID, total, done, true);
		if (keep)
			Parse(u);
	}

	static readonly Stopwatch s_clock = Stopwatch.StartNew();
	// When, on s_clock, the bytes read so far by all uploads fit under the per-server limit.
	static double s_serverDue;

	// Sleeps so that this request reads no faster than its per-connection limit on average, and
	// all requests together no faster than the per-server limit.
	static void Pace(Upload u, Stopwatch sw, long done, int n)
	{
		double wait = 0;
		if (u.PerConnectionBandwidthLimit > 0)
			wait = done * 1000.0 / u.PerConnectionBandwidthLimit - sw.Elapsed.TotalMilliseconds;
		if (u.PerServerBandwidthLimit > 0)
			lock (s_clock)
			{
				double now = s_clock.Elapsed.TotalMilliseconds;
				// Each read books n bytes after the later of the last booking and now, so idle
				// time earns no credit; two uploads of 20000 bytes each at 40000 bytes/s book
				// about 1 s together.
				s_serverDue = Math.Max(s_serverDue, now) + n * 1000.0 / u.PerServerBandwidthLimit;
				wait = Math.Max(wait, s_serverDue - now);
			}
		if (wait >= 1)
			Thread.Sleep((int)wait);
	}

	/// <summary>
	/// A name after the start or a semicolon, then a quoted value in group 2 or a bare one up to
	/// the next semicolon in group 3.
	/// </summary>
	static readonly Regex s_param = new Regex("(?:^|;)\\s*([\\w-]+)\\s*=\\s*(?:\"([^\"]*)\"|([^;]*))");

	// The value of a header parameter such as name="x", or null.
	static string Param(string v, string name)
	{
		foreach (Match m in s_param.Matches(v))
			if (string.Equals(m.Groups[1].Value, name, StringComparison.OrdinalIgnoreCase))
				return m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value.Trim();
		return null;
	}

	// Splits a multipart/form-data body into its parts (RFC 7578); any other body has none.
	static void Parse(Upload u)
	{
		string type = (string)new CSaRequestDictionary(u.Context.Request.Headers).get_Item("Content-Type") ?? "";
		string boundary = Param(type, "boundary");
		if (!type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) || boundary == null)
			return;
		Encoding enc = Encoding.GetEncoding(u.CodePage);
		// Every delimiter after the first starts with CRLF, which therefore ends the previous
		// part's content and is not counted in it.
		byte[] delim = Encoding.ASCII.GetBytes("\r\n--" + boundary), blank = { 13, 10, 13, 10 };
		Stream b = u.Body;
		// The first delimiter may open the body, without the line break before it.
		long at = Find(b, Encoding.ASCII.GetBytes("--" + boundary), 0) - 2, head, end;
		// The loop stops at the closing delimiter (two dashes after the boundary) or when the
		// blank line or the next delimiter is missing, so a truncated last part is dropped.
		while (at >= -2 && Encoding.ASCII.GetString(Range(b, at + delim.Length, 2)) != "--"
			&& (head = Find(b, blank, at + delim.Length)) >= 0 && (end = Find(b, delim, head + 4)) >= 0)
		{
			Part p = new Part { Upload = u, Offset = head + 4, Length = end - head - 4, MaxBytes = u.MaxBytes };
			// Headers are decoded with CodePage; splitting on LF leaves the CR, which Trim
			// removes, and lines without a colon or with unknown names are ignored.
			foreach (string line in enc.GetString(Range(b, at + delim.Length, head - at - delim.Length)).Split('\n'))
			{
				int c = line.IndexOf(':');
				string v = c < 0 ? null : line.Substring(c + 1).Trim();
				switch (c < 0 ? "" : line.Substring(0, c).Trim().ToLowerInvariant())
				{
					case "content-disposition":
						p.ContentDisposition = v;
						p.Name = Param(v, "name") ?? "";
						p.FileName = Param(v, "filename");
						p.ModificationDate = Param(v, "modification-date");
						break;
					case "content-type": p.ContentType = v; break;
					case "content-transfer-encoding": p.ContentTransferEncoding = v; break;
					case "mime-version": p.MimeVersion = v; break;
				}
			}
			// Only file parts, including those with an empty filename, are cut to MaxBytes; text
			// fields keep their length.
			if (p.FileName != null && u.MaxBytes != 0 && (ulong)p.Length > u.MaxBytes)
				p.Length = (long)u.MaxBytes;
			u.Parts.Add(p);
			at = end;
		}
	}

	// The position of pat in s at or after from, or -1.
	static long Find(Stream s, byte[] pat, long from)
	{
		byte[] buf = new byte[65536];
		// Each window overlaps the previous one by pat.Length - 1 bytes, so a match spanning two
		// windows is still found; a negative from returns -1 at once.
		for (; from >= 0 && from + pat.Length <= s.Length; from += buf.Length - pat.Length + 1)
		{
			s.Position = from;
			int n = s.Read(buf, 0, buf.Length);
			for (int i = 0; i + pat.Length <= n; i++)
			{
				int k = 0;
				while (k < pat.Length && buf[i + k] == pat[k])
					k++;
				if (k == pat.Length)
					return from + i;
			}
		}
		return -1;
	}

	static void Copy(Stream s, long off, long len, Stream to)
	{
		byte[] buf = new byte[65536];
		s.Position = off;
		// Stops early at the end of the stream, so Range can return fewer than len bytes.
		for (int n; len > 0 && (n = s.Read(buf, 0, (int)Math.Min(len, buf.Length))) > 0; len -= n)
			to.Write(buf, 0, n);
	}

	static byte[] Range(Stream s, long off, long len)
	{
		MemoryStream m = new MemoryStream();
		Copy(s, off, len, m);
		return m.ToArray();
	}

	static byte[] Bytes(Part p) => Range(p.Upload.Body, p.Offset, p.Length);

	public static unsafe void Flush(FileUpShim* h) => ReadBody(UploadOf(h), false);

	public static unsafe SaUploadDictionary GetForm(FileUpShim* h)
	{
		Upload u = Loaded(h);
		// Cached until the next ReadBody clears it.
		return u.Form ?? (u.Form = NewForm(u, false));
	}

	public static unsafe SaUploadDictionary GetFormEx(FileUpShim* h)
	{
		Upload u = Loaded(h);
		return u.FormEx ?? (u.FormEx = NewForm(u, true));
	}

	// The first SaFile at the top of Form, which FileUp's own file members refer to, or null.
	static unsafe SaFile First(FileUpShim* h)
	{
		// Only top-level entries count; a file inside a multi-select collection is never first.
		SaUploadDictionary d = GetForm(h);
		for (int i = 0; i < d.Count; i++)
			if (d.get_Item(i) is SaFile f)
				return f;
		return null;
	}

	public static unsafe string GetContentDisposition(FileUpShim* h) => First(h)?.ContentDisposition ?? "";

	public static unsafe string GetUserFilename(FileUpShim* h) => First(h)?.UserFilename ?? "";

	public static unsafe string GetContentTransferEncoding(FileUpShim* h) => First(h)?.ContentTransferEncoding ?? "";

	/// <summary>
	/// A ContentType set on the upload overrides the first file's.
	/// </summary>
	public static unsafe string GetContentType(FileUpShim* h) => UploadOf(h).ContentType ?? First(h)?.ContentType ?? "";

	public static unsafe void SetContentType(FileUpShim* h, string v) => UploadOf(h).ContentType = v;

	public static unsafe string GetMimeVersion(FileUpShim* h) => First(h)?.MimeVersion ?? "";

	public static unsafe bool GetIsEmpty(FileUpShim* h) => First(h)?.IsEmpty ?? true;

	public static unsafe string GetServerName(FileUpShim* h) => First(h)?.ServerName ?? "";

	public static unsafe string GetShortFilename(FileUpShim* h) => First(h)?.ShortFilename ?? "";

	/// <summary>
	/// The whole request body's size, not a file's.
	/// </summary>
	public static unsafe ulong GetTotalBytes(FileUpShim* h) => (ulong)TotalBytes(UploadOf(h));

	public static unsafe string GetVersion(FileUpShim* h) => typeof(FileUp).Assembly.GetName().Version.ToString();

	public static unsafe int GetCodePage(FileUpShim* h) => UploadOf(h).CodePage;

	public static unsafe void SetCodePage(FileUpShim* h, int v) => UploadOf(h).CodePage = v;

	public static unsafe bool GetUseMemory(FileUpShim* h) => UploadOf(h).UseMemory;

	public static unsafe void SetUseMemory(FileUpShim* h, bool v) => UploadOf(h).UseMemory = v;

	public static unsafe int GetBufferSize(FileUpShim* h) => UploadOf(h).BufferSize;

	public static unsafe void SetBufferSize(FileUpShim* h, int v) => UploadOf(h).BufferSize = v;

	public static unsafe bool GetUseIE5Fix(FileUpShim* h) => UploadOf(h).UseIE5Fix;

	public static unsafe void SetUseIE5Fix(FileUpShim* h, bool v) => UploadOf(h).UseIE5Fix = v;

	public static unsafe ulong GetMaxBytes(FileUpShim* h) => UploadOf(h).MaxBytes;

	public static unsafe void SetMaxBytes(FileUpShim* h, ulong v) => UploadOf(h).MaxBytes = v;

	public static unsafe ulong GetMaxBytesToCancel(FileUpShim* h) => UploadOf(h).MaxBytesToCancel;

	public static unsafe void SetMaxBytesToCancel(FileUpShim* h, ulong v) => UploadOf(h).MaxBytesToCancel = v;

	public static unsafe int GetPerConnectionBandwidthLimit(FileUpShim* h) => UploadOf(h).PerConnectionBandwidthLimit;

	public static unsafe void SetPerConnectionBandwidthLimit(FileUpShim* h, int v) => UploadOf(h).PerConnectionBandwidthLimit = v;

	public static unsafe int GetPerServerBandwidthLimit(FileUpShim* h) => UploadOf(h).PerServerBandwidthLimit;

	public static unsafe void SetPerServerBandwidthLimit(FileUpShim* h, int v) => UploadOf(h).PerServerBandwidthLimit = v;

	public static unsafe int GetProgressID(FileUpShim* h) => UploadOf(h).ProgressID;

	public static unsafe void SetProgressID(FileUpShim* h, int v) => UploadOf(h).ProgressID = v;
}
