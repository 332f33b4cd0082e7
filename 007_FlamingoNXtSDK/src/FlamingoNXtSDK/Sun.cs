/*
 * Sun settings record exchanged through the SDK's GetSun and SetSun. The constructor routes every
 * argument through the property setters. As a result, azimuth, altitude, north, intensity,
 * highlight, cloudiness and channel are clamped on construction as well as on later assignment.
 * Latitude, longitude, time zone, date and the daylight flag are stored as given. Out-of-range
 * input is never rejected, only pinned to the nearest bound.
 */
using System;

namespace FlamingoNXtSDK
{
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.GuidAttribute("E647781E-1EDC-4803-9FA1-1CFF8206863B")]
  public class Sun
  {
    private float m_TimeZone;
    private bool m_DaylightTime;
    private DateTime m_DateTime;
    private int m_Channel;
    private float m_Cloudiness;
    private float m_Highlight;
    private float m_Intensity;
    private float m_North;
    private float m_Longitude;
    private float m_Latitude;
    private float m_Altitude;
    private float m_Azimuth;
    private bool m_SpecifyAzimuthAndAltitiude;

    public Sun(
      bool bSpecifyAzimuthAndAltitiude,
      float fAzimuth,
      float fAltitude,
      float fLatitude,
      float fLongitude,
      float fNorth,
      DateTime dateTime,
      float fTimeZone,
      bool bDaylightTime,
      float fIntensity,
      float fHighlight,
      float fCloudiness,
      int iChannel)
    {
      // Assignment order does not matter, since no setter reads another property.
      SpecifyAzimuthAndAltitiude = bSpecifyAzimuthAndAltitiude;
      Altitude = fAltitude;
      Azimuth = fAzimuth;
      Latitude = fLatitude;
      Longitude = fLongitude;
      North = fNorth;
      DateTime = dateTime;
      TimeZone = fTimeZone;
      DaylightTime = bDaylightTime;
      Intensity = fIntensity;
      Highlight = fHighlight;
      Cloudiness = fCloudiness;
      Channel = iChannel;
    }

    public bool SpecifyAzimuthAndAltitiude
    {
      get { return m_SpecifyAzimuthAndAltitiude; }
      set { m_SpecifyAzimuthAndAltitiude = value; }
    }

    public float Azimuth
    {
      get { return m_Azimuth; }
      // Clamps to the range -180 to 180, so 200 becomes 180 and -190 becomes -180.
      set { m_Azimuth = System.Math.Max(-180F, System.Math.Min(180.0F, value)); }
    }

    public float Altitude
    {
      get { return m_Altitude; }
      set { m_Altitude = System.Math.Max(-90F, System.Math.Min(90F, value)); }
    }

    public float Latitude
    {
      get { return m_Latitude; }
      // Unlike azimuth and altitude, latitude and longitude are not range-checked.
      set { m_Latitude = value; }
    }

    public float Longitude
    {
      get { return m_Longitude; }
      set { m_Longitude = value; }
    }

    public float North
    {
      get { return m_North; }
      // North is limited to 0 to 360 rather than wrapped, so 370 is stored as 360, not 10.
      set { m_North = System.Math.Max(0F, System.Math.Min(360.0F, value)); }
    }

    public float Intensity
    {
      get { return m_Intensity; }
      // Intensity, highlight and cloudiness share the 0 to 1 clamp, so 1.5 is stored as 1 and -0.2
      // as 0.
      set { m_Intensity = System.Math.Max(0F, System.Math.Min(1F, value)); }
    }

    public float Highlight
    {
      get { return m_Highlight; }
      set { m_Highlight = System.Math.Max(0F, System.Math.Min(1F, value)); }
    }

    public float Cloudiness
    {
      get { return m_Cloudiness; }
      set { m_Cloudiness = System.Math.Max(0F, System.Math.Min(1F, value)); }
    }

    public int Channel
    {
      get { return m_Channel; }
      // Channel is pinned to the integers 0 through 7, so 9 becomes 7.
      set { m_Channel = System.Math.Max(0, System.Math.Min(7, value)); }
    }

    public DateTime DateTime
    {
      get { return m_DateTime; }
      set { m_DateTime = value; }
    }

    public bool DaylightTime
    {
      get { return m_DaylightTime; }
      set { m_DaylightTime = value; }
    }

    public float TimeZone
    {
      get { return m_TimeZone; }
      set { m_TimeZone = value; }
    }
  }
}
