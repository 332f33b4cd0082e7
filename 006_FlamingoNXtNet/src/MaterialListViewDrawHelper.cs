using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FlamingoNXtNet
{
  /// <summary>
  /// Draws the items of a material or file list: in the icon views each item's image is drawn
  /// scaled into its icon box (thumbnails of every size) with the name below; the other views
  /// draw as the list does.
  /// </summary>
  public class MaterialListViewDrawHelper : Component
  {
    private ListView m_ListView;

    public MaterialListViewDrawHelper(IContainer container)
    {
      if (container != null)
        container.Add(this);
    }

    public ListView ListView
    {
      get { return m_ListView; }
      // The old list is unhooked and gets its own drawing back before the new one is hooked.
      // Setting the same list again therefore never doubles the handlers, and null only detaches.
      set
      {
        if (m_ListView != null)
        {
          m_ListView.DrawItem -= ListView_DrawItem;
          m_ListView.DrawColumnHeader -= ListView_DrawColumnHeader;
          m_ListView.DrawSubItem -= ListView_DrawSubItem;
          m_ListView.OwnerDraw = false;
        }
        m_ListView = value;
        if (m_ListView != null)
        {
          m_ListView.OwnerDraw = true;
          m_ListView.DrawItem += ListView_DrawItem;
          m_ListView.DrawColumnHeader += ListView_DrawColumnHeader;
          m_ListView.DrawSubItem += ListView_DrawSubItem;
        }
      }
    }

    /// <summary>
    /// Headers and subitems always draw as the list draws them.
    /// </summary>
    private void ListView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
    {
      e.DrawDefault = true;
    }

    private void ListView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
    {
      e.DrawDefault = true;
    }

    private void ListView_DrawItem(object sender, DrawListViewItemEventArgs e)
    {
      ListView list = sender as ListView;
      // Only the large-icon view with an image list is drawn here. Every other case draws as the
      // list does.
      if (list == null || list.View != View.LargeIcon || list.LargeImageList == null)
      {
        e.DrawDefault = true;
        return;
      }
      Rectangle iconBox = e.Item.GetBounds(ItemBoundsPortion.Icon);
      Rectangle labelBox = e.Item.GetBounds(ItemBoundsPortion.Label);
      // The selection fills both the icon and the label box.
      if (e.Item.Selected)
        e.Graphics.FillRectangle(SystemBrushes.Highlight, Rectangle.Union(iconBox, labelBox));
      Image image = null;
      // ImageIndex wins when it is in range; otherwise ImageKey is tried. With neither, only the
      // label is drawn.
      if (e.Item.ImageIndex >= 0 && e.Item.ImageIndex < list.LargeImageList.Images.Count)
        image = list.LargeImageList.Images[e.Item.ImageIndex];
      else if (!string.IsNullOrEmpty(e.Item.ImageKey) && list.LargeImageList.Images.ContainsKey(e.Item.ImageKey))
        image = list.LargeImageList.Images[e.Item.ImageKey];
      if (image != null)
      {
        // One scale for both sides keeps the proportions, and the image is centred. Example: 64×32
        // in a 48×48 box gives scale 0.75, so it is drawn 48×24 and 12 pixels down. Small images
        // are scaled up as well.
        float scale = Math.Min((float)iconBox.Width / image.Width, (float)iconBox.Height / image.Height);
        int w = (int)(image.Width * scale), h = (int)(image.Height * scale);
        e.Graphics.DrawImage(image, iconBox.Left + (iconBox.Width - w) / 2, iconBox.Top + (iconBox.Height - h) / 2, w, h);
      }
      // The name is centred and wrapped, with an ellipsis if it still does not fit.
      TextRenderer.DrawText(e.Graphics, e.Item.Text, list.Font, labelBox,
        e.Item.Selected ? SystemColors.HighlightText : list.ForeColor,
        TextFormatFlags.HorizontalCenter | TextFormatFlags.Top | TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
    }
  }
}
