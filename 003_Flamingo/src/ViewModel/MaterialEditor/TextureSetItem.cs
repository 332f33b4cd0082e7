/*
 * Builds a display row for one texture in a material editor. The constructor copies the texture's
 * id, its document's runtime serial number, path, resolution, map type label and a preview bitmap
 * into change-notifying properties, then builds the tooltip from them. The tooltip holds the
 * values from when BuildToolTipString last ran, and the constructor sets no link style, so
 * SetLinkStyleString must be followed by BuildToolTipString for the tooltip to show it.
 * RenderTexture finds the live texture again from the stored serial number and id rather than
 * holding a reference.
 */
using Flamingo.Geometry;
using Rhino.Render;
using System;
using System.Drawing;
using Rhino;

namespace Flamingo.ViewModel.MaterialEditor
{
    using UI = Rhino.UI;

    internal class TextureSetItem : BaseViewModel
    {
        /// <summary>
        /// Holds the document's runtime serial number instead of the document object; RenderTexture
        /// pairs it with Id to look the texture up again.
        /// </summary>
        public uint DocRuntimeSerailNumber{ get; private set; }
        public TextureSetItem(FlamingoRenderTexture texture, FlamingoMaterialImageIndex imageIndex)
        {
            Id = texture.Id;
            ImageIndex = imageIndex;
            DocRuntimeSerailNumber = FlamingoDoc.RhinoDocRuntimeSerialNumber(texture.Document);
            FullPath = texture.FileName;
            // A null or empty path gives an empty FileName; otherwise only the last segment is
            // kept, so "maps/wood.png" becomes "wood.png".
            FileName = string.IsNullOrEmpty(FullPath)? string.Empty : System.IO.Path.GetFileName(FullPath);
            
            // With the default "{0} x {1}" pattern, a 1024 by 512 texture gives "1024 x 512".
            Resolution = string.Format(UI.Localization.LocalizeString("{0} x {1}", 307), texture.Width, texture.Height);
            SetMapTypeString(texture);
            // Must run after FileName, FullPath and Resolution are assigned, because the tooltip
            // concatenates their current values.
            BuildToolTipString();
            var materialImage = texture.ToMaterialImage();
            // The preview stays null when the texture yields no material image.
            Bitmap = materialImage == null ? null : materialImage.ToBitmap();
        }

        public void SetMapTypeString(FlamingoRenderTexture texture)
        {
            // The default branch labels Bump, and would also label Unknown or Invalid, which
            // GetMapType never returns.
            switch (GetMapType(texture))
            {
                case ImageMapType.Normal:
                    MapType = UI.Localization.LocalizeString("Normal", this, 323);
                    break;
                case ImageMapType.Displacement:
                    MapType = UI.Localization.LocalizeString("Displacement", this, 324);
                    break;
                case ImageMapType.Specular:
                    MapType = UI.Localization.LocalizeString("Specular", this, 325);
                    break;
                case ImageMapType.Opacity:
                    MapType = UI.Localization.LocalizeString("Opacity", this, 326);
                    break;
                case ImageMapType.Color:
                    MapType = UI.Localization.LocalizeString("Color", this, 327);
                    break;
                default:
                    MapType = UI.Localization.LocalizeString("Bump", this, 328);
                    break;
            }
        }

        /// <summary>
        /// Resolved afresh on every read; the as cast gives null when the content found under Id is
        /// not a FlamingoRenderTexture.
        /// </summary>
        public FlamingoRenderTexture RenderTexture => RenderContent.FromId(FlamingoDoc.RhinoDocFromRuntimeSerialNumber(DocRuntimeSerailNumber), Id) as FlamingoRenderTexture;

        public Guid Id { get; private set; }

        public FlamingoMaterialImageIndex ImageIndex { get; private set; }

        public string MapType
        {
            get { return m_map_type; }
            set { SetProperty(()=>MapType,value,ref m_map_type); }
        }

        public string FileName
        {
            get { return m_file_name??string.Empty; }
            set { SetProperty(()=>FileName,value,ref m_file_name); }
        }

        public string FullPath
        {
            get { return m_full_path??string.Empty; }
            set{ SetProperty(()=>FullPath,value,ref m_full_path);}
        }

        public string LinkStyle
        {
            get { return m_link_style ?? string.Empty; }
            set{ SetProperty(()=>LinkStyle,value,ref m_link_style);}
        }

        public string Resolution
        {
            get { return m_resolution ?? string.Empty; }
            set{ SetProperty(()=>Resolution,value,ref m_resolution);}
        }

        public Bitmap Bitmap
        {
            get { return m_bitmap; }
            set
            {
                // Assigning the same instance returns early, so the bitmap currently shown is not
                // disposed while still held.
                if (value == m_bitmap) return;
                // The setter owns the bitmap: the previous one is disposed on replacement, so
                // callers must not use it afterwards.
                if (m_bitmap != null) m_bitmap.Dispose();
                m_bitmap = value;
                RaisePropertyChanged(()=> Bitmap);
            }
        }

        public enum ImageMapType
        {
            Unknown = 0,
            Color = 1,
            Bump = 2,
            Normal = 3,
            Specular = 4,
            Opacity = 5,
            Displacement = 6,
            Invalid = 7
        }

        /// <summary>
        /// Checks run in order and the first match wins: a texture with Normal mapping and
        /// transparency enabled is Normal, and one with neither special mapping, no highlight or
        /// transparency channel and Strength 0 falls through to Bump.
        /// </summary>
        public ImageMapType GetMapType(FlamingoRenderTexture rendedrTexture)
        {
            if (rendedrTexture.MappingType == FlamingoMaterialImageMapping.Displacement)
            {
                return ImageMapType.Displacement;
            }
            if(rendedrTexture.MappingType == FlamingoMaterialImageMapping.Normal)
            {
                return ImageMapType.Normal;
            }
            if (rendedrTexture.HighlightIntensityChannelEnabled)
            {
                return ImageMapType.Specular;
            }
            if (rendedrTexture.TransparencyChannelEnabled)
            {
                return ImageMapType.Opacity;
            }
            if (rendedrTexture.Strength != 0)
            {
                return ImageMapType.Color;
            }
            return ImageMapType.Bump;
        }

        public string ToolTip
        {
            get { return m_tool_tip ?? string.Empty; }
            // A null value is stored as an empty string.
            set{SetProperty(()=>ToolTip, value ?? string.Empty,ref m_tool_tip);}
        }
        /// <summary>
        /// When neither flag is set, LinkStyle keeps its previous value instead of being cleared.
        /// </summary>
        public void SetLinkStyleString(bool linked, bool embedded)
        {
            if (linked && embedded)
            {
                LinkStyle = UI.Localization.LocalizeString("Linked and embedded", 319);
            }
            else if (embedded)
            {
                LinkStyle = UI.Localization.LocalizeString("Embedded", 320);
            }
            else if (linked)
            {
                LinkStyle = UI.Localization.LocalizeString("Linked", 321);
            }
        }
        public void BuildToolTipString()
        {
            // Each part sits on its own line, so an empty link style still leaves a blank line
            // between path and resolution.
            ToolTip = FileName + System.Environment.NewLine + FullPath + System.Environment.NewLine + LinkStyle + System.Environment.NewLine + Resolution;
        }

        Bitmap m_bitmap;
        string m_map_type = string.Empty;
        string m_file_name = string.Empty;
        string m_full_path = string.Empty;
        string m_link_style = string.Empty;
        string m_resolution = string.Empty;
        string m_tool_tip = string.Empty;

    }
}
