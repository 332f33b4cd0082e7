/*
 * Provides a WinForms panel that edits one background image's settings on a document: the image
 * file, a projection choice, rotation, top and bottom angles, and X/Y scale and offset. The
 * constructor reads each value from the document at index Which, keeps a saved copy next to a
 * working copy, and loads the controls. Event handlers keep the working fields in step while the
 * user edits. CommitChanges refreshes the working fields through CollectSettings and asks Changed
 * whether anything differs from the saved copies; only then does it write the settings back and
 * mark the document modified.
 */
using System;
using System.Windows.Forms;
using System.IO;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;
using Rhino.UI.Help;
using FlamingoNXtNet.UI;
using System.ComponentModel;

namespace FlamingoNXtNet
{
  public class BackgroundBitmapUserControl : UserControl
  {
#region Private Member Variables

    /// <summary>
    /// These attributes keep the component out of the property grid and out of designer-generated
    /// serialization.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    HelpComponent m_HelpComponent;

    /// <summary>
    /// Each setting is held as a pair: a working value that the controls update, and the value read
    /// at construction, which Changed compares against.
    /// </summary>
    protected int m_iProjection;//projection settings
    protected int m_siProjection;//saved projection settings

    protected string m_sFileName = "";	//bitmap file name
    protected string m_ssFileName = "";	//saved bitmap file name


    /// <summary>
    /// Holds the path that Util.FindFile resolved from m_sFileName. This path is used to load the
    /// button preview and to build the image map on commit.
    /// </summary>
    protected string m_sFindFileName = "";	//found bitmap file name
    protected string m_ssFindFileName = "";	//saved found bitmap file name
    protected float  m_fRotation;		//rotation value
    protected float  m_sfRotation;	//saved rotation value
    protected float  m_fTop;			//top angle value
    protected float  m_sfTop;			//saved top angle value
    protected float  m_fBottom;		//bottom angle value
    protected float  m_sfBottom;		//saved bottom angle value
    protected float  m_fXScale = 1.0f; //x scale value
    protected float  m_sfXScale = 1.0f; //saved x scale value
    protected float  m_fYScale = 1.0f; //y scale value
    protected float  m_sfYScale = 1.0f; //saved y scale value
    /// <summary>
    /// The offset initializers are overwritten by the constructor with the document's values.
    /// </summary>
    protected float  m_fXOffset = 1.0f; //x offset value
    protected float  m_sfXOffset = 1.0f; //saved x offset value
    protected float  m_fYOffset = 1.0f; //y offset value
    protected float  m_sfYOffset = 1.0f; //saved y offset value

    private CFlamingoNXtArDoc m_doc;
    /// <summary>
    /// Index passed to every Doc getter and setter to choose which background this panel edits.
    /// </summary>
    private int m_iWhich;

    /// <summary>
    /// Set only while ImageAzHolder_AzmuthChanged pushes the widget's value into ImageAz. It stops
    /// ImageAz_ValueChanged from writing that value back to the widget.
    /// </summary>
    protected bool m_bOnImageAzHolder_AzmuthChanged;

    /// <summary>
    /// Builds the controls only, with no document attached.
    /// </summary>
    private BackgroundBitmapUserControl()
    {
      InitializeComponent();
    }
    /// <summary>
    /// InitializeComponent must run first because every later step sets properties on
    /// designer-created controls.
    /// </summary>
    public BackgroundBitmapUserControl(ref CFlamingoNXtArDoc doc, int iWhich)
    {
      m_doc = doc;
      m_iWhich = iWhich;

      InitializeComponent();

      // The designer may leave the container null. The setup and help components need an owner
      // that Dispose will release.
      if (components == null)
        components = new System.ComponentModel.Container();

      m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
      m_SetUpComponent.AttachedToUserControl = this;

      // Each editing control is registered with the same help topic, so a help request on any of
      // them opens one page.
      m_HelpComponent = HelpComponent.New(this, "IDH_ADVANCED_BACKGROUND_BITMAP", true, components);

      m_HelpComponent.AddRhinoHelpRequest(imageButton, "IDH_ADVANCED_BACKGROUND_BITMAP");
      m_HelpComponent.AddRhinoHelpRequest(Projection, "IDH_ADVANCED_BACKGROUND_BITMAP");
      m_HelpComponent.AddRhinoHelpRequest(ImageAzHolder, "IDH_ADVANCED_BACKGROUND_BITMAP");
      m_HelpComponent.AddRhinoHelpRequest(ImageAz, "IDH_ADVANCED_BACKGROUND_BITMAP");
      m_HelpComponent.AddRhinoHelpRequest(numberTop, "IDH_ADVANCED_BACKGROUND_BITMAP");
      m_HelpComponent.AddRhinoHelpRequest(XScale, "IDH_ADVANCED_BACKGROUND_BITMAP");
      m_HelpComponent.AddRhinoHelpRequest(XOffset, "IDH_ADVANCED_BACKGROUND_BITMAP");
      m_HelpComponent.AddRhinoHelpRequest(numberBottom, "IDH_ADVANCED_BACKGROUND_BITMAP");
      m_HelpComponent.AddRhinoHelpRequest(YScale, "IDH_ADVANCED_BACKGROUND_BITMAP");
      m_HelpComponent.AddRhinoHelpRequest(YOffset, "IDH_ADVANCED_BACKGROUND_BITMAP");

      //projection
      m_iProjection = Doc.GetBackgroundProjection(Which);
      m_siProjection = m_iProjection;	//save original info
      // Assigning SelectedIndex raises Projection_SelectedIndexChanged, which also updates
      // m_iProjection and the layout.
      Projection.SelectedIndex = m_iProjection;

      m_sFileName = Doc.GetBackgroundImage(Which);
      m_ssFileName = m_sFileName;		//save original info
      m_sFindFileName = Util.FindFile(m_sFileName);
      m_ssFindFileName = m_sFindFileName;	//save original info
      SetButtonBitmap(m_sFindFileName);

      //rotation
      m_fRotation = (float)Doc.GetBgImageRotation(Which);
      m_sfRotation = m_fRotation;	//save original info	
      // Stored rotation is in radians and the spinner shows degrees, for example π/2 becomes 90.
      ImageAz.Value = Util.ClampDecimal(m_fRotation * 180f / (float)OnUtil.On_PI);
      ImageAzHolder.Azimuth = m_fRotation;
      ImageAzHolder.AzimuthChanged += new MIROZO.WinForms.AzDisplayButton.AzimuthChangedEventHandler(ImageAzHolder_AzmuthChanged);

      //top angle
      m_fTop = (float)Doc.GetBgImageAngle(1, Which);
      m_sfTop = m_fTop;	//save original info	
      // The designer sets only Maximum for this spinner, so the range is widened to −90..90 before
      // Value is assigned.
      numberTop.Minimum = new decimal(-90);
      numberTop.Maximum = new decimal(90);
      // The degree value is clamped to the spinner range, for example 2 rad ≈ 114.6° becomes 90.
      numberTop.Value = new decimal(Math.Max(-90f, Math.Min(90f, m_fTop * 180f / (float)OnUtil.On_PI)));
      //bottom angle
      m_fBottom = (float)Doc.GetBgImageAngle(0, Which);
      m_sfBottom = m_fBottom;	//save original info	
      numberBottom.Minimum = new decimal(-90);
      numberBottom.Maximum = new decimal(90);
      numberBottom.Value = new decimal(Math.Max(-90f, Math.Min(90f, m_fBottom * 180f / (float)OnUtil.On_PI)));
      // Interlocks the two spinners so that bottom never exceeds top. For example, top 30 and
      // bottom −10 give numberTop a minimum of −10 and numberBottom a maximum of 30.
      numberTop.Minimum = numberBottom.Value;
      numberBottom.Maximum = numberTop.Value;

      //x scale
      m_fXScale = (float)Doc.GetBgImageXScale(Which);
      m_sfXScale = m_fXScale;		//save original info	
      XScale.Value = Util.ClampDecimal(m_fXScale);
      // Scale spinners step by 0.1. The offset spinners below step by 0.01.
      XScale.Increment = new Decimal(0.1f);
      //y scale
      m_fYScale = (float)Doc.GetBgImageYScale(Which);
      m_sfYScale = m_fYScale;		//save original info	
      YScale.Value = Util.ClampDecimal(m_fYScale);
      YScale.Increment = new Decimal(0.1f);

      //x offset
      m_fXOffset = (float)Doc.GetBgImageXOffset(Which);
      m_sfXOffset = m_fXOffset;		//save original info	
      // The designer maximum is 1000000, so the offset range becomes −1000000..1000000.
      XOffset.Minimum = -XOffset.Maximum;
      // The spinner shows the negated offset, for example a stored 0.25 displays as −0.25.
      // CollectSettings negates it back.
      XOffset.Value = Util.ClampDecimal(-m_fXOffset);
      XOffset.Increment = new Decimal(0.01f);
      //y offset
      m_fYOffset = (float)Doc.GetBgImageYOffset(Which);
      m_sfYOffset = m_fYOffset;		//save original info	
      YOffset.Minimum = -YOffset.Maximum;
      YOffset.Value = Util.ClampDecimal(-m_fYOffset);
      YOffset.Increment = new Decimal(0.01f);

      // Runs once after every control holds its value, so the visibility and height reflect the
      // final projection.
      SetImageProjectionControls();
    }
    /// <summary>
    /// Index 0 shows the scale and offset controls and hides rotation and angles. Any other index
    /// does the reverse, but the angle spinners are enabled only for index 1. The panel height is
    /// then fitted to the visible controls.
    /// </summary>
    private void SetImageProjectionControls()
    {
      bool bSettingForRect = (Projection.SelectedIndex != 0);
      ImageAzHolder.Visible = bSettingForRect;
      ImageAz.Visible = bSettingForRect;
      labelRotation.Visible = bSettingForRect;
      TopLbl.Visible = bSettingForRect;
      numberTop.Visible = bSettingForRect;
      BottomLbl.Visible = bSettingForRect;
      numberBottom.Visible = bSettingForRect;

      bSettingForRect = !bSettingForRect;
      XScale.Visible = bSettingForRect;
      XScaleLbl.Visible = bSettingForRect;
      YScale.Visible = bSettingForRect;
      YScaleLbl.Visible = bSettingForRect;
      XOffset.Visible = bSettingForRect;
      XOffsetLbl.Visible = bSettingForRect;
      YOffset.Visible = bSettingForRect;
      YOffsetLbl.Visible = bSettingForRect;

      bSettingForRect = (Projection.SelectedIndex == 1);
      TopLbl.Enabled = bSettingForRect;
      numberTop.Enabled = bSettingForRect;
      BottomLbl.Enabled = bSettingForRect;
      numberBottom.Enabled = bSettingForRect;

      // Find all the visible controls' max height, this is the new height
      int nNewHeight = 0;
      // The new height is the lowest visible bottom edge, including that control's margin and
      // padding.
      foreach (Control control in this.Controls)
      {
        if (control.Visible)
        {
          nNewHeight = Math.Max(nNewHeight, control.Bounds.Bottom + control.Margin.Bottom + control.Padding.Bottom);
        }
      }

      // if the min size is greater than the new height then adjust min size
      if (this.MinimumSize.Height > nNewHeight)
        this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, nNewHeight);

      // Set the new height
      this.Height = nNewHeight;
    }
    /// <summary>
    /// Loads the file as the button's background image and sizes the button to the image's aspect
    /// ratio. For example, a 40-pixel-high button showing an 800×400 image becomes 80 wide. An
    /// empty name, or a load that throws, leaves no image, a full-width button and a prompt text
    /// instead.
    /// </summary>
    protected void SetButtonBitmap(string sFileName)
    {
      bool bOk = false;
      try
      {
        System.Drawing.Bitmap dib;
        if (String.IsNullOrEmpty(sFileName))
          dib = null;
        else
          dib = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(sFileName);
        if (dib != null)
        {
          float a = (float)dib.Width;
          float b = (float)dib.Height;
          float fAspect = a / b;
          imageButton.Width = (int)(imageButton.Height * fAspect);
          imageButton.BackgroundImageLayout = ImageLayout.Stretch;
          imageButton.BackgroundImage = dib;
          bOk = true;
        }
      }
      catch
      {
        if (!String.IsNullOrEmpty(sFileName))
        {
          // Reached when Image.FromFile throws for a missing or unreadable file. The error goes to
          // the Rhino command line and the button falls back below.
          RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Error loading button bitmap \"{0}\" bitmap is missing or invalid.\n", 1), sFileName));
        }
      }
      if (!bOk)
      {
        imageButton.BackgroundImage = null;
        // Spans the client area, leaving the button's left gap on both sides.
        imageButton.Width = ClientRectangle.Width - imageButton.Left * 2;
      }
      if (imageButton.BackgroundImage != null)
      {
        imageButton.Text = String.Empty;
      }
      else
      {
        // An empty name asks for assignment, while a name that failed to load shows just its file
        // part in the message.
        if (String.IsNullOrEmpty(sFileName))
          imageButton.Text = Localization.LocalizeString("Click here to assign", 961);
        else
          imageButton.Text = String.Format(Localization.LocalizeString("Cannot find '{0}',click here to assign", 962), Path.GetFileName(sFileName));
      }
    }

    public CFlamingoNXtArDoc Doc { get { return m_doc; } }
    public int Which { get { return m_iWhich; } }
    #endregion

    /// <summary>
    /// Reads the final control values into the working fields. Angles are converted from degrees to
    /// radians and offsets are negated back. Rotation comes from the widget, which already holds
    /// radians. Projection and file names are not read here because their handlers keep them
    /// current.
    /// </summary>
    public void CollectSettings()
    {
      m_fRotation = ImageAzHolder.Azimuth;
      m_fTop = decimal.ToSingle(numberTop.Value) * (float)OnUtil.On_PI / 180f;
      m_fBottom = decimal.ToSingle(numberBottom.Value) * (float)OnUtil.On_PI / 180f;
      m_fXScale = decimal.ToSingle(XScale.Value);
      m_fYScale = decimal.ToSingle(YScale.Value);
      m_fXOffset = -decimal.ToSingle(XOffset.Value);
      m_fYOffset = -decimal.ToSingle(YOffset.Value);
    }

    /// <summary>
    /// File names are compared ignoring case. Floats are compared exactly, so any difference counts
    /// as a change.
    /// </summary>
    public bool Changed()
    {
      return (
        m_iProjection != m_siProjection ||	//projection changed
        string.Compare(m_sFindFileName, m_ssFindFileName, true) != 0 || //file changed
        string.Compare(m_sFileName, m_ssFileName, true) != 0 || //file changed (NOT SURE why we need to check both but check both to be sure
        m_fRotation != m_sfRotation ||		//rotation changed
        m_fTop != m_sfTop ||				//top angle changed
        m_fBottom != m_sfBottom ||			//bottom angle changed
        m_fXScale != m_sfXScale ||			//x scale changed
        m_fYScale != m_sfYScale ||			//y scale changed
        m_fXOffset != m_sfXOffset ||		//x offset changed
        m_fYOffset != m_sfYOffset ||		//y offset changed
        false
        );
    }

    /// <summary>
    /// When anything changed, every setting is written, not only the changed ones.
    /// </summary>
    public void CommitChanges()
		{
      CollectSettings();
			if (Changed())
			{
        // The image map is rebuilt only when the resolved path differs. If Init returns false or
        // throws, the document's image is left as it was, but the other settings below are still
        // written.
        if (string.Compare(m_sFindFileName, m_ssFindFileName, true) != 0)
        {
          try
          {
            TallaVel.MArImageMap ImageMap = new TallaVel.MArImageMap();
            if (ImageMap.Init(m_sFindFileName))
            {
              Doc.SetBackgroundImage(ImageMap, Which);
            }
          }
          catch
          {
            if (!String.IsNullOrEmpty(m_sFindFileName))
            {
              RhUtil.RhinoApp().Print(String.Format(Localization.LocalizeString("Error initializing background image map \"{0}\".\n", 2), m_sFindFileName));
            }
          }
        }
        Doc.SetBackgroundProjection(m_iProjection, Which);
        Doc.SetBgImageAngle(1, m_fTop, Which);
        Doc.SetBgImageAngle(0, m_fBottom, Which);
        Doc.SetBgImageRotation(m_fRotation, Which);
        Doc.SetBgImageXScale(m_fXScale, Which);
        Doc.SetBgImageYScale(m_fYScale, Which);
        Doc.SetBgImageXOffset(m_fXOffset, Which);
        Doc.SetBgImageYOffset(m_fYOffset, Which);

        // Flags the Rhino document as modified so the edit is treated as unsaved.
        Doc.SetRhinoDocModifiedFlag(true);
      }
    }

    /// <summary>
    /// Starts the dialog at the resolved path, or at the stored name if none was resolved. A pick
    /// that differs (ignoring case) sets both names, so Changed and CommitChanges see a file
    /// change.
    /// </summary>
    private void imageButton_Click(object sender, EventArgs e)
    {
      string sFindFileName = this.m_sFindFileName;
      if (sFindFileName == null || sFindFileName.Length < 1)
        sFindFileName = this.m_sFileName;

      string sOldFindFileName = sFindFileName;
      if (Util.GetBitmapOpenFileDialog(this, ref sFindFileName))
      {
        if (string.Compare(sFindFileName, sOldFindFileName, true) != 0)
        {
          this.m_sFileName = sFindFileName;
          this.m_sFindFileName = sFindFileName;
          this.SetButtonBitmap(m_sFindFileName);
        }
      }
    }
    /// <summary>
    /// Records the new projection and re-lays out the panel for it.
    /// </summary>
    private void Projection_SelectedIndexChanged(object sender, EventArgs e)
    {
      m_iProjection = Projection.SelectedIndex;
      SetImageProjectionControls();
    }
    /// <summary>
    /// Converts the spinner's degrees to radians for m_fRotation. The widget is redrawn unless the
    /// change came from the widget itself.
    /// </summary>
    private void ImageAz_ValueChanged(object sender, EventArgs e)
    {
      m_fRotation = Decimal.ToSingle(ImageAz.Value) * (float)OnUtil.On_PI / 180.0f;
      if (!m_bOnImageAzHolder_AzmuthChanged)
      {
        ImageAzHolder.Azimuth = m_fRotation;
        ImageAzHolder.Invalidate();
      }
    }
    /// <summary>
    /// Converts the widget's radians to degrees clamped to ±180, for example π gives 180. The flag
    /// around the assignment stops the spinner handler from feeding the value back.
    /// </summary>
    private void ImageAzHolder_AzmuthChanged(object sender, MouseEventArgs e)
    {
      m_bOnImageAzHolder_AzmuthChanged = true;
      ImageAz.Value = new Decimal(Math.Max(-180.0, Math.Min(180.0, ImageAzHolder.Azimuth * 180f / OnUtil.On_PI)));
      m_bOnImageAzHolder_AzmuthChanged = false;
    }
    /// <summary>
    /// Moving top raises the ceiling of numberBottom so that bottom cannot pass top.
    /// </summary>
    private void numberTop_ValueChanged(object sender, EventArgs e)
    {
      m_fTop = Decimal.ToSingle(numberTop.Value) * (float)OnUtil.On_PI / 180.0f;
      numberBottom.Maximum = numberTop.Value;
    }
    /// <summary>
    /// Moving bottom raises the floor of numberTop, which mirrors the handler above.
    /// </summary>
    private void numberBottom_ValueChanged(object sender, EventArgs e)
    {
      m_fBottom = Decimal.ToSingle(numberBottom.Value) * (float)OnUtil.On_PI / 180.0f;
      numberTop.Minimum = numberBottom.Value;
    }

    #region Windows Form Designer generated code
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The container also owns the setup and help components added in the constructor, so they
      // are released here.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackgroundBitmapUserControl));
      this.TopLbl = new System.Windows.Forms.Label();
      this.BottomLbl = new System.Windows.Forms.Label();
      this.XScaleLbl = new System.Windows.Forms.Label();
      this.imageButton = new System.Windows.Forms.Button();
      this.XOffsetLbl = new System.Windows.Forms.Label();
      this.YScaleLbl = new System.Windows.Forms.Label();
      this.Projection = new System.Windows.Forms.ComboBox();
      this.YOffsetLbl = new System.Windows.Forms.Label();
      this.ImageAz = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numberTop = new MIROZO.WinForms.RMAUINumericUpDown();
      this.XScale = new MIROZO.WinForms.RMAUINumericUpDown();
      this.XOffset = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numberBottom = new MIROZO.WinForms.RMAUINumericUpDown();
      this.YScale = new MIROZO.WinForms.RMAUINumericUpDown();
      this.YOffset = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelRotation = new System.Windows.Forms.Label();
      this.ImageAzHolder = new MIROZO.WinForms.AzDisplayButton();
      ((System.ComponentModel.ISupportInitialize)(this.ImageAz)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numberTop)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.XScale)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.XOffset)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numberBottom)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.YScale)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.YOffset)).BeginInit();
      this.SuspendLayout();
      // 
      // TopLbl
      // 
      resources.ApplyResources(this.TopLbl, "TopLbl");
      this.TopLbl.Name = "TopLbl";
      // 
      // BottomLbl
      // 
      resources.ApplyResources(this.BottomLbl, "BottomLbl");
      this.BottomLbl.Name = "BottomLbl";
      // 
      // XScaleLbl
      // 
      resources.ApplyResources(this.XScaleLbl, "XScaleLbl");
      this.XScaleLbl.Name = "XScaleLbl";
      // 
      // imageButton
      // 
      resources.ApplyResources(this.imageButton, "imageButton");
      this.imageButton.Name = "imageButton";
      this.imageButton.UseVisualStyleBackColor = true;
      this.imageButton.Click += new System.EventHandler(this.imageButton_Click);
      // 
      // XOffsetLbl
      // 
      resources.ApplyResources(this.XOffsetLbl, "XOffsetLbl");
      this.XOffsetLbl.Name = "XOffsetLbl";
      // 
      // YScaleLbl
      // 
      resources.ApplyResources(this.YScaleLbl, "YScaleLbl");
      this.YScaleLbl.Name = "YScaleLbl";
      // 
      // Projection
      // 
      resources.ApplyResources(this.Projection, "Projection");
      this.Projection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.Projection.FormattingEnabled = true;
      this.Projection.Items.AddRange(new object[] {
            resources.GetString("Projection.Items"),
            resources.GetString("Projection.Items1"),
            resources.GetString("Projection.Items2")});
      this.Projection.Name = "Projection";
      this.Projection.SelectedIndexChanged += new System.EventHandler(this.Projection_SelectedIndexChanged);
      // 
      // YOffsetLbl
      // 
      resources.ApplyResources(this.YOffsetLbl, "YOffsetLbl");
      this.YOffsetLbl.Name = "YOffsetLbl";
      // 
      // ImageAz
      // 
      resources.ApplyResources(this.ImageAz, "ImageAz");
      this.ImageAz.DecimalPlaces = 2;
      this.ImageAz.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
      this.ImageAz.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
      this.ImageAz.Name = "ImageAz";
      this.ImageAz.ValueChanged += new System.EventHandler(this.ImageAz_ValueChanged);
      // 
      // numberTop
      // 
      resources.ApplyResources(this.numberTop, "numberTop");
      this.numberTop.DecimalPlaces = 2;
      this.numberTop.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
      this.numberTop.Name = "numberTop";
      this.numberTop.ValueChanged += new System.EventHandler(this.numberTop_ValueChanged);
      // 
      // XScale
      // 
      resources.ApplyResources(this.XScale, "XScale");
      this.XScale.DecimalPlaces = 2;
      this.XScale.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
      this.XScale.Name = "XScale";
      // 
      // XOffset
      // 
      resources.ApplyResources(this.XOffset, "XOffset");
      this.XOffset.DecimalPlaces = 2;
      this.XOffset.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
      this.XOffset.Name = "XOffset";
      // 
      // numberBottom
      // 
      resources.ApplyResources(this.numberBottom, "numberBottom");
      this.numberBottom.DecimalPlaces = 2;
      this.numberBottom.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
      this.numberBottom.Name = "numberBottom";
      this.numberBottom.ValueChanged += new System.EventHandler(this.numberBottom_ValueChanged);
      // 
      // YScale
      // 
      resources.ApplyResources(this.YScale, "YScale");
      this.YScale.DecimalPlaces = 2;
      this.YScale.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
      this.YScale.Name = "YScale";
      // 
      // YOffset
      // 
      resources.ApplyResources(this.YOffset, "YOffset");
      this.YOffset.DecimalPlaces = 2;
      this.YOffset.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
      this.YOffset.Name = "YOffset";
      // 
      // labelRotation
      // 
      resources.ApplyResources(this.labelRotation, "labelRotation");
      this.labelRotation.Name = "labelRotation";
      // 
      // ImageAzHolder
      // 
      resources.ApplyResources(this.ImageAzHolder, "ImageAzHolder");
      this.ImageAzHolder.AzBorder = 6;
      this.ImageAzHolder.Azimuth = 0F;
      this.ImageAzHolder.DrawArrow = false;
      this.ImageAzHolder.DrawGrid = true;
      this.ImageAzHolder.DrawWhiteHotSpot = false;
      this.ImageAzHolder.Name = "ImageAzHolder";
      this.ImageAzHolder.UseVisualStyleBackColor = true;
      // 
      // BackgroundBitmapUserControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.labelRotation);
      this.Controls.Add(this.YOffset);
      this.Controls.Add(this.imageButton);
      this.Controls.Add(this.YScale);
      this.Controls.Add(this.TopLbl);
      this.Controls.Add(this.numberBottom);
      this.Controls.Add(this.BottomLbl);
      this.Controls.Add(this.XOffset);
      this.Controls.Add(this.XScaleLbl);
      this.Controls.Add(this.XScale);
      this.Controls.Add(this.XOffsetLbl);
      this.Controls.Add(this.numberTop);
      this.Controls.Add(this.YScaleLbl);
      this.Controls.Add(this.ImageAz);
      this.Controls.Add(this.Projection);
      this.Controls.Add(this.ImageAzHolder);
      this.Controls.Add(this.YOffsetLbl);
      this.Name = "BackgroundBitmapUserControl";
      ((System.ComponentModel.ISupportInitialize)(this.ImageAz)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numberTop)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.XScale)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.XOffset)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numberBottom)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.YScale)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.YOffset)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label TopLbl;
    private System.Windows.Forms.Label BottomLbl;
    private System.Windows.Forms.Label XScaleLbl;
    /// <summary>
    /// Unlike the other controls, this field is public.
    /// </summary>
    public System.Windows.Forms.Button imageButton;
    private System.Windows.Forms.Label XOffsetLbl;
    private System.Windows.Forms.Label YScaleLbl;
    private System.Windows.Forms.ComboBox Projection;
    private System.Windows.Forms.Label YOffsetLbl;
    private MIROZO.WinForms.AzDisplayButton ImageAzHolder;
    private MIROZO.WinForms.RMAUINumericUpDown ImageAz;
    private MIROZO.WinForms.RMAUINumericUpDown numberTop;
    private MIROZO.WinForms.RMAUINumericUpDown XScale;
    private MIROZO.WinForms.RMAUINumericUpDown XOffset;
    private MIROZO.WinForms.RMAUINumericUpDown numberBottom;
    private MIROZO.WinForms.RMAUINumericUpDown YScale;
    private MIROZO.WinForms.RMAUINumericUpDown YOffset;
    private System.Windows.Forms.Label labelRotation;

    #endregion
  }
}
