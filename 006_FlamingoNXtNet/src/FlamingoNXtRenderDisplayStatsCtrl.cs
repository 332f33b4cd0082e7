using System;
using System.Windows.Forms;
using System.ComponentModel;
using MIROZO.OpenNURBS;
using FlamingoNXtSDK;
using TallaVel;

namespace FlamingoNXtNet
{
	/// <summary>
	/// Panel showing live render progress. Updates arrive through RaytraceNotify, which may be
	/// called from a thread other than the UI thread.
	/// </summary>
	public class FlamingoNXtRenderDisplayStatsCtrl: UserControl
	{
	#region user defined member variables

		/// <summary>
		/// Render window status user control component class
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		protected FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;

		/// <summary>
		/// Component class for managing context help
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		private Rhino.UI.Help.HelpComponent m_HelpComponent;

		/// <summary>
		/// Render parameters
		/// </summary>
		private CFlamingoNXtRhinoSdkRenderParams m_RenderParams;

		/// <summary>
		/// Arnold raytrace notify event call back member variable
		/// </summary>
		protected CFlamingoNXtArView.RatraceNotifyEvent m_NotifyEvent;   
  #endregion

		/// <summary>
		/// Constructor, not to be used
		/// </summary>
		private FlamingoNXtRenderDisplayStatsCtrl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="render_params">render parameters</param>
		public FlamingoNXtRenderDisplayStatsCtrl(ref CFlamingoNXtRhinoSdkRenderParams render_params)
		{
			// Repaints the whole control on resize, so the table layout is redrawn rather than
			// only the newly exposed strip.
			SetStyle(ControlStyles.ResizeRedraw, true);

			// Save settings
			m_RenderParams = render_params;

			// Create raytrace notify call back
			m_NotifyEvent = new CFlamingoNXtArView.RatraceNotifyEvent(InternalRaytraceNotify);

			// Set Windows Form Designer generated code.
			InitializeComponent();

			// Initialize components.
			if(this.components == null)
				this.components = new System.ComponentModel.Container();

			// Initialize user defined components after designer generated components.
			m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(this.components);
			// Attached after the container null check above, so the setup component always
			// receives a live container.
			m_SetUpComponent.AttachedToUserControl = this;
		
			// Initialize the help component
			m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_RENDER_WINDOW_STATUS", true, this.components);
		}

		/// <summary>
		/// dispose the window
		/// </summary>
		/// <param name="disposing">dispose managed resources</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			// After disposal RenderParams returns null. InternalRaytraceNotify checks for that
			// before computing rates.
			if(disposing)
			{
				// Clean up
				m_RenderParams = null;
				m_NotifyEvent = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Gets render parameters
		/// </summary>
		public CFlamingoNXtRhinoSdkRenderParams RenderParams { get{ return m_RenderParams; }}

		/// <summary>
		/// Dialog init
		/// </summary>
		/// <param name="sender">object sender</param>
		/// <param name="e">system argument</param>
		private void FlamingoNXtRenderDisplayStatsCtrl_Load(object sender, System.EventArgs e)
		{
			// localize the user control
			UI.Localization.LocalizeForm(this);
			// Clean
			RaytraceNotify(null);
		}

		/// <summary>
		/// Arnold call back override
		/// </summary>
		/// <param name="pNotify">raytrace notify data</param>
		public void RaytraceNotify(MArRaytraceNotify pNotify) 
		{
            // This is necessary since we are called from arnold from a non-ui thread and message boxes must be called
            // from the right UI thread.  Thus, we need to use the underlying form's synchronization context.   
			if(InvokeRequired == true)
                Invoke(m_NotifyEvent, new object[] {pNotify});
			else
				InternalRaytraceNotify(pNotify);
		}

		/// <summary>
		/// Internal arnold call back handler
		/// </summary>
		/// <param name="pNotify">raytrace notify data</param>
		/// <returns>non zero for success</returns>
		protected int InternalRaytraceNotify(MArRaytraceNotify pNotify) 
		{
			// A null notify blanks every field. The Load handler uses this to start with an empty
			// panel. The return value is 1 on every path.
			if(null == pNotify)
			{
				display_pass.Text = "";
				display_scan_line.Text = "";
				display_elapsed.Text = "";
				display_action.Text = "";
				display_rays.Text = "";
				display_pixels.Text = "";
				return(1);
			}
			// Negative pass or scanline values are shown as 0.
			display_pass.Text = Math.Max(0, pNotify.Pass).ToString();
			display_scan_line.Text = Math.Max(0, pNotify.Scanline).ToString();
			display_elapsed.Text = CFlamingoNXtStringUtils.FomatElapsedTime(pNotify.Elapsed);
			// Any action not listed leaves the previous action text in place.
			switch(pNotify.Action)
			{
				case (int)MArRaytraceNotify.NotificationCode.kStart:
					display_action.Text = UI.Localization.LocalizeString("Start rendering", 732);
					break;
				case (int)MArRaytraceNotify.NotificationCode.kPassComplete:
					display_action.Text = UI.Localization.LocalizeString("Pass complete", 932); // Pass complete
					break;
				case (int)MArRaytraceNotify.NotificationCode.kDone:
					display_action.Text = UI.Localization.LocalizeString("Done", 933); // Done
					break;
				case (int)MArRaytraceNotify.NotificationCode.kUpdate:
					display_action.Text = UI.Localization.LocalizeString("Update display", 934); // Update display
					break;
				case (int)MArRaytraceNotify.NotificationCode.kAbnormalTerm:
					display_action.Text = UI.Localization.LocalizeString("Abnormal termination", 935); // Abnormally terminated
					break;
			}
			// Elapsed is in milliseconds. Integer division drops partial seconds, so both rates
			// stay blank for the first second and the divisions below never see zero.
			uint elapsed_secs = pNotify.Elapsed / 1000;
			if(elapsed_secs > 0 && RenderParams != null)
			{
				// Total rays cast divided by whole seconds. For example, 5,000,000 rays over 4 s
				// gives 1,250,000.
				int rays_per_second = (int)(RenderParams.FlamingoNXtArDoc.RaysCast / elapsed_secs);
				// A zero or negative rate is shown as blank rather than 0.
				if(rays_per_second > 0)
					display_rays.Text = rays_per_second.ToString();
				else
					display_rays.Text = "";
				System.Drawing.Size render_image_size = RenderParams.RenderImageSize;
				long image_pixel_count = (long)render_image_size.Width * render_image_size.Height;
				// Pass - 1 counts finished passes, and the scanline term adds progress in the
				// current pass. For example, 640x480 at Pass 2, Scanline 240 gives 307200 +
				// 640*240 = 460800. The sum is computed as long.
				long pixels_completed = image_pixel_count * Math.Max(0, pNotify.Pass - 1) + (long)render_image_size.Width * Math.Max(0, pNotify.Scanline);
				// Whole seconds again. For example, 460800 over 4 s gives 115200.
				long pixels_per_second = pixels_completed / elapsed_secs;
				display_pixels.Text = pixels_per_second.ToString();
			}
			else
			{
				// Blank until a full second has passed, or when there are no render params.
				display_rays.Text = "";
				display_pixels.Text = "";
			}
			return(1);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtRenderDisplayStatsCtrl));
			this.label_pass = new System.Windows.Forms.Label();
			this.display_pass = new System.Windows.Forms.Label();
			this.label_elapsed = new System.Windows.Forms.Label();
			this.display_elapsed = new System.Windows.Forms.Label();
			this.label_scan_line = new System.Windows.Forms.Label();
			this.display_scan_line = new System.Windows.Forms.Label();
			this.label_rays = new System.Windows.Forms.Label();
			this.label_pixels = new System.Windows.Forms.Label();
			this.display_rays = new System.Windows.Forms.Label();
			this.display_pixels = new System.Windows.Forms.Label();
			this.display_action = new System.Windows.Forms.Label();
			this.label_action = new System.Windows.Forms.Label();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label_pass
			// 
			resources.ApplyResources(this.label_pass, "label_pass");
			this.tableLayoutPanel1.SetColumnSpan(this.label_pass, 2);
			this.label_pass.Name = "label_pass";
			// 
			// display_pass
			// 
			resources.ApplyResources(this.display_pass, "display_pass");
			this.display_pass.Name = "display_pass";
			// 
			// label_elapsed
			// 
			resources.ApplyResources(this.label_elapsed, "label_elapsed");
			this.tableLayoutPanel1.SetColumnSpan(this.label_elapsed, 2);
			this.label_elapsed.Name = "label_elapsed";
			// 
			// display_elapsed
			// 
			resources.ApplyResources(this.display_elapsed, "display_elapsed");
			this.display_elapsed.Name = "display_elapsed";
			// 
			// label_scan_line
			// 
			resources.ApplyResources(this.label_scan_line, "label_scan_line");
			this.tableLayoutPanel1.SetColumnSpan(this.label_scan_line, 2);
			this.label_scan_line.Name = "label_scan_line";
			// 
			// display_scan_line
			// 
			resources.ApplyResources(this.display_scan_line, "display_scan_line");
			this.display_scan_line.Name = "display_scan_line";
			// 
			// label_rays
			// 
			resources.ApplyResources(this.label_rays, "label_rays");
			this.tableLayoutPanel1.SetColumnSpan(this.label_rays, 2);
			this.label_rays.Name = "label_rays";
			// 
			// label_pixels
			// 
			resources.ApplyResources(this.label_pixels, "label_pixels");
			this.tableLayoutPanel1.SetColumnSpan(this.label_pixels, 2);
			this.label_pixels.Name = "label_pixels";
			// 
			// display_rays
			// 
			resources.ApplyResources(this.display_rays, "display_rays");
			this.display_rays.Name = "display_rays";
			// 
			// display_pixels
			// 
			resources.ApplyResources(this.display_pixels, "display_pixels");
			this.display_pixels.Name = "display_pixels";
			// 
			// display_action
			// 
			resources.ApplyResources(this.display_action, "display_action");
			this.tableLayoutPanel1.SetColumnSpan(this.display_action, 2);
			this.display_action.Name = "display_action";
			// 
			// label_action
			// 
			resources.ApplyResources(this.label_action, "label_action");
			this.label_action.Name = "label_action";
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.label_action, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.display_rays, 2, 4);
			this.tableLayoutPanel1.Controls.Add(this.display_pixels, 2, 5);
			this.tableLayoutPanel1.Controls.Add(this.display_action, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.label_pass, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.display_elapsed, 2, 3);
			this.tableLayoutPanel1.Controls.Add(this.display_scan_line, 2, 2);
			this.tableLayoutPanel1.Controls.Add(this.label_pixels, 0, 5);
			this.tableLayoutPanel1.Controls.Add(this.display_pass, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.label_rays, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.label_scan_line, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.label_elapsed, 0, 3);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// FlamingoNXtRenderDisplayStatsCtrl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "FlamingoNXtRenderDisplayStatsCtrl";
			this.Load += new System.EventHandler(this.FlamingoNXtRenderDisplayStatsCtrl_Load);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// The label_* fields are fixed captions. The display_* fields hold the values written by
		/// InternalRaytraceNotify.
		/// </summary>
		private System.Windows.Forms.Label label_pass;
		private System.Windows.Forms.Label display_pass;
		private System.Windows.Forms.Label label_elapsed;
		private System.Windows.Forms.Label display_elapsed;
		private System.Windows.Forms.Label label_scan_line;
		private System.Windows.Forms.Label display_scan_line;
		private System.Windows.Forms.Label label_rays;
		private System.Windows.Forms.Label label_pixels;
		private System.Windows.Forms.Label display_rays;
		private System.Windows.Forms.Label display_pixels;
		private System.Windows.Forms.Label display_action;
		private System.Windows.Forms.Label label_action;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
	}
}
