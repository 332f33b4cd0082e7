using System;
using System.Drawing;
using System.Windows.Forms;

namespace MIROZO.WinForms.RDK
{
  /// <summary>
  /// A world map (longitude -180..180 left to right, latitude 90..-90 top to bottom) with a
  /// marker at the current place. No map art ships with the library: the map is drawn as a
  /// 30-degree grid with a dot for each city of CRhRdkCity.Cities, and, with DayNightDisplay,
  /// the part of the earth where the sun is down now is shaded. Clicking or dragging on it moves
  /// the place and raises PlaceChanged.
  /// </summary>
  public class CRhRdkMapCtrl : Control
  {
    private double m_dLatitude;
    private double m_dLongitude;
    private bool m_bDayNightDisplay;

    /// <summary>
    /// Raised when the user moves the place: on the map or through a linked city combo box.
    /// </summary>
    public event EventHandler PlaceChanged;

    public CRhRdkMapCtrl()
    {
      SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
      this.HelpRequested += new HelpEventHandler(RMAUI_Util.OnControlHelpRequested);
    }

    /// <summary>
    /// Degrees, north positive, kept within -90..90.
    /// </summary>
    public double Latitude
    {
      get { return m_dLatitude; }
      set
      {
        m_dLatitude = Math.Max(-90.0, Math.Min(90.0, value));
        Invalidate();
      }
    }

    /// <summary>
    /// Degrees, east positive, kept within -180..180.
    /// </summary>
    public double Longitude
    {
      get { return m_dLongitude; }
      set
      {
        m_dLongitude = Math.Max(-180.0, Math.Min(180.0, value));
        Invalidate();
      }
    }

    /// <summary>
    /// Hours from GMT at the place, that of the nearest city when the place was last set with its
    /// time zone.
    /// </summary>
    public double TimeZone { get; private set; }

    public bool DayNightDisplay
    {
      get { return m_bDayNightDisplay; }
      set
      {
        m_bDayNightDisplay = value;
        Invalidate();
      }
    }

    /// <summary>
    /// Moves the place without raising PlaceChanged. With bSetTimeZone, TimeZone becomes that of
    /// the city nearest to the place.
    /// </summary>
    public void SetLocation(double dLatitude, double dLongitude, bool bSetTimeZone)
    {
      Latitude = dLatitude;
      Longitude = dLongitude;
      if (bSetTimeZone)
      {
        CRhRdkCity city = CRhRdkCity.FindNearest(Latitude, Longitude);
        if (city != null)
          TimeZone = city.TimeZone;
      }
    }

    /// <summary>
    /// A place picked by the user.
    /// </summary>
    internal void SetPlace(double dLatitude, double dLongitude, double dTimeZone)
    {
      SetLocation(dLatitude, dLongitude, false);
      TimeZone = dTimeZone;
      if (PlaceChanged != null)
        PlaceChanged(this, EventArgs.Empty);
    }

    private PointF PointFromPlace(double dLatitude, double dLongitude)
    {
      return new PointF((float)((dLongitude + 180.0) / 360.0 * ClientSize.Width), (float)((90.0 - dLatitude) / 180.0 * ClientSize.Height));
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      OnMouseTrack(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      OnMouseTrack(e);
    }

    private void OnMouseTrack(MouseEventArgs e)
    {
      if (e.Button != MouseButtons.Left || ClientSize.Width < 1 || ClientSize.Height < 1)
        return;
      double dLatitude = 90.0 - 180.0 * e.Y / ClientSize.Height;
      double dLongitude = 360.0 * e.X / ClientSize.Width - 180.0;
      SetLocation(dLatitude, dLongitude, true);
      SetPlace(Latitude, Longitude, TimeZone);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      int w = ClientSize.Width;
      int h = ClientSize.Height;
      g.Clear(Color.SteelBlue);
      if (w < 2 || h < 2)
        return;

      if (DayNightDisplay)
        PaintNight(g, w, h);

      using (Pen grid = new Pen(Color.FromArgb(90, Color.White)))
      {
        for (int lon = -150; lon < 180; lon += 30)
        {
          float x = PointFromPlace(0, lon).X;
          g.DrawLine(grid, x, 0, x, h);
        }
        for (int lat = -60; lat < 90; lat += 30)
        {
          float y = PointFromPlace(lat, 0).Y;
          g.DrawLine(grid, 0, y, w, y);
        }
      }

      foreach (CRhRdkCity city in CRhRdkCity.Cities)
      {
        PointF pt = PointFromPlace(city.Latitude, city.Longitude);
        g.FillRectangle(Brushes.PaleGoldenrod, pt.X - 1, pt.Y - 1, 2, 2);
      }

      PointF place = PointFromPlace(Latitude, Longitude);
      using (Pen marker = new Pen(Enabled ? Color.Red : SystemColors.GrayText, 2))
      {
        g.DrawLine(marker, place.X - 5, place.Y, place.X + 5, place.Y);
        g.DrawLine(marker, place.X, place.Y - 5, place.X, place.Y + 5);
      }

      if (!Enabled)
      {
        using (Brush veil = new SolidBrush(Color.FromArgb(110, SystemColors.Control)))
          g.FillRectangle(veil, ClientRectangle);
      }
    }

    /// <summary>
    /// Shades, in 4-pixel cells, where the sun is below the horizon at the present moment.
    /// </summary>
    private void PaintNight(Graphics g, int w, int h)
    {
      DateTime now = DateTime.UtcNow;
      CRhRdkSunEngine sun = new CRhRdkSunEngine();
      sun.SetLocalDateTime(now.Year, now.Month, now.Day, now.TimeOfDay.TotalHours);
      const int cell = 4;
      using (Brush night = new SolidBrush(Color.FromArgb(110, Color.Black)))
      {
        for (int y = 0; y < h; y += cell)
        {
          sun.SetLatitude(90.0 - 180.0 * (y + cell * 0.5) / h);
          for (int x = 0; x < w; x += cell)
          {
            sun.SetLongitude(Math.Min(180.0, 360.0 * (x + cell * 0.5) / w - 180.0));
            if (sun.FastAltitude < 0.0)
              g.FillRectangle(night, x, y, cell, cell);
          }
        }
      }
    }
  }
}
