/*
 * Renders an HSV color picker: a ring of hues around a square where horizontal position sets
 * saturation and vertical position sets value for the current hue. Pixels are computed into a
 * cached 32-bit bitmap. SetColorWheel derives the geometry (center, radii, square) and paints the
 * ring, and SetColorSquare then repaints only the square whenever the hue changes. Painting copies
 * the bitmap and overlays markers for the current hue and for saturation/value. A left press picks
 * a region through ColorHitTest, and drags update the color only while the pointer stays in that
 * region, then redraw and raise ColorWheelColorChanged. Hue is held in radians, saturation and
 * value as fractions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace MIROZO.WinForms
{
    /// <summary>
    /// The bitmap and the geometry fields are shared state: SetColorWheel writes them, and drawing,
    /// hit testing and mouse tracking read them.
    /// </summary>
    public class RMAUIColorWheel : Control
    {
        // Events
        public event ColorWheelColorChangedEventHandler ColorWheelColorChanged;

        // Member Objects
        protected Bitmap m_Bitmap;

        // Local types
        public enum EditField
        {
            edit_r,
            edit_g,
            edit_b,
            edit_h,
            edit_s,
            edit_v,
            /// <summary>
            /// edit_none excludes no field, so ColorCallback pushes values to all six.
            /// </summary>
            edit_none
        }

        // Public types
        public class ColorWheelEventArgs : System.EventArgs
        {
            /// <summary>
            /// Holds the control's HSV as it was when the event fired, with hue in radians.
            /// </summary>
            public ColorWheelEventArgs(double hue, double sat, double val)
            {
                m_H = hue;
                m_S = sat;
                m_V = val;
            }

            public double Hue => m_H;

            public double Sat => m_S;

            public double Val => m_V;

            protected double m_H;
            protected double m_S;
            protected double m_V;
        }

        // Notification callbacks
        public delegate void ColorWheelColorChangedEventHandler(object sender, ColorWheelEventArgs e);
        /// <summary>
        /// Receives one field id and its integer value at a time from ColorCallback.
        /// </summary>
        public delegate void SetDlgItemIntEventNotification(EditField field, int i);
        /// <summary>
        /// Host-supplied callback; while it is null, ColorCallback skips every field update.
        /// </summary>
        public SetDlgItemIntEventNotification SetDlgItemInt;

        // *** EVENT HANDLERS ***

        public RMAUIColorWheel()
        {
            // This call is required by the Windows.Forms Form Designer
            InitializeComponent();
            HelpRequested += new HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
        }

        // Accessors
        private Bitmap WheelBitmap => m_Bitmap;

        /// <summary>
        /// The setter rebuilds the square's pixels for the new hue but neither repaints nor raises
        /// the event, so callers must invalidate themselves.
        /// </summary>
        public double Hue
        {
            get => m_H;
            set
            {
                m_H = value;
                SetColorSquare(m_H);
            }
        }

        public float HueF => (float)Hue;

        /// <summary>
        /// A plain store with no redraw or event; OnSquareMouseTrack and SetHue redraw and fire
        /// after changing it.
        /// </summary>
        public double Sat
        {
            get => m_S;
            set => m_S = value;
        }

        public float SatF => (float)Sat;

        public double Val
        {
            get => m_V;


            set => m_V = value;
        }

        public float ValF => (float)Val;

        /// <summary>
        /// Changing the flag invalidates so the next paint shows or hides the saturation/value
        /// marker.
        /// </summary>
        private bool DrawColorSquareBlip
        {
            get => m_bDrawSquareColorBlip;
            set
            {
                m_bDrawSquareColorBlip = value;
                Invalidate();
            }
        }

        private bool DrawCircleBlip
        {
            get => m_bDrawCircleBlip;
            set
            {
                m_bDrawCircleBlip = value;
                Invalidate();
            }
        }

        // Member data
        public EditField m_EditField = EditField.edit_none;

        // Worker Functions

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // The whole wheel, including both markers, is drawn during background painting.
            base.OnPaint(pevent);
            DrawColorWheel(pevent.Graphics);
        }

        /// <summary>
        /// Callers that pass null get a temporary Graphics from CreateGraphics, which is disposed
        /// at the end, so state changes appear at once rather than at the next paint.
        /// </summary>
        public void DrawColorWheel(Graphics graphics)
        {
            var releaseGraphics = false;
            if (graphics == null)
            {
                graphics = CreateGraphics();
                releaseGraphics = graphics != null;
            }

            if (graphics != null && DesignMode)
            {
                graphics.Clear(Color.Black);
            }
            else if (graphics != null)
            {

                graphics.SmoothingMode = SmoothingMode.HighQuality;
                // The cached bitmap must match the client size exactly; any resize rebuilds it,
                // including its geometry.
                if (WheelBitmap == null || ClientRectangle.Width != WheelBitmap.Width || (ClientRectangle.Height != WheelBitmap.Height))
                    CreateWheelBitmap();

                if (WheelBitmap != null)
                {
                    graphics.DrawImage(WheelBitmap, 0, 0);
                    if (DrawCircleBlip)
                    {
                        var p0 = new Point(0, 0);
                        var p1 = new Point(0, 0);
                        // The hue marker is a black radial line drawn over the ring at the current
                        // hue angle.
                        GetHueBlip(ref p0, ref p1);
                        graphics.DrawLine(Pens.Black, p0, p1);
                    }

                    if (DrawColorSquareBlip)
                    {
                        // Two white circles, 8 and 10 pixels across, are centered on the point
                        // mapped from Sat and Val.
                        var p = ColorBlip;
                        graphics.DrawEllipse(Pens.White, p.X - 4, p.Y - 4, 8, 8);
                        graphics.DrawEllipse(Pens.White, p.X - 5, p.Y - 5, 10, 10);
                    }
                }
            }

            if (releaseGraphics)
            {
                graphics.Dispose();
            }
        }

        /// <summary>
        /// The old bitmap is disposed before replacement. The new one is cleared to opaque black,
        /// so pixels the painters never touch, such as those outside the ring, stay black.
        /// </summary>
        protected bool CreateWheelBitmap()
        {
            if (WheelBitmap != null)
                m_Bitmap.Dispose();

            m_Bitmap = new Bitmap(ClientRectangle.Width, ClientRectangle.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            if (m_Bitmap != null)
            {
                var graphics = Graphics.FromImage(m_Bitmap);
                graphics.Clear(Color.Black);
                graphics.Dispose();
                // SetColorWheel must run first, because SetColorSquare reads the m_Square
                // rectangle that it computes.
                SetColorWheel();
                SetColorSquare(m_H);
                return true;
            }
            return false;
        }

        // Helpers
        protected double CLAMP(double V, double L, double H)
        {
            if (V < L)
                return L;
            if (V > H)
                return H;
            return V;
        }

        protected int CLAMP(int V, int L, int H)
        {
            if (V < L)
                return L;
            if (V > H)
                return H;
            return V;
        }

        /// <summary>
        /// Returns L when A is 0 and H when A is 1. For example, LERP(0.5, 72, 96) gives 84.
        /// </summary>
        private double LERP(double A, double L, double H)
        {
            return L + (H - L) * A;
        }

        public void GetRGB(out double r, out double g, out double b)
        {
            HSVToRGB(Hue, Sat, Val, out r, out g, out b);
        }

        public void GetRGB(out float r, out float g, out float b)
        {
            double _r, _g, _b;
            HSVToRGB(Hue, Sat, Val, out _r, out _g, out _b);
            r = (float)_r;
            g = (float)_g;
            b = (float)_b;
        }

        public Color GetColor()
        {
            var r = 0.0;
            var g = 0.0;
            var b = 0.0;
            HSVToRGB(Hue, Sat, Val, out r, out g, out b);
            return ColorFromFractionalRGB(r, g, b);
        }

        public Color ColorFromFractionalRGB(float r, float g, float b)
        {
            return ColorFromFractionalRGB((double)r, (double)g, (double)b);
        }

        public Color ColorFromFractionalRGB(double r, double g, double b)
        {
            // Fractions are scaled to 0..255 and clamped, with alpha always 255. For example, 1.2
            // gives 306 and is clamped to 255.
            return Color.FromArgb(255, Math.Max(0, Math.Min(255, RMAUI_Util.Round(r * 255.0))), Math.Max(0, Math.Min(255, RMAUI_Util.Round(g * 255.0))), Math.Max(0, Math.Min(255, RMAUI_Util.Round(b * 255.0))));
        }

        /// <summary>
        /// The stored HSV is replaced, the square is rebuilt for the new hue, the control is
        /// redrawn immediately, and listeners are notified.
        /// </summary>
        public void SetRGB(double r, double g, double b)
        {
            RGBToHSV(r, g, b, out m_H, out m_S, out m_V);
            SetColorSquare(Hue);
            DrawColorWheel(null);
            FireColorWheelColorChangedEvent();
        }

        public void SetRGB(float r, float g, float b)
        {
            SetRGB((double)r, (double)g, (double)b);
        }

        /// <summary>
        /// Values are stored without clamping, so callers must pass hue in radians and saturation
        /// and value in 0..1.
        /// </summary>
        public void SetColor(double h, double s, double v)
        {
            m_H = h;
            m_S = s;
            m_V = v;
            SetColorSquare(Hue);
            DrawColorWheel(null);
            FireColorWheelColorChangedEvent();
        }

        public void RGBToHSV(double r, double g, double b, out double h, out double s, out double v)
        {
            var c = new RMAUIOnColor(r, g, b);
            h = c.Hue;
            s = c.Saturation;
            v = c.Value;
        }

        /// <summary>
        /// Hue is passed through in the same units the control stores (radians); the conversion
        /// itself happens in RMAUIOnColor.
        /// </summary>
        public void HSVToRGB(double h, double s, double v, out double r, out double g, out double b)
        {
            var c = new RMAUIOnColor();
            c.SetHSV(h, s, v);
            r = c.FractionRed;
            g = c.FractionGreen;
            b = c.FractionBlue;
        }

        public void HSVToRGBInt(double h, double s, double v, out int r_out, out int g_out, out int b_out)
        {
            var c = new RMAUIOnColor();
            c.SetHSV(h, s, v);
            r_out = c.Red;
            g_out = c.Green;
            b_out = c.Blue;
        }

        /// <summary>
        /// Shrinks the square slightly below the largest square that fits inside the inner radius,
        /// so its corners stay clear of the ring.
        /// </summary>
        private double SquarMultiplier => 0.97;

        /// <summary>
        /// Create the color wheel
        /// </summary>
        protected void SetColorWheel()
        {
            // Bitmap construction always precedes this method, and a zero-sized bitmap has no
            // pixels to paint.
            if (WheelBitmap == null || WheelBitmap.Width < 1 || WheelBitmap.Height < 1)
                return;

            // Lock the bitmap

            var rect = new Rectangle(0, 0, m_Bitmap.Width, m_Bitmap.Height);
            // The pixels are copied out to a managed array, edited, and copied back before
            // UnlockBits.
            var bmpData = m_Bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, m_Bitmap.PixelFormat);
            var ptr = bmpData.Scan0;
            var Bitmap_Width = m_Bitmap.Width;
            var Bitmap_Height = m_Bitmap.Height;
            // For 32 bits per pixel there is no row padding, so width*4 is used as the row stride.
            var Bitmap_WIDTH = Bitmap_Width * 4;
            var Bitmap_SIZE = Bitmap_Width * Bitmap_Height * 4;

            var pixels = new byte[Bitmap_SIZE];
            Marshal.Copy(ptr, pixels, 0, Bitmap_SIZE);

            // For a 200x150 client area: min side 150, center 75, outer radius 71, thickness
            // 17.75, inner radius 53.25. The wheel sits in the top-left square of the shorter
            // side.
            var min_side = Math.Min(Bitmap_Width, Bitmap_Height);
            m_nCenter = min_side / 2.0;
            m_nRadius = (m_nCenter) - 4.0;
            var m_nRadius2 = (m_nRadius) * (m_nRadius);
            m_nThickness = m_nRadius * 0.25;
            m_nMinRadius = m_nRadius - m_nThickness;
            var m_nMinRadius2 = m_nMinRadius * m_nMinRadius;
            m_nSquareInc = (m_nMinRadius * SquarMultiplier) / RMAUI_Util.SQRT2;

            Point squre_ref;
            squre_ref = new Point();
            // The square is centered on the wheel, and its half side, m_nSquareInc, is also the
            // basis of the per-row and per-column steps in SetColorSquare.
            squre_ref.Y = squre_ref.X = (int)(m_nCenter - m_nSquareInc);
            m_Square = new Rectangle(squre_ref, new Size((int)(m_nSquareInc * 2.0), (int)(m_nSquareInc * 2.0)));

            // Now calculate our colors for each pixel - We cache these results.
            var ptz = (int)(m_nCenter);
            // Only pixels within one radius of the center are scanned, and the range is clipped to
            // the bitmap bounds.
            var searchRadius = (int)(m_nRadius + 1.0);
            var m1_x = new RMAUI2dVector(1.0, 0.0);
            var testX = new RMAUI2dVector(1.0, 0.0);

            var x = 0.0;
            var y = 0.0;
            var d2 = 0.0;
            var dist = 0.0;
            var h_r = 0.0;
            var h_g = 0.0;
            var h_b = 0.0;
            for (var r = Math.Max(0, ptz - searchRadius); r < Math.Min(Bitmap_Height, ptz + searchRadius); r++)
            {
                for (var c = Math.Max(0, ptz - searchRadius); c < Math.Min(Bitmap_Width, ptz + searchRadius); c++)
                {
                    x = c - m_nCenter;
                    y = r - m_nCenter;
                    d2 = (x * x) + (y * y);
                    // The test compares squared distances, which avoids a square root for pixels
                    // outside the ring; both bounds are strict.
                    if (d2 > m_nMinRadius2 && d2 < m_nRadius2)
                    {
                        // Now calculate our color value
                        d2 = Math.Sqrt(d2);
                        var v = 1.0;
                        // do some antialiasing at the radii
                        if ((m_nRadius - d2) < 3.0)
                            v = (m_nRadius - d2) / 3.0;
                        else if ((d2 - m_nMinRadius) < 3.0)
                            v = (d2 - m_nMinRadius) / 3.0;

                        // The unit vector's product with the x axis is clamped to [-1,1] so that
                        // Acos stays defined despite rounding.
                        testX.x = x / d2;
                        testX.y = y / d2;
                        dist = testX * m1_x;
                        dist = CLAMP(dist, -1.0, 1.0);
                        var h = Math.Acos(dist);
                        // Pixels with negative y get 2π minus the angle, so hue covers 0..2π and
                        // increases counterclockwise on screen.
                        if (testX.y < 0.0)
                            h = (2.0 * Math.PI) - h;

                        HSVToRGB(h, 1.0, v, out h_r, out h_g, out h_b);

                        // In memory, Format32bppArgb stores each pixel as blue, green, red, alpha.
                        // Color bytes go to the mirrored row min_side - r - 1, which makes
                        // positive y point up.
                        pixels[(((min_side) - r - 1) * Bitmap_WIDTH) + (c * 4) + 2] = (byte)RMAUI_Util.Round(h_r * 255.0);  // Red
                        pixels[(((min_side) - r - 1) * Bitmap_WIDTH) + (c * 4) + 1] = (byte)RMAUI_Util.Round(h_g * 255.0);  // Green
                        pixels[(((min_side) - r - 1) * Bitmap_WIDTH) + (c * 4) + 0] = (byte)RMAUI_Util.Round(h_b * 255.0);  // Blue
                        pixels[(r * Bitmap_WIDTH) + (c * 4) + 3] = 255;  // Alpha
                    }
                    else if (d2 < m_nMinRadius2)
                    {
                        // Inner square is rendered in black                    
                        pixels[(((min_side) - r - 1) * Bitmap_WIDTH) + (c * 4) + 2] = 0;  // Red
                        pixels[(((min_side) - r - 1) * Bitmap_WIDTH) + (c * 4) + 1] = 0;  // Green
                        pixels[(((min_side) - r - 1) * Bitmap_WIDTH) + (c * 4) + 0] = 0;  // Blue
                        pixels[(r * Bitmap_WIDTH) + (c * 4) + 3] = 255;  // Alpha
                    }
                }
            }

            // Copy the pixel values back to the array and unlock the bitmap
            Marshal.Copy(pixels, 0, ptr, Bitmap_SIZE);
            m_Bitmap.UnlockBits(bmpData);
        }

        /// <summary>
        /// draw the inner square
        /// </summary>
        /// <param name="h"></param>
        public void SetColorSquare(double h)
        {
            // The square rectangle is only valid after SetColorWheel has run on the current
            // bitmap.
            if (WheelBitmap == null || WheelBitmap.Width < 1 || WheelBitmap.Height < 1)
                return;

            // Lock the bitmap
            var rect = new Rectangle(0, 0, m_Bitmap.Width, m_Bitmap.Height);
            var bmpData = m_Bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, m_Bitmap.PixelFormat);
            var ptr = bmpData.Scan0;
            var bytesPerPixel = 4;
            var byteCount = m_Bitmap.Width * m_Bitmap.Height * bytesPerPixel;
            // Rows are mirrored within the shorter side, matching how SetColorWheel places the
            // ring.
            var height = Math.Min(m_Bitmap.Width, m_Bitmap.Height);
            var Bitmap_WIDTH = m_Bitmap.Width * bytesPerPixel;

            var pixels = new byte[byteCount];
            Marshal.Copy(ptr, pixels, 0, byteCount);

            // This is the square's side length as a double. Both the per-column color step and the
            // per-row value step divide by it.
            var nIncrement = m_nSquareInc * 2.0;

            var cell_top = m_Square.Top;
            var cell_left = m_Square.Left;

            var start_col = cell_left;
            var start_row = cell_top;
            var end_col = start_col + m_Square.Width;
            var end_row = start_row + m_Square.Height;

            // Value starts at 0 on the first row and rises by 1/side per row. For a side of 100,
            // each row adds 0.01.
            var dS = 1.0 / nIncrement;
            var s = 0.0;

            var start_r = 0.0;
            var start_g = 0.0;
            var start_b = 0.0;

            var end_r = 0.0;
            var end_g = 0.0;
            var end_b = 0.0;

            var inc_r = 0.0;
            var inc_g = 0.0;
            var inc_b = 0.0;

            var cur_r = 0.0;
            var cur_g = 0.0;
            var cur_b = 0.0;

            var C = 0;

            // Here we do both the indexing and setting of the pixels, as we know the Stride
            s = 0.0;
            for (var r = start_row; r < end_row; r++)
            {
                // Each row runs from the fully saturated hue on the left to zero saturation on the
                // right, both at the row's value. Colors are interpolated linearly in RGB, not in
                // HSV.
                HSVToRGB(h, 1.0, s, out start_r, out start_g, out start_b);
                HSVToRGB(h, 0.0, s, out end_r, out end_g, out end_b);
                start_r *= 255;
                start_g *= 255;
                start_b *= 255;
                end_r *= 255;
                end_g *= 255;
                end_b *= 255;

                // For a side of 100, a channel going from 0 to 255 rises 2.55 per column, reaching
                // 252.45 at the last column.
                inc_r = (end_r - start_r) / nIncrement;
                inc_g = (end_g - start_g) / nIncrement;
                inc_b = (end_b - start_b) / nIncrement;

                cur_r = start_r;
                cur_g = start_g;
                cur_b = start_b;
                // Mirroring puts value 0 at the bottom of the square and value near 1 at the top,
                // which matches ColorBlip and OnSquareMouseTrack.
                var w = (height - r - 1) * Bitmap_WIDTH;
                for (C = start_col; C < end_col; C++)
                {
                    pixels[w + (C * bytesPerPixel) + 2] = (byte)RMAUI_Util.Round(cur_r);
                    pixels[w + (C * bytesPerPixel) + 1] = (byte)RMAUI_Util.Round(cur_g);
                    pixels[w + (C * bytesPerPixel) + 0] = (byte)RMAUI_Util.Round(cur_b);
                    if (bytesPerPixel > 3)
                        pixels[((r * Bitmap_WIDTH) + (C * bytesPerPixel)) + 3] = 255;

                    cur_r += inc_r;
                    cur_g += inc_g;
                    cur_b += inc_b;
                }

                s += dS;
            }

            // Copy the pixel values back to the array and unlock the bitmap
            Marshal.Copy(pixels, 0, ptr, byteCount);
            m_Bitmap.UnlockBits(bmpData);
        }

        /// <summary>
        /// When no bitmap exists, the ref arguments are left as the caller set them.
        /// </summary>
        private void GetColorRadius(ref double radius_out, ref double minradius_out, ref double xcen_out, ref double ycen_out)
        {
            if (WheelBitmap != null)
            {
                radius_out = m_nRadius;
                minradius_out = m_nMinRadius;
                xcen_out = ycen_out = m_nCenter;
            }
        }

        // Accessors
        protected Rectangle ColorRect => m_Square;

        /// <summary>
        /// Sat 1 maps to the left edge and Sat 0 to the right; Val 1 maps to the top and Val 0 to
        /// the bottom. For a square with Left 30, Top 30 and side 140, Sat 0.25 with Val 1 gives
        /// (135, 30). The result is clamped inclusively to the edges.
        /// </summary>
        protected Point ColorBlip
        {
            get
            {
                var colorRect = ColorRect;
                if (colorRect.IsEmpty)
                    return Point.Empty;

                var x0 = LERP(Sat, colorRect.Right, colorRect.Left);
                var y0 = LERP(Val, colorRect.Bottom, colorRect.Top);
                return new Point(Math.Max(colorRect.Left, Math.Min(colorRect.Left + colorRect.Width, (int)x0)), Math.Max(colorRect.Top, Math.Min(colorRect.Top + colorRect.Height, (int)y0)));
            }
        }

        /// <summary>
        /// Draws from the inner radius out to mid-ring. With radii 72 and 96, the midpoint is 84.
        /// Sin is negated because screen y grows downward. With hue 0 and center 100, the line runs
        /// from (172,100) to (184,100).
        /// </summary>
        protected void GetHueBlip(ref Point p0, ref Point p1)
        {
            if (WheelBitmap != null)
            {
                var h = Hue;
                var r0 = 0.0;
                var r1 = 0.0;
                var Xcen = 0.0;
                var Ycen = 0.0;
                GetColorRadius(ref r0, ref r1, ref Xcen, ref Ycen);

                var hold = LERP(0.5, r1, r0);
                var x = r1 * Math.Cos(h) + Xcen;
                var y = r1 * Math.Sin(h) * -1.0 + Ycen;
                p0.X = (int)x;
                p0.Y = (int)y;

                x = hold * Math.Cos(h) + Xcen;
                y = hold * Math.Sin(h) * -1.0 + Ycen;
                p1.X = (int)x;
                p1.Y = (int)y;
            }
        }

        protected enum kHitTest
        {
            kHitNothing,
            kHitColorSquare,
            kHitColorCircle
        }

        /// <summary>
        /// The square is tested first, then an 8-pixel box around the marker, then the ring. The
        /// marker can sit on the square's edge, where the strict square test alone would miss it.
        /// </summary>
        private kHitTest ColorHitTest(int x, int y)
        {
            var r0 = 0.0;
            var r1 = 0.0;
            var dist = 0.0;
            var X_0 = 0.0;
            var Xcen = 0.0;
            var delta = 0.0;
            var Ycen = 0.0;

            // Check stuff
            var r = ColorRect;
            if (r.IsEmpty)
                return kHitTest.kHitNothing;

            if (x > r.Left && x < r.Right && y > r.Top && y < r.Bottom)
                return kHitTest.kHitColorSquare;

            var blip = ColorBlip;
            if (x > blip.X - 8 && x < blip.X + 8 && y > blip.Y - 8 && y < blip.Y + 8)
                return kHitTest.kHitColorSquare;

            // Check for Circle selection.
            GetColorRadius(ref r0, ref r1, ref Xcen, ref Ycen);

            X_0 = x - Xcen;
            delta = y - Ycen;
            dist = Math.Sqrt(X_0 * X_0 + delta * delta);
            // The point must lie strictly between the inner and outer radii; the center comes from
            // the cached geometry.
            if (dist < r0 && dist > r1)
                return kHitTest.kHitColorCircle;

            return kHitTest.kHitNothing;
        }

        /// <summary>
        /// Sends the current HSV to subscribers, if there are any.
        /// </summary>
        protected void FireColorWheelColorChangedEvent()
        {
            if (ColorWheelColorChanged != null)
            {
                ColorWheelColorChanged(this, new ColorWheelEventArgs(Hue, Sat, Val));
            }
        }

        /// <summary>
        /// The pointer is clamped to the square, so dragging outside pins the value at an edge.
        /// With Left 30 and width 140, x = 100 gives Sat = 1 - 70/140 = 0.5, and y beyond Bottom
        /// gives Val 0.
        /// </summary>
        protected void OnSquareMouseTrack(int x, int y)
        {
            if (WheelBitmap == null)
                return;

            double x_pos = 0;
            double y_pos = 0;
            double width = 0;
            double height = 0;


            var colorRect = ColorRect;
            x = CLAMP(x, colorRect.Left, colorRect.Right);
            y = CLAMP(y, colorRect.Top, colorRect.Bottom);
            x -= colorRect.Left;
            y -= colorRect.Top;
            width = colorRect.Right - colorRect.Left;
            height = colorRect.Bottom - colorRect.Top;
            x_pos = x;
            y_pos = y;
            Sat = 1.0 - (x_pos / width);
            Val = 1.0 - (y_pos / height);
            DrawColorWheel(null);
            FireColorWheelColorChangedEvent();
        }

        /// <summary>
        /// Treats a vector as zero when both components are below 1e-10 in magnitude.
        /// </summary>
        protected bool IsEmptyVector2d(double x, double y)
        {
            if (Math.Abs(x) < EPS_MEDIUM && Math.Abs(y) < EPS_MEDIUM)
                return true;
            return false;
        }

        /// <summary>
        /// Returns the hue angle in radians for a point relative to the wheel center, using the
        /// same axis and clamping as the ring painter.
        /// </summary>
        protected double CalculateHue(int x, int y)
        {
            if (WheelBitmap == null)
                return 0.0;

            // Vars
            double r0 = 0;
            double r1 = 0;
            double Xcen = 0;
            double Ycen = 0;
            var d_x = 0.0;
            var d_y = 0.0;
            var dist = 0.0;
            var theta = 0.0;
            var v1 = new RMAUI2dVector(); // our selection vector
            var m1_x = new RMAUI2dVector();  // our axis vector. 
            GetColorRadius(ref r0, ref r1, ref Xcen, ref Ycen);

            d_x = x - Xcen;
            d_y = y - Ycen;
            m1_x.x = 1.0;
            m1_x.y = 0.0;
            v1.x = d_x;
            v1.y = d_y;
            // A click exactly at the center has no direction, so it returns hue 0.
            if (IsEmptyVector2d(v1.x, v1.y))
                return 0.0;

            v1.Unitize();
            dist = v1 * m1_x;
            dist = CLAMP(dist, -1.0, 1.0);
            theta = Math.Acos(dist);
            // Screen y grows downward, so points below the center (y > 0) get 2π minus the angle.
            // This keeps hue increasing counterclockwise, matching the ring's pixels.
            if (v1.y > 0.0)
                theta = (2.0 * Math.PI) - theta;

            return theta;
        }

        protected void OnCircleMouseTrack(int x, int y)
        {
            if (WheelBitmap != null)
            {
                SetHue(CalculateHue(x, y));
            }
        }

        /// <summary>
        /// If the color is black (Val 0 with Sat 0 or 1) or white (Sat 0, Val 1), changing hue
        /// alone would show no change, so Sat and Val are reset to 1 first.
        /// </summary>
        public void SetHue(double h)
        {
            if ((Val == 0.0 && (Sat == 0.0 || Sat == 1.0)) || (Sat == 0.0 && Val == 1.0))
            {
                Sat = 1.0;
                Val = 1.0;
            }

            // Negative input becomes 0; the result is stored, the square is rebuilt, the control
            // is redrawn, and the event fires.
            m_H = Math.Max(0.0, Math.Min(360.0, h));
            SetColorSquare(Hue);
            DrawColorWheel(null);
            FireColorWheelColorChangedEvent();
        }

        /// <summary>
        /// Records the region pressed at mouse down; drags act only while the pointer is still over
        /// that same region.
        /// </summary>
        protected kHitTest m_HitTest = kHitTest.kHitNothing;

        /// <summary>
        /// Only a left press outside design mode starts tracking; the press position is applied at
        /// once.
        /// </summary>
        private void RMAUIColorWheel_MouseDown(object sender, MouseEventArgs e)
        {
            // User has depressed the left-mouse button. Find out
            // what was hit then call the appropriate function.

            if (!DesignMode && e.Button == MouseButtons.Left)
            {
                m_HitTest = ColorHitTest(e.X, e.Y);
                switch (m_HitTest)
                {
                    case kHitTest.kHitColorSquare:
                        OnSquareMouseTrack(e.X, e.Y);
                        break;

                    case kHitTest.kHitColorCircle:
                        OnCircleMouseTrack(e.X, e.Y);
                        break;
                }
            }
        }

        /// <summary>
        /// Without a press, m_HitTest is kHitNothing, and that value has no case in the switch, so
        /// plain hovering changes nothing.
        /// </summary>
        private void OnMouseTrack(MouseEventArgs e)
        {
            // User is moving the mouse around.
            if (!DesignMode)
            {
                var tracking = ColorHitTest(e.X, e.Y);
                if (m_HitTest == tracking)
                {
                    switch (tracking)
                    {
                        case kHitTest.kHitColorSquare:
                            OnSquareMouseTrack(e.X, e.Y);
                            break;

                        case kHitTest.kHitColorCircle:
                            OnCircleMouseTrack(e.X, e.Y);
                            break;
                    }
                }
            }
        }

        private void RMAUIColorWheel_MouseMove(object sender, MouseEventArgs e)
        {
            OnMouseTrack(e);
        }

        /// <summary>
        /// The release position is applied before tracking ends, so the final color matches where
        /// the button was released.
        /// </summary>
        private void RMAUIColorWheel_MouseUp(object sender, MouseEventArgs e)
        {
            if (!DesignMode && e.Button == MouseButtons.Left)
            {
                OnMouseTrack(e);
                m_HitTest = kHitTest.kHitNothing;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is disposed here before calling the base
            // class.
            if (disposing)
            {
                if (components != null)
                {
                        components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            MouseMove += new MouseEventHandler(RMAUIColorWheel_MouseMove);
            MouseDown += new MouseEventHandler(RMAUIColorWheel_MouseDown);
            MouseUp += new MouseEventHandler(RMAUIColorWheel_MouseUp);
            ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Converts an HSV color to integers for the host's fields: R, G, B, S and V in 0..255 and
        /// H in degrees. The control's own HSV is not changed.
        /// </summary>
        public void ColorCallback(double h, double s, double v)
        {
            s = CLAMP(s, 0.0, 1.0);
            v = CLAMP(v, 0.0, 1.0);

            var r = 0.0;
            var g = 0.0;
            var b = 0.0;

            HSVToRGB(h, s, v, out r, out g, out b);
            r = CLAMP(r, 0.0, 1.0);
            g = CLAMP(g, 0.0, 1.0);
            b = CLAMP(b, 0.0, 1.0);

            r *= 255.0;
            g *= 255.0;
            b *= 255.0;

            var R = RMAUI_Util.Round(r);
            var G = RMAUI_Util.Round(g);
            var B = RMAUI_Util.Round(b);

            s *= 255.0;
            v *= 255.0;

            // Radians become degrees; for example, π gives 180.
            h = h * 180.0 / 3.141592653589793;
            var H = RMAUI_Util.Round(h);
            var S = RMAUI_Util.Round(s);
            var V = RMAUI_Util.Round(v);

            // The field named by m_EditField is skipped, so a value the user is typing is not
            // overwritten.
            if (SetDlgItemInt != null)
            {
                if (m_EditField != EditField.edit_h)
                    SetDlgItemInt(EditField.edit_h, H);
                if (m_EditField != EditField.edit_s)
                    SetDlgItemInt(EditField.edit_s, S);
                if (m_EditField != EditField.edit_v)
                    SetDlgItemInt(EditField.edit_v, V);
                if (m_EditField != EditField.edit_r)
                    SetDlgItemInt(EditField.edit_r, R);
                if (m_EditField != EditField.edit_g)
                    SetDlgItemInt(EditField.edit_g, G);
                if (m_EditField != EditField.edit_b)
                    SetDlgItemInt(EditField.edit_b, B);
            }

            // Refresh repaints synchronously rather than only invalidating.
            Refresh();
        }

        // When we hit test the color-wheel we'll call SetColorWheel()
        // and this'll calc all the colors and cache them so we don't
        // have to recalc.
        // We'll treat the HSV - RGB color-wheel as a display context so
        // we'll know where to put the mouse blips.

        private bool m_bDrawSquareColorBlip = true;
        /// <summary>
        /// Current color: hue in radians, saturation and value as 0..1 fractions.
        /// </summary>
        private double m_H;
        private double m_S;
        private double m_V;

        private const double EPS_DIVIDE = 1.0e-6;
        private const double EPS_MEDIUM = 1.0e-10;

        /// <summary>
        /// Geometry set by SetColorWheel and read by the square painter, hit testing and marker
        /// placement. Each value stays 0 until a bitmap has been built.
        /// </summary>
        private double m_nCenter = 0.0;
        private double m_nRadius = 0.0;
        private double m_nMinRadius = 0.0;
        private double m_nThickness = 0.0;
        private double m_nSquareInc = 0.0;
        /// <summary>
        /// Bounds of the square within the bitmap. It stays Empty until SetColorWheel runs, and
        /// ColorBlip and ColorHitTest check for that.
        /// </summary>
        private Rectangle m_Square = Rectangle.Empty;
        private bool m_bDrawCircleBlip = true;
        private System.ComponentModel.IContainer components;
    }
}
