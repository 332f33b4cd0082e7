/*
 * Rhino display conduit on the draw-object channel that gives each drawn object carrying a
 * Flamingo material its texture coordinates from the object's Flamingo mapping user data.
 * ExecConduit finds the Flamingo material, then takes one of two paths. It either clears bitmap
 * texture UVW transforms and leaves mapping to Rhino's object channel, or it builds an
 * OnTextureMapping through GetTexureMapping and NewDefaultTextureMap, scales bitmap UVW for
 * cylindrical and azimuthal types, and applies the coordinates. The active document and its scale
 * are cached lazily and reset by the new-document event.
 */
using System;
using FlamingoNXtNet.EventWatchers;
using MIROZO.OpenNURBS;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{   
    public class FlamingoNxtDisplayConduit : MRhinoDisplayConduit 
    {
        // ===============================================================================

        public readonly bool DefaultEnabledState;

        /// <summary>
        /// Zero doubles as "not yet read", so DocumentScale re-reads the scale whenever the stored
        /// value is 0, including when the document itself reports 0.
        /// </summary>
        private double                 m_documentScale;
        /// <summary>
        /// Filled lazily by FlamingoDoc and replaced in OnNewDocument.
        /// </summary>
        private CFlamingoNXtArDoc      m_flamingoDoc;
        /// <summary>
        /// Passed to SetTextureCoordinates so the mapping is applied with no extra transform.
        /// </summary>
        private readonly OnXform       m_identityXform = new OnXform(1);

        // ===============================================================================

        private CFlamingoNXtArDoc FlamingoDoc { get { return m_flamingoDoc ?? (m_flamingoDoc = Util.ActiveDoc()); } }

        private double DocumentScale 
        {
            get 
            {
                if (m_documentScale == 0)             
                    m_documentScale = FlamingoDoc.GetRhinoDocScale(false);

                return m_documentScale;
            }
        }

        // ===============================================================================

        public FlamingoNxtDisplayConduit() : base(new MSupportChannels(MSupportChannels.SC_DRAWOBJECT), true)
        {
            // Lets the cached document and scale be reset when a new document arrives.
            Document.NewDocument += OnNewDocument;

            DefaultEnabledState  = IsEnabled();
        }

        // ===============================================================================

        
        private void OnNewDocument(object sender, EventArgs e)
        {
            // If the sender is not a CFlamingoNXtArDoc this stores null, and the FlamingoDoc
            // property then falls back to Util.ActiveDoc on its next use.
            m_flamingoDoc = sender as CFlamingoNXtArDoc;
            // Forces DocumentScale to re-read the scale from the new document.
            m_documentScale = 0;
        }


        // ===============================================================================

        public override bool ExecConduit(ref MRhinoDisplayPipeline pipeline, uint channel, ref bool terminate)
        {
            // Nothing is drawn differently without an object or a Flamingo document, so the
            // conduit simply passes.
            if (null == m_pChannelAttrs.m_pObject || FlamingoDoc == null)
                return true;

            var rhinoObject                = m_pChannelAttrs.m_pObject;
            var displayMaterial            = m_pDisplayAttrs.m_pMaterial;
            // The front material is tried first, and the back material only when the front has no
            // Flamingo match.
            var flamingoMat   = FlamingoDoc.Materials.MaterialFromOnMaterial(displayMaterial.m_FrontMaterial) ??
                                FlamingoDoc.Materials.MaterialFromOnMaterial(displayMaterial.m_BackMaterial);

            if (null == flamingoMat)
                return true;

            // Objects without Flamingo mapping user data give null here, and so a null mapping.
            var flamingoMapping = FlamingoNXtOnUserData<CFlamingoNXtMappingOnUserData>.GetAttributeUserData(rhinoObject);
            var mapping         = flamingoMapping?.ArMapping; 
            IOnMappingChannel mappingChannel=null;

            //If we have no mapping (ie. we need to use the object mapping channel) or the user has selected "OBJECT AUTO" 
            //mapping, then the setting to use for mapping must be one of let Rhino do the UV coords by setting the mappig
            //channel and stop here. The only acceptable types are CArObjMapFactory::AUTO, CArObjMapFactory::SURFACE and
            //CArObjMapFactory::OBJECT_OPTIONS
            
            if((null == mapping) || (mapping.Type == (int)TallaVel.MArMapping.kType.kDefault) || (mapping.Type == (int)TallaVel.MArMapping.kType.kUV) || (mapping.Type == (int)TallaVel.MArMapping.kType.kUnknown))
                mappingChannel = Util.GetDefaultMappingChannelFromObject(rhinoObject);

            // A kUnknown mapping clears the UVWs even when no default channel was found. A null
            // mapping with no default channel falls through instead and gets the default texture
            // map below.
            if ((null != mappingChannel) || ((null != mapping) && (mapping.Type == (int)TallaVel.MArMapping.kType.kUnknown)))
            {
                ClearTextureUvw(displayMaterial.m_FrontMaterial);
                ClearTextureUvw(displayMaterial.m_BackMaterial);
                return true;
            }

            double circumference;
            // circumference stays 0 except for cylinder and sphere mappings. The mapping object is
            // disposed once the coordinates have been set.
            using (var mappingDefinition = GetTexureMapping(rhinoObject, flamingoMapping, mapping, out circumference))
            {
                // The UVW scaling must happen before SetTextureCoordinates so the scaled texture
                // transforms are in place when the object is drawn.
                ScaleUvwForSphereOrCylinderMapping(displayMaterial.m_FrontMaterial, mapping, circumference);     
                ScaleUvwForSphereOrCylinderMapping(displayMaterial.m_BackMaterial,  mapping, circumference);     

                rhinoObject.SetTextureCoordinates(mappingDefinition, m_identityXform, true);
            }

            return true;
        }

        /// <summary>
        /// Translates the Flamingo mapping type to a Rhino type: tiled spherical and box become
        /// box, cylindrical becomes cylinder, azimuthal and equirectangular become sphere, and
        /// planar becomes plane. A null mapping or any other type gets Util's default map.
        /// </summary>
        private OnTextureMapping GetTexureMapping(IRhinoObject rhinoObject, CFlamingoNXtMappingOnUserData mappingUserData, TallaVel.MArMapping flamingoMapping, out double circumference)
        {
            circumference = 0;

            //If there's no mapping, use the defaults
            if (flamingoMapping == null)
               return Util.NewDefaultTextureMap(FlamingoDoc); 

            switch(flamingoMapping.Type)
            {
               case (int)TallaVel.MArMapping.kType.kTiledSpherical:
               case (int)TallaVel.MArMapping.kType.kBox:
                    return NewDefaultTextureMap(rhinoObject, mappingUserData, IOnTextureMapping.TYPE.box_mapping, out circumference);

               case (int)TallaVel.MArMapping.kType.kCylindrical:
                   return NewDefaultTextureMap(rhinoObject, mappingUserData, IOnTextureMapping.TYPE.cylinder_mapping, out circumference);

               case (int)TallaVel.MArMapping.kType.kAzimuthal:
               case (int)TallaVel.MArMapping.kType.kEquirectangular:
                   return NewDefaultTextureMap(rhinoObject, mappingUserData, IOnTextureMapping.TYPE.sphere_mapping, out circumference);

               case (int)TallaVel.MArMapping.kType.kPlanar:
                   return NewDefaultTextureMap(rhinoObject, mappingUserData, IOnTextureMapping.TYPE.plane_mapping, out circumference);

               default:
                   return Util.NewDefaultTextureMap(FlamingoDoc);
            }
        }

        /// <summary>
        /// The frame comes from the user data's X and Z axes, both unitized, with Y = Z × X. Plane
        /// mappings use the interval 0..DocumentScale on all three axes; for example, a scale of 1
        /// gives [0,1].
        /// </summary>
        public OnTextureMapping NewDefaultTextureMap(IRhinoObject rhinoObject, CFlamingoNXtMappingOnUserData mappingUserData, IOnTextureMapping.TYPE type, out double circumference)
        {
            circumference = 0;
            var mapping = new OnTextureMapping();
            var xVec    = new On3dVector(mappingUserData.m_XAxis);
            var zVec    = new On3dVector(mappingUserData.m_ZAxis);

            xVec.Unitize();
            zVec.Unitize();
            var yVec    = OnUtil.ON_CrossProduct(zVec, xVec);
            yVec.Unitize();

            var plane         = new OnPlane(mappingUserData.m_ptOrigin, xVec, yVec);
            var mappingBounds = new OnInterval(0, DocumentScale);

            switch (type)
            {
                case IOnTextureMapping.TYPE.plane_mapping:
                    mapping.SetPlaneMapping(plane, mappingBounds, mappingBounds, mappingBounds);
                    break;

                case IOnTextureMapping.TYPE.cylinder_mapping:
                case IOnTextureMapping.TYPE.sphere_mapping:
                    circumference = GetCircumference(rhinoObject);
                    // A circumference of 31.4 gives [-31.4, 31.4] for both horizontal directions.
                    var circumferenceBounds = new OnInterval(-circumference,  circumference);
                    // A cylinder keeps 0..DocumentScale for its height, while a sphere uses the
                    // circumference interval on all three axes.
                    var heightBounds        = type == IOnTextureMapping.TYPE.cylinder_mapping ? mappingBounds : new OnInterval(-circumference, circumference);
                    plane.Rotate(Math.PI, plane.zaxis); // RH-15592 - Rotate box mapping 180 degrees to match flamingo
                    // The capped flag is true only for spheres. m_type is then overwritten with
                    // the requested type, so the frame and intervals set here are kept under the
                    // cylinder or sphere type.
                    mapping.SetBoxMapping(plane, circumferenceBounds, circumferenceBounds, heightBounds, IOnTextureMapping.TYPE.sphere_mapping == type);
                    mapping.m_type = type;
                    break;

                default:
                    // Box mapping, and any type not handled above, uses a capped box over
                    // 0..DocumentScale.
                    mapping.SetBoxMapping(plane, mappingBounds, mappingBounds, mappingBounds, true);

                    // Use box mapping for boxmapping and  any other type we don't handle yet
                    break;
            }

            // Every mapping ends with a single texture space, closest-point projection and an
            // identity UVW transform.
            mapping.m_texture_space = IOnTextureMapping.TEXTURE_SPACE.single;
            mapping.m_projection    = IOnTextureMapping.PROJECTION.clspt_projection;
            mapping.m_uvw.Identity();

            return mapping;
        }

        /// <summary>
        /// Only the X and Y extents of the tight bounding box count, because both corners have z
        /// index 0. For example, a box 2 wide in X and 4 in Y at scale 1 gives width 4 and
        /// circumference ≈ 12.57.
        /// </summary>
        double GetCircumference(IRhinoObject rhinoObject)
        {
            var boundingBox = new OnBoundingBox();
            rhinoObject.GetTightBoundingBox(ref boundingBox);

            var min            = boundingBox.Corner(0, 0, 0);
            var max            = boundingBox.Corner(1, 1, 0);
            var width          = Math.Max(max.y - min.y, max.x - min.x) * DocumentScale;
            var circumference  = Math.PI * width;

            return circumference;
        }

        /// <summary>
        /// Only cylindrical and azimuthal Flamingo types are scaled. Equirectangular also maps to a
        /// sphere but returns here unscaled.
        /// </summary>
        void ScaleUvwForSphereOrCylinderMapping(OnMaterial material, TallaVel.MArMapping flamingoMapping, double circumference)
        {
            if (null == material || flamingoMapping == null)
                return;

            var scaleX = 1.0;
            var scaleY = 1.0;

            switch(flamingoMapping.Type)
            {
                case (int)TallaVel.MArMapping.kType.kCylindrical:   scaleX = circumference;                  
                                                                    break;
                
                // With circumference 12.57, U is scaled by 12.57 and V by 6.28.
                case (int)TallaVel.MArMapping.kType.kAzimuthal:     scaleY = circumference / 2; 
                                                                    scaleX = circumference;
                                                                    break;

                default:                                  
                                                                    return;
            }

            var scaleUvw = new OnXform();
            scaleUvw.Scale(scaleX, scaleY, 1);

            for(int i = 0, count = material.m_textures.Count(); i < count;  ++i)
            {
                var texture = material.m_textures[i];

                if (texture == null)
                    continue;

                // Only bitmap textures are changed, and their existing UVW transform is multiplied
                // by the scale rather than replaced.
                if (IOnTexture.TYPE.bitmap_texture == texture.m_type)
                    texture.m_uvw *= scaleUvw;
            }
        }

        /// <summary>
        /// Used when Rhino's own mapping channel applies. Bitmap textures stop applying their UVW
        /// transform and have it reset to identity, so no earlier scaling lingers.
        /// </summary>
        void ClearTextureUvw(OnMaterial material)
        {
            if (null == material)
                return;

            for (int i = 0, count = material.m_textures.Count(); i < count; ++i)
            {
                var texture = material.m_textures[i];

                if (texture == null)
                    continue;

                if (IOnTexture.TYPE.bitmap_texture == texture.m_type)
                {
                    texture.m_bApply_uvw =  false;
                    texture.m_uvw.Identity();
                }
            }
        }
    }
}
