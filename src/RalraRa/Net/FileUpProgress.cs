/*
 * Wraps a FileUpProgressShim kept in unmanaged memory behind a raw pointer. The constructor
 * allocates and builds the shim, then subscribes AppDomainUnload to the current domain's
 * DomainUnload event. Each method and property shown forwards through that pointer to the shim's
 * matching call, and Dispose runs __dtor before suppressing finalization.
 */
#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;

namespace RalraRa.Net
{
	public partial class FileUpProgress : IDisposable
	{
        private unsafe FileUpProgressShim* m_pProgress;

        public unsafe FileUpProgress()
        {
            // AllocHGlobal gives a block the garbage collector never moves, so the stored pointer
            // stays valid.
            FileUpProgressShim* shim = (FileUpProgressShim*)Marshal.AllocHGlobal(sizeof(FileUpProgressShim));
            bool constructed = false;
            // If building the shim throws, finally frees the block, since constructed is still
            // false.
            try
            {
                *shim = new FileUpProgressShim();
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Marshal.FreeHGlobal((IntPtr)shim);
                }
            }
            m_pProgress = shim;
            // The event's delegate keeps this object reachable for as long as the domain holds the
            // subscription.
            AppDomain.CurrentDomain.DomainUnload += new EventHandler(AppDomainUnload);
        }

		public virtual void Dispose()
		{
			__dtor();
			GC.SuppressFinalize(this);
		}
		
		#region Methods
		#region NextProgressId
		public unsafe int NextProgressId()
		{
			return m_pProgress->NextProgressId();
		}
		#endregion
		#endregion
		#region Properties
		#region Percentage
		public unsafe double Percentage
		{
			get
			{
				return m_pProgress->get_Percentage();
			}
		}
		#endregion
		#region ProgressId
		public unsafe int ProgressId
		{
			get
			{
				return m_pProgress->get_ProgressId();
			}
			set
			{
				m_pProgress->set_ProgressId(value);
			}
		}			
		#endregion
		#region Total
		public unsafe int TotalBytes
		{
			get
			{
				return m_pProgress->get_TotalBytes();
			}
		}
		#endregion
		#region Transferred
		public unsafe int TransferredBytes
		{
			get
			{
				return m_pProgress->get_TransferredBytes();
			}
		}
		#endregion
		#region TransferCompleted
		public unsafe bool TransferCompleted
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_pProgress->get_TransferCompleted();
			}
		}
		#endregion
		#endregion
	}
}
