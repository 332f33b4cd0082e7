/*
 * Edits the image settings of one background channel of a FlamingoDoc. The constructor reads the
 * channel's Background record into the m_ fields, keeps an m_save_ copy of each value, and loads
 * the controls; angles are shown in degrees but stored in radians, and offsets are shown negated.
 * Event handlers keep the fields and the controls in step while the user edits. CommitChanges
 * calls CollectSettings to read the controls back, uses Changed to compare against the saved
 * copies, and writes to the record only when something differs. The projection choice decides
 * which controls are shown, and the control's height is fitted to them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Flamingo.Geometry;
using Rhino;
using Rhino.UI;

namespace Flamingo.Windows.Legacy
{
  internal partial class BackgroundBitmapUserControl : UserControl
  {
    [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]protected FlamingoNXtSetupFormOrUserControlComponent SetUpComponent;

    /// <summary>
    /// Each m_ value is the current edit and its m_save_ partner is the value read in the
    /// constructor. Changed compares each pair. Rotation, top and bottom are in radians.
    /// </summary>
    protected int m_projection = 0;
    protected int m_save_projection = 0;
    protected string m_file_name = string.Empty;
    protected string m_save_file_name = string.Empty;
    protected string m_find_file_name = string.Empty;
    protected string m_save_find_file_name = string.Empty;
    protected float m_rotation = 0f;
    protected float m_save_rotation = 0f;
    protected float m_top = 0f;
    protected float m_save_top = 0f;
    protected float m_bottom = 0f;
    protected float m_save_bottom = 0f;
    protected float m_x_cale = 1.0f;
    protected float m_save_x_scale = 1.0f;
    protected float m_y_scale = 1.0f;
    protected float m_save_y_scale = 1.0f;
    protected float m_x_offset = 1.0f;
    protected float m_save_x_offset = 1.0f;
    protected float m_y_offset = 1.0f;
    protected float m_save_y_offset = 1.0f;

    /// <summary>
    /// True while ImageAzHolderAzmuthChanged writes ImageAz, so that ImageAzValueChanged does not
    /// push the value back into the holder.
    /// </summary>
    private bool m_on_image_az_holder_azmuth_changed;

    /// <summary>
    /// Leaves Doc and Which unset, so Background returns null.
    /// </summary>
    private BackgroundBitmapUserControl()
    {
      InitializeComponent();
    }

    public BackgroundBitmapUserControl(FlamingoDoc doc, FlamingoBackgroundChannel which)
    {
      // Doc and Which must be set before Background is read below.
      Doc = doc;
      Which = which;

      InitializeComponent();

      if (components == null)
        components = new System.ComponentModel.Container();
      SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components) { AttachedToUserControl = this };

      FlamingoDocumentProperties.Background background = Background;

      m_projection = (int) background.Projection;
      m_save_projection = m_projection;
      // If this changes the index, it raises ProjectionSelectedIndexChanged, which stores the same
      // value in m_projection and lays out the controls.
      Projection.SelectedIndex = m_projection;

      m_file_name = background.ImageFile;
      m_save_file_name = m_file_name;
      // Both the stored name and the resolved path are kept with saved copies, so that Changed and
      // CommitChanges can detect a newly chosen file.
      m_find_file_name = Toolkit.FindFile(m_file_name);
      m_save_find_file_name = m_find_file_name;

      SetButtonBitmap(m_find_file_name);

      m_rotation = background.ImageRotation;
      m_save_rotation = m_rotation;
      // Radians to degrees, for example a stored rotation of π/2 shows as 90.
      ImageAz.Value = Util.ClampDecimal(m_rotation*180f/(float) Math.PI);
      ImageAzHolder.Azimuth = m_rotation;
      // Subscribed only after the initial Azimuth has been assigned.
      ImageAzHolder.AzimuthChanged += ImageAzHolderAzmuthChanged;

      m_top = background.ImageTopAngle;
      m_save_top = m_top;
      // The range is widened to ±90 before Value is set. Values outside it are clamped, for
      // example 2 rad (about 114.6°) shows as 90.
      numberTop.Minimum = (decimal) -90.0;
      numberTop.Maximum = (decimal) 90.0;
      numberTop.Value = (decimal) Math.Max(-90f, Math.Min(90f, m_top*180f/(float) Math.PI));

      m_bottom = background.ImageBottomAngle;
      m_save_bottom = m_bottom;
      numberBottom.Minimum = (decimal) -90.0;
      numberBottom.Maximum = (decimal) 90.0;
      numberBottom.Value = (decimal) Math.Max(-90f, Math.Min(90f, m_bottom*180f/(float) Math.PI));

      // Once both values are loaded, top may not go below bottom and bottom may not exceed top.
      // For example, with top 60 and bottom -30, top's range is [-30, 90] and bottom's is [-90,
      // 60]. The ValueChanged handlers move these limits afterwards.
      numberTop.Minimum = numberBottom.Value;
      numberBottom.Maximum = numberTop.Value;

      m_x_cale = background.ImageXScale;
      m_save_x_scale = m_x_cale;
      XScale.Value = Util.ClampDecimal(m_x_cale);
      XScale.Increment = (decimal) 0.1;

      m_y_scale = background.ImageYScale;
      m_save_y_scale = m_y_scale;
      YScale.Value = Util.ClampDecimal(m_y_scale);
      YScale.Increment = (decimal) 0.1;

      m_x_offset = background.ImageXOffset;
      m_save_x_offset = m_x_offset;
      // The range becomes symmetric and the shown value is the negated stored offset, so a stored
      // 0.25 shows as -0.25. CollectSettings negates it back.
      XOffset.Minimum = -XOffset.Maximum;
      XOffset.Value = Util.ClampDecimal(-m_x_offset);
      XOffset.Increment = (decimal) 0.01;

      m_y_offset = background.ImageYOffset;
      m_save_y_offset = m_y_offset;
      YOffset.Minimum = -YOffset.Maximum;
      YOffset.Value = Util.ClampDecimal(-m_y_offset);
      YOffset.Increment = (decimal) 0.01;

      SetImageProjectionControls();
    }

    /// <summary>
    /// Index 0 shows the scale and offset controls and hides the rotation and angle controls. Any
    /// other index does the opposite, and the top and bottom inputs are enabled only for index 1.
    /// The height is then set to the lowest bottom edge among visible controls, counting margin and
    /// padding. MinimumSize is lowered first when it would stop the control from shrinking.
    /// </summary>
    private void SetImageProjectionControls()
    {
      bool b;

      b = Projection.SelectedIndex != 0;
      ImageAzHolder.Visible = b;
      ImageAz.Visible = b;
      labelRotation.Visible = b;
      TopLbl.Visible = b;
      numberTop.Visible = b;
      BottomLbl.Visible = b;
      numberBottom.Visible = b;

      b = Projection.SelectedIndex == 0;
      XScale.Visible = b;
      XScaleLbl.Visible = b;
      YScale.Visible = b;
      YScaleLbl.Visible = b;
      XOffset.Visible = b;
      XOffsetLbl.Visible = b;
      YOffset.Visible = b;
      YOffsetLbl.Visible = b;

      b = Projection.SelectedIndex == 1;
      TopLbl.Enabled = b;
      numberTop.Enabled = b;
      BottomLbl.Enabled = b;
      numberBottom.Enabled = b;

      int max_bottom = 0;

      foreach (Control control in Controls)
      {
        if (control.Visible)
        {
          max_bottom = Math.Max(max_bottom, control.Bounds.Bottom + control.Margin.Bottom + control.Padding.Bottom);
        }
      }

      if (MinimumSize.Height > max_bottom)
        MinimumSize = new Size(MinimumSize.Width, max_bottom);
      Height = max_bottom;
    }

    /// <summary>
    /// A loaded Bitmap sets the button width to keep the image's aspect ratio at the current
    /// height, so a 400×200 image on a 30-pixel-high button gives a width of 60. An empty name, a
    /// failed load or a non-Bitmap image clears the background and stretches the button across the
    /// client width minus its left inset on both sides. Load errors are logged only for non-empty
    /// names.
    /// </summary>
    protected void SetButtonBitmap(string sFileName)
    {
      var worked = false;

      try
      {
        Bitmap bitmap = string.IsNullOrEmpty(sFileName) ? null : Image.FromFile(sFileName) as Bitmap;

        if (bitmap != null)
        {
          float ratio = (float)bitmap.Width / (float)bitmap.Height;
          imageButton.Width = (int)(imageButton.Height * ratio);
          imageButton.BackgroundImageLayout = ImageLayout.Stretch;
          imageButton.BackgroundImage = bitmap;
          worked = true;
        }
       
      }
      catch
      {
        if (!string.IsNullOrEmpty(sFileName))
        {
          RhinoApp.WriteLine(string.Format(Localization.LocalizeString("Error loading button bitmap \"{0}\" bitmap is missing or invalid.", this, 36), sFileName));
        }

      }
      if (!worked)
      {
        imageButton.BackgroundImage = null;
        imageButton.Width = ClientRectangle.Width - imageButton.Left * 2;
      }

      // Text appears only when no image is shown: an assign prompt when there is no name,
      // otherwise the missing file's name.
      if (imageButton.BackgroundImage != null)
      {
        imageButton.Text = string.Empty;
      }
      else { 
        if (string.IsNullOrEmpty(sFileName))
        {
          imageButton.Text = Localization.LocalizeString("Click here to assign", this, 37);
        }
        else
        {
          imageButton.Text = string.Format(Localization.LocalizeString("Cannot find '{0}', click here to assign", this, 99), Path.GetFileName(sFileName));
        }
      }
     }

    public FlamingoDoc Doc { get; private set; }

    public FlamingoDocumentProperties.Background Background
    {
      get
      {
        // Null when Doc is null, otherwise the record for channel Which.
        return Doc == null ? null : Doc.Properties.GetBackground(Which);
      }
    }

    public FlamingoBackgroundChannel Which { get; private set; }

    /// <summary>
    /// Rotation is taken from the holder's Azimuth in radians, not from ImageAz. Angles are
    /// converted to radians, so 45 on numberTop gives about 0.785. Offsets are negated back to
    /// their stored sign.
    /// </summary>
    public void CollectSettings()
    {
      m_rotation = ImageAzHolder.Azimuth;

      m_top = (float) numberTop.Value * (float) Math.PI/180.0f;
      m_bottom = (float)numberBottom.Value * (float)Math.PI/180.0f;
  
      m_x_cale = (float) XScale.Value;
      m_y_scale = (float) YScale.Value;
      m_x_offset = -(float) XOffset.Value;
      m_y_offset = -(float) YOffset.Value;
    }

    /// <summary>
    /// File names are compared case-insensitively, while the float values are compared exactly.
    /// </summary>
    public bool Changed()
    {
      return 
        m_projection != m_save_projection
        || string.Compare(m_find_file_name, m_save_find_file_name, StringComparison.OrdinalIgnoreCase) != 0 
        || string.Compare(m_file_name, m_save_file_name, StringComparison.OrdinalIgnoreCase) != 0
        || m_rotation != m_save_rotation
        || m_top != m_save_top
        || m_bottom != m_save_bottom
        || m_x_cale != m_save_x_scale
        || m_y_scale != m_save_y_scale
        || m_x_offset != m_save_x_offset
        || m_y_offset != m_save_y_offset
        ;
    }

    /// <summary>
    /// Nothing is written unless Changed reports a difference. A new image file is stored only when
    /// ImageMap.Initialize accepts the resolved path. Otherwise ImageFile is left as it was, and a
    /// thrown error is logged. The remaining fields are written in either case and the Rhino
    /// document is marked modified.
    /// </summary>
    public void CommitChanges()
    {
      CollectSettings();

      if (Changed())
      {
        if (string.Compare(m_find_file_name, m_save_find_file_name, StringComparison.OrdinalIgnoreCase) != 0)
        {
          try
          {
            using (var im = new ImageMap())
            {
              if (im.Initialize(m_find_file_name))
              {
                Background.ImageFile = m_find_file_name;
              }
            }
          }
          catch
          {
            if (!string.IsNullOrEmpty(m_find_file_name))
            {
              RhinoApp.WriteLine(string.Format(Localization.LocalizeString("Error initializing background image map \"{0}\".", this, 39), m_find_file_name));
            }
          }
        }

        FlamingoDocumentProperties.Background background = Background;
        background.Projection = (FlamingoBackgroundProjection) m_projection;
        background.ImageTopAngle = m_top;
        background.ImageBottomAngle = m_bottom;
        background.ImageRotation = m_rotation;
        background.ImageXScale = m_x_cale;
        background.ImageYScale = m_y_scale;
        background.ImageXOffset = m_x_offset;
        background.ImageYOffset = m_y_offset;
        Doc.RhinoDoc.Modified = true;
      }
    }

    void ImageButtonClick(object sender, EventArgs e)
    {
      // The dialog starts from the resolved path, or from the stored name when no file was found.
      string find = m_find_file_name;

      if (string.IsNullOrEmpty(find))
        find = m_file_name;

      string orig = find;

      if (Flamingo.UI.FileDialog.GetBitmapOpenFileDialog(this, ref find))
      {
        // Only a path that differs case-insensitively from the starting one replaces both names
        // and refreshes the button.
        if (string.Compare(find, orig, StringComparison.OrdinalIgnoreCase) != 0)
        {
          m_file_name = find;
          m_find_file_name = find;
          SetButtonBitmap(m_find_file_name);
        }
      }
    }

    private void ProjectionSelectedIndexChanged(object sender, EventArgs e)
    {
      m_projection = Projection.SelectedIndex;
      SetImageProjectionControls();
    }

    private void ImageAzValueChanged(object sender, EventArgs e)
    {
      // Degrees to radians. The holder is updated only when the change did not come from the
      // holder itself.
      m_rotation = (float) ImageAz.Value*(float) Math.PI/180f;

      if (!m_on_image_az_holder_azmuth_changed)
      {
        ImageAzHolder.Azimuth = m_rotation;
        ImageAzHolder.Invalidate();
      }
    }

    private void ImageAzHolderAzmuthChanged(object sender, MouseEventArgs e)
    {
      m_on_image_az_holder_azmuth_changed = true;
      // Clamped to ±180 degrees, so an Azimuth of 3.5 rad (about 200.5°) shows as 180.
      ImageAz.Value = (decimal)Math.Max(-180.0, Math.Min(180.0, ImageAzHolder.Azimuth * 180f / Math.PI));
      m_on_image_az_holder_azmuth_changed = false;
    }

    private void NumberTopValueChanged(object sender, EventArgs e)
    {
      m_top = (float) (numberTop.Value)*(float) (Math.PI/180.0);
      // Keeps bottom's upper limit equal to top.
      numberBottom.Maximum = numberTop.Value;
    }

    private void NumberBottomValueChanged(object sender, EventArgs e)
    {
      m_bottom = (float)(numberBottom.Value) * (float)(Math.PI / 180.0);
      // Keeps top's lower limit equal to bottom.
      numberTop.Minimum = numberBottom.Value;
    }
  }
}
