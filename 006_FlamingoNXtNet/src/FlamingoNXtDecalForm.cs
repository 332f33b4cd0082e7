/*
 * Implements a modal dialog that edits a decal's projection, image masking, strength, reflective
 * finish, transparency and flag bits. The constructor builds its own MArDecal from the one passed
 * in, fills the combo boxes with small wrapper items and loads every control from that decal. Only
 * after that does it let change handlers run. OnLoad swaps the designer's placeholder button for a
 * FlamingoNXtImageMapButton bound to the decal, which draws the masked preview through
 * buttonImageMap_PixelMask. Mask type, reverse, sensitivity and blur are written to the decal as
 * they change; the remaining values are written only in buttonOK_Click, which then preps the
 * material.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using MIROZO.OpenNURBS;

#endregion Using Directives

namespace FlamingoNXtNet
 {
  /// <summary>
  /// Callers construct it with a decal, show it, then read the edited result from Decal and whether
  /// any control changed from Modified.
  /// </summary>
  public class FlamingoNXtDecalForm : Form
   {
    /// <summary>
    /// Combo box item carrying one projection value; the combo box displays it through ToString,
    /// and code reads the value back through Projection.
    /// </summary>
    internal class ProjectionComboBoxItem
     {
      /// <summary>
      /// The kSpherical initializer is always replaced, because the only constructor assigns the
      /// passed value.
      /// </summary>
      private TallaVel.MArDecal.kProjection m_Projection = TallaVel.MArDecal.kProjection.kSpherical;

      public ProjectionComboBoxItem(TallaVel.MArDecal.kProjection projection)
       {
        m_Projection = projection;
       }

      public TallaVel.MArDecal.kProjection Projection
       {
        get { return m_Projection; }
       }

      public override string ToString()
       {
        return FlamingoNXtArDecal.ProjectionString((int) Projection);
       }
     }

    /// <summary>
    /// Projection direction values are bit masks matching the decal's Flags bits: kForward is 8,
    /// kBackward is 4, and kForwardAndBackward is 12, which is 8 | 4. That lets an item's value be
    /// ORed straight into Flags, and ~12 clears both bits at once.
    /// </summary>
    internal class ProjectionDirectionComboBoxItem
     {
      public enum kProjection
       {
        kUnknown = 0,
        kForward = 8,
        kBackward = 4,
        kForwardAndBackward = 12,
       }

      private kProjection m_Projection;

      public ProjectionDirectionComboBoxItem(kProjection projection)
       {
        m_Projection = projection;
       }

      public kProjection Projection
       {
        get { return m_Projection; }
       }

      public override string ToString()
       {
        switch (Projection)
         {
          case kProjection.kForward:
           return FlamingoNXtNet.UI.Localization.LocalizeString("Forward", 0xf8);
          case kProjection.kBackward:
           return FlamingoNXtNet.UI.Localization.LocalizeString("Backward", 0xf9);
          case kProjection.kForwardAndBackward:
           return FlamingoNXtNet.UI.Localization.LocalizeString("Forward & backward", 0xfa);
          default:
           return FlamingoNXtNet.UI.Localization.LocalizeString("Unknown projection", 0xfb);
         }
       }
     }

    /// <summary>
    /// Combo box item carrying one masking type, shown with a localized name; values outside the
    /// three handled cases display as an unknown masking type.
    /// </summary>
    internal class MaskTypeComboBoxItem
     {
      private TallaVel.MArImageMap.kMaskingType m_MaskingType;

      public MaskTypeComboBoxItem(TallaVel.MArImageMap.kMaskingType mask_type)
       {
        m_MaskingType = mask_type;
       }

      public TallaVel.MArImageMap.kMaskingType MaskingType
       {
        get { return m_MaskingType; }
       }

      public override string ToString()
       {
        switch (MaskingType)
         {
          case TallaVel.MArImageMap.kMaskingType.kColor:
           return FlamingoNXtNet.UI.Localization.LocalizeString("Color", 0xfc);
          case TallaVel.MArImageMap.kMaskingType.kAlpha:
           return FlamingoNXtNet.UI.Localization.LocalizeString("Alpha channel", 0xfd);
          case TallaVel.MArImageMap.kMaskingType.kNone:
           return FlamingoNXtNet.UI.Localization.LocalizeString("None", 0xfe);
          default:
           return FlamingoNXtNet.UI.Localization.LocalizeString("Unknown masking type", 0xff);
         }
       }
     }

    private FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
    private Rhino.UI.Help.HelpComponent m_HelpComponent;
    /// <summary>
    /// Set to true by the change handlers once m_bDoOnChanged allows them to act; it is never reset
    /// to false here.
    /// </summary>
    private bool m_bModified;
    /// <summary>
    /// Stays null until OnLoad replaces buttonImage with it, so any handler that touches it depends
    /// on the form having loaded.
    /// </summary>
    private FlamingoNXtImageMapButton buttonImageMap;

    /// <summary>
    /// The decal every control edits; it is exposed through Decal.
    /// </summary>
    private TallaVel.MArDecal m_Decal;
    /// <summary>
    /// Holds buttonMaskColor's designer BackColor so SetMaskControls can restore it whenever color
    /// masking is off.
    /// </summary>
    private Color m_DefaultButtonColor = SystemColors.ButtonFace;
    /// <summary>
    /// Stays false while the constructor fills the controls, so the value-changed events fired
    /// during setup neither edit the decal nor set Modified.
    /// </summary>
    private bool m_bDoOnChanged;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownIOR;
    private Label labelIOR;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownTransparency;
    private Label labelTransparency;
    private Label labelProjectionDirection;
    private ComboBox comboBoxProjectionDir;
    /// <summary>
    /// Chooses whether OnLoad labels the accept button "Place" or "OK"; the click behaves the same
    /// either way.
    /// </summary>
    private bool m_bOkayButtonAsPlaceButton;
    private CheckBox checkBoxDoubleSided;
    private CheckBox checkBoxMirror;
    private Button buttonCancel;
    private Button buttonOK;
    private Label labelBlur;
    private Label LabelSensitivity;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownBlur;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownSensitivity;
    private CheckBox checkBoxTransparent;
    private CheckBox checkBoxDropper;
    private Button buttonMaskColor;
    private CheckBox checkBoxReverse;
    private ComboBox comboBoxMaskType;
    private Button buttonImage;
    private CheckBox checkBoxMetallic;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownIntensity;
    private Label labelSharpness;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownSharpness;
    private Label labelIntensity;
    private Button buttonHelp;
    private Label labelColor;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownBump;
    private Label labelBump;
    private MIROZO.WinForms.RMAUINumericUpDown numericUpDownColor;
    private MIROZO.WinForms.RMAUISeparatorLabel labelStrength;
    private MIROZO.WinForms.RMAUISeparatorLabel labelReflectiveFinish;
    private MIROZO.WinForms.RMAUISeparatorLabel labelMasking;
    private MIROZO.WinForms.RMAUISeparatorLabel labelAdvanced;
    private IContainer components;
    private ToolTip toolTip1;
    private Label labelDisplayMaskColor;
    private TextBox textBoxFileName;
    private Button buttonBrowse;
    private ComboBox comboBoxProjection;
    private Label labelProjection;
    private ComboBox comboBoxLinkStyle;
    private TableLayoutPanel tableLayoutPanelMain;
    private TableLayoutPanel tableLayoutPanelFile;
    private TableLayoutPanel tableLayoutPanelProjection;
    private TableLayoutPanel tableLayoutPanelButtons;
    private Button buttonRefresh;

    /// <summary>
    /// Used only by the Windows Forms designer; at runtime the form needs a decal.
    /// </summary>
    private FlamingoNXtDecalForm()
     {
      // Required for Windows Form Designer support
      InitializeComponent();
     }

    /// <summary>
    /// The decal is passed by ref but never reassigned; edits go to the MArDecal built on the next
    /// lines, and callers read it back through Decal.
    /// </summary>
    public FlamingoNXtDecalForm(ref TallaVel.MArDecal decal, bool okButtonAsPlaceButton)
     {
      if (null == decal)
       throw new Exception(FlamingoNXtNet.UI.Localization.LocalizeString("FlamingoNXtDecalForm must be passed a valid decal", 0xf5));

      // The form works on this new MArDecal built from the argument, not on the argument reference
      // itself.
      m_Decal = new TallaVel.MArDecal(decal);

      m_bOkayButtonAsPlaceButton = okButtonAsPlaceButton;

      InitializeComponent();

      // Projection type
      comboBoxProjection.Items.Add(new ProjectionComboBoxItem(TallaVel.MArDecal.kProjection.kCylindrical));
      comboBoxProjection.Items.Add(new ProjectionComboBoxItem(TallaVel.MArDecal.kProjection.kPlanar));
      comboBoxProjection.Items.Add(new ProjectionComboBoxItem(TallaVel.MArDecal.kProjection.kSpherical));
      // The loop stops at the first item whose projection equals the decal's. If none matches,
      // SelectedIndex stays -1, and buttonOK_Click then leaves Decal.Projection unchanged.
      for (int i = 0; comboBoxProjection.SelectedIndex < 0 && i < comboBoxProjection.Items.Count; i++)
       {
        ProjectionComboBoxItem item = comboBoxProjection.Items[i] as ProjectionComboBoxItem;
        if (null != item)
         {
          if ((int) item.Projection == Decal.Projection)
           comboBoxProjection.SelectedIndex = i;
         }
       }

      // Color
      Util.InitNumericUpDownControl(numericUpDownColor, 0.0, 1.0, Decal.Strength);

      // Bump
      Util.InitNumericUpDownControl(numericUpDownBump, -5.0, 5.0, Decal.Bump);

      // Highlight
      TallaVel.IArMaterial material = Decal.Material;
      // When the decal has no material, highlight intensity and sharpness show 0.
      Util.InitNumericUpDownControl(numericUpDownIntensity, 0, 1, (null == material) ? 0.0 : material.HighlightIntensity);
      Util.InitNumericUpDownControl(numericUpDownSharpness, 0, 1, (null == material) ? 0.0 : material.Shininess);
      // A HighlightType of 1 is shown as metallic; any other value, or no material, leaves the box
      // unchecked. buttonOK_Click writes 1 or 0 back.
      checkBoxMetallic.Checked = (null != material && (1 == material.HighlightType));

      // Masking type
      comboBoxMaskType.Items.Add(new MaskTypeComboBoxItem(TallaVel.MArImageMap.kMaskingType.kNone));
      comboBoxMaskType.Items.Add(new MaskTypeComboBoxItem(TallaVel.MArImageMap.kMaskingType.kColor));
      comboBoxMaskType.Items.Add(new MaskTypeComboBoxItem(TallaVel.MArImageMap.kMaskingType.kAlpha));

      // If Decal.MaskType matches none of the three items, the mask type combo is left with no
      // selection.
      SetMaskingTypeComboSelection(Decal.MaskType);

      // Masking color
      checkBoxDropper.Checked = ((int) TallaVel.MArImageMap.kMaskingType.kColor == Decal.MaskType);
      // The designer color is read here, before the next line overwrites BackColor, so
      // SetMaskControls can restore it later.
      m_DefaultButtonColor = buttonMaskColor.BackColor;
      buttonMaskColor.BackColor = Util.ArNxtColorToColor(Decal.MaskColor, 255);
      // The label's text is derived from the button color, so it reflects the mask color just
      // applied.
      labelDisplayMaskColor.Text = Util.ColorToString(buttonMaskColor.BackColor, false);

      // Sensitivity
      Util.InitNumericUpDownControl(numericUpDownSensitivity, 0.0, 1.0, Decal.MaskSensitivity);
      // Blur
      Util.InitNumericUpDownControl(numericUpDownBlur, 0.0, 1.0, Decal.MaskBlur);

      // Reverse and Transparent
      checkBoxReverse.Checked = Decal.ReverseMaskOn;
      // The mask type is applied after these values are loaded, which lets SetMaskControls enable
      // or disable them and set the mask button color.
      checkBoxTransparent.Checked = Decal.TransparentMaskOn;
      // Set mask controls
      SetMaskControls(Decal.MaskType);

      // Transparency, IndexOfRefraction
      Util.InitNumericUpDownControl(numericUpDownTransparency, 0.0, 1.0, (null == material) ? 0.0 : material.Transparency);
      // When there is no material, transparency shows 0 and IOR shows 1.0, the bottom of its 1 to
      // 3 range.
      Util.InitNumericUpDownControl(numericUpDownIOR, 1.0, 3.0, (null == material) ? 1.0 : material.IndexOfRefraction);

      // Flags
      checkBoxDoubleSided.Checked = (0 != (Decal.Flags & (int) TallaVel.MArDecal.kFlags.kDoubleSided));
      // Mirror is shown as the decal's kXAxisReversed flag bit.
      checkBoxMirror.Checked = (0 != (Decal.Flags & (int) TallaVel.MArDecal.kFlags.kXAxisReversed));
      comboBoxProjectionDir.Items.Add(new ProjectionDirectionComboBoxItem(ProjectionDirectionComboBoxItem.kProjection.kForwardAndBackward));
      comboBoxProjectionDir.Items.Add(new ProjectionDirectionComboBoxItem(ProjectionDirectionComboBoxItem.kProjection.kForward));
      comboBoxProjectionDir.Items.Add(new ProjectionDirectionComboBoxItem(ProjectionDirectionComboBoxItem.kProjection.kBackward));
      // Example: Flags of 13 (8 | 4 | 1) sets both booleans and selects Forward & backward, while
      // Flags of 1 sets neither and falls through to Forward.
      bool bForwardProjection = (0 != ((int) ProjectionDirectionComboBoxItem.kProjection.kForward & Decal.Flags));
      bool bBackwardProjection = (0 != ((int) ProjectionDirectionComboBoxItem.kProjection.kBackward & Decal.Flags));
      // When neither direction bit is set, Forward is selected, so the next OK click writes the
      // forward bit into Flags.
      if (bBackwardProjection && bForwardProjection)
       SetProjectionComboSelection(ProjectionDirectionComboBoxItem.kProjection.kForwardAndBackward);
      else if (bBackwardProjection)
       SetProjectionComboSelection(ProjectionDirectionComboBoxItem.kProjection.kBackward);
      else if (bForwardProjection)
       SetProjectionComboSelection(ProjectionDirectionComboBoxItem.kProjection.kForward);
      else
       SetProjectionComboSelection(ProjectionDirectionComboBoxItem.kProjection.kForward);

      // The link style combo is filled and selected from the decal by a shared helper;
      // buttonOK_Click writes it back through the matching setter.
      ImageLinkStyleComboBoxItem.InitComboBox(comboBoxLinkStyle, Decal);

      // Events raised from here on are treated as user edits.
      m_bDoOnChanged = true;

      // The setup and help components are added to the components container, so Dispose releases
      // them together with the designer's components.
      if (null == components)
       components = new Container();
      m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
      m_SetUpComponent.AttachedToForm = this;

      // Each AddHelpRequest call ties a control to a help topic key, and all of them fall under
      // the form-level "IDH_DECAL" topic.
      m_HelpComponent = Rhino.UI.Help.HelpComponent.New(this, "IDH_DECAL", true, components);
      m_HelpComponent.AddHelpRequest(comboBoxProjection, "DECAL_PROJECTION");
      m_HelpComponent.AddHelpRequest(textBoxFileName, "DECAL_FILE");
      m_HelpComponent.AddHelpRequest(buttonBrowse, "DECAL_FILE");
      m_HelpComponent.AddHelpRequest(buttonImage, "DECAL_FILE");
      m_HelpComponent.AddHelpRequest(comboBoxMaskType, "DECAL_MASKING");
      m_HelpComponent.AddHelpRequest(checkBoxDropper, "DECAL_MASKING");
      m_HelpComponent.AddHelpRequest(buttonMaskColor, "DECAL_MASKING");
      m_HelpComponent.AddHelpRequest(numericUpDownSensitivity, "DECAL_MASKING");
      m_HelpComponent.AddHelpRequest(numericUpDownBlur, "DECAL_MASKING");
      m_HelpComponent.AddHelpRequest(checkBoxReverse, "DECAL_MASKING");
      m_HelpComponent.AddHelpRequest(checkBoxTransparent, "DECAL_MASKING");
      m_HelpComponent.AddHelpRequest(numericUpDownColor, "DECAL_STRENGTH");
      m_HelpComponent.AddHelpRequest(numericUpDownBump, "DECAL_STRENGTH");
      m_HelpComponent.AddHelpRequest(checkBoxDoubleSided, "DECAL_ADVANCED");
      m_HelpComponent.AddHelpRequest(checkBoxMirror, "DECAL_ADVANCED");
      m_HelpComponent.AddHelpRequest(comboBoxProjectionDir, "DECAL_ADVANCED");
      m_HelpComponent.AddHelpRequest(numericUpDownTransparency, "DECAL_ADVANCED");
      m_HelpComponent.AddHelpRequest(numericUpDownIOR, "DECAL_ADVANCED");
      m_HelpComponent.AddHelpRequest(numericUpDownIntensity, "DECAL_REFLECTIVE_FINISH");
      m_HelpComponent.AddHelpRequest(numericUpDownSharpness, "DECAL_REFLECTIVE_FINISH");
      m_HelpComponent.AddHelpRequest(checkBoxMetallic, "DECAL_REFLECTIVE_FINISH");
     }

    // Have to do this here since image resources are only loaded by the resource manager when the display is actually in use
    protected override void OnLoad(EventArgs e)
     {
      base.OnLoad(e);

      // Skipped in the designer, where the image map button and localized button text are not
      // needed.
      if (!this.DesignMode)
       {
        // I had to use custom control replacement mechanism instead of creating new
        // FlamingoNXtImageMapButton in the InitializeComponent(). Something happens
        // that screws up resource handling and the button simply doesn't appear.
        buttonImageMap = FlamingoNXtImageMapButton.ReplaceControl(tableLayoutPanelMain.Controls, buttonImage, "buttonImageMap");
        // Hands the button the mask color, dropper, file name and browse controls so it can drive
        // them itself.
        buttonImageMap.InitImageMapButton(true, false, buttonMaskColor, labelDisplayMaskColor, checkBoxDropper, textBoxFileName, buttonBrowse, toolTip1, null);
        buttonImageMap.PixelMask = new FlamingoNXtImageMapButton.PixelMaskEventHandler(buttonImageMap_PixelMask);

        // The decal is passed to SetImageMap as an MArImageMap through a local variable, because a
        // ref argument must be a variable of exactly that type.
        TallaVel.MArImageMap decal_as_image_map = Decal;
        buttonImageMap.SetImageMap(ref decal_as_image_map);

        // File name and mask color changes made through the image map button are handled like
        // other control edits, so they set Modified.
        buttonImageMap.BrowseFileNameChanged += new EventHandler(this.buttonImageMap_SomethingChanged);
        buttonImageMap.MaskColorChanged += new EventHandler(this.buttonImageMap_SomethingChanged);

        // Handle the OK/Place button
        if (m_bOkayButtonAsPlaceButton)
         buttonOK.Text = FlamingoNXtNet.UI.Localization.LocalizeString("Place", 0xf6);
        else
         buttonOK.Text = FlamingoNXtNet.UI.Localization.LocalizeString("OK", 0xf7);
       }
     }

    /// <summary>
    /// Blends each preview pixel toward the mask color by the decal's mask weight at (x, y): dest =
    /// src × alpha + mask × (1 − alpha). Only the first three channels are written. Example: alpha
    /// 0.25, src 200, mask 100 gives round(50) + round(75) = 125.
    /// </summary>
    private void buttonImageMap_PixelMask(int x, int y, ref int[] colorMask, ref byte[] srcPixel, ref byte[] destPixel)
     {
      float alpha = Decal.PixelMask(x, y);
      float one_minus_alpha = 1.0f - alpha;

      for (int i = 0; i < 3; i++)
       {
        // Each product is rounded separately before the two are added, then cast to byte.
        destPixel[i] = (byte) (OnUtil.ON_Round(srcPixel[i]*alpha) + OnUtil.ON_Round(colorMask[i]*one_minus_alpha));
       }
     }

    /// <summary>
    /// Shared handler for most controls. Every event sets Modified; only reverse, sensitivity and
    /// blur also write to the decal, redraw the mask and repaint the preview when DrawButtonMask
    /// returns true.
    /// </summary>
    private void buttonImageMap_SomethingChanged(object sender, EventArgs e)
     {
      if (m_bDoOnChanged)
       {
        Modified = true;

        bool bRefresh = false;
        // The sender is compared by reference to find which control fired.
        if (checkBoxReverse == sender)
         {
          Decal.ReverseMaskOn = checkBoxReverse.Checked;
          bRefresh = buttonImageMap.DrawButtonMask();
         }
        else if (numericUpDownSensitivity == sender)
         {
          Decal.MaskSensitivity = (float) numericUpDownSensitivity.Value;
          bRefresh = buttonImageMap.DrawButtonMask();
         }
        else if (numericUpDownBlur == sender)
         {
          Decal.MaskBlur = (float) numericUpDownBlur.Value;
          bRefresh = buttonImageMap.DrawButtonMask();
         }

        if (bRefresh) buttonImageMap.Refresh();
       }
     }

    /// <summary>
    /// Selects the first direction item whose value equals projection and returns its index, or -1
    /// with the selection left unchanged when no item matches.
    /// </summary>
    private int SetProjectionComboSelection(ProjectionDirectionComboBoxItem.kProjection projection)
     {
      int i = -1;
      for (int n = 0; i < 0 && n < comboBoxProjectionDir.Items.Count; n++)
       {
        ProjectionDirectionComboBoxItem item = comboBoxProjectionDir.Items[n] as ProjectionDirectionComboBoxItem;
        if (null != item && item.Projection == projection)
         {
          i = n;
          comboBoxProjectionDir.SelectedIndex = n;
         }
       }

      return i;
     }

    /// <summary>
    /// Same search as SetProjectionComboSelection, keyed on the mask type's integer value; it
    /// returns -1 when no item matches.
    /// </summary>
    private int SetMaskingTypeComboSelection(int masking_type)
     {
      int i = -1;
      for (int n = 0; i < 0 && n < comboBoxMaskType.Items.Count; n++)
       {
        MaskTypeComboBoxItem item = comboBoxMaskType.Items[n] as MaskTypeComboBoxItem;
        if (null != item && (int) item.MaskingType == masking_type)
         {
          i = n;
          comboBoxMaskType.SelectedIndex = n;
         }
       }

      return i;
     }

    /// <summary>
    /// The sensitivity, blur, dropper and mask color controls are enabled only for color masking.
    /// Reverse and transparent are enabled for every type except None, so an alpha mask keeps those
    /// two active.
    /// </summary>
    private void SetMaskControls(int iMaskType)
     {
      bool bMaskNone = (TallaVel.MArImageMap.kMaskingType.kNone == (TallaVel.MArImageMap.kMaskingType) iMaskType);
      bool bMaskByColor = (TallaVel.MArImageMap.kMaskingType.kColor == (TallaVel.MArImageMap.kMaskingType) iMaskType);
      checkBoxDropper.Enabled = bMaskByColor;
      buttonMaskColor.Enabled = bMaskByColor;
      // With color masking the button shows the decal's mask color; otherwise it reverts to the
      // saved designer color.
      if (bMaskByColor)
       buttonMaskColor.BackColor = Util.ArNxtColorToDrawColor(Decal.MaskColor);
      else
       buttonMaskColor.BackColor = m_DefaultButtonColor;
      LabelSensitivity.Enabled = bMaskByColor;
      numericUpDownSensitivity.Enabled = bMaskByColor;
      labelBlur.Enabled = bMaskByColor;
      numericUpDownBlur.Enabled = bMaskByColor;
      checkBoxReverse.Enabled = !bMaskNone;
      checkBoxTransparent.Enabled = !bMaskNone;
     }

    /// <summary>
    /// The mask type is written to the decal immediately, so buttonOK_Click never writes it.
    /// </summary>
    private void comboBoxMaskType_SelectedIndexChanged(object sender, EventArgs e)
     {
      if (m_bDoOnChanged)
       {
        MaskTypeComboBoxItem item = comboBoxMaskType.SelectedItem as MaskTypeComboBoxItem;
        if (null != item)
         {
          Decal.MaskType = (int) item.MaskingType;
          SetMaskControls((int) item.MaskingType);
          // The preview is invalidated only when DrawButtonMask reports that it redrew.
          if (buttonImageMap.DrawButtonMask())
           buttonImageMap.Invalidate();
          Modified = true;
         }
       }
     }

    /// <summary>
    /// Copies control values into Decal; mask type, reverse, sensitivity and blur may already have
    /// been set by the handlers and are written again here. Material fields are skipped when the
    /// decal has no material.
    /// </summary>
    private void buttonOK_Click(object sender, EventArgs e)
     {
      if (null != Decal)
       {
        // With no selected projection item, the decal keeps its current projection.
        ProjectionComboBoxItem item = comboBoxProjection.SelectedItem as ProjectionComboBoxItem;
        if (null != item)
         Decal.Projection = (int) item.Projection;

        // strength
        Decal.Strength = (float) numericUpDownColor.Value;
        Decal.Bump = (float) numericUpDownBump.Value;

        // Material stuff
        TallaVel.MArMaterial mat = Decal.Material;
        // Highlight intensity, sharpness and metallic are written only when a material exists.
        if (null != mat)
         {
          mat.HighlightIntensity = (float) numericUpDownIntensity.Value;
          mat.Shininess = (float) numericUpDownSharpness.Value;
          mat.HighlightType = (checkBoxMetallic.Checked) ? 1 : 0;
         }

        // Masking
        Decal.MaskSensitivity = (float) numericUpDownSensitivity.Value;
        Decal.MaskBlur = (float) numericUpDownBlur.Value;
        Decal.ReverseMaskOn = checkBoxReverse.Checked;
        Decal.TransparentMaskOn = checkBoxTransparent.Checked;

        // Transparency, IndexOfRefraction
        if (null != mat)
         {
          mat.Transparency = (float) numericUpDownTransparency.Value;
          mat.IndexOfRefraction = (float) numericUpDownIOR.Value;
         }

        // flags
        int flags = Decal.Flags;
        // Each checkbox either sets or clears its own flag bit, so all other bits in Flags are
        // kept.
        if (checkBoxDoubleSided.Checked)
         flags |= (int) TallaVel.MArDecal.kFlags.kDoubleSided;
        else
         flags &= ~(int) TallaVel.MArDecal.kFlags.kDoubleSided;
        if (checkBoxMirror.Checked)
         flags |= (int) TallaVel.MArDecal.kFlags.kXAxisReversed;
        else
         flags &= ~(int) TallaVel.MArDecal.kFlags.kXAxisReversed;
        // Both direction bits are cleared before the chosen one is ORed in. Example: Flags 13 with
        // Forward selected gives 13 & ~12 = 1, then 1 | 8 = 9.
        flags &= ~(int) ProjectionDirectionComboBoxItem.kProjection.kForwardAndBackward;
        ProjectionDirectionComboBoxItem pitem = comboBoxProjectionDir.SelectedItem as ProjectionDirectionComboBoxItem;
        if (null != pitem)
         flags |= (int) pitem.Projection;
        // Flags are assigned back in a single step after all bits are combined.
        Decal.Flags = flags;

        // Link style
        ImageLinkStyleComboBoxItem.SetImageMapLinkStyle(comboBoxLinkStyle, Decal);

        // Must prep materials now or else shader will not be set up and readied for rendering
        if (null != mat)
         Decal.PrepMaterial();
       }

      // DialogResult is set before Close so a ShowDialog caller receives OK.
      this.DialogResult = DialogResult.OK;
      Close();
     }

    /// <summary>
    /// Changes the handlers already wrote into Decal (mask type, reverse, sensitivity, blur) stay
    /// in it after Cancel; callers tell the outcome apart by DialogResult.
    /// </summary>
    private void buttonCancel_Click(object sender, EventArgs e)
     {
      this.DialogResult = DialogResult.Cancel;
      Close();
     }

    /// <summary>
    /// Opens the same form-level topic that the help component uses.
    /// </summary>
    private void buttonHelp_Click(object sender, EventArgs e)
     {
      Rhino.UI.Help.HelpDictionary.Dictionary.DoHelp("IDH_DECAL");
     }

    /// <summary>
    /// Also public-settable, so a caller can clear or force the flag.
    /// </summary>
    public bool Modified
     {
      get { return m_bModified; }
      set { m_bModified = value; }
     }

    /// <summary>
    /// Read-only; it returns the decal held by this form.
    /// </summary>
    public TallaVel.MArDecal Decal
     {
      get { return m_Decal; }
     }

    /// <summary>
    /// Asks the image map button to reload its bitmap.
    /// </summary>
    private void buttonRefresh_Click(object sender, EventArgs e)
     {
      buttonImageMap.RefreshBitmap();
     }

    ///<summary>Clean up any resources being used.</summary>
    protected override void Dispose(bool disposing)
     {
      // Disposing the components container also disposes the tooltip and the setup and help
      // components added to it.
      if (disposing)
       {
        if (components != null)
         {
          components.Dispose();
         }
       }

      base.Dispose(disposing);
     }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
     {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtDecalForm));
      this.labelIOR = new System.Windows.Forms.Label();
      this.labelTransparency = new System.Windows.Forms.Label();
      this.labelProjectionDirection = new System.Windows.Forms.Label();
      this.comboBoxProjectionDir = new System.Windows.Forms.ComboBox();
      this.checkBoxDoubleSided = new System.Windows.Forms.CheckBox();
      this.checkBoxMirror = new System.Windows.Forms.CheckBox();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonOK = new System.Windows.Forms.Button();
      this.labelBlur = new System.Windows.Forms.Label();
      this.LabelSensitivity = new System.Windows.Forms.Label();
      this.checkBoxTransparent = new System.Windows.Forms.CheckBox();
      this.checkBoxDropper = new System.Windows.Forms.CheckBox();
      this.buttonMaskColor = new System.Windows.Forms.Button();
      this.checkBoxReverse = new System.Windows.Forms.CheckBox();
      this.comboBoxMaskType = new System.Windows.Forms.ComboBox();
      this.buttonImage = new System.Windows.Forms.Button();
      this.checkBoxMetallic = new System.Windows.Forms.CheckBox();
      this.labelSharpness = new System.Windows.Forms.Label();
      this.labelIntensity = new System.Windows.Forms.Label();
      this.buttonHelp = new System.Windows.Forms.Button();
      this.labelColor = new System.Windows.Forms.Label();
      this.labelBump = new System.Windows.Forms.Label();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.buttonRefresh = new System.Windows.Forms.Button();
      this.labelDisplayMaskColor = new System.Windows.Forms.Label();
      this.textBoxFileName = new System.Windows.Forms.TextBox();
      this.buttonBrowse = new System.Windows.Forms.Button();
      this.comboBoxProjection = new System.Windows.Forms.ComboBox();
      this.labelProjection = new System.Windows.Forms.Label();
      this.comboBoxLinkStyle = new System.Windows.Forms.ComboBox();
      this.labelAdvanced = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.numericUpDownIOR = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelMasking = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.numericUpDownTransparency = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelReflectiveFinish = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.numericUpDownBlur = new MIROZO.WinForms.RMAUINumericUpDown();
      this.labelStrength = new MIROZO.WinForms.RMAUISeparatorLabel();
      this.numericUpDownSensitivity = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numericUpDownIntensity = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numericUpDownColor = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numericUpDownSharpness = new MIROZO.WinForms.RMAUINumericUpDown();
      this.numericUpDownBump = new MIROZO.WinForms.RMAUINumericUpDown();
      this.tableLayoutPanelProjection = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanelFile = new System.Windows.Forms.TableLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIOR)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTransparency)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBlur)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSensitivity)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIntensity)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownColor)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSharpness)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBump)).BeginInit();
      this.tableLayoutPanelProjection.SuspendLayout();
      this.tableLayoutPanelMain.SuspendLayout();
      this.tableLayoutPanelButtons.SuspendLayout();
      this.tableLayoutPanelFile.SuspendLayout();
      this.SuspendLayout();
      // labelIOR
      resources.ApplyResources(this.labelIOR, "labelIOR");
      this.labelIOR.Name = "labelIOR";
      // labelTransparency
      resources.ApplyResources(this.labelTransparency, "labelTransparency");
      this.labelTransparency.Name = "labelTransparency";
      // labelProjectionDirection
      resources.ApplyResources(this.labelProjectionDirection, "labelProjectionDirection");
      this.labelProjectionDirection.ForeColor = System.Drawing.SystemColors.ControlText;
      this.labelProjectionDirection.Name = "labelProjectionDirection";
      // comboBoxProjectionDir
      resources.ApplyResources(this.comboBoxProjectionDir, "comboBoxProjectionDir");
      this.comboBoxProjectionDir.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxProjectionDir.FormattingEnabled = true;
      this.comboBoxProjectionDir.Name = "comboBoxProjectionDir";
      this.comboBoxProjectionDir.SelectedIndexChanged += new System.EventHandler(this.buttonImageMap_SomethingChanged);
      // checkBoxDoubleSided
      resources.ApplyResources(this.checkBoxDoubleSided, "checkBoxDoubleSided");
      this.tableLayoutPanelMain.SetColumnSpan(this.checkBoxDoubleSided, 2);
      this.checkBoxDoubleSided.Name = "checkBoxDoubleSided";
      this.checkBoxDoubleSided.UseVisualStyleBackColor = true;
      this.checkBoxDoubleSided.CheckedChanged += new System.EventHandler(this.buttonImageMap_SomethingChanged);
      // checkBoxMirror
      resources.ApplyResources(this.checkBoxMirror, "checkBoxMirror");
      this.tableLayoutPanelMain.SetColumnSpan(this.checkBoxMirror, 2);
      this.checkBoxMirror.Name = "checkBoxMirror";
      this.checkBoxMirror.UseVisualStyleBackColor = true;
      this.checkBoxMirror.CheckedChanged += new System.EventHandler(this.buttonImageMap_SomethingChanged);
      // buttonCancel
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      // buttonOK
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.UseVisualStyleBackColor = true;
      this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
      // labelBlur
      resources.ApplyResources(this.labelBlur, "labelBlur");
      this.labelBlur.Name = "labelBlur";
      // LabelSensitivity
      resources.ApplyResources(this.LabelSensitivity, "LabelSensitivity");
      this.LabelSensitivity.Name = "LabelSensitivity";
      // checkBoxTransparent
      resources.ApplyResources(this.checkBoxTransparent, "checkBoxTransparent");
      this.tableLayoutPanelMain.SetColumnSpan(this.checkBoxTransparent, 2);
      this.checkBoxTransparent.Name = "checkBoxTransparent";
      this.checkBoxTransparent.UseVisualStyleBackColor = true;
      // checkBoxDropper
      resources.ApplyResources(this.checkBoxDropper, "checkBoxDropper");
      this.checkBoxDropper.Image = global::FlamingoNXtNet.Properties.Resources.Dropper;
      this.checkBoxDropper.Name = "checkBoxDropper";
      this.checkBoxDropper.UseVisualStyleBackColor = true;
      // buttonMaskColor
      resources.ApplyResources(this.buttonMaskColor, "buttonMaskColor");
      this.buttonMaskColor.Name = "buttonMaskColor";
      this.buttonMaskColor.UseVisualStyleBackColor = true;
      // checkBoxReverse
      resources.ApplyResources(this.checkBoxReverse, "checkBoxReverse");
      this.tableLayoutPanelMain.SetColumnSpan(this.checkBoxReverse, 2);
      this.checkBoxReverse.Name = "checkBoxReverse";
      this.checkBoxReverse.UseVisualStyleBackColor = true;
      this.checkBoxReverse.CheckedChanged += new System.EventHandler(this.buttonImageMap_SomethingChanged);
      // comboBoxMaskType
      resources.ApplyResources(this.comboBoxMaskType, "comboBoxMaskType");
      this.tableLayoutPanelMain.SetColumnSpan(this.comboBoxMaskType, 2);
      this.comboBoxMaskType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxMaskType.FormattingEnabled = true;
      this.comboBoxMaskType.Name = "comboBoxMaskType";
      this.comboBoxMaskType.SelectedIndexChanged += new System.EventHandler(this.comboBoxMaskType_SelectedIndexChanged);
      // buttonImage
      this.tableLayoutPanelMain.SetColumnSpan(this.buttonImage, 3);
      resources.ApplyResources(this.buttonImage, "buttonImage");
      this.buttonImage.Name = "buttonImage";
      this.tableLayoutPanelMain.SetRowSpan(this.buttonImage, 8);
      this.buttonImage.UseVisualStyleBackColor = true;
      // checkBoxMetallic
      resources.ApplyResources(this.checkBoxMetallic, "checkBoxMetallic");
      this.tableLayoutPanelMain.SetColumnSpan(this.checkBoxMetallic, 2);
      this.checkBoxMetallic.Name = "checkBoxMetallic";
      this.checkBoxMetallic.UseVisualStyleBackColor = true;
      this.checkBoxMetallic.CheckedChanged += new System.EventHandler(this.buttonImageMap_SomethingChanged);
      // labelSharpness
      resources.ApplyResources(this.labelSharpness, "labelSharpness");
      this.labelSharpness.Name = "labelSharpness";
      // labelIntensity
      resources.ApplyResources(this.labelIntensity, "labelIntensity");
      this.labelIntensity.Name = "labelIntensity";
      // buttonHelp
      resources.ApplyResources(this.buttonHelp, "buttonHelp");
      this.buttonHelp.Name = "buttonHelp";
      this.buttonHelp.UseVisualStyleBackColor = true;
      this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
      // labelColor
      resources.ApplyResources(this.labelColor, "labelColor");
      this.labelColor.Name = "labelColor";
      // labelBump
      resources.ApplyResources(this.labelBump, "labelBump");
      this.labelBump.Name = "labelBump";
      // buttonRefresh
      resources.ApplyResources(this.buttonRefresh, "buttonRefresh");
      this.buttonRefresh.Image = global::FlamingoNXtNet.Properties.Resources.refresh;
      this.buttonRefresh.Name = "buttonRefresh";
      this.toolTip1.SetToolTip(this.buttonRefresh, resources.GetString("buttonRefresh.ToolTip"));
      this.buttonRefresh.UseVisualStyleBackColor = true;
      this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
      // labelDisplayMaskColor
      resources.ApplyResources(this.labelDisplayMaskColor, "labelDisplayMaskColor");
      this.labelDisplayMaskColor.Name = "labelDisplayMaskColor";
      // textBoxFileName
      resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
      this.textBoxFileName.Name = "textBoxFileName";
      this.textBoxFileName.ReadOnly = true;
      // buttonBrowse
      resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
      this.buttonBrowse.Name = "buttonBrowse";
      this.buttonBrowse.UseVisualStyleBackColor = true;
      // comboBoxProjection
      resources.ApplyResources(this.comboBoxProjection, "comboBoxProjection");
      this.comboBoxProjection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxProjection.FormattingEnabled = true;
      this.comboBoxProjection.Name = "comboBoxProjection";
      this.comboBoxProjection.SelectedIndexChanged += new System.EventHandler(this.buttonImageMap_SomethingChanged);
      // labelProjection
      resources.ApplyResources(this.labelProjection, "labelProjection");
      this.labelProjection.Name = "labelProjection";
      // comboBoxLinkStyle
      resources.ApplyResources(this.comboBoxLinkStyle, "comboBoxLinkStyle");
      this.tableLayoutPanelMain.SetColumnSpan(this.comboBoxLinkStyle, 3);
      this.comboBoxLinkStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxLinkStyle.FormattingEnabled = true;
      this.comboBoxLinkStyle.Name = "comboBoxLinkStyle";
      // labelAdvanced
      resources.ApplyResources(this.labelAdvanced, "labelAdvanced");
      this.tableLayoutPanelMain.SetColumnSpan(this.labelAdvanced, 3);
      this.labelAdvanced.Name = "labelAdvanced";
      this.labelAdvanced.RMAUI_UseSpecialColor = false;
      // numericUpDownIOR
      resources.ApplyResources(this.numericUpDownIOR, "numericUpDownIOR");
      this.numericUpDownIOR.Name = "numericUpDownIOR";
      this.numericUpDownIOR.ValueChanged += new System.EventHandler(this.buttonImageMap_SomethingChanged);
      // labelMasking
      resources.ApplyResources(this.labelMasking, "labelMasking");
      this.tableLayoutPanelMain.SetColumnSpan(this.labelMasking, 3);
      this.labelMasking.Name = "labelMasking";
      this.labelMasking.RMAUI_UseSpecialColor = false;
      // numericUpDownTransparency
      resources.ApplyResources(this.numericUpDownTransparency, "numericUpDownTransparency");
      this.numericUpDownTransparency.Name = "numericUpDownTransparency";
      this.numericUpDownTransparency.ValueChanged += new System.EventHandler(this.buttonImageMap_SomethingChanged);
      // labelReflectiveFinish
      resources.ApplyResources(this.labelReflectiveFinish, "labelReflectiveFinish");
      this.tableLayoutPanelMain.SetColumnSpan(this.labelReflectiveFinish, 3);
      this.labelReflectiveFinish.Name = "labelReflectiveFinish";
      this.labelReflectiveFinish.RMAUI_UseSpecialColor = false;
      // numericUpDownBlur
      resources.ApplyResources(this.numericUpDownBlur, "numericUpDownBlur");
      this.numericUpDownBlur.DecimalPlaces = 2;
      this.numericUpDownBlur.Name = "numericUpDownBlur";
      this.numericUpDownBlur.ValueChanged += new System.EventHandler(this.buttonImageMap_SomethingChanged);
      // labelStrength
      resources.ApplyResources(this.labelStrength, "labelStrength");
      this.tableLayoutPanelMain.SetColumnSpan(this.labelStrength, 3);
      this.labelStrength.Name = "labelStrength";
      this.labelStrength.RMAUI_UseSpecialColor = false;
      // numericUpDownSensitivity
      resources.ApplyResources(this.numericUpDownSensitivity, "numericUpDownSensitivity");
      this.numericUpDownSensitivity.DecimalPlaces = 2;
      this.numericUpDownSensitivity.Name = "numericUpDownSensitivity";
      this.numericUpDownSensitivity.ValueChanged += new System.EventHandler(this.buttonImageMap_SomethingChanged);
      // numericUpDownIntensity
      resources.ApplyResources(this.numericUpDownIntensity, "numericUpDownIntensity");
      this.numericUpDownIntensity.Name = "numericUpDownIntensity";
      this.numericUpDownIntensity.ValueChanged += new System.EventHandler(this.buttonImageMap_SomethingChanged);
      // numericUpDownColor
      resources.ApplyResources(this.numericUpDownColor, "numericUpDownColor");
      this.numericUpDownColor.Name = "numericUpDownColor";
      this.numericUpDownColor.ValueChanged += new System.EventHandler(this.buttonImageMap_SomethingChanged);
      // numericUpDownSharpness
      resources.ApplyResources(this.numericUpDownSharpness, "numericUpDownSharpness");
      this.numericUpDownSharpness.Name = "numericUpDownSharpness";
      this.numericUpDownSharpness.ValueChanged += new System.EventHandler(this.buttonImageMap_SomethingChanged);
      // numericUpDownBump
      resources.ApplyResources(this.numericUpDownBump, "numericUpDownBump");
      this.numericUpDownBump.Name = "numericUpDownBump";
      this.numericUpDownBump.ValueChanged += new System.EventHandler(this.buttonImageMap_SomethingChanged);
      // tableLayoutPanelProjection
      resources.ApplyResources(this.tableLayoutPanelProjection, "tableLayoutPanelProjection");
      this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelProjection, 6);
      this.tableLayoutPanelProjection.Controls.Add(this.labelProjection, 0, 0);
      this.tableLayoutPanelProjection.Controls.Add(this.comboBoxProjection, 1, 0);
      this.tableLayoutPanelProjection.Name = "tableLayoutPanelProjection";
      // tableLayoutPanelMain
      resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
      this.tableLayoutPanelMain.Controls.Add(this.labelDisplayMaskColor, 5, 5);
      this.tableLayoutPanelMain.Controls.Add(this.buttonImage, 0, 2);
      this.tableLayoutPanelMain.Controls.Add(this.buttonMaskColor, 5, 4);
      this.tableLayoutPanelMain.Controls.Add(this.comboBoxMaskType, 4, 3);
      this.tableLayoutPanelMain.Controls.Add(this.checkBoxMetallic, 1, 16);
      this.tableLayoutPanelMain.Controls.Add(this.labelAdvanced, 3, 10);
      this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelFile, 0, 1);
      this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelProjection, 0, 0);
      this.tableLayoutPanelMain.Controls.Add(this.labelReflectiveFinish, 0, 13);
      this.tableLayoutPanelMain.Controls.Add(this.labelMasking, 3, 2);
      this.tableLayoutPanelMain.Controls.Add(this.checkBoxDropper, 4, 4);
      this.tableLayoutPanelMain.Controls.Add(this.checkBoxTransparent, 4, 9);
      this.tableLayoutPanelMain.Controls.Add(this.numericUpDownSharpness, 2, 15);
      this.tableLayoutPanelMain.Controls.Add(this.numericUpDownIntensity, 2, 14);
      this.tableLayoutPanelMain.Controls.Add(this.checkBoxReverse, 4, 8);
      this.tableLayoutPanelMain.Controls.Add(this.labelSharpness, 1, 15);
      this.tableLayoutPanelMain.Controls.Add(this.numericUpDownSensitivity, 5, 6);
      this.tableLayoutPanelMain.Controls.Add(this.checkBoxMirror, 4, 12);
      this.tableLayoutPanelMain.Controls.Add(this.labelIntensity, 1, 14);
      this.tableLayoutPanelMain.Controls.Add(this.numericUpDownColor, 2, 11);
      this.tableLayoutPanelMain.Controls.Add(this.checkBoxDoubleSided, 4, 11);
      this.tableLayoutPanelMain.Controls.Add(this.labelBump, 1, 12);
      this.tableLayoutPanelMain.Controls.Add(this.LabelSensitivity, 4, 6);
      this.tableLayoutPanelMain.Controls.Add(this.labelBlur, 4, 7);
      this.tableLayoutPanelMain.Controls.Add(this.labelStrength, 0, 10);
      this.tableLayoutPanelMain.Controls.Add(this.labelColor, 1, 11);
      this.tableLayoutPanelMain.Controls.Add(this.numericUpDownBump, 2, 12);
      this.tableLayoutPanelMain.Controls.Add(this.numericUpDownBlur, 5, 7);
      this.tableLayoutPanelMain.Controls.Add(this.labelProjectionDirection, 4, 13);
      this.tableLayoutPanelMain.Controls.Add(this.comboBoxProjectionDir, 5, 13);
      this.tableLayoutPanelMain.Controls.Add(this.labelTransparency, 4, 14);
      this.tableLayoutPanelMain.Controls.Add(this.numericUpDownTransparency, 5, 14);
      this.tableLayoutPanelMain.Controls.Add(this.labelIOR, 4, 15);
      this.tableLayoutPanelMain.Controls.Add(this.numericUpDownIOR, 5, 15);
      this.tableLayoutPanelMain.Controls.Add(this.comboBoxLinkStyle, 0, 17);
      this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelButtons, 3, 17);
      this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
      // tableLayoutPanelButtons
      resources.ApplyResources(this.tableLayoutPanelButtons, "tableLayoutPanelButtons");
      this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelButtons, 3);
      this.tableLayoutPanelButtons.Controls.Add(this.buttonOK, 0, 0);
      this.tableLayoutPanelButtons.Controls.Add(this.buttonCancel, 1, 0);
      this.tableLayoutPanelButtons.Controls.Add(this.buttonHelp, 2, 0);
      this.tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
      // tableLayoutPanelFile
      resources.ApplyResources(this.tableLayoutPanelFile, "tableLayoutPanelFile");
      this.tableLayoutPanelMain.SetColumnSpan(this.tableLayoutPanelFile, 6);
      this.tableLayoutPanelFile.Controls.Add(this.textBoxFileName, 0, 0);
      this.tableLayoutPanelFile.Controls.Add(this.buttonBrowse, 1, 0);
      this.tableLayoutPanelFile.Controls.Add(this.buttonRefresh, 2, 0);
      this.tableLayoutPanelFile.Name = "tableLayoutPanelFile";
      // FlamingoNXtDecalForm
      this.AcceptButton = this.buttonOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.buttonCancel;
      this.Controls.Add(this.tableLayoutPanelMain);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.HelpButton = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FlamingoNXtDecalForm";
      this.ShowInTaskbar = false;
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIOR)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTransparency)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBlur)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSensitivity)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIntensity)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownColor)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSharpness)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBump)).EndInit();
      this.tableLayoutPanelProjection.ResumeLayout(false);
      this.tableLayoutPanelProjection.PerformLayout();
      this.tableLayoutPanelMain.ResumeLayout(false);
      this.tableLayoutPanelMain.PerformLayout();
      this.tableLayoutPanelButtons.ResumeLayout(false);
      this.tableLayoutPanelButtons.PerformLayout();
      this.tableLayoutPanelFile.ResumeLayout(false);
      this.tableLayoutPanelFile.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

     }

    #endregion
   }
 }
