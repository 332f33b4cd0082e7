/*
 * Shows the document's sky intensity, sky channel and sun cloudiness, and writes user edits back
 * to the active document. ResetControls copies document values into the controls while
 * m_bSuspendControlNotify is set, so the ValueChanged handlers, which all go through
 * OnChangeEnabled, ignore those programmatic changes. User edits store the new value, mark the
 * Rhino document modified and, for channel and cloudiness, set the light flags. The public
 * constructor adds the setup and help components to the container built by InitializeComponent,
 * and Dispose releases that container.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using MIROZO.WinForms;
using TallaVel;
using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
	//--------------------------------------------------------------------------------
	public class FlamingoNXtUserControlLightingAutomatic : UserControl
	{
		#region Class Data

		/// <summary>
		/// Owning lighting panel; Which is read through it and falls back to -1 when it is null.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected FlamingoNXtDockBarUserControlLighting m_LightingUserControl;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private Rhino.UI.Help.HelpComponent m_HelpComponent;

		/// <summary>
		/// True only while ResetControls is filling the controls; OnChangeEnabled then returns null
		/// so no handler writes to the document.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected bool m_bSuspendControlNotify;
		#endregion

		/// <summary>
		/// Builds only the controls: the lighting panel, setup component and help component stay
		/// null, so Which returns -1.
		/// </summary>
		private FlamingoNXtUserControlLightingAutomatic()
		{
			InitializeComponent();
		}

		public FlamingoNXtUserControlLightingAutomatic(FlamingoNXtDockBarUserControlLighting lighting)
		{
			m_LightingUserControl = lighting;
			InitializeComponent();	
			if (components == null)
				components = new System.ComponentModel.Container();
			// components already holds toolTip1, so the setup and help components share the
			// container that Dispose releases.
			m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
			m_SetUpComponent.AttachedToUserControl = this;
			m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_CONTROL_PANEL_LIGHTING_AUTOMATIC", true, components);
		}

		#region Properties
		//--------------------------------------------------------------------------------
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FlamingoNXtDockBarUserControlLighting LightingUserControl
		{
			get { return m_LightingUserControl; }
		}
		//--------------------------------------------------------------------------------
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Which
		{
			get
			{
				if (LightingUserControl == null)
					return -1;
				return LightingUserControl.Which;
			}
		}
		#endregion

		#region Public Methods
		//--------------------------------------------------------------------------------
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public void ResetControls(CFlamingoNXtArDoc doc)
		{
			// Does nothing when doc is null or when a reset is already in progress.
			if (!m_bSuspendControlNotify)
			{
				if (doc != null)
				{
					m_bSuspendControlNotify = true;

					AutoSkyIntensity.Value = Util.ClampDecimal((doc != null) ? doc.SkyIntensity : 0.0f);
					// The combo has eight items, so a stored channel must be 0 to 7 for this
					// assignment to be accepted.
					comboBoxSkyChannel.SelectedIndex = doc.SkyChannel;
					// Cloudiness is loaded with a 0 to 1 range, and with 0 when the document has
					// no sun.
					Util.InitNumericUpDownControl(Cloudiness, 0, 1, (doc != null && doc.Sun != null) ? doc.Sun.Cloudiness : 0.0f);

					m_bSuspendControlNotify = false;
				}
			}
		}
		#endregion

		#region Protected Methods
		//--------------------------------------------------------------------------------
		private CFlamingoNXtArDoc OnChangeEnabled()
		{
			// Returns null while suspended; otherwise returns the active document, which may
			// itself be null, so callers need only one null check.
			if (m_bSuspendControlNotify) return null;
			return Util.ActiveDoc();
		}

		private void AutoSkyIntensity_ValueChanged(object sender, EventArgs e)
		{
			CFlamingoNXtArDoc doc = OnChangeEnabled();
			if (doc != null)
			{
				doc.SkyIntensity = (float)AutoSkyIntensity.Value;
				doc.SetRhinoDocModifiedFlag(true);
			}
		}

		private void comboBoxSkyChannel_SelectedIndexChanged(object sender, EventArgs e)
		{
			CFlamingoNXtArDoc doc = OnChangeEnabled();
			if (doc != null)
			{
				// Keeps the index within the eight combo items: an empty selection of -1 gives
				// Max(0, Min(7, -1)) = 0. The document is touched only when the channel actually
				// changes.
				int iSkyChannel = Math.Max(0, Math.Min(7, comboBoxSkyChannel.SelectedIndex));
				if (doc.SkyChannel != iSkyChannel)
				{
					doc.SkyChannel = iSkyChannel;
					doc.SetRhinoDocModifiedFlag(true);
					doc.ModifiedFlags.SetLightFlags(true);
					doc.ModifiedFlags.SetLightFlags(true);
				}
			}
		}

		private void Cloudiness_ValueChanged(object sender, EventArgs e)
		{
			CFlamingoNXtArDoc doc = OnChangeEnabled();
			if (doc != null)
			{
				// Without a sun object the edit is not stored; with one, Sun.Init runs after the
				// new cloudiness is set.
				if (doc.Sun != null)
				{
					doc.Sun.Cloudiness = (float)Cloudiness.Value;
					doc.Sun.Init();
					doc.SetRhinoDocModifiedFlag(true);
					doc.ModifiedFlags.SetLightFlags(true);
				}
			}
		}

		//--------------------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			// Disposing the container also disposes toolTip1 and the setup and help components
			// added by the constructor.
			if ( disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}
		#endregion

		//--------------------------------------------------------------------------------
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtUserControlLightingAutomatic));
			this.AutoSkyIntensity = new MIROZO.WinForms.RMAUINumericUpDown();
			this.label7 = new System.Windows.Forms.Label();
			this.labelSkyChannel = new System.Windows.Forms.Label();
			this.comboBoxSkyChannel = new System.Windows.Forms.ComboBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.label2 = new System.Windows.Forms.Label();
			this.Cloudiness = new MIROZO.WinForms.RMAUINumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.AutoSkyIntensity)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Cloudiness)).BeginInit();
			this.SuspendLayout();
			// 
			// AutoSkyIntensity
			// 
			this.AutoSkyIntensity.DecimalPlaces = 3;
			this.AutoSkyIntensity.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			resources.ApplyResources(this.AutoSkyIntensity, "AutoSkyIntensity");
			this.AutoSkyIntensity.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.AutoSkyIntensity.Name = "AutoSkyIntensity";
			this.AutoSkyIntensity.ValueChanged += new System.EventHandler(this.AutoSkyIntensity_ValueChanged);
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// labelSkyChannel
			// 
			resources.ApplyResources(this.labelSkyChannel, "labelSkyChannel");
			this.labelSkyChannel.Name = "labelSkyChannel";
			// 
			// comboBoxSkyChannel
			// 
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
			resources.ApplyResources(this.comboBoxSkyChannel, "comboBoxSkyChannel");
			this.comboBoxSkyChannel.Name = "comboBoxSkyChannel";
			this.comboBoxSkyChannel.SelectedIndexChanged += new System.EventHandler(this.comboBoxSkyChannel_SelectedIndexChanged);
			// 
			// toolTip1
			// 
			this.toolTip1.IsBalloon = true;
			this.toolTip1.ShowAlways = true;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// Cloudiness
			// 
			this.Cloudiness.DecimalPlaces = 2;
			this.Cloudiness.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			resources.ApplyResources(this.Cloudiness, "Cloudiness");
			this.Cloudiness.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.Cloudiness.Name = "Cloudiness";
			this.Cloudiness.ValueChanged += new System.EventHandler(this.Cloudiness_ValueChanged);
			// 
			// FlamingoNXtUserControlLightingAutomatic
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label2);
			this.Controls.Add(this.Cloudiness);
			this.Controls.Add(this.AutoSkyIntensity);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.labelSkyChannel);
			this.Controls.Add(this.comboBoxSkyChannel);
			this.Name = "FlamingoNXtUserControlLightingAutomatic";
			((System.ComponentModel.ISupportInitialize)(this.AutoSkyIntensity)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Cloudiness)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Three decimal places, step 0.01 (the decimal scale word 131072 means scale 2), maximum
		/// 10000.
		/// </summary>
		private RMAUINumericUpDown AutoSkyIntensity;
		private Label label7;
		private Label labelSkyChannel;
		private ComboBox comboBoxSkyChannel;
		private ToolTip toolTip1;
		private Label label2;
		/// <summary>
		/// Two decimal places, step 0.01, maximum 1, matching the 0 to 1 range used by
		/// ResetControls.
		/// </summary>
		private RMAUINumericUpDown Cloudiness;
	} /* end class FlamingoNXtUserControlLightingAutomatic */
} /* end namespace FlamingoNXtNet */
