/*
 * Extends the image map with material-mapping settings (tiling, offsets, rotation, mapping type,
 * channel switches and displacement) and a preview renderer. The sized ToBitmap shrinks the image
 * to fit an output size and reads source pixels through GetPixelColor. It can blend each pixel
 * toward a mask color through PixelMask, whose weight comes from ApplyMask. ComputeToBitmapScale
 * drives both the sampling loop and ComputeToBitmapRectangle, which keeps the reported rectangle
 * in step with the drawing. Every setting is a direct native read or write, with no managed state.
 */
using System;
using System.Linq;
using System.Drawing;

namespace Flamingo.Geometry
{
    public class MaterialImage : ImageMap
    {
        /// <summary>
        /// Close to 1/255, so a byte maps to about 0..1: 255 * 0.003921 is about 0.99986, so a full
        /// byte maps to just under 1.
        /// </summary>
        const float ByteNormalization = 0.003921f;

        public MaterialImage()
        {
        }

        /// <summary>
        /// Copies from any image map, not only from another MaterialImage.
        /// </summary>
        public MaterialImage(ImageMap copyFrom)
            : base(copyFrom)
        {
        }

        /// <summary>
        /// These overrides point the native hooks at the material-image exports, replacing the
        /// image-map ones.
        /// </summary>
        internal override IntPtr NativeNew(IntPtr source)
        {
            return UnsafeNativeMethods.CArMaterialImage_New(source);
        }

        internal override IntPtr NativeNewWithDoc(IntPtr pointerToDoc)
        {
            throw new NotImplementedException();
        }

        internal override void NativeDelete(IntPtr pointer)
        {
            UnsafeNativeMethods.CArMaterialImage_Delete(pointer);
        }

        internal override bool NativeFromBytes(IntPtr pointer, byte[] bytes, int lenght)
        {
            return UnsafeNativeMethods.CArMaterialImage_FromBytes(pointer, bytes, lenght);
        }

        internal override bool NativeFromXmlString(IntPtr pointer, string xmlString)
        {
            return UnsafeNativeMethods.CArMaterialImage_FromXmlString(pointer, xmlString);
        }

        internal override void NativeToXmlString(IntPtr constPointer, bool includeHeader, IntPtr outputString)
        {
            UnsafeNativeMethods.CArMaterialImage_ToXmlString(constPointer, includeHeader, outputString);
        }


        internal override IntPtr NativeToXmlWriter(IntPtr doc, bool compress)
        {
            return UnsafeNativeMethods.CArMaterialImage_ToXmlWriter(doc, compress);
        }

        /// <summary>
        /// Returns null, with imageRect left Empty, when the image or the output size is empty.
        /// Otherwise it draws the image, shrunk but never enlarged, onto a transparent bitmap of
        /// outputSize and sets imageRect from ComputeToBitmapRectangle. The parameterless ToBitmap
        /// is called only to test for an empty image, and its bitmap is disposed right away.
        /// </summary>
        public new Bitmap ToBitmap(Size outputSize, bool showMaskedColors, Color colorMask, out RectangleF imageRect)
        {
            using (var temp = ToBitmap())
            {
                imageRect = RectangleF.Empty;
                if (temp == null || outputSize.Width < 1 || outputSize.Height < 1)
                    return null;

                var returnValue = new Bitmap(outputSize.Width, outputSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (var graph = Graphics.FromImage(returnValue))
                {
                    // Alpha 0 makes the background fully transparent, and pixels with no source
                    // color keep it.
                    graph.Clear(Color.FromArgb(0, SystemColors.Control));
                    var imageSpaceRect = RectangleF.FromLTRB(0, 0, Width, Height);

                    var bitmapScale = ComputeToBitmapScale(outputSize);

                    int[] maskColor = { colorMask.R, colorMask.G, colorMask.B };
                    // Each output pixel samples the source at its coordinates divided by the
                    // scale. For a 400x200 image in a 200x200 output, the scale is 0.5, so columns
                    // stop at 200 and output column 10 samples source column 20.
                    for (var yD = imageSpaceRect.Top; yD < returnValue.Height; yD++)
                    {
                        for (var xD = imageSpaceRect.Left; xD < Math.Min(imageSpaceRect.Right, returnValue.Width); ++xD)
                        {
                            var x = (int)((xD - imageSpaceRect.Left) / bitmapScale);
                            var y = (int)((yD - imageSpaceRect.Top) / bitmapScale);

                            Color pixel;
                            if (GetPixelColor(x, y, out pixel))
                            {
                                if (showMaskedColors)
                                {
                                    byte[] srcPixel = { pixel.R, pixel.G, pixel.B };
                                    byte[] destPixel = { pixel.R, pixel.G, pixel.B };

                                    PixelMask(x, y, ref maskColor, ref srcPixel, ref destPixel);
                                    // Output rows are flipped, with row yD going to Height - 1 -
                                    // yD, as in the base ToBitmap. Alpha is forced to 255, so
                                    // drawn pixels are opaque.
                                    returnValue.SetPixel((int)xD, (int)(imageSpaceRect.Top + (returnValue.Height - 1 - yD)), Color.FromArgb(255, destPixel[0], destPixel[1], destPixel[2]));
                                }
                                else
                                {
                                    returnValue.SetPixel((int)xD, (int)(imageSpaceRect.Top + (returnValue.Height - 1 - yD)), Color.FromArgb(255, pixel.R, pixel.G, pixel.B));
                                }
                            }
                        }
                    }

                    imageRect = ComputeToBitmapRectangle(outputSize);

                    return returnValue;
                }
            }
        }

        /// <summary>
        /// Blends each of R, G and B between the source and the mask color by the weight from
        /// ApplyMask: rho 1 keeps the source, and rho 0 gives the mask color. With a source of 200,
        /// a mask of 0 and rho 0.5, the result is round(200 * 0.003921 * 0.5 * 255), about 99.99,
        /// stored as 100. destPixel is written in place.
        /// </summary>
        void PixelMask(int x, int y, ref int[] colorMask, ref byte[] srcPixel, ref byte[] destPixel)
        {
            var rho = ApplyMask(x, y);

            for (var i = 0; i < 3; ++i)
                destPixel[i] = (byte)Math.Round((srcPixel[i] * ByteNormalization * rho + (colorMask[i] * ByteNormalization) * (1 - rho)) * 255);
        }

        /// <summary>
        /// Never above 1, so the image can only shrink. A 400x200 image in a 200x200 output gives
        /// min(1, 0.5, 1) = 0.5, and a 100x50 image in the same output gives 1.
        /// </summary>
        public new float ComputeToBitmapScale(Size outputSize)
        {
            return Math.Min(1.0f, Math.Min((float)outputSize.Width / Width, (float)outputSize.Height / Height));
        }

        /// <summary>
        /// Sizes the rectangle to the scaled image and moves it down so it sits at the bottom of
        /// the output. A 400x200 image in a 200x200 output gives a 200x100 rectangle moved down by
        /// 100, which matches the flipped drawing that puts source row 0 on the bottom row.
        /// </summary>
        RectangleF ComputeToBitmapRectangle(Size outputSize)
        {
            var returnValue = RectangleF.FromLTRB(0, 0, outputSize.Width, outputSize.Height);
            var scale = ComputeToBitmapScale(outputSize);
            returnValue.Width = Width * scale;
            returnValue.Height = Height * scale;

            if (outputSize.Height > returnValue.Height)
                returnValue.Offset(0, outputSize.Height - returnValue.Height);

            return returnValue;
        }

        /// <summary>
        /// Reads the pixel's color and passes its channel bytes by ref to the native mask, which
        /// returns the weight PixelMask uses as rho. The hit result is not checked, so a missed
        /// pixel sends Color.Empty, whose bytes are all zero.
        /// </summary>
        public float ApplyMask(int x, int y)
        {
            var thisPointer = ConstPointer;
            Color tmp;
            GetPixelColor(x, y, out tmp);
            byte red = tmp.R;
            byte blue = tmp.G;
            byte green = tmp.B;
            byte alpha = tmp.A;
            return UnsafeNativeMethods.CArMaterialImage_ApplyMask(thisPointer, ref red, ref blue, ref green, ref alpha);
        }

        public float Strength
        {
            get { return UnsafeNativeMethods.CArMaterialImage_Strength(ConstPointer); }
            set { UnsafeNativeMethods.CArMaterialImage_SetStrength(NonConstPointer, value); }
        }

        public float NormalMapStrength
        {
            get { return UnsafeNativeMethods.CArMaterialImage_NormalMapStrength(ConstPointer); }
            set { UnsafeNativeMethods.CArMaterialImage_SetNormalMapStrength(NonConstPointer, value); }
        }

        public float Bump
        {
            get { return UnsafeNativeMethods.CArMaterialImage_Bump(ConstPointer); }
            set { UnsafeNativeMethods.CArMaterialImage_SetBump(NonConstPointer, value); }
        }

        /// <summary>
        /// MirrorTiles and LockAspectRatio treat only positive native values as true, while the
        /// channel switches below test for nonzero.
        /// </summary>
        public bool MirrorTiles
        {
            get { return UnsafeNativeMethods.CArMaterialImage_MirrorTilesOn(ConstPointer) > 0; }
            set { UnsafeNativeMethods.CArMaterialImage_SetMirrorTilesOn(NonConstPointer, value ? 1 : 0); }
        }

        public bool LockAspectRatio
        {
            get { return UnsafeNativeMethods.CArMaterialImage_LockAspectRatio(ConstPointer) > 0; }
            set { UnsafeNativeMethods.CArMaterialImage_SetLockAspectRatio(NonConstPointer, value ? 1 : 0); }
        }

        /// <summary>
        /// Tile, offset and rotation values go straight to the native side with no check here.
        /// </summary>
        public float TileWidth
        {
            get { return UnsafeNativeMethods.CArMaterialImage_TileX(ConstPointer); }
            set { UnsafeNativeMethods.CArMaterialImage_SetTileX(NonConstPointer, value); }
        }

        public float TileHeight
        {
            get { return UnsafeNativeMethods.CArMaterialImage_TileY(ConstPointer); }
            set { UnsafeNativeMethods.CArMaterialImage_SetTileY(NonConstPointer, value); }
        }

        public float OffsetX
        {
            get { return UnsafeNativeMethods.CArMaterialImage_OffsetX(ConstPointer); }
            set { UnsafeNativeMethods.CArMaterialImage_SetOffsetX(NonConstPointer, value); }
        }

        public float OffsetY
        {
            get { return UnsafeNativeMethods.CArMaterialImage_OffsetY(ConstPointer); }
            set { UnsafeNativeMethods.CArMaterialImage_SetOffsetY(NonConstPointer, value); }
        }

        public float Rotation
        {
            get { return UnsafeNativeMethods.CArMaterialImage_Rotation(ConstPointer); }
            set { UnsafeNativeMethods.CArMaterialImage_SetRotation(NonConstPointer, value); }
        }

        /// <summary>
        /// Only Cylindrical, Spherical and UV pass through, and every other native value reads as
        /// Standard. The setter writes any value, so a value written may not read back the same.
        /// </summary>
        public FlamingoMaterialImageMapping MappingType
        {
            get 
            {
                var temp = UnsafeNativeMethods.CArMaterialImage_MapType(ConstPointer);
                if (temp == (int)FlamingoMaterialImageMapping.Cylindrical
                    || temp == (int)FlamingoMaterialImageMapping.Spherical
                    || temp == (int)FlamingoMaterialImageMapping.UV)
                    return (FlamingoMaterialImageMapping)temp;
                return FlamingoMaterialImageMapping.Standard;
            }
            set {  UnsafeNativeMethods.CArMaterialImage_SetMapType(NonConstPointer, (int)value); }
        }

        public int MappingChannel
        {
            get { return UnsafeNativeMethods.CArMaterialImage_MappingChannel(ConstPointer); }
            set { UnsafeNativeMethods.CArMaterialImage_SetMappingChannel(NonConstPointer, value); }
        }

        /// <summary>
        /// Each channel switch reads any nonzero native value as true and writes 1 or 0.
        /// </summary>
        public bool BaseColorChannelEnabled
        {
            get { return UnsafeNativeMethods.CArMaterialImage_BaseColorChannelOn(ConstPointer) != 0; }
            set
            {
                var temp = value ? 1 : 0;
                UnsafeNativeMethods.CArMaterialImage_SetBaseColorChannelOn(NonConstPointer, temp); }
        }

        public bool HighlightColorChannelEnabled
        {
            get { return UnsafeNativeMethods.CArMaterialImage_HighlightColorChannelOn(ConstPointer) != 0; }
            set {
                var temp = value ? 1 : 0;
                UnsafeNativeMethods.CArMaterialImage_SetHighlightColorChannelOn(NonConstPointer, temp); }
        }

        public bool HighlightIntensityChannelEnabled
        {
            get { return UnsafeNativeMethods.CArMaterialImage_HighlightIntensityChannelOn(ConstPointer) != 0; }
            set
            {
                var temp = value ? 1 : 0;
                UnsafeNativeMethods.CArMaterialImage_SetHighlightIntensityChannelOn(NonConstPointer, temp);
            }
        }

        public bool HighlightShininessChannelEnabled
        {
            get { return UnsafeNativeMethods.CArMaterialImage_HighlightShininessChannelOn(ConstPointer) != 0; }
            set {
                var temp = value ? 1 : 0;
                UnsafeNativeMethods.CArMaterialImage_SetHighlightShininessChannelOn(NonConstPointer, temp);
            }
        }

        public bool HighlightShininessYChannelEnabled
        {
            get { return UnsafeNativeMethods.CArMaterialImage_HighlightShininessYChannelOn(ConstPointer) != 0; }
            set
            {
                var temp = value ? 1 : 0;
                UnsafeNativeMethods.CArMaterialImage_SetHighlightShininessYChannelOn(NonConstPointer, temp);
            }
        }

        public bool TransparentColorChannelEnabled
        {
            get { return UnsafeNativeMethods.CArMaterialImage_TransparencyColorChannelOn(ConstPointer) != 0; }
            set {
                var temp = value ? 1 : 0;
                UnsafeNativeMethods.CArMaterialImage_SetTransparencyColorChannelOn(NonConstPointer, temp); }
        }

        public bool TransparencyChannelEnabled
        {
            get { return UnsafeNativeMethods.CArMaterialImage_TransparencyChannelOn(ConstPointer) != 0; }
            set {
                var temp = value ? 1 : 0;
                UnsafeNativeMethods.CArMaterialImage_SetTransparencyChannelOn(NonConstPointer, temp); }
        }

        public bool TranslucencyChannelEnabled
        {
            get { return UnsafeNativeMethods.CArMaterialImage_TranslucencyChannelOn(ConstPointer) != 0; }
            set {
                var temp = value ? 1 : 0;
                UnsafeNativeMethods.CArMaterialImage_SetTranslucencyChannelOn(NonConstPointer, temp); }
        }

        public bool AttenuationChannelEnabled
        {
            get { return UnsafeNativeMethods.CArMaterialImage_AttenuationChannelOn(ConstPointer) != 0; }
            set
            {
                var temp = value ? 1 : 0;
                UnsafeNativeMethods.CArMaterialImage_SetAttenuationChannelOn(NonConstPointer, temp); }
        }

        /// <summary>
        /// Displacement, Z displacement and edge length are stored and returned as given, with no
        /// range check on this side.
        /// </summary>
        public float DisplacementInMeters
        {
            get { return UnsafeNativeMethods.CArMaterialImage_Displacement(ConstPointer); }
            set { UnsafeNativeMethods.CArMaterialImage_SetDisplacement(NonConstPointer, value); }
        }

        public float DisplacementInZDirection
        {
            get { return UnsafeNativeMethods.CArMaterialImage_DispZ(ConstPointer); }
            set { UnsafeNativeMethods.CArMaterialImage_SetDispZ(NonConstPointer, value); }
        }

        public float EdgeLengthInMeters
        {
            get { return UnsafeNativeMethods.CArMaterialImage_EdgeLength(ConstPointer); }
            set { UnsafeNativeMethods.CArMaterialImage_SetEdgeLength(NonConstPointer, value); }
        }

        public bool InvertedChannels
        {
            get { return UnsafeNativeMethods.CArMaterialImage_InvertedChannels(ConstPointer) != 0; }
            set
            {
                var temp = value ? 1 : 0;
                UnsafeNativeMethods.CArMaterialImage_SetInvertedChannels(NonConstPointer, temp); }
        }
    }
}
