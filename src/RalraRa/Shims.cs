using System;
using System.Runtime.InteropServices;

namespace RalraRa
{
	// Each shim is the unmanaged half of a public wrapper. It holds a GCHandle (as an IntPtr) to the
	// managed state that it stands for; the Module function that frees the shim frees the handle.
	public struct FileUpShim
	{
		public IntPtr m_hUpload;
	}

	public struct SaFileShim
	{
		public IntPtr m_hFile;
	}

	public struct SaUploadDictionaryShim
	{
		public IntPtr m_hForm;
	}

	public struct SaUploadDictionaryEnumShim
	{
		public IntPtr m_hForm;
		public int m_nPos;
	}

	public struct SaMultiSelectCollectionShim
	{
		public IntPtr m_hItems;
	}

	// VariantEnumGetCurrent reads the current item as a VARIANT at byte offset 8.
	[StructLayout(LayoutKind.Explicit)]
	public unsafe struct SaVariantEnumShim
	{
		[FieldOffset(0)] public IntPtr m_hItems;
		[FieldOffset(8)] public fixed byte m_Variant[24];
		[FieldOffset(32)] public int m_nPos;
	}
}
