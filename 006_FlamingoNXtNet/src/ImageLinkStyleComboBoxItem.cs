/*
 * Lets a combo box offer three ways an image map can reference its image file: linked, embedded,
 * or both. InitComboBox fills the box and selects the entry that matches a map's current flags.
 * SetImageMapLinkStyle writes the selected entry's flags back to the map. ToString supplies the
 * localized text the box displays for each entry.
 */
using System;
using System.Windows.Forms;

namespace FlamingoNXtNet
{
  class ImageLinkStyleComboBoxItem
  {
    private bool m_bEmbeded;
    private bool m_bLinked = true;
    public ImageLinkStyleComboBoxItem(bool bLinked, bool bEmbeded)
    {
      m_bLinked = bLinked;
      m_bEmbeded = bEmbeded;
    }

    public static void InitComboBox(ComboBox combo, TallaVel.MArImageMap imap)
    {
      if (null != combo)
      {
        if (0 < combo.Items.Count)
          combo.Items.Clear();

        // The order of these items fixes the indexes used below: 0 is linked, 1 is embedded and 2
        // is both.
        combo.Items.Add(new ImageLinkStyleComboBoxItem(true, false));
        combo.Items.Add(new ImageLinkStyleComboBoxItem(false, true));
        combo.Items.Add(new ImageLinkStyleComboBoxItem(true, true));

        if (null == imap)
          combo.SelectedIndex = 0;
        else
        {
          // Both flags are tested first, so a map that is linked and embedded selects index 2
          // rather than 0. A map with neither flag leaves nothing selected.
          if (imap.Linked && imap.Embedded)
            combo.SelectedIndex = 2;
          else if (imap.Linked)
            combo.SelectedIndex = 0;
          else if (imap.Embedded)
            combo.SelectedIndex = 1;
          else
            combo.SelectedIndex = -1;
        }
      }
    }

    public static ImageLinkStyleComboBoxItem SelectedLinkedStyleComboBoxItem(ComboBox combo)
    {
      return null != combo && null != combo.SelectedItem ? combo.SelectedItem as ImageLinkStyleComboBoxItem : null;
    }

    public static void SetImageMapLinkStyle(ComboBox combo, TallaVel.MArImageMap imap)
    {
      var linked_item = SelectedLinkedStyleComboBoxItem(combo);
      if (null != linked_item && null != imap)
      {
        // InitComboBox never adds a neither-flag item, but if one is selected the map falls back
        // to linked only.
        if (!linked_item.Linked && !linked_item.Embeded)
        {
          imap.Linked = true;
          imap.Embedded = false;
        }
        else
        {
          imap.Linked = linked_item.Linked;
          imap.Embedded = linked_item.Embeded;
        }

        // After the flags change, the map is re-initialized from its file, but only when its map
        // name is the path of an existing file.
        string sName = imap.MapName;
        if (!string.IsNullOrEmpty(sName) && System.IO.File.Exists(sName))
          imap.Init(sName);
      }
    }

    public override string ToString()
    {
      if (m_bLinked && m_bEmbeded)
        return FlamingoNXtNet.UI.Localization.LocalizeString("Linked and embedded", 844);

      if (m_bEmbeded)
        return FlamingoNXtNet.UI.Localization.LocalizeString("Embedded", 845);

      if (m_bLinked)
        return FlamingoNXtNet.UI.Localization.LocalizeString("Linked", 846);

      return FlamingoNXtNet.UI.Localization.LocalizeString("Not linked or embedded", 847);
    }

    public bool Linked
    {
      get { return m_bLinked; }
    }

    public bool Embeded
    {
      get { return m_bEmbeded; }
    }
  }
}
