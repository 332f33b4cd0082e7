/*
 * Holds process-wide render limits as static state, a constraint mode plus time and pass values,
 * kept separately for the render and the render window, and wraps a document view whose
 * StartRaytracing returns 0 directly without calling its base.
 */
using System.Xml.Xsl;
using System.Xml.XPath;

using Rhino;
using Rhino.DocObjects;
using Rhino.Commands;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Render;
using TallaVel;

namespace FlamingoNXtNet
{
	public class CFlamingoNXtArView : MArView
	{
		public static int RenderConstraint
		{
			get { return g_render_constraint; }
			set { g_render_constraint = value; }
		}
		public static uint RenderConstraintTime { get; set; }
		public static uint RenderConstraintPasses { get; set; }
		public static int RenderWindowConstraint
		{
			get { return g_render_window_constraint; }
			set { g_render_window_constraint = value; }
		}
		public static uint RenderWindowConstraintTime { get; set; }
		public static uint RenderWindowConstraintPasses { get; set; }

		/// <summary>
		/// RenderConstraint and RenderWindowConstraint are plain ints, so they accept values
		/// outside these three.
		/// </summary>
		public enum RenderCostraint : int
		{
			None = 0,
			Time = 2,
			Passes = 4
		}
		static int g_render_constraint = 0;
		static int g_render_window_constraint = 0;

		public delegate int RatraceNotifyEvent(MArRaytraceNotify pNotify);

		/// <summary>
		/// RenderConstraintTime is not set here and keeps the default 0, like the other five.
		/// </summary>
		static CFlamingoNXtArView()
		{
			RenderWindowConstraintPasses = 0;
			RenderWindowConstraintTime = 0;
			RenderConstraintPasses = 0;
		}
		public CFlamingoNXtArView(CFlamingoNXtArDoc pDoc) : base(pDoc)
		{
		}
    public override int StartRaytracing(bool inScriptMode)
    {
      return 0;
    }
    protected override void Dispose(bool value)
    {
      base.Dispose(value);
    }
	}
}
