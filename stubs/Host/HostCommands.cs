// Stand-in for the host CAD program itself: the host's own commands of the host example: documents,
// simple objects and lights, the current renderer, render and its image, panels, exit.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.PlugIns;
using Rhino.Render;
using Rhino.UI;

namespace Host
{
  // One host command: a name and what it does.
  class HostCommand : Command
  {
    readonly string m_name;
    readonly Func<RhinoDoc, RunMode, Result> m_run;

    public HostCommand(string name, Func<RhinoDoc, RunMode, Result> run)
    {
      m_name = name;
      m_run = run;
    }

    public override string EnglishName => m_name;

    protected override Result RunCommand(RhinoDoc doc, RunMode mode)
    {
      return m_run(doc, mode);
    }
  }

  static class HostCommands
  {
    public static bool ExitRequested { get; private set; }

    public static void Register()
    {
      Add("New", New);
      Add("Open", Open);
      Add("Save", Save);
      Add("Box", Box);
      Add("Sphere", Sphere);
      Add("Point", PointCommand);
      Add("PointLight", (doc, mode) => AddLight(doc, LightStyle.WorldPoint, "Light location"));
      Add("Spotlight", (doc, mode) => AddLight(doc, LightStyle.WorldSpot, "Spotlight location", "Spotlight target"));
      Add("DirectionalLight", (doc, mode) => AddLight(doc, LightStyle.WorldDirectional, "Light from", "Light to"));
      Add("LinearLight", (doc, mode) => AddLight(doc, LightStyle.WorldLinear, "Light start", "Light end"));
      Add("RectangularLight", (doc, mode) => AddLight(doc, LightStyle.WorldRectangular, "Light corner", "Length corner", "Width corner"));
      Add("SetCurrentRenderer", SetCurrentRenderer);
      Add("Render", Render);
      Add("SaveRenderWindowAs", SaveRenderWindowAs);
      Add("SaveContentPreview", SaveContentPreview);
      Add("ShowPanel", ShowPanel);
      Add("ShowPage", ShowPage);
      // Exit only sets ExitRequested and returns in this stub, whereas Rhino's Exit command closes
      // the application itself.
      Add("Exit", (doc, mode) =>
      {
        ExitRequested = true;
        return Result.Success;
      });
    }

    static void Add(string name, Func<RhinoDoc, RunMode, Result> run)
    {
      Command.Register(new HostCommand(name, run), null);
    }

    static Result New(RhinoDoc doc, RunMode mode)
    {
      RhinoDoc.Create(null);
      RhinoApp.WriteLine("New document.");
      return Result.Success;
    }

    static Result Open(RhinoDoc doc, RunMode mode)
    {
      string path = null;
      Result rc = RhinoGet.GetString("File to open", false, ref path);
      if (rc != Result.Success)
        return rc;
      bool wasOpen;
      RhinoDoc opened = RhinoDoc.Open(path, out wasOpen);
      if (opened == null)
      {
        RhinoApp.WriteLine("Unable to open {0}.", path);
        return Result.Failure;
      }
      RhinoApp.WriteLine("Opened {0}: {1} objects, {2} lights.", opened.Path, opened.Objects.Count(), opened.Lights.Count(l => !l.IsDeleted));
      return Result.Success;
    }

    static Result Save(RhinoDoc doc, RunMode mode)
    {
      if (doc == null)
        return Result.Nothing;
      string path = doc.Path;
      Result rc = RhinoGet.GetString("File to save", !string.IsNullOrEmpty(path), ref path);
      if (rc == Result.Nothing)
        path = doc.Path;
      else if (rc != Result.Success)
        return rc;
      doc.SaveAs(path);
      RhinoApp.WriteLine("Saved {0}.", doc.Path);
      return Result.Success;
    }

    static Result Box(RhinoDoc doc, RunMode mode)
    {
      Point3d a, b;
      Result rc = RhinoGet.GetPoint("First corner", false, out a);
      if (rc == Result.Success)
        rc = RhinoGet.GetPoint("Other corner", false, out b);
      else
        b = Point3d.Unset;
      if (rc != Result.Success)
        return rc;
      var box = new BoundingBox(a, a);
      box.Union(b);
      // Box adds a mesh in this stub, whereas Rhino's Box command adds a closed polysurface (a
      // Brep).
      return Added(doc, doc.Objects.AddMesh(Mesh.CreateFromBox(box, 1, 1, 1)), "box");
    }

    static Result Sphere(RhinoDoc doc, RunMode mode)
    {
      Point3d center;
      Result rc = RhinoGet.GetPoint("Center", false, out center);
      if (rc != Result.Success)
        return rc;
      double radius = 1.0;
      rc = RhinoGet.GetNumber("Radius", true, ref radius);
      if (rc != Result.Success && rc != Result.Nothing)
        return rc;
      // Sphere adds a mesh of 32 by 16 faces in this stub, whereas Rhino's Sphere command adds a
      // surface sphere (a Brep).
      return Added(doc, doc.Objects.AddMesh(Mesh.CreateFromSphere(new Rhino.Geometry.Sphere(center, radius), 32, 16)), "sphere");
    }

    static Result PointCommand(RhinoDoc doc, RunMode mode)
    {
      Point3d p;
      Result rc = RhinoGet.GetPoint("Point location", false, out p);
      if (rc != Result.Success)
        return rc;
      return Added(doc, doc.Objects.AddPoint(p), "point");
    }

    // A light from its points: a location, then a target (spot, directional) or the ends of its
    // length and width (linear, rectangular).
    static Result AddLight(RhinoDoc doc, LightStyle style, params string[] prompts)
    {
      var points = new Point3d[prompts.Length];
      for (int i = 0; i < prompts.Length; i++)
      {
        Result rc = RhinoGet.GetPoint(prompts[i], false, out points[i]);
        if (rc != Result.Success)
          return rc;
      }
      var light = new Light { LightStyle = style, Location = points[0] };
      if (points.Length > 1)
      {
        light.Direction = points[1] - points[0];
        light.Length = points[1] - points[0];
      }
      if (points.Length > 2)
        light.Width = points[2] - points[0];
      int index = doc.Lights.Add(light);
      if (index < 0)
        return Result.Failure;
      RhinoApp.WriteLine("Added light {0}.", doc.Lights[index].Id);
      return Result.Success;
    }

    static Result Added(RhinoDoc doc, Guid id, string what)
    {
      if (id == Guid.Empty)
        return Result.Failure;
      RhinoApp.WriteLine("Added {0} {1}.", what, id);
      doc.Views.Redraw();
      return Result.Success;
    }

    static Result SetCurrentRenderer(RhinoDoc doc, RunMode mode)
    {
      string name = null;
      Result rc = RhinoGet.GetString("Render plug-in name or id", false, ref name);
      if (rc != Result.Success)
        return rc;
      Guid id;
      RenderPlugIn plugin = PlugIn.LoadedPlugIns.OfType<RenderPlugIn>().FirstOrDefault(p =>
        string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) || (Guid.TryParse(name, out id) && p.Id == id));
      if (plugin == null || !Utilities.SetDefaultRenderPlugIn(plugin.Id))
      {
        RhinoApp.WriteLine("No loaded render plug-in named {0}.", name);
        return Result.Failure;
      }
      RhinoApp.WriteLine("Current renderer: {0}.", plugin.Name);
      return Result.Success;
    }

    static Result Render(RhinoDoc doc, RunMode mode)
    {
      var plugin = PlugIn.Find(Utilities.DefaultRenderPlugInId) as RenderPlugIn;
      if (plugin == null)
      {
        RhinoApp.WriteLine("No render plug-in is current: run SetCurrentRenderer first.");
        return Result.Failure;
      }
      Result rc = plugin.RenderDocument(doc, mode, false);
      RhinoApp.WriteLine("Render: {0}.", rc);
      return rc;
    }

    static Result SaveRenderWindowAs(RhinoDoc doc, RunMode mode)
    {
      RenderWindow window = RenderWindow.Last;
      if (window == null)
      {
        RhinoApp.WriteLine("There is no render window: run Render first.");
        return Result.Failure;
      }
      string path = null;
      Result rc = RhinoGet.GetString("Image file", false, ref path);
      if (rc != Result.Success)
        return rc;
      if (!window.SaveRenderImageAs(path, false))
      {
        RhinoApp.WriteLine("The render window's image was not saved as {0}.", path);
        return Result.Failure;
      }
      RhinoApp.WriteLine("Saved the render window's image as {0}.", path);
      return Result.Success;
    }

    // A preview of a render content, of the document by name or a new one of a registered type by its
    // type name, made by the current renderer and saved as an image.
    static Result SaveContentPreview(RhinoDoc doc, RunMode mode)
    {
      var plugin = PlugIn.Find(Utilities.DefaultRenderPlugInId) as RenderPlugIn;
      if (plugin == null)
      {
        RhinoApp.WriteLine("No render plug-in is current: run SetCurrentRenderer first.");
        return Result.Failure;
      }
      string name = null, path = null;
      Result rc = RhinoGet.GetString("Content or content type", false, ref name);
      if (rc == Result.Success)
        rc = RhinoGet.GetString("Image file", false, ref path);
      if (rc != Result.Success)
        return rc;
      RenderContent content = doc.RenderMaterials.Cast<RenderContent>().Concat(doc.RenderEnvironments).Concat(doc.RenderTextures)
        .FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
      if (content == null)
      {
        Type type = RenderContent.RegisteredTypes.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        content = type == null ? null : RenderContent.Create(type.GUID, null, null, ShowContentChooserFlags.None, null);
      }
      if (content == null)
      {
        RhinoApp.WriteLine("No content or content type named {0}.", name);
        return Result.Failure;
      }
      using (System.Drawing.Bitmap preview = plugin.CreateContentPreview(content, new System.Drawing.Size(128, 128), PreviewSceneQuality.Full))
      {
        if (preview == null)
        {
          RhinoApp.WriteLine("{0} made no preview of {1}.", plugin.Name, name);
          return Result.Failure;
        }
        preview.Save(path, System.Drawing.Imaging.ImageFormat.Png);
      }
      RhinoApp.WriteLine("Saved the preview of {0} as {1}.", name, path);
      return Result.Success;
    }

    // The pages of each kind with that title (a plug-in's options, document properties (render options)
    // or object properties, for the selected objects), each shown in a window. The pages are made
    // after the title is read; a plug-in's pages of a kind, or a page, that cannot be made here are
    // named as such.
    static Result ShowPage(RhinoDoc doc, RunMode mode)
    {
      string title = null;
      Result rc = RhinoGet.GetString("Page title", false, ref title);
      if (rc != Result.Success)
        return rc;
      var titles = new List<string>();
      int found = 0, shown = 0;
      foreach (PlugIn plugin in PlugIn.LoadedPlugIns)
      {
        var kinds = new Dictionary<string, Func<IEnumerable<Tuple<string, Func<object>>>>>
        {
          ["options"] = () => plugin.GetOptionsPages().Select(OptionsPage),
          ["render options"] = () => new[] { (plugin as RenderPlugIn)?.GetRenderOptionsPage(doc) }.Where(p => p != null).Select(OptionsPage),
          ["object properties"] = () => plugin.GetObjectPropertiesPages().Select(p => ObjectPage(doc, p))
        };
        foreach (var kind in kinds)
        {
          List<Tuple<string, Func<object>>> pages;
          try
          {
            pages = kind.Value().ToList();
          }
          catch (Exception e)
          {
            RhinoApp.WriteLine("{0}: its {1} pages cannot be made here ({2}).", plugin.Name, kind.Key, e.Message);
            continue;
          }
          titles.AddRange(pages.Select(p => p.Item1));
          foreach (var page in pages.Where(p => string.Equals(p.Item1, title, StringComparison.OrdinalIgnoreCase)))
          {
            found++;
            object control;
            try
            {
              control = page.Item2();
            }
            catch (Exception e)
            {
              RhinoApp.WriteLine("Page {0} ({1}) cannot be made here ({2}).", page.Item1, kind.Key, e.Message);
              continue;
            }
            if (!(control is System.Windows.Forms.Control))
            {
              RhinoApp.WriteLine("Page {0} ({1}) has nothing to show here.", page.Item1, kind.Key);
              continue;
            }
            ((System.Windows.Forms.Control)control).Dock = System.Windows.Forms.DockStyle.Fill;
            var window = new System.Windows.Forms.Form { Text = page.Item1, Width = 500, Height = 600 };
            window.Controls.Add((System.Windows.Forms.Control)control);
            window.Show();
            RhinoApp.WriteLine("Showing page {0} ({1}).", page.Item1, kind.Key);
            shown++;
          }
        }
      }
      if (found == 0)
        RhinoApp.WriteLine("No page named {0} (pages: {1}).", title, string.Join(", ", titles));
      return shown > 0 ? Result.Success : Result.Failure;
    }

    static Tuple<string, Func<object>> OptionsPage(OptionsDialogPage page)
    {
      return Tuple.Create(page.EnglishPageTitle, (Func<object>)(() => page.OnActivate(true) ? page.PageControlAsObject : null));
    }

    static Tuple<string, Func<object>> ObjectPage(RhinoDoc doc, ObjectPropertiesPage page)
    {
      return Tuple.Create(page.EnglishPageTitle, (Func<object>)(() =>
      {
        var args = new ObjectPropertiesPageEventArgs(doc, doc.Objects.GetSelectedObjects(true, false).ToArray());
        if (!page.ShouldDisplay(args))
          return null;
        page.UpdatePage(args);
        return page.PageControl;
      }));
    }

    // A registered panel by its caption (or id); without one, the registered panels are listed.
    static Result ShowPanel(RhinoDoc doc, RunMode mode)
    {
      Guid[] ids = Panels.RegisteredPanelIds.ToArray();
      string name = null;
      Result rc = RhinoGet.GetString("Panel (" + string.Join(", ", ids.Select(Panels.PanelCaption)) + ")", false, ref name);
      if (rc != Result.Success)
        return rc;
      Guid id;
      Guid panel = ids.FirstOrDefault(p => string.Equals(Panels.PanelCaption(p), name, StringComparison.OrdinalIgnoreCase) || (Guid.TryParse(name, out id) && p == id));
      if (panel == Guid.Empty)
      {
        RhinoApp.WriteLine("No panel named {0}.", name);
        return Result.Failure;
      }
      if (Panels.OpenPanel(Guid.Empty, panel) == Guid.Empty)
        return Result.Failure;
      RhinoApp.WriteLine("Showing panel {0}.", Panels.PanelCaption(panel));
      return Result.Success;
    }
  }
}
