/*
 * Builds in-process ASP.NET requests for the tests: Request acts as the host of an HttpContext,
 * and Http encodes multipart bodies with the boundary xYz and posts them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace RalraRa.Net.Tests
{
	// An in-process request: an HttpContext over a POST whose whole body is preloaded. It keeps
	// what the response sends: the status, the headers and the bytes.
	class Request : SimpleWorkerRequest
	{
		readonly byte[] body;
		readonly string type;
		public int Status;
		public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public readonly MemoryStream Sent = new MemoryStream();

		/// <summary>
		/// The physical application path is the temporary folder, so saves with no Path set land
		/// there; page output goes to a writer no one reads.
		/// </summary>
		public Request(string type, byte[] body) : base("/", Path.GetTempPath(), "default.aspx", "", new StringWriter())
		{
			this.type = type;
			this.body = body;
		}

		public override string GetHttpVerbName() => "POST";
		/// <summary>
		/// Only Content-Type and Content-Length are answered; every other known header is absent.
		/// </summary>
		public override string GetKnownRequestHeader(int i) => i == HeaderContentType ? type : i == HeaderContentLength ? body.Length.ToString() : null;
		public override byte[] GetPreloadedEntityBody() => body;
		public override int GetPreloadedEntityBodyLength() => body.Length;
		public override int GetTotalEntityBodyLength() => body.Length;
		/// <summary>
		/// Marking the body as fully preloaded means all of it comes from GetPreloadedEntityBody.
		/// </summary>
		public override bool IsEntireEntityBodyIsPreloaded() => true;
		public override void SendStatus(int code, string text) => Status = code;
		public override void SendKnownResponseHeader(int i, string value) => Headers[GetKnownResponseHeaderName(i)] = value;
		public override void SendUnknownResponseHeader(string name, string value) => Headers[name] = value;
		public override void SendResponseFromMemory(byte[] data, int length) => Sent.Write(data, 0, length);
	}

	static class Http
	{
		// Each char of the parts is one byte of the body.
		public static readonly Encoding Bytes = Encoding.GetEncoding(28591);

		/// <summary>
		/// A new, uniquely named folder under the temporary folder; the tests leave it in place.
		/// </summary>
		public static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

		public static HttpContext Post(string type, string body) => new HttpContext(new Request(type, Bytes.GetBytes(body)));

		public static HttpContext Upload(params string[] parts) =>
			Post("multipart/form-data; boundary=xYz", string.Concat(parts.Select(p => "--xYz\r\n" + p + "\r\n")) + "--xYz--\r\n");

		public static string Field(string name, string value) => "Content-Disposition: form-data; name=\"" + name + "\"\r\n\r\n" + value;

		public static string Part(string name, string filename, string content, string type = "text/plain", string disposition = "") =>
			"Content-Disposition: form-data; name=\"" + name + "\"; filename=\"" + filename + "\"" + disposition + "\r\nContent-Type: " + type + "\r\n\r\n" + content;
	}
}
