/*
 * Holds Flamingo background settings as named content fields on a Rhino render environment and
 * copies them into, or back from, one background of a FlamingoDoc. The Channel field picks which
 * background (visible, reflected or refracted) an instance drives. A visible environment gets two
 * locked child environments, stored under the "reflected-channel" and "refracted-channel" slot
 * names, and ApplyToDoc recurses into them after writing its own background. A process-wide
 * field-changed handler sets IsModified. SimulateEnvironment reads that flag to decide whether to
 * re-render its preview bitmap, then clears it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Render;
using Rhino.Runtime;
using Rhino.UI;
using Flamingo.InteropWrappers.Rhino6SDK;

namespace Flamingo
{
  /// <summary>
  /// IsFactoryProductAcceptableAsChild compares a child's kind id against this GUID through
  /// GetType().GUID, so changing it changes which children are accepted.
  /// </summary>
  [Guid("4abc5970-31cb-49fb-8bbe-9264c5fded15")]
  public class FlamingoRenderEnvironment : RenderEnvironment
  {
    /// <summary>
    /// Field names under which each setting is stored in Fields and looked up by the property
    /// getters. Renaming one makes TryGetValue miss values stored under the old name, so the getter
    /// then falls back to its default.
    /// </summary>
    public static class Keys
    {
      public static string BackgroundType
      {
        get { return "background-type"; }
      }

      public static string CustomVisibleSky
      {
        get { return "custom-visible-sky"; }
      }

      public static string CustomReflectedSkyMode
      {
        get { return "custom-reflected-sky"; }
      }

      public static string CustomRefractedSkyMode
      {
        get { return "custom-refracted-sky"; }
      }

      public static string Multiplier
      {
        get { return "multiplier"; }
      }

      public static string Color
      {
        get { return "color"; }
      }

      public static string TopColor
      {
        get { return "top-color"; }
      }

      public static string MiddleColor
      {
        get { return "middle-color"; }
      }

      public static string ColorMode
      {
        get { return "color-mode"; }
      }

      public static string ColorAnglesFromView
      {
        get { return "color-angles-from-view"; }
      }

      public static string TopGradientAngle
      {
        get { return "top-gradient-angle"; }
      }

      public static string MiddleGradientAngle
      {
        get { return "middle-gradient-angle"; }
      }

      public static string BottomGradientAngle
      {
        get { return "bottom-gradient-angle"; }
      }

      public static string SunChannel
      {
        get { return "sun-channel"; }
      }

      public static string SkyChannel
      {
        get { return "sky-channle"; }
      }

      public static string HdrFileName
      {
        get { return "hdr-file-name"; }
      }

      public static string Projection
      {
        get { return "projection"; }
      }

      public static string ImageFileName
      {
        get { return "file-name"; }
      }

      public static string ImageAnglesFromView
      {
        get { return "image-angles-from-view"; }
      }

      public static string ImageRotationAngle
      {
        get { return "image-rotation-angle"; }
      }

      public static string HdrRotationAngle
      {
        get { return "hdr-rotation-angle"; }
      }

      public static string HdrMirrored
      {
        get { return "hdr-mirrored"; }
      }

      public static string WidthAngle
      {
        get { return "width-angle"; }
      }

      public static string ImageTopAngle
      {
        get { return "top-image-angle"; }
      }

      public static string ImageBottomAngle
      {
        get { return "bottom-image-angle"; }
      }

      public static string ImageXScale
      {
        get { return "image-x-scale"; }
      }

      public static string ImageYScale
      {
        get { return "image-y-scale"; }
      }

      public static string ImageXOffset
      {
        get { return "image-x-offset"; }
      }

      public static string ImageYOffset
      {
        get { return "image-y-offset"; }
      }

      public static string Channel
      {
        get { return "background-channel"; }
      }

      /// <summary>
      /// Reflected and Refracted are child slot names passed to FindChild and InteropSetChild, not
      /// field names; Channel above is the field each child uses to know its role.
      /// </summary>
      public static string Reflected
      {
        get { return "reflected-channel"; }
      }

      public static string Refracted
      {
        get { return "refracted-channel"; }
      }
    }

    /// <summary>
    /// Static, so OnRenderContentFieldChanged is attached to ContentFieldChanged only by the first
    /// constructor call in the process. Later instances rely on that one handler, which filters by
    /// content type.
    /// </summary>
    private static bool g_set_field_changed_hook = true;
    /// <summary>
    /// Path of the preview bitmap returned by ContentPreview.SimulateEnvironment.
    /// DeleteSimulatedEnvBitmap removes that file before the field is replaced or cleared.
    /// </summary>
    private string m_simulated_env_bitmap_fname;

    /// <summary>
    /// The constructor adds no children, because AddChildEnvironmentSlot itself constructs children
    /// and would otherwise recurse. Callers that need a complete top-level environment use this
    /// factory, which adds the reflected and refracted slots after construction.
    /// </summary>
    public static FlamingoRenderEnvironment NewFlamingoRenderEnvironment()
    {
      var env = new FlamingoRenderEnvironment();
      env.AddChildEnvironmentSlots();
      return env;
    }

    public FlamingoRenderEnvironment()
    {
      if (g_set_field_changed_hook)
      {
        ContentFieldChanged += OnRenderContentFieldChanged;
        g_set_field_changed_hook = false;
      }

      // Starts as modified so the first SimulateEnvironment call renders a preview instead of
      // looking for a bitmap that does not exist yet.
      IsModified = true;

      // Every instance starts as Visible; AddChildEnvironmentSlot overwrites this field on the
      // reflected and refracted children right after constructing them.
      Fields.Add(Keys.Channel, (int)FlamingoBackgroundChannel.Visible, Localization.LocalizeString("Background channel", this, 92));

      Fields.Add(Keys.BackgroundType, (int)FlamingoBackgroundType.Color, Localization.LocalizeString("Background type", this, 73));
      Fields.Add(Keys.CustomVisibleSky, true, Localization.LocalizeString("Use custom background", this, 74));
      Fields.Add(Keys.CustomReflectedSkyMode, (int)Geometry.FlamingoReflectedSkyMode.Default, Localization.LocalizeString("Reflected background mode", this, 256));
      Fields.Add(Keys.CustomRefractedSkyMode, (int)Geometry.FlamingoRefractedSkyMode.Sky, Localization.LocalizeString("Refracted background mode", this, 257));

      Fields.Add(Keys.Multiplier, 1.0f, Localization.LocalizeString("Intensity", this, 75));
      Fields.Add(Keys.TopColor, Color4f.White, Localization.LocalizeString("Top color", this, 76));
      Fields.Add(Keys.MiddleColor, Convert.ToRdkColor(System.Drawing.Color.DarkGray), Localization.LocalizeString("Middle color", this, 77));
      Fields.Add(Keys.Color, Color4f.Black, Localization.LocalizeString("Color", this, 78));
      Fields.Add(Keys.ColorMode, (int)FlamingoBackgroundColorType.SolidColor, Localization.LocalizeString("Color mode", this, 79));
      // DefaultTopColorAngle is MaximumColorAngle / 2 = π/4, and DefaultBottomColorAngle is its
      // negative, -π/4, so the default gradient spans ±45 degrees around a middle at 0.
      Fields.Add(Keys.TopGradientAngle, DefaultTopColorAngle, Localization.LocalizeString("Color mode", this, 80));
      Fields.Add(Keys.MiddleGradientAngle, 0.0f, Localization.LocalizeString("Color mode", this, 81));
      Fields.Add(Keys.BottomGradientAngle, DefaultBottomColorAngle, Localization.LocalizeString("Color mode", this, 82));
      Fields.Add(Keys.ColorAnglesFromView, true, Localization.LocalizeString("Color angles from view", this, 83));

      Fields.Add(Keys.SunChannel, 0, Localization.LocalizeString("Sun channel", this, 268));
      Fields.Add(Keys.SkyChannel, 0, Localization.LocalizeString("Sky channel", this, 269));
      Fields.Add(Keys.HdrFileName, string.Empty, Localization.LocalizeString("HDR file name", this, 270));
      Fields.Add(Keys.Projection, (int)FlamingoBackgroundProjection.Planar, Localization.LocalizeString("Projection", this, 93));
      Fields.Add(Keys.ImageFileName, string.Empty, Localization.LocalizeString("Image file name", this, 94));
      Fields.Add(Keys.ImageRotationAngle, 0f, Localization.LocalizeString("Image rotation angle", this, 95));
      Fields.Add(Keys.HdrRotationAngle, 0f, Localization.LocalizeString("HDR rotation angle", this, 271));
      Fields.Add(Keys.HdrMirrored, false, Localization.LocalizeString("HDR mirrored", this, 272));
      // Cylindrical width starts at π/2. The WidthAngle setter would clamp later writes to [0,
      // 2π], but this Fields.Add bypasses that setter.
      Fields.Add(Keys.WidthAngle, (float)Math.PI / 2, Localization.LocalizeString("Width angle", this, 273));
      Fields.Add(Keys.ImageAnglesFromView, true, Localization.LocalizeString("Image angles from view", this, 96));
      // The top and bottom image angles start at ±MaximumImageAngle, which is ±π/4.
      var topAngle = MaximumImageAngle;
      Fields.Add(Keys.ImageTopAngle, topAngle, Localization.LocalizeString("Image top angle", this, 97));
      Fields.Add(Keys.ImageBottomAngle, -topAngle, Localization.LocalizeString("Image bottom angle", this, 98));
      Fields.Add(Keys.ImageXScale, 1.0f, Localization.LocalizeString("Image x-scale", this, 99));
      Fields.Add(Keys.ImageYScale, 1.0f, Localization.LocalizeString("Image y-scale", this, 100));
      Fields.Add(Keys.ImageXOffset, 0.0f, Localization.LocalizeString("Image x-offset", this, 101));
      Fields.Add(Keys.ImageYOffset, 0.0f, Localization.LocalizeString("Image y-offset", this, 102));
    }

    /// <summary>
    /// Called when the content is created interactively; it adds the reflected and refracted child
    /// slots, and returning true accepts the defaults.
    /// </summary>
    protected override bool OnGetDefaultsInteractive()
    {
      AddChildEnvironmentSlots();
      return true;
    }

    /// <summary>
    /// Only a child whose kind id equals this class's GUID is accepted, in any slot. Children of
    /// other types are refused.
    /// </summary>
    public override bool IsFactoryProductAcceptableAsChild(Guid kindId, string factoryKind, string childSlotName)
    {
      var type = GetType();
      return kindId == type.GUID;
    }

    private string ReflectedName
    {
      get { return Localization.LocalizeString("Reflected", this, 258); }
    }

    private string RefractedName
    {
      get { return Localization.LocalizeString("Refracted", this, 297); }
    }

    /// <summary>
    /// Passes find = true, so calling this again on an environment that already has both slots adds
    /// nothing.
    /// </summary>
    protected void AddChildEnvironmentSlots()
    {
      AddChildEnvironmentSlot(true, Keys.Reflected, ReflectedName, FlamingoBackgroundChannel.Reflected);
      AddChildEnvironmentSlot(true, Keys.Refracted, RefractedName, FlamingoBackgroundChannel.Refracted);
    }

    /// <summary>
    /// Builds a locked child environment, sets its Channel and attaches it under childKey. When
    /// find is false the duplicate check is skipped; GetChildEnvironment passes false because it
    /// has already looked up the slot and deleted any wrong-type child.
    /// </summary>
    private void AddChildEnvironmentSlot(bool find, string childKey, string name, FlamingoBackgroundChannel channel)
    {
      //Make sure we don't add a duplicate
      if (find)
      {
        var slot = FindChild(childKey);
        if (slot != null)
          return;
      }

      var env = new FlamingoRenderEnvironment();
      env.ChildSlotName = childKey;
      env.Name = name;
      env.IsLocked = true;
      // The child's Channel write is bracketed by InteropBeginChange/InteropEndChange with the
      // Ignore context, so OnRenderContentFieldChanged returns early and does not mark the child
      // modified.
      Interop.InteropBeginChange(env, ChangeContexts.Ignore);
      Interop.SetField(env, Keys.Channel, (int)channel, ChangeContexts.Ignore);
      Interop.InteropEndChange(env);
      // Attaching the child is a change on this parent, so it gets its own bracket, also with the
      // Ignore context.
      Interop.InteropBeginChange(this, ChangeContexts.Ignore);
      Interop.InteropSetChild(this, env, childKey, ChangeContexts.Ignore);
      Interop.InteropEndChange(this);
    }

    /// <summary>
    /// Returns the child in slot key when it is a FlamingoRenderEnvironment. A child of another
    /// type is deleted with the Program context and then treated as missing. A missing child
    /// returns null when addIfNotFound is false; otherwise a new slot is created and looked up
    /// again, so the caller gets the attached instance.
    /// </summary>
    private FlamingoRenderEnvironment GetChildEnvironment(string key, string name, FlamingoBackgroundChannel channel, bool addIfNotFound)
    {
      var child = FindChild(key);
      if (child != null)
      {
        var flamingoEnv = child as FlamingoRenderEnvironment;
        if (flamingoEnv != null)
          return flamingoEnv;
        DeleteChild(key, ChangeContexts.Program);
      }
      if (!addIfNotFound)
        return null;
      AddChildEnvironmentSlot(false, key, name, channel);
      return FindChild(key) as FlamingoRenderEnvironment;
    }

    /// <summary>
    /// Reacts to field changes on any content but acts only on FlamingoRenderEnvironment. Changes
    /// made with the Ignore, FieldInit or Serialize contexts are skipped, so setup, initialisation
    /// and loading do not force a preview re-render; any other context sets IsModified.
    /// </summary>
    static void OnRenderContentFieldChanged(object sender, RenderContentFieldChangedEventArgs e)
    {
      var render_content = e.Content as FlamingoRenderEnvironment;
      if (render_content == null)
        return;

      var context = e.ChangeContext;
      if (context == ChangeContexts.Ignore || context == ChangeContexts.FieldInit || context == ChangeContexts.Serialize)
        return;

      render_content.IsModified = true;
    }

    /// <summary>
    /// Set by the constructor and by the field-changed handler; read and then reset to false by
    /// SimulateEnvironment.
    /// </summary>
    internal bool IsModified { get; set; }

    #region plugin ui

    public override string TypeName
    {
      get { return Localization.LocalizeString("Flamingo Background", typeof(FlamingoRenderEnvironment).Assembly, 111); }
    }

    public override string TypeDescription
    {
      get { return Localization.LocalizeString("Flamingo background", typeof(FlamingoRenderEnvironment).Assembly, 112); }
    }

    /// <summary>
    /// Turns off the progressive-preview and texture-summary content styles, then registers the UI
    /// sections. Every instance gets the environment, bitmap, planar HDR, HDR and colour sections.
    /// Any exception is sent to HostUtils.ExceptionReport instead of escaping to the host.
    /// </summary>
    protected override void OnAddUserInterfaceSections()
    {
      ModifyRenderContentStyles(RenderContentStyles.None, RenderContentStyles.ProgressivePreview);
      try
      {
        ModifyRenderContentStyles(RenderContentStyles.None, RenderContentStyles.TextureSummary);

        var child_type = typeof(FlamingoRenderEnvironmentWpfHost);
        Interop.InteropAddUserInterfaceSection(this, child_type, Localization.LocalizeString("Flamingo Environment", this, 113), "Flamingo Environment", true, true);
        child_type = typeof(FlamingoRenderEnvironmentBackgroundImageWpfHost);
        Interop.InteropAddUserInterfaceSection(this, child_type, Localization.LocalizeString("Visible Bitmap Background", this, 114), "Visible Bitmap Background", false, true);
        child_type = typeof(FlamingoRenderEnvironmentPlanarHdrBackgroundWpfHost);
        Interop.InteropAddUserInterfaceSection(this, child_type, Localization.LocalizeString("Planar HDR", this, 274), "Planar HDR", false, true);
        child_type = typeof(FlamingoRenderEnvironmentHdrBackgroundWpfHost);
        Interop.InteropAddUserInterfaceSection(this, child_type, Localization.LocalizeString("HDR", this, 275), "HDR", false, true);
        child_type = typeof(FlamingoRenderEnvironmentBackgroundColorWpfHost);
        Interop.InteropAddUserInterfaceSection(this, child_type, Localization.LocalizeString("Background Color", 115), "Background Color", false, true);
        
        //Legacy
        if (Channel != FlamingoBackgroundChannel.Visible)
          return;

        // Reached only when Channel is Visible; reflected and refracted children return just above
        // and never get the advanced section.
        child_type = typeof(FlamingoRenderAdvancedEnvironmentWpfHost);
        Interop.InteropAddUserInterfaceSection(this, child_type, Localization.LocalizeString("Advanced Background", this, 298), "Advanced Background", false, true);
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }
    }

    /// <summary>
    /// Builds a new list on each read: the image file and the HDR file, each added only when
    /// Toolkit.FindFile resolves it to a non-empty path. The result holds zero, one or two entries.
    /// </summary>
    public override IEnumerable<string> FilesToEmbed
    {
      get
      {
        var list = new List<string>();
        FilesToEmbedHelper(ImageFileName, ref list);
        FilesToEmbedHelper(HdrFileName, ref list);
        return list;
      }
    }

    private static void FilesToEmbedHelper(string fileName, ref List<string> list)
    {
      var file = Toolkit.FindFile(fileName);
      if (!string.IsNullOrEmpty(file))
        list.Add(file);
    }

    /// <summary>
    /// The file is deleted only if it still exists. A failed delete is reported in a message box,
    /// not thrown. The stored path is cleared in every case, so a later simulation never reuses it.
    /// </summary>
    private void DeleteSimulatedEnvBitmap()
    {
      if (!string.IsNullOrEmpty(m_simulated_env_bitmap_fname))
      {
        try
        {
          if (System.IO.File.Exists(m_simulated_env_bitmap_fname))
            System.IO.File.Delete(m_simulated_env_bitmap_fname);
        }
        catch (Exception ex)
        {
          UI.MessageBox.Show(Localization.LocalizeString("Unable to delete temporary environment bitmap.", this, 87) + Environment.NewLine + Environment.NewLine + ex.Message, Localization.LocalizeString("Flamingo SimulateEnvironment Error", this, 88));
        }
      }
      m_simulated_env_bitmap_fname = null;
    }

    // Simulates the environment in the render window.
    // the simulation parameter should be modified to reflect settings required for that simulation.
    public override void SimulateEnvironment(ref SimulatedEnvironment simulation, bool isForDataOnly)
    {
      // The background colour is always the bottom colour, whether or not a preview bitmap is
      // used.
      simulation.BackgroundColor = SolidColor.AsSystemColor();

      // Make sure to clean up the current preview file
      if (IsModified && Settings.PreviewEnvironmentTexture) //Get a fresh render env
      {
        DeleteSimulatedEnvBitmap();

        using (var preview = new Flamingo.Render.ContentPreview())
        {
          // Limits the preview render to a single pass before producing the bitmap file.
          preview.RenderPasses = 1;
          m_simulated_env_bitmap_fname = preview.SimulateEnvironment(this);
        }
      }
      else if (!Settings.PreviewEnvironmentTexture)
      {
        DeleteSimulatedEnvBitmap();
      }

      // A bitmap is applied only when a path is held. For example, a Hdr-type environment gets a
      // Spherical projection, while a Planar image gets a Planar one, as decided by
      // SimulationRequiresPanorama.
      if (!string.IsNullOrEmpty(m_simulated_env_bitmap_fname))
      {
        simulation.BackgroundImage = new SimulatedTexture { Filename = m_simulated_env_bitmap_fname };
        simulation.BackgroundProjection = SimulationRequiresPanorama() ? 
          SimulatedEnvironment.BackgroundProjections.Spherical : 
          SimulatedEnvironment.BackgroundProjections.Planar;
      }

      // Clearing the flag here makes later calls reuse the same bitmap until another counted field
      // change sets it again.
      IsModified = false;
    }

    #endregion

    #region public bg methods

    /// <summary>
    /// Rotation angles span ±π radians (a full turn); the image top and bottom angle defaults below
    /// use ±π/4.
    /// </summary>
    public static float MaximumRotationAngle
    {
      get { return (float)Math.PI; }
    }

    public static float MinimumRotationAngle
    {
      get { return -MaximumRotationAngle; }
    }

    public static float MaximumImageAngle
    {
      get { return (float)Math.PI / 4; }
    }

    public static float MinimumImageAngle
    {
      get { return -MaximumImageAngle; }
    }

    /// <summary>
    /// Picks a spherical preview projection. It returns true when CustomVisibleSky is off, for Hdr,
    /// and for an Image with a non-Planar projection. For Color it returns true only with a
    /// gradient colour mode while ImageAnglesFromView is false. PlanarHdr and any other type return
    /// false.
    /// </summary>
    public bool SimulationRequiresPanorama()
    {
      if (!CustomVisibleSky) //Legacy
        return true;

      switch (BackgroundType)
      {
        case FlamingoBackgroundType.Color:
          return ColorMode != FlamingoBackgroundColorType.SolidColor && !ImageAnglesFromView;
        case FlamingoBackgroundType.Hdr:
          return true;
        case FlamingoBackgroundType.Image:
          return Projection != FlamingoBackgroundProjection.Planar;
        case FlamingoBackgroundType.PlanarHdr:
        default:
          return false;
      }
    }

    /// <summary>
    /// Applies environment settings to a FlamingoDoc. At this moment, returns false if is unable to apply any changes.
    /// </summary>
    /// <param name="doc">The doc to change</param>
    /// <param name="viewportInfo"></param>
    /// <param name="forceAnglesFromView"></param>
    /// <param name="includeChildren"></param>
    /// <returns></returns>
    public bool ApplyToDoc(FlamingoDoc doc, ViewportInfo viewportInfo, bool forceAnglesFromView, bool includeChildren)
    {
      // A null doc returns false before anything is written.
      if (doc == null)
        return false;

      // A Visible-channel environment that has a parent is skipped with a warning, since only a
      // top-level environment may drive the visible background.
      if (Channel == FlamingoBackgroundChannel.Visible && Parent != null)
      {
        RhinoApp.WriteLine(Localization.LocalizeString("*warning* Encountered an environment which appears to be a visible background but is a child environment, environment will be ignored.", this, 445));
        return false;
      }

      // is_visible_background is a reference comparison against the document's visible background,
      // so it is true exactly when Channel maps to Visible.
      var bg = DocumentBackgroundForChannel(doc);
      // This is somewhat of a special case
      var is_visible_background = bg == doc.Properties.VisibleBackground;
      bg.Multiplier = Multiplier;

      var color_mode = ColorMode;
      // Gradient angles come from the viewport when forced by the caller or when
      // ColorAnglesFromView is set; otherwise the stored top, middle and bottom angles are copied.
      // A solid colour writes no angles.
      if (color_mode != FlamingoBackgroundColorType.SolidColor)
      {
        if (forceAnglesFromView || ColorAnglesFromView)
          bg.AnglesFromView(viewportInfo, true);
        else
        {
          bg.TopGradientAngle = TopGradientAngle;
          bg.MiddleGradientAngle = MiddleGradientAngle;
          bg.BottomGradientAngle = BottomGradientAngle;
        }
      }

      // The custom reflected/refracted sky flags are document-wide, so only the visible background
      // writes them; children leave them untouched.
      if (is_visible_background)
      {
        //this is the visible background
        doc.Properties.CustomVisibleSky = CustomVisibleSky;
        doc.Properties.CustomReflectedSkyMode = CustomReflectedSkyMode;
        doc.Properties.CustomRefractedSkyMode = CustomRefractedSkyMode;
      }

      bg.BackgroundType = BackgroundType;

      if (BackgroundType == FlamingoBackgroundType.Hdr)
      {
        bg.HdrFile = HdrFileName;
        bg.HdrRotation = HdrRotationAngle;
      }

      if (BackgroundType == FlamingoBackgroundType.PlanarHdr)
      {
        // We cannot apply this on our child reflected/refracted backgrounds since the sky can currently only have one channel
        if (is_visible_background)
          doc.Properties.Sky.Channel = SkyChannel;

        bg.HdrFile = HdrFileName;
      }

      // The bottom colour is always written. The top colour is written for two- and three-colour
      // modes, and the middle colour only for three-colour mode.
      bg.ColorType = color_mode;
      if (color_mode != FlamingoBackgroundColorType.SolidColor)
        bg.TopColor = TopColor;
      if (color_mode == FlamingoBackgroundColorType.ThreeColor)
        bg.MiddleColor = MiddleColor;

      bg.BottomColor = BottomColor;
      bg.Projection = Projection;
      bg.ImageFile = ImageFileName;
      // Image rotation is written only for Cylindrical or Spherical projections; Planar images use
      // the scale and offset fields instead.
      if (Projection != FlamingoBackgroundProjection.Planar)
        bg.ImageRotation = ImageRotationAngle;

      switch (Projection)
      {
        case FlamingoBackgroundProjection.Planar:
          bg.ImageXScale = ImageXScale;
          bg.ImageYScale = ImageYScale;
          bg.ImageXOffset = ImageXOffset;
          bg.ImageYOffset = ImageYOffset;
          break;
        case FlamingoBackgroundProjection.Spherical:
        case FlamingoBackgroundProjection.Cylindrical:
          // With ImageAnglesFromView set, the image angles come from the viewport for both
          // Spherical and Cylindrical. Otherwise explicit top, bottom and width angles are written
          // only for Cylindrical.
          if (ImageAnglesFromView)
            bg.AnglesFromView(viewportInfo, false);
          else if (Projection == FlamingoBackgroundProjection.Cylindrical)
          {
            if (Projection == FlamingoBackgroundProjection.Cylindrical)
            {
              bg.ImageTopAngle = ImageTopAngle;
              bg.ImageBottomAngle = ImageBottomAngle;
              bg.WidthAngle = WidthAngle;
            }

            if (bg.BackgroundType == FlamingoBackgroundType.Image)
              bg.ImageRotation = ImageRotationAngle;
          }
          break;
      }
      if (bg.BackgroundType == FlamingoBackgroundType.Hdr)
        bg.HdrMirrored = HdrMirrored;

      // Note: if this environment is a background (i.e. not a child), and includeChildren is true (which it normally is), apply child environments
      if (!is_visible_background || !includeChildren)
        return true;

      ReflectedEnvironment.ApplyToDoc(doc, viewportInfo, forceAnglesFromView, false);
      RefractedEnvironment.ApplyToDoc(doc, viewportInfo, forceAnglesFromView, false);
      return true;
    }

    /// <summary>
    /// Maps Channel to the matching document background; Visible and any unrecognised value fall
    /// through to the visible background.
    /// </summary>
    private FlamingoDocumentProperties.Background DocumentBackgroundForChannel(FlamingoDoc doc)
    {
      switch (Channel)
      {
        case FlamingoBackgroundChannel.Reflected:
          if (doc == null)
            return null;
          return doc.Properties.ReflectedBackground;
        case FlamingoBackgroundChannel.Refracted:
          if (doc == null)
            return null;
          return doc.Properties.RefractedBackground;
        default:
          return doc.Properties.VisibleBackground;
      }
    }

    #endregion

    #region ToFromDoc

    // Updates all generic controls with information from FlamingoDoc
    public bool FromDoc(FlamingoDoc doc, ViewportInfo viewportInfo, ChangeContexts changeContexts)
    {
      // Copies the chosen background into this environment's fields and returns false only for a
      // null doc. Each setter here fires a field change, so a successful read-back marks the
      // environment modified unless the caller's context is one the handler ignores.
      if (doc == null)
        return false;

      // Geometry
      var bg = DocumentBackgroundForChannel(doc);

      Multiplier = bg.Multiplier;
      FlamingoBackgroundColorType colorMode = bg.ColorType;

      // When angles come from the view, the document background is first recomputed from the
      // viewport, so the angles copied next reflect the current view.
      if (colorMode != FlamingoBackgroundColorType.SolidColor &&
          ColorAnglesFromView)
        bg.AnglesFromView(viewportInfo, true);
      if (colorMode != FlamingoBackgroundColorType.SolidColor)
      {
        TopGradientAngle = bg.TopGradientAngle;
        MiddleGradientAngle = bg.MiddleGradientAngle;
        BottomGradientAngle = bg.BottomGradientAngle;
      }

      // Unlike ApplyToDoc, these document-wide flags are read back for every channel, not only the
      // visible one.
      CustomVisibleSky = doc.Properties.CustomVisibleSky;
      CustomReflectedSkyMode = doc.Properties.CustomReflectedSkyMode;
      CustomRefractedSkyMode = doc.Properties.CustomRefractedSkyMode;
      BackgroundType = bg.BackgroundType;

      if (BackgroundType == FlamingoBackgroundType.Hdr)
      {
        // For Hdr the sun channel is also read from doc.Sun; ApplyToDoc does not write it back.
        SunChannel = doc.Sun.Channel;
        SkyChannel = doc.Properties.Sky.Channel;
        HdrFileName = bg.HdrFile;
        HdrRotationAngle = bg.HdrRotation;
      }

      if (BackgroundType == FlamingoBackgroundType.PlanarHdr)
      {
        SkyChannel = doc.Properties.Sky.Channel;
        HdrFileName = bg.HdrFile;
      }

      ColorMode = colorMode;
      if (colorMode != FlamingoBackgroundColorType.SolidColor)
        TopColor = bg.TopColor;
      if (colorMode == FlamingoBackgroundColorType.ThreeColor)
        MiddleColor = bg.MiddleColor;
      BottomColor = bg.BottomColor;

      Projection = bg.Projection;
      ImageFileName = bg.ImageFile;

      if (bg.Projection != FlamingoBackgroundProjection.Planar)
        ImageRotationAngle = bg.ImageRotation;
      switch (bg.Projection)
      {
        case FlamingoBackgroundProjection.Planar:
          ImageXScale = bg.ImageXScale;
          ImageYScale = bg.ImageYScale;
          ImageXOffset = bg.ImageXOffset;
          ImageYOffset = bg.ImageYOffset;
          break;
        case FlamingoBackgroundProjection.Spherical:
        case FlamingoBackgroundProjection.Cylindrical:
          // AnglesFromView updates the document background first, so the cylindrical angles read
          // below match the viewport.
          if (ImageAnglesFromView)
            bg.AnglesFromView(viewportInfo, false);
          if (bg.Projection == FlamingoBackgroundProjection.Cylindrical)
          {
            if (Projection == FlamingoBackgroundProjection.Cylindrical)
            {
              ImageTopAngle = bg.ImageTopAngle;
              ImageBottomAngle = bg.ImageBottomAngle;
              WidthAngle = bg.WidthAngle;
            }
            if (bg.BackgroundType == FlamingoBackgroundType.Image)
              ImageRotationAngle = bg.ImageRotation;
          }
          break;
      }
      if (bg.BackgroundType == FlamingoBackgroundType.Hdr)
        HdrMirrored = bg.HdrMirrored;

      return true;
    }

    #endregion

    #region UI properties

    /// <summary>
    /// A missing field reads as 1.0, the neutral intensity.
    /// </summary>
    public float Multiplier
    {
      get
      {
        float multiplier;
        if (!Fields.TryGetValue(Keys.Multiplier, out multiplier))
          return 1.0f;
        return multiplier;
      }
      set
      {
        Fields.Set(Keys.Multiplier, value);
      }
    }

    /// <summary>
    /// A missing field reads as Color. Stored values 0 through 3 are cast straight to the enum, and
    /// any other integer throws instead of falling back.
    /// </summary>
    public FlamingoBackgroundType BackgroundType
    {
      get
      {
        int selected;
        if (!Fields.TryGetValue(Keys.BackgroundType, out selected))
          return FlamingoBackgroundType.Color;

        if (0 <= selected && selected <= 3)
          return (FlamingoBackgroundType)selected;

        throw new Exception("Unknown FlamingoBackgroundType");
      }
      set
      {
        Fields.Set(Keys.BackgroundType, (int)value);
      }
    }

    /// <summary>
    /// A missing field reads as Default. Values 0 through 2 are accepted, and anything else throws.
    /// </summary>
    public Geometry.FlamingoReflectedSkyMode CustomReflectedSkyMode
    {
      get
      {
        int selected;
        if (!Fields.TryGetValue(Keys.CustomReflectedSkyMode, out selected))
          return Geometry.FlamingoReflectedSkyMode.Default;

        if (0 <= selected && selected <= 2)
          return (Geometry.FlamingoReflectedSkyMode)selected;

        throw new Exception("Unknown FlamingoReflectedSkyMode");
      }
      set
      {
        Fields.Set(Keys.CustomReflectedSkyMode, (int)value);
      }
    }

    /// <summary>
    /// A missing field reads as Sky. Values 0 through 2 are accepted, and anything else throws.
    /// </summary>
    public Geometry.FlamingoRefractedSkyMode CustomRefractedSkyMode
    {
      get
      {
        int selected;
        if (!Fields.TryGetValue(Keys.CustomRefractedSkyMode, out selected))
          return Geometry.FlamingoRefractedSkyMode.Sky;

        if (0 <= selected && selected <= 2)
          return (Geometry.FlamingoRefractedSkyMode)selected;

        throw new Exception("Unknown FlamingoReflectedSkyMode");
      }
      set
      {
        Fields.Set(Keys.CustomRefractedSkyMode, (int)value);
      }
    }

    /// <summary>
    /// A missing field reads as true, as does a stored true; only an explicitly stored false
    /// returns false.
    /// </summary>
    public bool CustomVisibleSky
    {
      get
      {
        bool use;
        // Note: Default is for legacy settings. Set to true in FlamingoDocumentProperties.Load
        return !Fields.TryGetValue(Keys.CustomVisibleSky, out use) || use;
      }
      set
      {
        Fields.Set(Keys.CustomVisibleSky, value);
      }
    }

    public string HdrFileName
    {
      get
      {
        string file;
        if (!Fields.TryGetValue(Keys.HdrFileName, out file))
          return string.Empty;
        return file;
      }
      set
      {
        Fields.Set(Keys.HdrFileName, value);
      }
    }

    /// <summary>
    /// Writes pass through FlamingoLight.ClampChannelValue, so an out-of-range channel is stored
    /// already clamped.
    /// </summary>
    public int SunChannel
    {
      get
      {
        int channel;
        if (!Fields.TryGetValue(Keys.SunChannel, out channel))
          return 0;
        return channel;
      }
      set
      {
        Fields.Set(Keys.SunChannel, Geometry.FlamingoLight.ClampChannelValue(value));
      }
    }

    /// <summary>
    /// Writes pass through FlamingoLight.ClampChannelValue as well, the same clamp used for
    /// SunChannel.
    /// </summary>
    public int SkyChannel
    {
      get
      {
        int channel;
        if (!Fields.TryGetValue(Keys.SkyChannel, out channel))
          return 0;
        return channel;
      }
      set
      {
        Fields.Set(Keys.SkyChannel, Geometry.FlamingoLight.ClampChannelValue(value));
      }
    }

    /// <summary>
    /// A missing field reads as ThreeColor, not the SolidColor the constructor stores. 0 maps to
    /// SolidColor, 1 to TwoColor, and any other integer to ThreeColor.
    /// </summary>
    public FlamingoBackgroundColorType ColorMode
    {
      get
      {
        int color;
        if (!Fields.TryGetValue(Keys.ColorMode, out color))
          return FlamingoBackgroundColorType.ThreeColor;

        if (color == 0)
          return FlamingoBackgroundColorType.SolidColor;
        if (1 == color)
          return FlamingoBackgroundColorType.TwoColor;
        return FlamingoBackgroundColorType.ThreeColor;
      }
      set
      {
        // Unlike the other setters, this write is bracketed as a Program-context change, so the
        // field-changed handler marks the environment modified.
        Interop.InteropBeginChange(this, ChangeContexts.Program);
        Interop.SetField(this, Keys.ColorMode, (int)value, ChangeContexts.Program);
        Interop.InteropEndChange(this);
      }
    }

    public bool ColorAnglesFromView
    {
      get
      {
        bool using_view;
        return !Fields.TryGetValue(Keys.ColorAnglesFromView, out using_view) || using_view;
      }
      set
      {
        Fields.Set(Keys.ColorAnglesFromView, value);
      }
    }

    public Color4f TopColor
    {
      get
      {
        Color4f col;
        if (!Fields.TryGetValue(Keys.TopColor, out col))
          return Color4f.Empty;
        return col;
      }
      set
      {
        Fields.Set(Keys.TopColor, value);
      }
    }
    
    public Color4f MiddleColor
    {
      get
      {
        Color4f col;
        if (!Fields.TryGetValue(Keys.MiddleColor, out col))
          return Color4f.Empty;
        return col;
      }
      set
      {
        Fields.Set(Keys.MiddleColor, value);
      }
    }

    /// <summary>
    /// Stored under the "color" key. SolidColor reads and writes this same field, so the solid
    /// colour and the gradient's bottom colour are always one value.
    /// </summary>
    public Color4f BottomColor
    {
      get
      {
        Color4f col;
        if (!Fields.TryGetValue(Keys.Color, out col))
          return Color4f.Empty;
        return col;
      }
      set
      {
        Fields.Set(Keys.Color, value);
      }
    }

    public Color4f SolidColor
    {
      get
      {
        return BottomColor;
      }
      set
      {
        BottomColor = value;
      }
    }

    /// <summary>
    /// A missing field reads as MaximumColorAngle (π/2), not the π/4 default the constructor
    /// stores.
    /// </summary>
    public float TopGradientAngle
    {
      get
      {
        float angle;
        if (!Fields.TryGetValue(Keys.TopGradientAngle, out angle))
          return MaximumColorAngle;
        return angle;
      }
      set
      {
        Fields.Set(Keys.TopGradientAngle, value);
      }
    }

    public float MiddleGradientAngle
    {
      get
      {
        float angle;
        if (!Fields.TryGetValue(Keys.MiddleGradientAngle, out angle))
          return 0.0f;
        return angle;
      }
      set
      {
        Fields.Set(Keys.MiddleGradientAngle, value);
      }

    }

    /// <summary>
    /// A missing field reads as MinimumColorAngle (-π/2), mirroring the top angle's fallback.
    /// </summary>
    public float BottomGradientAngle
    {
      get
      {
        float angle;
        if (!Fields.TryGetValue(Keys.BottomGradientAngle, out angle))
          return MinimumColorAngle;
        return angle;
      }
      set
      {
        Fields.Set(Keys.BottomGradientAngle, value);
      }
    }

    public static float DefaultTopColorAngle
    {
      get
      {
        return MaximumColorAngle / 2;
      }
    }

    public static float DefaultBottomColorAngle
    {
      get
      {
        return -DefaultTopColorAngle;
      }
    }

    public static float MaximumColorAngle
    {
      get
      {
        return (float)Math.PI / 2;
      }
    }

    public static float MinimumColorAngle
    {
      get
      {
        return -MaximumColorAngle;
      }
    }

    /// <summary>
    /// Stored 1 maps to Cylindrical and 2 to Spherical; a missing field or any other integer reads
    /// as Planar. The setter is protected, so outside code changes this through the fields.
    /// </summary>
    public FlamingoBackgroundProjection Projection
    {
      get
      {
        int projection;
        if (!Fields.TryGetValue(Keys.Projection, out projection))
          return FlamingoBackgroundProjection.Planar;
        if (1 == projection)
          return FlamingoBackgroundProjection.Cylindrical;
        if (2 == projection)
          return FlamingoBackgroundProjection.Spherical;
        return FlamingoBackgroundProjection.Planar;
      }
      protected set
      {
        Fields.Set(Keys.Projection, (int)value);
      }
    }

    public string ImageFileName
    {
      get
      {
        string name;
        if (!Fields.TryGetValue(Keys.ImageFileName, out name))
          return string.Empty;
        return name;
      }
      set
      {
        Fields.Set(Keys.ImageFileName, value);
      }
    }

    public float ImageRotationAngle
    {
      get
      {
        float angle;
        if (!Fields.TryGetValue(Keys.ImageRotationAngle, out angle))
          return 0.0f;
        return angle;
      }
      set
      {
        Fields.Set(Keys.ImageRotationAngle, value);
      }
    }

    public float HdrRotationAngle
    {
      get
      {
        float angle;
        if (!Fields.TryGetValue(Keys.HdrRotationAngle, out angle))
          return 0.0f;
        return angle;
      }
      set
      {
        Fields.Set(Keys.HdrRotationAngle, value);
      }
    }

    /// <summary>
    /// A missing field reads as false; only a stored true mirrors the HDR.
    /// </summary>
    public bool HdrMirrored
    {
      get
      {
        bool mirror;
        return Fields.TryGetValue(Keys.HdrMirrored, out mirror) && mirror;
      }
      set
      {
        Fields.Set(Keys.HdrMirrored, value);
      }
    }

    /// <summary>
    /// A missing field reads as 0. The setter clamps to [0, 2π]: writing 7.0 stores about 6.2832,
    /// and writing -1.0 stores 0.
    /// </summary>
    public float WidthAngle
    {
      get
      {
        float angle;
        if (!Fields.TryGetValue(Keys.WidthAngle, out angle))
          return 0.0f;
        return angle;
      }
      set
      {
        Fields.Set(Keys.WidthAngle, Math.Max(0.0f, (float)Math.Min(2 * Math.PI, value)));
      }
    }

    /// <summary>
    /// A missing field reads as true, as does a stored true.
    /// </summary>
    public bool ImageAnglesFromView
    {
      get
      {
        bool using_view;
        return !Fields.TryGetValue(Keys.ImageAnglesFromView, out using_view) || using_view;
      }
      set
      {
        Fields.Set(Keys.ImageAnglesFromView, value);
      }
    }

    /// <summary>
    /// A missing field reads as MaximumRotationAngle (π), while the constructor stores
    /// MaximumImageAngle (π/4).
    /// </summary>
    public float ImageTopAngle
    {
      get
      {
        float angle;
        if (!Fields.TryGetValue(Keys.ImageTopAngle, out angle))
          return MaximumRotationAngle;
        return angle;
      }
      set
      {
        Fields.Set(Keys.ImageTopAngle, value);
      }
    }

    /// <summary>
    /// A missing field reads as MinimumRotationAngle (-π), while the constructor stores -π/4.
    /// </summary>
    public float ImageBottomAngle
    {
      get
      {
        float angle;
        if (!Fields.TryGetValue(Keys.ImageBottomAngle, out angle))
          return MinimumRotationAngle;
        return angle;
      }
      set
      {
        Fields.Set(Keys.ImageBottomAngle, value);
      }
    }

    /// <summary>
    /// A missing field reads as 0, while the constructor stores 1.0; only content lacking the field
    /// sees the zero scale.
    /// </summary>
    public float ImageXScale
    {
      get
      {
        float value;
        if (!Fields.TryGetValue(Keys.ImageXScale, out value))
          return 0.0f;
        return value;
      }
      set
      {
        Fields.Set(Keys.ImageXScale, value);
      }
    }

    /// <summary>
    /// A missing field reads as 0, while the constructor stores 1.0, the same as the x-scale.
    /// </summary>
    public float ImageYScale
    {
      get
      {
        float value;
        if (!Fields.TryGetValue(Keys.ImageYScale, out value))
          return 0.0f;
        return value;
      }
      set
      {
        Fields.Set(Keys.ImageYScale, value);
      }
    }

    public float ImageXOffset
    {
      get
      {
        float value;
        if (!Fields.TryGetValue(Keys.ImageXOffset, out value))
          return 0.0f;
        return value;
      }
      set
      {
        Fields.Set(Keys.ImageXOffset, value);
      }
    }

    public float ImageYOffset
    {
      get
      {
        float value;
        if (!Fields.TryGetValue(Keys.ImageYOffset, out value))
          return 0.0f;
        return value;
      }
      set
      {
        Fields.Set(Keys.ImageYOffset, value);
      }
    }

    // If there is a reflected background child environment which exists, is a flamingo environment and channel is Reflected, return it
    // Otherwise, remove it if it exists, create a new reflected background child, and return it. Note that the returned child will
    // not automatically be a child of this environment and will not be shown in the UI until OnAddUserInterfaceSections is called again
    public FlamingoRenderEnvironment ReflectedEnvironment
    {
      get
      {
        return GetChildEnvironment(Keys.Reflected, ReflectedName, FlamingoBackgroundChannel.Reflected, true);
      }
    }

    // If there is a refracted background child environment which exists, is a flamingo environment and channel is Refracted, return it
    // Otherwise, remove it if it exists, create a new refracted background child, and return it. Note that the returned child will
    // not automatically be a child of this environment and will not be shown in the UI until OnAddUserInterfaceSections is called again
    public FlamingoRenderEnvironment RefractedEnvironment
    {
      get
      {
        return GetChildEnvironment(Keys.Refracted, RefractedName, FlamingoBackgroundChannel.Refracted, true);
      }
    }

    /// <summary>
    /// Read-only here; the field is written by the constructor and by AddChildEnvironmentSlot.
    /// Stored 1 or 2 cast to Reflected or Refracted, and a missing field or any other integer reads
    /// as Visible.
    /// </summary>
    public FlamingoBackgroundChannel Channel
    {
      get
      {
        int channel;
        if (!Fields.TryGetValue(Keys.Channel, out channel))
          return FlamingoBackgroundChannel.Visible;

        if (1 <= channel && channel <= 2)
          return (FlamingoBackgroundChannel)channel;
        return FlamingoBackgroundChannel.Visible;
      }
    }

    #endregion
  }
}
