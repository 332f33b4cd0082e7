using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MIROZO.WinForms
{
	/// <summary>
	/// Summary description for AzDisplayButton.
	/// </summary>
	public class AzDisplayButton : Button
	{
		#region Members
		protected float m_Azimuth = 0.0f;				// -Pi to Pi

		// We set viewStart and viewEnd to UnsetValue when we don't want to use
		// it. This value is close to Float.Min value.
		public const float UnsetValue = -3.402823466e+38F;
		protected float m_ViewStart = UnsetValue;					// -Pi/2 to Pi/2
		protected float m_ViewEnd = UnsetValue;						// -Pi/2 to Pi/2

		protected int m_AzBorder = 2;					// Size of Empty area around Azimuth Button
		protected bool m_bUseYAxisAsBase = true;		// View in Y = 0 line, CCW, false = X = 0 line , CW

		private bool m_bDrawGrid = true;				// Are we drawing the grid.
		private bool m_bDrawWhiteHotSpot = false;		// Color of hot spot ball.
		private bool m_bDrawArrow = false;				// Draw pointer.
		private bool m_bDrawArrowHead = true;			// Draw arrow head

		private bool m_bUpdateBuddy = true;				// Update buddy flag
		private NumericUpDown m_NumericBuddy = null;	// Our Buddy

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion
		#region Construction/Destruction
		public AzDisplayButton()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
	
			// Help
			HelpRequested += new HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Azimuth
		/// </summary>
		public float Azimuth
		{
			get { return m_Azimuth; }
			set
			{
				// control use in form designer != have a buddy
				if (DesignMode)
				{
					// In the designer the value is stored directly, without writing a buddy.
					m_Azimuth = value;
					return;
				}
				
				SetAzimuth(value);
			}
		}
		/// <summary>
		/// SetAzimuth
		/// </summary>
		/// <param name="value"></param>
		protected void SetAzimuth(float value)
		{
			// m_NumericBuddy assumes we are getting the message because
			// the value is changed. So we must prevent this before we
			// update the value.
			bool bSave = m_bUpdateBuddy;
			// Writing the buddy below raises ValueChanged. With the flag off,
			// NumericBuddy_ValueChanged ignores it, and the saved state is put back afterwards.
			m_bUpdateBuddy = false;

			// Stored as given, with no clamping or wrapping. The mouse path only produces values
			// in -Pi to Pi.
			m_Azimuth = value;

			// update the buddy control
			if (m_NumericBuddy != null)
			{
				m_NumericBuddy.Value = RMAUI_Util.ClampDecimal(RMAUI_Util.RadianToDegree(m_Azimuth));
			}

			// restore flag.
			m_bUpdateBuddy = bSave;
		}

		/// <summary>
		/// ViewStart: Make sure its always more than -PI and less than PI
		/// </summary>
		public float ViewStart
		{
			get { return m_ViewStart;}
			set 
			{
				float n = value;
				if (value != UnsetValue)
				{
					// A value above Pi is wrapped once by 2*Pi and then clamped. For example, 4.0
					// becomes -2.283, and 10.0 becomes 3.717 and then Pi. A value below -Pi is
					// clamped, not wrapped, so -4.0 becomes -Pi. UnsetValue skips both steps.
					if (n > Math.PI)
						n = n - (float)RMAUI2dVector.TwoPi;
					n = (float)Math.Max(-Math.PI, Math.Min(Math.PI, n));
				}

				// Repaints only when the stored value actually changes.
				if (n != m_ViewStart)
				{
					m_ViewStart = n;
					if (Visible)
						Invalidate();
				}
			}
		}
		/// <summary>
		/// ViewEnd: Make sure its always less than PI and more than -PI
		/// </summary>
		public float ViewEnd
		{
			get { return m_ViewEnd;}
			set 
			{
				float n = value;
				if (value != UnsetValue)
				{
					// Uses the same wrap-then-clamp rule as ViewStart.
					if (n > Math.PI)
						n = n - (float)RMAUI2dVector.TwoPi;
					n = (float)Math.Max(-Math.PI, Math.Min(Math.PI, n));
				}

				if (n != m_ViewEnd)
				{
					m_ViewEnd = n;
					if (Visible)
						Invalidate();
				}
			}
		}

		/// <summary>
		/// AzBorder
		/// </summary>
		public int AzBorder
		{
			get { return m_AzBorder; }
			set
			{
				// can't be larger than 1/4 width
				if (value < this.Width / 4)
				{
					// Accepted only when below a quarter of the current width. No repaint follows.
					m_AzBorder = value;
				}
			}
		}

		/// <summary>
		/// UseYAxisAsBase
		/// </summary>
		public bool UseYAxisAsBase
		{
			get{ return m_bUseYAxisAsBase; }
			set
			{
				if (value != m_bUseYAxisAsBase)
				{
					m_bUseYAxisAsBase = value;
					if (Visible)
						Refresh();
				}
			}
		}
		private RMAUI2dVector StartVector
		{
			// (0, -1) points up on screen, so azimuth 0 is drawn straight up. Each read returns a
			// new vector, so Rotate calls on it never affect another caller.
			get { return new RMAUI2dVector(0, -1);}
		}
		#endregion

		#region OnPaint
		/// <summary>
		/// MakeClientRectSquare
		/// </summary>
		/// <param name="r"></param>
		protected void MakeClientRectSquare(ref Rectangle r)
		{
			if (r.Width > r.Height)
			{
				// The square is anchored at the top-left. For example, a 120 x 80 client gives 80
				// x 80 at its origin.
				r = new Rectangle( r.Left, r.Top, r.Height, r.Height);
			}
			else if (r.Height > r.Width)
			{
				r = new Rectangle( r.Left, r.Top, r.Width, r.Width);
			}
		}
		/// <summary>
		/// OnPaint.
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			try
			{
				using (Brush brBackground = new SolidBrush(Color.FromArgb(255, this.BackColor)))
				{
					pe.Graphics.FillRectangle(brBackground, this.ClientRectangle);
				}

				pe.Graphics.SmoothingMode = SmoothingMode.HighQuality;

				Rectangle rClient = this.ClientRectangle;
				MakeClientRectSquare(ref rClient);

				// outer border
				Rectangle rOuterBorder = rClient;

				// inner border
				rClient.Size=new Size( rClient.Width, rClient.Width);
				// The circle is inset by AzBorder on every side. An 80 square with border 2 gives
				// 76 x 76 at (2, 2).
				rClient.Size-=new Size(AzBorder*2, AzBorder*2);
				rClient.X+=AzBorder;
				rClient.Y+=AzBorder;

				// outline of whole control in design mode
				if (DesignMode)
				{
					Rectangle rOuter = this.ClientRectangle;
					// Shrunk by one because DrawRectangle covers width + 1 pixels; this keeps the
					// right and bottom edges inside the client area.
					rOuter.Width--; rOuter.Height--;
					pe.Graphics.DrawRectangle(Pens.Black, rOuter);
				}

				// Draw UI
				if (DrawGrid)
				{
					PaintGrid(pe.Graphics, rOuterBorder, rClient);
				}
				else
				{
					// paint hotspot representing azimuth
					PaintNormal(pe.Graphics, rClient);
				}
			}
			catch (System.Exception)
			{
			}
		}
		/// <summary>
		/// PaintNormal
		/// </summary>
		/// <param name="g"></param>
		/// <param name="r"></param>
		protected void PaintNormal(Graphics g, Rectangle r)
		{
			// If we are enabled we use the Global color 
			// foreColor or greater azimuth else just show
			// 2 Pixel Red line.
			Color color=Color.FromArgb(255, 255, 0, 0);
			if (this.Enabled == false)
			{
				color = SystemColors.GrayText;
			}
			else
			{
				// The colour is red for a negative azimuth, ForeColor for zero or positive, and
				// gray when disabled.
				if (Azimuth >= 0)
					color = ForeColor;
			}
			using (Pen penArrow = new Pen(color))
			{
				penArrow.Width = 2;
			
				// Ellipse for azimuth
				g.FillEllipse(Brushes.DarkGray, r);
				g.DrawEllipse(penArrow, r);

				PointF pt1, pt2;
				// - Pi to pie, Red line bounding it
				PaintTrackingLine( g, r, penArrow, false, out pt1, out pt2);

				DrawViewCone(g, r, new PointF(r.Left+(r.Width/2), r.Top+(r.Height/2)));
			}
		}
		/// <summary>
		/// PaintTrackingLine
		/// </summary>
		/// <param name="g"></param>
		/// <param name="ptTracking"></param>
		/// <param name="r"></param>
		/// <param name="p"></param>
		protected void PaintTrackingLine( Graphics g, Rectangle r, Pen p, bool bUsePt2, out PointF ptTracking, out PointF ptTracking2)
		{
			// Tracking line
			float radius = (float)(r.Width/2.0f);	// 
			// The centre is built as client origin plus half the circle plus AzBorder. It matches
			// the circle's centre when r is the client square inset by AzBorder: a width of 76
			// with border 2 gives (40, 40).
			float row = (r.Width/2.0f)+AzBorder;
			PointF ptC = new PointF( this.ClientRectangle.Left+row,
				this.ClientRectangle.Top+row);

			// what is our base vector
			RMAUI2dVector vector = StartVector;
			// The two modes turn the base vector in opposite directions for the same azimuth.
			if (UseYAxisAsBase)
			{
				vector.Rotate( -Azimuth);
			}
			else
			{
				vector.Rotate( Azimuth);
			}

			// need a second vector that is the same, && tracking radius last,
			RMAUI2dVector vector2 = new RMAUI2dVector(vector.x, vector.y);
			vector2.Unitize();
			vector2.Rotate(Math.PI);


			// ptTracking2 is the rim point in the azimuth direction, and ptTracking is the
			// opposite rim point.
			ptTracking2 = (vector*radius).PlusPoint(ptC);
			ptTracking = (vector2*radius).PlusPoint(ptC);

			// a solid line to indicate us
			if (bUsePt2)
			{
				// With bUsePt2 set, the line goes to the opposite rim point and no head is drawn.
				g.DrawLine(p, ptC, ptTracking);
				return;
			}
			else
			{
				g.DrawLine(p, ptC, ptTracking2);
				// PaintGrid passes !DrawArrow as bUsePt2, so from there this branch is reached
				// only when an arrow is drawn.
				if (DrawArrow == true && DrawArrowHead == true)
				{
					RMAUI2dVector vector2d=RMAUI2dVector.SubtractPoints( ptTracking2, ptC);
					vector2d.Unitize();
					// The head tip pt1 lies twice HotSpotRadius from the centre, and pt2 lies
					// HotSpotRadius to one side of it.
					PointF pt1=(vector2d*HotSpotRadius*2).PlusPoint(ptC);
					vector2d.Rotate( Math.PI/2.0);
					vector2d.Unitize();
					PointF pt2=(vector2d*HotSpotRadius).PlusPoint(pt1);
					vector2d.Rotate( -(Math.PI));
					PointF pt3=(vector2d).PlusPoint(pt1);
					using(GraphicsPath path=new GraphicsPath())
					{
						path.AddLine(ptC, pt2);
						path.AddLine(pt2, pt3);
						path.AddLine(pt3, ptC);
						using (Brush brush = new SolidBrush(p.Color))
						{
							g.FillPath( brush, path);
						}
					}
				}
			}
		}
		/// <summary>
		/// PaintGrid
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rBkGrnd"></param>
		/// <param name="r"></param>
		protected void PaintGrid(Graphics g, Rectangle rBkGrnd, Rectangle r)
		{
			using (Pen penArrow = new Pen(this.Enabled?
				Color.White:SystemColors.GrayText, 3))
			{
				Pen pen = Pens.Gray;
				Brush buff = Brushes.DarkGray;

				g.FillRectangle(buff, rBkGrnd);
				g.DrawRectangle(pen, rBkGrnd);

				// The integer step divides the area into six columns and rows. An 80 square gives
				// 13, so the five inner lines can end short of the far edge.
				int nGap = rBkGrnd.Width/6;
				for (int i=1; i<6; i++)
				{
					g.DrawLine(pen, rBkGrnd.Left+i*nGap, rBkGrnd.Top,
						rBkGrnd.Left+i*nGap, rBkGrnd.Bottom);
					g.DrawLine(pen, rBkGrnd.Left, rBkGrnd.Top+i*nGap,
						rBkGrnd.Right, rBkGrnd.Top+i*nGap);
				}

				PointF ptCenter = new PointF( rBkGrnd.Left+rBkGrnd.Width/2f,
					rBkGrnd.Top+rBkGrnd.Height*0.5f);
				// The red axis runs right and the green axis runs up from the centre.
				g.DrawLine(Pens.Red, ptCenter.X, ptCenter.Y, rBkGrnd.Right, ptCenter.Y);
				g.DrawLine(Pens.Green, ptCenter.X, ptCenter.Y, ptCenter.X, rBkGrnd.Top);

				// Ellipse for azimuth
				g.DrawEllipse(penArrow, r);

				DrawViewCone(g, r, ptCenter);

				// paint hotspot representing azimuth
				PointF pt1, pt2;
				// - Pi to pie, Red line bounding it
				PaintTrackingLine( g, r, penArrow, !DrawArrow, out pt1, out pt2);
				// Hotspot
				RectangleF pipRect=new RectangleF(pt2.X-HotSpotRadius,  pt2.Y-HotSpotRadius,
					HotSpotRadius*2, HotSpotRadius*2);
				g.FillEllipse(HotspotBrush(true), pipRect);
			}
		}
		/// <summary>
		/// DrawViewCone
		/// </summary>
		/// <param name="g"></param>
		/// <param name="r"></param>
		/// <param name="ptCenter"></param>
		protected void DrawViewCone(Graphics g, RectangleF r, PointF ptCenter)
		{
			#region Draw View Cone
			// The cone is drawn only when both ends are set. ViewEnd must be strictly below Pi, so
			// a ViewEnd clamped to exactly Pi draws no cone.
			if ((ViewStart >= -Math.PI) && (ViewStart <= Math.PI) &&
				(ViewEnd >= -Math.PI) && (ViewEnd < Math.PI))
			{
				// View Control
				RMAUI2dVector vectorStart = StartVector;
				if (UseYAxisAsBase)
				{
					vectorStart.Rotate( -ViewStart);
				}
				else
				{
					vectorStart.Rotate( ViewStart);
				}
				RMAUI2dVector vectorEnd = StartVector;
				if (UseYAxisAsBase)
				{
					vectorEnd.Rotate( -ViewEnd);
				}
				else
				{
					vectorEnd.Rotate( ViewEnd);
				}
				float fRadius = (float)(r.Width/2.0f);	// 
				// Path
				using(GraphicsPath path=new GraphicsPath())
				{
					PointF pt1=(vectorStart*fRadius).PlusPoint(ptCenter);
					PointF pt2 = (vectorEnd * fRadius).PlusPoint(ptCenter);
					path.AddLine( ptCenter, pt1);

					// The arc starts at ViewEnd and sweeps ViewEnd - ViewStart. Start -Pi/4 with
					// end Pi/4 gives 225 degrees and a 90 degree sweep.
					float fS = ComputeDrawArcAngle(UseYAxisAsBase ? ViewStart : -ViewStart);
					float fE = ComputeDrawArcAngle(UseYAxisAsBase ? ViewEnd : -ViewEnd);

					path.AddArc( r, RMAUI_Util.RadianToDegree(fE),
												RMAUI_Util.RadianToDegree(fS - fE));
					path.AddLine(pt2, ptCenter);
					using (Brush brush = new SolidBrush(Color.FromArgb(75, this.Enabled?
						Color.White:SystemColors.GrayText)))
					{
						g.FillPath( brush, path);
					}
					g.DrawLine(Pens.White, ptCenter, pt1);
					g.DrawLine(Pens.White, ptCenter, pt2);
				}
			}
			#endregion
		}
		/// <summary>
		/// ComputeDrawArcAngle
		/// </summary>
		/// <param name="f"></param>
		/// <returns></returns>
		protected float ComputeDrawArcAngle(float f)
		{
			// Maps an azimuth to a GDI+ arc angle, which runs clockwise from the positive x-axis.
			// An azimuth of 0 gives 3*Pi/2 (270 degrees, straight up), and Pi/2 gives Pi.
			return (float)((RMAUI2dVector.PiO2*3.0) - (double)f);
		}
		/// <summary>
		/// Hot spot brush
		/// </summary>
		/// <param name="bCheckEnabled"></param>
		/// <returns></returns>
		private Brush HotspotBrush(bool bCheckEnabled)			
		{
			if (bCheckEnabled && !this.Enabled)
				return Brushes.Gray;

			return DrawWhiteHotSpot ? Brushes.White : Brushes.Red;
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
	
		/// <summary>
		/// HotSpotRadius
		/// </summary>
		public float HotSpotRadius
		{
			// The hotspot is larger when an arrow is drawn, and this also scales the arrow head.
			get { return DrawArrow ? 6.0f : 4.0f; }
		}
		#endregion
		#region Drawing Options
		/// <summary>
		/// DrawGrid
		/// </summary>
		public bool DrawGrid
		{
			get { return m_bDrawGrid; }
			set
			{
				if (value != m_bDrawGrid)
				{
					m_bDrawGrid = value;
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
		/// <summary>
		/// DrawArrow
		/// </summary>
		public bool DrawArrow
		{
			get { return m_bDrawArrow; }
			set
			{
				if (value != m_bDrawArrow)
				{
					m_bDrawArrow = value;
					if (this.Visible)
						this.Refresh();
				}
			}
		}

		/// <summary>
		/// DrawArrowHead
		/// </summary>
		public bool DrawArrowHead
		{
			get { return m_bDrawArrowHead; }
			set
			{
				if (value != m_bDrawArrowHead)
				{
					m_bDrawArrowHead = value;
					if (this.Visible)
						this.Refresh();
				}
			}
		}
		#endregion

		#region Buddy Assignment and Notification

		public delegate void AzimuthChangedEventHandler(object sender, MouseEventArgs e);
		public event AzimuthChangedEventHandler AzimuthChanged;

		/// <summary>
		/// SetBuddy
		/// Takes care of the input and output from the numeric
		/// up down control on the parent window.
		///
		/// The Azimuth is in Radians. The value in the control is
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
				RMAUI_Util.InitNumericUpDownControl(m_NumericBuddy, -180.0f, 180.0f,
					RMAUI_Util.RadianToDegree(Azimuth));
				m_NumericBuddy.ValueChanged += this.NumericBuddy_ValueChanged;
			}
		}
		private void NumericBuddy_ValueChanged(object sender, EventArgs e)
		{
			// make sure we don't get stuck into an endless loop
			// between this gadget and the control.
			if (m_bUpdateBuddy && m_NumericBuddy != null)
			{
				// The flag stays cleared for the whole update, so SetAzimuth writing the buddy
				// back cannot re-enter. It is set true again afterwards.
				m_bUpdateBuddy = false;

				// Now Update azimuth. First convert value in respective
				// to radians, then update this controls value.
				SetAzimuth(RMAUI_Util.DegreeToRadian(
					Decimal.ToSingle(m_NumericBuddy.Value)));

				if (AzimuthChanged != null)
				{
					// Raised with an empty MouseEventArgs and the buddy as sender, so no mouse
					// data is available.
					AzimuthChanged(sender, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
				}

				Invalidate();
				m_bUpdateBuddy = true;
			}
		}
		#endregion

		#region Mouse position
		private void MyMouseHandler(object sender, MouseEventArgs e, bool bInvalidate)
		{
			if (MouseButtons.Left == e.Button)
			{
				Rectangle r = ClientRectangle;
				MakeClientRectSquare(ref r);
				// The centre is half the square side on both axes. An 80 x 80 square gives (40,
				// 40).
				int nCenterY = r.Width >> 1;
				int nCenterX = r.Width >> 1;
									
				// mouse coordinates to the artifical space
				// my drawing assumes a 0,0 center space.
				int nMousePosX = e.X - nCenterX;
				int nMousePosY = nCenterY - e.Y;

				float fOldAngle = Azimuth;

				// Compute new angle based on computed location
				// and local drawing routines
				float angle = -(float)Math.Atan2(nMousePosX, nMousePosY);
				if (!UseYAxisAsBase)
				{
					// In X-axis base mode the sign is mirrored, matching the opposite rotation
					// used when painting.
					angle = -angle;
				}

				// set new angle
				Azimuth = angle;


				// The repaint and the event happen only when the angle changed. Mouse down never
				// repaints here.
				if(Azimuth != fOldAngle)
				{
					if (bInvalidate)
						Invalidate();

					if (AzimuthChanged != null)
					{
						AzimuthChanged(sender, e);
					}
				}
			}
		}

		private void AzDisplayButton_MouseDown(object sender, MouseEventArgs e)
		{
			// Set control, display control value
			MyMouseHandler(sender, e, false);
		}

		private void AzDisplayButton_MouseMove(object sender, MouseEventArgs e)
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
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.AzDisplayButton_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AzDisplayButton_MouseDown);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
