using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MIROZO.WinForms
{
	/// <summary>
	/// Summary description for ExpandPanelButton.
	/// </summary>
	public class ExpandPanelButton : Button
	{
		private bool m_bExpanded = false;
		private Brush m_TextBrush = SystemBrushes.ControlText;
		/// <summary>
		/// Transparent until hover, so the circle behind the icon shows only while the mouse is
		/// over the button.
		/// </summary>
		private Brush	m_ButtonBrush = Brushes.Transparent;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/*================================================================*/
		// Construction/Destruction

		public ExpandPanelButton()
		{
			// This call is required by the Windows.Forms Designer.
            InitializeComponent();
			// The setter assigns Image before its change test, so this call sets the collapsed
			// icon even though the field is already false. OnPaint reads Image without a null
			// check.
			Expanded = false;

			// Help
			HelpRequested += new HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
		}

		/*================================================================*/
		// Properties
		
		/// <summary>
		/// Expanded. Say if we are on right or down position.
		/// </summary>
		public bool Expanded
		{
			get { return m_bExpanded; }
			set 
			{
				// The up icon shows when expanded and the down icon when collapsed, reassigned on
				// every set.
				this.Image = (value ? Properties.Resources.PanelUp :
										Properties.Resources.PanelDown);
				if (value != m_bExpanded)
				{
					m_bExpanded = value;
					if (this.Visible)
						this.Refresh();
				}
			}
		}
		
		/*================================================================*/
		// Painting Helpers

		/// <summary>
		/// Override OnPaintBackground and do nothing because we want
		/// to control the background surface of this button.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}
		/// <summary>
		/// Override OnPaint
		/// </summary>
		/// <param name="pevent"></param>
		protected override void OnPaint(PaintEventArgs pevent)
		{
			// Get the graphics device
			Graphics g = pevent.Graphics;

			// Configure items to be visible
			Rectangle icon = this.ClientRectangle;
			icon.X = icon.Right - this.Image.Width;
			icon.Width = this.Image.Width;
			// Offset uses the full client height before Height is replaced, which centres the
			// icon. A 100 x 24 client with a 16 x 16 image gives (80, 4, 16, 16).
			icon.Offset(-4, (icon.Height - this.Image.Height)/2);
			icon.Height = this.Image.Height;

			// Expand a little for selection area
			Rectangle circle = icon;
			// Two pixels larger on each side, which gives 20 x 20 in that example.
			circle.Inflate(2,2);

			// Set rendering quality 
			g.CompositingQuality = CompositingQuality.HighQuality;
			g.SmoothingMode = SmoothingMode.AntiAlias;

			// Clear the background
			g.Clear(this.Parent == null ?
						SystemColors.Control :
						this.Parent.BackColor);

			// Draw the buttons border
			g.FillEllipse(m_ButtonBrush, circle);

			// Draw the icon
			g.DrawImage(this.Image, icon,
				System.Drawing.Rectangle.FromLTRB(0, 0, icon.Width, icon.Height),
				GraphicsUnit.Pixel);

			// Draw the text
			using(StringFormat sf = new StringFormat())
			{
				sf.Alignment = StringAlignment.Near;
				sf.LineAlignment = StringAlignment.Center;
				Rectangle rt = this.ClientRectangle;
				rt.X += 4;
				// Text runs from x = 4 to 4 pixels left of the icon, so it is 72 wide in that
				// example.
				rt.Width = icon.Left - rt.Left - 4;
				g.DrawString(this.Text, this.Font, m_TextBrush, rt, sf); 
			}
		}
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter (e);
			// Hover colours. OnMouseLeave restores the normal brushes.
			m_TextBrush = SystemBrushes.HotTrack;
			m_ButtonBrush = SystemBrushes.HotTrack;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			m_TextBrush = SystemBrushes.ControlText;
			m_ButtonBrush = Brushes.Transparent;
		}
		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
