using System;
using System.Data.SqlClient;
using System.Web;
using RalraRa;
using RalraRa.Net;

// Sending files and blobs, UploadContents and storing into database parameters: the issue that
// names them writes these.
internal partial class Module
{
	public static unsafe object GetUploadContents(FileUpShim* h, saUploadContentsType Type) => throw new NotImplementedException();

	public static unsafe void SaveBinaryAs(FileUpShim* h, string inFilename) => throw new NotImplementedException();

	public static unsafe void TransferBlob(FileUpShim* h, object pVal, int nBlobColumn, int nBufferSize, HttpContext pHttpCtxt) => throw new NotImplementedException();

	public static unsafe void TransferFile(FileUpShim* h, string inFilename, double StartPoint, double EndPoint, bool SendRangeHeader) => throw new NotImplementedException();

	public static unsafe void TransferFile(FileUpShim* h, HttpContext pHttpCtxt, string inFilename, double StartPoint, double EndPoint, bool SendRangeHeader) => throw new NotImplementedException();

	public static unsafe object SaveAsBlob(FileUpShim* h) => throw new NotImplementedException();

	public static unsafe void SaveAsBlob(FileUpShim* h, SqlCommand SqlCmd, SqlParameter InParam, SqlParameter OutParam) => throw new NotImplementedException();

	public static unsafe void SaveAsBlob(FileUpShim* h, object pVal) => throw new NotImplementedException();

	public static unsafe object azv(SaFileShim* h) => throw new NotImplementedException();

	public static unsafe void azv(SaFileShim* h, SqlCommand SqlCmd, SqlParameter InParam, SqlParameter OutParam) => throw new NotImplementedException();

	public static unsafe void azv(SaFileShim* h, object pVal) => throw new NotImplementedException();

	public static unsafe object bad(SaFileShim* h, saUploadContentsType Type) => throw new NotImplementedException();
}
