/*
 * Managed wrappers that expose native upload objects to .NET code and adapt ASP.NET objects to the
 * interfaces that native code calls. SaFile, SaUploadDictionary and the two enumerators each hold
 * one shim pointer, given to an internal constructor, and pass it to a Module function in every
 * member, so their state lives on the native side. CSaResponse and CSaServer work the other way
 * round: they implement ISaResponse and ISaServer over an HttpResponse or HttpServerUtility and
 * hand results back through ref or pointer parameters. SaStream implements UCOMIStream over a
 * System.IO.Stream taken from a request, a response or the caller.
 */
using System;
using System.Runtime.InteropServices;
using System.EnterpriseServices;

namespace RalraRa.Net
{
	public class CComInteropBSTR
	{
		/// <summary>
		/// get returns this field as is, without copying or freeing whatever it points to.
		/// </summary>
		unsafe private System.IntPtr m_str;

		public unsafe System.IntPtr get ()
		{
			return m_str;
		}
	}
}

namespace RalraRa.Net
{

	/// <summary>
	/// TransactionOption.Supported lets the object join a COM+ transaction its caller already has,
	/// without starting one. Every member passes m_pFile to the matching Module function.
	/// </summary>
	[System.EnterpriseServices.TransactionAttribute(System.EnterpriseServices.TransactionOption.Supported), System.CLSCompliantAttribute(true)]
public class SaFile
	{
		// ----------------------------------------
		//	Instance Methods
		// ----------------------------------------
		unsafe private SaFileShim* m_pFile;

		/// <summary>
		/// The constructor is internal, so only code in this assembly can wrap a shim. A null p is
		/// stored as is and passed to every later call.
		/// </summary>
		internal unsafe SaFile( SaFileShim* p ) { m_pFile = p; }

		/// <summary>
		/// ToString and the Name getter both call Module.GetName, so they always return the same text.
		/// </summary>
		public override unsafe String ToString()
		{
			return Module.GetName(m_pFile);
		}

		// ----------------------------------------
		//	Properties
		// ----------------------------------------
		public unsafe String Name
		{
			// No value is cached in managed code: each get or set of Name, and of the other
			// properties, goes to Module.
			get { return Module.GetName( m_pFile ); }
			set { Module.SetName( m_pFile, value ); }
		}

		// ----------------------------------------
		//	Methods
		// ----------------------------------------
		public unsafe void Create( string Name )
		{
			Module.Create( m_pFile, Name );
		}

		public unsafe String CreateTemp()
		{
			return Module.CreateTemp( m_pFile );
		}

		public unsafe String Path
		{
			get { return Module.GetPath( m_pFile ); }
			set { Module.SetPath( m_pFile, value ); }
		}

		public unsafe void SaveAs( string inFilename )
		{
			Module.SaveAs( m_pFile, inFilename );
		}

		/// <summary>
		/// MaxBytes is an unsigned 64-bit count that is read and written through Module, while
		/// TotalBytes below has only a getter.
		/// </summary>
		public unsafe ulong MaxBytes
		{
			get { return Module.GetMaxBytes( m_pFile ); }
			set { Module.SetMaxBytes( m_pFile, value ); }
		}

		public unsafe ulong TotalBytes
		{
			get { return Module.GetTotalBytes( m_pFile ); }
		}

		public unsafe String Checksum
		{
			get { return Module.GetChecksum( m_pFile ); }
		}

		public unsafe String ContentDisposition
		{
			get { return Module.GetContentDisposition( m_pFile ); }
		}

		public unsafe String UserFilename
		{
			get { return Module.GetUserFilename( m_pFile ); }
		}

		public unsafe String ContentTransferEncoding
		{
			get { return Module.GetContentTransferEncoding( m_pFile ); }
		}

		public unsafe String ContentType
		{
			get { return Module.GetContentType( m_pFile ); }
		}

		public unsafe String MimeVersion
		{
			get { return Module.GetMimeVersion( m_pFile ); }
		}

		public unsafe bool IsEmpty
		{
			// MarshalAs U1 marks the returned bool as a one-byte value for interop callers.
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
get { return Module.GetIsEmpty( m_pFile ); }
		}

		public unsafe void Delete()
		{
			Module.Delete( m_pFile );
		}

/// <summary>
/// Both Delete overloads go through Module.Delete. This one also passes varFilename.
/// </summary>
public unsafe void Delete( Object varFilename )
		{
			Module.Delete( m_pFile, varFilename );
		}

		/// <summary>
		/// All three SaveAsBlob overloads go through Module.SaveAsBlob and differ only in the arguments
		/// they pass on.
		/// </summary>
		public unsafe void SaveAsBlob( System.Data.SqlClient.SqlCommand SqlCmd, System.Data.SqlClient.SqlParameter InParam, System.Data.SqlClient.SqlParameter OutParam )
		{
			Module.SaveAsBlob( m_pFile, SqlCmd, InParam, OutParam);
		}

		/// <summary>
		/// This overload returns the blob from Module as an object instead of writing it into a
		/// SqlCommand or a passed value.
		/// </summary>
		public unsafe Object SaveAsBlob()
		{
			return Module.SaveAsBlob( m_pFile );
		}

public unsafe void SaveAsBlob( Object pVal )
		{
			Module.SaveAsBlob( m_pFile, pVal );
		}

		public unsafe String ServerName
		{
			get { return Module.GetServerName( m_pFile ); }
		}

		public unsafe saIsAObjectType IsA
		{
			get { return Module.GetIsA( m_pFile ); }
		}

		public unsafe void SaveInVirtual(string inFilename)
		{
			Module.SaveInVirtual( m_pFile, inFilename );
		}

		public unsafe void Save()
		{
			Module.Save( m_pFile );
		}

		/// <summary>
		/// IndexerName makes this indexer appear as UploadContents to languages that call it by
		/// name. It is read-only and keyed by saUploadContentsType.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("UploadContents")]
public unsafe Object this[ saUploadContentsType Type ]
		{
			get { return Module.GetUploadContents( m_pFile, Type ); }
		}

		public unsafe bool PreserveMacBinary
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
get { return Module.GetPreserveMacBinary( m_pFile ); }
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
set { Module.SetPreserveMacBinary( m_pFile, value ); }
		}

		public unsafe String ShortFilename
		{
			get { return Module.GetShortFilename( m_pFile ); }
		}
	}

	/// <summary>
	/// Takes the same Supported transaction setting as SaFile. Implementing IEnumerable lets
	/// foreach walk the dictionary through GetEnumerator.
	/// </summary>
	[System.EnterpriseServices.TransactionAttribute(System.EnterpriseServices.TransactionOption.Supported)]
public unsafe class SaUploadDictionary : System.Collections.IEnumerable
	{
		// ----------------------------------------
		//	Instance Methods
		// ----------------------------------------
		unsafe private SaUploadDictionaryShim* m_pUploadDictionary;

		internal unsafe SaUploadDictionary( SaUploadDictionaryShim* p ) { m_pUploadDictionary = p; }

		/// <summary>
		/// Enumeration is served by Module.UploadDictionaryGetEnumerator. This class keeps no cursor of
		/// its own.
		/// </summary>
		public unsafe virtual System.Collections.IEnumerator GetEnumerator()
		{
			return Module.UploadDictionaryGetEnumerator( m_pUploadDictionary );
		}

		/// <summary>
		/// get_Item looks up through Module.UploadDictionaryGetItem, while the Key indexer below uses
		/// UploadDictionaryGetKey. The two lookups are separate calls and need not agree.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName()]
public unsafe Object get_Item( Object Var )
		{
			return Module.UploadDictionaryGetItem( m_pUploadDictionary, Var );
		}

		// ----------------------------------------
		//	Properties
		// ----------------------------------------
		public unsafe int Count
		{
			// Count is fetched from Module on each access rather than cached here.
			get { return Module.UploadDictionaryGetCount( m_pUploadDictionary ); }
		}

		/// <summary>
		/// Read-only indexer exposed under the name Key. It has no setter, so entries can't be
		/// replaced through it.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Key")]
public unsafe Object this[ Object VarKey ]
		{
			get { return Module.UploadDictionaryGetKey( m_pUploadDictionary, VarKey ); }
		}
	}

/// <summary>
/// Current, MoveNext and Reset all forward m_pEnum to Module.UploadDictionaryEnumGetCurrent,
/// UploadDictionaryEnumMoveNext and UploadDictionaryEnumReset.
/// </summary>
public unsafe class SaUploadDictionaryEnum : System.Collections.IEnumerator
	{
		// ----------------------------------------
		//	Instance Methods
		// ----------------------------------------
		unsafe private SaUploadDictionaryEnumShim* m_pEnum;

		/// <summary>
		/// Holds nothing but the shim pointer, so every IEnumerator call depends on Module for its
		/// position.
		/// </summary>
		internal unsafe SaUploadDictionaryEnum( SaUploadDictionaryEnumShim* p ) { m_pEnum = p; }

		// ----------------------------------------
		//	Properties
		// ----------------------------------------
		public unsafe virtual Object Current
		{
			get { return Module.UploadDictionaryEnumGetCurrent( m_pEnum ); }
		}

		// ----------------------------------------
		//	Functions
		// ----------------------------------------
[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
public unsafe virtual bool MoveNext()
		{
			// As with IsEmpty, the bool is marshalled as one byte, and whether another item exists
			// is decided by Module.
			return Module.UploadDictionaryEnumMoveNext( m_pEnum );
		}

		public unsafe virtual void Reset()
		{
			Module.UploadDictionaryEnumReset( m_pEnum );
		}
	}
}

namespace RalraRa
{
	// ----------------------------------------
	//	Class CSaResponse
	
public class CSaResponse :  ISaResponse
	{
		// ----------------------------------------
		//	Instance Methods
		// ----------------------------------------
		private System.Web.HttpResponse m_pHttpResponse;

		/// <summary>
		/// The response is stored without a null check, so a null pHttpResponse fails only when a
		/// member is called.
		/// </summary>
		public CSaResponse(System.Web.HttpResponse pHttpResponse)
		{
			m_pHttpResponse = pHttpResponse;
		}


public virtual void AddHeader( string HeaderName, string HeaderValue )
		{
			m_pHttpResponse.AddHeader( HeaderName, HeaderValue );
		}

/// <summary>
/// Writes the result through bIsClientConnected, so callers must pass a valid pointer to a bool.
/// </summary>
public virtual unsafe void IsClientConnected(bool* bIsClientConnected)
		{
			*bIsClientConnected = m_pHttpResponse.IsClientConnected;
		}

		// ----------------------------------------
		//	Properties
		// ----------------------------------------
public virtual void  get_Status( ref string Status )
		{
			// Status comes back through the ref parameter instead of a return value, and
			// put_Status below writes straight to the response.
			Status = m_pHttpResponse.Status;
		}

public virtual void  put_Status( string Status)
		{
			m_pHttpResponse.Status = Status;
		}
	}

	// ----------------------------------------
	//	Class CSaServer
	
	public class CSaServer :  ISaServer
	{
		// ----------------------------------------
		//	Instance Methods
		// ----------------------------------------
		private System.Web.HttpServerUtility m_pServer;

		public CSaServer(System.Web.HttpServerUtility pServer)
		{
			m_pServer = pServer;
		}


/// <summary>
/// The mapped path goes back through strPhysicalPath. An exception from HttpServerUtility.MapPath
/// propagates and leaves strPhysicalPath unchanged.
/// </summary>
public virtual void MapPath( string strLogicalPath, ref String strPhysicalPath )
		{
			String strPath = null;
			strPath = m_pServer.MapPath( strLogicalPath );
			strPhysicalPath = strPath;
		}

		// ----------------------------------------
		//	Properties
		// ----------------------------------------
public virtual unsafe void get_ScriptTimeout( int* Timeout )
		{
			*Timeout = m_pServer.ScriptTimeout;
		}

/// <summary>
/// Sets HttpServerUtility.ScriptTimeout, the same property that get_ScriptTimeout reads back
/// through its pointer.
/// </summary>
public virtual void put_StcriptTimeout(int Timeout)
		{
			m_pServer.ScriptTimeout = Timeout;
		}
	}
}

namespace RalraRa
{
/// <summary>
/// Same shape as RalraRa.Net.CComInteropBSTR, but declared in the RalraRa namespace, which makes it
/// a separate type.
/// </summary>
public class CComInteropBSTR
	{
		unsafe private System.IntPtr m_str;

public unsafe System.IntPtr get ()
		{
			return m_str;
		}
	}

	public partial class SaStream : System.Runtime.InteropServices.UCOMIStream
	{
		/// <summary>
		/// Target of every Write; which stream it is depends on the constructor that was used.
		/// </summary>
		private System.IO.Stream m_stream;
		private long m_nPosition;

		// If we are needed for writing out to the Response object.
		public System.Web.HttpResponse m_pHttpResponse;
		/// <summary>
		/// Each constructor sets at most one of m_pHttpResponse and m_pHttpRequest, and the other
		/// stays null.
		/// </summary>
		public System.Web.HttpRequest m_pHttpRequest;

		public SaStream(System.IO.Stream pStream)
		{
			m_nPosition = 0L;
			m_stream = pStream;
		}

		/// <summary>
		/// Uses the request body, InputStream, as the stream.
		/// </summary>
		public SaStream(System.Web.HttpRequest pRequest)
		{
			m_nPosition = 0L;
			m_pHttpRequest = pRequest;
			m_stream = pRequest.InputStream;
		}

		/// <summary>
		/// Writes go to OutputStream. m_pHttpResponse is kept so get_HttpResponse and the implicit
		/// conversion can return it.
		/// </summary>
		public SaStream(System.Web.HttpResponse pResponse)
		{
			m_nPosition = 0L;
			m_pHttpResponse = pResponse;
			m_stream = pResponse.OutputStream;
		}

		public System.Web.HttpResponse get_HttpResponse()
		{
			return m_pHttpResponse;
		}

		/// <summary>
		/// Gives null for a SaStream built from a Stream or a request. A null pSaStream throws
		/// NullReferenceException.
		/// </summary>
		public static implicit operator System.Web.HttpResponse(SaStream pSaStream)
		{
			return pSaStream.m_pHttpResponse;
		}
		/// <summary>
		/// Clone hands back null instead of a copy of the stream.
		/// </summary>
		public virtual void Clone( out System.Runtime.InteropServices.UCOMIStream ppstm )
		{
			ppstm = null;
		}

		public virtual void Commit( int grfCommitFlags )
		{}
		public virtual void CopyTo( System.Runtime.InteropServices.UCOMIStream pstm, long cb, System.IntPtr pcbRead, System.IntPtr pcbWritten )
		{}
		public virtual void LockRegion( long libOffset, long cb, int dwLockType )
		{}
		public virtual void Revert()
		{}
		public virtual void Seek( long dlibMove, int dwOrigin, System.IntPtr plibNewPosition )
		{}
		public virtual void SetSize( long libNewSize )
		{}
		/// <summary>
		/// pstatstg is filled with a default STATSTG, so every field, the size included, is zero or
		/// null.
		/// </summary>
		public virtual void Stat( out System.Runtime.InteropServices.STATSTG pstatstg, int grfStatFlag )
		{
			pstatstg = new System.Runtime.InteropServices.STATSTG();
		}
		public virtual void UnlockRegion( long libOffset, long cb, int dwLockType )
		{}
		/// <summary>
		/// Writes the first cb bytes of pv and flushes on every call, so the data is pushed to the
		/// underlying stream before Write returns. A cb larger than pv.Length makes Stream.Write
		/// throw.
		/// </summary>
		public virtual unsafe void Write( byte[] pv, int cb, System.IntPtr pcbWritten )
		{
			m_stream.Write(pv, 0, cb);
			m_stream.Flush();
			// pcbWritten is optional, as in IStream::Write. The reported count is always cb,
			// because Stream.Write either writes everything or throws.
			int* p;
		
			// Set byte count that we wrote before exiting.
			p = (int*)pcbWritten.ToPointer();
			if (p != null)
				*p = cb;
		}

	}

/// <summary>
/// Current, MoveNext and Reset forward m_pEnum to Module.VariantEnumGetCurrent, VariantEnumMoveNext
/// and VariantEnumReset.
/// </summary>
public unsafe class SaVariantEnum : System.Collections.IEnumerator
	{
		// ----------------------------------------
		//	Instance Methods
		// ----------------------------------------
		unsafe private SaVariantEnumShim* m_pEnum;

		internal unsafe SaVariantEnum( SaVariantEnumShim* p ) { m_pEnum = p; }

		// ----------------------------------------
		//	Properties
		// ----------------------------------------
		public unsafe virtual Object Current
		{
			get { return Module.VariantEnumGetCurrent( m_pEnum ); }
		}


		// ----------------------------------------
		//	Functions
		// ----------------------------------------
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
public unsafe virtual bool MoveNext()
		{
			return Module.VariantEnumMoveNext( m_pEnum );
		}

public unsafe virtual void Reset()
		{
			Module.VariantEnumReset( m_pEnum );
		}
	}
}
