using System;

namespace RalraRa
{
	// The unmanaged half of FileUpProgress: the id of the progress record it watches. The records
	// themselves are process-wide and kept by Module.
	public struct FileUpProgressShim
	{
		private int m_nProgressId;

		public FileUpProgressShim()
		{
			m_nProgressId = 0;
		}

		public int NextProgressId() => Module.NextProgressID();

		public int get_ProgressId() => m_nProgressId;

		public void set_ProgressId(int id) => m_nProgressId = id;

		public int get_TotalBytes() => (int)Module.GetProgress(m_nProgressId).Total;

		public int get_TransferredBytes() => (int)Module.GetProgress(m_nProgressId).Transferred;

		public bool get_TransferCompleted() => Module.GetProgress(m_nProgressId).Completed;

		public double get_Percentage()
		{
			RalraRa.Net.ProgressRecord r = Module.GetProgress(m_nProgressId);
			return r.Total == 0 ? 0 : r.Transferred * 100.0 / r.Total;
		}
	}
}
