/*
 * Writes the request's TotalBytes as an int through the pcbTotal pointer.
 */
using System;

public partial class CSaRequest
{
	public virtual unsafe void get_TotalBytes(System.IntPtr pcbTotal)
	{
		*(int*)pcbTotal.ToPointer() = m_pHttpRequest.TotalBytes;
	}
}
