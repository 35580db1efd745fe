// Stands in for the Windows COM runtime (OLE BSTR and VARIANT functions), Win32 and the C runtime
// that the decompiled Module code calls. None of it exists off Windows and no job of the library
// runs through it. Each does the small real thing its name says where managed code can; the
// registry functions answer E_NOTIMPL. Pointers are taken as the call sites pass them.
using System;
using System.Runtime.InteropServices;
using System.Threading;

internal partial class Module
{
	const int E_NOTIMPL = -2147467263;

	// A BSTR here is a 4-byte byte length, the characters, then a NUL; the pointer is to the characters.
	public static unsafe int SysAllocStringByteLen(sbyte* psz, uint len)
	{
		byte* p = (byte*)Marshal.AllocHGlobal((int)len + 6);
		*(uint*)p = len;
		if (psz != null)
			Buffer.MemoryCopy(psz, p + 4, len, len);
		*(short*)(p + 4 + len) = 0;
		return (int)(p + 4);
	}

	public static unsafe uint SysStringByteLen(ushort* bstr) => bstr == null ? 0U : *(uint*)((byte*)bstr - 4);

	public static unsafe uint SysStringLen(int bstr) => SysStringByteLen((ushort*)bstr) / 2U;

	public static unsafe void SysFreeString(int bstr)
	{
		if (bstr != 0)
			Marshal.FreeHGlobal((IntPtr)(bstr - 4));
	}

	public static unsafe int A2WBSTR(sbyte* lp, int nLen)
	{
		if (lp == null)
			return 0;
		string s = nLen < 0 ? new string(lp) : new string(lp, 0, nLen);
		fixed (char* c = s)
			return SysAllocStringByteLen((sbyte*)c, (uint)s.Length * 2U);
	}

	public static void _com_issue_error(int hr) => throw new COMException(null, hr);

	// A critical section needs the Windows loader; the locks it guards are never taken here.
	public static unsafe void InitializeCriticalSection(_RTL_CRITICAL_SECTION* cs) { }

	public static unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* cs) { }

	public static unsafe int InterlockedIncrement(int* p) => Interlocked.Increment(ref *p);

	public static unsafe int InterlockedDecrement(int* p) => Interlocked.Decrement(ref *p);

	public static unsafe int VariantClear(tagVARIANT* v)
	{
		ClearVariant(v);
		return 0;
	}

	public static uint GetLastError() => (uint)Marshal.GetLastWin32Error();

	public static unsafe void* malloc(uint n) => (void*)Marshal.AllocHGlobal((int)n);

	public static unsafe void* realloc(int p, uint n) => (void*)Marshal.ReAllocHGlobal((IntPtr)p, (IntPtr)n);

	public static unsafe void free(void* p) => Marshal.FreeHGlobal((IntPtr)p);

	public static unsafe void delete(void* p) => Marshal.FreeHGlobal((IntPtr)p);

	public static unsafe void* memset(void* p, int c, uint n)
	{
		for (uint i = 0; i < n; i++)
			((byte*)p)[i] = (byte)c;
		return p;
	}

	public static unsafe void* memcpy(void* dest, void* src, uint n)
	{
		Buffer.MemoryCopy(src, dest, n, n);
		return dest;
	}

	public static unsafe int lstrlenA(sbyte* s)
	{
		int n = 0;
		while (s[n] != 0)
			n++;
		return n;
	}

	public static unsafe int lstrlenW(ushort* s)
	{
		int n = 0;
		while (s[n] != 0)
			n++;
		return n;
	}

	public static unsafe int lstrcmpiA(sbyte* a, sbyte* b) => string.Compare(new string(a), new string(b), StringComparison.OrdinalIgnoreCase);

	public static unsafe sbyte* CharNextA(sbyte* p) => *p != 0 ? p + 1 : p;

	public static void CoTaskMemFree(int p) => Marshal.FreeCoTaskMem((IntPtr)p);

	public static unsafe int RegSetValueExA(int hKey, sbyte* name, uint reserved, uint type, byte* data, uint cb) => E_NOTIMPL;

	public static unsafe int RegDeleteValueA(int hKey, sbyte* name) => E_NOTIMPL;

	public static unsafe int RegDeleteKeyA(int hKey, sbyte* subKey) => E_NOTIMPL;

	public static int RegCloseKey(int hKey) => E_NOTIMPL;
}
