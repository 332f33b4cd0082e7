/*
 * Lets the user pick a base point for a plant while previewing it. GetPlantPoint stores the
 * plant's current base point and runs the point pick. Each mouse move then translates the
 * generator's mesh and point cloud by the offset from that stored point, and DynamicDraw draws
 * them: wireframe for legacy plants, shaded otherwise. Once a point is picked, one last
 * translation moves the geometry onto it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
   // used by FlamingoNXtCreatePlant
   class CFlamingoNXtGetPlantPoint : MRhinoGetPoint
   {
      private On3dPoint m_PlantBasePoint = new On3dPoint(OnUtil.On_origin);  // reusable point

      /// <summary>
      /// Set by GetPlantPoint. Until then, Mesh, PointCloud and PrunedPointCloud all return null.
      /// </summary>
      public FlamingoNXtCreatePlant m_CreatePlant = null; // the calling plant object

      // get a base point for the plant, coordinated with the one calling this object
      public IRhinoGet.result GetPlantPoint(FlamingoNXtCreatePlant plant, IOn3dPoint base_point)
      {
         // Stays cancel when plant is null or when GetPoint throws.
         IRhinoGet.result res = IRhinoGet.result.cancel;
         // Must be set before GetPoint, so the first mouse move measures its offset from the
         // plant's actual position.
         m_PlantBasePoint.Set(base_point);

         if (plant != null)
         {
            m_CreatePlant = plant;

            try
            {
               res = GetPoint();
               if (IRhinoGet.result.point == res)
               {
                  // Moves the geometry from the last mouse position onto the picked point. If the
                  // two match, the offset is zero.
                  TransformBasePoint(Point(), false); // if dragged mouse, transform plant
               }
            }
            catch (Exception e)
            {
               Util.PrintExceptionMessage(e, UI.Localization.LocalizeString("Flamingo get plant point general exception", 337));
            }
         }

         return res;
      }

      public override void DynamicDraw(IntPtr hdc, MRhinoViewport viewport, IOn3dPoint pt)
      {
         base.DynamicDraw(hdc, viewport, pt);

         MRhinoDisplayPipeline dp = viewport.DisplayPipeline();

         if (null != dp)
         {
            OnColor color = RhUtil.RhinoApp().AppSettings().SelectedObjectColor();
            OnMesh mesh = Mesh;

            if (null != mesh)
            {
               // Legacy plants are drawn as wireframe in the selected-object color.
               if(m_CreatePlant != null && m_CreatePlant.LegacyPlantCreated) // legacy plant
               {
                  dp.DrawWireframeMesh((IOnMesh)mesh, (uint)color);
               }
               else
               {
                  dp.DrawShadedMesh((IOnMesh)mesh); // Display a shaded version of the mesh
               }
            }

            On3dPointArray points = PointCloud;

            if (null != points)
            {
               // Each cloud point is drawn on its own.
               for (int i = 0, count = points.Count(); i < count; i++)
               {
                  dp.DrawPoint((IOn3dPoint)points[i]);
               }
            }
         }
      }

      protected void TransformBasePoint(IOn3dPoint point, bool bRedraw)
      {
         OnXform X = new OnXform();

         if (null != X)
         {
            // For example, a stored base of (1,0,0) and a cursor at (4,2,0) give a delta of
            // (3,2,0).
            On3dVector delta = new On3dPoint(point) - (IOn3dPoint)m_PlantBasePoint;

            X.Translation((IOn3dVector)delta);
            // The cursor becomes the new base, so the next move translates only by its own step
            // and not by the total from the start.
            m_PlantBasePoint.Set(point);

            if (X.IsValid())
            {
               OnMesh mesh = Mesh;
               if (null != mesh)
               {
                  mesh.Transform((IOnXform)X);
               }
               // The point cloud gets the same translation as the mesh, so the two stay aligned.
               TransformPointArray(X);
            }
         }
      }

      // apply a transformation to points
      protected void TransformPointArray(OnXform X)
      {
         On3dPointArray points = PointCloud;
         // A null cloud or an invalid transform leaves the points untouched.
         if (null != points && X.IsValid())
         {
            for (int i = 0; i < points.Count(); i++)
            {
               points[i].Transform((IOnXform)X);
            }
         }
      }

      public override void OnMouseMove(MRhinoViewport vp, uint nFlags, IOn3dPoint point, Point view_wnd_point)
      {
         base.OnMouseMove(vp, nFlags, point, view_wnd_point);

         TransformBasePoint(point, true);
      }

      public OnMesh Mesh
      {
         get
         {
            if (null != m_CreatePlant && null != m_CreatePlant.PlantGen)
            {
               return m_CreatePlant.PlantGen.PlantOnMesh;
            }

            return null;
         }
      }

      public On3dPointArray PointCloud
      {
         get
         {
            if (null != m_CreatePlant && null != m_CreatePlant.PlantGen)
            {
               return m_CreatePlant.PlantGen.PointCloud;
            }
            return null;
         }
      }

      public On3dPointArray PrunedPointCloud
      {
         get
         {
            if (null != m_CreatePlant && null != m_CreatePlant.PlantGen)
            {
               return m_CreatePlant.PlantGen.PrunedPointCloud;
            }
            return null;
         }
      }
   }
}
