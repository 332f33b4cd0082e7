using System;
using System.Linq;

namespace MIROZO.WinForms.RDK
{
    public class CLBPSun
    {
        public CLBPSun()
        {
            m_dAzimuth = 0.0;
            m_dAltitude = 0.0;
            m_dLatitude = 47.6064;
            m_dLongitude = -122.3308;
            // FastAltitude reads the cached sine and cosine directly, so they must be valid from
            // construction.
            m_dSinLatitude = CLBPSunHelpers.Sin(m_dLatitude);
            m_dCosLatitude = CLBPSunHelpers.Cos(m_dLatitude);
            m_dLocalJulianDay = 0.0;
            m_dLocalTimeZoneHours = 0.0;
            m_iLocalDaylightMinutes = 0;
            // Both flags start set so the first read of any result computes it.
            m_bModified = true;
            m_bDateChanged = true;
        }

        public bool SetLatitude(double dLat)
        {
            // Check for vertical bounds
            if (dLat < -90.0 || dLat > 90.0)
                return false;

            // Exact comparison: setting the same value again leaves the flags alone and raises no
            // event.
            if (m_dLatitude != dLat)
            {
                // Cache sines and cosines of latitude
                m_dSinLatitude = CLBPSunHelpers.Sin(dLat);
                m_dCosLatitude = CLBPSunHelpers.Cos(dLat);

                m_dLatitude = dLat;
                m_bModified = true;
                FireChangedEvent();
            }

            return true;
        }

        public bool SetLongitude(double dLong)
        {
            // Check for horizontal bounds
            if (dLong < -180.0 || dLong > 180.0)
                return false;

            if (m_dLongitude != dLong)
            {
                m_dLongitude = dLong;
                m_bModified = true;
                FireChangedEvent();
            }

            return true;
        }

        public bool SetTimeZoneHours(double dHours)
        {
            // Time zones can have 30 min offsets and can extend beyond the first
            // and last time zones including the DT zone (Auckland, NZ).
            if (dHours < -12.0 || dHours > 13.0)
                return false;

            double dNewTimeZoneHours = dHours;

            if (m_dLocalTimeZoneHours != dNewTimeZoneHours)
            {
                m_dLocalTimeZoneHours = dNewTimeZoneHours;
                m_bModified = true;
                // FastAltitude's cache depends on JulianDay, which includes the zone offset, so it
                // must be rebuilt.
                m_bDateChanged = true; // force recalc of Julian day
                FireChangedEvent();
            }

            return true;
        }

        public bool SetDaylightSavingMinutes(int iMinutes)
        {
            if (iMinutes < 0 || iMinutes > 120)
                return false;

            int iNewMinutes = iMinutes;
            if (m_iLocalDaylightMinutes != iNewMinutes)
            {
                m_iLocalDaylightMinutes = iNewMinutes;
                m_bModified = true;
                m_bDateChanged = true; // force recalc of Julian day
                FireChangedEvent();
            }
            return true;
        }

        public bool SetLocalDateTime(int iYear, int iMonth, int iDay, double dHours)
        {
            if (iYear < 1800 || iYear > 2199 || iMonth < 1 || iMonth > 12)
                return false;

            if (iDay < 1 || iDay > DaysInMonth(iMonth, iYear))
                return false;

            // 24.0 is accepted and yields the same Julian day as 0:00 on the following day.
            if (dHours < 0.0 || dHours > 24.0)
                return false;

            // Adjust months numbered 1 or 2 to months numbered 13 and 14 of previous year
            if (iMonth < 3)
            {
                iMonth += 12;
                iYear--;
            }

            int ij_temp1 = iYear / 100;

            // Valid for reforms of Gregorian calendar beginning 1800-03-01
            int ij_temp2 = (2 - ij_temp1 + ij_temp1 / 4);

            // Integer division truncates each term; with years 1800–2199 every operand is
            // positive, so truncation acts as floor, and 36525 * 6915 still fits in an int.
            // Example: 2000-01-01 12h becomes month 13 of 1999: 2452653 + 428 + 1 - 13 - 1524 +
            // 0.5 - 0.5 = 2451545.0.
            double dLocalJulianDay = 36525 * (iYear + 4716) / 100 +
                306 * (iMonth + 1) / 10 + iDay + ij_temp2 - 1524 + dHours / 24.0 - 0.5;

            return SetLocalJulianDay(dLocalJulianDay);
        }

        public bool SetLocalJulianDay(double dLocalJulianDay)
        {
            // Check boundaries
            // range is 1800-03-01 0:00:00.00 to 2199-12-31 23:59:59.99
            if (dLocalJulianDay < (2378496.5) || dLocalJulianDay > (2524593.49999999937))
                return false;

            if (m_dLocalJulianDay != dLocalJulianDay)
            {
                m_dLocalJulianDay = dLocalJulianDay;
                m_bModified = true;
                m_bDateChanged = true; // signals that Julian Date was modified
                FireChangedEvent();
            }

            return true;
        }

        public double Azimuth
        {
            get
            {
                UpdateIfModified();
                return m_dAzimuth;
            }
        }

        public double Altitude
        {
            get
            {
                UpdateIfModified();
                return m_dAltitude;
            }
        }

        public double FastAltitude
        {
            get
            {
                // Only calculate cached values if the date has changed
                if (m_bDateChanged)
                {
                    // Everything in this block depends only on the universal Julian day, so it is
                    // cached. Latitude and longitude are applied below on every read, which is why
                    // changing them does not set m_bDateChanged.
                    double t = JulianDay - 2451545.0;

                    // Julian centuries and their powers
                    double t1 = t / 36525.0;
                    double t2 = t1 * t1;
                    double t3 = t1 * t2;

                    // mean longitude of the Sun
                    double l0 = CLBPSunHelpers.Unwind(280.46646 + 36000.76983 * t1 + 0.0003032 * t2);

                    // correction angle for nutation and aberration
                    double c = 125.04 - 1934.136 * t1;

                    // true longitude
                    double l = l0 - 0.00569 - 0.00478 * CLBPSunHelpers.Sin(c);

                    // Get sine and cosine of l
                    double sinl = CLBPSunHelpers.Sin(l);
                    double cosl = CLBPSunHelpers.Cos(l);

                    // sidereal time at Greenwich
                    double dGreenwichSiderealTime = 280.46061837 + 360.98564736629 * t +
                        0.000387933 * t2 - (t3 / 38710000.0);

                    // Declination
                    double sd = CLBPSunHelpers.ArcSin(sinl * CLBPSunHelpers.SinObliquity);

                    // Right ascension
                    m_dRightAscension = CLBPSunHelpers.Unwind(CLBPSunHelpers.ArcTan2(sinl * CLBPSunHelpers.CosObliquity, cosl));

                    // Store Sin & Cos of Declination
                    m_dSinDeclination = CLBPSunHelpers.Sin(sd);
                    m_dCosDeclination = CLBPSunHelpers.Cos(sd);

                    // sidereal time at Greenwich
                    m_dGreenwichSiderealTime = CLBPSunHelpers.Unwind(dGreenwichSiderealTime);

                    // Cleared only after all cached values are stored.
                    m_bDateChanged = false;
                }

                // The following code uses the cached values (cheap) and
                // calculates the altitude of the sun from the cached values
                // and the value of Greenwich sidereal time.

                double dHourAngle = CLBPSunHelpers.Cos(m_dGreenwichSiderealTime + m_dLongitude - m_dRightAscension);

                return CLBPSunHelpers.ArcSin(m_dSinLatitude * m_dSinDeclination + m_dCosLatitude * m_dCosDeclination * dHourAngle);
            }
        }

        public double JulianDay
        {
            // Converts local time to universal time by removing zone and daylight offsets.
            // Example: local 2451545.0, zone -8, daylight 60 min gives 2451545.0 + 7/24 ≈
            // 2451545.2917.
            get { return m_dLocalJulianDay - (m_dLocalTimeZoneHours + m_iLocalDaylightMinutes / 60.0) / 24.0; }
        }

        public double LocalJulianDay
        {
            get { return m_dLocalJulianDay; }
        }

        public double TimeZoneHours
        {
            get { return m_dLocalTimeZoneHours; }
        }

        public int DaylightSavingMinutes
        {
            get { return m_iLocalDaylightMinutes; }
        }

        public void LocalDateTime(out int iYear, out int iMonth, out int iDay, out double dHours)
        {
            // this formula only works for dates on or after 1 march, -4800 (i.e. 4801 BC).
            double dJD = m_dLocalJulianDay + 0.5;
            int ij_temp1 = (int)CLBPSunHelpers.Int(dJD);

            int ij_temp2 = (ij_temp1 * 100 - 186721625) / 3652425;
            ij_temp1 = ij_temp1 + 1 + ij_temp2 - ij_temp2 / 4 + 1524;

            int ij_temp3 = (ij_temp1 * 100 - 12210) / 36525;
            int ij_temp4 = 365 * ij_temp3 + ij_temp3 / 4;

            int c = 10000 * (ij_temp1 - ij_temp4) / 306001;
            iDay = ij_temp1 - ij_temp4 - (306001 * c / 10000);
            iMonth = (c < 14 ? c - 1 : c - 13);
            iYear = (iMonth > 2 ? (ij_temp3 - 4716) : (ij_temp3 - 4715));

            dHours = CLBPSunHelpers.Frac(dJD) * 24.0;

            // Make sure the answer rounds down instead of up
            dHours += 0.00000001;
        }


        public static int DaysInMonth(int month, int year)
        {
            // Check for a leap year if the month is February
            if (2 == month && CLBPSunHelpers.IsLeapYear(year))
                return 29;

            // Index 0 is a placeholder so months 1–12 index directly; other months throw
            // IndexOutOfRangeException.
            return m_tab[month];
        }

        protected void UpdateIfModified()
        {
            if (!m_bModified)
                return;

            // Julian Centuries and Nutations
            double jd = JulianDay - 2451545.0;
            double t = jd / 36525.0;

            double t2 = t * t;
            double t3 = t * t2;

            // Geometric Mean Longitude of the Sun
            double gml = 280.46646 + 36000.76983 * t + 0.0003032 * t2;

            // Mean Anomaly of the sun
            double anom = 357.52911 + 35999.05029 * t - 0.0001537 * t2;

            // Solar Equation of the centre
            double ec = CLBPSunHelpers.Sin(anom * 3) * 0.000289 +
                CLBPSunHelpers.Sin(anom * 2) * (0.019993 - 0.000101 * t) + CLBPSunHelpers.Sin(anom) * (1.914602 - 0.004817 * t - 0.000014 * t2);

            // True longitude
            double true_long = CLBPSunHelpers.Unwind(gml + ec) - 0.00569;

            // Get sine and cosine of true longitude
            double sl = CLBPSunHelpers.Sin(true_long);
            double cl = CLBPSunHelpers.Cos(true_long);

            // Right Ascension
            double rightAscension = CLBPSunHelpers.Unwind(CLBPSunHelpers.ArcTan2(sl * CLBPSunHelpers.CosObliquity, cl));

            // Sun declination
            double sunDec = CLBPSunHelpers.ArcSin(sl * CLBPSunHelpers.SinObliquity);

            double tn = CLBPSunHelpers.Tan(sunDec);

            double gmct = CLBPSunHelpers.Unwind(280.46061837 + 360.98564736629 * jd +
                0.000387933 * t2 - t3 / 38710000.0);
            // Longitude is added, so east longitudes are positive and west negative.
            double hourangle = gmct + m_dLongitude - rightAscension;

            // Cos and sin of latitude
            double s_lat = CLBPSunHelpers.Sin(m_dLatitude);
            double c_lat = CLBPSunHelpers.Cos(m_dLatitude);

            // Cos and sin of hour angle
            double sh = CLBPSunHelpers.Sin(hourangle);
            double ch = CLBPSunHelpers.Cos(hourangle);

            // Calculate azimuth and altitude
            m_dAzimuth = CLBPSunHelpers.Unwind(180.0 + CLBPSunHelpers.ArcTan2(
                sh, ch * s_lat - tn * c_lat));
            m_dAltitude = CLBPSunHelpers.ArcSin(s_lat * CLBPSunHelpers.Sin(sunDec) +
                c_lat * CLBPSunHelpers.Cos(sunDec) * ch);

            // Cleared only after both results are stored, so an exception above leaves the values
            // to be recomputed on the next read.
            m_bModified = false;
        }

        // Private fields

        double m_dLatitude;
        double m_dLongitude;

        double m_dLocalJulianDay;
        double m_dLocalTimeZoneHours;
        int m_iLocalDaylightMinutes;

        double m_dAzimuth;
        double m_dAltitude;
        bool m_bModified;

        // Cached values.
        double m_dRightAscension;
        double m_dSinDeclination;
        double m_dCosDeclination;
        double m_dGreenwichSiderealTime;
        bool m_bDateChanged;
        double m_dSinLatitude;
        double m_dCosLatitude;

        // Static values

        static int[] m_tab = { 0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

        // Events
        public event EventHandler Changed;

        protected virtual void FireChangedEvent()
        {
            // Handlers run synchronously, after the new state is stored.
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    // RDK Wrapper for CLBPSun...

    public class CRhRdkSunEngine : CLBPSun
    {
        public CRhRdkSunEngine()
        {
            // Defaults to off with 60 minutes ready for when it is switched on.
            SetDaylightSaving(false, 60);
        }

        public void DaylightSaving(out bool bOn, out int iMins)
        {
            bOn = m_bDaylightOn;
            iMins = m_iDaylightMins;
        }

        public void SetDaylightSaving(bool bOn, int iMins)
        {
            // Minutes are kept even while daylight saving is off, so turning it back on restores
            // the previous amount.
            m_iDaylightMins = iMins;
            m_bDaylightOn = bOn;

            // The base class only sees the offset in effect: zero when off.
            SetDaylightSavingMinutes(bOn ? iMins : 0);
        }

        int m_iDaylightMins;
        bool m_bDaylightOn;
    }
}
