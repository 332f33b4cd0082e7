/*
 * Holds no state; Initialize always returns true, marshalled as a one-byte boolean.
 */
using System.Runtime.InteropServices;

namespace TallaVel
{
    public class CMArNxt
    {
        public CMArNxt()
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Initialize()
        {
            return true;
        }
    }
}
