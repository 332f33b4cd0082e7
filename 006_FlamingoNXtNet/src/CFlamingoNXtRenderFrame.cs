/*
 * Declares an empty rendering frame class that has no fields.
 */
using System.Windows.Forms;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
	/////////////////////////////////////////////////////////////////////////////
	//
	// Rendering Frame - Describes rendering frame
	//
	public class CFlamingoNXtRenderFrame
	{
		/// <summary>
		/// The constructor sets nothing.
		/// </summary>
		public CFlamingoNXtRenderFrame()
		{
		}
	}
}
