/*
 * Presents a parsed upload's form fields as dictionary, multi-select collection and enumerator
 * objects, each backed by an unmanaged shim. Every shim's first field is a GCHandle to a managed
 * Items list or Part, which the accessors recover through Target. NewForm groups parts by name
 * regardless of case, and a name with several parts becomes one collection. Each shim's free
 * delegate goes into the upload's Frees. Enumerators start at position -1 and stop advancing at
 * Count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using RalraRa;
using RalraRa.Net;

internal partial class Module
{
	// Allocates a zeroed shim whose first field is a GCHandle to state; the upload runs free on it
	// when it is disposed.
	static unsafe T* NewShim<T>(Upload u, object state, Action<IntPtr> free) where T : unmanaged
	{
		// AllocHGlobal does not zero memory, so every field is cleared before the handle goes into
		// the first one.
		T* p = (T*)Marshal.AllocHGlobal(sizeof(T));
		*p = default(T);
		*(IntPtr*)p = GCHandle.ToIntPtr(GCHandle.Alloc(state));
		// The free delegate is only queued in u.Frees here, not run.
		u.Frees.Add(() => free((IntPtr)p));
		return p;
	}

	/// <summary>
	/// This reads the first pointer-sized field as a GCHandle, so it works only on shims made by
	/// NewShim.
	/// </summary>
	static unsafe object Target(void* h) => GCHandle.FromIntPtr(*(IntPtr*)h).Target;

	static unsafe void FreeHandle(void* h) => GCHandle.FromIntPtr(*(IntPtr*)h).Free();

	public static unsafe void UploadDictionaryDestroy(SaUploadDictionaryShim* h) => FreeHandle(h);

	public static unsafe void UploadDictionaryEnumDestroy(SaUploadDictionaryEnumShim* h) => FreeHandle(h);

	public static unsafe void MultiSelectDestroy(SaMultiSelectCollectionShim* h) => FreeHandle(h);

	// Frees what a VARIANT made by GetNativeVariantForObject holds, and leaves it empty.
	public static unsafe void ClearVariant(void* v)
	{
		ushort vt = *(ushort*)v;
		IntPtr p = *(IntPtr*)((byte*)v + 8);
		// 8 is VT_BSTR. 9 and 13 are VT_DISPATCH and VT_UNKNOWN, whose interface pointer gets one
		// Release.
		if (vt == 8)
			Marshal.FreeBSTR(p);
		else if ((vt == 9 || vt == 13) && p != IntPtr.Zero)
			Marshal.Release(p);
		*(ushort*)v = 0;
	}

	// Form (ex false) or FormEx: the fields in the order they came, a text field as its string
	// (as an SaFile in FormEx), a file as an SaFile, a repeated name as one collection.
	static unsafe SaUploadDictionary NewForm(Upload u, bool ex)
	{
		Items form = new Items { Upload = u };
		List<Items> named = new List<Items>();
		foreach (Part p in u.Parts)
		{
			// Groups are matched on their first key, so "Color" then "color" share one group keyed
			// "Color".
			Items it = named.Find(n => string.Equals(n[0].Key, p.Name, StringComparison.OrdinalIgnoreCase));
			if (it == null)
				named.Add(it = new Items { Upload = u });
			// In Form, a part without a FileName is decoded to a string. A file part, or any part
			// in FormEx, becomes its SaFile.
			it.Add(new KeyValuePair<string, object>(p.Name, ex || p.FileName != null ? FileOf(p) : (object)Text(p)));
		}
		// A group of one gives its value directly. Two "tags" parts give one entry whose value is
		// a collection of both.
		foreach (Items it in named)
			form.Add(new KeyValuePair<string, object>(it[0].Key, it.Count == 1 ? it[0].Value : new SaMultiSelectCollection(
				NewShim<SaMultiSelectCollectionShim>(u, it, p => MultiSelectDelete((SaMultiSelectCollectionShim*)p, 1U)))));
		return new SaUploadDictionary(NewShim<SaUploadDictionaryShim>(u, form, p => UploadDictionaryDelete((SaUploadDictionaryShim*)p, 1U)));
	}

	static unsafe SaFile FileOf(Part p)
	{
		// The SaFile is cached in p.File, so each part gets one shim however often it is asked
		// for.
		if (p.File == null)
			p.File = new SaFile(NewShim<SaFileShim>(p.Upload, p, s =>
			{
				FreeHandle((void*)s);
				delete((void*)s);
			}));
		return p.File;
	}

	static string Text(Part p) => Encoding.GetEncoding(p.Upload.CodePage).GetString(Bytes(p));

	// The item at a field name (any case) or an int position from 0, or null.
	static object Lookup(Items items, object key)
	{
		string s = key as string;
		// A non-string key is read as a position, so 1.0 means index 1. Any index outside
		// 0..Count-1 gives null.
		int i = s != null ? items.FindIndex(k => string.Equals(k.Key, s, StringComparison.OrdinalIgnoreCase)) : Convert.ToInt32(key);
		return i >= 0 && i < items.Count ? items[i].Value : null;
	}

	public static unsafe object UploadDictionaryGetItem(SaUploadDictionaryShim* h, object Var) => Lookup((Items)Target(h), Var);

	public static unsafe int UploadDictionaryGetCount(SaUploadDictionaryShim* h) => ((Items)Target(h)).Count;

	/// <summary>
	/// This returns the item, exactly as GetItem does.
	/// </summary>
	public static unsafe object UploadDictionaryGetKey(SaUploadDictionaryShim* h, object VarKey) => UploadDictionaryGetItem(h, VarKey);

	public static unsafe IEnumerator UploadDictionaryGetEnumerator(SaUploadDictionaryShim* h)
	{
		Items it = (Items)Target(h);
		SaUploadDictionaryEnumShim* e = NewShim<SaUploadDictionaryEnumShim>(it.Upload, it, p => UploadDictionaryEnumDelete((SaUploadDictionaryEnumShim*)p, 1U));
		// Starting at -1 makes the first MoveNext land on index 0.
		e->m_nPos = -1;
		return new SaUploadDictionaryEnum(e);
	}

	public static unsafe object UploadDictionaryEnumGetCurrent(SaUploadDictionaryEnumShim* h)
	{
		Items it = (Items)Target(h);
		// Current yields the field name, not its value.
		return h->m_nPos >= 0 && h->m_nPos < it.Count ? it[h->m_nPos].Key : null;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool UploadDictionaryEnumMoveNext(SaUploadDictionaryEnumShim* h)
	{
		int n = ((Items)Target(h)).Count;
		// With Count 2, positions go -1→0 true, 0→1 true, 1→2 false, and later calls stay at 2 and
		// return false.
		if (h->m_nPos < n)
			h->m_nPos++;
		return h->m_nPos < n;
	}

	public static unsafe void UploadDictionaryEnumReset(SaUploadDictionaryEnumShim* h) => h->m_nPos = -1;

	public static unsafe IEnumerator MultiSelectGetEnumerator(SaMultiSelectCollectionShim* h)
	{
		Items it = (Items)Target(h);
		SaVariantEnumShim* e = NewShim<SaVariantEnumShim>(it.Upload, it, p =>
		{
			ClearVariant(((SaVariantEnumShim*)p)->m_Variant);
			FreeHandle((void*)p);
			delete((void*)p);
		});
		e->m_nPos = -1;
		return new SaVariantEnum(e);
	}

	/// <summary>
	/// The key is always converted to an int, so a string is read as a number, never as a name.
	/// </summary>
	public static unsafe object MultiSelectGetItem(SaMultiSelectCollectionShim* h, object Var) => Lookup((Items)Target(h), Convert.ToInt32(Var));

	public static unsafe int MultiSelectGetCount(SaMultiSelectCollectionShim* h) => ((Items)Target(h)).Count;

	public static unsafe saIsAObjectType MultiSelectGetIsA(SaMultiSelectCollectionShim* h) => saIsAObjectType.SAMultiSelectTX;

	// Steps to the next item and stores it in the shim's VARIANT, which VariantEnumGetCurrent
	// reads.
	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool VariantEnumMoveNext(SaVariantEnumShim* h)
	{
		Items it = (Items)Target(h);
		// The previous value is released before the position moves, including when false is
		// returned.
		ClearVariant(h->m_Variant);
		if (h->m_nPos < it.Count)
			h->m_nPos++;
		if (h->m_nPos >= it.Count)
			return false;
		Marshal.GetNativeVariantForObject(it[h->m_nPos].Value, (IntPtr)h->m_Variant);
		return true;
	}

	public static unsafe void VariantEnumReset(SaVariantEnumShim* h)
	{
		ClearVariant(h->m_Variant);
		h->m_nPos = -1;
	}
}
