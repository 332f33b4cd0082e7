/*
 * Paints over the side edges of a tool strip's border in the strip's background color. The
 * constructor subscribes the handler to the strip's renderer, and the renderer then calls the
 * handler whenever it draws that border.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FlamingoNXtNet
{
    public class FlamingoNXtRenderToolStripInDialog
    {
        public FlamingoNXtRenderToolStripInDialog(ToolStrip toolstrip)
        {
            // A null strip is ignored. The handler is attached to the renderer object, not to the
            // strip, so it is lost if the strip later gets a different renderer.
            if (toolstrip != null)
                toolstrip.Renderer.RenderToolStripBorder += new ToolStripRenderEventHandler(Renderer_RenderToolStripBorder);
        }

        protected void Renderer_RenderToolStripBorder(object sender,
                                            ToolStripRenderEventArgs e)
        {
            using (var toolbarBorderColor = new Pen(e.BackColor))
            {
                Rectangle rect = e.ToolStrip.ClientRectangle;
                // For i = 1 and 2 this draws at Right-1 and Right-2, then at Left+1 and Left+2,
                // covering two pixel columns per side.
                for (int i = 1; i < 3; i++)
                {
                    e.Graphics.DrawLine(toolbarBorderColor, (rect.Right - i), rect.Top, (rect.Right - i), rect.Bottom);
                }
                for (int i = 1; i < 3; i++)
                {
                    e.Graphics.DrawLine(toolbarBorderColor, (rect.Left + i), rect.Top, (rect.Left + i), rect.Bottom);
                }

            }
        }
    }
}
