using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace RalraRa.Net.Tests
{
	// An in-process request: an HttpContext over a POST whose whole body is preloaded.
	class Request : SimpleWorkerRequest
	{
		readonly byte[] body;
		readonly string type;

		public Request(string type, byte[] body) : base("/", Path.GetTempPath(), "default.aspx", "", new StringWriter())
		{
			this.type = type;
			this.body = body;
		}

		public override string GetHttpVerbName() => "POST";
		public override string GetKnownRequestHeader(int i) => i == HeaderContentType ? type : i == HeaderContentLength ? body.Length.ToString() : null;
		public override byte[] GetPreloadedEntityBody() => body;
		public override int GetPreloadedEntityBodyLength() => body.Length;
		public override int GetTotalEntityBodyLength() => body.Length;
		public override bool IsEntireEntityBodyIsPreloaded() => true;
	}

	static class Http
	{
		// Each char of the parts is one byte of the body.
		public static readonly Encoding Bytes = Encoding.GetEncoding(28591);

		public static HttpContext Post(string type, string body) => new HttpContext(new Request(type, Bytes.GetBytes(body)));

		public static HttpContext Upload(params string[] parts) =>
			Post("multipart/form-data; boundary=xYz", string.Concat(parts.Select(p => "--xYz\r\n" + p + "\r\n")) + "--xYz--\r\n");

		public static string Field(string name, string value) => "Content-Disposition: form-data; name=\"" + name + "\"\r\n\r\n" + value;

		public static string Part(string name, string filename, string content, string type = "text/plain", string disposition = "") =>
			"Content-Disposition: form-data; name=\"" + name + "\"; filename=\"" + filename + "\"" + disposition + "\r\nContent-Type: " + type + "\r\n\r\n" + content;
	}
}
