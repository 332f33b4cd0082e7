/*
 * Connects a background-image settings panel to the active document's background slot selected by
 * Which. InitializeLightingBackground copies document values into the controls while
 * m_bEnableOnChange is false, so the ValueChanged handlers do not write them back. After that,
 * user edits go through OnChangeEnabled, are written to the document, and DoPostChange marks the
 * Rhino document modified. SetImageProjectionControls shows the planar, cylindrical or rotation
 * control groups for the chosen projection and resizes the panel. The view-cone overlay is
 * refreshed on active-view events, or marked dirty while hidden and refreshed in OnVisibleChanged.
 */
using System;
using TallaVel;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Rhino.UI.Help;
using MIROZO.WinForms;

namespace FlamingoNXtNet
{
  public partial class FlamingoNXtUserControlLightingBackgroundImage : UserControl
  {
		/// <summary>
		/// Assigned only in the parameterless constructor; the public constructor leaves it at its
		/// default size.
		/// </summary>
		public readonly System.Drawing.Size UserControlInitialSize;

		/// <summary>
		/// Set when the active view changes while this panel is hidden, so OnVisibleChanged knows
		/// to recompute the cone; cleared by both UpdateViewCone overloads.
		/// </summary>
		bool m_bViewDirty = true;

    /// <summary>
    /// Index of the document background slot; -1 until InitializeLightingBackground is called.
    /// </summary>
    protected int m_iWhich = -1;
    /// <summary>
    /// File name as stored in the document; m_sFindFileName holds the path Util.FindFile resolved
    /// from it and is the one used to load the bitmap.
    /// </summary>
    protected string m_sFileName = "";
    protected string m_sFindFileName = "";
    [System.ComponentModel.Browsable( false )]
    [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
    protected FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
    /// <summary>
    /// Created in the constructor and added to components, so it is disposed along with the
    /// container.
    /// </summary>
    [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden )]
    [System.ComponentModel.Browsable( false )]
    private Rhino.UI.Help.HelpComponent m_HelpComponent;
    protected FlamingoNXtUserControlLightingBackground m_LightingBackground;
		/// <summary>
		/// Gate read by OnChangeEnabled: while false, every handler that goes through it leaves the
		/// document untouched. Code that sets control values itself clears it first and sets it
		/// again afterwards.
		/// </summary>
		protected bool m_bEnableOnChange;

    /// <summary>
    /// Builds the controls without a main page, so m_LightingBackground stays null and no events or
    /// components are wired up.
    /// </summary>
    private FlamingoNXtUserControlLightingBackgroundImage()
    {
      InitializeComponent();
			UserControlInitialSize = this.Size;
    }

    /// <summary>
    /// Stores the owning page, builds and localizes the controls, subscribes to the azimuth widget
    /// and image preview, and attaches to the active-view event that Dispose detaches.
    /// </summary>
    public FlamingoNXtUserControlLightingBackgroundImage( FlamingoNXtUserControlLightingBackground main_page )
    {
      m_LightingBackground = main_page;
      InitializeComponent();
      UI.Localization.LocalizeForm(this);
      // Panel height runs from the top of imageButton to the bottom of ImageAzimuth, plus room for
      // one more button.
      Height = ImageAzimuth.Bottom - imageButton.Bounds.Top + buttonAnglesFromView.Height;
      ImageAzimuth.AzimuthChanged += new ImageWidthButton.AzimuthChangedEventHandler( ImageAzHolder_AzmuthChanged );
      ImageAzimuth.WidthAngleChanged += new ImageWidthButton.AzimuthChangedEventHandler( ImageAzHolder_WidthChanged );
      // components may be null when the designer added nothing to it; a container is needed
      // because the setup and help components register in it.
      if( components == null )
        components = new System.ComponentModel.Container();
      m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent( components );
      m_SetUpComponent.AttachedToUserControl = this;
      m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_LIGHTING_BACKGROUND_IMAGE", true, components); 

      m_BackgroundImageUserControl.ImageDragging += BackgroundImageUserControl_ImageDragging;
			MIROZO.Rhino.MRhinoEventWatcher.SetActiveView += MRhinoEventWatcher_ViewEventHandler;
		}

		/// <summary>
		/// Raised for every active-view change; when hidden, only the dirty flag is set so the cone
		/// work waits until the panel is shown.
		/// </summary>
		private void MRhinoEventWatcher_ViewEventHandler(MIROZO.Rhino.MRhinoView view)
		{
			if (Visible) {
				UpdateViewCone();
			}
			else {
				m_bViewDirty = true;
			}
		}

		public FlamingoNXtUserControlLightingBackground LightingBackground
		{
			get
			{
				return m_LightingBackground;
			}
		}
    public int Which
    {
      get
      {
        return m_iWhich;
      }
    }

    /// <summary>
    /// Loads every control from slot iWhich of doc. A null doc only updates Which and leaves the
    /// controls as they were.
    /// </summary>
    public void InitializeLightingBackground( CFlamingoNXtArDoc doc, int iWhich )
    {
      m_iWhich = iWhich;

      m_bEnableOnChange = false;
      if( doc != null )
      {
        // Setting SelectedIndex fires Projection_SelectedIndexChanged, which does nothing here
        // because the gate is off.
        Projection.SelectedIndex = doc.GetBackgroundProjection( Which );

        m_sFileName = doc.GetBackgroundImage( Which );
        m_sFindFileName = Util.FindFile( m_sFileName );
        SetButtonBitmap( m_sFindFileName );
        
        ImageAzimuth.Azimuth = doc.GetBgImageRotation( Which );

        // Angles come out of the document in radians and are shown in degrees; index 1 is the top
        // angle and 0 the bottom.
        Util.InitNumericUpDownControl( numberTop, -45.0f, 45.0f, (float)Util.RadianToDegree( doc.GetBgImageAngle( 1, Which ) ) );
        Util.InitNumericUpDownControl( numberBottom, -45.0f, 45.0f, (float)Util.RadianToDegree( doc.GetBgImageAngle( 0, Which ) ) );
        Util.InitNumericUpDownControl( numberWidth, 0.0f, 360.0f, (float)Util.RadianToDegree( doc.GetBgWidthAngle( Which )));
        // Ties the two ranges together so top can never drop below bottom; the ValueChanged
        // handlers keep this up after each edit.
        numberTop.Minimum = numberBottom.Value;
        numberBottom.Maximum = numberTop.Value;

        XScale.Increment = (decimal)0.1;
				SetNumericUpDownValue(XScale, doc.GetBgImageXScale(Which));
        m_BackgroundImageUserControl.XScale = doc.GetBgImageXScale(Which);
        
        YScale.Increment = (decimal)0.1;
				SetNumericUpDownValue(YScale, doc.GetBgImageYScale(Which));
        m_BackgroundImageUserControl.YScale = doc.GetBgImageYScale(Which);
        
        XOffset.Increment = (decimal)0.01;
				// The document stores offsets with the opposite sign from the controls and
				// preview: a stored X offset of 0.25 shows as -0.25.
				SetNumericUpDownValue(XOffset, -doc.GetBgImageXOffset(Which));
        m_BackgroundImageUserControl.XOffset = -doc.GetBgImageXOffset(Which);
        
        YOffset.Increment = (decimal)0.01;
				SetNumericUpDownValue(YOffset, -doc.GetBgImageYOffset(Which));
				m_BackgroundImageUserControl.YOffset = -doc.GetBgImageYOffset(Which);

				// Lays out again only if both this panel and the preview are visible.
				m_BackgroundImageUserControl.RecalcLayout(Visible && m_BackgroundImageUserControl.Visible);

				InitColorButton();
				if (Visible)
		{
			UpdateViewCone();
		}
		else
		{
			m_bViewDirty = true;
		}
			}
      m_bEnableOnChange = true;
    }

		/// <summary>
		/// Sets a value with the range opened to the full float range, so no stored value is
		/// rejected by the control's limits.
		/// </summary>
		protected void SetNumericUpDownValue(NumericUpDown control, float f)
		{
			Util.InitNumericUpDownControl(control, Single.MinValue, Single.MaxValue, f);
		}

		/// <summary>
		/// Refreshes the projection layout each time the panel is shown, and recomputes the view
		/// cone only if an active-view change arrived while it was hidden.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible) {
				InitColorButton();
				if (m_bViewDirty) {
					UpdateViewCone();
		}
			}
			}

    /// <summary>
    /// With no active document nothing happens. Otherwise it lays out the projection controls and
    /// reads the slot's background color into arnxt_color, which starts at the ButtonFace color and
    /// full alpha.
    /// </summary>
    protected void InitColorButton()
    {
      CFlamingoNXtArDoc doc = Util.ActiveDoc();
			if (doc != null)
			{
				SetImageProjectionControls(doc);

				// enabled colors
				System.Drawing.Color enabled_color = System.Drawing.SystemColors.ButtonFace;
				ArNxtColor arnxt_color = new ArNxtColor(enabled_color.R, enabled_color.G, enabled_color.B, 0xff);
				doc.GetBackgroundColor(ref arnxt_color, 0, Which);
			}
		}
    
    /// <summary>
    /// Loads sFileName into the button and preview. On a null or empty name, a missing file or a
    /// load error, both images are cleared and the button spans the client width minus its left
    /// margin on each side.
    /// </summary>
    protected void SetButtonBitmap( string sFileName )
    {
      bool worked = false;
      try
      {
        // An empty name yields a null bitmap without throwing, so the error message below is
        // printed only for real load failures.
        Bitmap bm = string.IsNullOrEmpty( sFileName ) ? null : (Bitmap)Bitmap.FromFile( sFileName );
				if (bm != null)
				{
					ImageAzimuth.DrawHotSpotInPreview((Bitmap)bm);
          // Keeps the image's proportions at the button's height: a 400 x 200 bitmap gives aspect
          // 2, so a 50 pixel high button becomes 100 pixels wide.
          float aspect_ratio = (float)bm.Width / (float)bm.Height;
          imageButton.Width = (int)( imageButton.Height * aspect_ratio );
          imageButton.BackgroundImageLayout = ImageLayout.Stretch;
          imageButton.BackgroundImage = (Image)bm;
          m_BackgroundImageUserControl.BitmapToPlace = (Bitmap)bm;
          worked = true;
        }
      }
      catch( System.Exception ex )
      {
        if( !string.IsNullOrEmpty( sFileName ) )
        {
          string error_message = string.Format( UI.Localization.LocalizeString( "Error loading background bitmap file \"{0}\"", 752 ), sFileName );
          Util.PrintExceptionMessage( ex, error_message );
        }
      }
      if( !worked )
      {
        imageButton.BackgroundImage = null;
        m_BackgroundImageUserControl.BitmapToPlace = null;
        imageButton.Width = ClientRectangle.Width - imageButton.Left * 2;
      }
      // The button text is a prompt only when no image is shown, and the prompt names the file
      // when a name was set but could not be loaded.
      if( imageButton.BackgroundImage != null )
        imageButton.Text = string.Empty;
      else
      {
        if( string.IsNullOrEmpty( sFileName ) )
          imageButton.Text = UI.Localization.LocalizeString( "Click here to assign", 969 );
        else
          imageButton.Text = string.Format( UI.Localization.LocalizeString( "Cannot find '{0}',click here to assign", 970 ), Path.GetFileName( sFileName ) );
      }
    }

    /// <summary>
    /// Projection index 0 shows the planar group, 1 the cylindrical and rotation groups, and 2 or
    /// more the rotation group only; then it moves the groups into place, stacks the buttons and
    /// shrinks the panel to fit.
    /// </summary>
    protected void SetImageProjectionControls( CFlamingoNXtArDoc doc )
    {
			Util.ShowControls( PlanarControls, Projection.SelectedIndex == 0 );
			// Resets the width sentinel, so for indices 0 and 1 the else branch below always
			// reloads the width from the document.
			ImageAzimuth.WidthAngle = Single.MinValue;
			Util.ShowControls(CylindricalControls, Projection.SelectedIndex == 1);
			if (Projection.SelectedIndex > 1) {
				ImageAzimuth.WidthAngle = Single.MinValue;
			}
			else if (ImageAzimuth.WidthAngle == Single.MinValue) {
				ImageAzimuth.WidthAngle = (float)doc.GetBgWidthAngle(Which);
					}
			Util.ShowControls(RotationControls, Projection.SelectedIndex > 0);

			// Moves the rotation group so ImageAzimuth lands where the preview sits, and the
			// cylindrical group so numberWidth lands where XScale sits. The anchor controls move
			// with their groups, so later calls compute zero offsets and move nothing.
			OffsetControls(RotationControls,
				m_BackgroundImageUserControl.Location.X - ImageAzimuth.Location.X,
				m_BackgroundImageUserControl.Location.Y - ImageAzimuth.Location.Y);
			OffsetControls(CylindricalControls,
				XScale.Location.X - numberWidth.Location.X,
				XScale.Location.Y - numberWidth.Location.Y);

			// Vertical gap between two stacked planar fields, reused between every pair of buttons
			// laid out below.
			int control_spacing = YScale.Bounds.Top - XScale.Bounds.Bottom;

			// Places the angles button under the lowest visible group: under numberBottom for
			// cylindrical, under ImageAz for rotation only, otherwise under the color button.
			if (numberBottom.Visible) {
				buttonAnglesFromView.Location = new Point(labelBottom.Location.X,
					numberBottom.Bounds.Bottom + control_spacing);
				buttonAnglesFromView.Width = ImageAzimuth.Bounds.Right - labelBottom.Bounds.Left;
				buttonAnglesFromView.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			}
			else if (ImageAz.Visible) {
				buttonAnglesFromView.Location = new Point(ImageAzimuth.Location.X,
					ImageAz.Bounds.Bottom + control_spacing);
				buttonAnglesFromView.Width = ImageAz.Bounds.Right - ImageAzimuth.Location.X;
				buttonAnglesFromView.Anchor = AnchorStyles.Right | AnchorStyles.Top;
		}
		else {
				buttonAnglesFromView.Location = new Point(buttonBackgroundColor.Location.X,
					buttonBackgroundColor.Bounds.Bottom + control_spacing);
				buttonAnglesFromView.Width = buttonBackgroundColor.Width;
			}
			if (ImageAzimuth.Visible && rmauiConeOfVision1.Visible) {
				buttonBackgroundColor.Location = new Point(buttonAnglesFromView.Location.X,
					buttonAnglesFromView.Bounds.Bottom + control_spacing);
				buttonBackgroundColor.Width = buttonAnglesFromView.Width;
			}
			if (ImageAzimuth.Visible) {
				// The color button goes under the angles button if that button sits in the
				// ImageAzimuth column, otherwise under ImageAz.
				buttonBackgroundColor.Location = new Point(ImageAzimuth.Location.X, 
					(buttonAnglesFromView.Location.X == ImageAzimuth.Location.X ? buttonAnglesFromView.Bounds.Bottom : ImageAz.Bounds.Bottom) +
					control_spacing);
				buttonBackgroundColor.Width = ImageAz.Bounds.Right - ImageAzimuth.Location.X;
			}
			else if (m_BackgroundImageUserControl.Visible) {
				buttonBackgroundColor.Location = new Point(m_BackgroundImageUserControl.Location.X,
					m_BackgroundImageUserControl.Bounds.Bottom + control_spacing);
				buttonBackgroundColor.Width = m_BackgroundImageUserControl.Width;
			}
			// Color button is shown only for planar and cylindrical projections.
			buttonBackgroundColor.Visible = Projection.SelectedIndex < 2;

			Button bottom_button = buttonAnglesFromView.Visible ? buttonAnglesFromView : buttonBackgroundColor;
			if (bottom_button != null && bottom_button.Visible) {
				// Fits the panel to the bottom of the last visible button plus its margin, first
				// lowering MinimumSize so the smaller height is accepted, then lets the parent
				// page re-lay itself out.
				int new_height = bottom_button.Bounds.Bottom + bottom_button.Margin.Bottom;
				if (MinimumSize.Height > new_height) {
					MinimumSize = new Size(MinimumSize.Width, new_height);
				}
				Height = new_height;
				FlamingoNXtUserControlLightingBackground parent = Parent as FlamingoNXtUserControlLightingBackground;
				if (parent != null) {
					parent.OnCurrentControlLayoutChanged();
				}
			}
    }

    /// <summary>
    /// Point is a value type, so each location is copied, shifted and assigned back; a zero offset
    /// skips the loop.
    /// </summary>
    void OffsetControls( Control[] controls, int x, int y )
    {
      if( x != 0 || y != 0 )
      {
        foreach( Control control in controls )
        {
          Point p = control.Location;
          p.Offset( x, y );
          control.Location = p;
        }
      }
    }

    /// <summary>
    /// Each of these properties returns a new array on every call.
    /// </summary>
    Control[] PlanarControls
    {
      get
      {
        return new Control[]{ labelXScale, XScale, 
          labelYScale, YScale, 
          labelXOffset, XOffset, 
          labelYOffset, YOffset,
					m_BackgroundImageUserControl };
      }
    }

    Control[] CylindricalControls
    {
      get
      {
        return new Control[]{ labelWidth, numberWidth, labelTop, numberTop, rmauiConeOfVision1, labelBottom, numberBottom };
      }
    }

    Control[] RotationControls
    {
      get
      {
        return new Control[]{ buttonAnglesFromView, ImageAzimuth, labelRotation, ImageAz };
      }
    }

    // these are shared /////////////////////////////////////////////////

    private void ImageAzHolder_AzmuthChanged( object sender, MouseEventArgs e )
    {
      // Azimuth and width from the widget go straight into the document without a unit conversion.
      CFlamingoNXtArDoc doc = OnChangeEnabled();
      if( doc != null )
      {
        doc.SetBgImageRotation( ImageAzimuth.Azimuth, Which );
        DoPostChange( doc, true );
      }
    }

    private void ImageAzHolder_WidthChanged( object sender, MouseEventArgs e )
    {
      CFlamingoNXtArDoc doc = OnChangeEnabled();
      if( doc != null )
      {
        doc.SetBgWidthAngle( ImageAzimuth.WidthAngle, Which );
        DoPostChange( doc, true );
      }
    }

    /// <summary>
    /// Returns the active document only while the gate is open; null means the caller must skip its
    /// update.
    /// </summary>
    private CFlamingoNXtArDoc OnChangeEnabled()
    {
      if( m_bEnableOnChange )
        return Util.ActiveDoc();
      return null;
    }

    /// <summary>
    /// Marks the active Rhino document modified. When bDisableOnChange is true the gate is closed
    /// during the call and always restored to its earlier value afterwards.
    /// </summary>
    private void DoPostChange( CFlamingoNXtArDoc doc, bool bDisableOnChange )
    {
      bool old_enable = m_bEnableOnChange;
      if( bDisableOnChange )
        m_bEnableOnChange = false;
			MIROZO.Rhino.MRhinoDoc rhdoc = MIROZO.Rhino.RhUtil.RhinoApp().ActiveDoc();
      if( rhdoc != null )
        rhdoc.SetModifiedFlag( true );
      m_bEnableOnChange = old_enable;
    }


    ////////////////////////////////////////////////////////

    private void imageButton_Click( object sender, EventArgs e )
    {
      CFlamingoNXtArDoc doc = OnChangeEnabled();
      if( doc != null )
      {
        // Starts the dialog at the resolved path, falling back to the stored name when resolution
        // found nothing.
        string file = m_sFindFileName;
        if( file == null || file.Length < 1 )
          file = m_sFileName;
        string old_file = file;

        if( Util.GetBitmapOpenFileDialog( this, ref file ) )
        {
          // A case-insensitive match with the old name counts as unchanged, so nothing is reloaded
          // or written.
          if( string.Compare( file, old_file, true ) != 0 ) //if it is different
          {
            m_sFileName = file;
            m_sFindFileName = file;
            SetButtonBitmap( m_sFindFileName );
            MArImageMap map = new MArImageMap();
						if (map != null)
						{
							// The document changes only if the image map loads the file; the
							// button preview has already been updated and the document is marked
							// modified either way.
							if (map.Init(m_sFindFileName))
								doc.SetBackgroundImage(map, Which);
            }
            DoPostChange( doc, true );
          }
        }
      }
    }

    /// <summary>
    /// Writes the new projection, re-lays out the controls and marks the document modified; gated
    /// off during initialization.
    /// </summary>
    private void Projection_SelectedIndexChanged( object sender, EventArgs e )
    {
      CFlamingoNXtArDoc doc = OnChangeEnabled();
      if( doc != null )
      {
        doc.SetBackgroundProjection( Projection.SelectedIndex, Which );
        SetImageProjectionControls( doc );
        DoPostChange(doc, true);
      }
    }
    
    /// <summary>
    /// Called while the user drags in the preview. It writes the new scale and offsets to the
    /// document, then reads them back into the numeric fields with the gate closed so those fields
    /// do not write again.
    /// </summary>
    public void BackgroundImageUserControl_ImageDragging(MIROZO.WinForms.RMAUIBackgroundImageUserControl sender, bool done_dragging, MIROZO.WinForms.RMAUIBackgroundImageUserControl.Data new_value, MIROZO.WinForms.RMAUIBackgroundImageUserControl.Data old_value)
    {
      CFlamingoNXtArDoc doc = OnChangeEnabled();
      if( doc != null )
      {
        m_bEnableOnChange = false;
        doc.SetBgImageXScale( new_value.XScale, Which );
        doc.SetBgImageYScale( new_value.YScale, Which );
        // The doc stores the offsets with the opposite sign from the preview.
        doc.SetBgImageXOffset( -new_value.XOffset, Which );
        doc.SetBgImageYOffset( -new_value.YOffset, Which );
				SetNumericUpDownValue(XScale, doc.GetBgImageXScale(Which));
				SetNumericUpDownValue(YScale, doc.GetBgImageYScale(Which));
				SetNumericUpDownValue(XOffset, -doc.GetBgImageXOffset(Which));
				SetNumericUpDownValue(YOffset,  -doc.GetBgImageYOffset(Which));
        m_bEnableOnChange = true;
      }
    }

    /// <summary>
    /// Shared handler for the four planar fields: the document gets each offset negated and the
    /// preview gets the value as shown, so an X offset of 0.25 is stored as -0.25.
    /// </summary>
    private void FloatValueChanged( NumericUpDown ctrl )
    {
      CFlamingoNXtArDoc doc = OnChangeEnabled();
      if( doc != null )
      {
        float new_val = decimal.ToSingle(ctrl.Value);
        if( ctrl == XScale )
        {
          doc.SetBgImageXScale( new_val, Which );
          m_BackgroundImageUserControl.XScale = (float)new_val;
        }
        else if( ctrl == YScale )
        {
          doc.SetBgImageYScale( new_val, Which );
          m_BackgroundImageUserControl.YScale = (float)new_val;
        }
        else if( ctrl == XOffset )
        {
          doc.SetBgImageXOffset( -new_val, Which );
          m_BackgroundImageUserControl.XOffset = (float)new_val;
        }
        else if( ctrl == YOffset )
        {
          doc.SetBgImageYOffset( -new_val, Which );
          m_BackgroundImageUserControl.YOffset = (float)new_val;
        }
        DoPostChange(doc, true );
      }
    }

    private void XScale_ValueChanged(object sender, EventArgs e)
    {
      FloatValueChanged(XScale);
    }

    private void YScale_ValueChanged(object sender, EventArgs e)
    {
      FloatValueChanged(YScale);
    }

    private void XOffset_ValueChanged(object sender, EventArgs e)
    {
      FloatValueChanged(XOffset);
    }

    private void YOffset_ValueChanged(object sender, EventArgs e)
    {
      FloatValueChanged(YOffset);
    }


    /// <summary>
    /// Returns true only if the picker was accepted and the RGB values differ from the starting
    /// color; alpha is not compared.
    /// </summary>
    private bool PickColor(ref ArNxtColor color)
    {
      ArNxtColor old_color = color;
      if (Util.ColorPicker(this, ref color) && !Util.ArNxtColorCompareRGB(old_color, color))
        return true;
      return false;
    }

    /// <summary>
    /// Converts degrees to radians for the document, then caps numberBottom so it cannot rise above
    /// the new top.
    /// </summary>
    private void numberTop_ValueChanged(object sender, EventArgs e)
    {
      CFlamingoNXtArDoc doc = OnChangeEnabled();
      if( doc != null )
      {
        doc.SetBgImageAngle( 1, Util.DegreeToRadian( decimal.ToSingle( numberTop.Value ) ), Which );
        numberBottom.Maximum = numberTop.Value;
      }
    }

    /// <summary>
    /// Mirror of numberTop_ValueChanged: stores the bottom angle and raises numberTop's minimum to
    /// it.
    /// </summary>
    private void numberBottom_ValueChanged(object sender, EventArgs e)
    {
      CFlamingoNXtArDoc doc = OnChangeEnabled();
      if( doc != null )
      {
        doc.SetBgImageAngle( 0, Util.DegreeToRadian( decimal.ToSingle( numberBottom.Value ) ), Which );
        numberTop.Minimum = numberBottom.Value;
      }
    }

		/// <summary>
		/// Copies the active view's angles into the widgets and the document. Passing false for
		/// bFailQuietly lets CalculateViewAngles report a failure, and the gate stays closed while
		/// the widgets are set.
		/// </summary>
		private void buttonAnglesFromView_Click(object sender, EventArgs e)
		{
			CFlamingoNXtArDoc doc = OnChangeEnabled();
			if (doc != null) {
				float top, bot, rotation, width;
				if (AnglesFromView(out top, out bot, out rotation, out width, false)) {
					m_bEnableOnChange = false;
					rmauiConeOfVision1.TopAngle = top;
					rmauiConeOfVision1.BottomAngle = bot;
					ImageAzimuth.Azimuth = rotation;
					// The view rotation is both the image azimuth and the centre of the shown view
					// span here.
					UpdateViewCone(top, bot, rotation, rotation, width);
					if (Projection.SelectedIndex > 1) {
						// Rotation-only projections use Single.MinValue as the width sentinel,
						// matching SetImageProjectionControls.
						width = Single.MinValue;
					}
					ImageAzimuth.WidthAngle = width;
					ImageAzimuth.Refresh();
					doc.SetBgImageAngle(0, bot, Which);
					doc.SetBgImageAngle(1, top, Which);
					doc.SetBgImageRotation(rotation, Which);
					doc.SetBgWidthAngle(width, Which);
					m_bEnableOnChange = true;
				}
			}
		}

		/// <summary>
		/// Shows the current view's cone while keeping the image's own azimuth; the view rotation
		/// only centres the view span. Fails quietly, leaving the widgets unchanged.
		/// </summary>
		private void UpdateViewCone()
		{
			m_bViewDirty = false;
			float top, bot, rotation, width;
			if (AnglesFromView(out top, out bot, out rotation, out width, true)) {
				UpdateViewCone(top, bot, ImageAzimuth.Azimuth, rotation, width);
			}
		}

		private void UpdateViewCone(float top, float bot, float rotation, float viewCenter, float viewWidth)
		{
			m_bViewDirty = false;
			rmauiConeOfVision1.ViewTopAngle = top;
			rmauiConeOfVision1.ViewBottomAngle = bot;
			ImageAzimuth.Azimuth = rotation;
			// The view span is centred on viewCenter: a centre of 30 and width of 60 give a start
			// of 0 and an end of 60.
			ImageAzimuth.ViewStart = viewCenter - viewWidth / 2f;
			ImageAzimuth.ViewEnd = viewCenter + viewWidth / 2f;
		}
		/// <summary>
		/// Turns view elevation, half-height, half-width and rotation into cone limits. An
		/// elevation of 0.2 with a half-height of 0.3 gives top 0.5 and bottom -0.1 before
		/// clamping, and the width is doubled. On failure every output is 0 and it returns false.
		/// </summary>
		private bool AnglesFromView(out float top, out float bot, out float rotation, out float width, bool bFailQuietly)
		{
			double new_dRotation, new_dElevation, new_dWidth, new_dHalfHeight;
			if (Util.CalculateViewAngles(bFailQuietly, out new_dRotation, out new_dElevation, out new_dWidth, out new_dHalfHeight)) {
				top = RMAUIConeOfVision.ClampAngle((float)(new_dElevation + new_dHalfHeight));
				bot = RMAUIConeOfVision.ClampAngle((float)(new_dElevation - new_dHalfHeight));
        width = ((float)(new_dWidth*2));
        rotation = (float)new_dRotation;
        return true;
      }
      else {
        top = 0;
        bot = 0;
        rotation = 0;
        width = 0;
        return false;
      }
    }

		/// <summary>
		/// Opens the background color dialog modally for this slot; using disposes it once the
		/// dialog closes.
		/// </summary>
		private void buttonBackgroundColor_Click(object sender, EventArgs e)
		{
			CFlamingoNXtArDoc doc = OnChangeEnabled();
			if (doc != null) {
				using (BackgroundColorForm form = new BackgroundColorForm(ref doc, Which)) {
					form.ShowDialog(this);
				}
			}
		}
	}
}
