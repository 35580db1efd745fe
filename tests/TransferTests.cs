/*
 * Tests FileUp's output and blob paths: sending a whole file or a byte range with matching status
 * and headers, streaming one column from every row of a data reader, exposing and saving a raw
 * request body, and filling SQL parameters from an uploaded file. Requests come from the Http
 * helpers, and what was written back is read through Sent.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using Xunit;
using static RalraRa.Net.Tests.Http;

namespace RalraRa.Net.Tests
{
	public class TransferTests
	{
		/// <summary>
		/// Decodes everything the fake request recorded as sent, so asserts compare plain strings.
		/// </summary>
		static string Sent(Request r) => Bytes.GetString(r.Sent.ToArray());

		[Fact]
		public void TransferFileSendsTheFileOrARange()
		{
			string dir = NewFolder();
			File.WriteAllText(Path.Combine(dir, "f.txt"), "0123456789");
			Request r = new Request("text/plain", new byte[0]);
			using (FileUp upl = new FileUp(new HttpContext(r)))
			{
				upl.Path = dir;
				upl.ContentType = "text/csv";
				Assert.Equal("text/csv", upl.ContentType);
				// The range is inclusive: offsets 2 to 5 of "0123456789" give "2345", so the
				// length is 4, the total is 10 and the status is 206.
				upl.TransferFile("f.txt", 2, 5, true);
				Assert.Equal(206, r.Status);
				Assert.Equal("bytes 2-5/10", r.Headers["Content-Range"]);
				Assert.StartsWith("text/csv", r.Headers["Content-Type"]);
				Assert.Equal("4", r.Headers["Content-Length"]);
				Assert.Equal("2345", Sent(r));
				Assert.Throws<FileNotFoundException>(() => upl.TransferFile("none.txt"));
			}
			r = new Request("text/plain", new byte[0]);
			using (FileUp upl = new FileUp(new HttpContext(r)))
			{
				upl.Path = dir;
				// A fresh instance with no ContentType set sends the whole file with 200 and falls
				// back to application/octet-stream.
				upl.TransferFile("f.txt");
				Assert.Equal(200, r.Status);
				Assert.StartsWith("application/octet-stream", r.Headers["Content-Type"]);
				Assert.False(r.Headers.ContainsKey("Content-Range"));
				Assert.Equal("0123456789", Sent(r));
			}
			// The written count is optional, as in IStream::Write.
			MemoryStream ms = new MemoryStream();
			// Only the given count of 2 bytes is written, and a zero pointer means no written
			// count is reported back.
			new SaStream(ms).Write(Bytes.GetBytes("abc"), 2, IntPtr.Zero);
			Assert.Equal("ab", Bytes.GetString(ms.ToArray()));
		}

		[Fact]
		public void TransferBlobSendsTheColumnOfEveryRow()
		{
			DataTable t = new DataTable();
			t.Columns.Add("id", typeof(int));
			t.Columns.Add("data", typeof(byte[]));
			t.Rows.Add(1, Bytes.GetBytes("first blob, long"));
			t.Rows.Add(2, Bytes.GetBytes("second"));
			Request r = new Request("text/plain", new byte[0]);
			HttpContext ctx = new HttpContext(r);
			using (FileUp upl = new FileUp(ctx))
				upl.TransferBlob(t.CreateDataReader(), 1, 5);
			// Flushed so buffered output reaches the request before it is read.
			ctx.Response.Flush();
			Assert.Equal("first blob, longsecond", Sent(r));
		}

		[Fact]
		public void RawBodyIsGivenAndSaved()
		{
			string dir = NewFolder();
			using (FileUp upl = new FileUp(Post("application/octet-stream", "caf\u00e9 raw")))
			{
				upl.Path = dir;
				// Code page 28591 keeps é as one byte, so the string and the raw bytes match.
				upl.CodePage = 28591;
				Assert.Equal("caf\u00e9 raw", upl.UploadContents);
				Assert.Equal(Bytes.GetBytes("caf\u00e9 raw"), (byte[])upl[saUploadContentsType.VARContents]);
				upl.SaveBinaryAs("put.bin");
				Assert.Equal(Bytes.GetBytes("caf\u00e9 raw"), File.ReadAllBytes(Path.Combine(dir, "put.bin")));
			}
			using (FileUp upl = new FileUp(Upload(Part("f", "a.txt", "abc"))))
				Assert.Equal(Bytes.GetBytes("abc"), ((SaFile)upl.Form["f"])[saUploadContentsType.BYTEContents]);
		}

		[Fact]
		public void SaveAsBlobFillsTheParameter()
		{
			using (FileUp upl = new FileUp(Upload(Field("t", "x"), Part("f", "a.bin", "blob"))))
			{
				// The text field "t" is skipped; only the file part's bytes are returned.
				Assert.Equal(Bytes.GetBytes("blob"), upl.SaveAsBlob());
				SqlParameter p = new SqlParameter("@data", SqlDbType.Int);
				// A parameter declared Int comes back typed Binary and holding the blob.
				upl.SaveAsBlob(p);
				Assert.Equal(DbType.Binary, p.DbType);
				Assert.Equal(Bytes.GetBytes("blob"), p.Value);
				SqlParameter i = new SqlParameter("@in", null), o = new SqlParameter("@out", SqlDbType.Int) { Direction = ParameterDirection.Output };
				// The command has no connection, so it throws, yet the input parameter is already
				// filled by then.
				Assert.Throws<InvalidOperationException>(() => upl.SaveAsBlob(new SqlCommand("insert into t values (@in)"), i, o));
				Assert.Equal(Bytes.GetBytes("blob"), i.Value);
			}
		}
	}
}
