/*
 * Static helpers that report whether modifier keys and mouse buttons are down, give numeric limits
 * for double, float and int, name raster-operation codes for a BitBlt call, and write an optional
 * text log on the desktop. The input properties query key state on every access instead of caching
 * it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TallaVel {
	public partial struct ArNxtUtil {
		/// <summary>
		/// A negative result means the high bit is set, which is read as the key being down. Every
		/// key and mouse property below uses the same test.
		/// </summary>
		static public bool IsControlKeyDown {
			get {
				bool flag = Module1.GetKeyState(Convert.ToInt32(System.Windows.Forms.Keys.ControlKey)) < 0;
				return flag;
			}
		}

		static public bool IsShiftKeyDown {
			get {
				bool flag = Module1.GetKeyState(Convert.ToInt32(System.Windows.Forms.Keys.ShiftKey)) < 0;
				return flag;
			}
		}

		static public bool IsAltKeyDown {
			get {
				// Keys.Menu is the key code for Alt.
				bool flag = Module1.GetKeyState(Convert.ToInt32(System.Windows.Forms.Keys.Menu)) < 0;
				return flag;
			}
		}

		static public bool IsLeftMouseDown {
			get {
				bool flag = Module1.GetKeyState(Convert.ToInt32(System.Windows.Forms.Keys.LButton)) < 0;
				return flag;
			}
		}

		static public bool IsMiddleMouseDown {
			get {
				bool flag = Module1.GetKeyState(Convert.ToInt32(System.Windows.Forms.Keys.MButton)) < 0;
				return flag;
			}
		}

		static public bool IsRightMouseDown {
			get {
				bool flag = Module1.GetKeyState(Convert.ToInt32(System.Windows.Forms.Keys.RButton)) < 0;
				return flag;
			}
		}

		/// <summary>
		/// The smallest positive normalized double, not the most negative value, which is
		/// double.MinValue.
		/// </summary>
		static public double DoubleMin {
			get {
				return 2.2250738585072014E-308;
			}
		}

		static public double DoubleMax {
			get {
				return 1.7976931348623157E+308;
			}
		}

		/// <summary>
		/// The gap between 1.0 and the next larger double. This differs from double.Epsilon, which
		/// is the smallest subnormal value.
		/// </summary>
		static public double DoubleEpsilon {
			get {
				return 2.2204460492503131E-16;
			}
		}

		/// <summary>
		/// The smallest positive normalized float, not float.MinValue.
		/// </summary>
		static public System.Single FloatMin {
			get {
				return 1.17549435E-38F;
			}
		}

		static public System.Single FloatMax {
			get {
				return 3.40282347E+38F;
			}
		}

		/// <summary>
		/// The gap between 1.0f and the next larger float, unlike float.Epsilon.
		/// </summary>
		static public System.Single FloatEpsilon {
			get {
				return 1.1920929E-07F;
			}
		}

		static public int IntMin {
			get {
				return -2147483648;
			}
		}

		static public int IntMax {
			get {
				return 2147483647;
			}
		}

		/// <summary>
		/// kSRCCOPY equals the 13369376 that the short BitBlt overload passes.
		/// </summary>
		public enum kBitBltRasterOperation
		{
			kWHITENESS = 16711778,
			kBLACKNESS = 66,
			kDSTINVERT = 5570569,
			kPATINVERT = 5898313,
			kPATPAINT = 16452105,
			kPATCOPY = 15728673,
			kMERGEPAINT = 12255782,
			kMERGECOPY = 12583114,
			kNOTSRCERASE = 1114278,
			kNOTSRCCOPY = 3342344,
			kSRCERASE = 4457256,
			kSRCINVERT = 6684742,
			kSRCAND = 8913094,
			kSRCPAINT = 15597702,
			kSRCCOPY = 13369376
		}

		/// <summary>
		/// Forwards to the full overload with 13369376U, the same value as kSRCCOPY, so the source
		/// bits are copied directly to the destination.
		/// </summary>
		static public bool BitBlt(System.Drawing.IDeviceContext gDest, System.Int32 iXDest, System.Int32 iYDest, System.Int32 iWidth, System.Int32 iHeight, ValueType hBitmapSrc, System.Int32 iXSrc, System.Int32 iYSrc) {
			return ArNxtUtil.BitBlt(gDest, iXDest, iYDest, iWidth, iHeight, hBitmapSrc, iXSrc, iYSrc, 13369376U);
		}

		/// <summary>
		/// Created lazily by WriteToThumbnailLogFile and reused for every later line.
		/// </summary>
		private static StreamWriter m_WriteToThumbnailLogFileStream;

		/// <summary>
		/// Writes only when the log file already exists on the desktop and the message is
		/// non-empty. On the first write, File.CreateText truncates that file, so earlier contents
		/// are replaced. Flushing after each line keeps the file current even if the writer is
		/// never closed.
		/// </summary>
		static private void WriteToThumbnailLogFile(System.String @string) {
			bool flag = File.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "\\Flamingo nXt ThumbnailFromFile.log") && !(System.String.IsNullOrEmpty(@string));
			if (flag) {
				if (null == ArNxtUtil.m_WriteToThumbnailLogFileStream) {
					ArNxtUtil.m_WriteToThumbnailLogFileStream = File.CreateText(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "\\Flamingo nXt ThumbnailFromFile.log");
				}
				if (null != ArNxtUtil.m_WriteToThumbnailLogFileStream) {
					ArNxtUtil.m_WriteToThumbnailLogFileStream.WriteLine(@string);
					ArNxtUtil.m_WriteToThumbnailLogFileStream.Flush();
				}
			}
		}
	}
}
