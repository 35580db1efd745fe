/*
 * Lays out COM and ATL helper objects as raw memory and reads them through fixed byte offsets,
 * with pointers stored as 32-bit ints. It provides the constructors, destructors, accessors and
 * reference counting used by the upload, dictionary, multi-select and ASP response shims. Many
 * constructors zero the first field so a smart pointer or string starts out empty. The release
 * routines for the gy, io and ip layouts decrement a count and, when it reaches zero, call their
 * delete routine with bit 0 set so the memory is freed. BSTR helpers copy, attach, detach, compare
 * and free string handles, and one managed routine streams reader data into an HTTP response.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Web;
using RalraRa;
using RalraRa.Net;

internal partial class Module
{
  /// <summary>
  /// Builds a shared string record in place: offset 4 is zeroed and offset 8, the count that bja
  /// raises, starts at 1; offset 0 receives the string pointer.
  /// </summary>
  [SpecialName]
  public unsafe static _bstr_t.Data_t* bcb(_bstr_t.Data_t* h, ushort* bstr, [MarshalAs(UnmanagedType.U1)] bool fCopy)
  {
    *(int*) ((IntPtr) h + 4) = 0;
    *(int*) ((IntPtr) h + 8) = 1;
    // With fCopy set and a non-null source, a new string with the same byte length is allocated;
    // otherwise the caller's pointer is adopted as is, and a null source is stored as 0.
    if (fCopy && bstr != null)
    {
      *(int*) h = SysAllocStringByteLen((sbyte*) bstr, SysStringByteLen(bstr));
      // A zero handle after allocation means the copy failed, and the call goes to
      // _com_issue_error instead of returning an empty record.
      if (*(int*) h == 0)
        _com_issue_error(-2147024882);
    }
    else
      *(int*) h = (int) bstr;
    return h;
  }

  public unsafe static void bcs(ATL.CComAutoCriticalSection* h) => Module.bct((ATL.CComCriticalSection*) h);

  public unsafe static int bct(ATL.CComCriticalSection* h)
  {
    // The returned 0 does not depend on the delete call; callers always see success.
    DeleteCriticalSection((_RTL_CRITICAL_SECTION*) h);
    return 0;
  }

  [SpecialName]
  public unsafe static ATL.CComBSTR* bbm(ATL.CComBSTR* h)
  {
    *(int*) h = 0;
    return h;
  }

  public unsafe static void bcu(_bstr_t* h) => Module.bbv(h);

  [SpecialName]
  public unsafe static _bstr_t* bcg(_bstr_t* h)
  {
    *(int*) h = 0;
    return h;
  }

  /// <summary>
  /// Bit 0 of p decides only whether the memory block itself is freed; UploadDictionaryDestroy runs
  /// in every case and h is returned either way.
  /// </summary>
  public unsafe static void* UploadDictionaryDelete(SaUploadDictionaryShim* h, uint p)
  {
    Module.UploadDictionaryDestroy(h);
    if (((int) p & 1) != 0)
      delete((void*) h);
    return (void*) h;
  }

  public unsafe static void bdb(ATL.fh* h) => Module.bea((ATL.fk*) h);

  public unsafe static void* UploadDictionaryEnumDelete(SaUploadDictionaryEnumShim* h, uint p)
  {
    Module.UploadDictionaryEnumDestroy(h);
    if (((int) p & 1) != 0)
      delete((void*) h);
    return (void*) h;
  }

  /// <summary>
  /// The VARIANT embedded at offset 8 of the shim is converted into a managed object, so the
  /// enumerator's current item is read straight from native memory.
  /// </summary>
  public unsafe static object VariantEnumGetCurrent(SaVariantEnumShim* h)
  {
    IntPtr pVar;
    pVar = new IntPtr((void*) ((IntPtr) h + 8));
    return Marshal.GetObjectForNativeVariant(pVar);
  }

  [SpecialName]
  public unsafe static ATL.ce* bdl(ATL.ce* h)
  {
    // The root base is set up first, then the critical section stored 4 bytes further in; beq
    // raises an error through avt if that section cannot be initialized.
    Module.ayk((ATL.CComObjectRootBase*) h);
    Module.beq((ATL.CComAutoCriticalSection*) ((IntPtr) h + 4));
    return h;
  }

  [SpecialName]
  public unsafe static ISupportErrorInfo* bdm(ISupportErrorInfo* h)
  {
    Module.avr((IUnknown*) h);
    return h;
  }

  [SpecialName]
  public unsafe static IDispatch* bdn(IDispatch* h)
  {
    Module.avr((IUnknown*) h);
    return h;
  }

  [SpecialName]
  public unsafe static ISAMultiSelectCollectionPvt* bdo(ISAMultiSelectCollectionPvt* h)
  {
    Module.avr((IUnknown*) h);
    return h;
  }

  [SpecialName]
  public unsafe static ISAMultiSelectCollection* bdp(ISAMultiSelectCollection* h)
  {
    // The collection pointer is set up through the IDispatch path, which in turn reaches avr on
    // IUnknown.
    Module.bdn((IDispatch*) h);
    return h;
  }

  public unsafe static void bdr(ATL.fj* h) => Module.beh((ATL.fl*) h);

  public unsafe static void* MultiSelectDelete(SaMultiSelectCollectionShim* h, uint p)
  {
    Module.MultiSelectDestroy(h);
    if (((int) p & 1) != 0)
      delete((void*) h);
    return (void*) h;
  }

  [SpecialName]
  public unsafe static ATL.fh* bdy(ATL.fh* h)
  {
    Module.ben((ATL.fk*) h);
    return h;
  }

  /// <summary>
  /// Assignment through aye treats the first field of h as the stored interface pointer, and the
  /// result is cast back to IEnumVARIANT.
  /// </summary>
  public unsafe static IEnumVARIANT* bdz(ATL.fh* h, IEnumVARIANT* lp)
  {
    return (IEnumVARIANT*) Module.aye((IUnknown**) h, (IUnknown*) lp);
  }

  /// <summary>
  /// The accessor pairs below return either the stored interface pointer itself or the address of
  /// the slot holding it, both at offset 0.
  /// </summary>
  public unsafe static IEnumVARIANT* beb(ATL.fk* h) => *(IEnumVARIANT**) h;

  public unsafe static IEnumVARIANT** bec(ATL.fk* h) => (IEnumVARIANT**) h;

  public unsafe static ATL.fp* bed(ATL.fk* h) => *(ATL.fp**) h;

  [SpecialName]
  public unsafe static ATL.fj* bef(ATL.fj* h)
  {
    Module.beo((ATL.fl*) h);
    return h;
  }

  public unsafe static ISAMultiSelectCollection* beg(ATL.fj* h, ISAMultiSelectCollection* lp)
  {
    return (ISAMultiSelectCollection*) Module.aye((IUnknown**) h, (IUnknown*) lp);
  }

  public unsafe static ISAMultiSelectCollection* bei(ATL.fl* h) => *(ISAMultiSelectCollection**) h;

  public unsafe static ISAMultiSelectCollection** bej(ATL.fl* h) => (ISAMultiSelectCollection**) h;

  public unsafe static ATL.fq* bek(ATL.fl* h) => *(ATL.fq**) h;

  public unsafe static ISAFile* bem(ATL.dv* h) => *(ISAFile**) h;

  [SpecialName]
  public unsafe static ATL.fk* ben(ATL.fk* h)
  {
    *(int*) h = 0;
    return h;
  }

  [SpecialName]
  public unsafe static ATL.fl* beo(ATL.fl* h)
  {
    *(int*) h = 0;
    return h;
  }

  /// <summary>
  /// Copies by passing the source's raw 32-bit handle to bep.
  /// </summary>
  public unsafe static int bbj(ATL.CComBSTR* h, ATL.CComBSTR* bstrSrc)
  {
    return Module.bep(h, *(int*) bstrSrc);
  }

  /// <summary>
  /// The old string is freed before the ANSI source is converted with a length of -1, so h never
  /// keeps both handles.
  /// </summary>
  public unsafe static ATL.CComBSTR* avs(ATL.CComBSTR* h, sbyte* pSrc)
  {
    SysFreeString(*(int*) h);
    *(int*) h = A2WBSTR(pSrc, -1);
    // A zero result counts as a failure only when pSrc was non-null; a null source leaves h empty
    // with no error.
    if (*(int*) h == 0 && pSrc != null)
      Module.avt(-2147024882);
    return h;
  }

  [SpecialName]
  public unsafe static ATL.CComAutoCriticalSection* beq(ATL.CComAutoCriticalSection* h)
  {
    // The 24 bytes of the section are zeroed before initialization, and a negative result from bes
    // is passed to avt, so a constructed object always holds a usable section.
    Module.ber((ATL.CComCriticalSection*) h);
    int num = Module.bes((ATL.CComCriticalSection*) h);
    if (num < 0)
      Module.avt(num);
    return h;
  }

  [SpecialName]
  public unsafe static ATL.CComCriticalSection* ber(ATL.CComCriticalSection* h)
  {
    memset((void*) h, 0, 24U);
    return h;
  }

  /// <summary>
  /// Returns 0 on success; if InitializeCriticalSection throws, the exception filter maps one
  /// specific exception code to one error value and any other exception to a second value, so no
  /// exception escapes.
  /// </summary>
  public unsafe static int bes(ATL.CComCriticalSection* h)
  {
    int num1 = 0;
    try
    {
      InitializeCriticalSection((_RTL_CRITICAL_SECTION*) h);
    }
    catch when (-1073741801 == Marshal.GetExceptionCode())
    {
      num1 = -2147024882;
    }
    catch
    {
      num1 = -2147467259;
    }
    return num1;
  }

  public unsafe static void bey(ATL.fr* h) => Module.bhv((ATL.gx*) h);

  [SpecialName]
  public unsafe static ISAUplDictionary* bez(ISAUplDictionary* h)
  {
    Module.bdn((IDispatch*) h);
    return h;
  }

  /// <summary>
  /// Streams one column of each row to the response in nBufferSize chunks.
  /// </summary>
  public unsafe static void TransferBlobColumn(FileUpShim* h, IDataReader pReader, int nBlobColumn, int nBufferSize, HttpContext pHttpCtxt)
  {
    // Each row restarts at offset 0 and reads until a chunk comes back short; with nBufferSize
    // 4096 and a 10000-byte value the reads return 4096, 4096 and 1808, and the loop stops after
    // the third write.
    byte[] Buffer = new byte[nBufferSize];
    while (pReader.Read())
    {
      int num1 = 0;
      int num2 = 0;
      do
      {
        Array.Clear(Buffer, 0, Buffer.Length);
        // The field offset grows by the full buffer size each pass, so it stays correct only
        // because every pass but the last reads a full buffer.
        num2 = (int) pReader.GetBytes(nBlobColumn, num1, Buffer, 0, nBufferSize);
        // For a value that is an exact multiple of the buffer, such as 8192 bytes, the final read
        // returns 0 and nothing extra is written.
        if (num2 > 0)
          pHttpCtxt.Response.OutputStream.Write(Buffer, 0, num2);
        num1 += nBufferSize;
      }
      while (num2 == nBufferSize);
    }
  }

  public unsafe static void* FileUpDelete(FileUpShim* h, uint p)
  {
    Module.FileUpDestroy(h);
    if (((int) p & 1) != 0)
      delete((void*) h);
    return (void*) h;
  }

  /// <summary>
  /// Atomically raises the 32-bit count at the start of the ce record and returns the new value.
  /// </summary>
  public unsafe static uint bhp(ATL.ce* h)
  {
    return Module.bip((int*) h);
  }

  public unsafe static uint bhq(ATL.ce* h)
  {
    return Module.bio((int*) h);
  }

  public unsafe static ITypeInfo2* bhr(ATL.gw* h) => *(ITypeInfo2**) h;

  [SpecialName]
  public unsafe static ATL.ar* awp(ATL.ar* h, int nNull)
  {
    Module.awq((ATL.at*) h, nNull);
    return h;
  }

  public unsafe static ATL.hh* bhs(ATL.at* h) => *(ATL.hh**) h;

  [SpecialName]
  public unsafe static ATL.fr* bht(ATL.fr* h)
  {
    Module.bie((ATL.gx*) h);
    return h;
  }

  public unsafe static ISAUploadDictionary* bhu(ATL.fr* h, ISAUploadDictionary* lp)
  {
    return (ISAUploadDictionary*) Module.aye((IUnknown**) h, (IUnknown*) lp);
  }

  public unsafe static ISAUploadDictionary* bhw(ATL.gx* h) => *(ISAUploadDictionary**) h;

  public unsafe static ISAUploadDictionary** bhx(ATL.gx* h) => (ISAUploadDictionary**) h;

  public unsafe static ATL.hi* bhy(ATL.gx* h) => *(ATL.hi**) h;

  public unsafe static uint bia(ATL.gy* h)
  {
    return Module.bhp((ATL.ce*) ((IntPtr) h + 12));
  }

  /// <summary>
  /// Decrements the count 12 bytes into the object; at zero, bid runs with flag 1 so the object is
  /// destroyed and freed, and the caller must not touch h afterwards.
  /// </summary>
  public unsafe static uint bib(ATL.gy* h)
  {
    uint num = Module.bhq((ATL.ce*) ((IntPtr) h + 12));
    if (num == 0U && h != null)
      Module.bid(h, 1U);
    return num;
  }

  public unsafe static int bic(ATL.gy* h, _GUID* iid, void** ppvObject)
  {
    return Module.cql((CUplDictionary*) h, iid, ppvObject);
  }

  public unsafe static void* bid(ATL.gy* h, uint p)
  {
    Module.bif(h);
    if (((int) p & 1) != 0)
      delete((void*) h);
    return (void*) h;
  }

  [SpecialName]
  public unsafe static ATL.at* awq(ATL.at* h, int nNull)
  {
    *(int*) h = 0;
    return h;
  }

  [SpecialName]
  public unsafe static ATL.gx* bie(ATL.gx* h)
  {
    *(int*) h = 0;
    return h;
  }

  public unsafe static void* bih(ATL.CComBSTR* h, uint p)
  {
    Module.ayd(h);
    if (((int) p & 1) != 0)
      delete((void*) h);
    return (void*) h;
  }

  public unsafe static void delete(void* __unnamed000, void* __unnamed001)
  {
  }

  /// <summary>
  /// Copy constructor: the duplicate handle from bcd is stored first; if bcf reports false for src
  /// and the copy is still zero, avt raises an error.
  /// </summary>
  [SpecialName]
  public unsafe static ATL.CComBSTR* bbm(ATL.CComBSTR* h, ATL.CComBSTR* src)
  {
    *(int*) h = Module.bcd(src);
    if (!Module.bcf(src) && *(int*) h == 0)
      Module.avt(-2147024882);
    return h;
  }

  public unsafe static uint bio(int* p)
  {
    return (uint) InterlockedDecrement(p);
  }

  public unsafe static uint bip(int* p)
  {
    return (uint) InterlockedIncrement(p);
  }

  public unsafe static ATL.ie* bir(ATL.ig* h) => *(ATL.ie**) h;

  public unsafe static IDispatch** bis(ATL.ig* h) => (IDispatch**) h;

  public unsafe static void bit(ATL.ih* h) => Module.biu((ATL.ig*) h);

  [SpecialName]
  public unsafe static ATL.ih* biv(ATL.ih* h)
  {
    Module.biw((ATL.ig*) h);
    return h;
  }

  [SpecialName]
  public unsafe static ATL.ig* biw(ATL.ig* h)
  {
    *(int*) h = 0;
    return h;
  }

  public unsafe static void bix(_variant_t* h) => Module.bbp(VariantClear((tagVARIANT*) h));

  /// <summary>
  /// The self-assignment check matters: releasing h first when h and s share a record could drop
  /// the last count before biz adds one back.
  /// </summary>
  public unsafe static _bstr_t* bbn(_bstr_t* h, _bstr_t* s)
  {
    if (h != s)
    {
      Module.bbv(h);
      *(int*) h = *(int*) s;
      Module.biz(h);
    }
    return h;
  }

  public unsafe static void biz(_bstr_t* h)
  {
    if (*(int*) h == 0)
      return;
    Module.bja((_bstr_t.Data_t*) *(int*) h);
  }

  /// <summary>
  /// The increment is atomic, but the returned count is read separately, so under concurrent use it
  /// may already differ from the value the increment produced.
  /// </summary>
  public unsafe static uint bja(_bstr_t.Data_t* h)
  {
    InterlockedIncrement((int*) ((IntPtr) h + 8));
    return (uint) *(int*) ((IntPtr) h + 8);
  }

  [SpecialName]
  [return: MarshalAs(UnmanagedType.U1)]
  public unsafe static bool bbl(ATL.CComBSTR* h, int nNull) => *(int*) h == 0;

  public unsafe static void bjb(ATL.CComBSTR* h)
  {
    SysFreeString(*(int*) h);
    *(int*) h = 0;
  }

  /// <summary>
  /// Detaches: the stored pointer is handed to the caller and the field is cleared, so the holder
  /// no longer releases it.
  /// </summary>
  public unsafe static ITypeInfo* bje(ATL.bu* h)
  {
    ITypeInfo* typeInfo = *(ITypeInfo**) h;
    *(int*) h = 0;
    return typeInfo;
  }

  public unsafe static ITypeInfo* bjf(ATL.bu* h) => *(ITypeInfo**) h;

  public unsafe static ITypeInfo2** bji(ATL.gw* h) => (ITypeInfo2**) h;

  public unsafe static ATL.ij* bjj(ATL.bu* h) => *(ATL.ij**) h;

  public unsafe static void bjk(ATL.ic* h) => Module.bjl((ATL.gw*) h);

  [SpecialName]
  public unsafe static ATL.ic* bjm(ATL.ic* h)
  {
    Module.bjn((ATL.gw*) h);
    return h;
  }

  [SpecialName]
  public unsafe static ATL.gw* bjn(ATL.gw* h)
  {
    *(int*) h = 0;
    return h;
  }

  public unsafe static ITypeInfo** bjo(ATL.bu* h) => (ITypeInfo**) h;

  public unsafe static void bjp(ATL.bt* h) => Module.axy((ATL.bu*) h);

  [SpecialName]
  public unsafe static ATL.bt* axz(ATL.bt* h)
  {
    Module.aya((ATL.bu*) h);
    return h;
  }

  [SpecialName]
  public unsafe static ATL.bu* aya(ATL.bu* h)
  {
    *(int*) h = 0;
    return h;
  }

  public unsafe static _RTL_CRITICAL_SECTION* bjq(ATL.CComModule* h) => (_RTL_CRITICAL_SECTION*) ((IntPtr) h + 16);

  /// <summary>
  /// Attaches src: if it already equals the stored handle nothing happens, which stops the string
  /// from being freed and then kept; otherwise the old string is freed first.
  /// </summary>
  public unsafe static void bjr(ATL.CComBSTR* h, ushort* src)
  {
    if (!((IntPtr) (*(int*) h) != (IntPtr) src))
      return;
    SysFreeString(*(int*) h);
    *(int*) h = (int) src;
  }

  [SpecialName]
  [return: MarshalAs(UnmanagedType.U1)]
  public unsafe static bool bjs(_bstr_t* h, _bstr_t* str) => Module.bjt(h, str) == 0;

  /// <summary>
  /// Identical record pointers compare equal without reading data; a null left side sorts before
  /// anything else, and a null right side sorts after a non-null left side.
  /// </summary>
  public unsafe static int bjt(_bstr_t* h, _bstr_t* str)
  {
    int num;
    if (*(int*) h == *(int*) str)
      num = 0;
    else if (*(int*) h == 0)
      num = -1;
    else if (*(int*) str == 0)
      num = 1;
    else
      num = Module.bju((_bstr_t.Data_t*) *(int*) h, (_bstr_t.Data_t*) *(int*) str);
    return num;
  }

  /// <summary>
  /// Compares code unit by code unit over the shorter length and returns the first difference, so
  /// ab against ac gives 98 - 99 = -1.
  /// </summary>
  public unsafe static int bju(_bstr_t.Data_t* h, _bstr_t.Data_t* str)
  {
    int num;
    if (*(int*) h == 0)
    {
      num = -1;
      // Both strings null: num is -1, and its bitwise complement makes the result 0, so two empty
      // records compare equal.
      if (*(int*) str == 0)
        num = ~num;
    }
    else if (*(int*) str == 0)
    {
      num = 1;
    }
    else
    {
      uint a = SysStringLen(*(int*) h);
      uint len = SysStringLen(*(int*) str);
      uint b = a;
      if (b > len)
        b = len;
      ushort* numPtr1 = (ushort*) *(int*) h;
      for (ushort* numPtr2 = (ushort*) *(int*) str; b-- > 0U; numPtr2 = (ushort*) ((IntPtr) numPtr2 + 2))
      {
        ushort num1 = *numPtr1;
        int num2 = (int) *numPtr2;
        numPtr1 = (ushort*) ((IntPtr) numPtr1 + 2);
        if ((int) num1 != num2)
        {
          num = (int) num1 - num2;
          return num;
        }
      }
      // When one string is a prefix of the other, the shorter one sorts first, so ab against abc
      // gives -1, and equal lengths give 0.
      num = (int) a < (int) len ? -1 : ((int) a != (int) len ? 1 : 0);
    }
    return num;
  }

  /// <summary>
  /// The interface pointer is h plus an offset read 4 bytes into the table returned by bka.
  /// </summary>
  public unsafe static IUnknown* bjx(CSaAspResponse* h) => (IUnknown*) ((IntPtr) h + *(int*) ((IntPtr) Module.bka() + 4));

  public unsafe static IUnknown* bjy(CSaAspResponse* h)
  {
    return Module.bjx(h);
  }

  public unsafe static int bjz(CSaAspResponse* h, _GUID* iid, void** ppvObject)
  {
    return Module.ayl((void*) h, Module.bka(), iid, ppvObject);
  }

  public unsafe static void bkb(CSaAspResponse* h) => Module.bhp((ATL.ce*) ((IntPtr) h + 8));

  public unsafe static void bkc(CSaAspResponse* h) => Module.bhq((ATL.ce*) ((IntPtr) h + 8));

  public unsafe static IUnknown* bkd(CSaAspResponse* h)
  {
    return Module.bjy(h);
  }

  public unsafe static void bkf(CSaAspResponse* h) => Module.bkn((ATL.bl*) ((IntPtr) h + 36));

  [SpecialName]
  public unsafe static ATL.il* bkg(ATL.il* h)
  {
    Module.bkh((ISaAspResponse*) h);
    return h;
  }

  [SpecialName]
  public unsafe static ISaAspResponse* bkh(ISaAspResponse* h)
  {
    Module.bdn((IDispatch*) h);
    return h;
  }

  public unsafe static int bkj(CSaAspResponse* h, ushort* HeaderName, ushort* HeaderValue)
  {
    return 0;
  }

  public unsafe static int bkk(CSaAspResponse* h, short* bIsClientConnected)
  {
    return 0;
  }

  public unsafe static int bkl(CSaAspResponse* h, ushort** pVal)
  {
    return 0;
  }

  public unsafe static int bkm(CSaAspResponse* h, ushort* newVal)
  {
    return 0;
  }

  public unsafe static sbyte* bko() => (sbyte*) 0;

  /// <summary>
  /// Always reports one type info through pctinfo and succeeds.
  /// </summary>
  public unsafe static int bkp(ATL.il* h, uint* pctinfo)
  {
    *(int*) pctinfo = 1;
    return 0;
  }

  /// <summary>
  /// A null pv routes the request to blb with 0 as its first argument; any other pointer goes to
  /// blc.
  /// </summary>
  public unsafe static int bku(void* pv, _GUID* riid, void** ppv) => pv == null ? Module.blb(0, riid, ppv) : Module.blc(pv, riid, ppv);

  public unsafe static void* bkv(ATL.im* h, uint p)
  {
    Module.bkx(h);
    if (((int) p & 1) != 0)
      delete((void*) h);
    return (void*) h;
  }

  public unsafe static int bla(ATL.im* h, _GUID* iid, void** ppvObject)
  {
    return Module.bmq((ATL.CComClassFactory*) h, iid, ppvObject);
  }

  /// <summary>
  /// Moves to the count 4 bytes into the factory, and passes null through unchanged instead of
  /// adding 4 to it.
  /// </summary>
  public unsafe static void ble(ATL.CComClassFactory* h) => Module.ayp((ATL.ce*) (h == null ? (IntPtr) 0 : (IntPtr) h + 4));

  public unsafe static void* blf(ATL.io* h, uint p)
  {
    Module.bli(h);
    if (((int) p & 1) != 0)
      delete((void*) h);
    return (void*) h;
  }

  public unsafe static void* blg(ATL.ip* h, uint p)
  {
    Module.blo(h);
    if (((int) p & 1) != 0)
      delete((void*) h);
    return (void*) h;
  }

  public unsafe static uint blj(ATL.io* h)
  {
    return Module.bhp((ATL.ce*) ((IntPtr) h + 8));
  }

  /// <summary>
  /// Release for io: decrements the count at offset 8 and, when it reaches zero, frees the object
  /// through blf with flag 1.
  /// </summary>
  public unsafe static uint blk(ATL.io* h)
  {
    uint num = Module.bhq((ATL.ce*) ((IntPtr) h + 8));
    if (num == 0U && h != null)
      Module.blf(h, 1U);
    return num;
  }

  public unsafe static int bll(ATL.io* h, _GUID* iid, void** ppvObject)
  {
    return Module.bjz((CSaAspResponse*) h, iid, ppvObject);
  }

  public unsafe static int bln(ATL.ip* h)
  {
    Module.axg((ATL.CComObjectRootBase*) ((IntPtr) h + 4));
    return Module.bke((CSaAspResponse*) ((IntPtr) h + 12));
  }

  public unsafe static uint blp(ATL.ip* h)
  {
    return Module.bma((ATL.ir*) ((IntPtr) h + 4));
  }

  /// <summary>
  /// Same release pattern for ip, with the count kept in the ir record 4 bytes in and deletion done
  /// by blg.
  /// </summary>
  public unsafe static uint blq(ATL.ip* h)
  {
    uint num = Module.bmb((ATL.ir*) ((IntPtr) h + 4));
    if (num == 0U && h != null)
      Module.blg(h, 1U);
    return num;
  }

  public unsafe static uint bls(ATL.iq* h)
  {
    return Module.bmp((ATL.CComObjectRootBase*) ((IntPtr) h + 8));
  }

  public unsafe static uint blt(ATL.iq* h)
  {
    return Module.bmo((ATL.CComObjectRootBase*) ((IntPtr) h + 8));
  }

  public unsafe static int blu(ATL.iq* h, _GUID* iid, void** ppvObject)
  {
    return Module.bmn((ATL.CComObjectRootBase*) ((IntPtr) h + 8), iid, ppvObject);
  }

  public unsafe static IUnknown* blv(ATL.iq* h) => *(IUnknown**) ((IntPtr) h + 8);

  [SpecialName]
  public unsafe static ATL.ir* blx(ATL.ir* h)
  {
    Module.ayk((ATL.CComObjectRootBase*) h);
    return h;
  }

  public unsafe static void bly(ATL.iq* h) => Module.blw((CSaAspResponse*) h);

  public unsafe static void blz(ATL.ip* h)
  {
    Module.axt((ATL.CComObjectRootBase*) ((IntPtr) h + 4));
    Module.bkf((CSaAspResponse*) ((IntPtr) h + 12));
  }

  public unsafe static uint bma(ATL.ir* h)
  {
    return Module.bmm((int*) h);
  }

  public unsafe static uint bmb(ATL.ir* h)
  {
    return Module.bml((int*) h);
  }

  public unsafe static uint bml(int* p)
  {
    return (uint) InterlockedDecrement(p);
  }

  public unsafe static uint bmm(int* p)
  {
    return (uint) InterlockedIncrement(p);
  }

  public unsafe static int bmq(ATL.CComClassFactory* h, _GUID* iid, void** ppvObject)
  {
    return Module.ayl((void*) h, Module.bmr(), iid, ppvObject);
  }

  /// <summary>
  /// Stores pv as a 32-bit value at offset 32 of the factory.
  /// </summary>
  public unsafe static void bms(ATL.CComClassFactory* h, void* pv) => *(int*) ((IntPtr) h + 32) = (int) pv;

  public unsafe static int bmu(ATL.CComTypeInfoHolder* h, uint lcid)
  {
    int num = 0;
    // Loads through bmv only while either cached field at offset 12 or offset 20 is still zero, so
    // later calls return 0 without reloading.
    if (*(int*) ((IntPtr) h + 12) == 0 || *(int*) ((IntPtr) h + 20) == 0)
      num = Module.bmv(h, lcid);
    return num;
  }

  public unsafe static HINSTANCE__* bmw(ATL.CAtlBaseModule* h) => *(HINSTANCE__**) ((IntPtr) h + 4);

  [SpecialName]
  public unsafe static ATL.CComTypeInfoHolder.stringdispid* bmz(ATL.CComTypeInfoHolder.stringdispid* h)
  {
    Module.bbm((ATL.CComBSTR*) h);
    return h;
  }

  public unsafe static int bnb(ATL.CComTypeInfoHolder* h, uint __unnamed000, uint lcid, ITypeInfo** pptinfo)
  {
    int num = -2147467261;
    // A null output pointer returns the preset error code without calling bmv.
    if (pptinfo != null)
      num = Module.bmv(h, lcid, pptinfo);
    return num;
  }

  public static void bnc([MarshalAs(UnmanagedType.U1)] bool __unnamed000)
  {
  }

  public unsafe static ATL._ATL_CATMAP_ENTRY* bnd() => (ATL._ATL_CATMAP_ENTRY*) 0;

  public unsafe static int bnf(
    ATL.CComModule* h,
    uint nResID,
    int bRegister,
    ATL._ATL_REGMAP_ENTRY* pMapEntries)
  {
    return Module.bng((ATL.CAtlModule*) h, nResID, bRegister, pMapEntries);
  }

  [SpecialName]
  public unsafe static IRegistrarBase* bni(IRegistrarBase* h)
  {
    Module.avr((IUnknown*) h);
    return h;
  }

  public unsafe static int bnj(ATL.CRegObject* h, _GUID* __unnamed000, void** __unnamed001) => E_NOTIMPL;

  public unsafe static uint bnk(ATL.CRegObject* h) => 1;

  public unsafe static uint bnl(ATL.CRegObject* h) => 0;

  /// <summary>
  /// bno runs between the two fake-lock calls; both of those return 0 and do nothing, so the
  /// bracket adds no locking.
  /// </summary>
  public unsafe static int bnm(ATL.CRegObject* h)
  {
    Module.bnn((ATL.CComFakeCriticalSection*) ((IntPtr) h + 16));
    int num = Module.bno((ATL.CExpansionVector*) ((IntPtr) h + 4));
    Module.bnt((ATL.CComFakeCriticalSection*) ((IntPtr) h + 16));
    return num;
  }

  public unsafe static int bnn(ATL.CComFakeCriticalSection* h) => 0;

  /// <summary>
  /// Frees every key and value through cdc, then bns releases the two arrays and resets the count,
  /// leaving the vector empty.
  /// </summary>
  public unsafe static int bno(ATL.CExpansionVector* h)
  {
    int num1 = 0;
    while (num1 < Module.bnp((ATL.iw*) h))
    {
      Module.cdc(*Module.bnq((ATL.iw*) h, num1));
      Module.cdc(*Module.bnr((ATL.iw*) h, num1));
      ++num1;
    }
    Module.bns((ATL.iw*) h);
    return 0;
  }

  /// <summary>
  /// The vector layout is the key array at offset 0, the value array at offset 4 and the count at
  /// offset 8.
  /// </summary>
  public unsafe static int bnp(ATL.iw* h) => *(int*) ((IntPtr) h + 8);

  /// <summary>
  /// Slot address is the array base plus index times 4, which assumes 4-byte pointers; the index is
  /// not checked against the count.
  /// </summary>
  public unsafe static sbyte** bnq(ATL.iw* h, int nIndex) => (sbyte**) (*(int*) h + nIndex * 4);

  public unsafe static ushort** bnr(ATL.iw* h, int nIndex) => (ushort**) (*(int*) ((IntPtr) h + 4) + nIndex * 4);

  /// <summary>
  /// Each array is freed only when present and its field is then cleared, so running this twice, as
  /// bnw can, frees nothing twice.
  /// </summary>
  public unsafe static void bns(ATL.iw* h)
  {
    if (*(int*) h != 0)
    {
      Module.bol((void*) *(int*) h);
      *(int*) h = 0;
    }
    if (*(int*) ((IntPtr) h + 4) != 0)
    {
      Module.bol((void*) *(int*) ((IntPtr) h + 4));
      *(int*) ((IntPtr) h + 4) = 0;
    }
    *(int*) ((IntPtr) h + 8) = 0;
  }

  public unsafe static int bnt(ATL.CComFakeCriticalSection* h) => 0;

  [SpecialName]
  public unsafe static ATL.CExpansionVector* bnu(ATL.CExpansionVector* h)
  {
    Module.bnv((ATL.iw*) h);
    return h;
  }

  [SpecialName]
  public unsafe static ATL.iw* bnv(ATL.iw* h)
  {
    *(int*) h = 0;
    *(int*) ((IntPtr) h + 4) = 0;
    *(int*) ((IntPtr) h + 8) = 0;
    return h;
  }

  public unsafe static void bnw(ATL.iw* h) => Module.bns(h);

  public static int bnz()
  {
    uint lastError = GetLastError();
    // Zero or a value that is negative as an int passes through unchanged; otherwise the low 16
    // bits are kept and 458752 and the sign bit are ORed in, so 5 becomes -2147024891.
    return (int) ((int) lastError > 0 ? (uint) ((int) lastError & (int) ushort.MaxValue | 458752 | int.MinValue) : lastError);
  }

  /// <summary>
  /// Copies a zero-terminated wide string and writes each code unit 39 twice, so the destination
  /// needs room for up to twice the source length plus the terminator.
  /// </summary>
  public unsafe static void boa(ushort* lpDest, ushort* lp)
  {
    while ((int) *lp != 0)
    {
      *lpDest = *lp;
      lpDest = (ushort*) ((IntPtr) lpDest + 2);
      if ((int) *lp == 39)
      {
        *lpDest = *lp;
        lpDest = (ushort*) ((IntPtr) lpDest + 2);
      }
      lp = (ushort*) ((IntPtr) lp + 2);
    }
    *(short*) lpDest = (short) 0;
  }

  public unsafe static int bod(ATL.iw* h, sbyte** key, ushort** val)
  {
    // Both arrays are resized to count + 1 slots; with a count of 2 each becomes 12 bytes.
    sbyte** numPtr1 = (sbyte**) realloc(*(int*) h, (uint) ((*(int*) ((IntPtr) h + 8) + 1) * 4));
    if (numPtr1 == null)
      return 0;
    *(int*) h = (int) numPtr1;
    ushort** numPtr2 = (ushort**) realloc(*(int*) ((IntPtr) h + 4), (uint) ((*(int*) ((IntPtr) h + 8) + 1) * 4));
    if (numPtr2 == null)
      return 0;
    *(int*) ((IntPtr) h + 4) = (int) numPtr2;
    *(int*) ((IntPtr) h + 8) = *(int*) ((IntPtr) h + 8) + 1;
    Module.boe(h, *(int*) ((IntPtr) h + 8) - 1, key, val);
    return 1;
  }

  /// <summary>
  /// Stores the owning registration object at offset 4 and clears the field at offset 0.
  /// </summary>
  [SpecialName]
  public unsafe static ATL.CRegParser* boh(ATL.CRegParser* h, ATL.CRegObject* pRegObj)
  {
    *(int*) ((IntPtr) h + 4) = (int) pRegObj;
    *(int*) h = 0;
    return h;
  }

  [SpecialName]
  public unsafe static ATL.iz* boi(ATL.iz* h)
  {
    *(int*) h = 0;
    return h;
  }

  public unsafe static void boj(ATL.iz* h)
  {
    // When the stored pointer equals h + 4, the data sits inside the object itself and is not
    // freed; only a separately allocated block goes to bok.
    if (!((IntPtr) (*(int*) h) != (IntPtr) h + 4))
      return;
    Module.bok(h);
  }

  public unsafe static void bok(ATL.iz* h) => Module.bol((void*) *(int*) h);

  public unsafe static void bol(void* p) => free(p);

  public unsafe static sbyte* bom(ATL.iz* h, uint nElements)
  {
    return Module.bon(h, nElements);
  }
}
