/*
 * Extension methods that give the rest of the code one set of calls for Rhino render content and
 * collapsible UI sections, each mapped onto the Rhino 6 render API. The change-bracket and
 * SetField wrappers do nothing when the content is null. SetField writes straight into the
 * content's Fields collection. TryGetFieldValue reads 2D and 3D points and vectors whether the
 * field was stored as a point or as a vector. BaseContentViewModel, for example, wraps each
 * SetField call between InteropBeginChange and InteropEndChange.
 */
using System;
using System.Windows;
using Flamingo.ViewModel;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.UI.Controls;

//Wrapper methods for the Rhino 5 methods that don't exist in Rhino 6.
namespace Flamingo.InteropWrappers.Rhino6SDK
{
    static class Interop
    {
        /// <summary>
        /// Both sibling lookups go straight to CollapsibleSectionImpl with the given section.
        /// </summary>
        public static ICollapsibleSection GetSibling(this ICollapsibleSection section, Guid id) => CollapsibleSectionImpl.GetSibling(section, id);
        public static ICollapsibleSection[] GetSiblings(this ICollapsibleSection section) => CollapsibleSectionImpl.GetSiblings(section);

        /// <summary>
        /// Acts only when the section is a RenderContentWpfCollapsibleSectionHost whose
        /// FrameworkElement has a BaseViewModel as DataContext. In every other case neither Hidden
        /// nor Shown changes. Otherwise the view model's Hidden is set to the inverse of visible,
        /// and Shown to visible.
        /// </summary>
        public static void Show(this ICollapsibleSection section, bool visible)
        {
            if ((section as RenderContentWpfCollapsibleSectionHost)?.FrameworkElement?.DataContext is BaseViewModel viewModel)
            {
                viewModel.Hidden = !visible;
                section.Shown = visible;
            }
        }

        /// <summary>
        /// Builds the section by reflection with the constructor arguments in the order
        /// (englishCaption, caption), so classType needs a public constructor taking two strings in
        /// that order, or Activator throws. If the instance is not an ICollapsibleSection, the "as"
        /// cast hands null to AddUserInterfaceSection.
        /// </summary>
        public static void InteropAddUserInterfaceSection(this RenderContent content, Type classType, string caption, string englishCaption, bool createExpanded = true, bool createVisible = true)
        {
            content.AddUserInterfaceSection(Activator.CreateInstance(classType, englishCaption, caption) as ICollapsibleSection);
        }

        public static void InteropSimulateTexture(this RenderTexture content, ref SimulatedTexture simulation, bool isForDataOnly)
        {
            // isForDataOnly chooses TextureGeneration.Skip; otherwise texture generation is
            // Disallow.
            content.SimulateTexture(ref simulation, isForDataOnly ? RenderTexture.TextureGeneration.Skip : RenderTexture.TextureGeneration.Disallow, -1, null); // null_ok
        }

        public static void InteropBeginChange(this RenderContent content, RenderContent.ChangeContexts changeContext = RenderContent.ChangeContexts.UI)
        {
            // A null content makes this a no-op; the change context defaults to UI.
            content?.BeginChange(changeContext);
        }

        /// <summary>
        /// Sun reaches BeginChange through its DocumentOrFreeFloatingBase base; a null sun passes
        /// through the cast and the ?. call does nothing.
        /// </summary>
        public static void InteropBeginChange(this Sun content, RenderContent.ChangeContexts changeContext)
        {
            ((DocumentOrFreeFloatingBase)content)?.BeginChange(changeContext);
        }

        /// <summary>
        /// A null content is a no-op. It pairs with InteropBeginChange, which callers run before
        /// their SetField calls.
        /// </summary>
        public static void InteropEndChange(this RenderContent content)
        {
            content?.EndChange();
        }

        public static void InteropEndChange(this Sun content)
        {
            ((DocumentOrFreeFloatingBase)content)?.EndChange();
        }

        public static void InteropSetChild(this RenderContent content, RenderContent childContent, string childSlotName, RenderContent.ChangeContexts changeContext)
        {
            // A null content is a no-op; otherwise childContent is placed in the named child slot.
            content?.SetChild(childContent, childSlotName);
        }

        public static void SetField(this RenderContent content, string key, int value, RenderContent.ChangeContexts changeContext = RenderContent.ChangeContexts.UI)
        {
            // Each SetField overload forwards to the Fields.Set overload for its value type and
            // does nothing when content is null.
            content?.Fields.Set(key, value);
        }

        public static void SetField(this RenderContent content, string key, float value, RenderContent.ChangeContexts changeContext = RenderContent.ChangeContexts.UI)
        {
            content?.Fields.Set(key, value);
        }

        public static void SetField(this RenderContent content, string key, double value, RenderContent.ChangeContexts changeContext)
        {
            content?.Fields.Set(key, value);
        }

        public static void SetField(this RenderContent content, string key, string value, RenderContent.ChangeContexts changeContext)
        {
            content?.Fields.Set(key, value);
        }

        public static void SetField(this RenderContent content, string key, bool value, RenderContent.ChangeContexts changeContext = RenderContent.ChangeContexts.UI)
        {
            content?.Fields.Set(key, value);
        }

        public static void SetField(this RenderContent content, string key, System.Drawing.Color value, RenderContent.ChangeContexts changeContext)
        {
            content?.Fields.Set(key, value);
        }

        public static void SetField(this RenderContent content, string key, Color4f value, RenderContent.ChangeContexts changeContext)
        {
            content?.Fields.Set(key, value);
        }

        public static void SetField(this RenderContent content, string key, Vector3d value, RenderContent.ChangeContexts changeContext)
        {
            content?.Fields.Set(key, value);
        }

        public static void SetField(this RenderContent content, string key, Point3d value, RenderContent.ChangeContexts changeContext)
        {
            content?.Fields.Set(key, value);
        }

        public static void SetField(this RenderContent content, string key, Point2d value, RenderContent.ChangeContexts changeContext = RenderContent.ChangeContexts.UI)
        {
            content?.Fields.Set(key, value);
        }

        public static bool TryGetFieldValue(this RenderContent content, string key, out Point2d value)
        {
            // A Point2d field is returned directly; otherwise a Vector2d field is accepted and
            // copied component-wise. For example, a stored Vector2d (3,4) yields Point2d (3,4) and
            // true. If neither type is found, the result is Point2d.Unset and false.
            if (content.Fields.TryGetValue(key, out value))
                return true;
            var result = content.Fields.TryGetValue(key, out Vector2d v2d);
            value = result ? new Point2d(v2d.X, v2d.Y) : Point2d.Unset;
            return result;
        }

        public static bool TryGetFieldValue(this RenderContent content, string key, out Vector2d value)
        {
            // This mirrors the Point2d overload: a stored Point2d is converted to a Vector2d. On
            // failure it yields Vector2d.Unset.
            if (content.Fields.TryGetValue(key, out value))
                return true;
            var result = content.Fields.TryGetValue(key, out Point2d p2d);
            value = result ? new Vector2d(p2d.X, p2d.Y) : Vector2d.Unset;
            return result;
        }

        public static bool TryGetFieldValue(this RenderContent content, string key, out Point2f value)
        {
            // Reads through the Point2d overload, so vector-stored fields count too, then narrows
            // each double to float. On failure it yields Point2f.Unset.
            var rresult = content.TryGetFieldValue(key, out Point2d p2d);
            value = rresult ? new Point2f((float)p2d.X, (float)p2d.Y) : Point2f.Unset;
            return rresult;
        }

        public static bool TryGetFieldValue(this RenderContent content, string key, out Vector2f value)
        {
            var rresult = content.TryGetFieldValue(key, out Vector2d v2d);
            // Reads through the Vector2d overload. On failure each component is
            // RhinoMath.UnsetSingle instead of a converted value.
            value = new Vector2f(rresult ? (float)v2d.X : RhinoMath.UnsetSingle, rresult ? (float)v2d.Y : RhinoMath.UnsetSingle);
            return rresult;
        }

        public static bool TryGetFieldValue(this RenderContent content, string key, out Point3d value)
        {
            // A stored Vector3d is accepted and copied to a Point3d; if neither type is present
            // the result is Point3d.Unset and false.
            if (content.Fields.TryGetValue(key, out value))
                return true;
            var result = content.Fields.TryGetValue(key, out Vector3d v3d);
            value = result ? new Point3d(v3d.X, v3d.Y, v3d.Z) : Point3d.Unset;
            return result;
        }

        public static bool TryGetFieldValue(this RenderContent content, string key, out Vector3d value, Vector3d defaultValue)
        {
            // A stored Point3d is accepted and copied to a Vector3d; if neither type is present
            // the result is Vector3d.Unset and false.
            if (content.Fields.TryGetValue(key, out value))
                return true;
            var result = content.Fields.TryGetValue(key, out Point3d p3d);
            value = result ? new Vector3d(p3d.X, p3d.Y, p3d.Z) : Vector3d.Unset;
            return result;
        }
    }
}
