// Stands in for ATL's own helpers and the COM plumbing (class factories, interface maps, type
// libraries, registration) that the decompiled Module code calls under three-letter names. None of
// it exists off Windows and no job of the library runs through it. Each does the small real thing
// that its callers show where managed code can, and answers E_NOTIMPL where it needs COM
// registration, type libraries, interface maps or the registry.
using System;
using System.Runtime.InteropServices;

internal partial class Module
{
	public static unsafe ATL.CAtlModule* pm;
	public static bool aow;

	// Releases the interface that a smart pointer at h holds.
	static unsafe void ReleasePtr(void* h)
	{
		if (*(int*)h != 0)
			Marshal.Release((IntPtr)(*(int*)h));
		*(int*)h = 0;
	}

	public static unsafe void avr(IUnknown* h) { }

	public static void avt(int hr) => _com_issue_error(hr);

	public static unsafe void axg(ATL.CComObjectRootBase* h) => InterlockedIncrement((int*)h);

	public static unsafe void axt(ATL.CComObjectRootBase* h) => InterlockedDecrement((int*)h);

	public static unsafe void axy(ATL.bu* h) => ReleasePtr(h);

	public static unsafe void bea(ATL.fk* h) => ReleasePtr(h);

	public static unsafe void beh(ATL.fl* h) => ReleasePtr(h);

	public static unsafe void bhv(ATL.gx* h) => ReleasePtr(h);

	public static unsafe void biu(ATL.ig* h) => ReleasePtr(h);

	public static unsafe void bjl(ATL.gw* h) => ReleasePtr(h);

	public static unsafe void bkn(ATL.bl* h) => ReleasePtr(h);

	public static unsafe void btn(ATL.kq* h) => ReleasePtr(h);

	public static unsafe void btx(ATL.kv* h) => ReleasePtr(h);

	public static unsafe void ayd(ATL.CComBSTR* h) => bjb(h);

	public static unsafe IUnknown* aye(IUnknown** pp, IUnknown* lp)
	{
		if (lp != null)
			Marshal.AddRef((IntPtr)lp);
		ReleasePtr(pp);
		*(int*)pp = (int)lp;
		return lp;
	}

	public static unsafe int ayg(ATL.CComVariant* h) => VariantClear((tagVARIANT*)h);

	public static unsafe void ayk(ATL.CComObjectRootBase* h) => *(int*)h = 0;

	public static unsafe void ayp(ATL.ce* h) => bcs((ATL.CComAutoCriticalSection*)((IntPtr)h + 4));

	public static void bbp(int hr)
	{
		if (hr < 0)
			_com_issue_error(hr);
	}

	// Drops one reference to the shared payload and frees it with the last one.
	public static unsafe void bbv(_bstr_t* h)
	{
		int d = *(int*)h;
		if (d != 0 && InterlockedDecrement((int*)(d + 8)) == 0)
		{
			SysFreeString(*(int*)d);
			delete((void*)d);
		}
		*(int*)h = 0;
	}

	public static unsafe int bcd(ATL.CComBSTR* h) => *(int*)h == 0 ? 0 : SysAllocStringByteLen((sbyte*)*(int*)h, SysStringByteLen((ushort*)*(int*)h));

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool bcf(ATL.CComBSTR* h) => bbl(h, 0);

	public static unsafe int bep(ATL.CComBSTR* h, int bstr)
	{
		SysFreeString(*(int*)h);
		*(int*)h = bcd((ATL.CComBSTR*)&bstr);
		return *(int*)h == 0 && bstr != 0 ? -2147024882 : 0;
	}

	// The destructors of COM objects that hold nothing managed code could free.
	public static unsafe void bif(ATL.gy* h) { }

	public static unsafe void bkx(ATL.im* h) { }

	public static unsafe void bli(ATL.io* h) { }

	public static unsafe void blo(ATL.ip* h) { }

	public static unsafe void blw(CSaAspResponse* h) { }

	public static unsafe void brx(ATL.jj* h) { }

	public static unsafe void bsd(ATL.jk* h) { }

	public static unsafe void bsl(CSaAspServer* h) { }

	public static unsafe void bun(ATL.CAtlModule* h) => bct((ATL.CComCriticalSection*)((byte*)h + 16));

	// Interface maps: there are none off Windows.
	public static unsafe void* bka() => null;

	public static unsafe void* bmr() => null;

	public static unsafe void* bra() => null;

	public static unsafe int ayl(void* pThis, void* pEntries, _GUID* iid, void** ppv) => E_NOTIMPL;

	public static unsafe int cql(CUplDictionary* h, _GUID* iid, void** ppv) => E_NOTIMPL;

	public static unsafe int bmn(ATL.CComObjectRootBase* h, _GUID* iid, void** ppv) => E_NOTIMPL;

	public static unsafe uint bmp(ATL.CComObjectRootBase* h) => (uint)Marshal.AddRef((IntPtr)(*(int*)h));

	public static unsafe uint bmo(ATL.CComObjectRootBase* h) => (uint)Marshal.Release((IntPtr)(*(int*)h));

	// Creating COM objects and their free-threaded marshalers.
	public static unsafe int blb(int pv, _GUID* riid, void** ppv) => E_NOTIMPL;

	public static unsafe int blc(void* pv, _GUID* riid, void** ppv) => E_NOTIMPL;

	public static unsafe int brs(int pv, _GUID* riid, void** ppv) => E_NOTIMPL;

	public static unsafe int brt(void* pv, _GUID* riid, void** ppv) => E_NOTIMPL;

	public static unsafe int bke(CSaAspResponse* h) => E_NOTIMPL;

	public static unsafe int bre(CSaAspServer* h) => E_NOTIMPL;

	// Type libraries and registration.
	public static unsafe int bmv(ATL.CComTypeInfoHolder* h, uint lcid) => E_NOTIMPL;

	public static unsafe int bmv(ATL.CComTypeInfoHolder* h, uint lcid, ITypeInfo** pptinfo) => E_NOTIMPL;

	public static unsafe int bng(ATL.CAtlModule* h, uint nResID, int bRegister, ATL._ATL_REGMAP_ENTRY* pMapEntries) => E_NOTIMPL;

	public static unsafe int bng(ATL.CAtlModule* h, sbyte* lpszRes, int bRegister, ATL._ATL_REGMAP_ENTRY* pMapEntries) => E_NOTIMPL;

	public static unsafe int btj(ATL.CComModule* h, int bUnRegTypeLib, _GUID* pCLSID) => E_NOTIMPL;

	public static unsafe int btt(ATL._ATL_COM_MODULE70* h, int bRegTypeLib, _GUID* pCLSID) => E_NOTIMPL;

	public static unsafe int buf(ATL._ATL_COM_MODULE70* h, int bUnRegTypeLib, _GUID* pCLSID) => E_NOTIMPL;

	// The key/value vector of the registry script parser.
	public static unsafe sbyte* bon(ATL.iz* h, uint n) => TempBuffer1024Allocate(h, n);

	public static unsafe void boe(ATL.iw* h, int i, sbyte** key, ushort** val)
	{
		*bnq(h, i) = *key;
		*bnr(h, i) = *val;
	}

	public static unsafe int box(ATL.iw* h, sbyte** key)
	{
		for (int i = 0; i < bnp(h); i++)
			if (KeysEqual(*bnq(h, i), *key))
				return i;
		return -1;
	}

	public static unsafe void cdc(void* p) => free(p);

	// Appends n bytes to the parse buffer: position at 0, size at 4, CoTaskMem buffer at 8.
	public static unsafe int bpa(ATL.CRegParser.CParseBuffer* h, sbyte* pch, int n)
	{
		int* b = (int*)h;
		if (b[0] + n + 1 > b[1])
		{
			b[1] = b[1] * 2 + n + 1;
			b[2] = (int)Marshal.ReAllocCoTaskMem((IntPtr)b[2], b[1]);
		}
		Buffer.MemoryCopy(pch, (byte*)b[2] + b[0], n, n);
		b[0] += n;
		*((byte*)b[2] + b[0]) = 0;
		return 1;
	}
}
