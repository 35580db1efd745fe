using System.Web;

namespace RalraRa.Net
{
	public partial class FileUp
	{
		// Nothing is read here: the body is read when a member first needs the upload.
		public unsafe FileUp(HttpContext Context)
		{
			m_pHttpCtxt = Context;
			m_pUplDictionary = Module.NewFileUp(Context);
		}
	}
}
