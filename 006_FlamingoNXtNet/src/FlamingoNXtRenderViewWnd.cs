/*
 * Declares three empty types for the render view window: a plain class, a UserControl and a Form,
 * each holding only a constructor with no body.
 */
using System.Windows.Forms;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using TallaVel;
using FlamingoNXtSDK;

namespace FlamingoNXtNet
{
	/////////////////////////////////////////////////////////////////////////////
	//
	// Render view window
	//
	public class CFlamingoNXtRenderViewWnd
    {
		public CFlamingoNXtRenderViewWnd()
		{
		}
	}

    /// <summary>
	/// Summary description for FlamingoNXtRenderViewWndUserControl.
	/// </summary>
	public class FlamingoNXtRenderViewWndUserControl : UserControl
	{
		/// <summary>
		/// Adds no child controls, so the control starts empty.
		/// </summary>
		public FlamingoNXtRenderViewWndUserControl()
		{
		}
	}

	///////////////////////////////////////////////////////////////////////////////
	// FlamingoNXtRenderWindowStatusForm dialog used for CFlamingoNXtRenderViewWnd
	//
	public class FlamingoNXtRenderWindowStatusForm : Form
	{
		/// <summary>
		/// The form likewise starts with no controls and default settings.
		/// </summary>
		public FlamingoNXtRenderWindowStatusForm()
		{
		}
	}
}
