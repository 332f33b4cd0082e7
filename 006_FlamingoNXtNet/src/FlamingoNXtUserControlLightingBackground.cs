/*
 * Edits the visible background of the environment: a combo chooses sky, one of three color
 * gradients, image, HDR or planar HDR, and each non-sky choice shows one of four child panels
 * below the combo. The panels are created once, on load or on the first
 * InitializeLightingBackground call. InitializeLightingBackground maps document state to a combo
 * entry with m_bEnableOnChange cleared, so the handlers do not write back. A user choice writes
 * CustomVisibleSkyOn, the background type and the color type to the document, raises an event
 * through PostValueChanged, then InitializeCurrentUserControl swaps the visible panel and refits
 * this control's height and the enclosing dock bar's scrolling.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using MIROZO.WinForms;
using FlamingoNXtNet.UI;


namespace FlamingoNXtNet
{
	//--------------------------------------------------------------------------------
	public class FlamingoNXtUserControlLightingBackground : UserControl
	{
		#region Constants

		private Label labelBackgroundType;
		private ComboBox comboBoxType;
		/// <summary>
		/// Three decimal places, step 0.01, maximum 100000.
		/// </summary>
		private RMAUINumericUpDown VisibleMultiplier;
		private Label labelIntensity;
		/// <summary>
		/// Combo codes. Sky means CustomVisibleSkyOn is off; the three gradients all store document
		/// background type 0, with color type 0, 1 or 2; codes 1, 2 and 3 (image, HDR, planar HDR)
		/// are stored as the document type directly. ThreeColor equals 0, the document's own color
		/// type.
		/// </summary>
		public const int CustomBkgrndSky = -1;
		public const int CustomBkgrndSolidColor = -100;
		public const int CustomBkgrndTwoColor = -101;
		public const int CustomBkgrndThreeColor = 0;
		/// <summary>
		/// Size taken right after InitializeComponent, before any child panel is added or the
		/// height is recomputed.
		/// </summary>
		public readonly Size OriginalSize;
		#endregion

		#region Class Data
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private Rhino.UI.Help.HelpComponent m_HelpComponent;

		/// <summary>
		/// Raised by PostValueChanged when the tab control is to be notified, with
		/// m_bEnableOnChange cleared for the duration.
		/// </summary>
		public event EventHandler LightingBackgroundSettingsModified;

		/// <summary>
		/// Raised by PostValueChanged otherwise, for example after a multiplier change.
		/// </summary>
		public event EventHandler UpdateLightingBackgroundControls;

		/// <summary>
		/// Guards the one-time filling of the combo and creation of the child panels.
		/// </summary>
		private bool m_bInitializeOutsideDesigner = true;

		/// <summary>
		/// While false, the combo and multiplier handlers ignore changes; it starts false so
		/// designer and initial selections write nothing.
		/// </summary>
		protected bool m_bEnableOnChange = false;

		/// <summary>
		/// Background slot index passed to every document getter and setter and to each child
		/// panel.
		/// </summary>
		protected int m_iWhich = CustomBkgrndSky;
		protected FlamingoNXtUserControlLightingBackgroundColor m_UserControlColor;
		protected FlamingoNXtUserControlLightingBackgroundImage m_UserControlImage;
		protected FlamingoNXtUserControlLightingBackgroundHDR m_UserControlHDR;
		protected FlamingoNXtUserControlLightingBackgroundPlanarHDR m_UserControlPlanarHDR;
		/// <summary>
		/// Panel currently shown under the combo; null for Sky, for no selection and for unknown
		/// codes.
		/// </summary>
		protected UserControl m_CurrentUserControl;
		private System.ComponentModel.IContainer components;
		#endregion


		#region Constructors
		//--------------------------------------------------------------------------------
		public FlamingoNXtUserControlLightingBackground()
		{
			InitializeComponent();

			OriginalSize = this.Size;

			// This InitializeComponent never assigns components, so the container is always
			// created here.
			if (components == null)
				components = new System.ComponentModel.Container();
			m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
			m_SetUpComponent.AttachedToUserControl = this;
			m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_LIGHTING_BACKGROUND", true, components);
		}
		#endregion

		#region Event Handlers / Public Methods
		//--------------------------------------------------------------------------------
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// In design mode the combo stays empty and no child panels exist.
			if (!this.DesignMode)
				InitializeOutsideDesigner();
		}
		#endregion

		#region Protected Methods
		//--------------------------------------------------------------------------------
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		private void InitializeOutsideDesigner()
		{
			// Each call ends with m_bEnableOnChange set to true, so a caller that needs it false
			// must clear it afterwards, as InitializeLightingBackground does.
			if (!this.DesignMode && m_bInitializeOutsideDesigner)
			{
				m_bInitializeOutsideDesigner = false;
				comboBoxType.Items.Add(new CTypeComboItem(CustomBkgrndSky));
				comboBoxType.Items.Add(new CTypeComboItem(CustomBkgrndSolidColor));
				comboBoxType.Items.Add(new CTypeComboItem(CustomBkgrndTwoColor));
				comboBoxType.Items.Add(new CTypeComboItem(CustomBkgrndThreeColor));
				comboBoxType.Items.Add(new CTypeComboItem(1));
				comboBoxType.Items.Add(new CTypeComboItem(2));
				comboBoxType.Items.Add(new CTypeComboItem(3));
				// Shared top-left point for all four panels: the client left edge, 5 pixels below
				// whichever of the label and combo ends lower. Only one panel is visible at a
				// time, so they may overlap.
				Point pt = new Point(this.ClientRectangle.X,
									 Math.Max(labelBackgroundType.Location.Y + labelBackgroundType.Height,
									 comboBoxType.Location.Y + comboBoxType.Height) + 5);

				m_UserControlColor = new FlamingoNXtUserControlLightingBackgroundColor(this);
				m_UserControlHDR = new FlamingoNXtUserControlLightingBackgroundHDR(this);
				m_UserControlPlanarHDR = new FlamingoNXtUserControlLightingBackgroundPlanarHDR(this);
				m_UserControlImage = new FlamingoNXtUserControlLightingBackgroundImage(this);
				InitializeUserControl(m_UserControlColor, pt);
				InitializeUserControl(m_UserControlHDR, pt);
				InitializeUserControl(m_UserControlPlanarHDR, pt);
				InitializeUserControl(m_UserControlImage, pt);
			}
			m_bEnableOnChange = true;
		}

		//--------------------------------------------------------------------------------
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		private void InitializeUserControl(UserControl control, Point ptLocation)
		{
			// Panels start hidden and are not yet children of this control;
			// InitializeCurrentUserControl adds the chosen one. The anchor lets them stretch with
			// this control's width.
			if (control != null)
			{
				control.Visible = false;
				control.Location = ptLocation;
				control.Width = Math.Max(control.MinimumSize.Width, this.ClientRectangle.Width);
				control.Anchor = (AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private void SetupScrolling()
		{
			// Falls back to the combo when no panel is shown, so the height covers at least the
			// type selector.
			Control child = this.CurrentUserControl;
			if (child == null) child = this.comboBoxType;
			if (child != null)
			{
				// Fits this control to its lowest child: a bottom of 220 with a bottom margin of 3
				// gives a height of 229.
				this.Height = child.Bounds.Bottom + child.Margin.Bottom + 6;
				FlamingoNXtDockBarUserControlEnvironment dockBar1 = null;
				Control parent;
				// Searches up the parent chain for the environment dock bar; if none is found,
				// only the height changes.
				for (parent = this.Parent; parent != null && dockBar1 == null; parent = parent.Parent)
					dockBar1 = ((parent) as FlamingoNXtDockBarUserControlEnvironment);

				if (dockBar1 != null)
				{
					if (this.CurrentUserControl != null)
						this.CurrentUserControl.AutoScroll = false;

					TableLayoutPanel layout = dockBar1.MainLayoutPanel; ;
					Rectangle clientRect = layout.ClientRectangle;
					layout.AutoScroll = false;

					// Turns off AutoScroll on this control and every scrollable ancestor, after
					// the current panel and the main layout panel, before the dock bar sets up its
					// own scrolling.
					for (Control ctrl = this; ctrl != null; ctrl = ctrl.Parent)
					{
						ScrollableControl sc = ctrl as ScrollableControl;
						if (sc != null)
							sc.AutoScroll = false;
					}
					dockBar1.SetupAutoScroll();
				}
			}
		}

		//--------------------------------------------------------------------------------
		public UserControl CurrentUserControl
		{
			get { return m_CurrentUserControl; }
		}
		//--------------------------------------------------------------------------------
		internal void OnCurrentControlLayoutChanged()
		{
			// Uses the same height formula as SetupScrolling, which then recomputes it and redoes
			// the scrolling.
			if (this.m_CurrentUserControl != null)
				this.Height = m_CurrentUserControl.Bounds.Bottom + m_CurrentUserControl.Margin.Bottom + 6;
			else
				this.Height = this.comboBoxType.Bounds.Bottom + this.comboBoxType.Margin.Bottom + 6;
			SetupScrolling();
		}

		//--------------------------------------------------------------------------------
		public void InitializeLightingBackground(CFlamingoNXtArDoc doc, int iWhich)
		{
			// Also makes sure the combo and panels exist before they are used below.
			InitializeOutsideDesigner();

			m_iWhich = iWhich;
			m_bEnableOnChange = false;

			// Every panel is loaded from the document, including hidden ones, even when doc is
			// null.
			this.m_UserControlColor.InitializeLightingBackground(doc, iWhich);
			this.m_UserControlImage.InitializeLightingBackground(doc, iWhich);
			this.m_UserControlHDR.InitializeLightingBackground(doc, iWhich);
			this.m_UserControlPlanarHDR.InitializeLightingBackground(doc, iWhich);

			if (doc != null)
			{
				// The multiplier always uses index 0, matching the setter in
				// VisibleMultiplier_ValueChanged.
				VisibleMultiplier.Value = Util.ClampDecimal(doc.GetBgMultiplier(0));

				// With the custom sky on, type 0 is refined by color type: color type 1 gives
				// TwoColor (-101), the third combo entry; any color type other than 0 or 1 gives
				// ThreeColor.
				int iType = doc.GetBackgroundType(Which);
				if (!doc.CustomVisibleSkyOn)
				{
					iType = CustomBkgrndSky;
				}
				else if (iType == 0)
				{
					int iColorType = doc.GetBackgroundColorType(Which);
					if (iColorType == 0)
						iType = CustomBkgrndSolidColor;
					else if (iColorType == 1)
						iType = CustomBkgrndTwoColor;
					else
						iType = CustomBkgrndThreeColor;
				}

				// Cleared first so the loop stops at the first matching item; with no match the
				// selection stays -1 and no panel is shown.
				this.comboBoxType.SelectedIndex = -1;
				for (int i = 0; this.comboBoxType.SelectedIndex < 0 && i < this.comboBoxType.Items.Count; ++i)
				{
					CTypeComboItem item = this.comboBoxType.Items[i] as CTypeComboItem;
					if (item != null && item.BackgroundType == iType)
						this.comboBoxType.SelectedIndex = i;
				}
				InitializeCurrentUserControl();
			}
			m_bEnableOnChange = true;
		}

		//--------------------------------------------------------------------------------
		internal class CTypeComboItem
		{
			/// <summary>
			/// Combo entry holding one background code; ToString supplies the localized text the
			/// combo displays.
			/// </summary>
			public CTypeComboItem(int iType)
			{
				m_iType = iType;
			}

			public int BackgroundType
			{
				get { return m_iType; }
			}
			public override string ToString()
			{
				switch (this.BackgroundType)
				{
					case CustomBkgrndSky:
						return Localization.LocalizeString("Sky", 746);
					case CustomBkgrndSolidColor:
						return Localization.LocalizeString("Solid Color", 1056);
					case CustomBkgrndTwoColor:
						return Localization.LocalizeString("Two-Color Gradient", 1057);
					case CustomBkgrndThreeColor:
						return Localization.LocalizeString("Three-Color Gradient", 1058);
					case 1:
						return Localization.LocalizeString("Image",747);
					case 3:
						return Localization.LocalizeString("Planar HDR", 1033);
					case 2:
						return Localization.LocalizeString("HDR",748);
				}
				// Codes without a case show a Sky label under a different string id.
				return Localization.LocalizeString("Sky", 749);
			}
			protected int m_iType;
		}
		//--------------------------------------------------------------------------------
		protected void InitializeCurrentUserControl()
		{
			// The color panel serves all three gradients; it is reloaded only when its color type
			// must change, while the image, HDR and planar HDR panels are reloaded from the active
			// document on every call.
			InitializeOutsideDesigner();
			UserControl pOldControl = m_CurrentUserControl;

			CTypeComboItem selectedItem = this.comboBoxType.SelectedItem as CTypeComboItem;
			if (selectedItem == null)
				this.m_CurrentUserControl = null;
			else
			{
				switch (selectedItem.BackgroundType)
				{
					case CustomBkgrndSky:
						this.m_CurrentUserControl = null;
						break;
					case CustomBkgrndSolidColor:
						if (this.m_UserControlColor.BackgroundColorType != 0)
						{
							m_UserControlColor.BackgroundColorType = 0;
							this.m_UserControlColor.InitializeLightingBackground(Util.ActiveDoc(), Which);
						}
						this.m_CurrentUserControl = this.m_UserControlColor;
						break;
					case CustomBkgrndTwoColor:
						if (this.m_UserControlColor.BackgroundColorType != 1)
						{
							this.m_UserControlColor.BackgroundColorType = 1;
							this.m_UserControlColor.InitializeLightingBackground(Util.ActiveDoc(), Which);
						}
						this.m_CurrentUserControl = this.m_UserControlColor;
						break;
					case CustomBkgrndThreeColor:
						if (this.m_UserControlColor.BackgroundColorType != 2)
						{
							this.m_UserControlColor.BackgroundColorType = 2;
							this.m_UserControlColor.InitializeLightingBackground(Util.ActiveDoc(), Which);
						}
						this.m_CurrentUserControl = this.m_UserControlColor;
						break;
					case 1:
						this.m_CurrentUserControl = this.m_UserControlImage;
						this.m_UserControlImage.InitializeLightingBackground(Util.ActiveDoc(), Which);
						break;
					case 2:
						this.m_CurrentUserControl = this.m_UserControlHDR;
						this.m_UserControlHDR.InitializeLightingBackground(Util.ActiveDoc(), Which);
						break;
					case 3:
						this.m_CurrentUserControl = this.m_UserControlPlanarHDR;
						this.m_UserControlPlanarHDR.InitializeLightingBackground(Util.ActiveDoc(), Which);
						break;
					default:
						this.m_CurrentUserControl = null;
						break;
				}
			}

			// On a swap the old panel is hidden and removed and the new one is shown, widened to
			// at least its minimum width and added. The layout is refitted even when the panel did
			// not change.
			if (pOldControl != this.m_CurrentUserControl)
			{
				if (pOldControl != null)
				{
					pOldControl.Visible = false;
					if (this.Controls.Contains(pOldControl))
						this.Controls.Remove(pOldControl);
				}
				if (this.m_CurrentUserControl != null)
				{
					m_CurrentUserControl.Visible = true;
					m_CurrentUserControl.Width = Math.Max(this.ClientRectangle.Width, m_CurrentUserControl.MinimumSize.Width);
					if (!this.Controls.Contains(m_CurrentUserControl))
						this.Controls.Add(m_CurrentUserControl);
				}
			}
			OnCurrentControlLayoutChanged();
		}

		//--------------------------------------------------------------------------------
		public int Which
		{
			get { return m_iWhich; }
		}

		//--------------------------------------------------------------------------------
		public void PostValueChanged(CFlamingoNXtArDoc doc, bool bNotifyTabControl)
		{
			// Marks the Rhino document modified only when one is attached.
			if (doc != null && doc.RhinoDoc != null)
				doc.SetRhinoDocModifiedFlag(true);
			if (bNotifyTabControl)
			{
				// The previous flag value is restored afterwards, so changes the listener makes to
				// these controls are not written back during the event.
				bool bWasEnabled = m_bEnableOnChange;
				m_bEnableOnChange = false;
				if (LightingBackgroundSettingsModified != null)
					LightingBackgroundSettingsModified(this, EventArgs.Empty);
				m_bEnableOnChange = bWasEnabled;
			}
			else if (UpdateLightingBackgroundControls != null)
				UpdateLightingBackgroundControls(this, EventArgs.Empty);
		}

		//--------------------------------------------------------------------------------
		private void comboBoxType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Example: choosing Three-Color Gradient (code 0) turns the custom sky on, takes the
			// else branch because 0 is not negative, stores background type 0 and color type 2,
			// notifies, then shows the color panel.
			if (m_bEnableOnChange)
			{
				CFlamingoNXtArDoc doc = Util.ActiveDoc();
				if (doc != null)
				{
					CTypeComboItem selectedItem = this.comboBoxType.SelectedItem as CTypeComboItem;
					if (selectedItem != null)
					{
						// Choosing Sky only turns the custom sky off; the stored background type
						// and color type are left as they were.
						doc.CustomVisibleSkyOn = !(selectedItem.BackgroundType == CustomBkgrndSky);
						if (doc.CustomVisibleSkyOn)
						{
							if (selectedItem.BackgroundType < 0)
							{
								if (selectedItem.BackgroundType == FlamingoNXtUserControlLightingBackground.CustomBkgrndSolidColor ||
									selectedItem.BackgroundType == FlamingoNXtUserControlLightingBackground.CustomBkgrndTwoColor ||
									selectedItem.BackgroundType == FlamingoNXtUserControlLightingBackground.CustomBkgrndThreeColor)
								{
									doc.SetBackgroundType(0, Which);
									doc.SetBackgroundColorType((selectedItem.BackgroundType == FlamingoNXtUserControlLightingBackground.CustomBkgrndSolidColor ? 0 :
																selectedItem.BackgroundType == FlamingoNXtUserControlLightingBackground.CustomBkgrndTwoColor ? 1 : 2), Which);
								}
							}
							else
							{
								doc.SetBackgroundType(selectedItem.BackgroundType, Which);
								if (selectedItem.BackgroundType == 0)
									doc.SetBackgroundColorType(2, Which);
							}
						}
						// The event is raised before the panel swap, so listeners see the document
						// already updated.
						PostValueChanged(doc, true);
						InitializeCurrentUserControl();
					}
				}
			}
		}

		//--------------------------------------------------------------------------------
		private void VisibleMultiplier_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter runs the value handler again, writing the current value to the document.
			if (e.KeyCode == Keys.Enter)
				VisibleMultiplier_ValueChanged(sender, e);

		}
		//--------------------------------------------------------------------------------
		private void VisibleMultiplier_ValueChanged(object sender, EventArgs e)
		{
			if (m_bEnableOnChange)
			{
				CFlamingoNXtArDoc doc = Util.ActiveDoc();
				if (doc != null)
				{
					// Uses PostValueChanged without tab notification, so
					// UpdateLightingBackgroundControls is raised instead.
					doc.SetBgMultiplier((float)VisibleMultiplier.Value, 0);
					PostValueChanged(doc, false);
				}
			}
		}

		//--------------------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			// The container holds the setup and help components created in the constructor.
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}
		#endregion

		//--------------------------------------------------------------------------------
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtUserControlLightingBackground));
			this.labelBackgroundType = new System.Windows.Forms.Label();
			this.comboBoxType = new System.Windows.Forms.ComboBox();
			this.VisibleMultiplier = new MIROZO.WinForms.RMAUINumericUpDown();
			this.labelIntensity = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.VisibleMultiplier)).BeginInit();
			this.SuspendLayout();
			// 
			// labelBackgroundType
			// 
			resources.ApplyResources(this.labelBackgroundType, "labelBackgroundType");
			this.labelBackgroundType.Name = "labelBackgroundType";
			// 
			// comboBoxType
			// 
			resources.ApplyResources(this.comboBoxType, "comboBoxType");
			this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxType.FormattingEnabled = true;
			this.comboBoxType.Name = "comboBoxType";
			this.comboBoxType.SelectedIndexChanged += new System.EventHandler(this.comboBoxType_SelectedIndexChanged);
			// 
			// VisibleMultiplier
			// 
			this.VisibleMultiplier.DecimalPlaces = 3;
			this.VisibleMultiplier.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			resources.ApplyResources(this.VisibleMultiplier, "VisibleMultiplier");
			this.VisibleMultiplier.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.VisibleMultiplier.Name = "VisibleMultiplier";
			this.VisibleMultiplier.ValueChanged += new System.EventHandler(this.VisibleMultiplier_ValueChanged);
			this.VisibleMultiplier.KeyDown += new KeyEventHandler(this.VisibleMultiplier_KeyDown);

			// 
			// labelIntensity
			// 
			resources.ApplyResources(this.labelIntensity, "labelIntensity");
			this.labelIntensity.Name = "labelIntensity";
			// 
			// FlamingoNXtUserControlLightingBackground
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.labelIntensity);
			this.Controls.Add(this.comboBoxType);
			this.Controls.Add(this.labelBackgroundType);
			this.Controls.Add(this.VisibleMultiplier);
			this.Name = "FlamingoNXtUserControlLightingBackground";
			((System.ComponentModel.ISupportInitialize)(this.VisibleMultiplier)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
