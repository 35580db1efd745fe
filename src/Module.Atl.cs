internal partial class Module
{
	/// <summary>
	/// h starts with a 32-bit pointer slot, followed by inline storage at h+4. A request of up to
	/// 1024 bytes points the slot at that inline area, and a larger one points it at heap memory,
	/// so the result is whatever the slot holds afterwards. Example: nBytes 1024 returns h+4, while
	/// 1025 goes to TempBuffer1024AllocateHeap.
	/// </summary>
	public static unsafe sbyte* TempBuffer1024Allocate( ATL.iz * h, uint nBytes )
	{
		if(nBytes > 1024U)
			TempBuffer1024AllocateHeap( h, nBytes );
		else
			*((int*)h) = (int)((byte*)h + 4);
		int p = *((int*)h);
		return (sbyte*)p;
	}

	/// <summary>
	/// If AllocateMemory returns null, avt is called with a fixed negative code. The pointer is
	/// then stored in the slot of h in either case.
	/// </summary>
	public static unsafe void TempBuffer1024AllocateHeap( ATL.iz * h, uint nBytes )
	{
		sbyte* p = (sbyte*)AllocateMemory( nBytes );
		if(p == null)
			avt( (-2147024882) );
		*((int*)h) = (int)p;
	}

	/// <summary>
	/// Passes nBytes to the C runtime malloc unchanged, including 0, and does not zero the block.
	/// </summary>
	public static unsafe void* AllocateMemory( uint nBytes )
	{
		void* h = malloc( nBytes );
		return h;
	}

	/// <summary>
	/// Frees the pointer held at offset 8 of the parse buffer with CoTaskMemFree. After
	/// ParseBufferDetach has zeroed that field, this call has nothing to free.
	/// </summary>
	public static unsafe void ParseBufferDestroy( ATL.CRegParser.CParseBuffer * h )
	{
		CoTaskMemFree( *((int*)((byte*)h + 8)) );
	}

	/// <summary>
	/// Steps through the string with CharNextA, so a multibyte character is skipped whole and its
	/// trail byte can't match ch. Returns the first match, or null once the terminator is reached.
	/// Searching for 0 also returns null, because the loop stops before it compares the terminator.
	/// </summary>
	public static unsafe sbyte* RegParserFindChar( sbyte * lpsz, sbyte ch )
	{
		sbyte* h = null;
		while(*lpsz != 0)
		{
			if(*lpsz == ch)
			{
				h = lpsz;
				break;
			}
			lpsz = CharNextA( lpsz );
		}
		sbyte* p = h;
		return p;
	}

	/// <summary>
	/// box gives an index for key, and -1 means not found, which returns null. Otherwise the int at
	/// the slot that bnr returns for that index is read and handed back as a wide-string pointer.
	/// </summary>
	public static unsafe ushort* ExpansionMapLookup( ATL.iw * h, sbyte ** key )
	{
		int p = box( h, key );
		int s;
		if(p == (-1))
			s = 0;
		else
			s = *((int*)bnr( h, p ));
		return (ushort*)s;
	}

	/// <summary>
	/// Compares through lstrcmpiA, so the match ignores case and "Key" equals "KEY".
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	public static unsafe bool KeysEqual( sbyte * k1, sbyte * k2 )
	{
		int h;
		if(lstrcmpiA( k1, k2 ) == 0)
			h = 1;
		else
			h = 0;
		return h != 0;
	}

	/// <summary>
	/// The byte length of the character at pch is the distance CharNextA moves: 1 for a single-byte
	/// character and 2 for a lead/trail pair. bpa receives pch and that length, and its result is
	/// returned as is.
	/// </summary>
	public static unsafe int ParseBufferAddChar( ATL.CRegParser.CParseBuffer * h, sbyte * pch )
	{
		int p = (int)((byte*)CharNextA( pch ) - (byte*)pch);
		int s = bpa( h, pch, p );
		return s;
	}

	/// <summary>
	/// Hands the buffer at offset 8 to the caller and zeroes it along with the ints at offsets 0
	/// and 4. The caller then owns the memory, and a later ParseBufferDestroy frees nothing. The
	/// pointer has to be read before the zeroing.
	/// </summary>
	public static unsafe sbyte* ParseBufferDetach( ATL.CRegParser.CParseBuffer * h )
	{
		sbyte* p = (sbyte*)*((int*)((byte*)h + 8));
		*((int*)((byte*)h + 8)) = 0;
		*((int*)h) = 0;
		*((int*)((byte*)h + 4)) = 0;
		sbyte* s = p;
		return s;
	}

	/// <summary>
	/// Subtracting 9 maps the accepted characters onto the case labels: tab (9) to 0, line feed
	/// (10) to 1, carriage return (13) to 4 and space (32) to 23. Any other char returns 0,
	/// including negative values from high bytes, and h is never read.
	/// </summary>
	public static unsafe int RegParserIsSpace( ATL.CRegParser * h, sbyte ch )
	{
		int p = ch;
		p -= 9;
		int s;
		switch(p)
		{
			case 0:
			case 1:
			case 4:
			case 23:
				s = 1;
				break;
			default:
				s = 0;
				break;
		}
		return s;
	}

	/// <summary>
	/// Returns the same fixed negative HRESULT for every resourceId, and neither argument is read.
	/// </summary>
	public static unsafe int RegParserGenerateError( ATL.CRegParser * h, uint resourceId )
	{
		int p = (-2147352567);
		return p;
	}

	public static unsafe int RegKeyDeleteValue( ATL.CRegKey * h, sbyte * lpszValue )
	{
		// Uses the handle held in the first int of h and returns the Win32 result unchanged,
		// without converting it to an HRESULT.
		int p = RegDeleteValueA( *((int*)h), lpszValue );
		return p;
	}

	/// <summary>
	/// The byte count passed to RegSetValueExA includes the terminating zero, so "abc" is written
	/// as 4 bytes under the caller's dwType.
	/// </summary>
	public static unsafe int RegKeySetStringValue( ATL.CRegKey * h, sbyte * pszValueName, sbyte * pszValue, uint dwType )
	{
		int p = RegSetValueExA( *((int*)h), pszValueName, 0U, dwType, ((byte*)pszValue), (uint)
			((int)lstrlenA( pszValue ) + 1) );
		return p;
	}

	/// <summary>
	/// The constructors set the pointer slot to 0. The inline area at h+4 comes into use only when
	/// an allocation of 256 bytes or fewer points the slot at it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ATL.jd* CharTempBufferConstruct( ATL.jd * h )
	{
		*((int*)h) = 0;
		return h;
	}

	/// <summary>
	/// Frees through CharTempBufferFreeHeap whenever the slot holds anything other than the inline
	/// address h+4, so only inline use skips the call to bol.
	/// </summary>
	public static unsafe void CharTempBufferDestroy( ATL.jd * h )
	{
		if(*((int*)h) != (int)((byte*)h + 4))
			CharTempBufferFreeHeap( h );
	}

	public static unsafe void CharTempBufferFreeHeap( ATL.jd * h )
	{
		bol( (void*)*((int*)h) );
	}

	public static unsafe sbyte* CharTempBufferAllocate( ATL.jd * h, uint nElements )
	{
		sbyte* p = CharTempBufferAllocateBytes( h, nElements );
		return p;
	}

	/// <summary>
	/// Uses the same scheme as TempBuffer1024Allocate with a 256-byte inline limit: 256 bytes stays
	/// at h+4, while 257 goes to the heap. CharTempBufferAllocate passes its element count here
	/// unchanged, so one element counts as one byte.
	/// </summary>
	public static unsafe sbyte* CharTempBufferAllocateBytes( ATL.jd * h, uint nBytes )
	{
		if(nBytes > 256U)
			CharTempBufferAllocateHeap( h, nBytes );
		else
			*((int*)h) = (int)((byte*)h + 4);
		int p = *((int*)h);
		return (sbyte*)p;
	}

	public static unsafe void CharTempBufferAllocateHeap( ATL.jd * h, uint nBytes )
	{
		sbyte* p = (sbyte*)AllocateMemory( nBytes );
		if(p == null)
			avt( (-2147024882) );
		*((int*)h) = (int)p;
	}

	/// <summary>
	/// Adds up the length plus terminator of each string until it meets an empty one. That empty
	/// string's count of 1 ends the loop and is included, which covers the final double terminator.
	/// Example: "a\0bc\0\0" gives 2 + 3 + 1 = 6 bytes, written with registry type 7.
	/// </summary>
	public static unsafe int RegKeySetMultiStringValue( ATL.CRegKey * h, sbyte * pszValueName, sbyte * pszValue )
	{
		uint p;
		sbyte* s = pszValue;
		uint x = 0U;
		do
		{
			p = (uint)((int)lstrlenA( s ) + 1);
			s = s + (int)p;
			x += p;
		}
		while(p != 1U);
		int @as = RegSetValueExA( *((int*)h), pszValueName, 0U, 7U, ((byte*)pszValue), x );
		return @as;
	}

	public static unsafe sbyte* CharTempBufferPointer( ATL.jd * h )
	{
		int p = *((int*)h);
		return (sbyte*)p;
	}

	/// <summary>
	/// Byte-buffer twin of the CharTempBuffer methods above, with the same slot layout, 256-byte
	/// inline limit and destroy rule.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ATL.je* ByteTempBufferConstruct( ATL.je * h )
	{
		*((int*)h) = 0;
		return h;
	}

	public static unsafe void ByteTempBufferDestroy( ATL.je * h )
	{
		if(*((int*)h) != (int)((byte*)h + 4))
			ByteTempBufferFreeHeap( h );
	}

	public static unsafe void ByteTempBufferFreeHeap( ATL.je * h )
	{
		bol( (void*)*((int*)h) );
	}

	public static unsafe byte* ByteTempBufferAllocate( ATL.je * h, uint nElements )
	{
		byte* p = ByteTempBufferAllocateBytes( h, nElements );
		return p;
	}

	public static unsafe byte* ByteTempBufferAllocateBytes( ATL.je * h, uint nBytes )
	{
		if(nBytes > 256U)
			ByteTempBufferAllocateHeap( h, nBytes );
		else
			*((int*)h) = (int)((byte*)h + 4);
		int p = *((int*)h);
		return (byte*)p;
	}

	public static unsafe void ByteTempBufferAllocateHeap( ATL.je * h, uint nBytes )
	{
		byte* p = (byte*)AllocateMemory( nBytes );
		if(p == null)
			avt( (-2147024882) );
		*((int*)h) = (int)p;
	}

	/// <summary>
	/// ch - 48 puts '0'..'9' at 0..9, 'A'..'F' at 17..22 and 'a'..'f' at 49..54. Example: 'c' (99)
	/// gives 51, so the result is 99 - 97 + 10 = 12. Any other character, including 'G', yields 0,
	/// so it can't be told apart from '0'.
	/// </summary>
	public static byte HexCharToByte( sbyte ch )
	{
		int h = ch;
		h -= 48;
		byte p;
		if(h >= 0 && h <= 9)
			p = (byte)(ch - 48);
		else if(h >= 17 && h <= 22)
			p = (byte)((int)ch - (int)'A' + 10);
		else if(h >= 49 && h <= 54)
			p = (byte)((int)ch - (int)'a' + 10);
		else
			p = 0;
		return p;
	}

	public static unsafe byte* ByteTempBufferPointer( ATL.je * h )
	{
		int p = *((int*)h);
		return (byte*)p;
	}

	public static unsafe HKEY__* RegKeyHandle( ATL.CRegKey * h )
	{
		int p = *((int*)h);
		return (HKEY__*)p;
	}

	/// <summary>
	/// Closes only a non-zero handle and zeroes it afterwards. A second call, or RegKeyDestroy
	/// after RegKeyClose, therefore returns 0 without calling RegCloseKey again.
	/// </summary>
	public static unsafe int RegKeyClose( ATL.CRegKey * h )
	{
		int p = 0;
		if(*((int*)h) != 0)
		{
			p = RegCloseKey( *((int*)h) );
			*((int*)h) = 0;
		}
		int s = p;
		return s;
	}

	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ATL.CRegKey* RegKeyConstruct( ATL.CRegKey * h )
	{
		*((int*)h) = 0;
		return h;
	}

	public static unsafe void RegKeyDestroy( ATL.CRegKey * h )
	{
		RegKeyClose( h );
	}

	/// <summary>
	/// Overwrites the stored handle without closing any key the object already held.
	/// </summary>
	public static unsafe void RegKeyAttach( ATL.CRegKey * h, HKEY__* hKey )
	{
		*((int*)h) = (int)hKey;
	}

	public static unsafe int RegKeyDeleteSubKey( ATL.CRegKey * h, sbyte * lpszSubKey )
	{
		int p = RegDeleteKeyA( *((int*)h), lpszSubKey );
		return p;
	}

	/// <summary>
	/// Returns the handle and clears the slot, so RegKeyDestroy won't close it and the caller
	/// becomes responsible for it.
	/// </summary>
	public static unsafe HKEY__* RegKeyDetach( ATL.CRegKey * h )
	{
		HKEY__* p = (HKEY__*)*((int*)h);
		*((int*)h) = 0;
		HKEY__* s = p;
		return s;
	}

	/// <summary>
	/// A value that is zero or negative as a signed int passes through unchanged. Any other value
	/// keeps its low 16 bits and has 0x70000 and the sign bit ORed in. Example: 5 becomes
	/// 0x80070005, while 0 stays 0.
	/// </summary>
	public static int HResultFromWin32( uint nError )
	{
		uint h;
		if((int)nError <= 0)
			h = nError;
		else
			h = (nError & 65535U) | 458752U | 2147483648U;
		return (int)h;
	}

	public static unsafe sbyte* TempBuffer1024Pointer( ATL.iz * h )
	{
		int p = *((int*)h);
		return (sbyte*)p;
	}

	/// <summary>
	/// Adds the offset held in the second int of the table returned by bra to h, and treats the
	/// resulting address as the object's IUnknown.
	/// </summary>
	public static unsafe IUnknown* AspServerInternalGetUnknown( CSaAspServer * h )
	{
		byte* p = (byte*)h + *((int*)((byte*)bra() + 4));
		return (IUnknown*)p;
	}

	public static unsafe IUnknown* AspServerGetUnknown( CSaAspServer * h )
	{
		IUnknown* p = AspServerInternalGetUnknown( h );
		return p;
	}

	public static unsafe int AspServerInternalQueryInterface( CSaAspServer * h, _GUID * iid, void ** ppvObject )
	{
		int p = ayl( (void*)h, bra(), iid, ppvObject );
		return p;
	}

	public static unsafe void AspServerInternalAddRef( CSaAspServer * h )
	{
		// AddRef and Release both work on the part at offset 8 of the server object, through bhp
		// and bhq.
		bhp( (ATL.ce*)((byte*)h + 8) );
	}

	public static unsafe void AspServerInternalRelease( CSaAspServer * h )
	{
		bhq( (ATL.ce*)((byte*)h + 8) );
	}

	public static unsafe IUnknown* AspServerGetControllingUnknown( CSaAspServer * h )
	{
		IUnknown* p = AspServerGetUnknown( h );
		return p;
	}

	public static unsafe void AspServerFinalRelease( CSaAspServer * h )
	{
		bkn( (ATL.bl*)((byte*)h + 36) );
	}

	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ATL.ji* AspServerImplConstruct( ATL.ji * h )
	{
		AspServerInterfaceConstruct( (ISaAspServer*)h );
		return h;
	}

	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ISaAspServer* AspServerInterfaceConstruct( ISaAspServer * h )
	{
		bdn( (IDispatch*)h );
		return h;
	}

	public static unsafe int AspServerMapPath( CSaAspServer * h, ushort * LogicalPath, ushort ** PhysicalPath )
	{
		int p = 0;
		return p;
	}

	public static unsafe int AspServerGetScriptTimeout( CSaAspServer * h, int * pVal )
	{
		int p = 0;
		return p;
	}

	public static unsafe int AspServerPutScriptTimeout( CSaAspServer * h, int newVal )
	{
		int p = 0;
		return p;
	}

	public static unsafe sbyte* AspServerGetObjectDescription()
	{
		int h = 0;
		return (sbyte*)h;
	}

	/// <summary>
	/// Always reports exactly one type info and returns 0; h is not read.
	/// </summary>
	public static unsafe int AspServerGetTypeInfoCount( ATL.ji * h, uint * pctinfo )
	{
		*((int*)pctinfo) = 1;
		int p = 0;
		return p;
	}

	/// <summary>
	/// A null pv takes the brs path with 0 passed in its place, and any other pv goes to brt.
	/// Either call's result is returned directly.
	/// </summary>
	public static unsafe int AspServerCreateInstance( void * pv, _GUID * riid, void ** ppv )
	{
		int h;
		if(pv == null)
			h = brs( 0, riid, ppv );
		else
			h = brt( pv, riid, ppv );
		return h;
	}

	/// <summary>
	/// brx runs first, and bit 0 of p then decides whether the memory is also freed. So p = 0 tears
	/// the object down without freeing it, and p = 1 does both. The pointer is returned either way.
	/// </summary>
	public static unsafe void* AspServerObjectDelete( ATL.jj * h, uint p )
	{
		brx( h );
		if((p & 1U) != 0U)
			delete( (void*)h );
		return (void*)h;
	}

	public static unsafe void* AspServerAggObjectDelete( ATL.jk * h, uint p )
	{
		bsd( h );
		if((p & 1U) != 0U)
			delete( (void*)h );
		return (void*)h;
	}

	public static unsafe uint AspServerObjectAddRef( ATL.jj * h )
	{
		uint p = bhp( (ATL.ce*)((byte*)h + 8) );
		return p;
	}

	/// <summary>
	/// When bhq reports 0, the object deletes itself with flag 1, so h must not be used after that;
	/// the count is still returned.
	/// </summary>
	public static unsafe uint AspServerObjectRelease( ATL.jj * h )
	{
		uint s = bhq( (ATL.ce*)((byte*)h + 8) );
		if(s == 0U)
		{
			ATL.jj* p = h;
			if(p != null)
				AspServerObjectDelete( p, 1U );
		}
		uint @as = s;
		return @as;
	}

	public static unsafe int AspServerObjectQueryInterface( ATL.jj * h, _GUID * iid, void ** ppvObject )
	{
		int p = AspServerInternalQueryInterface( (CSaAspServer*)h, iid, ppvObject );
		return p;
	}

	/// <summary>
	/// axg sets up the part at offset 4 before bre works on the server object at offset 12. Only
	/// bre's result is returned.
	/// </summary>
	public static unsafe int AspServerAggObjectFinalConstruct( ATL.jk * h )
	{
		axg( (ATL.CComObjectRootBase*)((byte*)h + 4) );
		int p = bre( (CSaAspServer*)((byte*)h + 12) );
		return p;
	}

	public static unsafe uint AspServerAggObjectAddRef( ATL.jk * h )
	{
		uint p = bma( (ATL.ir*)((byte*)h + 4) );
		return p;
	}

	/// <summary>
	/// Follows the same self-delete rule as AspServerObjectRelease, but counts through bmb on the
	/// part at offset 4.
	/// </summary>
	public static unsafe uint AspServerAggObjectRelease( ATL.jk * h )
	{
		uint s = bmb( (ATL.ir*)((byte*)h + 4) );
		if(s == 0U)
		{
			ATL.jk* p = h;
			if(p != null)
				AspServerAggObjectDelete( p, 1U );
		}
		uint @as = s;
		return @as;
	}

	public static unsafe uint AspServerContainedAddRef( ATL.jl * h )
	{
		uint p = bmp( (ATL.CComObjectRootBase*)((byte*)h + 8) );
		return p;
	}

	public static unsafe uint AspServerContainedRelease( ATL.jl * h )
	{
		uint p = bmo( (ATL.CComObjectRootBase*)((byte*)h + 8) );
		return p;
	}

	public static unsafe int AspServerContainedQueryInterface( ATL.jl * h, _GUID * iid, void ** ppvObject )
	{
		int p = bmn( (ATL.CComObjectRootBase*)((byte*)h + 8), iid, ppvObject );
		return p;
	}

	/// <summary>
	/// Reads the first int of the part at offset 8 and returns it as the controlling IUnknown. The
	/// contained AddRef, Release and QueryInterface hand this same part to bmp, bmo and bmn.
	/// </summary>
	public static unsafe IUnknown* AspServerContainedGetControllingUnknown( ATL.jl * h )
	{
		int p = *((int*)((byte*)h + 8));
		return (IUnknown*)p;
	}

	public static unsafe void AspServerContainedDestroy( ATL.jl * h )
	{
		bsl( (CSaAspServer*)h );
	}

	/// <summary>
	/// Releases the part at offset 4 through axt before AspServerFinalRelease runs on the object at
	/// offset 12, the same order AspServerAggObjectFinalConstruct uses.
	/// </summary>
	public static unsafe void AspServerAggObjectFinalRelease( ATL.jk * h )
	{
		axt( (ATL.CComObjectRootBase*)((byte*)h + 4) );
		AspServerFinalRelease( (CSaAspServer*)((byte*)h + 12) );
	}

	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ISAFilePvt* FilePvtInterfaceConstruct( ISAFilePvt * h )
	{
		avr( (IUnknown*)h );
		return h;
	}

	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ISAFile* FileInterfaceConstruct( ISAFile * h )
	{
		bdn( (IDispatch*)h );
		return h;
	}

	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ITransLog* TransLogInterfaceConstruct( ITransLog * h )
	{
		bdn( (IDispatch*)h );
		return h;
	}

	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ISADictionary* DictionaryInterfaceConstruct( ISADictionary * h )
	{
		bdn( (IDispatch*)h );
		return h;
	}

	public static unsafe void ComModuleTerm( ATL.CComModule * h )
	{
		ModuleTerm( (ATL.kt*)h );
	}

	public static unsafe int ComModuleUnregisterServer( ATL.CComModule * h, _GUID * pCLSID )
	{
		int p = btj( h, 0, pCLSID );
		return p;
	}

	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ATL.kp* CatRegisterPtrConstruct( ATL.kp * h )
	{
		CatRegisterPtrBaseConstruct( (ATL.kq*)h );
		return h;
	}

	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ATL.kq* CatRegisterPtrBaseConstruct( ATL.kq * h )
	{
		*((int*)h) = 0;
		return h;
	}

	public static unsafe void CatRegisterPtrDestroy( ATL.kp * h )
	{
		btn( (ATL.kq*)h );
	}

	public static unsafe ICatRegister ** CatRegisterPtrAddress( ATL.kq * h )
	{
		ATL.kq* p = h;
		return (ICatRegister**)p;
	}

	public static unsafe ATL.kr* CatRegisterPtrMember( ATL.kq * h )
	{
		int p = *((int*)h);
		return (ATL.kr*)p;
	}

	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ATL.CRegKey* RegKeyConstruct( ATL.CRegKey * h, HKEY__* hKey )
	{
		*((int*)h) = (int)hKey;
		return h;
	}

	public static unsafe int AtlComModuleRegisterServer( ATL.CAtlComModule * h, int bRegTypeLib, _GUID * pCLSID )
	{
		int p = btt( (ATL._ATL_COM_MODULE70*)h, bRegTypeLib, pCLSID );
		return p;
	}

	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ATL.ku* TypeLibPtrConstruct( ATL.ku * h )
	{
		TypeLibPtrBaseConstruct( (ATL.kv*)h );
		return h;
	}

	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ATL.kv* TypeLibPtrBaseConstruct( ATL.kv * h )
	{
		*((int*)h) = 0;
		return h;
	}

	public static unsafe void TypeLibPtrDestroy( ATL.ku * h )
	{
		btx( (ATL.kv*)h );
	}

	public static unsafe ITypeLib ** TypeLibPtrAddress( ATL.kv * h )
	{
		ATL.kv* p = h;
		return (ITypeLib**)p;
	}

	public static unsafe ATL.kx* TypeLibPtrMember( ATL.kv * h )
	{
		int p = *((int*)h);
		return (ATL.kx*)p;
	}

	public static unsafe int AtlComModuleUnregisterServer( ATL.CAtlComModule * h, int bRegTypeLib, _GUID * pCLSID )
	{
		int p = buf( (ATL._ATL_COM_MODULE70*)h, bRegTypeLib, pCLSID );
		return p;
	}

	/// <summary>
	/// Copies (length + 1) * 2 bytes so the terminating zero comes along; "ab" copies 6 bytes. dest
	/// must have room for that, and the return value is dest as given back by memcpy.
	/// </summary>
	public static unsafe ushort* ocscpy( ushort * dest, ushort * src )
	{
		void* h = memcpy( dest, src, ((uint)((int)lstrlenW( src ) + 1) * 2U) );
		return ((ushort*)h);
	}

	/// <summary>
	/// Returns the UTF-16 index of the character after the last backslash, slash or colon, or 0 if
	/// the path has none. Example: "C:\dir\a.txt" gives 7, the index of 'a'.
	/// </summary>
	public static unsafe uint GetFileNameOffset( ushort * lpszPathName )
	{
		ushort* h;
		ushort* p;
		ushort* s = lpszPathName;
		h = lpszPathName;
		while(*h != 0)
		{
			p = CharNextO( h );
			if(*h == 92 || *h == 47 || *h == 58)
				s = p;
			h = p;
		}
		long x = s - lpszPathName;
		return (uint)(int)(x);
	}

	/// <summary>
	/// Advances one UTF-16 unit but stays on the terminator, so the loop in GetFileNameOffset can't
	/// step past the end.
	/// </summary>
	public static unsafe ushort* CharNextO( ushort * lp )
	{
		ushort* h;
		if(*lp != 0)
			h = lp + 1;
		else
			h = lp;
		return h;
	}

	public static unsafe ITypeLib* TypeLibPtrValue( ATL.kv * h )
	{
		int p = *((int*)h);
		return (ITypeLib*)p;
	}

	public static unsafe int AtlModuleGetLockCount( ATL.CAtlModule * h )
	{
		int p = *((int*)((byte*)h + 8));
		return p;
	}

	public static unsafe void ModuleTerm( ATL.kt * h )
	{
		AtlModuleTerm( (ATL.CAtlModule*)h );
	}

	public static unsafe void AtlModuleTerm( ATL.CAtlModule * h )
	{
		bun( h );
	}

	/// <summary>
	/// AtlModule70Construct runs first, and then the fields at offsets 4, 8 and 12 are written over
	/// its result. Offset 8 is the count that AtlModuleLock, AtlModuleUnlock and
	/// AtlModuleGetLockCount use. h is stored in the static pm before bes sets up the critical
	/// section at offset 16. A negative result from bes only sets the static flag aow, and
	/// construction carries on either way.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ATL.CAtlModule* AtlModuleConstruct( ATL.CAtlModule * h )
	{
		AtlModule70Construct( (ATL._ATL_MODULE70*)((byte*)h + 4) );
		*((int*)((byte*)h + 4)) = 36;
		*((int*)((byte*)h + 12)) = 0;
		*((int*)((byte*)h + 8)) = 0;
		pm = h;
		if(bes( (ATL.CComCriticalSection*)((byte*)h + 16) ) < 0)
			aow = true;
		*((int*)((byte*)h + 40)) = 0;
		return h;
	}

	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ATL._ATL_MODULE70* AtlModule70Construct( ATL._ATL_MODULE70 * h )
	{
		ber( (ATL.CComCriticalSection*)((byte*)h + 12) );
		return h;
	}

	public static void DoNothing()
	{
	}

	/// <summary>
	/// Adjusts the count at offset 8 through bip and returns bip's result as a signed int.
	/// </summary>
	public static unsafe int AtlModuleLock( ATL.CAtlModule * h )
	{
		uint p = bip( (int*)((byte*)h + 8) );
		return (int)(p);
	}

	public static unsafe int AtlModuleUnlock( ATL.CAtlModule * h )
	{
		uint p = bio( (int*)((byte*)h + 8) );
		return (int)(p);
	}

	public static unsafe int UpdateRegistryFromResourceStatic( ATL.CComModule * h, uint nResID, int bRegister, ATL
		._ATL_REGMAP_ENTRY * pMapEntries )
	{
		int p = (-2147467259);
		return p;
	}

	public static unsafe int UpdateRegistryFromResourceStatic( ATL.CComModule * h, sbyte * lpszRes, int bRegister, ATL
		._ATL_REGMAP_ENTRY * pMapEntries )
	{
		int p = (-2147467259);
		return p;
	}

	/// <summary>
	/// Delegates to bng with the module viewed as a CAtlModule. The two Static overloads above
	/// instead return a fixed negative code and read nothing.
	/// </summary>
	public static unsafe int UpdateRegistryFromResourceDynamic( ATL.CComModule * h, sbyte * lpszRes, int bRegister, ATL
		._ATL_REGMAP_ENTRY * pMapEntries )
	{
		int p = bng( (ATL.CAtlModule*)h, lpszRes, bRegister, pMapEntries );
		return p;
	}

	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ISAUploadDictionaryAdd* UploadDictionaryAddInterfaceConstruct( ISAUploadDictionaryAdd * h )
	{
		avr( (IUnknown*)h );
		return h;
	}

	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ISAUploadDictionary* UploadDictionaryInterfaceConstruct( ISAUploadDictionary * h )
	{
		bdn( (IDispatch*)h );
		return h;
	}

	/// <summary>
	/// Writes the type tag into the first two bytes and the 32-bit value at offset 8, leaving the
	/// bytes in between untouched.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ATL.CComVariant* VariantConstruct( ATL.CComVariant * h, int nSrc, ushort vtSrc )
	{
		*((ushort*)h) = vtSrc;
		*((int*)((byte*)h + 8)) = nSrc;
		return h;
	}

	[System.Runtime.CompilerServices.SpecialName()]
public static unsafe ATL.CComVariant* VariantConstruct( ATL.CComVariant * h, ATL.CComBSTR * bstrSrc )
	{
		*((short*)h) = 0;
		VariantAssignBstr( h, bstrSrc );
		return h;
	}

	/// <summary>
	/// Clears the old contents through ayg, tags the variant 8 and stores the copy made by bcd at
	/// offset 8. If that copy is 0 while the source BSTR is not, the tag becomes 10 and the fixed
	/// negative code is stored instead. A failed copy therefore shows up inside the variant, not in
	/// the return value.
	/// </summary>
	public static unsafe ATL.CComVariant* VariantAssignBstr( ATL.CComVariant * h, ATL.CComBSTR * bstrSrc )
	{
		ayg( h );
		*((short*)h) = 8;
		*((int*)((byte*)h + 8)) = bcd( bstrSrc );
		if(*((int*)((byte*)h + 8)) == 0 && *((int*)bstrSrc) != 0)
		{
			*((short*)h) = 10;
			*((int*)((byte*)h + 8)) = (-2147024882);
		}
		ATL.CComVariant* p = h;
		return p;
	}
}
