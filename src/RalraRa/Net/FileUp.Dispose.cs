using System;

namespace RalraRa.Net
{
	public partial class FileUp
	{
		~FileUp()
		{
			Dispose(false);
		}

		// Frees the upload's shim, and with it everything the upload allocated, once.
		protected virtual unsafe void Dispose(bool disposing)
		{
			if (m_pUplDictionary == null)
				return;
			Module.FileUpDelete(m_pUplDictionary, 1U);
			m_pUplDictionary = null;
		}
	}
}
