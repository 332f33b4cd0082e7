/*
 * Shows a vertical, scrollable stack of titled sections, each header owning a user control that
 * appears below it only while the section is expanded. AddTab registers a section and parents its
 * control hidden; RecalcLayout then places headers and expanded controls in unscrolled layout
 * coordinates and sets the scroll height, and PaintTabControl and DrawTaLabel draw rounded headers
 * with arrow bitmaps at those positions shifted by the scroll offset. Pressing and releasing the
 * left button on the same header toggles it, relays out, repaints and raises ItemExpanded. A
 * helper class attached to a control inside a section turns drags over empty areas into vertical
 * scrolling of the nearest enclosing tab control. The four arrow bitmaps are static, shared by
 * every instance.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Collections.Generic;

namespace MIROZO.WinForms
{
	public class RMAUIExpandableTabCtrl : System.Windows.Forms.ScrollableControl
	{
		/// <summary>
		/// Fields are public so the owning control can write layout and state directly, while
		/// callers outside get the read-only ITabItem view. m_r is the header rectangle in
		/// unscrolled layout coordinates and is all zeros while the item is hidden; m_iIndex stays
		/// -1 until AddTab assigns the list position.
		/// </summary>
		public class TabItem : RMAUIExpandableTabCtrl.ITabItem
		{
			//	fields
			public System.Drawing.Rectangle m_r = new Rectangle(0,0,0,0);
			public int m_iIndex = -1;
			public string m_sText;
			public System.Windows.Forms.Control m_UserCtrl;
			public bool m_bExpanded;
			public bool m_bHidden;
			private bool m_bUseSpecialColors;

			public TabItem()
			{
			}
			public TabItem(string sText, ref System.Windows.Forms.Control ctrl, bool bExpanded, bool bUseSpecialColors)
			{
				m_sText = sText;
				m_UserCtrl = ctrl;
				m_bExpanded = bExpanded;
				m_bUseSpecialColors = bUseSpecialColors;
			}
			//-----------
			public System.Drawing.Rectangle Rect
			{
				get{ return m_r; }
			}
			public string Text
			{
				get{ return m_sText; }
			}
			public System.Windows.Forms.Control TabUserCtrl
			{
				get{ return m_UserCtrl; }
			}
			public bool Expanded
			{
				get{ return m_bExpanded; }
			}
			public bool Hidden
			{
				get{ return m_bHidden; }
			}
			public bool UseSpecialColors
			{
				get{ return m_bUseSpecialColors; }
			}
			public int Index
			{
				get{ return m_iIndex; }
			}
		}
		/// <summary>
		/// Read-only view of a section handed out by GetTab and ItemExpandedEventArgs, so callers
		/// cannot change layout or state fields.
		/// </summary>
		public interface ITabItem
		{
			Rectangle Rect{ get; }
			string Text{ get; }
			Control TabUserCtrl{ get; }
			bool Expanded{ get; }
			bool Hidden{ get; }
			bool UseSpecialColors { get; }
			int Index { get; }
		}

		public class ItemExpandedEventArgs : System.EventArgs 
		{
			protected ITabItem m_tab;
			public ItemExpandedEventArgs(ITabItem tab)
			{
				m_tab = tab;
			}
			public ITabItem TabItem
			{
				get{ return m_tab; }
			}
		}
		/// <summary>
		/// Signature of ItemExpanded, raised after a section's expanded flag actually changes.
		/// </summary>
		public delegate void ExpandaleTabCtrlItemExpandedEventHandler(object sender, ItemExpandedEventArgs e);

		//	fields
		protected List<TabItem> m_Tabs = new List<TabItem>();
		protected int m_iTabGap = 4;
		protected Size m_Borders = new Size(4, 4);
		/// <summary>
		/// Index of the header drawn hot (under the pointer), or -1 for none.
		/// </summary>
		protected int m_iMouseOver = -1;
		/// <summary>
		/// Index of the header the left button went down on, or -1; a toggle happens only if the
		/// button is released over this same header.
		/// </summary>
		protected int m_iMouseDownOn = -1;
		protected Color m_ColorItemNormalBackground = Color.Empty;
		protected Color m_ColorItemSpecialBackground = Color.Empty;
		protected Color m_ColorItemNormalText = Color.Empty;
		protected Color m_ColorItemSpecialText = Color.Empty;

		public RMAUIExpandableTabCtrl()
		{
			// The arrow bitmaps are static, so only the first instance builds them, using whatever
			// text colours GetTextPen and GetTextPaintBrush give at that moment (system colours,
			// since no custom ones are set yet).
			if (m_bmpDown == null)
			{
				m_bmpDown = MakeArrowBitMap(false, false);
			}
			if (m_bmpUp == null)
			{
				m_bmpUp = MakeArrowBitMap(false, true);
			}
			if (m_bmpDownHot == null)
			{
				m_bmpDownHot = MakeArrowBitMap(true, false);
			}
			if (m_bmpUpHot == null)
			{
				m_bmpUpHot = MakeArrowBitMap(true, true);
			}

			this.AutoScroll = true;
			// A step of 1 lets the drag-scroll helper move the content pixel by pixel.
			this.VerticalScroll.SmallChange = 1;

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.DoubleBuffered = true;
			this.HelpRequested += new HelpEventHandler(MIROZO.WinForms.RMAUI_Util.OnControlHelpRequested);
		}
		/// <summary>
		/// Each SetBitmap method ignores null or zero-sized images and replaces the static field,
		/// so the new arrow applies to every instance.
		/// </summary>
		public void SetBitmapUpHot(System.Drawing.Bitmap bmp)
		{
			if (bmp != null && bmp.Width > 0 && bmp.Height > 0)
			{
				m_bmpUpHot = bmp;
			}
		}
		public void SetBitmapUpNormal(System.Drawing.Bitmap bmp)
		{
			if (bmp != null && bmp.Width > 0 && bmp.Height > 0)
			{
				m_bmpUp = bmp;
			}
		}
		public void SetBitmapDownHot(System.Drawing.Bitmap bmp)
		{
			if (bmp != null && bmp.Width > 0 && bmp.Height > 0)
			{
				m_bmpDownHot = bmp;
			}
		}
		public void SetBitmapDownNormal(System.Drawing.Bitmap bmp)
		{
			if (bmp != null && bmp.Width > 0 && bmp.Height > 0)
			{
				m_bmpDown = bmp;
			}
		}
		/// <summary>
		/// Returns the previous colour, or the argument itself when it equals the current one.
		/// Color.Empty drops the custom brush so GetBackgroundPaintBrush falls back to the system
		/// caption brush.
		/// </summary>
		public Color SetNormalItemBackgroundColor(System.Drawing.Color color)
		{
			if (color == m_ColorItemNormalBackground)
			{
				return color;
			}
			if (m_NormalBkgrndBrush != null)
			{
				m_NormalBkgrndBrush.Dispose();
			}
			m_NormalBkgrndBrush = null;
			if (System.Drawing.Color.Empty != color)
			{
				m_NormalBkgrndBrush = new System.Drawing.SolidBrush(color);
			}
			Color oldColor = m_ColorItemNormalBackground;
			m_ColorItemNormalBackground = color;
			return oldColor;
		}
		/// <summary>
		/// Same pattern as the background setter, but keeps a brush for text and a pen for the hot
		/// arrow outline; both are replaced or dropped together.
		/// </summary>
		public Color SetNormalItemTextColor(System.Drawing.Color color)
		{
			if (color == m_ColorItemNormalText)
			{
				return color;
			}
			if (m_NormalTextBrush != null)
			{
				m_NormalTextBrush.Dispose();
			}
			m_NormalTextBrush = null;

			if (m_NormalTextPen != null)
			{
				m_NormalTextPen.Dispose();
			}
			m_NormalTextPen = null;

			if (System.Drawing.Color.Empty != color)
			{
				m_NormalTextBrush = new System.Drawing.SolidBrush(color);
				m_NormalTextPen = new System.Drawing.Pen(color);
			}
			Color oldColor = m_ColorItemNormalText;
			m_ColorItemNormalText = color;
			return oldColor;
		}
		public Color SetSpecialItemBackgroundColor(System.Drawing.Color color)
		{
			if (color == m_ColorItemSpecialBackground)
			{
				return color;
			}
			if (m_SpecialBkgrndBrush != null)
			{
				m_SpecialBkgrndBrush.Dispose();
			}
			m_SpecialBkgrndBrush = null;
			if (System.Drawing.Color.Empty != color)
			{
				m_SpecialBkgrndBrush = new System.Drawing.SolidBrush(color);
			}
			Color oldColor = m_ColorItemSpecialBackground;
			m_ColorItemSpecialBackground = color;
			return oldColor;
		}
		public Color SetSpecialItemTextColor(System.Drawing.Color color)
		{
			if (color == m_ColorItemSpecialText)
			{
				return color;
			}

			if (m_SpecialTextBrush != null)
			{
				m_SpecialTextBrush.Dispose();
			}
			m_SpecialTextBrush = null;

			if (m_SpecialTextPen != null)
			{
				m_SpecialTextPen.Dispose();
			}
			m_SpecialTextPen = null;

			if (System.Drawing.Color.Empty != color)
			{
				m_SpecialTextBrush = new System.Drawing.SolidBrush(color);
				m_SpecialTextPen = new System.Drawing.Pen(color);
			}
			Color oldColor = m_ColorItemSpecialText;
			m_ColorItemSpecialText = color;
			return oldColor;
		}
		/// <summary>
		/// Returns the new index, or -1 for null or empty text or a null control. The control is
		/// parented here but kept hidden; RecalcLayout positions and shows it if the section is
		/// expanded, and it is not called from here.
		/// </summary>
		public int AddTab(string sText, System.Windows.Forms.Control ctrl, bool bExpanded, bool bUseSpecialColors)
		{
			if (sText == null || sText.Length < 1 || ctrl == null)
			{
				return -1;
			}
			m_Tabs.Add(new TabItem(sText, ref ctrl, bExpanded, bUseSpecialColors));
			TabItem tab = m_Tabs[m_Tabs.Count-1];
			// The stored index is what Expand uses to find the item again in m_Tabs.
			tab.m_iIndex = m_Tabs.Count-1;
			tab.m_UserCtrl.Visible = false;
			this.Controls.Add(tab.m_UserCtrl);
			return m_Tabs.Count-1;
		}
		[System.ComponentModel.DefaultValue(4)]
		public int TabGap
		{
			get
			{
				return m_iTabGap;
			}
			set
			{
				// Negative gaps are ignored, leaving the old value.
				if (value >= 0)
				{
					m_iTabGap = value;
				}
			}
		}
		public Size Borders
		{
			get
			{
				return m_Borders;
			}
			set
			{
				// Negative widths or heights are clamped to zero.
				m_Borders = new Size(value.Width<0?0:value.Width, value.Height<0?0:value.Height);
			}
		}
		private void SetBorders(int iWidth, int iHeight)
		{
			m_Borders = new Size(iWidth<0?0:iWidth, iHeight<0?0:iHeight);
		}
		public int TabCount
		{
			get
			{
				return m_Tabs.Count;
			}
		}
		public event ExpandaleTabCtrlItemExpandedEventHandler ItemExpanded;
		/// <summary>
		/// Returns false for null or an index out of range, and true both when the state changed
		/// and when it already matched; ItemExpanded fires only on an actual change.
		/// </summary>
		private bool Expand(ITabItem tab, bool bExpand)
		{
			if (tab == null || !TabIndexIsValid(tab.Index))
			{
				return false;
			}
			if (bExpand == tab.Expanded)
			{
				return true;
			}
			m_Tabs[tab.Index].m_bExpanded = bExpand;
			if (ItemExpanded != null)
			{
				ItemExpanded(this, new ItemExpandedEventArgs(m_Tabs[tab.Index]));
			}
			return true;
		}
		private bool Expand(int iTab, bool bExpand)
		{
			return Expand(GetTab(iTab), bExpand);
		}
		/// <summary>
		/// Relays out and repaints even when the state was already as requested, as long as Expand
		/// returned true.
		/// </summary>
		private bool ExpandAndUpdate(ITabItem tab, bool bExpand)
		{
			if (Expand(tab, bExpand))
			{
				this.RecalcLayout();
				PaintTabControl(null);
				return true;
			}
			return false;
		}
		private bool ExpandAndUpdate(int iTab, bool bExpand)
		{
			return ExpandAndUpdate(GetTab(iTab), bExpand);
		}
		public ITabItem GetTab(int iTabIndex)
		{
			if (TabIndexIsValid(iTabIndex))
			{
				return m_Tabs[iTabIndex];
			}
			return null;
		}
		public bool TabIndexIsValid(int iTabIndex)
		{
			if (iTabIndex < 0 || iTabIndex >= m_Tabs.Count) return false;
			return true;
		}


		/// <summary>
		/// m_bInRecalcLayout blocks re-entry while controls are being moved;
		/// m_bInNestedRecalcLayout limits the scrollbar follow-up to one extra pass.
		/// </summary>
		private bool m_bInRecalcLayout = false;
		private bool m_bInNestedRecalcLayout = false;
		/// <summary>
		/// Headers are twice the font height and span the client width minus both side borders.
		/// With font height 13, borders 4 and gap 4, the first header occupies y 4 to 30; an
		/// expanded control 100 high sits at 30, and the next header starts at 134.
		/// </summary>
		public void RecalcLayout()
		{
			if (m_bInRecalcLayout || this.Size.Width < 1 || this.Size.Height < 1)
			{
				return;
			}

			int min_width, max_y;
			this.CalculateDisplaySizeAndMaxY(out min_width, out max_y);
			// The scroll height is set before placing items, since it may show or hide a scrollbar
			// and change the client width used below.
			this.AutoScrollMinSize = new Size(this.AutoScrollMinSize.Width, max_y);

			m_bInRecalcLayout = true;

			int item_x = this.ClientRectangle.Left + this.Borders.Width;
			// min_width is the inner client width raised to the widest minimum width among
			// expanded controls.
			int user_w = min_width;
			int user_max_w = this.ClientRectangle.Width - this.Borders.Width*2;
			int y = this.ClientRectangle.Top + this.Borders.Height;
			int lab_h = this.TabCtrlFont.Height*2;
		
			// DisplayRectangle's top and left are negative by the scroll amount, so adding them
			// places child controls in scrolled client coordinates while m_r stays unscrolled.
			int top = this.DisplayRectangle.Top;
			int left = this.DisplayRectangle.Left;

			m_iMaxItemY = 0;
			
			bool bHasHS = this.HScroll;
			bool bHasVS = this.VScroll;

			for (int i=0; i < m_Tabs.Count; i++)
			{
				TabItem item = m_Tabs[i];
				if (item.m_bHidden)
				{
					item.m_r = new Rectangle(0,0,0,0);
					if (item.m_UserCtrl.Visible)
					{
						item.m_UserCtrl.Visible = false;
					}
					continue;
				}
				item.m_r = new Rectangle(item_x, y, user_max_w,lab_h);
				// Tracks the bottom of the last visible item, later replaced by the control's
				// bottom when the section is expanded.
				m_iMaxItemY = item.m_r.Top + item.m_r.Height;
			

				y += lab_h;

				if (item.m_bExpanded)
				{
					item.m_UserCtrl.Location = new Point(item_x+left, y+top);
					// Width is raised to the control's minimum, capped to its maximum when one is
					// set (non-zero), and otherwise taken from user_w.
					if (user_w < item.m_UserCtrl.MinimumSize.Width)
					{
						item.m_UserCtrl.Width = item.m_UserCtrl.MinimumSize.Width;
					}
					else if (item.m_UserCtrl.MaximumSize.Width > 0 && user_w > item.m_UserCtrl.MaximumSize.Width)
					{
						item.m_UserCtrl.Width = item.m_UserCtrl.MaximumSize.Width;
					}
					else
					{
						item.m_UserCtrl.Width = user_w;
					}
					if (!item.m_UserCtrl.Visible)
					{
						item.m_UserCtrl.Visible = true;
					}
					y += item.m_UserCtrl.Size.Height;
					// This bottom is in client coordinates because Location includes the scroll
					// offset, unlike the header bottom above.
					m_iMaxItemY = item.m_UserCtrl.Location.Y +item.m_UserCtrl.Size.Height;
				}
				else if (item.m_UserCtrl.Visible)
				{
					item.m_UserCtrl.Visible = false;
				}
				y += this.TabGap;
			}
			
			m_bInRecalcLayout = false;

			if (!m_bInNestedRecalcLayout)
			{
				// If the pass made a scrollbar appear or disappear, the client area changed, so
				// one more pass recomputes widths with the new size.
				if (bHasHS != this.HScroll || bHasVS != this.VScroll)
				{
					m_bInNestedRecalcLayout = true;
					RecalcLayout();
					m_bInNestedRecalcLayout = false;
				}
			}
		}
		/// <summary>
		/// Mirrors the RecalcLayout walk without moving anything: the sum of border, header
		/// heights, expanded control heights and gaps gives the content height, and hidden items
		/// count as nothing.
		/// </summary>
		protected void CalculateDisplaySizeAndMaxY(out int min_width, out int max_y)
		{
			max_y = this.ClientRectangle.Top + this.Borders.Height;
			min_width = this.ClientRectangle.Width - this.Borders.Width*2;
			int lab_h = this.TabCtrlFont.Height*2;
		
			for (int i=0; i < m_Tabs.Count; i++)
			{
				TabItem item = m_Tabs[i];
				if (item.m_bHidden) continue;
				max_y += lab_h;
				if (item.m_bExpanded)
				{
					min_width = Math.Max(item.m_UserCtrl.MinimumSize.Width, min_width);
					max_y += item.m_UserCtrl.Size.Height;
				}
				max_y += this.TabGap;
			}
		}
		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll (se);
			// Headers are drawn at scroll-dependent positions, so every scroll repaints them.
			this.PaintTabControl(null);
		}
		protected int m_iMaxItemY = 0;
		public int MaximumItemY
		{
			get
			{
				return m_iMaxItemY;
			}
		}
		/// <summary>
		/// Subtracting the negative display top converts client y to layout y: scrolled by 50, a
		/// click at client y 10 tests layout y 60. Edges count as inside, and hidden or zero-height
		/// headers are skipped.
		/// </summary>
		protected int TabFromPoint(int x, int y)
		{
			y -= this.DisplayRectangle.Top;
			for (int i=0; i < m_Tabs.Count; i++)
			{
				TabItem item = m_Tabs[i];
				if (item.m_bHidden ||  item.m_r.Height < 1) continue;
				if (x >= item.m_r.Left && x <= item.m_r.Right &&
					y <= item.m_r.Bottom && y >= item.m_r.Top)
				{
					return i;
				}
			}
			return -1;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (System.Windows.Forms.MouseButtons.Left == e.Button)
			{
				m_iMouseOver = m_iMouseDownOn = TabFromPoint(e.X, e.Y);
				if (m_iMouseDownOn >= 0)
				{
					// Capturing makes sure the matching mouse up arrives even if released outside
					// the control.
					this.Capture = true;
				}
			}
			else
			{
				base.OnMouseDown(e);
			}
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			int idx = TabFromPoint(e.X, e.Y);
			// Only a change of hovered header triggers drawing: the old one is redrawn normal and
			// the new one hot.
			if (idx != m_iMouseOver)
			{
				if (m_iMouseOver >= 0)
				{
					DrawTaLabel(null, m_Tabs[m_iMouseOver], false);
				}
				m_iMouseOver = idx;
				// Capture is held while over a header so that moving off the control still
				// delivers a move event that clears the hot state.
				this.Capture = (m_iMouseOver >= 0);
				if (m_iMouseOver >= 0)
				{
					DrawTaLabel(null, m_Tabs[m_iMouseOver], true);
				}
				else if (this.Cursor != this.DefaultCursor)
				{
					this.Cursor = this.DefaultCursor;
				}
			}
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (System.Windows.Forms.MouseButtons.Left == e.Button)
			{
				// Both indices are copied before the fields are reset below.
				int mouse_down_on = m_iMouseOver;
				int mouse_over_on = m_iMouseDownOn;
				int up_idx = TabFromPoint(e.X,e.Y);

				m_iMouseDownOn = -1;
				m_iMouseOver = -1;
				this.Capture = false;
				this.Cursor = this.DefaultCursor;
				if (mouse_down_on >= 0)
				{
					// Redraws the hovered header, hot only if the button was released over it.
					DrawTaLabel(null, m_Tabs[mouse_down_on], up_idx == mouse_down_on);
				}
				// Toggles only when released over the header the press started on, so dragging off
				// cancels the click.
				if (up_idx >= 0 && up_idx == mouse_over_on)
				{
					TabItem item = m_Tabs[up_idx];
					ExpandAndUpdate(item, !item.m_bExpanded);
				}
			}
			else
			{
				base.OnMouseUp(e);
			}
		}
		protected System.Drawing.Font TabCtrlFont
		{
			get
			{
				return this.Font;
			}
		}
		/// <summary>
		/// Virtual so a derived control can paint its own backdrop before the headers are drawn.
		/// </summary>
		protected virtual void DrawTabCtrlBackground(System.Drawing.Graphics g)
		{
			g.FillRectangle(System.Drawing.SystemBrushes.ControlDark, this.ClientRectangle);
		}
		protected System.Drawing.Brush m_NormalBkgrndBrush = null;
		protected System.Drawing.Brush m_SpecialBkgrndBrush = null;
		protected System.Drawing.Brush m_NormalTextBrush = null;
		protected System.Drawing.Brush m_SpecialTextBrush = null;
		protected System.Drawing.Pen m_NormalTextPen = null;
		protected System.Drawing.Pen m_SpecialTextPen = null;
		/// <summary>
		/// Each paint helper returns the custom brush or pen when a colour has been set, otherwise
		/// a system caption brush or pen; special items use the active caption colours, others the
		/// inactive ones.
		/// </summary>
		private System.Drawing.Brush GetBackgroundPaintBrush(bool bSpecial)
		{
			if (bSpecial)
			{
				return (m_SpecialBkgrndBrush == null) ? System.Drawing.SystemBrushes.GradientActiveCaption : m_SpecialBkgrndBrush;
			}
			else
			{
				return (m_NormalBkgrndBrush == null) ? System.Drawing.SystemBrushes.GradientInactiveCaption : m_NormalBkgrndBrush;
			}
		}
		private System.Drawing.Brush GetTextPaintBrush(bool bSpecial)
		{
			if (bSpecial)
			{
				return (m_SpecialTextBrush == null) ? System.Drawing.SystemBrushes.ActiveCaptionText : m_SpecialTextBrush;
			}
			else
			{
				return (m_NormalTextBrush == null) ? System.Drawing.SystemBrushes.InactiveCaptionText : m_NormalTextBrush;
			}
		}
		private System.Drawing.Pen GetTextPen(bool bSpecial)
		{
			if (bSpecial)
			{
				return (m_SpecialTextPen == null) ? System.Drawing.SystemPens.ActiveCaptionText : m_SpecialTextPen;
			}
			else
			{
				return (m_NormalTextPen == null) ? System.Drawing.SystemPens.InactiveCaptionText : m_NormalTextPen;
			}
		}
		/// <summary>
		/// With a null Graphics it creates one for the control and disposes it afterwards, so it
		/// can be called outside OnPaint for hover feedback.
		/// </summary>
		protected void DrawTaLabel(System.Drawing.Graphics g, TabItem tab, bool bHot)
		{
			bool bReleaseG = false;
			if (g == null) 
			{
				bReleaseG = true;
				g = this.CreateGraphics();
			}
			if (tab != null)
			{
				Rectangle r = tab.m_r;
				// Shifts the stored layout rectangle by the scroll offset into client coordinates.
				r.Offset(0, this.DisplayRectangle.Top);

				System.Drawing.Drawing2D.SmoothingMode oldSmoothing = g.SmoothingMode;
				System.Drawing.Drawing2D.CompositingQuality oldCompositing = g.CompositingQuality;
				System.Drawing.Drawing2D.InterpolationMode oldInterpolation = g.InterpolationMode;
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
				g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
		
				System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		
				// make a border img
				int h_r = 14; // horiz radius

				// Arcs of diameter 14 give top corners of radius 7; the bottom corners are square.
				int h_hr = h_r/2; // horiz half-radius

				path.AddArc(r.Left, r.Top, h_r, h_r, 180, 90); // left top
				path.AddLine(r.Left+h_hr, r.Top, r.Right-h_hr, r.Top);

				path.AddArc(r.Right-h_r-1, r.Top, h_r, h_r, 270, 90); // right top
				path.AddLine(r.Right, r.Top+h_hr, r.Right, r.Bottom);

				path.AddLine(r.Right, r.Bottom, r.Left, r.Bottom);
				path.AddLine(r.Left, r.Bottom,r.Left, r.Top+h_hr);

				g.FillPath(GetBackgroundPaintBrush(tab.UseSpecialColors), path);
				
				StringFormat format = new StringFormat();
				format.Alignment = StringAlignment.Near;
				format.LineAlignment = StringAlignment.Center;
				// Text is inset by half the font height and vertically centred in the header.
				g.DrawString(tab.m_sText, this.TabCtrlFont, GetTextPaintBrush(tab.UseSpecialColors), (RectangleF)(new Rectangle(r.Left+this.TabCtrlFont.Height/2, r.Top, r.Width, r.Height)),format);

				Bitmap bmp = null;
				// Expanded sections show the up arrow and collapsed ones the down arrow, each in a
				// hot variant under the pointer.
				if (tab.m_bExpanded)
				{
					bmp = bHot ? m_bmpUpHot : m_bmpUp;
				}
				else
				{
					bmp = bHot ? m_bmpDownHot : m_bmpDown;
				}
				if (bmp != null)
				{
					// With a 16-pixel bitmap, the arrow sits 16 + 2 + 3 = 21 pixels left of the
					// header's right edge and, in a 26-high header, 5 pixels below its top.
					g.DrawImage(bmp, tab.m_r.Right-bmp.Width-2-h_hr/2,r.Top + (r.Height-bmp.Height)/2);
				}
				g.SmoothingMode = oldSmoothing;
				g.CompositingQuality = oldCompositing;
				g.InterpolationMode = oldInterpolation;
			}
			if (bReleaseG)
			{
				g.Dispose();
			}
		}
		/// <summary>
		/// Left empty because PaintTabControl clears and fills the whole surface itself.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			PaintTabControl(e.Graphics);
		}
		protected void PaintTabControl(System.Drawing.Graphics g)
		{
			bool bReleaseGraph = false;

			if (g == null)
			{
				g = this.CreateGraphics();
				bReleaseGraph = true;
			}
			if (g != null)
			{
				// The clear is followed by DrawTabCtrlBackground, which fills the client rectangle
				// over it.
				g.Clear(System.Drawing.Color.DarkGray);
				this.DrawTabCtrlBackground(g);
				for (int i=0; i < m_Tabs.Count; i++)
				{
					if (m_Tabs[i].m_bHidden) continue;
					DrawTaLabel(g, m_Tabs[i], (i == m_iMouseOver));
				}

				if (bReleaseGraph)
				{
					g.Dispose();
				}
			}
		}
		protected static System.Drawing.Bitmap m_bmpDown = null;
		protected static System.Drawing.Bitmap m_bmpDownHot = null;
		protected static System.Drawing.Bitmap m_bmpUp = null;
		protected static System.Drawing.Bitmap m_bmpUpHot = null;
		/// <summary>
		/// Builds a transparent 16x16 ARGB chevron pair; the hot variant adds a window-coloured
		/// circle outlined with the text pen. For a down arrow (start_y 4, step 1) the loop places
		/// 2x2 squares at x 4 and 9 on row 4, 5 and 8 on row 5, 6 and 7 on row 6, and the same
		/// again on rows 9 to 11; the final one-pixel-wide pieces at x 7 land on rows 7 and 12. Up
		/// arrows start at row 11 and step -1, mirroring this.
		/// </summary>
		protected System.Drawing.Bitmap MakeArrowBitMap(bool bHot, bool bUp)
		{
			System.Drawing.Bitmap bmp = new Bitmap(16,16,System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			
			Graphics g = Graphics.FromImage(bmp);
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

			System.Drawing.Brush b = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 255, 255, 255));
			// A fully transparent fill, alpha 0, leaves the bitmap see-through where no arrow is
			// drawn.
			g.FillRectangle(b, 0,0,bmp.Width, bmp.Height);
			b.Dispose();

			System.Drawing.Pen pen = this.GetTextPen(bHot);
			if (bHot)
			{
				g.FillEllipse(System.Drawing.SystemBrushes.Window, 0, 0, bmp.Width-1, bmp.Height-1);
				g.DrawEllipse(pen, 0, 0, bmp.Width-1, bmp.Height-1);
			}

			int start_x = 4;
			int start_y = bUp ? 11 : 4;
			int i;
			
			int delta_y = bUp ? -1 : 1;

			for (i=0; i < 3; i++)
			{
				g.FillRectangle(GetTextPaintBrush(bHot), start_x + i, start_y + delta_y*i, 2, 2);
				g.FillRectangle(GetTextPaintBrush(bHot), start_x + 5-i, start_y + delta_y*i, 2, 2);
				g.FillRectangle(GetTextPaintBrush(bHot), start_x + i, start_y + delta_y*(i+5), 2, 2);
				g.FillRectangle(GetTextPaintBrush(bHot), start_x + 5-i, start_y + delta_y*(i+5), 2, 2);
			}
			g.FillRectangle(GetTextPaintBrush(bHot), start_x + i, start_y + delta_y*i, 1, 2);
			g.FillRectangle(GetTextPaintBrush(bHot), start_x + i, start_y + delta_y*(i+5), 1, 2);
			g.Dispose();

			return bmp;
		}

		protected override void OnSizeChanged(System.EventArgs e)
		{
			base.OnSizeChanged (e);

			// A new size changes header widths and scroll range, so layout is redone before
			// repainting.
			RecalcLayout();
			this.PaintTabControl(null);
		}
		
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

		#region Component Designer generated code
		private System.ComponentModel.IContainer components = null;
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// RMAUIExpandableTabCtrl
			// 
			this.SuspendLayout();
            this.ResumeLayout(false);
		}
		#endregion
	}
}
namespace MIROZO.WinForms
{
	/// <summary>
	/// Attaches to one control's mouse events and turns drags over empty areas into vertical
	/// scrolling of the nearest ancestor RMAUIExpandableTabCtrl, with a hand cursor where a drag
	/// would scroll.
	/// </summary>
	public class RMAUIExpandableTabCtrlPage_Scroll
	{
		//	methods
	
		public RMAUIExpandableTabCtrlPage_Scroll(System.Windows.Forms.Control c)
		{
			m_Control = c;
			if (c != null)
			{
				// The control's own cursor is remembered so it can be restored when the pointer
				// leaves or stops being over a scrollable area.
				m_DefaultCursor = m_Control.Cursor;
				c.MouseMove += new MouseEventHandler(RMAUIExpandableTabCtrlPage_Scroll_MouseMove);
				c.MouseLeave += new EventHandler(RMAUIExpandableTabCtrlPage_Scroll_MouseLeave);
				c.MouseDown += new MouseEventHandler(RMAUIExpandableTabCtrlPage_Scroll_MouseDown);
				c.MouseUp += new MouseEventHandler(RMAUIExpandableTabCtrlPage_Scroll_MouseUp);
			}

			if (null == m_DefaultCursor)
			{
				m_DefaultCursor = System.Windows.Forms.Cursors.Default;
			}
		}
		//	properties
		public System.Windows.Forms.Cursor DefaultCursor
		{
			get
			{
				return m_DefaultCursor;
			}
		}
		/// <summary>
		/// Maps the pointer through screen coordinates into the TabControl's client space; returns
		/// false over any tab header so header clicks still switch pages, true elsewhere, and false
		/// for a null control.
		/// </summary>
		protected bool ShouldScrollTab(System.Windows.Forms.MouseEventArgs e, System.Windows.Forms.TabControl tc)
		{
			if (tc != null)
			{
				Point p = tc.PointToClient(m_Control.PointToScreen(e.Location));
				for (int i=0; i < tc.TabPages.Count; i++)
				{
					if (tc.GetTabRect(i).Contains(p))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Once a drag is active it keeps scrolling. Otherwise it needs an ancestor tab control
		/// with AutoScroll on, and the pointer must be over no child, over a TabControl outside its
		/// headers, or over a child whose exact type is TabPage or Panel; any other child, such as
		/// an input field, gets false. Type checks compare exact types, so subclasses do not match.
		/// </summary>
		public bool ShouldScorll(System.Windows.Forms.MouseEventArgs e)
		{
			if (m_bMouseScroll)
			{
				return true;
			}
			if (m_Control != null)
			{
				RMAUIExpandableTabCtrl tab_ctrl = this.TabCtrl;
				if (tab_ctrl != null && tab_ctrl.AutoScroll)
				{
					System.Windows.Forms.Control c = m_Control.GetChildAtPoint(e.Location);
					if (c == null)
					{
						if (typeof(System.Windows.Forms.TabControl) == m_Control.GetType())
						{
							return ShouldScrollTab(e, (System.Windows.Forms.TabControl)m_Control);
						}
						return true;
					}
					else if (typeof(System.Windows.Forms.TabControl) == c.GetType())
					{
						return ShouldScrollTab(e, (System.Windows.Forms.TabControl)c);
					}
					else if (typeof(System.Windows.Forms.TabPage) == c.GetType() ||
						typeof(System.Windows.Forms.Panel) == c.GetType())
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Walks up the parent chain starting with the control itself and returns the first
		/// RMAUIExpandableTabCtrl, or null when there is none.
		/// </summary>
		public RMAUIExpandableTabCtrl TabCtrl
		{
			get
			{
				System.Windows.Forms.Control c = m_Control;
				RMAUIExpandableTabCtrl ret_ctrl = null;
				while (ret_ctrl == null && c != null)
				{
					ret_ctrl = c as RMAUIExpandableTabCtrl;
					c = c.Parent;
				}
				return ret_ctrl;
			}
		}
		//	fields
		protected System.Windows.Forms.Control m_Control;
		protected bool m_bMouseScroll = false;
		protected System.Windows.Forms.Cursor m_DefaultCursor = System.Windows.Forms.Cursors.Default;
		/// <summary>
		/// Screen position of the last applied drag point; screen coordinates are used because the
		/// control itself moves when the content scrolls.
		/// </summary>
		protected Point m_ptMouseDown = new Point(0,0);

		private void RMAUIExpandableTabCtrlPage_Scroll_MouseDown(object sender, MouseEventArgs e)
		{
			if (ShouldScorll(e))
			{
				m_bMouseScroll = true;
				m_ptMouseDown = m_Control.PointToScreen(e.Location);
			}
		}
		private void RMAUIExpandableTabCtrlPage_Scroll_MouseUp(object sender, MouseEventArgs e)
		{
			m_bMouseScroll = false;
		}
		private void RMAUIExpandableTabCtrlPage_Scroll_MouseMove(object sender, MouseEventArgs e)
		{
			//	set mouse to hand cursor if dragging would scroll
			Cursor c_scroll = Cursors.Hand;
			if (m_bMouseScroll)
			{
				if (m_Control.Cursor != c_scroll)
				{
					m_Control.Cursor = c_scroll;
				}
				MIROZO.WinForms.RMAUIExpandableTabCtrl tab_ctrl = this.TabCtrl;
				if (tab_ctrl != null)
				{
					Point pt_new = m_Control.PointToScreen(e.Location);
					// Dragging upward gives a positive dy, which raises the scroll value and moves
					// the content up with the pointer.
					int dy = m_ptMouseDown.Y - pt_new.Y;
					if (0 != dy)
					{
						// The new value is clamped to the scrollbar's minimum and maximum.
						int new_val = Math.Max(tab_ctrl.VerticalScroll.Minimum, Math.Min(tab_ctrl.VerticalScroll.Maximum, tab_ctrl.VerticalScroll.Value+dy));
						if (tab_ctrl.VerticalScroll.Value != new_val)
						{
							tab_ctrl.VerticalScroll.SmallChange = 1;
							int old_val = tab_ctrl.VerticalScroll.Value;
							tab_ctrl.VerticalScroll.Value = new_val;
							if (tab_ctrl.VerticalScroll.Value != old_val)
							{
								// Moves the reference point by the amount actually scrolled, so
								// movement already applied is not counted again. Pressed at screen
								// y 500 and moved to 490, dy is 10, the value goes 100 to 110, and
								// the reference becomes 490; a further move to 485 then scrolls 5.
								m_ptMouseDown.Y += old_val - tab_ctrl.VerticalScroll.Value;
							}
						}
					}
				}
			}
			else
			{
				if (m_Control != null)
				{
					Cursor c_required = null;
					// Outside a drag the cursor only signals whether a drag starting here would
					// scroll.
					if (!ShouldScorll(e))
					{
						c_required = this.DefaultCursor;
					}
					else
					{
						c_required = c_scroll;
					}
					if (c_required != m_Control.Cursor && null != c_required)
					{
						m_Control.Cursor = c_required;
					}
				}
			}
		}
		private void RMAUIExpandableTabCtrlPage_Scroll_MouseLeave(object sender, EventArgs e)
		{
			// Restores the remembered cursor when the pointer leaves, in case the hand was
			// showing.
			if (m_Control != null && null != DefaultCursor && m_Control.Cursor != DefaultCursor)
			{
				m_Control.Cursor = DefaultCursor;
			}
		}
	}
}
