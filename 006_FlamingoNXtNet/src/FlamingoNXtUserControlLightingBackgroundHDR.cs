/*
 * Edits one slot's HDR background settings: the image file, rotation, mirroring, sun channel and
 * sky channel. The slot is chosen by Which and lives on a CFlamingoNXtArDoc.
 * InitializeLightingBackground copies the document's values into the controls while change
 * handling is switched off. After that, each event handler gets the active document through
 * OnChangeEnabled and writes back only the value that changed. Until InitializeLightingBackground
 * has run, m_bEnableOnChange is false, so user edits are ignored.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using System.Drawing;
using Rhino.UI;
using System.Collections.Generic;
using MIROZO.WinForms;

namespace FlamingoNXtNet
{
	/// <summary>
	/// Summary description for FlamingoNXtUserControlLightingBackgroundHDR.
	/// </summary>
	public class FlamingoNXtUserControlLightingBackgroundHDR : UserControl
	{		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		private Rhino.UI.Help.HelpComponent m_HelpComponent;
		protected FlamingoNXtUserControlLightingBackground m_LightingBackground;
		/// <summary>
		/// Gate checked by OnChangeEnabled; while false, every handler returns without touching the
		/// document.
		/// </summary>
		protected bool m_bEnableOnChange;
		/// <summary>
		/// Slot index passed to every GetBgHdr/SetBgHdr call; stays -1 until
		/// InitializeLightingBackground sets it.
		/// </summary>
		protected int m_iWhich = -1;
		/// <summary>
		/// Filename as stored in the document; m_sFindFileName holds what Util.FindFile returned
		/// for it and is preferred as the browse dialog's starting name.
		/// </summary>
		protected string m_sFileName;
		protected string m_sFindFileName;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelRotation;
		private System.Windows.Forms.CheckBox Mirror;
		private MIROZO.WinForms.AzDisplayButton AzimuthControl;
		private MIROZO.WinForms.RMAUINumericUpDown HdrAz;
		private System.Windows.Forms.ComboBox comboBoxSkyChannel;
		private System.Windows.Forms.Label labelSkyChannel;
		private System.Windows.Forms.ComboBox comboBoxChannel;
		private System.Windows.Forms.Label labelChannel;
		private System.Windows.Forms.Button BrowseHdr;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

		/// <summary>
		/// Parameterless constructor used only for designer support; it leaves m_LightingBackground
		/// null.
		/// </summary>
		private FlamingoNXtUserControlLightingBackgroundHDR()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		public FlamingoNXtUserControlLightingBackgroundHDR(FlamingoNXtUserControlLightingBackground main_page)
		{
			m_LightingBackground = main_page;

			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// Create and attach our setup component
			this.AzimuthControl.AzimuthChanged += new MIROZO.WinForms.AzDisplayButton.AzimuthChangedEventHandler(HdrAzHolder_AzmuthChanged);			
			// InitializeComponent creates no container here, so one is made so that the setup and
			// help components are disposed along with this control.
			if (this.components == null) {this.components = new System.ComponentModel.Container();}
			this.m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(this.components);
			this.m_SetUpComponent.AttachedToUserControl = this;
			this.m_HelpComponent = Rhino.UI.Help.HelpComponent.New( this, "IDH_LIGHTING_BACKGROUND_HDRI", true, this.components);
		}
		public FlamingoNXtUserControlLightingBackground LightingBackground
		{
			get
			{
				return (m_LightingBackground);
			}
		}

		public int Which
		{
			get
			{
				return (m_iWhich);
			}
		}

		#region Methods

		public void InitializeLightingBackground(CFlamingoNXtArDoc doc, int iWhich)
		{
			m_iWhich = iWhich;
			// Setting Azimuth, Checked and SelectedIndex below raises the change events; clearing
			// the gate stops them from writing the same values back.
			m_bEnableOnChange = false;
			if (doc != null)
			{
				m_sFileName = doc.GetBgHdrFilename(Which);
				m_sFindFileName = Util.FindFile(m_sFileName);
				UpdateHdrImageButton(m_sFindFileName);

				this.AzimuthControl.SetBuddy(this.HdrAz);
				this.AzimuthControl.Azimuth = doc.GetBgHdrRotation(Which);

				Mirror.Checked = doc.GetBgHdrMirrored(Which);
				// With no sun, -1 leaves the channel list unselected.
				this.comboBoxChannel.SelectedIndex = (doc.Sun == null) ? -1 : doc.Sun.Channel;
				this.comboBoxSkyChannel.SelectedIndex = doc.SkyChannel;
			}
			m_bEnableOnChange = true;
		}

		private void UpdateHdrImageButton(string sFileName)
		{
			Util.UpdateHdrImageButton(sFileName, this.BrowseHdr, this.AzimuthControl);
		}

		private void HdrAzHolder_AzmuthChanged(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A null result means either loading is in progress or there is no active document.
			CFlamingoNXtArDoc doc = OnChangeEnabled();
			if (doc != null)
			{
				doc.SetBgHdrRotation(AzimuthControl.Azimuth, Which);				
				DoPostChange(doc);
			}
		}

		private CFlamingoNXtArDoc OnChangeEnabled()
		{
			if (m_bEnableOnChange)
			{
				return (Util.ActiveDoc());
			}
			return (null);
		}

		private void DoPostChange(CFlamingoNXtArDoc doc)
		{
			// Marks the active Rhino document modified; the doc argument is not used here.
			MRhinoDoc RhinoDoc = RhUtil.RhinoApp().ActiveDoc();
			if (RhinoDoc != null)
			{
				RhinoDoc.SetModifiedFlag(true);
			}
		}

		private void BrowseHdr_Click(object sender, System.EventArgs e)
		{
			CFlamingoNXtArDoc doc = OnChangeEnabled();
			if (doc != null)
			{
				string sInitFileName = m_sFindFileName;
				// If FindFile gave nothing usable, the dialog starts from the stored name instead.
				if ((sInitFileName == null) || (sInitFileName.Length < 1))
				{
					sInitFileName = m_sFileName;
				}
				string sFileName = null;
				Util.GetHdrFileNameDialog(this, true, true, sInitFileName, out sFileName);
				if (sFileName != null)
				{
					// Case-insensitive compare, so picking the same file again, even in different
					// case, changes nothing.
					if (String.Compare(sFileName, sInitFileName, true) != 0)
					{
						m_sFileName = sFileName;
						m_sFindFileName = sFileName;
						UpdateHdrImageButton(sFileName);
						// Both fields now hold the dialog's path, so the next browse starts from
						// it.
						doc.SetBgHdrFilename(m_sFindFileName, Which);						
						DoPostChange(doc);
					}
				}
			}
		}

		private void Mirror_CheckedChanged(object sender, System.EventArgs e)
		{
			CFlamingoNXtArDoc doc = OnChangeEnabled();
			if (doc != null)
			{
				doc.SetBgHdrMirrored(Mirror.Checked, Which);				
				DoPostChange(doc);
			}
		}

		#endregion

		private void comboBoxChannel_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CFlamingoNXtArDoc doc = OnChangeEnabled();
			if ((doc != null) && (doc.Sun != null))
			{
				// Clamps to 0..7, matching the eight items; an empty selection of -1 becomes 0.
				int iSelectedIndex = Math.Max(0, Math.Min(7, this.comboBoxChannel.SelectedIndex));
				// Skipping an unchanged channel avoids re-running Sun.Init and flagging the
				// document for nothing.
				if (doc.Sun.Channel != iSelectedIndex)
				{
					doc.Sun.Channel = iSelectedIndex;
					doc.Sun.Init();
					doc.SetRhinoDocModifiedFlag(true);
					doc.ModifiedFlags.SetLightFlags(true);					
				}
			}
		}

		private void comboBoxSkyChannel_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CFlamingoNXtArDoc doc = OnChangeEnabled();
			if (doc != null)
			{
				// Same 0..7 clamp as the sun channel; the sky channel is written even when the
				// document has no sun.
				int iSelectedIndex = Math.Max(0, Math.Min(7, this.comboBoxSkyChannel.SelectedIndex));
				if (doc.SkyChannel != iSelectedIndex)
				{
					doc.SkyChannel = iSelectedIndex;
					doc.SetRhinoDocModifiedFlag(true);
					doc.ModifiedFlags.SetLightFlags(true);					
				}
			}
		}

		#region IDisposable
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// Runs whether or not disposing, so the base control always releases its own
			// resources.
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtUserControlLightingBackgroundHDR));
			this.labelRotation = new System.Windows.Forms.Label();
			this.Mirror = new System.Windows.Forms.CheckBox();
			this.HdrAz = new MIROZO.WinForms.RMAUINumericUpDown();
			this.AzimuthControl = new MIROZO.WinForms.AzDisplayButton();
			this.comboBoxSkyChannel = new System.Windows.Forms.ComboBox();
			this.labelSkyChannel = new System.Windows.Forms.Label();
			this.comboBoxChannel = new System.Windows.Forms.ComboBox();
			this.labelChannel = new System.Windows.Forms.Label();
			this.BrowseHdr = new System.Windows.Forms.Button();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.HdrAz)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelRotation
			// 
			resources.ApplyResources(this.labelRotation, "labelRotation");
			this.labelRotation.Name = "labelRotation";
			// 
			// Mirror
			// 
			resources.ApplyResources(this.Mirror, "Mirror");
			this.tableLayoutPanel1.SetColumnSpan(this.Mirror, 2);
			this.Mirror.Name = "Mirror";
			this.Mirror.UseVisualStyleBackColor = true;
			this.Mirror.CheckedChanged += new System.EventHandler(this.Mirror_CheckedChanged);
			// 
			// HdrAz
			// 
			resources.ApplyResources(this.HdrAz, "HdrAz");
			this.HdrAz.DecimalPlaces = 2;
			this.HdrAz.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
			this.HdrAz.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
			this.HdrAz.Name = "HdrAz";
			// 
			// AzimuthControl
			// 
			resources.ApplyResources(this.AzimuthControl, "AzimuthControl");
			this.AzimuthControl.AzBorder = 6;
			this.AzimuthControl.Azimuth = 0F;
			this.tableLayoutPanel1.SetColumnSpan(this.AzimuthControl, 2);
			this.AzimuthControl.DrawArrow = false;
			this.AzimuthControl.DrawGrid = true;
			this.AzimuthControl.DrawWhiteHotSpot = false;
			this.AzimuthControl.Name = "AzimuthControl";
			this.AzimuthControl.UseVisualStyleBackColor = true;
			this.AzimuthControl.UseYAxisAsBase = false;
			this.AzimuthControl.ViewEnd = -3.402823E+38F;
			this.AzimuthControl.ViewStart = -3.402823E+38F;
			// 
			// comboBoxSkyChannel
			// 
			resources.ApplyResources(this.comboBoxSkyChannel, "comboBoxSkyChannel");
			this.comboBoxSkyChannel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSkyChannel.FormattingEnabled = true;
			this.comboBoxSkyChannel.Items.AddRange(new object[] {
            resources.GetString("comboBoxSkyChannel.Items"),
            resources.GetString("comboBoxSkyChannel.Items1"),
            resources.GetString("comboBoxSkyChannel.Items2"),
            resources.GetString("comboBoxSkyChannel.Items3"),
            resources.GetString("comboBoxSkyChannel.Items4"),
            resources.GetString("comboBoxSkyChannel.Items5"),
            resources.GetString("comboBoxSkyChannel.Items6"),
            resources.GetString("comboBoxSkyChannel.Items7")});
			this.comboBoxSkyChannel.Name = "comboBoxSkyChannel";
			this.comboBoxSkyChannel.SelectedIndexChanged += new System.EventHandler(this.comboBoxSkyChannel_SelectedIndexChanged);
			// 
			// labelSkyChannel
			// 
			resources.ApplyResources(this.labelSkyChannel, "labelSkyChannel");
			this.labelSkyChannel.Name = "labelSkyChannel";
			// 
			// comboBoxChannel
			// 
			resources.ApplyResources(this.comboBoxChannel, "comboBoxChannel");
			this.comboBoxChannel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxChannel.FormattingEnabled = true;
			this.comboBoxChannel.Items.AddRange(new object[] {
            resources.GetString("comboBoxChannel.Items"),
            resources.GetString("comboBoxChannel.Items1"),
            resources.GetString("comboBoxChannel.Items2"),
            resources.GetString("comboBoxChannel.Items3"),
            resources.GetString("comboBoxChannel.Items4"),
            resources.GetString("comboBoxChannel.Items5"),
            resources.GetString("comboBoxChannel.Items6"),
            resources.GetString("comboBoxChannel.Items7")});
			this.comboBoxChannel.Name = "comboBoxChannel";
			this.comboBoxChannel.SelectedIndexChanged += new System.EventHandler(this.comboBoxChannel_SelectedIndexChanged);
			// 
			// labelChannel
			// 
			resources.ApplyResources(this.labelChannel, "labelChannel");
			this.labelChannel.Name = "labelChannel";
			// 
			// BrowseHdr
			// 
			resources.ApplyResources(this.BrowseHdr, "BrowseHdr");
			this.tableLayoutPanel1.SetColumnSpan(this.BrowseHdr, 2);
			this.BrowseHdr.MinimumSize = new System.Drawing.Size(14, 140);
			this.BrowseHdr.Name = "BrowseHdr";
			this.BrowseHdr.UseVisualStyleBackColor = true;
			this.BrowseHdr.Click += new System.EventHandler(this.BrowseHdr_Click);
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.BrowseHdr, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.comboBoxSkyChannel, 1, 5);
			this.tableLayoutPanel1.Controls.Add(this.AzimuthControl, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.comboBoxChannel, 1, 4);
			this.tableLayoutPanel1.Controls.Add(this.labelSkyChannel, 0, 5);
			this.tableLayoutPanel1.Controls.Add(this.labelRotation, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.HdrAz, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.labelChannel, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.Mirror, 0, 3);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// FlamingoNXtUserControlLightingBackgroundHDR
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.MinimumSize = new System.Drawing.Size(133, 372);
			this.Name = "FlamingoNXtUserControlLightingBackgroundHDR";
			((System.ComponentModel.ISupportInitialize)(this.HdrAz)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
