/*
 * Runs a small modal dialog for editing one material: its name, its base color and, depending on
 * the material's editor template, either its index of refraction or its shininess. The constructor
 * fills the controls from the material while change handling is switched off. After that, each
 * control handler writes its value straight into the material, mirrors it into the paired control
 * and re-renders a live preview. OK first asks the name helper to apply the name, then closes once
 * the preview has finished more than one pass. Until then it waits on a timer for at most five
 * seconds, and finally stores the preview bitmap as the material's thumbnail.
 */
using Rhino.UI.Help;
using System;
using System.Drawing;
using System.Windows.Forms;
using static FlamingoNXtNet.CFlamingoNXtArMaterials;
using MIROZO.WinForms;
using MIROZO.OpenNURBS;
using TallaVel;

namespace FlamingoNXtNet
{

    public class FlamingoNXtMaterialEditorSimpleForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Holds a place in the layout; the constructor hands it to ReplaceControl together with
        /// the live preview control.
        /// </summary>
        private System.Windows.Forms.Button controlPreviewImagePlaceHolder;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private MIROZO.WinForms.RMAUISeparatorLabel rmauiSeparatorLabel6;
        private System.Windows.Forms.Button buttonAdvanced;
        private System.ComponentModel.IContainer components = null;
        private FlamingoNXtSetupFormOrUserControlComponent m_SetUpComponent;
        private Rhino.UI.Help.HelpComponent m_HelpComponent;
        private System.Windows.Forms.TrackBar trackBarRefraction;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownRefraction;
        private System.Windows.Forms.Label labelRefraction;
        private System.Windows.Forms.TrackBar trackBarSharpness;
        private MIROZO.WinForms.RMAUINumericUpDown numericUpDownSharpness;
        private System.Windows.Forms.Label labelSharpness;
        private MIROZO.WinForms.RMAUIColorControl colorControl;
        /// <summary>
        /// Polls after OK until the dialog may close; buttonOK_Click starts it and
        /// timerOkayToClose_Tick stops it.
        /// </summary>
        private System.Windows.Forms.Timer timerOkayToClose;

        /// <summary>
        /// Read by the FormClosing handler: true lets the close go ahead and stops the preview,
        /// while false vetoes one close and resets the flag to true.
        /// </summary>
        private bool m_bOkToClose = true;

        /// <summary>
        /// The edited material; handlers write into it while the dialog is still open, not when it
        /// closes.
        /// </summary>
        protected CFlamingoNXtArMaterials.CArMaterial m_material = null;

        /// <summary>
        /// Ties the name text box to the material; its ApplyChanges result decides whether OK may
        /// proceed.
        /// </summary>
        protected FlamingoNXtEditMaterialNameHelper m_EditMaterialName = null;

        /// <summary>
        /// Stays null unless the constructor was given a material.
        /// </summary>
        protected FlamingoNXtMaterialPreviewControl controlPreviewImage = null;
        /// <summary>
        /// Set only by the Advanced button and reported by ShowAdvancedForm.
        /// </summary>
        protected bool m_bShowAdvancedForm = false;
        /// <summary>
        /// Guard for the control handlers. It is false while the constructor loads values and while
        /// a handler updates the partner control, so programmatic value changes are neither written
        /// back nor re-rendered.
        /// </summary>
        protected bool m_bOnChangeEnabled = false;

        /// <summary>
        /// Environment.TickCount taken when OK began waiting; the timer closes the dialog once more
        /// than 5000 ms have passed since then.
        /// </summary>
        private int m_iTimerStart = 0;

        /// <summary>
        /// Not used, (added by form designer).
        /// </summary>

        private FlamingoNXtMaterialEditorSimpleForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Loads the controls from the material with change handling off, hides the controls that
        /// do not apply to its template, and starts the preview; form set up and help are attached
        /// last.
        /// </summary>
        public FlamingoNXtMaterialEditorSimpleForm(ref CFlamingoNXtArMaterials.CArMaterial material)
        {
            {
                m_material = material;
                m_bOnChangeEnabled = false;
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();

                // The track bar works in hundredths of the index of refraction: positions 100 to
                // 300 map to 1.00 to 3.00, so position 152 is 1.52.
                trackBarRefraction.Minimum = 100;
                trackBarRefraction.Maximum = 300;
                trackBarRefraction.TickFrequency = 30;
                trackBarRefraction.SmallChange = 1;
                trackBarRefraction.LargeChange = 30;

                numericUpDownRefraction.Minimum = 1;
                numericUpDownRefraction.Maximum = 3;
                numericUpDownRefraction.DecimalPlaces = 3;

                // The sharpness controls take the same place as the refraction controls. At most
                // one group stays visible, since refraction is shown only for the glass template
                // and sharpness only for metal.
                labelSharpness.Location = labelRefraction.Location;
                trackBarSharpness.Location = trackBarRefraction.Location;
                trackBarSharpness.Size = trackBarRefraction.Size;

                // The sharpness bar is in hundredths of shininess, with 0 to 100 standing for 0.0
                // to 1.0.
                trackBarSharpness.Minimum = 0;
                trackBarSharpness.Maximum = 100;
                numericUpDownSharpness.Location = numericUpDownRefraction.Location;
                numericUpDownSharpness.Size = numericUpDownRefraction.Size;

                numericUpDownSharpness.Minimum = 0;
                numericUpDownSharpness.Maximum = 1;

                if (Material != null)
                {
                    string sTemplateName = "";
                    // A template without a case leaves the suffix empty, and the title is left
                    // unchanged.
                    switch (Material.Template)
                    {
                        case (int)MArMaterial.kEditorTemplate.kTemplateClear:
                            sTemplateName = UI.Localization.LocalizeString(" (ClearFinish Template)", 1051);
                            break;
                        case (int)MArMaterial.kEditorTemplate.kTemplateFlat:
                            sTemplateName = UI.Localization.LocalizeString(" (Solid Color Template)", 480);
                            break;
                        case (int)MArMaterial.kEditorTemplate.kTemplateGlass:
                            sTemplateName = UI.Localization.LocalizeString(" (Glass Template)", 481);
                            break;
                        case (int)MArMaterial.kEditorTemplate.kTemplateGranite:
                            sTemplateName = UI.Localization.LocalizeString(" (Granite Template)", 482);
                            break;
                        case (int)MArMaterial.kEditorTemplate.kTemplateMarble:
                            sTemplateName = UI.Localization.LocalizeString(" (Marble Template)", 483);
                            break;
                        case (int)MArMaterial.kEditorTemplate.kTemplateMetal:
                            sTemplateName = UI.Localization.LocalizeString(" (Metal Template)", 484);
                            break;
                        case (int)MArMaterial.kEditorTemplate.kTemplatePlastic:
                            sTemplateName = UI.Localization.LocalizeString(" (Plastic Template)", 485);
                            break;
                        case (int)MArMaterial.kEditorTemplate.kTemplateTextured:
                            sTemplateName = UI.Localization.LocalizeString(" (Textured Template)", 486);
                            break;
                    }
                    if (sTemplateName.Length > 0)
                    {
                        // The localized suffix begins with a space and is appended to the title
                        // loaded from resources.
                        this.Text += sTemplateName;
                    }

                    ArNxtColor color = Material.Color;
                    this.colorControl.SetRGB(color.m_r, color.m_g, color.m_b);
                    this.colorControl.ColorControlColorChanged += new MIROZO.WinForms.RMAUIColorControl.ColorControlColorChangedEventHandler(this.colorControl_ColorControlColorChanged);

                    m_EditMaterialName = new FlamingoNXtEditMaterialNameHelper(ref material, ref textBoxName);

                    // Set intial values for refraction controls.

                    numericUpDownRefraction.Value = Util.ClampDecimal((double)Math.Max(1.0f, Math.Min(3.0f, Material.IndexOfRefraction)));
                    // Both refraction controls get a value clamped to their ranges, because
                    // setting Value outside Minimum and Maximum throws. An index of 3.4 is clamped
                    // to 3 for the box and to position 300 on the bar.
                    trackBarRefraction.Value = Math.Max(100, Math.Min(300, OnUtil.ON_Round(Material.IndexOfRefraction * 100.0f)));

                    if (Material.Template != (int)MArMaterial.kEditorTemplate.kTemplateGlass)
                    {
                        labelRefraction.Visible = false;
                        numericUpDownRefraction.Visible = false;
                        trackBarRefraction.Visible = false;
                    }

                    // Set intial values for sharpness controls.

                    trackBarSharpness.Value = Math.Max(0, Math.Min(100, OnUtil.ON_Round(Material.Shininess * 100.0f)));
                    // Shininess is clamped the same way, so 0.75 becomes 75 on the bar and 0.75 in
                    // the box, and 1.3 becomes 100 and 1.
                    numericUpDownSharpness.Value = Util.ClampDecimal((double)Math.Max(0.0f, Math.Min(1.0f, Material.Shininess)));

                    if (Material.Template != (int)MArMaterial.kEditorTemplate.kTemplateMetal)
                    {
                        labelSharpness.Visible = false;
                        numericUpDownSharpness.Visible = false;
                        trackBarSharpness.Visible = false;
                    }

                    // Instantiate preview stuff.

                    this.controlPreviewImage = new FlamingoNXtMaterialPreviewControl();
                    // The preview has to exist before any handler runs, because UpdatePreviewImage
                    // calls ReRender on it.
                    this.controlPreviewImage.ReplaceControl(this.Controls, this.controlPreviewImagePlaceHolder, this.controlPreviewImage, "controlPreviewImage");
                    this.controlPreviewImage.Init(ref m_material);
                    this.controlPreviewImage.Start();
                }

                // From here on, user changes are written into the material.
                m_bOnChangeEnabled = true;

                // Form set up.

                if (components == null)
                {
                    // InitializeComponent already creates this container, so the set up and help
                    // components below join the same container that Dispose releases.
                    components = new System.ComponentModel.Container();
                }
                this.m_SetUpComponent = new FlamingoNXtSetupFormOrUserControlComponent(components);
                this.m_SetUpComponent.AttachedToForm = this;

                // Help SetUp.

                m_HelpComponent = HelpComponent.New
                    (
                    this,
                    "IDH_SIMPLE_MATERIAL_EDITOR",
                    true,
                    components
                    );
            }
        }

        /// <summary>
        /// Get material for this form.
        /// </summary>

        public CFlamingoNXtArMaterials.CArMaterial Material
        {
            get
            {
                return (m_material);
            }
        }

        /// <summary>
        /// Whether to show advanced material editor or not.
        /// </summary>

        public bool ShowAdvancedForm()
        {
            return (m_bShowAdvancedForm);
        }

        private void UpdatePreviewImage()
        {
            // Called after each change to the material so the preview shows the new state.
            this.controlPreviewImage.ReRender(this.m_material);
        }

        private void colorControl_ColorControlColorChanged(object sender, MIROZO.WinForms.RMAUIColorControl.ColorControlEventArgs e)
        {
            if (this.m_bOnChangeEnabled && this.Material != null)
            {
                // The three channels from the event become the material's base color.
                Material.Color = new ArNxtColor(e.R, e.G, e.B);

                Color color = colorControl.GetColor();
                float fHue = color.GetHue();
                float fSaturation = color.GetSaturation();
                float fBrightness = color.GetBrightness();

                // For metallic highlights, the highlight color is kept equal to the base color.
                if (Material.HighlightType == (int)MArMaterial.ArHighlightType.kMetallic)
                {
                    this.Material.HighlightColor = this.Material.Color;
                }
                UpdatePreviewImage();
            }
            return;
        }

        private void buttonAdvanced_Click(object sender, System.EventArgs e)
        {
            // Set before closing so that ShowAdvancedForm reads true afterwards. The name is
            // copied straight from the text box here, not through the name helper's ApplyChanges
            // as OK does.
            m_bShowAdvancedForm = true;
            if (this.Material != null)
            {
                Material.Name = textBoxName.Text;
            }
            m_bOkToClose = true;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonOK_Click(System.Object sender, System.EventArgs e)
        {
            // The OK button carries no DialogResult: the form closes only where this handler or
            // its timer sets it (under Mono a button's own closes a modal form before its Click).
            // The timer check ignores repeated OK clicks during the wait. ApplyChanges returning
            // false keeps the dialog open.
            if (!this.timerOkayToClose.Enabled && this.m_EditMaterialName.ApplyChanges())
            {
                // Provide thumbnail updates, unless we're closing right away.

                if (this.controlPreviewImage.PassesCompleted > 1)
                {
                    // The preview has finished more than one pass: stop it, keep its bitmap as the
                    // thumbnail and close at once.
                    this.controlPreviewImage.Stop();
                    Material.ThumbnailImage = this.controlPreviewImage.GetPreviewBitmap();
                    m_bOkToClose = true;
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                else
                {
                    // Otherwise the form is disabled under a wait cursor and the timer takes over.
                    // While the timer is enabled, further OK clicks do nothing.
                    this.Enabled = false;
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    m_iTimerStart = System.Environment.TickCount;
                    this.timerOkayToClose.Enabled = true;
                    this.timerOkayToClose.Start();
                }
            }
            return;
        }

        private void buttonCancel_Click(System.Object sender, System.EventArgs e)
        {
            // Nothing is reverted here; the controls have already written their edits into the
            // material.
            this.DialogResult = DialogResult.Cancel;
            m_bOkToClose = true;
            this.Close();
            return;
        }

        private void buttonHelp_Click(System.Object sender, System.EventArgs e)
        {
            // Uses the same topic ID as the help component attached in the constructor.
            HelpDictionary.Dictionary.DoHelp("IDH_SIMPLE_MATERIAL_EDITOR");
        }

        private void numericUpDownRefraction_ValueChanged(object sender, System.EventArgs e)
        {
            if (this.m_bOnChangeEnabled && this.Material != null)
            {
                // The flag is cleared so that setting the track bar does not re-enter the
                // handlers. A box value of 1.52 puts the bar at 152.
                this.m_bOnChangeEnabled = false;
                this.Material.IndexOfRefraction = (float)numericUpDownRefraction.Value;
                trackBarRefraction.Value = Math.Max(100, Math.Min(300, OnUtil.ON_Round(this.Material.IndexOfRefraction * 100.0f)));
                this.m_bOnChangeEnabled = true;
                UpdatePreviewImage();
            }
            return;
        }

        private void trackBarRefraction_Scroll(object sender, System.EventArgs e)
        {
            if (this.m_bOnChangeEnabled && this.Material != null)
            {
                this.m_bOnChangeEnabled = false;
                // Converts a bar position to an index: 152 * 0.01 = 1.52. Setting the box raises
                // its ValueChanged, which the cleared flag ignores.
                this.Material.IndexOfRefraction = trackBarRefraction.Value * 0.01f;
                numericUpDownRefraction.Value = Util.ClampDecimal((double)this.Material.IndexOfRefraction);
                this.m_bOnChangeEnabled = true;
                UpdatePreviewImage();
            }
            return;
        }

        private void trackBarSharpness_Scroll(object sender, System.EventArgs e)
        {
            if (this.m_bOnChangeEnabled && this.Material != null)
            {
                this.m_bOnChangeEnabled = false;
                // Bar position 40 gives shininess 0.40, and the cleared flag stops the box's
                // ValueChanged from writing back.
                this.Material.Shininess = trackBarSharpness.Value * 0.01f;
                numericUpDownSharpness.Value = Util.ClampDecimal((double)this.Material.Shininess);
                this.m_bOnChangeEnabled = true;
                UpdatePreviewImage();
            }
            return;
        }

        private void numericUpDownSharpness_ValueChanged(object sender, System.EventArgs e)
        {
            if (this.m_bOnChangeEnabled && this.Material != null)
            {
                this.m_bOnChangeEnabled = false;
                // A box value of 0.25 puts the bar at 25, and the clamp keeps the bar within 0 to
                // 100.
                this.Material.Shininess = (float)numericUpDownSharpness.Value;
                trackBarSharpness.Value = Math.Max(0, Math.Min(100, OnUtil.ON_Round(this.Material.Shininess * 100.0f)));
                this.m_bOnChangeEnabled = true;
                UpdatePreviewImage();
            }
            return;
        }

        private void FlamingoNXtMaterialEditorSimpleForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Stopping the preview here covers every close, including closes not started by a
            // button on this form.
            if (m_bOkToClose)
            {
                this.controlPreviewImage.Stop();
            }
            else
            {
                // The veto is one-shot: the flag is reset so that the next close attempt succeeds.
                m_bOkToClose = true;
                e.Cancel = true;
            }
            return;
        }

        private void timerOkayToClose_Tick(object sender, System.EventArgs e)
        {
            // Closes when the preview has done more than one pass or more than 5000 ms have passed
            // since OK. If waiting began at 20000, a tick at 25001 closes with whatever bitmap the
            // preview has so far.
            if (this.controlPreviewImage.PassesCompleted > 1
                || System.Environment.TickCount - m_iTimerStart > 5000)
            {
                // Time to close.

                this.timerOkayToClose.Enabled = false;
                this.timerOkayToClose.Stop();
                // Restores the cursor and, as on the direct OK path, stores the preview bitmap as
                // the thumbnail before closing.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                this.controlPreviewImage.Stop();
                Material.ThumbnailImage = this.controlPreviewImage.GetPreviewBitmap();
                m_bOkToClose = true;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            return;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>

        protected override void Dispose(bool disposing)
        {
            // The timer was created in this container and the set up and help components were
            // given it, so disposing the container covers them.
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlamingoNXtMaterialEditorSimpleForm));
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.controlPreviewImagePlaceHolder = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonAdvanced = new System.Windows.Forms.Button();
            this.rmauiSeparatorLabel6 = new MIROZO.WinForms.RMAUISeparatorLabel();
            this.trackBarRefraction = new System.Windows.Forms.TrackBar();
            this.numericUpDownRefraction = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelRefraction = new System.Windows.Forms.Label();
            this.trackBarSharpness = new System.Windows.Forms.TrackBar();
            this.numericUpDownSharpness = new MIROZO.WinForms.RMAUINumericUpDown();
            this.labelSharpness = new System.Windows.Forms.Label();
            this.colorControl = new MIROZO.WinForms.RMAUIColorControl();
            this.timerOkayToClose = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarRefraction)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRefraction)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSharpness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSharpness)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // controlPreviewImagePlaceHolder
            // 
            resources.ApplyResources(this.controlPreviewImagePlaceHolder, "controlPreviewImagePlaceHolder");
            this.controlPreviewImagePlaceHolder.Name = "controlPreviewImagePlaceHolder";
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonAdvanced
            // 
            resources.ApplyResources(this.buttonAdvanced, "buttonAdvanced");
            this.buttonAdvanced.Name = "buttonAdvanced";
            this.buttonAdvanced.UseVisualStyleBackColor = true;
            this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
            // 
            // rmauiSeparatorLabel6
            // 
            resources.ApplyResources(this.rmauiSeparatorLabel6, "rmauiSeparatorLabel6");
            this.rmauiSeparatorLabel6.Name = "rmauiSeparatorLabel6";
            this.rmauiSeparatorLabel6.RMAUI_UseSpecialColor = false;
            // 
            // trackBarRefraction
            // 
            resources.ApplyResources(this.trackBarRefraction, "trackBarRefraction");
            this.trackBarRefraction.BackColor = System.Drawing.SystemColors.Control;
            this.trackBarRefraction.LargeChange = 30;
            this.trackBarRefraction.Maximum = 300;
            this.trackBarRefraction.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarRefraction.Minimum = 100;
            this.trackBarRefraction.Name = "trackBarRefraction";
            this.trackBarRefraction.TickFrequency = 30;
            this.trackBarRefraction.Value = 100;
            this.trackBarRefraction.Scroll += new System.EventHandler(this.trackBarRefraction_Scroll);
            // 
            // numericUpDownRefraction
            // 
            this.numericUpDownRefraction.DecimalPlaces = 3;
            this.numericUpDownRefraction.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.numericUpDownRefraction, "numericUpDownRefraction");
            this.numericUpDownRefraction.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            65536});
            this.numericUpDownRefraction.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this.numericUpDownRefraction.Name = "numericUpDownRefraction";
            this.numericUpDownRefraction.Value = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this.numericUpDownRefraction.ValueChanged += new System.EventHandler(this.numericUpDownRefraction_ValueChanged);
            // 
            // labelRefraction
            // 
            resources.ApplyResources(this.labelRefraction, "labelRefraction");
            this.labelRefraction.Name = "labelRefraction";
            // 
            // trackBarSharpness
            // 
            resources.ApplyResources(this.trackBarSharpness, "trackBarSharpness");
            this.trackBarSharpness.BackColor = System.Drawing.SystemColors.Control;
            this.trackBarSharpness.LargeChange = 10;
            this.trackBarSharpness.Maximum = 100;
            this.trackBarSharpness.MaximumSize = new System.Drawing.Size(200, 30);
            this.trackBarSharpness.Name = "trackBarSharpness";
            this.trackBarSharpness.TickFrequency = 10;
            this.trackBarSharpness.Value = 100;
            this.trackBarSharpness.Scroll += new System.EventHandler(this.trackBarSharpness_Scroll);
            // 
            // numericUpDownSharpness
            // 
            this.numericUpDownSharpness.DecimalPlaces = 3;
            this.numericUpDownSharpness.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownSharpness, "numericUpDownSharpness");
            this.numericUpDownSharpness.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownSharpness.Name = "numericUpDownSharpness";
            this.numericUpDownSharpness.ValueChanged += new System.EventHandler(this.numericUpDownSharpness_ValueChanged);
            // 
            // labelSharpness
            // 
            resources.ApplyResources(this.labelSharpness, "labelSharpness");
            this.labelSharpness.Name = "labelSharpness";
            // 
            // colorControl
            // 
            resources.ApplyResources(this.colorControl, "colorControl");
            this.colorControl.Name = "colorControl";
            // 
            // timerOkayToClose
            // 
            this.timerOkayToClose.Tick += new System.EventHandler(this.timerOkayToClose_Tick);
            // 
            // FlamingoNXtMaterialEditorSimpleForm
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.colorControl);
            this.Controls.Add(this.trackBarRefraction);
            this.Controls.Add(this.numericUpDownRefraction);
            this.Controls.Add(this.labelRefraction);
            this.Controls.Add(this.buttonAdvanced);
            this.Controls.Add(this.rmauiSeparatorLabel6);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.controlPreviewImagePlaceHolder);
            this.Controls.Add(this.trackBarSharpness);
            this.Controls.Add(this.numericUpDownSharpness);
            this.Controls.Add(this.labelSharpness);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FlamingoNXtMaterialEditorSimpleForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FlamingoNXtMaterialEditorSimpleForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarRefraction)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRefraction)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSharpness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSharpness)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
