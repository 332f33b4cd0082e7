/*
 * Wraps a native FlamingoMaterial as a Rhino render material, keeping every material parameter as
 * a named render-content field and translating in both directions. The constructor registers all
 * fields, taking their defaults from a temporary FlamingoMaterial that carries the subclass's
 * template. CreateFromFlamingoMaterial picks a subclass, then FromFlamingoMaterial walks the
 * native material tree and copies each node into fields, texture child slots and locked base and
 * vein child materials. ToFlamingoMaterial runs the reverse trip, reading fields back and
 * rebuilding branch nodes from the two child slots, and SimulateMaterial uses that result to fill
 * a plain Rhino material. Shared state is the per-instance load flag, the advanced-UI switch and a
 * lazily built static table of editor sections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Flamingo.DocObjects;
using Flamingo.Geometry;
using Flamingo.InteropWrappers.Rhino6SDK;
using Flamingo.Legacy;
using Flamingo.nXt.Common;
using Flamingo.nXt.Common.Annotations;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.Render.Fields;
using Rhino.UI;

namespace Flamingo
{
	/// <summary>
	/// Subclasses choose the template passed to the constructor and supply their own editor
	/// sections through FlamingoOnAddUserInterfaceSections.
	/// </summary>
	public abstract class FlamingoRenderMaterial : RenderMaterial
	{
		/// <summary>
		/// Registers every field this class reads or writes. The typed properties further down cast
		/// ValueAsObject straight to a type, so each key they use must be added here with that same
		/// value type, or the unboxing cast throws InvalidCastException.
		/// </summary>
		protected FlamingoRenderMaterial(FlamingoMaterialTemplate materialTemplate, bool addAdvancedUI)
		{
			m_add_advanced_ui = addAdvancedUI;

			Toolkit.EnsureInitialized(); // This does nothing if it has already been initialized.

			// The first argument lists the styles to switch on (quick preview and preview caching)
			// and the second lists the styles to switch off (texture summary and progressive
			// preview).
			ModifyRenderContentStyles(RenderContentStyles.QuickPreview | RenderContentStyles.PreviewCache, RenderContentStyles.TextureSummary | RenderContentStyles.ProgressivePreview);

			// The temporary material only supplies default values. The fields hold plain values
			// such as floats, bools and Color4f structs, so they stay valid after the using block
			// disposes it.
			using (var flamingo_material = new FlamingoMaterial())
			{
				// The default diffuse color is opaque and has 191 of 255 in each channel, which is
				// about 0.75 as a float, a light gray.
				flamingo_material.Color = new Color4f(System.Drawing.Color.FromArgb(255, 191, 191, 191));
				// The template is set before the wrapper below reads it, so the template field
				// defaults to the subclass's own template.
				flamingo_material.Template = materialTemplate;

				// The wrapper supplies the two derived values, reflectivity and reflectivity
				// color, next to the plain copies. Parameters that it does not carry are read from
				// flamingo_material directly further down.
				var material_to_render_material = new MaterialToRenderMaterial(flamingo_material);

				Fields.Add(Keys.ImportedFileName, string.Empty, Localization.LocalizeString("Imported from file", this, 244));
				// The node type is stored as an int. ToFlamingoMaterial and the NodeType property
				// convert it back through ConvertEnum.
				Fields.Add(Keys.NodeType, (int)flamingo_material.NodeType, Localization.LocalizeString("Node type", this, 191));

				// These two fields use their own key as the prompt instead of a localized string.
				Fields.Add(Keys.Template, (int)material_to_render_material.Template, Keys.Template);
				Fields.Add(Keys.UseAdvancedEditor, false, Keys.UseAdvancedEditor);

				Fields.Add(Keys.Color, material_to_render_material.Color,
					Localization.LocalizeString("Color", this, 116));

				Fields.Add(Keys.Fresnel, material_to_render_material.Fresnel,
					Localization.LocalizeString("Fresnel", this, 117));

				Fields.Add(Keys.HighlightColor, material_to_render_material.HighlightColor,
					Localization.LocalizeString("Highlight color", this, 118));

				Fields.Add(Keys.HighlightIntensity, material_to_render_material.HighlightIntensity,
					Localization.LocalizeString("Highlight color intensity", this, 119));

				Fields.Add(Keys.HighlightType, (int)material_to_render_material.HighlightType,
					Localization.LocalizeString("Highlight type", this, 120));

				Fields.Add(Keys.IOR, material_to_render_material.IndexOfRefraction,
					Localization.LocalizeString("IOR", this, 121));

				Fields.Add(Keys.Shine, material_to_render_material.Shininess,
					Localization.LocalizeString("Gloss", this, 122));

				Fields.Add(Keys.BlurryTransparency, flamingo_material.BlurryTransparency, Localization.LocalizeString("Blurry transparency", this, 127));

				Fields.Add(Keys.Reflectivity, material_to_render_material.Reflectivity,
					Localization.LocalizeString("Reflectivity", this, 123));

				// For a metallic highlight this color is the diffuse color; otherwise it is the
				// highlight color. The rule is in MaterialToRenderMaterial.
				Fields.Add(Keys.ReflectivityColor, material_to_render_material.ReflectivityColor,
					Localization.LocalizeString("Reflectivity", this, 124));

				Fields.Add(Keys.ReflectiveShader, (int)flamingo_material.ReflectiveShader, Localization.LocalizeString("Reflective shader", this, 128));

				Fields.Add(Keys.Transparency, material_to_render_material.Transparency,
					Localization.LocalizeString("Transparency", this, 125));

				Fields.Add(Keys.UseTransparencyColor, material_to_render_material.UseTransparencyColor,
					Localization.LocalizeString("Use transparency color", this, 253));

				Fields.Add(Keys.TransparencyColor, material_to_render_material.TransparencyColor,
					Localization.LocalizeString("Transparency color", this, 126));

				Fields.Add(Keys.Translucency, material_to_render_material.Translucency,
					Localization.LocalizeString("Translucency", this, 183));

				Fields.Add(Keys.Scattering, flamingo_material.Scattering, Localization.LocalizeString("Scattering", this, 184));

				Fields.Add(Keys.Attenuation, flamingo_material.Attenuation, Localization.LocalizeString("Attenuation", this, 185));

				Fields.Add(Keys.Dispersion, flamingo_material.Dispersion, Localization.LocalizeString("Dispersion", this, 186));

				Fields.Add(Keys.DispSaturation, flamingo_material.DispSaturation, Localization.LocalizeString("Dispersion saturation", this, 187));

				Fields.Add(Keys.Glow, flamingo_material.Glow, Localization.LocalizeString("Glow", this, 188));

				Fields.Add(Keys.SandpaperOn, flamingo_material.Sandpaper.On, Localization.LocalizeString("Sandpaper on", this, 189));

				// The strength fields are added without a prompt string, unlike their neighbours.
				Fields.Add(Keys.SandpaperStrength, flamingo_material.Sandpaper.Strength);

				Fields.Add(Keys.SandpaperLockScaleAspectRatio, flamingo_material.Sandpaper.LockScaleAspectRatio, Localization.LocalizeString("Lock sandpaper scale aspect ratio", this, 190));

				// Scales are Point3f on the native material but are stored as Vector3d fields.
				// Each reader converts them back with Convert.ToPoint3F.
				Fields.Add(Keys.SandpaperScale, Convert.ToVector3D(flamingo_material.Sandpaper.Scale), Localization.LocalizeString("Sandpaper scale", this, 192));

				Fields.Add(Keys.RubbleOn, flamingo_material.Rubble.On, Localization.LocalizeString("Rubble on", this, 194));

				Fields.Add(Keys.RubbleStrength, flamingo_material.Rubble.Strength);

				Fields.Add(Keys.RubbleLockScaleAspectRatio, flamingo_material.Rubble.LockScaleAspectRatio, Localization.LocalizeString("Lock rubble scale aspect ratio", this, 195));

				Fields.Add(Keys.RubbleScale, Convert.ToVector3D(flamingo_material.Rubble.Scale), Localization.LocalizeString("Rubble scale", this, 193));

				Fields.Add(Keys.WrinkledOn, flamingo_material.Wrinkled.On, Localization.LocalizeString("Wrinkled on", this, 199));

				Fields.Add(Keys.WrinkledStrength, flamingo_material.Wrinkled.Strength);

				Fields.Add(Keys.WrinkledLockScaleAspectRatio, flamingo_material.Wrinkled.LockScaleAspectRatio, Localization.LocalizeString("Lock wrinkled scale aspect ratio", this, 200));

				Fields.Add(Keys.WrinkledScale, Convert.ToVector3D(flamingo_material.Wrinkled.Scale), Localization.LocalizeString("Wrinkled scale", this, 196));

				Fields.Add(Keys.MarbledOn, flamingo_material.Marbled.On, Localization.LocalizeString("Marbled on", this, 204));

				Fields.Add(Keys.MarbledStrength, flamingo_material.Marbled.Strength);

				Fields.Add(Keys.MarbledLockScaleAspectRatio, flamingo_material.Marbled.LockScaleAspectRatio, Localization.LocalizeString("Lock marbled aspect ratio", this, 205));

				Fields.Add(Keys.MarbledScale, Convert.ToVector3D(flamingo_material.Marbled.Scale), Localization.LocalizeString("Marbled scale", this, 197));

				Fields.Add(Keys.PyramidOn, flamingo_material.Pyramid.On, Localization.LocalizeString("Pyramid on", this, 209));

				Fields.Add(Keys.PyramidStrength, flamingo_material.Pyramid.Strength);

				Fields.Add(Keys.PyramidRotation, flamingo_material.Pyramid.Rotation);

				Fields.Add(Keys.PyramidLockScaleAspectRatio, flamingo_material.Marbled.LockScaleAspectRatio, Localization.LocalizeString("Lock pyramid scale aspect ratio", this, 210));

				Fields.Add(Keys.PyramidScale, Convert.ToVector3D(flamingo_material.Pyramid.Scale), Localization.LocalizeString("Pyramid scale", this, 198));

				// Both lock-ratio flags start true and come from no material value. Neither the
				// loader nor ToFlamingoMaterial touches them, so they exist only on the render
				// content.
				Fields.Add(Keys.ScaleLockRatio, true, Localization.LocalizeString("Lock scale x, y, z ratio", this, 247));

				Fields.Add(Keys.WeightLockRatio, true, Localization.LocalizeString("Lock weight x-y ratio", this, 265));

				Fields.Add(Keys.AngularBlendStart, flamingo_material.AngularBlendStart, Localization.LocalizeString("Angular blend start", this, 203));

				Fields.Add(Keys.AngularBlendEnd, flamingo_material.AngularBlendEnd, Localization.LocalizeString("Angular blend end", this, 206));

				Fields.Add(Keys.Scale, Convert.ToVector3D(flamingo_material.Scale), Localization.LocalizeString("Tile scale", this, 207));

				Fields.Add(Keys.Weight, flamingo_material.Weight, Localization.LocalizeString("Weight", this, 208));

				Fields.Add(Keys.WeightY, flamingo_material.WeightY, Localization.LocalizeString("Weight-Y", this, 211));

				Fields.Add(Keys.Blend, flamingo_material.Blend, Localization.LocalizeString("Blend", this, 212));

				// The three blend-image flags start false. FromFlamingoMaterialHelper overwrites
				// them only when it loads a non-leaf node.
				Fields.Add(Keys.BlendUseImage, false, Localization.LocalizeString("Blend, use image", this, 213));

				Fields.Add(Keys.BlendUseAlpha, false, Localization.LocalizeString("Blend, use alpha", this, 242));

				Fields.Add(Keys.BlendReverseImage, false, Localization.LocalizeString("Blend, reverse image", this, 243));

				Fields.Add(Keys.Turbulence, flamingo_material.Turbulence, Localization.LocalizeString("Turbulence", this, 245));

				Fields.Add(Keys.Veneer, flamingo_material.Veneer, Localization.LocalizeString("Veneer", this, 246));

				Fields.Add(Keys.Offset, flamingo_material.Offset, Localization.LocalizeString("Offset", this, 248));

				Fields.Add(Keys.VaryColor, flamingo_material.VaryColor, Localization.LocalizeString("Vary color", this, 249));

				Fields.Add(Keys.VaryOrigin, Convert.ToVector3D(flamingo_material.VaryOrigin), Localization.LocalizeString("Vary origin", this, 250));
			}
		}

		/// <summary>
		/// Called first from OnAddUserInterfaceSections, so a subclass's own sections are added
		/// before the shared advanced sections.
		/// </summary>
		protected abstract void FlamingoOnAddUserInterfaceSections();

		/// <summary>
		/// Describes one editor page of the advanced UI: an untranslated display name, whether the
		/// page belongs to a procedural kind, and the page type that the interop layer hosts.
		/// Instances are read-only and are made only through Create.
		/// </summary>
		public class AdvancedMaterialSection
		{
			public static AdvancedMaterialSection Create(string englishName, bool procedural, Type type)
			{
				return new AdvancedMaterialSection(englishName, procedural, type);
			}

			private AdvancedMaterialSection(string englishName, bool procedural, Type type)
			{
				EnglishName = englishName;
				IsProcedural = procedural;
				PageType = type;
			}

			public string EnglishName
			{
				get;
			}

			public Type PageType
			{
				get;
			}

			public bool IsProcedural
			{
				get;
			}
		}

		/// <summary>
		/// These strings name the render-content fields and child slots. The constructor, the
		/// loader, ToFlamingoMaterial and the typed properties stay in step only because each
		/// refers to the same property here.
		/// </summary>
		public static class Keys
		{
			public static string NodeType => "node-type";

			/// <summary>
			/// The two slots of a branch node: the first native child goes to the base slot and the
			/// second to the vein slot.
			/// </summary>
			internal static string BaseChildSlot => "base-child-slot";

			internal static string VeinChildSlot => "vein-child-slot";

			public static string UseAdvancedEditor => "use-advanced-editor";

			public static string ImportedFileName => "imported-file-name";

			/// <summary>
			/// Texture slots 0 to 3 correspond to FlamingoMaterialImageIndex.Index0 to Index3 in
			/// the texture_slots arrays and in TextureSlotNameFromIndex. Slot 0 has no numeric
			/// suffix.
			/// </summary>
			public static string TextureSlot0 => "bitmap-texture";

			public static string TextureSlot1 => "bitmap-texture-1";

			public static string TextureSlot2 => "bitmap-texture-2";

			public static string TextureSlot3 => "bitmap-texture-3";

			/// <summary>
			/// Some key strings differ from their property names: Color is stored as "diffuse",
			/// HighlightColor as "specular" and Scale as "tile-scale".
			/// </summary>
			public static string Color => "diffuse";

			public static string Fresnel => "fresnel";

			public static string HighlightColor => "specular";

			public static string HighlightIntensity => "highlight-intensity";

			public static string HighlightType => "highlight-type";

			public static string IOR => "ior";

			public static string Reflectivity => "reflectivity";

			public static string ReflectivityColor => "reflectivity-color";

			public static string ReflectiveShader => "reflective-shader";

			public static string Shine => "shine";

			public static string BlurryTransparency => "blurry-transparency";

			public static string Transparency => "transparency";

			public static string UseTransparencyColor => "use-transparency-color";

			public static string TransparencyColor => "transparency-color";

			public static string Translucency => "translucency";

			public static string Scattering => "scattering";

			public static string Attenuation => "attenuation";

			public static string Dispersion => "dispersion";

			public static string DispSaturation => "disp-saturation";

			public static string Glow => "glow";

			public static string Template => "template";

			public static string SandpaperOn => "sandpaper-on";

			public static string SandpaperStrength => "sandpaper-strength";

			public static string RubbleOn => "rubble-on";

			public static string RubbleStrength => "rubble-strength";

			public static string PyramidOn => "pyramid-on";

			public static string PyramidStrength => "pyramid-strength";

			public static string PyramidRotation => "pyramid-rotation";

			public static string WrinkledOn => "wrinkled-on";

			public static string WrinkledStrength => "wrinkled-strength";

			public static string MarbledOn => "marbled-on";

			public static string MarbledStrength => "marbled-strength";

			public static string SandpaperLockScaleAspectRatio => "sandpaper-lock-scale-aspect-ratio";

			public static string SandpaperScale => "sandpaper-scale";

			public static string RubbleLockScaleAspectRatio => "rubble-lock-scale-aspect-ratio";

			public static string RubbleScale => "rubble-scale";

			public static string WrinkledLockScaleAspectRatio => "wrinkled-lock-scale-aspect-ratio";

			public static string WrinkledScale => "wrinkled-scale";

			public static string MarbledLockScaleAspectRatio => "marbled-lock-scale-aspect-ratio";

			public static string MarbledScale => "marbled-scale";

			public static string PyramidLockScaleAspectRatio => "pyramid-lock-scale-aspect-ratio";

			public static string PyramidScale => "pyramid-scale";

			public static string ScaleLockRatio => "scale-lock-ratio";

			public static string WeightLockRatio => "weight-lock-ratio";

			public static string AngularBlendStart => "angular-blend-start";

			public static string AngularBlendEnd => "angular-blend-end";

			public static string Scale => "tile-scale";

			public static string Weight => "weight";

			public static string WeightY => "weight-y";

			public static string Blend => "blend";

			public static string BlendImage => "blend-image";

			public static string BlendUseImage => "blend-use-image";

			public static string BlendUseAlpha => "blend-use-alpha";

			public static string BlendReverseImage => "blend-reverse-image";

			public static string Turbulence => "turbulence";

			public static string Veneer => "veneer";

			public static string Offset => "offset";

			public static string VaryOrigin => "vary-origin";

			public static string VaryColor => "vary-color";
		}

		/// <summary>
		/// The template decides first. Node type is consulted only when the template matches none
		/// of the eight listed cases: an Empty node type then gives the advanced material, and
		/// every other node type gives the procedural material. For example, Glass with any node
		/// type yields the glass subclass.
		/// </summary>
		public static FlamingoRenderMaterial CreateFromMaterialTemplate(FlamingoMaterialTemplate template, FlamingoMaterialNodeType nodeType)
		{
			switch (template)
			{
				case FlamingoMaterialTemplate.Clear:
					return new FlamingoClearFinishRenderMaterial();

				case FlamingoMaterialTemplate.Glass:
					return new FlamingoGlassRenderMaterial();

				case FlamingoMaterialTemplate.Glossy:
					return new FlamingoGlossyRenderMaterial();

				case FlamingoMaterialTemplate.Metal:
					return new FlamingoMetalRenderMaterial();

				case FlamingoMaterialTemplate.Plastic:
					return new FlamingoPlasticRenderMaterial();

				case FlamingoMaterialTemplate.SolidColor:
					return new FlamingoSolidColorRenderMaterial();

				case FlamingoMaterialTemplate.TextureSet:
					return new FlamingoTextureSetRenderMaterial();

				case FlamingoMaterialTemplate.Textured:
					return new FlamingoTexturedRenderMaterial();
			}

			if (nodeType == FlamingoMaterialNodeType.Empty)
				return new FlamingoAdvancedRenderMaterial();

			return new FlamingoProceduralRenderMaterial();
		}

		/// <summary>
		/// Builds the matching subclass, sets its preview size, then loads every value from the
		/// native material with change notifications set to Ignore.
		/// </summary>
		public static FlamingoRenderMaterial CreateFromFlamingoMaterial(FlamingoMaterial flamingoMaterial)
		{
			if (flamingoMaterial == null)
				throw new ArgumentNullException(nameof(flamingoMaterial));

			var ret = CreateFromMaterialTemplate(flamingoMaterial.Template, flamingoMaterial.NodeType);

			// Converts the stored preview scale into document scale by division. For example, a
			// PreviewScale of 2 with a ToRhinoScale of 0.5 gives a default preview size of 4.
			ret.DefaultPreviewSize = flamingoMaterial.PreviewScale / ret.ToRhinoScale;

			ret.FromFlamingoMaterial(flamingoMaterial, RenderContent.ChangeContexts.Ignore);

			return ret;
		}

		/// <summary>
		/// A snapshot of the parameters that are shared by the constructor and the loader, plus two
		/// values derived from them. The constructor overwrites the field initializers, and a null
		/// material throws.
		/// </summary>
		internal class MaterialToRenderMaterial
		{
			public MaterialToRenderMaterial(FlamingoMaterial flamingoMaterial)
			{
				if (flamingoMaterial == null)
					throw new ArgumentNullException(nameof(flamingoMaterial));

				Color = flamingoMaterial.Color;
				Fresnel = flamingoMaterial.Fresnel;
				HighlightColor = flamingoMaterial.HighlightColor;
				HighlightIntensity = flamingoMaterial.HighlightIntensity;
				HighlightType = flamingoMaterial.HighlightType;
				IndexOfRefraction = flamingoMaterial.IndexOfRefraction;
				Shininess = flamingoMaterial.Shininess;
				Transparency = flamingoMaterial.Transparency;
				TransparencyColor = flamingoMaterial.TransparencyColor;
				UseTransparencyColor = flamingoMaterial.UseTransparencyColor;
				Translucency = flamingoMaterial.Translucency;

				Template = flamingoMaterial.Template;

				// Reflectivity shrinks as transparency grows. Example: transparency 0.25 and
				// shininess 0.8 give (1 - 0.25) * 0.8 = 0.6, and a fully transparent material
				// gives 0.
				Reflectivity = (1.0 - flamingoMaterial.Transparency) * flamingoMaterial.Shininess;

				// For a metallic highlight the diffuse color is used, otherwise the highlight
				// color.
				ReflectivityColor = flamingoMaterial.HighlightType == FlamingoMaterialHighlightType.Metallic ? flamingoMaterial.Color : flamingoMaterial.HighlightColor;
			}

			public readonly Color4f Color = Color4f.Empty;

			public readonly float Fresnel;

			public readonly Color4f HighlightColor = Color4f.Empty;

			public readonly float HighlightIntensity;

			public readonly FlamingoMaterialHighlightType HighlightType = FlamingoMaterialHighlightType.Custom;

			public readonly float IndexOfRefraction;

			public readonly float Shininess;

			public readonly float Transparency;

			public readonly float Translucency;

			public readonly Color4f TransparencyColor;

			public readonly bool UseTransparencyColor;

			public readonly FlamingoMaterialTemplate Template;

			public readonly double Reflectivity;

			public readonly Color4f ReflectivityColor = Color4f.Empty;
		}

		/// <summary>
		/// Set to true while FromFlamingoMaterialHelper copies values in. The helper saves the
		/// prior value and restores it on both of its return paths, so a nested call on the same
		/// instance leaves the flag as it found it.
		/// </summary>
		bool m_in_set_flamingo_material = false;
		/// <summary>
		/// Static and shared by every instance. It is built on the first read of
		/// AdvancedUserInterfaceSections, so its localized keys are fixed at that moment.
		/// </summary>
		static Dictionary<string, AdvancedMaterialSection> g_advanced_user_interface_sections = null;
		/// <summary>
		/// Overwritten by the constructor argument. When false, OnAddUserInterfaceSections adds
		/// only the subclass's sections.
		/// </summary>
		bool m_add_advanced_ui = true;

		/// <summary>
		/// Saves the native tree cursor, loads the whole tree starting at the root, then puts the
		/// cursor back, so callers see no change in the material's position.
		/// </summary>
		void FromFlamingoMaterial(FlamingoMaterial flamingoMaterial, RenderContent.ChangeContexts changeContexts)
		{        
			if (flamingoMaterial == null)
				return;

			uint level;
			uint path;

			flamingoMaterial.TryGetTreePos(out level, out path);

			// Starting at the root makes the load cover the full tree, wherever the caller had
			// left the cursor.
			flamingoMaterial.SetTreePosition(FlamingoMaterialTreePostion.Root);

			FromFlamingoMaterialHelper(flamingoMaterial, true, changeContexts);

			// Level and path are unsigned, so "< 1" means zero. A zero position is restored by
			// going to Root rather than by calling SetTreePosition(0, 0).
			if (level < 1 && path < 1)
				flamingoMaterial.SetTreePosition(FlamingoMaterialTreePostion.Root);
			else
				flamingoMaterial.SetTreePosition(level, path);
		}

		/// <summary>
		/// Loads from the node the cursor is on now, without moving to the root or restoring
		/// afterwards. With recursive set to false, only that node's fields and textures are
		/// loaded.
		/// </summary>
		internal void FromFlamingoMaterialCurrentPostion(FlamingoMaterial flamingoMaterial, bool recursive, RenderContent.ChangeContexts changeContexts)
		{
			FromFlamingoMaterialHelper(flamingoMaterial, recursive, changeContexts);
		}

		/// <summary>
		/// The order is: field values in one change bracket, then texture slots, then removal of
		/// the old base and vein children, then, for a branch loaded recursively, a rebuild of both
		/// children. Each call leaves the native cursor on the node where it started.
		/// </summary>
		void FromFlamingoMaterialHelper(FlamingoMaterial flamingoMaterial, bool recursive, RenderContent.ChangeContexts changeContexts)
		{
			if (flamingoMaterial == null)
				return;

			var material_to_render_material = new MaterialToRenderMaterial(flamingoMaterial);

			// Kept so that both exit paths can restore the caller's value rather than forcing it
			// back to false.
			var in_set_flamingo_material = m_in_set_flamingo_material;

			m_in_set_flamingo_material = true;

			// Brackets the field writes so they are applied as one change under the given context,
			// closed by InteropEndChange below.
			Interop.InteropBeginChange(this, changeContexts);

			Interop.SetField(this, Keys.NodeType, (int)flamingoMaterial.NodeType, changeContexts);

			Interop.SetField(this, Keys.Template, (int)material_to_render_material.Template,	changeContexts);

			Interop.SetField(this, Keys.Color, material_to_render_material.Color, changeContexts);

			Interop.SetField(this, Keys.Fresnel, material_to_render_material.Fresnel, changeContexts);

			Interop.SetField(this, Keys.HighlightColor, material_to_render_material.HighlightColor, changeContexts);

			Interop.SetField(this, Keys.HighlightIntensity, material_to_render_material.HighlightIntensity, changeContexts);

			Interop.SetField(this, Keys.HighlightType, (int)material_to_render_material.HighlightType, changeContexts);

			Interop.SetField(this, Keys.IOR, material_to_render_material.IndexOfRefraction, changeContexts);

			Interop.SetField(this, Keys.Shine, material_to_render_material.Shininess, changeContexts);

			// The parameters the wrapper does not carry, such as this one, are read directly from
			// the native material.
			Interop.SetField(this, Keys.BlurryTransparency, flamingoMaterial.BlurryTransparency, changeContexts);

			Interop.SetField(this, Keys.Reflectivity, material_to_render_material.Reflectivity, changeContexts);

			Interop.SetField(this, Keys.ReflectivityColor, material_to_render_material.ReflectivityColor, changeContexts);

			Interop.SetField(this, Keys.ReflectiveShader, (int)flamingoMaterial.ReflectiveShader, changeContexts);

			Interop.SetField(this, Keys.Transparency, material_to_render_material.Transparency, changeContexts);

			Interop.SetField(this, Keys.TransparencyColor, material_to_render_material.TransparencyColor, changeContexts);

			Interop.SetField(this, Keys.UseTransparencyColor, flamingoMaterial.UseTransparencyColor, changeContexts);

			Interop.SetField(this, Keys.Translucency, material_to_render_material.Translucency, changeContexts);

			Interop.SetField(this, Keys.Scattering, flamingoMaterial.Scattering, changeContexts);

			Interop.SetField(this, Keys.Attenuation, flamingoMaterial.Attenuation, changeContexts);

			Interop.SetField(this, Keys.Dispersion, flamingoMaterial.Dispersion, changeContexts);

			Interop.SetField(this, Keys.DispSaturation, flamingoMaterial.DispSaturation, changeContexts);

			Interop.SetField(this, Keys.Glow, flamingoMaterial.Glow, changeContexts);

			// ---

			Interop.SetField(this, Keys.SandpaperOn, flamingoMaterial.Sandpaper.On, changeContexts);

			Interop.SetField(this, Keys.SandpaperStrength, flamingoMaterial.Sandpaper.Strength, changeContexts);

			Interop.SetField(this, Keys.SandpaperLockScaleAspectRatio, flamingoMaterial.Sandpaper.LockScaleAspectRatio, changeContexts);

			// One local is reused for all five displacement groups, each converted from Point3f to
			// Vector3d for its field.
			var scale = flamingoMaterial.Sandpaper.Scale;

			Interop.SetField(this, Keys.SandpaperScale, Convert.ToVector3D(scale), changeContexts);

			// ---

			Interop.SetField(this, Keys.RubbleOn, flamingoMaterial.Rubble.On, changeContexts);

			Interop.SetField(this, Keys.RubbleStrength, flamingoMaterial.Rubble.Strength, changeContexts);

			Interop.SetField(this, Keys.RubbleLockScaleAspectRatio, flamingoMaterial.Rubble.LockScaleAspectRatio, changeContexts);

			scale = flamingoMaterial.Rubble.Scale;

			Interop.SetField(this, Keys.RubbleScale, Convert.ToVector3D(scale), changeContexts);

			// ---

			Interop.SetField(this, Keys.WrinkledOn, flamingoMaterial.Wrinkled.On, changeContexts);

			Interop.SetField(this, Keys.WrinkledStrength, flamingoMaterial.Wrinkled.Strength, changeContexts);

			Interop.SetField(this, Keys.WrinkledLockScaleAspectRatio, flamingoMaterial.Wrinkled.LockScaleAspectRatio, changeContexts);

			scale = flamingoMaterial.Wrinkled.Scale;

			Interop.SetField(this, Keys.WrinkledScale, Convert.ToVector3D(scale), changeContexts);

			// ---

			Interop.SetField(this, Keys.MarbledOn, flamingoMaterial.Marbled.On, changeContexts);

			Interop.SetField(this, Keys.MarbledStrength, flamingoMaterial.Marbled.Strength, changeContexts);

			Interop.SetField(this, Keys.MarbledLockScaleAspectRatio, flamingoMaterial.Marbled.LockScaleAspectRatio, changeContexts);

			scale = flamingoMaterial.Marbled.Scale;

			Interop.SetField(this, Keys.MarbledScale, Convert.ToVector3D(scale), changeContexts);

			// ---

			Interop.SetField(this, Keys.PyramidOn, flamingoMaterial.Pyramid.On, changeContexts);

			Interop.SetField(this, Keys.PyramidStrength, flamingoMaterial.Pyramid.Strength, changeContexts);

			Interop.SetField(this, Keys.PyramidRotation, flamingoMaterial.Pyramid.Rotation, changeContexts);

			Interop.SetField(this, Keys.PyramidLockScaleAspectRatio, flamingoMaterial.Pyramid.LockScaleAspectRatio, changeContexts);

			scale = flamingoMaterial.Pyramid.Scale;

			Interop.SetField(this, Keys.PyramidScale, Convert.ToVector3D(scale), changeContexts);

			// ---

			Interop.SetField(this, Keys.AngularBlendStart, flamingoMaterial.AngularBlendStart, changeContexts);

			Interop.SetField(this, Keys.AngularBlendEnd, flamingoMaterial.AngularBlendEnd, changeContexts);

			Interop.SetField(this, Keys.Scale, Convert.ToVector3D(flamingoMaterial.Scale), changeContexts);

			Interop.SetField(this, Keys.Weight, flamingoMaterial.Weight, changeContexts);

			Interop.SetField(this, Keys.WeightY, flamingoMaterial.WeightY, changeContexts);

			// Blend values exist only on branch nodes. A leaf keeps whatever these fields already
			// held, which is either the constructor defaults or an earlier load.
			if (!flamingoMaterial.IsLeaf)
			{
				Interop.SetField(this, Keys.Blend, flamingoMaterial.Blend, changeContexts);

				Interop.SetField(this, Keys.BlendUseImage, flamingoMaterial.BlendUseImage, changeContexts);

				Interop.SetField(this, Keys.BlendUseAlpha, flamingoMaterial.BlendUseAlpha, changeContexts);

				Interop.SetField(this, Keys.BlendReverseImage, flamingoMaterial.BlendReverseImage, changeContexts);
			}

			Interop.SetField(this, Keys.Turbulence, flamingoMaterial.Turbulence, changeContexts);

			Interop.SetField(this, Keys.Veneer, flamingoMaterial.Veneer, changeContexts);

			Interop.SetField(this, Keys.Offset, flamingoMaterial.Offset, changeContexts);

			Interop.SetField(this, Keys.VaryColor, flamingoMaterial.VaryColor, changeContexts);

			Interop.SetField(this, Keys.VaryOrigin, Convert.ToVector3D(flamingoMaterial.VaryOrigin), changeContexts);

			Interop.InteropEndChange(this);

			// Do texture slots last because adding texture child slots will cause interop notifications which will reset the field values.

			var texture_slots = new[]
			{
				new KeyValuePair<FlamingoMaterialImageIndex, string>(FlamingoMaterialImageIndex.Index0, Keys.TextureSlot0),
				new KeyValuePair<FlamingoMaterialImageIndex, string>(FlamingoMaterialImageIndex.Index1, Keys.TextureSlot1),
				new KeyValuePair<FlamingoMaterialImageIndex, string>(FlamingoMaterialImageIndex.Index2, Keys.TextureSlot2),
				new KeyValuePair<FlamingoMaterialImageIndex, string>(FlamingoMaterialImageIndex.Index3, Keys.TextureSlot3),
			};

			// With the Ignore context, a ContentUndoBlocker covers the texture and child-slot
			// work. Otherwise the using statement receives null, which C# permits; it then
			// disposes nothing.
			using (changeContexts == RenderContent.ChangeContexts.Ignore ? new ContentUndoBlocker() : null)
			{
				foreach (var texture_slot in texture_slots)
				{
					// Only slots whose image is present get a new child. A slot with no image
					// keeps any child it already had.
					var image = flamingoMaterial.Image(texture_slot.Key);

					if (image != null)
						AddMaterialImageChildSlot(texture_slot.Value, image, changeContexts);
				}

				// The blend image is set on every node, leaf or branch, and the using block
				// disposes it after it has been converted to a texture child.
				using (var blend_image = flamingoMaterial.BlendImage)
					AddMaterialImageChildSlot(Keys.BlendImage, blend_image, changeContexts);

				// The old children are removed before any rebuild, so reloading a branch as a leaf
				// leaves no stale base or vein material behind.
				DeleteChild(Keys.BaseChildSlot, changeContexts);

				DeleteChild(Keys.VeinChildSlot, changeContexts);

				// For a leaf node, or when recursion is off, the flag is restored here and the
				// call returns. Leaving the using block disposes the undo blocker.
				if (flamingoMaterial.IsLeaf || !recursive)
				{
					m_in_set_flamingo_material = in_set_flamingo_material;

					return;
				}
			}

			// Child construction runs after the undo blocker's block has ended.
			flamingoMaterial.SetTreePosition(FlamingoMaterialTreePostion.FirstChild);

			// A new advanced material is made for the first child whatever that child's template
			// is. It is locked and given its slot name before it is loaded.
			var base_material = new FlamingoAdvancedRenderMaterial
			{
				ChildSlotName = Keys.BaseChildSlot,
				IsLocked = true,
			};

			// The recursive load returns with the cursor back on the first child, so the Parent
			// step below reliably reaches this node again.
			base_material.FromFlamingoMaterialHelper(flamingoMaterial, true, changeContexts);

			Interop.InteropBeginChange(this, changeContexts);

			Interop.InteropSetChild(this, base_material, Keys.BaseChildSlot, changeContexts);

			// The second child is reached by going back to the parent and then moving to the
			// sibling.
			flamingoMaterial.SetTreePosition(FlamingoMaterialTreePostion.Parent);

			flamingoMaterial.SetTreePosition(FlamingoMaterialTreePostion.SecondChild);

			var vein_material = new FlamingoAdvancedRenderMaterial
			{
				ChildSlotName = Keys.VeinChildSlot,
				IsLocked = true,
			};

			vein_material.FromFlamingoMaterialHelper(flamingoMaterial, true, changeContexts);

			Interop.InteropSetChild(this, vein_material, Keys.VeinChildSlot, changeContexts);

			Interop.InteropEndChange(this);

			// Returns the cursor to this node, keeping the rule that each call ends where it
			// started. Recursion depends on that rule.
			flamingoMaterial.SetTreePosition(FlamingoMaterialTreePostion.Parent);

			m_in_set_flamingo_material = in_set_flamingo_material;
		}

		/// <summary>
		/// Converts the image into a FlamingoRenderTexture and installs it in the named slot inside
		/// its own change bracket.
		/// </summary>
		void AddMaterialImageChildSlot(string childSlotName, MaterialImage image, RenderContent.ChangeContexts changeContexts)
		{
			var texture = FlamingoRenderTexture.FromMaterialImage(image);

			Interop.InteropBeginChange(this, changeContexts);

			Interop.InteropSetChild(this, texture, childSlotName, changeContexts);

			Interop.InteropEndChange(this);
		}

		/// <summary>
		/// Same as the image variant, but installs a texture that already exists.
		/// </summary>
		void AddMaterialTextureChildSlot(string childSlotName, FlamingoRenderTexture texture, RenderContent.ChangeContexts changeContexts)
		{
			Interop.InteropBeginChange(this, changeContexts);

			Interop.InteropSetChild(this, texture, childSlotName, changeContexts);

			Interop.InteropEndChange(this);
		}

		/// <summary>
		/// Public entry point. It does not filter displacement images the way a preview conversion
		/// does.
		/// </summary>
		public FlamingoMaterial ToFlamingoMaterial()
		{
			return ToFlamingoMaterial(false);
		}

		/// <summary>
		/// Creates a new native material, fills it from this content and its children, then moves
		/// the cursor to the root so the caller receives the top node. The caller owns the result
		/// and disposes it, as SimulateMaterial does.
		/// </summary>
		internal FlamingoMaterial ToFlamingoMaterial(bool renderPreview)
		{
			var flamingo_material = new FlamingoMaterial();

			uint level;

			uint path;

			flamingo_material.TryGetTreePos(out level, out path);

			ToFlamingoMaterial(renderPreview, this, flamingo_material);

			flamingo_material.SetTreePosition(FlamingoMaterialTreePostion.Root);

			return flamingo_material;
		}

		/// <summary>
		/// Records, for each render material in a converted branch tree, its content id, its
		/// document serial number and the native tree position where it was written. A caller can
		/// then find the native node that belongs to a given content. ToFlamingoMaterial fills Base
		/// and Vein only when a map is passed in.
		/// </summary>
		internal class FlamingoMaterialTreeMap
		{
			private readonly uint m_level;

			private readonly uint m_path;

			public FlamingoMaterialTreeMap Base;

			public FlamingoMaterialTreeMap Vein;

			public Guid ContentId { get; private set; }

			public uint DocRuntimeSerailNumber { get; private set; }

			public uint Level => m_level;

			public uint Path => m_path;

			public FlamingoMaterialTreeMap(FlamingoRenderMaterial renderMaterial, FlamingoMaterial material)
			{               
				ContentId = renderMaterial.Id;
				// The document serial number is stored with the id, so identical content ids in
				// different documents do not match.
				DocRuntimeSerailNumber = FlamingoDoc.RhinoDocRuntimeSerialNumber(renderMaterial.Document);
				material.TryGetTreePos(out m_level, out m_path);
			}

			public FlamingoMaterialTreeMap FindContent(Guid contentId, uint documentId)
			{
				return FindContent(this, contentId, documentId);
			}

			/// <summary>
			/// Depth-first search that checks this node, then the whole base subtree, then the vein
			/// subtree. The first match wins, and the result is null when no node matches.
			/// </summary>
			static FlamingoMaterialTreeMap FindContent(FlamingoMaterialTreeMap map, Guid contentId, uint documentId)
			{
				if (map == null)
					return null;

				if (map.ContentId == contentId && map.DocRuntimeSerailNumber == documentId)
					return map;

				var ret_val = FindContent(map.Base, contentId, documentId);

				if (ret_val != null)
					return ret_val;

				ret_val = FindContent(map.Vein, contentId, documentId);

				return ret_val;
			}
		}

		/// <summary>
		/// Static and recursive. It detects whether this content is a branch, creates the native
		/// node when it is, copies every field that TryGetValue finds, adds textures, then descends
		/// into the base and vein children. The native cursor ends on the node where it started.
		/// </summary>
		internal static void ToFlamingoMaterial(bool renderPreview, FlamingoRenderMaterial renderMaterial, FlamingoMaterial flamingoMaterial, FlamingoMaterialTreeMap map = null)
		{
			int value;

			var arNodeType = renderMaterial.Fields.TryGetValue(Keys.NodeType, out value) ? value : -1; // -1 is a unknown type.

			var arType = ConvertEnum.ToArMaterialNodeType(arNodeType);

			var base_material = renderMaterial.FindChild(Keys.BaseChildSlot) as FlamingoRenderMaterial;

			// The vein slot is looked up only when a base material exists. A branch needs both
			// slots to hold FlamingoRenderMaterials, and any other content type counts as a leaf
			// here.
			var vein_material = base_material == null ? null : renderMaterial.FindChild(Keys.VeinChildSlot) as FlamingoRenderMaterial;

			var is_branch = base_material != null && vein_material != null;

			if (is_branch)
			{
				// A branch cannot be created without a known node type, so an Empty conversion
				// throws instead of building an untyped node.
				if (arType == UnsafeNativeMethods.ArMaterialNodeType.Empty)
					throw new Exception("Can't make a material branch from a unknown or empty node type");

				// Runs before the field copy, so the IsLeaf test further down is evaluated against
				// the node this call has just created.
				UnsafeNativeMethods.CArMaterial_CreateNode(flamingoMaterial.NonConstPointer, arType);
			}

			Color4f color_value;

			// Each value is copied only when TryGetValue succeeds. For a field that is absent, the
			// native material keeps its own value.
			if (renderMaterial.Fields.TryGetValue(Keys.Color, out color_value))
				flamingoMaterial.Color = color_value;

			float float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.Fresnel, out float_value))
				flamingoMaterial.Fresnel = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.HighlightColor, out color_value))
				flamingoMaterial.HighlightColor = color_value;

			if (renderMaterial.Fields.TryGetValue(Keys.HighlightIntensity, out float_value))
				flamingoMaterial.HighlightIntensity = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.HighlightType, out value))
				flamingoMaterial.HighlightType = ConvertEnum.ToFlamingoMaterialHighlightType(value);

			if (renderMaterial.Fields.TryGetValue(Keys.IOR, out float_value))
				flamingoMaterial.IndexOfRefraction = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.Shine, out float_value))
				flamingoMaterial.Shininess = float_value;

			bool bool_value;

			if (renderMaterial.Fields.TryGetValue(Keys.BlurryTransparency, out bool_value))
				flamingoMaterial.BlurryTransparency = bool_value;

			if (renderMaterial.Fields.TryGetValue(Keys.Transparency, out float_value))
				flamingoMaterial.Transparency = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.TransparencyColor, out color_value))
				flamingoMaterial.TransparencyColor = color_value;

			if (renderMaterial.Fields.TryGetValue(Keys.UseTransparencyColor, out bool_value))
				flamingoMaterial.UseTransparencyColor = bool_value;

			if (renderMaterial.Fields.TryGetValue(Keys.Translucency, out float_value))
				flamingoMaterial.Translucency = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.Scattering, out float_value))
				flamingoMaterial.Scattering = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.Attenuation, out float_value))
				flamingoMaterial.Attenuation = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.Dispersion, out float_value))
				flamingoMaterial.Dispersion = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.DispSaturation, out float_value))
				flamingoMaterial.DispSaturation = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.Glow, out float_value))
				flamingoMaterial.Glow = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.SandpaperOn, out bool_value))
				flamingoMaterial.Sandpaper.On = bool_value;

			if (renderMaterial.Fields.TryGetValue(Keys.SandpaperStrength, out float_value))
				flamingoMaterial.Sandpaper.Strength = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.SandpaperLockScaleAspectRatio, out bool_value))
				flamingoMaterial.Sandpaper.LockScaleAspectRatio = bool_value;

			Vector3d vector_value;

			if (renderMaterial.Fields.TryGetValue(Keys.SandpaperScale, out vector_value))
				flamingoMaterial.Sandpaper.Scale = Convert.ToPoint3F(vector_value);

			if (renderMaterial.Fields.TryGetValue(Keys.RubbleOn, out bool_value))
				flamingoMaterial.Rubble.On = bool_value;

			if (renderMaterial.Fields.TryGetValue(Keys.RubbleStrength, out float_value))
				flamingoMaterial.Rubble.Strength = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.RubbleLockScaleAspectRatio, out bool_value))
				flamingoMaterial.Rubble.LockScaleAspectRatio = bool_value;

			if (renderMaterial.Fields.TryGetValue(Keys.RubbleScale, out vector_value))
				flamingoMaterial.Rubble.Scale = Convert.ToPoint3F(vector_value);

			if (renderMaterial.Fields.TryGetValue(Keys.WrinkledOn, out bool_value))
				flamingoMaterial.Wrinkled.On = bool_value;

			if (renderMaterial.Fields.TryGetValue(Keys.WrinkledStrength, out float_value))
				flamingoMaterial.Wrinkled.Strength = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.WrinkledLockScaleAspectRatio, out bool_value))
				flamingoMaterial.Wrinkled.LockScaleAspectRatio = bool_value;

			if (renderMaterial.Fields.TryGetValue(Keys.WrinkledScale, out vector_value))
				flamingoMaterial.Wrinkled.Scale = Convert.ToPoint3F(vector_value);

			if (renderMaterial.Fields.TryGetValue(Keys.MarbledOn, out bool_value))
				flamingoMaterial.Marbled.On = bool_value;

			if (renderMaterial.Fields.TryGetValue(Keys.MarbledStrength, out float_value))
				flamingoMaterial.Marbled.Strength = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.MarbledLockScaleAspectRatio, out bool_value))
				flamingoMaterial.Marbled.LockScaleAspectRatio = bool_value;

			if (renderMaterial.Fields.TryGetValue(Keys.MarbledScale, out vector_value))
				flamingoMaterial.Marbled.Scale = Convert.ToPoint3F(vector_value);

			if (renderMaterial.Fields.TryGetValue(Keys.PyramidOn, out bool_value))
				flamingoMaterial.Pyramid.On = bool_value;

			if (renderMaterial.Fields.TryGetValue(Keys.PyramidStrength, out float_value))
				flamingoMaterial.Pyramid.Strength = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.PyramidRotation, out float_value))
				flamingoMaterial.Pyramid.Rotation = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.PyramidLockScaleAspectRatio, out bool_value))
				flamingoMaterial.Pyramid.LockScaleAspectRatio = bool_value;

			if (renderMaterial.Fields.TryGetValue(Keys.PyramidScale, out vector_value))
				flamingoMaterial.Pyramid.Scale = Convert.ToPoint3F(vector_value);

			// ---

			if (renderMaterial.Fields.TryGetValue(Keys.Template, out value))
				flamingoMaterial.Template = ConvertEnum.ToFlamingoMaterialTemplate(value);

			if (renderMaterial.Fields.TryGetValue(Keys.ReflectiveShader, out value))
				flamingoMaterial.ReflectiveShader = ConvertEnum.ToMaterialReflectiveShaderType(value);

			// ---

			if (renderMaterial.Fields.TryGetValue(Keys.AngularBlendStart, out float_value))
				flamingoMaterial.AngularBlendStart = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.AngularBlendEnd, out float_value))
				flamingoMaterial.AngularBlendEnd = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.Scale, out vector_value))
				flamingoMaterial.Scale = Convert.ToPoint3F(vector_value);

			if (renderMaterial.Fields.TryGetValue(Keys.Weight, out float_value))
				flamingoMaterial.Weight = float_value;

			if (renderMaterial.Fields.TryGetValue(Keys.WeightY, out float_value))
				flamingoMaterial.WeightY = float_value;

			// Blend-related values are written only into branch nodes, the same condition the
			// loader uses for the blend group.
			if (!flamingoMaterial.IsLeaf)
			{
				if (renderMaterial.Fields.TryGetValue(Keys.Blend, out float_value))
					flamingoMaterial.Blend = float_value;

				if (renderMaterial.Fields.TryGetValue(Keys.BlendUseImage, out bool_value))
					flamingoMaterial.BlendUseImage = bool_value;

				if (renderMaterial.Fields.TryGetValue(Keys.BlendUseAlpha, out bool_value))
					flamingoMaterial.BlendUseAlpha = bool_value;

				if (renderMaterial.Fields.TryGetValue(Keys.BlendReverseImage, out bool_value))
					flamingoMaterial.BlendReverseImage = bool_value;

				if (renderMaterial.Fields.TryGetValue(Keys.Turbulence, out float_value))
					flamingoMaterial.Turbulence = float_value;

				if (renderMaterial.Fields.TryGetValue(Keys.Veneer, out bool_value))
					flamingoMaterial.Veneer = bool_value;

				if (renderMaterial.Fields.TryGetValue(Keys.Offset, out float_value))
					flamingoMaterial.Offset = float_value;

				if (renderMaterial.Fields.TryGetValue(Keys.VaryColor, out color_value))
					flamingoMaterial.VaryColor = color_value;

				if (renderMaterial.Fields.TryGetValue(Keys.VaryOrigin, out vector_value))
					flamingoMaterial.VaryOrigin = Convert.ToPoint3F(vector_value);

				// Reads the blend slot with ignoreIfOff set to false, and passes IntPtr.Zero when
				// the slot yields no image. The using block disposes the image after the native
				// call.
				using (var blend_image = renderMaterial.MaterialImageFromSlot(Keys.BlendImage, false))
				{
					var src = blend_image == null ? IntPtr.Zero : blend_image.ConstPointer;

					UnsafeNativeMethods.CArMaterial_SetBlendImage(flamingoMaterial.NonConstPointer, src);
				}
			}

			// Texture slots are copied after all field values, for both leaves and branches.
			renderMaterial.TextureSlotsToFlamingoMaterial(renderPreview, flamingoMaterial);

			if (!is_branch)
				return;

			// Mirrors the loader: first child, recurse, parent, second child, recurse, parent. A
			// map entry is created after each move, so it records the child's own position in the
			// native tree.
			flamingoMaterial.SetTreePosition(FlamingoMaterialTreePostion.FirstChild);

			if (map != null)
				map.Base = new FlamingoMaterialTreeMap(base_material, flamingoMaterial);

			ToFlamingoMaterial(renderPreview, base_material, flamingoMaterial, map == null ? null : map.Base);

			flamingoMaterial.SetTreePosition(FlamingoMaterialTreePostion.Parent);

			flamingoMaterial.SetTreePosition(FlamingoMaterialTreePostion.SecondChild);

			if (map != null)
				map.Vein = new FlamingoMaterialTreeMap(vein_material, flamingoMaterial);

			ToFlamingoMaterial(renderPreview, vein_material, flamingoMaterial, map == null ? null : map.Vein);

			flamingoMaterial.SetTreePosition(FlamingoMaterialTreePostion.Parent);
		}

		/// <summary>
		/// Returns null when the slot is empty or when it holds a texture that is not a
		/// FlamingoRenderTexture.
		/// </summary>
		[CanBeNull]
		protected FlamingoRenderTexture TextureFromSlot(string slotName)
		{
			return FindChild(slotName) as RenderTexture as FlamingoRenderTexture;
		}

		/// <summary>
		/// Returns a new MaterialImage that the caller must dispose, or null. A
		/// FlamingoRenderTexture converts itself. Any other texture is simulated, and its file is
		/// resolved through Toolkit.FindFile.
		/// </summary>
		[CanBeNull]
		protected MaterialImage MaterialImageFromSlot(string slotName, bool ignoreIfOff)
		{
			var texture = FindChild(slotName) as RenderTexture;

			if (texture == null)
				return null;

			var flamingo = texture as FlamingoRenderTexture;

			if (flamingo == null)
			{
				// A foreign texture is described only through its simulation: a file name plus
				// repeat, offset and rotation.
				var simulation = new SimulatedTexture();

				Interop.InteropSimulateTexture(texture, ref simulation, true);

				var file_name = Toolkit.FindFile(simulation.Filename);

				// Returns null when the file cannot be found or the image cannot be initialized;
				// in the second case the image is disposed first.
				if (string.IsNullOrEmpty(file_name))
					return null;

				var material_iamge = new MaterialImage
				{
					Linked = Settings.LinkMaterialImage,
					Embedded = Settings.EmbedMaterialImage,
				};

				if (!material_iamge.Initialize(file_name))
				{
					material_iamge.Dispose();

					return null;
				}

				// Repeat and offset are converted from simulation units to meters through this
				// content's document. Rotation is copied unchanged as a float.
				material_iamge.TileWidth = SimulationUnitsToMeters(simulation, simulation.Repeat.X);
				material_iamge.TileHeight = SimulationUnitsToMeters(simulation, simulation.Repeat.Y);
				material_iamge.OffsetX = SimulationUnitsToMeters(simulation, simulation.Offset.X);
				material_iamge.OffsetY = SimulationUnitsToMeters(simulation, simulation.Offset.Y);
				material_iamge.Rotation = (float)simulation.Rotation;

				return material_iamge;
			}
			else
			{
				return flamingo.ToMaterialImage();
			}
		}

		protected float SimulationUnitsToMeters(SimulatedTexture simulation, double value)
		{
			return (float)simulation.UnitsToMeters(Document, value);
		}

		/// <summary>
		/// Copies texture slots 0 to 3 into the matching image indices. Empty slots are skipped,
		/// and when renderPreview is true, displacement images are skipped as well.
		/// </summary>
		protected void TextureSlotsToFlamingoMaterial(bool renderPreview, FlamingoMaterial material)
		{
			if (material == null)
				return;

			var texture_slots = new[]
			{
				new KeyValuePair<FlamingoMaterialImageIndex, string>(FlamingoMaterialImageIndex.Index0, Keys.TextureSlot0),
				new KeyValuePair<FlamingoMaterialImageIndex, string>(FlamingoMaterialImageIndex.Index1, Keys.TextureSlot1),
				new KeyValuePair<FlamingoMaterialImageIndex, string>(FlamingoMaterialImageIndex.Index2, Keys.TextureSlot2),
				new KeyValuePair<FlamingoMaterialImageIndex, string>(FlamingoMaterialImageIndex.Index3, Keys.TextureSlot3),
			};

			foreach (var texture_slot in texture_slots)
			{
				using (var image = MaterialImageFromSlot(texture_slot.Value, false))
				{
					if (image == null)
						continue;

					if (renderPreview && image.MappingType == FlamingoMaterialImageMapping.Displacement)
						continue; // Prevents texture bitmap to display as a beach ball or real-time display when it gets loaded.

					// The using block disposes each image once SetImage has returned.
					material.SetImage(texture_slot.Key, image);
				}
			}
		}

		/// <summary>
		/// Maps 0 to 3 to the texture slot keys and returns null for any other index instead of
		/// throwing.
		/// </summary>
		public static string TextureSlotNameFromIndex(int index)
		{
			if (index < 0 || index >= 4)
				return null;

			switch (index)
			{
				case 0:
					return Keys.TextureSlot0;

				case 1:
					return Keys.TextureSlot1;

				case 2:
					return Keys.TextureSlot2;

				case 3:
					return Keys.TextureSlot3;

				default:
					throw new Exception("Unknown FlamingoMaterialImageIndex");
			}
		}

		/// <summary>
		/// Ten units divided by ToMetersScale. For example, a scale of 2 gives 5, and with no
		/// FlamingoDoc the scale falls back to 1, giving 10.
		/// </summary>
		public float DefaultTileSize => ToMetersValue(10f);

		/// <summary>
		/// Uses the active document when this content has none, and returns 1 when no FlamingoDoc
		/// is found, so the divisions below always have a scale.
		/// </summary>
		public float ToRhinoScale
		{
			get
			{
				var flamingo_doc = FlamingoDoc.FromRhinoDoc(Document ?? RhinoDoc.ActiveDoc);

				return flamingo_doc == null ? 1f : (float)flamingo_doc.ToRhinoScale;
			}
		}

		public float ToMetersScale
		{
			get
			{
				var flamingo_doc = FlamingoDoc.FromRhinoDoc(Document ?? RhinoDoc.ActiveDoc);

				return flamingo_doc == null ? 1f : (float)flamingo_doc.ToMetersScale;
			}
		}

		/// <summary>
		/// True unless both child slots are filled. Here any content type in those slots counts,
		/// whereas ToFlamingoMaterial also requires both children to be FlamingoRenderMaterials.
		/// </summary>
		public bool IsLeaf
		{
			get
			{
				var base_material = FindChild(Keys.BaseChildSlot);

				var vein_material = FindChild(Keys.VeinChildSlot);

				return base_material == null || vein_material == null;
			}
		}

		/// <summary>
		/// The typed properties unbox ValueAsObject directly. The field must exist and hold exactly
		/// this type, or the cast throws.
		/// </summary>
		public float AngularBlendStart
		{
			get { return (float)Fields.GetField(Keys.AngularBlendStart).ValueAsObject(); }
			set { Fields.Set(Keys.AngularBlendStart, value); }
		}

		public float AngularBlendEnd
		{
			get { return (float)Fields.GetField(Keys.AngularBlendEnd).ValueAsObject(); }
			set { Fields.Set(Keys.AngularBlendEnd, value); }
		}

		public float Weight
		{
			get { return (float)Fields.GetField(Keys.Weight).ValueAsObject(); }
			set { Fields.Set(Keys.Weight, value); }
		}

		public float WeightY
		{
			get { return (float)Fields.GetField(Keys.WeightY).ValueAsObject(); }
			set { Fields.Set(Keys.WeightY, value); }
		}

		public bool WeightLockRatio
		{
			get { return (bool)Fields.GetField(Keys.WeightLockRatio).ValueAsObject(); }
			set { Fields.Set(Keys.WeightLockRatio, value); }
		}

		/// <summary>
		/// The value is stored as a Vector3d field and converted to and from Point3f on each
		/// access.
		/// </summary>
		public Point3f Scale
		{
			get { return Convert.ToPoint3F((Vector3d)Fields.GetField(Keys.Scale).ValueAsObject()); }
			set { Fields.Set(Keys.Scale, Convert.ToVector3D(value)); }
		}

		public bool ScaleLockRatio
		{
			get { return (bool)Fields.GetField(Keys.ScaleLockRatio).ValueAsObject(); }
			set { Fields.Set(Keys.ScaleLockRatio, value); }
		}

		public float Blend
		{
			get { return (float)Fields.GetField(Keys.Blend).ValueAsObject(); }
			set { Fields.Set(Keys.Blend, value); }
		}

		[CanBeNull]
		public FlamingoRenderTexture BlendTexture
		{
			get { return TextureFromSlot(Keys.BlendImage); }
			// Assigning null installs a new empty FlamingoRenderTexture instead of clearing the
			// slot.
			set { AddMaterialTextureChildSlot(Keys.BlendImage, value ?? new FlamingoRenderTexture(), RenderContent.ChangeContexts.Program); }
		}

		[CanBeNull]
		public MaterialImage BlendImage
		{
			// Each read builds a new image from the slot, and the caller is responsible for
			// disposing it.
			get { return MaterialImageFromSlot(Keys.BlendImage, true); }
			// A null value installs a temporary empty image, which is disposed after conversion.
			// Either way the slot ends up holding a texture.
			set { if(value == null) using(var i = new MaterialImage()) AddMaterialImageChildSlot(Keys.BlendImage, i, RenderContent.ChangeContexts.Program); else AddMaterialImageChildSlot(Keys.BlendImage, value, RenderContent.ChangeContexts.Program); }
		}

		public bool BlendUseImage
		{
			get { return (bool)Fields.GetField(Keys.BlendUseImage).ValueAsObject(); }
			set { Fields.Set(Keys.BlendUseImage, value); }
		}

		public bool BlendUseAlpha
		{
			get { return (bool)Fields.GetField(Keys.BlendUseAlpha).ValueAsObject(); }
			set { Fields.Set(Keys.BlendUseAlpha, value); }
		}

		public bool BlendReverseImage
		{
			get { return (bool)Fields.GetField(Keys.BlendReverseImage).ValueAsObject(); }
			set { Fields.Set(Keys.BlendReverseImage, value); }
		}

		public float Turbulence
		{
			get { return (float)Fields.GetField(Keys.Turbulence).ValueAsObject(); }
			set { Fields.Set(Keys.Turbulence, value); }
		}

		public bool Veneer
		{
			get { return (bool)Fields.GetField(Keys.Veneer).ValueAsObject(); }
			set { Fields.Set(Keys.Veneer, value); }
		}

		public float Offset
		{
			get { return (float)Fields.GetField(Keys.Offset).ValueAsObject(); }
			set { Fields.Set(Keys.Offset, value); }
		}

		public Color4f VaryColor
		{
			get { return (Color4f)Fields.GetField(Keys.VaryColor).ValueAsObject(); }
			set { Fields.Set(Keys.VaryColor, value); }
		}

		public Point3f VaryOrigin
		{
			get { return Convert.ToPoint3F((Vector3d)Fields.GetField(Keys.VaryOrigin).ValueAsObject()); }
			set { Fields.Set(Keys.VaryOrigin, Convert.ToVector3D(value)); }
		}

		/// <summary>
		/// Plain division by the document scale. For example, 10 with a scale of 0.5 gives 20; a
		/// scale of zero gives infinity as a float result, not an exception.
		/// </summary>
		protected float ToRhinoDocValue(float value)
		{
			return ToRhinoDocValue(value, ToRhinoScale);
		}

		protected float ToRhinoDocValue(float value, float docScale)
		{
			return value / docScale;
		}

		protected float ToMetersValue(float value)
		{
			return ToMetersValue(value, ToMetersScale);
		}

		protected float ToMetersValue(float value, float docScale)
		{
			return value / docScale;
		}

		/// <summary>
		/// Returns Empty when the node-type field is absent; otherwise it converts the stored int.
		/// </summary>
		internal FlamingoMaterialNodeType NodeType
		{
			get
			{
				int value;

				if (!Fields.TryGetValue(Keys.NodeType, out value))
					return FlamingoMaterialNodeType.Empty;

				return ConvertEnum.ToFlamingoMaterialNodeType(value);
			}
		}

		/// <summary>
		/// Accepts a child only when its kind id equals the GUID of the FlamingoRenderTexture type.
		/// The factory kind and slot name are not consulted.
		/// </summary>
		public override bool IsFactoryProductAcceptableAsChild(Guid kindId, string factoryKind, string childSlotName)
		{
			var propduct_type_id = typeof(FlamingoRenderTexture).GUID;

			// Only textures are allowed for now

			return kindId == propduct_type_id;
		}

		/// <summary>
		/// Every slot other than the special value is left to the base class.
		/// </summary>
		public override string TextureChildSlotName(StandardChildSlots slot)
		{
			if (slot == (StandardChildSlots)100)
				return Keys.Color; // This is how Rhino connects the "be"zel to the diffuse field.

			return base.TextureChildSlotName(slot);
		}

		/// <summary>
		/// Adds the subclass's sections first, then, when the advanced UI is enabled, one hosted
		/// page for each entry of the shared section table.
		/// </summary>
		protected override void OnAddUserInterfaceSections()
		{
			FlamingoOnAddUserInterfaceSections();

			if (m_add_advanced_ui)
			{
				// The last argument asks for the procedural editor to be expanded, and only
				// advanced materials ask for this.
				bool expand_procedural_editor = this is FlamingoAdvancedRenderMaterial;

				int index = 0;

				// Note. The order the sections are added matters. If the advanced UI gets collapsed, the next selected material (Rhino takes the first) of the same type with expanded UI
				// will expand when ever you make a change. This makes a confusing experence.

				foreach (var pair in AdvancedUserInterfaceSections)
					Interop.InteropAddUserInterfaceSection(this, pair.Value.PageType, pair.Key, pair.Value.EnglishName, ++index < 1, expand_procedural_editor);
			}
		}

		/// <summary>
		/// Built on first access and cached in the static field. Keys are localized display names
		/// and values carry the untranslated name and host type. If two localized names came out
		/// equal, the collection initializer's Add would throw.
		/// </summary>
		public static Dictionary<string, AdvancedMaterialSection> AdvancedUserInterfaceSections
		{
			get
			{
				if (g_advanced_user_interface_sections != null)
					return g_advanced_user_interface_sections;

				var assembly = typeof(FlamingoRenderMaterial).Assembly;

				g_advanced_user_interface_sections = new Dictionary<string, AdvancedMaterialSection>
				{
					{ Localization.LocalizeString("Procedural Material", assembly, 446), AdvancedMaterialSection.Create("Procedural Material", false, typeof(MaterialProceduralWpfHost)) },
					{ Localization.LocalizeString("Blend", assembly, 447), AdvancedMaterialSection.Create("Blend", true, typeof(MaterialBlendWpfHost)) },
					{ Localization.LocalizeString("Marble", assembly, 450), AdvancedMaterialSection.Create("Marble", true, typeof(MaterialMarbleWpfHost)) },
					{ Localization.LocalizeString("Granite", assembly, 451), AdvancedMaterialSection.Create("Granite", true, typeof(MaterialGraniteWpfHost)) },
					{ Localization.LocalizeString("Wood", assembly, 452), AdvancedMaterialSection.Create("Wood", true, typeof(MaterialWoodWpfHost)) },
					{ Localization.LocalizeString("AngularBlend", assembly, 453), AdvancedMaterialSection.Create("AngularBlend", true, typeof(MaterialAngularBlendWpfHost)) },
					{ Localization.LocalizeString("Tile", assembly, 454), AdvancedMaterialSection.Create("Tile", true, typeof(MaterialTileWpfHost)) },
					{ Localization.LocalizeString("Advanced Material", assembly, 131), AdvancedMaterialSection.Create("Advanced Material", false, typeof(MaterialAdvancedWpfHost)) },
					{ Localization.LocalizeString("Transparency", assembly, 132), AdvancedMaterialSection.Create("Transparency", false, typeof(MaterialTransparencyWpfHost)) },
					{ Localization.LocalizeString("Textures", assembly, 133), AdvancedMaterialSection.Create("Textures", false, typeof(MaterialTexturesWpfHost)) },
				};

				return g_advanced_user_interface_sections;
			}
		}

		/// <summary>
		/// Fills the base simulation first. When the default render plug-in id equals
		/// FlamingoNXtPlugInIds.nXt, it tries to copy the material assigned in the active
		/// FlamingoNXtDoc. Otherwise it converts this content and adds the first qualifying texture
		/// as a bitmap.
		/// </summary>
		public override void SimulateMaterial(ref Rhino.DocObjects.Material simulation, bool isForDataOnly)
		{
			base.SimulateMaterial(ref simulation, isForDataOnly);

			// If the current loaded render plugin is Flamingo nXt, then get the Flamingo nXt material to simulate RDK material. This is to preserve the 
			// same look between Flamingo nXt and the plugins which don't exist anymore.

			if (Rhino.Render.Utilities.DefaultRenderPlugInId == FlamingoNXtPlugInIds.nXt && simulation.MaterialIndex >= 0)
			{
				var flamingo_nxt_doc = FlamingoNXtDoc.ActiveDoc();

				var doc = Document;

				// Find returns -1 when no material matches, and a null document also gives -1, so
				// the branch below is skipped.
				var material_index = doc == null ? -1 : doc.Materials.Find(simulation.Id, true);

				if (flamingo_nxt_doc != null && material_index >= 0)
				{
					var material = doc.Materials[material_index];

					var flamingo_nxt_material = flamingo_nxt_doc.Materials.GetAssignedFlamingoMaterial(material);

					if (flamingo_nxt_material != null)
					{
						// An XML round trip copies the assigned material into a local
						// FlamingoMaterial that is disposed after writing the simulation. The
						// return skips the fallback path.
						var material_xml = flamingo_nxt_material.ToXmlString(true);

						using (var flamingo_material = new FlamingoMaterial())
						{
							flamingo_material.FromXmlString(material_xml);

							flamingo_material.ToRhinoMaterial(RhinoDoc.ActiveDoc, simulation, true);
						}

						return; // Done
					}
				}
			}

			// ---

			using (var flamingo_material = ToFlamingoMaterial())
			{
				// Guards against a null result before writing into the simulation.
				if (flamingo_material == null)
					return;

				// Writes through the active document rather than through this content's Document.
				flamingo_material.ToRhinoMaterial(RhinoDoc.ActiveDoc, simulation, true);

				// The first UV mapped texture with an enabled base color channel gets simulated

				var textures = new[] { Keys.TextureSlot0, Keys.TextureSlot1, Keys.TextureSlot2, Keys.TextureSlot3 }.Select(FindChild).OfType<RenderTexture>().ToArray();

				// Textures are checked in slot order from 0 to 3, skipping empty slots. The break
				// below means the earliest qualifying slot wins.
				foreach (var texture in textures)
				{
					var flamingo_texture = texture as FlamingoRenderTexture;

					// If UV texture mapping only
					if (flamingo_texture == null || flamingo_texture.MappingType != FlamingoMaterialImageMapping.UV || !flamingo_texture.BaseColorChannelEnabled)
						continue;

					// Get the simualtion texture of that Flamingo nXt texture.
					using (var sim_texture = new SimulatedTexture())
					{
						var simulated_texture = sim_texture;

						// The interop fills the simulated texture passed by ref, and its Texture()
						// result becomes the simulation's bitmap.
						Interop.InteropSimulateTexture(texture, ref simulated_texture, true);

						// Create a Rhino.DocObjects.Texture object for that this object and set it to simulation.
						{
							var simulation_texture = simulated_texture.Texture();

							simulation.SetBitmapTexture(simulation_texture);
						}
					}

					// Only one texture is applied, even when several slots qualify.
					break;
				}
			}
		}
	}
}
