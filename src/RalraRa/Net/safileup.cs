/*
 * Wraps a native upload shim for ASP.NET pages. FileUp holds a FileUpShim pointer and an
 * HttpContext, and every method and property hands that pointer and its arguments to Module.
 * Settings such as Path, MaxBytes or ProgressID therefore live behind the pointer rather than in
 * managed fields. The transfer methods first turn off response buffering so Module's output
 * reaches the client as it is written. SaMultiSelectCollection wraps a second shim pointer the
 * same way, while CSaRequestDictionary and its enumerator adapt a NameValueCollection to the
 * ISaRequestDictionary contract, and the remaining COM interfaces declare request, server and
 * response calls.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.EnterpriseServices;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.IO;
using System.Web;

namespace RalraRa.Net
{
	#region Enums


	/// <summary>
	/// Type reported by SaMultiSelectCollection.IsA; the values are fixed explicitly, so
	/// renumbering changes what callers compare against.
	/// </summary>
	public enum saIsAObjectType
	{
		SAFileTX = 0,
		SAMultiSelectTX = 1,
	}
	/// <summary>
	/// Chooses the form in which the FileUp indexer returns upload contents; BSTRContents is the
	/// one UploadContents always asks for.
	/// </summary>
	public enum saUploadContentsType
	{
		BSTRContents = 0,
		VARContents = 1,
		BYTEContents = 2,
	}
	#endregion

	[CLSCompliant(true)]
[Transaction(TransactionOption.Supported)]
	public partial class FileUp : System.IDisposable
	{
		#region Methods
///<summary>
/// Function to delete a specified file.
///</summary>
public unsafe void Delete ( object Filename )
		{
			// Like every member below, this passes the shared shim pointer as the first argument,
			// so all calls act on the same upload state.
			Module.Delete(m_pUplDictionary,Filename);
		}

		/// <summary>
		/// SuppressFinalize comes after Dispose(true) so the finalizer does not run cleanup a
		/// second time once resources are released here.
		/// </summary>
		public virtual void Dispose ()
		{
			Dispose ( true );
			System.GC.SuppressFinalize ( this );
		}
///<summary>
/// Function to save a binary file.
///</summary>
public unsafe void SaveBinaryAs ( string inFilename )
		{
			Module.SaveBinaryAs(m_pUplDictionary,inFilename);
		}
///<summary>
/// Sends the blob in the specified column to the client.
///</summary>
public unsafe void TransferBlob ( object pVal , int nBlobColumn , int nBufferSize )
		{
			// Buffering is switched off before the blob is sent so the bytes Module writes go to
			// the client as they are produced instead of waiting for the page to finish.
			bool pbBufferOutput = m_pHttpCtxt.Response.BufferOutput;
			if (pbBufferOutput) m_pHttpCtxt.Response.BufferOutput = false;

			Module.TransferBlob(m_pUplDictionary,pVal,nBlobColumn,nBufferSize,m_pHttpCtxt);
		}
///<summary>
/// Sends the blob in the specified column to the client.
///</summary>
public unsafe void TransferBlob ( object pVal , int nBlobColumn )
		{
			bool pbBufferOutput = m_pHttpCtxt.Response.BufferOutput;
			if (pbBufferOutput) m_pHttpCtxt.Response.BufferOutput = false;

			// Passes 16383 as the buffer size, the same value the one-argument overload uses.
			Module.TransferBlob(m_pUplDictionary,pVal,nBlobColumn,16384 - 1,m_pHttpCtxt);
		}
///<summary>
/// Sends the blob in the first column to the client.
///</summary>
public unsafe void TransferBlob ( object pVal )
		{
			bool pbBufferOutput = m_pHttpCtxt.Response.BufferOutput;
			if (pbBufferOutput) m_pHttpCtxt.Response.BufferOutput = false;

			// Sends column 0 with buffer size 16383, so TransferBlob(x) behaves like
			// TransferBlob(x, 0).
			Module.TransferBlob(m_pUplDictionary,pVal,0,16384 - 1,m_pHttpCtxt);
		}
// Function to store a file in a blob.
public unsafe object SaveAsBlob ()
		{
			// Returns whatever object Module produces for the stored upload; this overload takes
			// no command or target.
			return Module.SaveAsBlob(m_pUplDictionary);
		}
// Function to store a file in a blob.
public unsafe void SaveAsBlob ( SqlCommand SqlCmd , SqlParameter InParam , SqlParameter OutParam )
		{
			Module.SaveAsBlob(m_pUplDictionary,SqlCmd,InParam,OutParam);
		}
// Function to store a file in a blob.
public unsafe void SaveAsBlob ( object pVal )
		{
			Module.SaveAsBlob(m_pUplDictionary,pVal);
		}
public unsafe void Flush ()
		{
			Module.Flush(m_pUplDictionary);
		}
///<summary>
/// Function which transfers the file to the client.
///</summary>
public unsafe void TransferFile ( string inFilename , double StartPoint , double EndPoint , bool SendRangeHeader )
		{
			// Both Buffer and BufferOutput are cleared, so the response is unbuffered before
			// Module writes the file and any range header.
			bool pbBufferOutput = m_pHttpCtxt.Response.BufferOutput;
			if (pbBufferOutput) 
			{
				m_pHttpCtxt.Response.BufferOutput = false;
				m_pHttpCtxt.Response.Buffer = false;
			}


			Module.TransferFile(m_pUplDictionary,m_pHttpCtxt,inFilename,StartPoint,EndPoint,SendRangeHeader);
		}
///<summary>
/// Function which transfers the file to the client.
///</summary>
public unsafe void TransferFile ( string inFilename )
		{
			bool pbBufferOutput = m_pHttpCtxt.Response.BufferOutput;
			if (pbBufferOutput) 
			{
				m_pHttpCtxt.Response.BufferOutput = false;
				m_pHttpCtxt.Response.Buffer = false;
			}


			// Passes -1 for both range points and true for SendRangeHeader, the values this
			// overload fixes for callers who give only a file name.
			Module.TransferFile(m_pUplDictionary,m_pHttpCtxt,inFilename,-1d,-1d,true);
		}
		public unsafe void Save ()
		{
			Module.Save(m_pUplDictionary);
		}
/// <summary>
/// The flag is stored behind the shim, so the getter returns what Module holds, not a managed copy.
/// </summary>
public unsafe bool OverWriteFiles
		{
			get
			{
				return Module.GetOverWriteFiles(m_pUplDictionary);
			}
			set
			{
				Module.SetOverWriteFiles(m_pUplDictionary,value);
			}
		}
///<summary>
/// Function to save the file in a virtual-site-sensitive manner.
///</summary>
public unsafe void SaveInVirtual (string inFilename)
		{
			Module.SaveInVirtual(m_pUplDictionary,inFilename);
		}
public unsafe bool UseDateLastModified
		{
			get
			{
				return Module.GetUseDateLastModified(m_pUplDictionary);
			}
			set
			{
				Module.SetUseDateLastModified(m_pUplDictionary,value);
			}
		}
public unsafe void SaveRecursive ()
		{
			Module.SaveRecursive(m_pUplDictionary);
		}
public unsafe bool UseMemory
		{
			get
			{
				return Module.GetUseMemory(m_pUplDictionary);
			}
			set
			{
				Module.SetUseMemory(m_pUplDictionary,value);
			}
		}
///<summary>
/// Function to save a file
///</summary>
public unsafe void SaveAs ( string inFilename )
		{
			Module.SaveAs(m_pUplDictionary,inFilename);
		}
/// <summary>
/// Returns a new ID from Module; the value can later be freed again with ResetProgressID.
/// </summary>
public unsafe int NextProgressID ()
		{
			return Module.NextProgressID(m_pUplDictionary);
		}
		#endregion
		#region Properties
/// <summary>
/// Form and FormEx both return an SaUploadDictionary but read it through different Module getters.
/// </summary>
public unsafe SaUploadDictionary Form
		{
			get
			{
				return Module.GetForm(m_pUplDictionary);
			}
		}
public unsafe string Path
		{
			get
			{
				return Module.GetPath(m_pUplDictionary);
			}
			set
			{
				Module.SetPath(m_pUplDictionary,value);
			}
		}
/// <summary>
/// MaxBytes, TotalBytes and MaxBytesToCancel are unsigned 64-bit, so they can never be negative.
/// </summary>
public unsafe ulong MaxBytes
		{
			get
			{
				return Module.GetMaxBytes(m_pUplDictionary);
			}
			set
			{
				Module.SetMaxBytes(m_pUplDictionary,value);
			}
		}
public unsafe string ContentDisposition
		{
			get
			{
				return Module.GetContentDisposition(m_pUplDictionary);
			}
		}
public unsafe ulong TotalBytes
		{
			get
			{
				return Module.GetTotalBytes(m_pUplDictionary);
			}
		}
public unsafe string UserFilename
		{
			get
			{
				return Module.GetUserFilename(m_pUplDictionary);
			}
		}
public unsafe string ContentTransferEncoding
		{
			get
			{
				return Module.GetContentTransferEncoding(m_pUplDictionary);
			}
		}
public unsafe string ContentType
		{
			get
			{
				return Module.GetContentType(m_pUplDictionary);
			}
			set
			{
				Module.SetContentType(m_pUplDictionary,value);
			}
		}
public unsafe string MimeVersion
		{
			get
			{
				return Module.GetMimeVersion(m_pUplDictionary);
			}
		}
public unsafe bool IsEmpty
		{
			get
			{
				return Module.GetIsEmpty(m_pUplDictionary);
			}
		}
public unsafe string ServerName
		{
			get
			{
				return Module.GetServerName(m_pUplDictionary);
			}
		}
public unsafe SaUploadDictionary FormEx
		{
			get
			{
				return Module.GetFormEx(m_pUplDictionary);
			}
		}
public unsafe string Version
		{
			get
			{
				return Module.GetVersion(m_pUplDictionary);
			}
		}
///<summary>
/// This property is to set the ID of the file being uploaded.
///</summary>
public unsafe int ProgressID
		{
			get
			{
				return Module.GetProgressID(m_pUplDictionary);
			}
			set
			{
				Module.SetProgressID(m_pUplDictionary,value);
			}
		}
// return the upload contents
public unsafe object this[saUploadContentsType Type] 
		{
			get
			{
				// The indexer argument picks the content form; UploadContents below is the same
				// call with BSTRContents.
				return Module.GetUploadContents(m_pUplDictionary,Type);
			}
		}
public unsafe object UploadContents
		{
			get
			{
				return Module.GetUploadContents(m_pUplDictionary,saUploadContentsType.BSTRContents);
			}
		}
public unsafe int CodePage
		{
			get
			{
				return Module.GetCodePage(m_pUplDictionary);
			}
			set
			{
				Module.SetCodePage(m_pUplDictionary,value);
			}
		}
public unsafe bool UseIE5Fix
		{
			get
			{
				return Module.GetUseIE5Fix(m_pUplDictionary);
			}
			set
			{
				Module.SetUseIE5Fix(m_pUplDictionary,value);
			}
		}
public unsafe int PerConnectionBandwidthLimit
		{
			get
			{
				return Module.GetPerConnectionBandwidthLimit(m_pUplDictionary);
			}
			set
			{
				Module.SetPerConnectionBandwidthLimit(m_pUplDictionary,value);
			}
		}
public unsafe int PerServerBandwidthLimit
		{
			get
			{
				return Module.GetPerServerBandwidthLimit(m_pUplDictionary);
			}
			set
			{
				Module.SetPerServerBandwidthLimit(m_pUplDictionary,value);
			}
		}
///<summary>
/// This method resets the given progress id, allowing it to be used again.
///</summary>
public unsafe void ResetProgressID ( int id )
		{
			Module.ResetProgressID(m_pUplDictionary,id);
		}
///<summary>
/// This method resets all progress IDs.
///</summary>
public unsafe void ResetAllProgressID ( )
		{
			Module.ResetAllProgressID(m_pUplDictionary);
		}
		public unsafe bool CreateNewFile
		{
			get
			{
				return Module.GetCreateNewFile(m_pUplDictionary);
			}
			set
			{
				Module.SetCreateNewFile(m_pUplDictionary,value);
			}
		}
public unsafe int BufferSize
		{
			get
			{
				return Module.GetBufferSize(m_pUplDictionary);
			}
			set
			{
				Module.SetBufferSize(m_pUplDictionary,value);
			}
		}
public unsafe bool PreserveMacBinary
		{
			get
			{
				return Module.GetPreserveMacBinary(m_pUplDictionary);
			}
			set
			{
				Module.SetPreserveMacBinary(m_pUplDictionary,value);
			}
		}
public unsafe string ShortFilename
		{
			get
			{
				return Module.GetShortFilename(m_pUplDictionary);
			}
		}
public unsafe ulong MaxBytesToCancel
		{
			get
			{
				return Module.GetMaxBytesToCancel(m_pUplDictionary);
			}
			set
			{
				Module.SetMaxBytesToCancel(m_pUplDictionary,value);
			}
		}
		#endregion

		#region Fields
		/// <summary>
		/// Raw pointer shared by every member of FileUp; the class compiles only with unsafe code
		/// enabled.
		/// </summary>
		unsafe FileUpShim * m_pUplDictionary;
		/// <summary>
		/// Read only by TransferBlob and TransferFile, which change its response buffering and hand
		/// it to Module.
		/// </summary>
		HttpContext m_pHttpCtxt;
		#endregion
	}

	[CLSCompliant(true)]
	public class SaMultiSelectCollection : System.Collections.IEnumerable
	{
		#region IEnumerable Members

		/// <summary>
		/// Enumeration is delegated entirely to Module using the collection's shim pointer.
		/// </summary>
		public unsafe virtual System.Collections.IEnumerator GetEnumerator()
		{
			return Module.MultiSelectGetEnumerator(m_pCollection);
		}
		#endregion

		#region Methods
		#endregion
		#region Properties
		// return the item at a given index
		public unsafe object this[object Var] 
		{
			get
			{
				// The key or index is passed through as an object without conversion; Module
				// decides how to interpret it.
				return Module.MultiSelectGetItem(m_pCollection,Var);
			}
		}
	// return the number of items in the collection
	public unsafe int Count 
	{
		get
		{
			return Module.MultiSelectGetCount(m_pCollection);
		}
	}
		// is it a textbox or file?
public unsafe saIsAObjectType  IsA
{
	get
	{
		return Module.MultiSelectGetIsA(m_pCollection);
	}
}
		#endregion
		#region Fields
		unsafe SaMultiSelectCollectionShim* m_pCollection;
		/// <summary>
		/// Internal, so only this assembly can wrap a shim pointer; the pointer is stored without
		/// any check.
		/// </summary>
		internal unsafe SaMultiSelectCollection(SaMultiSelectCollectionShim* p) { m_pCollection = p; }
		#endregion
	}
}

	#region Intefaces
	#region ISaRequest
	[Guid("D97A6DA0-A861-11cf-93AE-00A0C90C2BD8")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface ISaRequest
	{
	
		/// <summary>
		/// The caller supplies the address where the total byte count is written.
		/// </summary>
		void get_TotalBytes(System.IntPtr pcbTotal);

	}
	#endregion
	#region ISaRequestDictionary
	[Guid("D97A6DA0-A85F-11df-83AE-00A0C90C2BD8")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ISaRequestDictionary
	{
	
		[System.Runtime.CompilerServices.SpecialName]
		object get_Item(object Key);

		System.Collections.IEnumerator _NewEnum { get;} 

		int Count { get;} 

		/// <summary>
		/// Naming the indexer Key keeps its compiled accessor from clashing with the explicit
		/// get_Item method above, which an indexer named Item would duplicate.
		/// </summary>
		[IndexerName("Key")]
		object this[object objKey] {get;}
	}
	#endregion
	#endregion
	#region Wrappers

	#region CSaRequestDictonaryEnum
	
	/// <summary>
	/// Pure pass-through around another IEnumerator, used to return NameValueCollection enumeration
	/// through _NewEnum.
	/// </summary>
	public class CSaRequestDictonaryEnum : System.Collections.IEnumerator
	{
		public CSaRequestDictonaryEnum(System.Collections.IEnumerator pFileEnum)
		{
			m_pEnum = pFileEnum;
		}

		public virtual object Current
		{
			get
			{
				return m_pEnum.Current;
			}
		}

		public virtual bool MoveNext()
		{
			bool pvbEnd;
			// Returns the inner result unchanged: true while an item is available, false once past
			// the end.
			pvbEnd = m_pEnum.MoveNext();
			
			
			return pvbEnd;
		
		}
		public virtual void Reset()
		{
			m_pEnum.Reset();
		
		}

		private System.Collections.IEnumerator m_pEnum;
		
	}

	#endregion
	#region CSaRequestDictionary
	
	#region SaUploadDictionary IMPLEMENTATION
	public class CSaRequestDictionary : ISaRequestDictionary 
	{
		public CSaRequestDictionary(NameValueCollection pCollection)
		{			
			m_pColl = pCollection;
		}
		#region Indexers
		[System.Runtime.CompilerServices.SpecialName]
		public virtual object get_Item(object Key)
		{
			object pvValue ;
			String pstrKey;

			pvValue = null;
			// The key is converted to a string so any object key can index the string-keyed
			// collection.
			pstrKey = System.Convert.ToString(Key);
			// NameValueCollection returns null for a missing key and a comma-separated string when
			// the key has several values.
			pvValue = m_pColl[pstrKey];
			return pvValue;
		}

		[IndexerName("Key")]
		public virtual object this[object objKey]
		{
			get
			{
				return get_Item(objKey);
			}
		}

		#endregion

		public virtual System.Collections.IEnumerator _NewEnum
			{
				get
				{
					// Each read builds a fresh enumerator and overwrites the stored one; because
					// NameValueCollection enumerates its keys, Current yields key strings, not
					// values.
					m_pCollEnum = new CSaRequestDictonaryEnum(m_pColl.GetEnumerator());

					return m_pCollEnum;
				}
			}

		public virtual int Count
		{
			get
			{
				// Count mirrors the number of distinct keys in the wrapped collection.
				int pCount = 0;
				pCount = m_pColl.Count;
				return pCount;
			}
		}

		private NameValueCollection m_pColl;
		private CSaRequestDictonaryEnum m_pCollEnum;
	}
	#endregion
	#endregion

	#region CSaRequest
	public partial class CSaRequest : ISaRequest 
	{
		/// <summary>
		/// Holds the HttpRequest this ISaRequest implementation serves.
		/// </summary>
		public CSaRequest(HttpRequest pRequest)
		{
			m_pHttpRequest = pRequest;
		}
		#region ISaRequest IMPLEMENTATION
		#endregion

		#region Private Data
		private HttpRequest m_pHttpRequest;
		#endregion
	}
	#endregion

	#endregion

namespace RalraRa
{
	#region ASP Interfaces

#region ISAServer
	/// <summary>
	/// For a ComImport interface the order of declarations fixes the vtable slots, so reordering or
	/// inserting methods makes calls land on the wrong native entry.
	/// </summary>
	[ComImport]
	[Guid("2BB17A48-55AF-45A8-90DC-7CED113BE970")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface ISaServer
	{
		/// <summary>
		/// The physical path comes back through the ref parameter rather than as a return value.
		/// </summary>
		void MapPath(string strLogicalPath, ref string strPhysicalPath);

		/// <summary>
		/// The timeout is written through the pointer, so the caller must pass a valid int address.
		/// </summary>
		unsafe  void get_ScriptTimeout(int *Timeout);
		void put_StcriptTimeout(int Timeout);
	}
	#endregion

	#region ISaResponse
	[ComImport]
	[Guid("68857EBF-CE54-4FA8-8506-F81B89767B21")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface ISaResponse
	{
		void AddHeader(string HeaderName, string HeaderValue);
		/// <summary>
		/// The connection state is written through the supplied bool pointer.
		/// </summary>
		unsafe void IsClientConnected(bool *bIsClientConnected);
		/// <summary>
		/// Status is read through a ref string and set through put_Status, following the COM
		/// property pair layout.
		/// </summary>
		void get_Status(ref string Status);
		void put_Status(string Status);
	}
	#endregion

	#endregion
}
