using System;
using System.Collections.Generic;
using System.IO;
using System.Web;

namespace RalraRa.Net
{
	// The managed state of one upload, which its FileUpShim reaches through a GCHandle.
	internal class Upload
	{
		public HttpContext Context;
		public string Path;
		public ulong MaxBytes, MaxBytesToCancel;
		public int ProgressID, CodePage, BufferSize = 16384, PerConnectionBandwidthLimit, PerServerBandwidthLimit;
		// FileUp.ContentType's set value, the type TransferFile sends.
		public string ContentType;
		public bool UseMemory = true, UseIE5Fix, OverWriteFiles = true, CreateNewFile, UseDateLastModified, PreserveMacBinary;

		// Set once the request body has been read: the body, kept in memory or in the temporary
		// file BodyFile, and its parts in the order they came.
		public bool Read;
		public Stream Body;
		public string BodyFile;
		public List<Part> Parts = new List<Part>();
		public SaUploadDictionary Form, FormEx;

		// What frees each shim this upload handed out, run by Dispose.
		public List<Action> Frees = new List<Action>();
	}

	// One part of a multipart/form-data body; SaFile's shim reaches it through a GCHandle.
	internal class Part
	{
		public Upload Upload;
		public string Name, FileName, ContentType = "", ContentTransferEncoding = "", MimeVersion = "", ContentDisposition = "", ModificationDate;
		// Where the contents lie in Upload.Body.
		public long Offset, Length;
		public ulong MaxBytes;
		public string SaveName, Path, ServerName = "";
		public bool? PreserveMacBinary;
		public SaFile File;
	}

	// The items of Form, FormEx or a multi-select collection, in order, each with its field name.
	internal class Items : List<KeyValuePair<string, object>>
	{
		public Upload Upload;
	}

	// A process-wide progress record.
	internal struct ProgressRecord
	{
		public long Total, Transferred;
		public bool Completed;
	}
}
