// Stands in for the Windows COM runtime, ATL and Win32 types that the decompiled Module code names.
// None of them exists off Windows and no job of the library runs through them: each is an empty
// unmanaged struct, so that pointers to it compile.

namespace ATL
{
	public struct CAtlBaseModule { }
	public struct CAtlComModule { }
	public struct CAtlModule { }
	public struct CComAutoCriticalSection { }
	public struct CComBSTR { }
	public struct CComClassFactory { }
	public struct CComCriticalSection { }
	public struct CComFakeCriticalSection { }
	public struct CComModule { }
	public struct CComObjectRootBase { }
	public struct CComVariant { }
	public struct CExpansionVector { }
	public struct CRegKey { }
	public struct CRegObject { }
	public struct _ATL_CATMAP_ENTRY { }
	public struct _ATL_COM_MODULE70 { }
	public struct _ATL_MODULE70 { }
	public struct _ATL_REGMAP_ENTRY { }
	public struct ar { }
	public struct at { }
	public struct bl { }
	public struct bt { }
	public struct bu { }
	public struct ce { }
	public struct dv { }
	public struct fh { }
	public struct fj { }
	public struct fk { }
	public struct fl { }
	public struct fp { }
	public struct fq { }
	public struct fr { }
	public struct gw { }
	public struct gx { }
	public struct gy { }
	public struct hh { }
	public struct hi { }
	public struct ic { }
	public struct ie { }
	public struct ig { }
	public struct ih { }
	public struct ij { }
	public struct il { }
	public struct im { }
	public struct io { }
	public struct ip { }
	public struct iq { }
	public struct ir { }
	public struct iw { }
	public struct iz { }
	public struct jd { }
	public struct je { }
	public struct ji { }
	public struct jj { }
	public struct jk { }
	public struct jl { }
	public struct kp { }
	public struct kq { }
	public struct kr { }
	public struct kt { }
	public struct ku { }
	public struct kv { }
	public struct kx { }
	public struct CComTypeInfoHolder { public struct stringdispid { } }
	public struct CRegParser { public struct CParseBuffer { } }
}

public struct _bstr_t { public struct Data_t { } }
public struct _variant_t { }
public struct tagVARIANT { }
/// <summary>
/// Unlike the 16-byte Win32 GUID with Data1 to Data4, this _GUID has no fields, so its size
/// differs.
/// </summary>
public struct _GUID { }
public struct _RTL_CRITICAL_SECTION { }
public struct HKEY__ { }
public struct HINSTANCE__ { }
/// <summary>
/// Unlike COM's IUnknown, with its QueryInterface, AddRef and Release vtable, this struct has no
/// members to call.
/// </summary>
public struct IUnknown { }
public struct IDispatch { }
public struct ISupportErrorInfo { }
public struct ITypeInfo { }
public struct ITypeInfo2 { }
public struct ITypeLib { }
public struct ICatRegister { }
public struct IEnumVARIANT { }
public struct IRegistrarBase { }
public struct CUplDictionary { }
public struct CSaAspResponse { }
public struct CSaAspServer { }
public struct ISaAspResponse { }
public struct ISaAspServer { }
public struct ISAFile { }
public struct ISAFilePvt { }
public struct ISADictionary { }
public struct ISAUplDictionary { }
public struct ISAUploadDictionary { }
public struct ISAUploadDictionaryAdd { }
public struct ISAMultiSelectCollection { }
public struct ISAMultiSelectCollectionPvt { }
public struct ITransLog { }
