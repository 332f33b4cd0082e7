/*
 * Evaluates a custom texture by converting it to a bitmap texture and passing each color lookup to
 * that bitmap's own evaluator. Both objects are owned by this instance and released in Dispose.
 */
using System.Windows;
using Flamingo.ViewModel;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Render;
using RhinoWindows.Controls;
using Rhino.UI;
using Rhino.UI.Controls;

namespace Flamingo
{
	#region TextureEvaluator

	internal class FlamingoRenderTextureEvaluator : TextureEvaluator
	{
		RenderTexture m_bitmap_texture;
		TextureEvaluator m_texture_evaluator;

		public FlamingoRenderTextureEvaluator(FlamingoRenderTexture texture, RenderTexture.TextureEvaluatorFlags evaluatorFlags)
			: base(evaluatorFlags)
		{
			m_bitmap_texture = texture.ToBitmapTexture();
			m_texture_evaluator = m_bitmap_texture.CreateEvaluator(evaluatorFlags);
		}

		/// <summary>
		/// Releases the evaluator before the bitmap texture it was created from. Nulling both
		/// fields makes GetColor fall back to white afterwards.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (m_texture_evaluator != null)
				m_texture_evaluator.Dispose(); m_texture_evaluator = null;

			if (m_bitmap_texture != null)
				m_bitmap_texture.Dispose(); m_bitmap_texture = null;

			base.Dispose(disposing);
		}

		public override Color4f GetColor(Point3d uvw, Vector3d duvwdx, Vector3d duvwdy)
		{
			if (m_texture_evaluator != null)
				return m_texture_evaluator.GetColor(uvw, duvwdx, duvwdy);

			// Used once the inner evaluator has been disposed.
			return Color4f.White;
		}
	}

	#endregion
}
