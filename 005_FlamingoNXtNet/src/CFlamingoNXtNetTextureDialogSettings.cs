using System.Drawing;
namespace FlamingoNXtNet
{
 /// <summary>
 /// Texture Dialog Settings
 /// </summary>
 public class CFlamingoNXtNetTextureDialogSettings
 {
  /// <summary>
  /// Constructor
  /// </summary>
  public CFlamingoNXtNetTextureDialogSettings()
  {
   // Texture dialog material tab 
   MainTabShowMaskedColors = true;
  }
  // Texture dialog material tab
  public bool MainTabShowMaskedColors { get; set; }

  /// <summary>
  /// Default mask color, kept when the options file has no readable MainTabMakedColor entry.
  /// </summary>
  private Color m_main_tab_maked_color = Color.Green;
  /// <summary>
  /// Mask color for the material tab
  /// </summary>
  public Color MainTabMakedColor 
  {
   get { return m_main_tab_maked_color; }
   set { m_main_tab_maked_color = value; }
  }

  /// <summary>
  /// Writes both texture dialog values under a TextureDialogSettings element of the writer's root;
  /// the element names must match those read back in ParseTextureDialogSettings.
  /// </summary>
  public void WriteXml(ref CFlamingoNxtXmlWriteXmlFile writer)
  {
   if (null == writer) return;

   System.Xml.XmlElement element = writer.SetElementInnerText(
    writer.Root,
    "TextureDialogSettings",
    "");

   // Nothing is written if the parent element could not be created.
   if (null == element) return;

   writer.SetElementInnerText(element,
    "MainTabShowMaskedColors",
    MainTabShowMaskedColors);

   writer.SetElementInnerText(element,
    "MainTabMakedColor",
    MainTabMakedColor);
  }
 
 }//end of class CFlamingoNXtNetTextureDialogSettings
}
