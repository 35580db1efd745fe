/*
 * Frees the unmanaged progress block once, nulling the pointer so later calls return early, and
 * unhooks the domain-unload handler.
 */
using System;
using System.Runtime.InteropServices;

namespace RalraRa.Net
{
	public partial class FileUpProgress
	{
		private unsafe void __dtor()
		{
			if (m_pProgress == null)
				return;
			Marshal.FreeHGlobal((IntPtr)m_pProgress);
			m_pProgress = null;
			AppDomain.CurrentDomain.DomainUnload -= new EventHandler(AppDomainUnload);
		}

		private void AppDomainUnload(object sender, EventArgs e)
		{
			__dtor();
		}
	}
}
