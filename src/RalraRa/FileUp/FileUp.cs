/*
 * Turns off missing-XML-comment warnings and declares two enums whose explicit values run from
 * highest down to zero.
 */
#pragma warning disable 1591

namespace RalraRa.FileUp
{

	/// <ETAG>0209</ETAG>
	public enum saIsAObjectType
	{
		SAMultiSelectTX = 0x1,
		SAFileTX = 0x0
	}

	/// <ETAG>0808</ETAG>
	public enum saUploadContentsType
	{
		BYTEContents = 0x2,
		VARContents = 0x1,
		BSTRContents = 0x0
	}
}
