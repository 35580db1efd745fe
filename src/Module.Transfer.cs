using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Web;
using RalraRa;
using RalraRa.Net;

internal partial class Module
{
	// b in the form Type asks for: a string decoded with the upload's CodePage, or the bytes.
	static object Contents(Upload u, byte[] b, saUploadContentsType Type) =>
		Type == saUploadContentsType.BSTRContents ? Encoding.GetEncoding(u.CodePage).GetString(b) : (object)b;

	public static unsafe object GetUploadContents(FileUpShim* h, saUploadContentsType Type)
	{
		Upload u = Loaded(h);
		return Contents(u, Range(u.Body, 0, u.Body.Length), Type);
	}

	public static unsafe object GetUploadContents(SaFileShim* h, saUploadContentsType Type) => Contents(PartOf(h).Upload, Bytes(PartOf(h)), Type);

	// Writes the whole request body, as for a plain POST or PUT of a file.
	public static unsafe void SaveBinaryAs(FileUpShim* h, string inFilename)
	{
		Upload u = Loaded(h);
		using (FileStream fs = new FileStream(Path.Combine(UploadPath(u), inFilename), u.OverWriteFiles ? FileMode.Create : FileMode.CreateNew, FileAccess.Write))
			Copy(u.Body, 0, u.Body.Length, fs);
	}

	public static unsafe void TransferBlob(FileUpShim* h, object pVal, int nBlobColumn, int nBufferSize, HttpContext pHttpCtxt) =>
		TransferBlobColumn(h, (IDataReader)pVal, nBlobColumn, nBufferSize, pHttpCtxt);

	// Sends the bytes from StartPoint to EndPoint of the file (-1: its start or end), with the
	// set ContentType; a part of the file goes as 206 Partial Content when SendRangeHeader.
	public static unsafe void TransferFile(FileUpShim* h, HttpContext pHttpCtxt, string inFilename, double StartPoint, double EndPoint, bool SendRangeHeader)
	{
		Upload u = UploadOf(h);
		using (FileStream fs = new FileStream(Path.Combine(UploadPath(u), inFilename), FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			long total = fs.Length, a = StartPoint < 0 ? 0 : (long)StartPoint, b = EndPoint < 0 ? total - 1 : Math.Min((long)EndPoint, total - 1);
			CSaResponse r = new CSaResponse(pHttpCtxt.Response);
			if (SendRangeHeader && (a > 0 || b < total - 1))
			{
				r.put_Status("206 Partial Content");
				r.AddHeader("Content-Range", "bytes " + a + "-" + b + "/" + total);
			}
			r.AddHeader("Content-Type", u.ContentType ?? "application/octet-stream");
			r.AddHeader("Content-Length", Math.Max(b - a + 1, 0).ToString());
			SaStream s = new SaStream(pHttpCtxt.Response);
			byte[] buf = new byte[u.BufferSize];
			fs.Position = a;
			int n;
			for (long left = b - a + 1; left > 0 && (n = fs.Read(buf, 0, (int)Math.Min(left, buf.Length))) > 0; left -= n)
				s.Write(buf, n, IntPtr.Zero);
		}
	}

	public static unsafe object SaveAsBlob(FileUpShim* h) => First(h).SaveAsBlob();

	public static unsafe void SaveAsBlob(FileUpShim* h, SqlCommand SqlCmd, SqlParameter InParam, SqlParameter OutParam) => First(h).SaveAsBlob(SqlCmd, InParam, OutParam);

	public static unsafe void SaveAsBlob(FileUpShim* h, object pVal) => First(h).SaveAsBlob(pVal);

	public static unsafe object SaveAsBlob(SaFileShim* h) => Bytes(PartOf(h));

	// pVal is an IDataParameter of any provider.
	public static unsafe void SaveAsBlob(SaFileShim* h, object pVal)
	{
		IDataParameter d = (IDataParameter)pVal;
		d.DbType = DbType.Binary;
		d.Value = Bytes(PartOf(h));
	}

	// OutParam is the command's to fill; the caller reads it afterwards.
	public static unsafe void SaveAsBlob(SaFileShim* h, SqlCommand SqlCmd, SqlParameter InParam, SqlParameter OutParam)
	{
		SaveAsBlob(h, InParam);
		SqlCmd.ExecuteNonQuery();
	}
}
