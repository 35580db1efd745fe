/*
 * Keeps a native pointer and hands it back unchanged from get.
 */
using System;

namespace RalraRa.FileUp
{
	/// <ETAG>0209</ETAG>
	public class CComInteropBSTR
	{
        private IntPtr m_str;

        public IntPtr get()
        {
            return m_str;
        }
	}
}
