/*
 * Edits the HDR environment settings of the active Flamingo document: the HDR image file,
 * rotation, intensity, mirroring, saturation and sky channel. ResetControls copies document values
 * into the controls while SuspendControlNotify is set, so the change handlers do not write them
 * back. Each handler then pushes a user edit into the document properties or the chosen
 * background, and flags lighting and the Rhino document as modified only when the value really
 * changed. Rotation is stored in radians and shown in degrees, and the numeric box and the azimuth
 * button are kept in step. The background that image, mirror and saturation edits change is chosen
 * by the owning lighting control's Which channel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Flamingo.Geometry;
using Flamingo.UI;
using Rhino;
using Rhino.Display;
using Rhino.UI;
using MIROZO.WinForms;

namespace Flamingo.Windows.Legacy {
/// <summary>
/// UserControl for HDR lighting.
/// </summary>
partial class FlamingoNXtUserControlLightingHdr : UserControl
{
#region Private Members

/// <summary>
/// Hidden from designer serialization; only the public constructor creates it.
/// </summary>
[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
FlamingoNXtSetupFormOrUserControlComponent m_set_up_component;
#endregion

#region Constructors
/// <summary>
/// Constructor requiring default constructor to remain private only.
/// </summary>
FlamingoNXtUserControlLightingHdr():base()
{
// With no owning control, ActiveDoc falls back to Rhino's active document.
this.LightingUserControl = null;
InitializeComponent();
}

/// <summary>
/// Constructor
/// </summary>
public FlamingoNXtUserControlLightingHdr(FlamingoNXtDockBarUserControlLighting lightingUserControl)
{
// Assign light user control
this.LightingUserControl = lightingUserControl;
InitializeComponent();

// Run setup component.
if (this.components == null)
this.components = new System.ComponentModel.Container();

// Registered in components so that Dispose releases it together with the control.
m_set_up_component = new FlamingoNXtSetupFormOrUserControlComponent(this.components);
m_set_up_component.AttachedToUserControl = this;

// Subscribed after InitializeComponent, because the button exists only from then on.
buttonHdrRotation.AzimuthChanged += new AzDisplayButton.AzimuthChangedEventHandler(ButtonHdrRotationAzmuthChanged);
}
#endregion

/// <summary>
/// Gets light user control.
/// </summary>
public FlamingoNXtDockBarUserControlLighting LightingUserControl {
get;
protected set;
}

/// <summary>
/// Access to FlamingoDoc
/// </summary>
public FlamingoDoc ActiveDoc {
get { 
// Prefers the owning control's document, then the active Rhino document; null when neither exists.
if (LightingUserControl != null)
return LightingUserControl.ActiveDoc;
var doc = RhinoDoc.ActiveDoc;
if (doc != null)
return FlamingoDoc.FromRhinoDoc(doc);
return null;
}
}

/// <summary>
/// Returns null for a null document, so callers need to test only one value.
/// </summary>
public FlamingoDocumentProperties.Background WhichBackground(FlamingoDoc doc) {
return doc != null ?doc.Properties.GetBackground(Which): null;
}
FlamingoBackgroundChannel Which => LightingUserControl.Which;

/// <summary>
/// File currently previewed on BrowseHdr; empty means nothing is loaded, so the next
/// UpdateHdrImageButton call reloads.
/// </summary>
string m_bg_hdr_filename_loaded = "";

/// <summary>
/// User controls notifying here that Flamingo doc has been changed so it must update itself. 
/// </summary>
/// <param name="doc"></param>
public void ResetControls(FlamingoDoc doc) {

// Setting control values below raises their change events; this flag makes those handlers return
// early.
SuspendControlNotify = true;
UpdateHdrImageButton(doc);

if (doc == null) {
this.SkyIntensity.Enabled = false;
}
else {
// Intensity and saturation are editable only for the Skylight channel.
var is_enabled = Which == FlamingoBackgroundChannel.Skylight;

this.SkyIntensity.Enabled = is_enabled;
this.labelIntensity.Enabled = is_enabled;
this.numericUpDownSaturation.Enabled = is_enabled;
this.labelSaturation.Enabled = is_enabled;

UpdateHdrImageButton(doc);
Util.InitNumericUpDownControl(SkyIntensity, 0f, 100000f, doc.Properties.HdrIntensity);
// Stored radians become degrees, e.g. Math.PI / 2 shows as 90.
Util.InitNumericUpDownControl(HdrRotation, -180, 180, doc.Properties.HdrRotation * 180 / Math.PI);
buttonHdrRotation.Azimuth = doc.Properties.HdrRotation;
var bg = WhichBackground(doc);
this.Mirror.Checked = bg != null && bg.HdrMirrored;
this.comboBoxSkyChannel.SelectedIndex = doc.Properties.Sky.Channel;
// Saturation shows 0 when no background is available.
Util.InitNumericUpDownControl(numericUpDownSaturation, 0, 1, bg == null ?0: bg.HdrSaturation);
}

SuspendControlNotify = false;
}
protected bool SuspendControlNotify = false;

void LoadNullImage()
{
m_bg_hdr_filename_loaded = "";
this.BrowseHdr.BackgroundImage = null;
// With no image the button becomes a square, its width equal to its height.
this.BrowseHdr.Size = new Size(this.BrowseHdr.Height, this.BrowseHdr.Height);
this.BrowseHdr.Text = Rhino.UI.Localization.LocalizeString("Click here to assign", this, 110);
}

//
// put an HDR image into button control.
//
void UpdateHdrImageButton(FlamingoDoc doc)
{
var currentBg = WhichBackground(doc);
if (currentBg == null)
{
LoadNullImage();
return;
}
var hdr_filename = currentBg.HdrFile;
// Skips reloading when the same file, compared ordinally and so case-sensitively, is already
// shown.
if (!string.IsNullOrEmpty(m_bg_hdr_filename_loaded)  &&  string.Equals(m_bg_hdr_filename_loaded, hdr_filename, StringComparison.Ordinal))
// already loaded so skip it
return;
m_bg_hdr_filename_loaded = hdr_filename ?? "";
try
{
using (var hdr_img = new HdrImage())
{
if (doc == null || string.IsNullOrEmpty(hdr_filename) ||  !hdr_img.Initialize(hdr_filename))
{
LoadNullImage();
if (doc != null && !string.IsNullOrEmpty(hdr_filename))
this.BrowseHdr.Text = String.Format(Rhino.UI.Localization.LocalizeString("Cannot find '{0}', click here to assign", this, 117), System.IO.Path.GetFileName(hdr_filename));
return;
}

// Width follows the image aspect, e.g. a 4000x2000 image on a 40 px high button gives 80 px;
// downsample is then 4000 / 80 = 50 source pixels per preview pixel.
float AspectRatio = (float) hdr_img.Width / (float) hdr_img.Height;
this.BrowseHdr.Width = (int) (BrowseHdr.Height * AspectRatio);
float downsample = (float) hdr_img.Width / (float) BrowseHdr.Width;
Bitmap img = new Bitmap(BrowseHdr.Width, BrowseHdr.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);


for (int i = 0; i < img.Height; i++)
for (int j = 0; j < img.Width; j++)
{
int x = (int) ( j * downsample  + 0.5f);
x = Math.Max(0, Math.Min(hdr_img.Width - 1, x));
// Preview rows sample source rows from the bottom up, flipping the image vertically; rounding by
// +0.5 and clamping keep both indices inside the source.
int y = (int) ( (img.Height - i -1 )* downsample + 0.5f);
y = Math.Max(0, Math.Min(hdr_img.Height - 1, y));
var col = hdr_img.Color(x, y);
// Each channel is scaled by 255 and rounded, so 0.5 becomes 128; HDR channels may lie outside
// 0..1, so each is clamped to 0..255.
img.SetPixel(j, i, System.Drawing.Color.FromArgb(255,
Math.Max(0, Math.Min(255, (int) (col.R * 255 + 0.5f))),
Math.Max(0, Math.Min(255, (int) (col.G * 255 + 0.5f))),
Math.Max(0, Math.Min(255, (int) (col.B * 255 + 0.5f)))));
}

// Draws the rotation hot spot onto the preview before it is shown.
buttonHdrRotation.DrawHotSpotInPreview(img);


this.BrowseHdr.BackgroundImageLayout = ImageLayout.Stretch;
this.BrowseHdr.BackgroundImage = img;
this.BrowseHdr.Text = string.Empty;

}
}
catch
{
// The error is reported only when a file was named; either way the button falls back to the empty
// state.
if (!string.IsNullOrEmpty(hdr_filename))
{
Flamingo.UI.MessageBox.Show(this, String.Format(Rhino.UI.Localization.LocalizeString("Unable to load HDR file\n\"{0}\"", this, 112), hdr_filename));
}
LoadNullImage();
}
}

void BrowseHdrClick(object sender, EventArgs e)
{
var doc = ActiveDoc;
if (doc == null)
return;
var bg = WhichBackground(doc);
if (bg == null)
return;
string fn;
// The dialog starts from the current file; an empty result, such as a cancel, leaves the
// background unchanged.
Flamingo.UI.FileDialog.GetHdrFileName(this, true,true, bg.HdrFile, out fn);
if (string.IsNullOrEmpty(fn))
return;
bg.HdrFile = fn;
doc.SceneModified.LightingModified = true;
doc.RhinoDoc.Modified = true;
UpdateHdrImageButton(doc);
}

protected bool OnButtonHdrRotationAzmuthChanged = false;


private void ButtonHdrRotationAzmuthChanged(object sender, MouseEventArgs e) {
// this needs to be done so that valuechanged event doesnt update button
this.OnButtonHdrRotationAzmuthChanged = true;
// Azimuth in radians becomes degrees clamped to -180..180; the flag around this line stops
// HdrRotationValueChanged from writing the value back to the button the user is dragging.
HdrRotation.Value = Util.ClampDecimal(Math.Max( -180, Math.Min(180 ,buttonHdrRotation.Azimuth * 180 / Math.PI)));
this.OnButtonHdrRotationAzmuthChanged = false;
}

void HdrRotationValueChanged(object sender, EventArgs e)
{
if (SuspendControlNotify)
return;
// Degrees back to radians, e.g. 90 gives about 1.5708.
float value = decimal.ToSingle(HdrRotation.Value) * (float) Math.PI / 180;
var doc = ActiveDoc;
if (doc != null && doc.Properties.HdrRotation != value)
{
doc.Properties.HdrRotation = value;
doc.SceneModified.LightingModified = true;
doc.RhinoDoc.Modified = true;
}
// The button is redrawn only when the change came from the numeric box.
if(!this.OnButtonHdrRotationAzmuthChanged)
{
buttonHdrRotation.Azimuth = value;
buttonHdrRotation.Invalidate();
}
}


void SkyIntensityValueChanged(object sender, EventArgs e)
{
if (SuspendControlNotify)
return;
float value = decimal.ToSingle(SkyIntensity.Value);
var doc = ActiveDoc;
if (doc != null && doc.Properties.HdrIntensity != value)
{
doc.Properties.HdrIntensity = value;
doc.SceneModified.LightingModified = true;
doc.RhinoDoc.Modified = true;
}
}

void MirrorCheckedChanged(object sender, EventArgs e)
{
if (SuspendControlNotify)
return;
var doc = ActiveDoc;
var bg = WhichBackground(doc);
// bg is null whenever doc is null, so doc is only used once bg exists.
if (bg != null && bg.HdrMirrored != Mirror.Checked)
{
bg.HdrMirrored = Mirror.Checked;
doc.SceneModified.LightingModified = true;
doc.RhinoDoc.Modified = true;
}
}

void NumericUpDownSaturationValueChanged(object sender, EventArgs e)
{
if (SuspendControlNotify)
return;
var value = decimal.ToSingle(numericUpDownSaturation.Value);
var doc = ActiveDoc;
var bg = WhichBackground(doc);
if (bg != null && bg.HdrSaturation != value)
{
bg.HdrSaturation = value;
doc.SceneModified.LightingModified = true;
doc.RhinoDoc.Modified = true;
}
}

void ComboBoxSkyChannelSelectedIndexChanged(object sender, EventArgs e)
{
if (SuspendControlNotify)
return;
var doc = ActiveDoc;
if (doc == null)
return;
// Clamped to the eight combo items 0..7; a SelectedIndex of -1 (no selection) becomes 0.
int value = Math.Max(0, Math.Min(7, this.comboBoxSkyChannel.SelectedIndex));
if (doc.Properties.Sky.Channel != value) {
doc.Properties.Sky.Channel = value;
doc.SceneModified.LightingModified = true;
doc.RhinoDoc.Modified = true;
}
}
}
}
