/*
 * Declares callback signatures for class-creation errors, general exceptions and per-type
 * progress; the class holds no state.
 */
using System;
using System.Windows.Forms;

namespace Hosting
{
	class ExtractFormAndUserControlBitmaps
    {

		public ExtractFormAndUserControlBitmaps ()
		{
		}

		public delegate void ErrorCreatingClassEvent( string s, Exception e );
		public delegate void GeneralExceptionEvent( Exception e );
		public delegate void ProgressEvent(Type type);
    }
}
