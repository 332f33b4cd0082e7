namespace TallaVel
{
    using System;
    using System.Runtime.InteropServices;
    
    /// <summary>Provides static utility methods for ActiveReality that are nxt specific.</summary>
    /// <remarks>StaticClass.</remarks>
    public partial struct ArNxtUtil
    {
        #region Nested Types

        /// <summary>
        /// Standard GDI raster operation codes, passed through as BitBlt's final argument.
        /// </summary>
        public enum kBitBltRasterOperation
        {
            kWHITENESS = 0xFF0062,
            kBLACKNESS = 0x000042,
            kDSTINVERT = 0x550009,
            kPATINVERT = 0x5A0049,
            kPATPAINT = 0xfb0a09,
            kPATCOPY = 0xF00021,
            kMERGEPAINT = 0xBB0226,
            kMERGECOPY = 0xC000CA,
            kNOTSRCERASE = 0x1100A6,
            kNOTSRCCOPY = 0x330008,
            kSRCERASE = 0x440328,
            kSRCINVERT = 0x660046,
            kSRCAND = 0x8800C6,
            kSRCPAINT = 0xEE0086,
            kSRCCOPY = 0xCC0020
        }

        #endregion Nested Types

        #region Fields

        /// <summary>
        /// Opened lazily on first use and kept open, because each line is flushed rather than the
        /// file being closed.
        /// </summary>
        private static System.IO.StreamWriter m_WriteToThumbnailLogFileStream;

        #endregion Fields

        /// <summary>Is the control key down.</summary>
        /// <value>The is control key down.</value>
        /// <remarks>Property.</remarks>
        public static bool IsControlKeyDown
        {
            [return: MarshalAs(UnmanagedType.U1)]

            get
            {
                // GetKeyState sets the high bit, which makes the short negative, while the key is
                // down. The low toggle bit is ignored.
                bool bReturn = Win32.GetKeyState(0x11) < 0;       
                return bReturn;
            }
        }

        /// <summary>Is the shift key down.</summary>
        /// <value>The is shift key down.</value>
        /// <remarks>Property.</remarks>
        public static bool IsShiftKeyDown
        {
            [return: MarshalAs(UnmanagedType.U1)]

            get
            {
                bool bReturn = Win32.GetKeyState(0x10) < 0;
                return bReturn;
            }
        }

        /// <summary>Is the alt key down.</summary>
        /// <value>The is alt key down.</value>
        /// <remarks>Property.</remarks>
        public static bool IsAltKeyDown
        {
            [return: MarshalAs(UnmanagedType.U1)]
            
            get
            {
                bool bReturn = Win32.GetKeyState(0x12) < 0;
                return bReturn;
            }
        }

        /// <summary>Is the left mouse button down.</summary>
        /// <value>The is left mouse down.</value>
        /// <remarks>Property.</remarks>
        public static bool IsLeftMouseDown
        {
            [return: MarshalAs(UnmanagedType.U1)]

            get
            {
                bool bReturn = Win32.GetKeyState(0x01) < 0;
                return bReturn;
            }
        }

        /// <summary>Is the middle mouse button down.</summary>
        /// <value>The is middle mouse down.</value>
        /// <remarks>Property.</remarks>
        public static bool IsMiddleMouseDown
        {
            [return: MarshalAs(UnmanagedType.U1)]

            get
            {
                bool bReturn = Win32.GetKeyState(0x04) < 0;
                return bReturn;
            }
        }

        /// <summary>Is the right mouse button down.</summary>
        /// <value>The is right mouse down.</value>
        /// <remarks>Property.</remarks>
        public static bool IsRightMouseDown
        {
            [return: MarshalAs(UnmanagedType.U1)]

            get
            {
                bool bReturn = Win32.GetKeyState(0x02) < 0;
                return bReturn;
            }
        }

        /// <summary>Double min.</summary>
        /// <value>The double minimum.</value>
        /// <remarks>Property.</remarks>
        public static double DoubleMin
        {
            get
            {
                // The smallest positive normalized double, not double.MinValue (the most negative
                // value) or double.Epsilon (a subnormal).
                return 2.2250738585072014e-308;
            }
        }

        /// <summary>Double max.</summary>
        /// <value>The double max.</value>
        /// <remarks>Property.</remarks>
        public static double DoubleMax
        {
            get
            {
                return double.MaxValue;
            }
        }

        /// <summary>Double epsilon.</summary>
        /// <value>The double epsilon.</value>
        /// <remarks>Property.</remarks>
        public static double DoubleEpsilon
        {
            get
            {
                // This is 2^-52, the gap between 1.0 and the next double. It is not .NET's
                // double.Epsilon.
                return 2.220446049250313e-16;
            }
        }

        /// <summary>Float min.</summary>
        /// <value>The float minimum.</value>
        /// <remarks>Property.</remarks>
        public static float FloatMin
        {
            get
            {
                // The smallest positive normalized float, not float.MinValue.
                return 1.1754944e-38f;
            }
        }

        /// <summary>Float max.</summary>
        /// <value>The float max.</value>
        /// <remarks>Property.</remarks>
        public static float FloatMax
        {
            get
            {
                return float.MaxValue;
            }
        }

        /// <summary>Float epsilon.</summary>
        /// <value>The float epsilon.</value>
        /// <remarks>Property.</remarks>
        public static float FloatEpsilon
        {
            get
            {
                // This is 2^-23, the gap between 1.0 and the next float.
                return 1.1920929e-07f;
            }
        }

        /// <summary>Int min.</summary>
        /// <value>The int minimum.</value>
        /// <remarks>Property.</remarks>
        public static int IntMin
        {
            get
            {
                return int.MinValue;
            }
        }

        /// <summary>Int max.</summary>
        /// <value>The int max.</value>
        /// <remarks>Property.</remarks>
        public static int IntMax
        {
            get
            {
                return int.MaxValue;
            }
        }

        /// <summary>bit blit.</summary>
        /// <param name="gDest">Destination for the graphics.</param>
        /// <param name="iXDest">The destination x.</param>
        /// <param name="iYDest">The destination y.</param>
        /// <param name="iWidth">Width of the image.</param>
        /// <param name="iHeight">Height of the image.</param>
        /// <param name="hBitmapSrc">The bitmap source.</param>
        /// <param name="iXSrc">The source x.</param>
        /// <param name="iYSrc">The source y.</param>
        /// <remarks>Static Method.</remarks>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool BitBlt(System.Drawing.IDeviceContext gDest, int iXDest, int iYDest, int iWidth, int iHeight, ValueType hBitmapSrc, int iXSrc, int iYSrc)
        {
            // Defaults the raster operation to a plain source copy.
            return BitBlt(gDest, iXDest, iYDest, iWidth, iHeight, hBitmapSrc, iXSrc, iYSrc, (uint)kBitBltRasterOperation.kSRCCOPY);
        }

        /// <summary>
        /// Logging is on only while the log file already exists on the desktop. Deleting the file
        /// turns logging off for later calls, and null or empty messages are dropped.
        /// </summary>
        private static void WriteToThumbnailLogFile(string @string)
        {
            if (System.IO.File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) +
                                      "\\Flamingo nXt ThumbnailFromFile.log"))
            {
                if (!string.IsNullOrEmpty(@string))
                {
                    if (null == m_WriteToThumbnailLogFileStream)
                    {
                        // CreateText truncates, so the file holds only this process's lines after
                        // the first write.
                        m_WriteToThumbnailLogFileStream =
                            System.IO.File.CreateText(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) +
                                                      "\\Flamingo nXt ThumbnailFromFile.log");
                    }

                    if (m_WriteToThumbnailLogFileStream != null)
                    {
                        m_WriteToThumbnailLogFileStream.WriteLine(@string);

                        // Flushes each line so the log survives an abrupt exit, since the stream
                        // is never closed here.
                        m_WriteToThumbnailLogFileStream.Flush();
                    }
                }
            }
        }
    }
}
