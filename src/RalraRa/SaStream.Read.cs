using System;

namespace RalraRa
{
	public partial class SaStream
	{
		public virtual unsafe void Read( byte[] pv, int cb, System.IntPtr pcbRead )
		{
			int n = m_stream.Read(pv, 0, cb);
			m_nPosition += n;
			// pcbRead is optional, as in IStream::Read.
			if (pcbRead != IntPtr.Zero)
				*(int*)pcbRead.ToPointer() = n;
		}
	}
}
