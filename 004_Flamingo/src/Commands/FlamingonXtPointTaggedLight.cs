/*
 * Lets the user re-aim an existing light object's direction and, for spot lights, its beam angle,
 * and stores the result in the light's Flamingo user data. The run starts from a serial number
 * left in ObjectSerialNumber, finds the object and its user data, then asks for a direction with
 * CGetSpotOrDiffuseDirection. Only for a spot light with a valid drawn circle does it then ask for
 * the beam angle with CGetSpotCircle, which is based on the circle moved to the new direction. The
 * changes are written to a duplicate of the user data, which is then attached to the object.
 */
using Rhino;
using Rhino.DocObjects;
using Rhino.UI;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Globalization;
using Flamingo.Geometry;
using Flamingo.Windows.Legacy;

namespace Flamingo.Commands
{
	[Guid("c00e240f-3e42-4edd-9b2b-232992ccfe88")]
	public class FlamingonXtPointTaggedLight : FlamingoCommand
	{
		private static FlamingonXtPointTaggedLight g_instance;

		/// <summary>
		/// Serial number of the light object to edit, set outside this command before it runs; it
		/// is read once per run.
		/// </summary>
		internal static uint ObjectSerialNumber;

		public FlamingonXtPointTaggedLight() : base(true, true)
		{
			g_instance = this;
		}

		///<summary>The only instance of this command.</summary>
		public static FlamingonXtPointTaggedLight Instance => g_instance;

		///<returns>The command name as it appears on the Rhino command line.</returns>
		public override string EnglishName => LOC.COMMANDNAME("FlamingoPointTaggedLights");

		protected override Rhino.Commands.Result FlamingoRunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
		{
			var serialNumber = ObjectSerialNumber;
			// Reset before the lookup, so a later run that was not handed a fresh serial number
			// cannot pick up this stale one.
			ObjectSerialNumber = 0;
			var obj = doc.Objects.Find(serialNumber);
			if ((null == obj) || obj.IsDeleted)
			{
				RhinoApp.WriteLine(Localization.LocalizeString("This command can only be run by the light browser", this, 7));
				return Rhino.Commands.Result.Cancel;
			}

			if (obj.IsReference)
			{
				RhinoApp.WriteLine(Localization.LocalizeString("Can not modify reference objects", this, 8));
				return Rhino.Commands.Result.Cancel;
			}

			var userdata = FlamingoLightUserData.GetFlamingoUserData(obj);
			if (null == userdata)
			{
				RhinoApp.WriteLine(Localization.LocalizeString("Selected light user data is missing light definition", this, 9));
				return Rhino.Commands.Result.Cancel;
			}

			var objectColor = obj.Attributes.DrawColor(obj.Document);
			using (var light = userdata.GetFlamingoLight())
			{
				if (null == light)
				{
					RhinoApp.WriteLine(Localization.LocalizeString("Selected light user data is missing light definition", this, 10));
					return Rhino.Commands.Result.Cancel;
				}

				// The bounding box center becomes the base point of the direction prompt, and its
				// diagonal sets the default arrow length.
				var bbox = obj.Geometry.GetBoundingBox(true);
				if (!bbox.IsValid)
				{
					RhinoApp.WriteLine(Localization.LocalizeString("Error computing light object centroid", this, 11));
					return Rhino.Commands.Result.Cancel;
				}

				TaggedLightObjectDrawing drawing;
				// Drawing may come back null; the getter is then given no points and an unset
				// circle, so it falls back to a plain direction line.
				FlamingoNXtLightTaggedObjectDisplayConduit.GetLightPoints(obj, light, userdata, out drawing);
				var directionGetter = new CGetSpotOrDiffuseDirection(objectColor, userdata, bbox, drawing?.Points, drawing?.Circle ?? Rhino.Geometry.Circle.Unset);
				// Get light direction and test for cancel
				directionGetter.GetDirection();
				var beamAngle_degrees = 0.0;
				var rc = directionGetter.CommandResult();
				if (rc!= Rhino.Commands.Result.Success)
					return rc;

				// The beam prompt is used only for spot lights that have a valid circle. For any
				// other light, beamAngle_degrees stays 0 and the stored light definition is left
				// as it was.
				if ((null != drawing) && drawing.Circle.IsValid && (FlamingoLightDistribution.Spot == light.Distribution))
				{
					// Moves the circle so that it sits one direction vector beyond the first light
					// point, lying in the plane normal to the new direction, and keeps its radius.
					drawing.Circle = new Rhino.Geometry.Circle(new Rhino.Geometry.Plane(drawing.Points[0] + directionGetter.Direction, directionGetter.Direction), drawing.Circle.Radius);
					beamAngle_degrees = light.Beam;

					Rhino.Geometry.Point3d basePoint;
					directionGetter.TryGetBasePoint(out basePoint);
					var angleGetter = new CGetSpotCircle(objectColor, basePoint, drawing.Circle, userdata);
					rc = angleGetter.GetBeamAngle();
					if (rc == Rhino.Commands.Result.Success)
					{
						beamAngle_degrees = angleGetter.BeamAngle;
						// A beam angle outside the open range (0, 180) turns a successful pick
						// into a failure, and nothing is saved.
						if ((beamAngle_degrees <= 0.0) || (beamAngle_degrees >= 180.0))
						{
							rc = Rhino.Commands.Result.Failure;
						}
					}
				}

				if (rc != Rhino.Commands.Result.Success)
					return rc;

				// Edits go to a duplicate of the user data, and the duplicate is then attached to
				// the object.
				var newUserdata = userdata.Duplicate<FlamingoLightUserData>();
				newUserdata.Direction = directionGetter.Direction;
				if (beamAngle_degrees > 0)
				{
					light.Beam = (float)beamAngle_degrees;
					newUserdata.SetFlamingoLight(light);
				}

				newUserdata.AttachTo(obj);

				doc.Views.Redraw();
			}

			return Rhino.Commands.Result.Success;
		}
		#region Private support classes
		/// <summary>
		/// A point getter for the light direction. The default direction is either toward the
		/// light's drawn circle or taken from the stored direction.
		/// </summary>
		private class CGetSpotOrDiffuseDirection : Rhino.Input.Custom.GetPoint
		{
			private readonly Rhino.Geometry.Point3d m_pt_default_direction = Rhino.Geometry.Point3d.Unset;
			private Rhino.Geometry.Point3d m_pt_direction = Rhino.Geometry.Point3d.Unset;
			private readonly Rhino.Collections.Point3dList m_default_points;
			private Rhino.Geometry.Circle m_default_circle = Rhino.Geometry.Circle.Unset;
			/// <summary>
			/// The arrow length kept for picked points, so that the distance of a pick does not
			/// change how long the direction is.
			/// </summary>
			private readonly double m_vector_len;
			private readonly Color m_object_color = Color.Black;

			/// <summary>
			/// The direction is the chosen end point minus the base point, so its length is the
			/// arrow length, not a unit vector.
			/// </summary>
			public Rhino.Geometry.Vector3d Direction
			{
				get
				{
					Rhino.Geometry.Point3d pt;
					TryGetBasePoint(out pt);
					return m_pt_direction - pt;
				}
			}

			public CGetSpotOrDiffuseDirection(Color objectColor, FlamingoLightUserData ud, Rhino.Geometry.BoundingBox bbox, Rhino.Collections.Point3dList defaultPoints, Rhino.Geometry.Circle defaultCircle)
			{
				m_default_circle = defaultCircle;
				m_default_points = defaultPoints;
				m_object_color = objectColor;
				var pt_base = bbox.Center;
				SetBasePoint(pt_base, true);



				if (m_default_circle.IsValid)
				{
					// With a circle, the arrow reaches from the bbox center to the circle's
					// center.
					m_vector_len = (m_default_circle.Center - pt_base).Length;
				}

				var direction = (m_default_circle.IsValid) ?
					m_default_circle.Center - pt_base :
					Rhino.Geometry.Vector3d.Unset;

				if (!m_default_circle.IsValid)
				{
					// With no circle, the stored direction is used, or -Z if there is no user
					// data. It is scaled to the bbox diagonal: with a diagonal of 10 and no user
					// data, the default end point is center + (0, 0, -10).
					direction = (null == ud) ?
						new Rhino.Geometry.Vector3d(0, 0, -1) :
						ud.Direction;
					direction.Unitize();
					direction *= bbox.Diagonal.Length;
				}

				// Covers a circle whose center lies on the base point, which gives a length of
				// zero, and the case with no circle.
				if (m_vector_len <= 0)
				{
					m_vector_len = direction.Length;
				}

				m_pt_default_direction = pt_base + direction;
				m_pt_direction = new Rhino.Geometry.Point3d(m_pt_default_direction);

				// Accepting nothing lets Enter keep the default direction.
				AcceptNothing(true);
				DrawLineFromPoint(pt_base, false);
			}

			public Rhino.Commands.Result GetDirection()
			{
				SetCommandPrompt(Localization.LocalizeString("Light direction", this, 12));
				Get();
				var rc = CommandResult();
				if (rc != Rhino.Commands.Result.Success)
					return rc;

				switch (Result())
				{
					case Rhino.Input.GetResult.Nothing:
					case Rhino.Input.GetResult.String:
						m_pt_direction = new Rhino.Geometry.Point3d(m_pt_default_direction);
						break;
					// Only the direction of a picked point is used. With base (0,0,0),
					// m_vector_len 5 and a pick at (0,0,-2), the stored end point becomes
					// (0,0,-5).
					case Rhino.Input.GetResult.Point:
						if (m_vector_len > 0)
						{
							Rhino.Geometry.Point3d basePoint;
							TryGetBasePoint(out basePoint);
							var direction = Point() - basePoint;
							direction.Unitize();
							m_pt_direction = basePoint + direction * m_vector_len;
						}
						else
						{
							m_pt_direction = Point();
						}
						break;
				}

				return rc;
			}

			protected override void OnDynamicDraw(Rhino.Input.Custom.GetPointDrawEventArgs e)
			{
				base.OnDynamicDraw(e);
				var drawPipeline = e.Display;
				Rhino.Geometry.Point3d pt_base;
				TryGetBasePoint(out pt_base);
				var tracking_color = Rhino.ApplicationSettings.AppearanceSettings.GetCurrentState().TrackingColor;
				if (!m_default_circle.IsValid)
				{
					drawPipeline.DrawLine(pt_base, m_pt_default_direction, tracking_color);
				}
				else
				{
					// With a circle, draws it and the lines from the first default point to each
					// of the other points.
					drawPipeline.DrawCircle(m_default_circle, tracking_color);
					if (null != m_default_points)
					{
						for (var i = 1; i < m_default_points.Count; i++)
						{
							drawPipeline.DrawLine(m_default_points[0], m_default_points[i], tracking_color);
						}
					}
				}

				if (!m_default_circle.IsValid)
					return;

				var drawColor = m_object_color;

				// cache variables for drawing long arrows
				var arrowDirection = e.CurrentPoint - pt_base;
				arrowDirection.Unitize();
				// The preview circle follows the cursor direction at the fixed arrow length and
				// keeps the default circle's radius.
				var arrowEndPoint = pt_base + arrowDirection * m_vector_len;
				var endArrowPlane = new Rhino.Geometry.Plane(arrowEndPoint, arrowDirection);
				drawPipeline.DrawCircle(new Rhino.Geometry.Circle(endArrowPlane, m_default_circle.Radius), drawColor);

				arrowDirection = endArrowPlane.XAxis;
				arrowDirection.Unitize();
				arrowDirection *= m_default_circle.Radius;
				// Rotating by a half pi four times reaches the circle at 0, 90, 180 and 270
				// degrees, and each of these quarter points gets a line from the base point.
				for (var i = 0; i < 4; i++)
				{
					drawPipeline.DrawLine(pt_base, arrowEndPoint + arrowDirection, drawColor);
					arrowDirection.Rotate(RhinoMath.HalfPI, endArrowPlane.Normal);
				}
			}
		}

		/// <summary>
		/// A point getter for the spot beam angle, which can be typed as a number or picked as a
		/// point on the plane of the beam circle.
		/// </summary>
		private class CGetSpotCircle : Rhino.Input.Custom.GetPoint
		{
			private double m_beam_angle;
			private Rhino.Geometry.Circle m_default_circle = Rhino.Geometry.Circle.Unset;
			private readonly Color m_object_color = Color.Black;


			public double BeamAngle => m_beam_angle;

			/// <summary>
			/// Repeats the prompt until a value is accepted or the user cancels. Rejected values
			/// print a message and ask again.
			/// </summary>
			public Rhino.Commands.Result GetBeamAngle()
			{
				var bLoop = true;
				while (bLoop)
				{
					Get();
					var rc = CommandResult();
					if (rc != Rhino.Commands.Result.Success)
						return rc;

					var getResult = Result();
					switch (getResult)
					{
						case Rhino.Input.GetResult.Nothing:
						case Rhino.Input.GetResult.String:
							// The constructor keeps m_beam_angle above zero, so Enter or a string
							// ends the loop and keeps the current angle.
							bLoop = (BeamAngle <= 0);
							break;
						case Rhino.Input.GetResult.Number:
							if (Number() <= 0.0)
							{
								RhinoApp.WriteLine(Localization.LocalizeString("Beam angle must be greater than 0.0", this, 13));
							}
							else if (Number() >= 180.0)
							{
								RhinoApp.WriteLine(Localization.LocalizeString("Beam angle must be less than 180.0", this, 14));
							}
							else
							{
								// A typed number is read as degrees and stored as radians.
								m_beam_angle = Convert.DegreeToRadian(Number());
								bLoop = false;
							}
							break;
						case Rhino.Input.GetResult.Point:
							Rhino.Geometry.Point3d basePoint;
							TryGetBasePoint(out basePoint);
							// The angle between the circle normal and the picked direction is a
							// half cone angle, so it is doubled. For example, a point π/4 radians
							// off the axis gives π/2.
							var angle = Rhino.Geometry.Vector3d.VectorAngle(m_default_circle.Normal, Point() - basePoint) * 2.0;
							if (angle <= 0.0)
							{
								RhinoApp.WriteLine(Localization.LocalizeString("Beam angle must be greater than 0.0", this, 15));
							}
							else if (angle >= 180.0)
							{
								RhinoApp.WriteLine(Localization.LocalizeString("Beam angle must be less than 180.0", this, 16));
							}
							else
							{
								m_beam_angle = angle;
								bLoop = false;
							}
							break;
					}
				}
				return CommandResult();
			}

			public CGetSpotCircle(Color objectColor, Rhino.Geometry.Point3d ptFrom, Rhino.Geometry.Circle defaultCircle, FlamingoLightUserData ud)
			{
				m_default_circle = defaultCircle;
				m_object_color = objectColor;
				SetCommandPrompt(Localization.LocalizeString("Beam angle", this, 17));
				SetBasePoint(ptFrom, true);
				DrawLineFromPoint(ptFrom, true);
				using (var light = (null == ud) ? null : ud.GetFlamingoLight())
				{
					if (null != light)
					{
						// The light's Beam is converted with RadianToDegree to give the default
						// number and the default string.
						var degrees = Convert.RadianToDegree(light.Beam);
						SetDefaultNumber(degrees);
						m_beam_angle = light.Beam;
						SetDefaultString(Convert.RadianToDegree(light.Beam).ToString(CultureInfo.InvariantCulture));
					}
					// With no light, or a beam that is not positive, the angle starts at 90
					// degrees, stored in radians.
					if (m_beam_angle <= 0)
					{
						m_beam_angle = RhinoMath.ToRadians(90);
					}
					// Picked points are held to the circle's plane, so the pick sets the radius of
					// the cone.
					Constrain(m_default_circle.Plane, false);
					// Enter is accepted only when there is an existing light whose beam it can
					// keep.
					AcceptNothing(null != light);
					AcceptNumber(true, true);
				}
			}

			protected override void OnDynamicDraw(Rhino.Input.Custom.GetPointDrawEventArgs e)
			{
				base.OnDynamicDraw(e);
				if (!m_default_circle.IsValid)
					return;

				var drawPipeline = e.Display;
				var color = Rhino.ApplicationSettings.AppearanceSettings.GetCurrentState().TrackingColor;
				drawPipeline.DrawCircle(m_default_circle, color);

				var arrowDirection = m_default_circle.Plane.XAxis * m_default_circle.Radius;
				var arrowFrom = m_default_circle.Center;
				Rhino.Geometry.Point3d pt_from;
				TryGetBasePoint(out pt_from);
				for (var i = 0; i < 4; i++)
				{
					drawPipeline.DrawLine(pt_from, arrowFrom + arrowDirection, color);
					arrowDirection.Rotate(RhinoMath.HalfPI, m_default_circle.Normal);
				}

				color = m_object_color;
				// Intersect cursor ray with plane of beam circle.

				var trace_line = new Rhino.Geometry.Line(pt_from, e.CurrentPoint);
				double rc;
				// A line parallel to the circle plane has no intersection, so no cursor circle is
				// drawn.
				if (!Rhino.Geometry.Intersect.Intersection.LinePlane(trace_line, m_default_circle.Plane, out rc))
					return;

				var pt_cursor_on_plane = m_default_circle.Plane.ClosestPoint(trace_line.PointAt(rc));

				arrowDirection = arrowFrom - pt_cursor_on_plane;
				// A cursor exactly on the circle center would give a radius of zero, so nothing is
				// drawn.
				if (!(arrowDirection.Length > 0))
					return;

				var cursorBeamCircle = new Rhino.Geometry.Circle(m_default_circle.Plane, arrowDirection.Length);
				drawPipeline.DrawCircle(cursorBeamCircle, color);
				arrowDirection = cursorBeamCircle.Plane.XAxis;
				arrowDirection.Unitize();
				arrowDirection *= cursorBeamCircle.Radius;
				for (var i = 0; i < 4; i++)
				{
					drawPipeline.DrawLine(pt_from, arrowFrom + arrowDirection, color);
					arrowDirection.Rotate(RhinoMath.HalfPI, m_default_circle.Normal);
				}
			}
		} 
		#endregion
	}
}
