using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MIROZO.WinForms
{
	/// <summary>
	/// Summary description for AltitudeDisplayButton.
	/// </summary>
	public class AltitudeDisplayButton : Button
	{
		/// <summary>
		/// SetAltitude clamps every non-designer write into this range.
		/// </summary>
		protected float m_Altitude = 0.0f;				// -Pi/2 to Pi/2

		protected int m_AlBorder = 6;					// Size of Empty area around Azimuth Button
		private bool m_bDrawWhiteHotSpot = true;		// Color of hot spot ball.

		private bool m_bUpdateBuddy = true;				// Update buddy flag
		private NumericUpDown m_NumericBuddy = null;	// Our Buddy

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/*================================================================*/
		// Construction/Destruction
		public AltitudeDisplayButton()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Help
			HelpRequested += new HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
		}

		/*================================================================*/
		// Properties
		/// <summary>
		/// Altitude
		/// </summary>
		public float Altitude
		{
			get { return m_Altitude; }
			set
			{
				// control use in form designer != have a buddy
				if (DesignMode)
				{
					// In the designer the value is stored as given, with no clamping and no write
					// to a buddy.
					m_Altitude = value;
					return;
				}
				
				SetAltitude(value);
			}
		}
		/// <summary>
		/// SetAltitude
		/// </summary>
		/// <param name="value"></param>
		protected void SetAltitude(float value)
		{
			// m_NumericBuddy assumes we are getting the message because
			// the value is changed. So we must prevent this before we
			// update the value.
			bool bSave = m_bUpdateBuddy;
			// Any ValueChanged raised by writing the buddy below reaches NumericBuddy_ValueChanged
			// with the flag off, so it is ignored. Saving and restoring the flag keeps a caller
			// that already cleared it from having it switched back on here.
			m_bUpdateBuddy = false;

			// clamp range to -90 to 90
			m_Altitude = Math.Max(-(float)RMAUI2dVector.PiO2, Math.Min((float)RMAUI2dVector.PiO2, value));

			// update the buddy control
			if (m_NumericBuddy != null)
			{
				// The buddy always gets the clamped value, so typing 150 in the buddy makes it
				// show 90.
				m_NumericBuddy.Value = RMAUI_Util.ClampDecimal(RMAUI_Util.RadianToDegree(m_Altitude));
			}

			// restore flag.
			m_bUpdateBuddy = bSave;
		}
		#region Buddy assignment
		/// <summary>
		/// SetBuddy
		/// Takes care of the input and output from the numeric
		/// up down control on the parent window.
		///
		/// The Altitude is in Radians. The value in the control is
		/// in degrees.
		/// </summary>
		/// <param name="buddy"></param>
		public void SetBuddy(NumericUpDown buddy)
		{
			// Remove handler from old buddy
			if (m_NumericBuddy != null)
			{
				m_NumericBuddy.ValueChanged -= this.NumericBuddy_ValueChanged;
			}

			// Save new buddy
			m_NumericBuddy = buddy;

			// Attach handler and init value
			if (m_NumericBuddy != null)
			{
				// The buddy spans -180 to 180 although altitude stays within -90 to 90.
				// SetAltitude pulls values past 90 back.
				RMAUI_Util.InitNumericUpDownControl(m_NumericBuddy, -180.0f, 180.0f,
					RMAUI_Util.RadianToDegree(Altitude));
				// Attached only after the initial value is written, so that write does not feed
				// back into this control.
				m_NumericBuddy.ValueChanged += this.NumericBuddy_ValueChanged;
			}
		}
		private void NumericBuddy_ValueChanged(object sender, EventArgs e)
		{
			// make sure we don't get stuck into an endless loop
			// between this gadget and the control.
			if (m_bUpdateBuddy && m_NumericBuddy != null)
			{
				m_bUpdateBuddy = false;

				// Now Update altitude. First convert value in respective
				// to radians, then update this controls value.
				SetAltitude(RMAUI_Util.DegreeToRadian(
					decimal.ToSingle(m_NumericBuddy.Value)));

				if (AltitudeChanged != null)
				{
					// Raised with an empty MouseEventArgs (no button, zero position) and the buddy
					// as sender, so handlers cannot rely on mouse data.
					AltitudeChanged(sender, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
				}

				Invalidate();
				m_bUpdateBuddy = true;
			}
		}
		#endregion
		#region Drawing Options
		/// <summary>
		/// AlBorder
		/// </summary>
		public int AlBorder
		{
			get { return m_AlBorder; }
			set
			{
				// can't be larger than 1/4 width
				if (value < this.Width / 4 && value != m_AlBorder)
				{
					m_AlBorder = value;
					if (this.Visible)
						this.Refresh();
				}
			}
		}

		/// <summary>
		/// DrawWhiteHotSpot
		/// </summary>
		public bool DrawWhiteHotSpot
		{
			get { return m_bDrawWhiteHotSpot; }
			set
			{
				if (value != m_bDrawWhiteHotSpot)
				{
					m_bDrawWhiteHotSpot = value;
					if (this.Visible)
						this.Refresh();
				}
			}
		}
		#endregion
		#region OnPaint
		/// <summary>
		/// MakeClientRectSquare
		/// </summary>
		/// <param name="rSource"></param>
		/// <returns></returns>
		protected RectangleF MakeClientRectSquare(RectangleF rSource)
		{
			// The drawing area is a 1:2 column, left-aligned and centred vertically. A 100 x 80
			// client gives fSize 40 and a 40 x 80 area at Y = 0. A 50 x 200 client gives a 50 x
			// 100 area at Y = 50.
			float fSize = Math.Min(rSource.Width, rSource.Height / 2.0f);
			RectangleF r = 
				new RectangleF(rSource.Left, rSource.Top, fSize, fSize * 2);
			r.Y = rSource.Y + rSource.Height / 2 - fSize;
			return r;
		}
		/// <summary>
		/// OnPaint.
		/// Draw View control, Usually used with a custom Node View
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			try
			{
				Graphics g = pe.Graphics;
				g.SmoothingMode = SmoothingMode.HighQuality;

				using (Brush brBackground = new SolidBrush(Color.FromArgb(255, this.BackColor)))
				{
					pe.Graphics.FillRectangle(brBackground, this.ClientRectangle);
				}
			
				Pen pen = Pens.Gray;
				Brush buff = Brushes.DarkGray;

				RectangleF rc = MakeClientRectSquare(this.ClientRectangle);
				g.FillRectangle(buff, rc);

				// Pivot of the dial: the left edge, at the vertical middle of the column.
				PointF pt = new PointF(rc.Left,rc.Top+rc.Height/2);

				// Lines
				g.DrawLine(pen, rc.Left, rc.Top, rc.Left, rc.Bottom);
			
				float slimness = 0.0f;
				g.DrawLine(pen, pt.X, pt.Y, rc.Right, rc.Top+slimness);
				g.DrawLine(pen, pt.X, pt.Y, rc.Right, rc.Bottom-slimness);
				g.DrawLine(pen, pt.X, pt.Y, rc.Right, pt.Y);

				// Arrow

				// We need the radius to fir inside the client area less the border
				float fRadius = (float)(rc.Width - AlBorder);

				using (Pen penArrow = new Pen(this.Enabled?
					Color.White:SystemColors.GrayText, 3))
				{
					// GDI+ angles run clockwise from the positive x-axis, so -90 with a 180 sweep
					// traces the right half circle around the pivot.
					g.DrawArc(penArrow, pt.X-fRadius, pt.Y-fRadius,
						fRadius*2.0f, fRadius*2.0f, -90.0f, 180.0f);

					// Arrow
					PaintArrow(g, pt, fRadius, penArrow);
				}

				g = null;
			}
			catch (System.Exception)
			{
			}
		}

		private Brush HotspotBrush(bool bCheckEnabled)			
		{
			if (bCheckEnabled && !this.Enabled)
				return Brushes.Gray;

			return DrawWhiteHotSpot ? Brushes.White : Brushes.Red;
		}
		/// <summary>
		/// PaintArrow
		/// </summary>
		/// <param name="g"></param>
		/// <param name="ptLC"></param>
		/// <param name="radius"></param>
		/// <param name="pen"></param>
		protected void PaintArrow( Graphics g, PointF ptLC, float radius, Pen pen)
		{
			// We need the radius to start from 0,0 and move up
			float x=((float)Math.Cos(Altitude))*radius;
			// Screen y grows downward, so the sine is negated to make positive altitude point up.
			float y=-((float)Math.Sin(Altitude))*radius;
			PointF pt=new PointF(ptLC.X+x, ptLC.Y+y); 
			g.DrawLine(pen, ptLC, pt);
			// Arrow Head
			RMAUI2dVector vector2d=RMAUI2dVector.SubtractPoints( pt, ptLC);
			vector2d.Unitize();
			// The head tip pt1 lies twice HotSpotRadius along the arrow from the pivot, and pt2
			// lies HotSpotRadius to one side of it.
			PointF pt1=(vector2d*HotSpotRadius*2).PlusPoint(ptLC);
			vector2d.Rotate( Math.PI/2.0);
			vector2d.Unitize();
			PointF pt2=(vector2d*HotSpotRadius).PlusPoint(pt1);
			vector2d.Rotate( -(Math.PI));
			PointF pt3=(vector2d).PlusPoint(pt1);
			using(GraphicsPath path=new GraphicsPath())
			{
				path.AddLine(ptLC, pt2);
				path.AddLine(pt2, pt3);
				path.AddLine(pt3, ptLC);
				using (Brush brush = new SolidBrush(pen.Color))
				{
					g.FillPath( brush, path);
				}
			}
			// Hotspot
			RectangleF pipRect=new RectangleF(pt.X-HotSpotRadius,  pt.Y-HotSpotRadius,
				HotSpotRadius*2, HotSpotRadius*2);
			// The hotspot turns gray when the control is disabled.
			g.FillEllipse(HotspotBrush(true), pipRect);
		}	
		/// <summary>
		/// HotSpotRadius
		/// </summary>
		public float HotSpotRadius
		{
			get { return 6.0f; }
		}
		/// <summary>
		/// DrawHotSpotInPreview
		/// </summary>
		/// <param name="preview"></param>
		public void DrawHotSpotInPreview(Bitmap preview)
		{
			// something to preview
			if (preview != null)
			{
				using (Graphics g = Graphics.FromImage(preview))
				{
					// Hotspot
					PointF pt = new PointF(
						preview.Width * 0.5F,
						preview.Height * 0.5F );
					RectangleF pipRect=new RectangleF(pt.X - HotSpotRadius,
													pt.Y - HotSpotRadius,
													HotSpotRadius * 2,
													HotSpotRadius * 2);
					g.FillEllipse(HotspotBrush(true), pipRect);
				}
			}
		}
		#endregion

		#region Mouse position
		public delegate void AltitudeChangedEventHandler(object sender, MouseEventArgs e);
		public event AltitudeChangedEventHandler AltitudeChanged;
		
		private void MyMouseHandler(object sender, MouseEventArgs e, bool bInvalidate)
		{
			if (e.Button == MouseButtons.Left)
			{
				RectangleF r = MakeClientRectSquare(this.ClientRectangle);
				int nGap = 0;
				// The mouse is taken relative to the pivot: x from the left edge (nGap 0), y
				// upward from the vertical middle of the column.
				int nCenterY = RMAUI_Util.Round(r.Top + r.Height / 2.0f);
									
				// mouse coordinates to the artifical space
				// my drawing assumes a 0,0 center space.
				int nMousePosX = e.X - nGap;
				int nMousePosY = nCenterY - e.Y;

				// A point 50 right of and 50 above the pivot gives Pi/4 (45 degrees). Points left
				// of the pivot give angles past Pi/2, which SetAltitude clamps.
				SetAltitude((float)Math.Atan2(nMousePosY, nMousePosX));

				// Mouse down does not repaint here. A mouse move with the button held repaints at
				// once.
				if (bInvalidate)
					Refresh();

				if (AltitudeChanged != null)
				{
					// Raised on every left-button move, even when the clamped altitude did not
					// change.
					AltitudeChanged(sender, e);
				}
			}
		}

		private void AltitudeDisplayButton_MouseDown(object sender, MouseEventArgs e)
		{
			// Set control, display control value
			MyMouseHandler(sender, e, false);
		}

		private void AltitudeDisplayButton_MouseMove(object sender, MouseEventArgs e)
		{
			// Set control, display control value
			MyMouseHandler(sender, e, true);
		}
		#endregion
		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.AltitudeDisplayButton_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AltitudeDisplayButton_MouseDown);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
