/*
 * Draws a 256-bin brightness histogram as vertical bars, with an optional grayscale strip along
 * the bottom. SetHistogramBitmap or SetHistogram fills Histogram. CalculateMaxMedianAndMean then
 * derives the max, mean and median, saves unsorted and sorted copies, and calls RecalcLayout.
 * RecalcLayout turns the client size and those statistics into a bar width, three height scales
 * and the scale bitmap. OnPaint only reads these cached values, so any change to the data, the
 * size or ShowScale has to pass through RecalcLayout before a repaint shows it correctly. The
 * display-style, grayscale and sorted-view properties simply repaint or swap the array contents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace MIROZO.WinForms
{
    public class RMAUIBitmapHistogram : UserControl
    {

        /// <summary>
        /// how you would like the graph to be displayed
        /// </summary>
        public enum DisplayStyle
        {
            /// <summary>
            /// tallest column of graph will touch the maximum height of the control
            /// </summary>
            fit = 0,
            /// <summary>
            /// half of the columns of the graph will be clipped off the top 
            /// of the control (half of the columns should exceed
            /// the median value)
            /// </summary>
            median,
            /// <summary>
            /// approximately half of the columns of the graph will be clipped off the top 
            /// of the control (half of the columns will exceed
            /// the mean value)
            /// </summary>
            mean,
        }

        /// <summary>
        /// height of the grayscale scale drawn at the bottom
        /// </summary>
        public const Int32 ScaleHeight = 6;

        /// <summary>
        /// Bin counts by brightness 0..255 and the array OnPaint draws. The reference is readonly
        /// but its contents are overwritten by the setters and by ShowSortedGraph.
        /// </summary>
        public readonly Int64[] Histogram = new Int64[256];
        /// <summary>
        /// Copies of the last computed histogram in original bin order and in ascending count
        /// order; ShowSortedGraph copies one or the other into Histogram.
        /// </summary>
        Int64[] m_UnsortedHistogram = new Int64[256];
        Int64[] m_SortedHistogram = new Int64[256];
        /// <summary>
        /// Statistics from CalculateMaxMedianAndMean. They are reset only by ClearHistogram, and
        /// the max and mean are accumulated into, so they must be zeroed before each recalculation.
        /// </summary>
        Int64 m_Max;
        Int64 m_Mean;
        Int64 m_Median;
        bool m_UseGrayScale;
        DisplayStyle m_DisplayStyle = DisplayStyle.median;
        bool m_bShowScale;
        bool m_bShowSortedGraph;

        /// <summary>
        /// Cached layout that RecalcLayout fills: the graph area, the width of one bin, one height
        /// scale per DisplayStyle, and the pre-rendered grayscale strip.
        /// </summary>
        RectangleF m_rGraph = RectangleF.Empty;
        float m_BarWidth;
        float m_BarHeightScaleFit;
        float m_BarHeightScaleMedian;
        float m_BarHeightScaleMean;
        Bitmap m_ScaleBitmap;

        private System.ComponentModel.IContainer components;

        public RMAUIBitmapHistogram()
        {
            // Custom, double-buffered painting with a full repaint on every resize, so the bars
            // never show stale geometry.
            SetStyle(ControlStyles.UserPaint |
                     ControlStyles.ResizeRedraw |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            this.BackColor = Color.White;
            this.ForeColor = Color.DarkGray;
            InitializeComponent();
            this.HelpRequested += new HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
        }

        /// <summary>
        /// Fills the background, then draws one bar per non-empty bin, bottom-aligned in
        /// GraphRectangle. A bar's height is its count times the scale for the current
        /// GraphDisplayStyle. Bars taller than the graph run off the top, which the median and mean
        /// styles rely on.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // start by drawing our background
            using (Brush br = new SolidBrush(Enabled ? BackColor : SystemColors.Control))
            {
                g.FillRectangle(br, ClientRectangle);
            }

            RectangleF rect = GraphRectangle;
            float barWidth = BarWidth;
            float barHeightScale = BarHeightScale;
            float bottom = rect.Bottom;
            RectangleF barRect = RectangleF.Empty;
            barRect.Width = barWidth;
            try
            {
                using (Brush br = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
                {
                    for (Int32 i = 0; i < Histogram.Length; i++)
                    {
                        if (Histogram[i] > 0)
                        {
                            // Bin i starts at i bar widths from the left. For example, with a
                            // 512-pixel-wide graph each bar is 2 wide, so bin 100 starts at x =
                            // 200.
                            barRect.X = rect.Left + (float)i * barWidth;
                            barRect.Height = (float)Histogram[i] * barHeightScale;
                            barRect.Y = bottom - barRect.Height;
                            if (Enabled && GrayScaleGraph)
                            {
                                // In grayscale mode each bar is painted in its own brightness,
                                // from black for bin 0 to white for bin 255.
                                using (Brush br2 = new SolidBrush(Color.FromArgb(255, i, i, i)))
                                {
                                    g.FillRectangle(br2, barRect);
                                }
                            }
                            else
                            {
                                g.FillRectangle(br, barRect);
                            }
                        }
                    }
                }
            }
            catch (OverflowException)
            {
                // getting this during initialization - presumably solves itself when the histogram is populated
            }

            // The strip sits at the very bottom of the client area, below the space RecalcLayout
            // reserved. The dividing line is drawn along its top edge.
            if (ShowScale && m_ScaleBitmap != null)
            {
                Int32 start = ClientRectangle.Bottom - m_ScaleBitmap.Height;
                g.DrawImage(m_ScaleBitmap, new Point((int)rect.Left, start));
                g.DrawLine(Pens.DarkGray, (int)rect.Left, start, (int)rect.Right, start);
            }

            // Raised last, so subscribers paint on top of the finished graph.
            if (RMAUI_Paint != null)
                RMAUI_Paint(this, e);
        }

        public event PaintEventHandler RMAUI_Paint;

        /// <summary>
        /// Recomputes all cached geometry from the client rectangle and the current statistics. It
        /// is called on resize, after new data and when ShowScale changes.
        /// </summary>
        private void RecalcLayout()
        {
            m_rGraph = ClientRectangle;
            if (ShowScale)
            {
                // Reserves the strip height plus one pixel for the dividing line.
                m_rGraph.Height -= (ScaleHeight + 1);
            }
            // The bar width is fractional when the control is narrower than 256 pixels. It is
            // forced to 1 only when the width is zero or less.
            m_BarWidth = m_rGraph.Width / (float)Histogram.Length;
            if (m_BarWidth <= 0)
            {
                m_BarWidth = 1; // 256 bars to draw...
            }
            // Each divisor is at least 1, so an empty histogram gives no division by zero. For
            // example, with a graph 100 pixels high and a median of 10, the median scale is 100 /
            // 20 = 5, so a bin holding twice the median exactly fills the height. With a max of
            // 400, the fit scale is 0.25.
            m_BarHeightScaleFit = m_rGraph.Height / Math.Max(1, (float)m_Max);
            m_BarHeightScaleMedian = m_rGraph.Height / Math.Max(1, m_Median * 2);
            m_BarHeightScaleMean = m_rGraph.Height / Math.Max(1, m_Mean * 2);

            // The strip is rebuilt only when the graph width has changed; otherwise the cached
            // bitmap is reused.
            if (m_ScaleBitmap != null)
                if (m_ScaleBitmap.Width != (int)m_rGraph.Width)
                {
                    m_ScaleBitmap.Dispose();
                    m_ScaleBitmap = null;
                }
            if (m_ScaleBitmap == null)
            {
                // A zero graph width makes the Bitmap constructor throw. The empty catch then
                // leaves m_ScaleBitmap null, and OnPaint skips the strip.
                try
                {
                    // add a grayscale scale at the bottom of the bitmap
                    m_ScaleBitmap = new Bitmap((int)m_rGraph.Width, ScaleHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    // setup to draw into the image
                    Graphics g = Graphics.FromImage(m_ScaleBitmap);
                    g.FillRectangle(Brushes.White, 0, 0, m_ScaleBitmap.Width, m_ScaleBitmap.Height);

                    // get vertical size of bar
                    Rectangle barRect = new Rectangle(0, 0, Math.Max(1, (Int32)m_BarWidth), m_ScaleBitmap.Height);
                    for (Int32 i = 0; i < 256; i++)
                    {
                        using (Brush br = new SolidBrush(Color.FromArgb(255, i, i, i)))
                        {
                            g.FillRectangle(br, barRect);
                        }
                        barRect.X += barRect.Width;
                    }
                    g.Dispose();
                }
                catch
                {
                }
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            RecalcLayout();
        }

        /// <summary>
        /// Zeroes every bin and the statistics. It does not touch the saved sorted and unsorted
        /// copies or the layout.
        /// </summary>
        public void ClearHistogram()
        {
            for (Int32 i = 0; i < Histogram.Length; i++)
            {
                Histogram[i] = 0;
            }
            m_Median = m_Mean = m_Max = 0;
        }

        /// <summary>
        /// Counts each pixel in the bin of its average channel value, computed with integer
        /// division. For example, pure red (255,0,0) lands in bin 85. A null or empty bitmap leaves
        /// an all-zero histogram; the control still repaints but the statistics and layout are not
        /// recomputed.
        /// </summary>
        public void SetHistogramBitmap(Bitmap value)
        {
            ClearHistogram();
            if (value != null)
            {
                if (value.Width > 0 && value.Height > 0)
                {
                    for (Int32 y = 0; y < value.Height; y++)
                    {
                        for (Int32 x = 0; x < value.Width; x++)
                        {
                            Color c = value.GetPixel(x, y);
                            Histogram[((Int32)c.R + (Int32)c.G + (Int32)c.B) / 3]++;
                        }
                    }
                    CalculateMaxMedianAndMean();
                }
            }
            Redraw();
        }

        /// <summary>
        /// Copies the first 256 entries of the caller's array into Histogram and recomputes the
        /// statistics. With null, it clears and repaints only.
        /// </summary>
        public void SetHistogram(Int64[] histogram)
        {
            ClearHistogram();
            if (histogram != null)
            {
                for (Int32 i = 0; i < Histogram.Length; i++)
                {
                    Histogram[i] = histogram[i];
                }
                CalculateMaxMedianAndMean();
            }
            Redraw();
        }

        /// <summary>
        /// Relies on ClearHistogram having zeroed m_Max and m_Mean, because it accumulates into
        /// them.
        /// </summary>
        protected void CalculateMaxMedianAndMean()
        {
            for (Int32 i = 0; i < Histogram.Length; i++)
            {
                Int64 count = Histogram[i];
                m_Max = Math.Max(m_Max, count);
                m_Mean += count;
            }
            // Integer mean per bin: the total count divided by 256, with the remainder dropped.
            m_Mean = m_Mean / Histogram.Length;
            List<Int64> tmp = new List<Int64>(Histogram);
            tmp.Sort();
            // With 256 bins the count is even: middle is 128, so the median is the average of
            // sorted entries 127 and 128.
            Int32 middle = tmp.Count / 2;
            if (middle * 2 < tmp.Count)
            {
                m_Median = tmp[middle];
            }
            else
            {
                m_Median = (tmp[middle - 1] + tmp[middle]) / 2;
            }
            // now recalculate the chart
            for (Int32 j = 0; j < Histogram.Length; j++)
            {
                m_UnsortedHistogram[j] = Histogram[j]; // save the unsorted histogram
            }
            m_SortedHistogram = tmp.ToArray();
            // If the sorted view is active, the freshly sorted data replaces Histogram so the
            // display matches the flag.
            if (m_bShowSortedGraph)
            {
                m_SortedHistogram.CopyTo(Histogram, 0); // keep the sorted view in step with the flag
            }
            RecalcLayout();
        }

        /// <summary>
        /// On a double-click, writes both saved lists, one "index: count" line per bin, to
        /// Histogram.txt on the user's desktop, replacing any existing file.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            String txtBuf = "Unsorted list:";
            Int32 i;
            for (i = 0; i < m_UnsortedHistogram.Length; i++)
            {
                txtBuf += "\r\n" + i + ": " + m_UnsortedHistogram[i];
            }
            txtBuf += "\r\nSorted list:";
            for (i = 0; i < m_SortedHistogram.Length; i++)
            {
                txtBuf += "\r\n" + i + ": " + m_SortedHistogram[i];
            }
            String desktopDir = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            char dirsep = Path.DirectorySeparatorChar;
            File.WriteAllText(desktopDir + dirsep + "Histogram.txt", txtBuf);
        }

        /// <summary>
        /// All three height scales are precomputed, so switching styles only needs a repaint.
        /// </summary>
        public DisplayStyle GraphDisplayStyle
        {
            get { return m_DisplayStyle; }
            set
            {
                if (m_DisplayStyle != value)
                {
                    m_DisplayStyle = value;
                    Redraw();
                }
            }
        }

        public bool GrayScaleGraph
        {
            get { return m_UseGrayScale; }
            set
            {
                if (m_UseGrayScale != value)
                {
                    m_UseGrayScale = value;
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Changing this alters the graph height, so the layout is recomputed before repainting.
        /// </summary>
        public bool ShowScale
        {
            get { return m_bShowScale; }
            set
            {
                if (m_bShowScale != value)
                {
                    m_bShowScale = value;
                    RecalcLayout();
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Overwrites Histogram with the sorted or unsorted saved copy. In the sorted view, bar
        /// positions follow count rank rather than brightness.
        /// </summary>
        public bool ShowSortedGraph
        {
            get { return m_bShowSortedGraph; }
            set
            {
                if (m_bShowSortedGraph != value)
                {
                    m_bShowSortedGraph = value;
                    for (Int32 j = 0; j < Histogram.Length; j++)
                    {
                        if (value)
                        {
                            Histogram[j] = m_SortedHistogram[j]; // show the sorted histogram
                        }
                        else
                        {
                            Histogram[j] = m_UnsortedHistogram[j]; // show the unsorted histogram
                        }
                    }
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Repaints synchronously, but only while the control is visible and has a window handle.
        /// </summary>
        public void Redraw()
        {
            if (this.Visible)
            {
                if (this.Handle != IntPtr.Zero)
                {
                    this.Refresh();
                }
            }
        }

        public float BarWidth { get { return m_BarWidth; } }

        /// <summary>
        /// Picks the cached scale that matches GraphDisplayStyle; fit is the fallback.
        /// </summary>
        public float BarHeightScale
        {
            get
            {
                if (GraphDisplayStyle == DisplayStyle.median)
                {
                    return m_BarHeightScaleMedian;
                }
                else if (GraphDisplayStyle == DisplayStyle.mean)
                {
                    return m_BarHeightScaleMean;
                }
                return m_BarHeightScaleFit;
            }
        }

        public RectangleF GraphRectangle { get { return m_rGraph; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}; // namespace
