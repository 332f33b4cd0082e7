/*
 * Wraps a native image map, an image with link, embedding and transparency-mask settings that are
 * read and written one property at a time through native calls. The overridden native hooks send
 * create, delete, byte, XML and file operations to the image-map exports, and subclasses override
 * them again for their own native types. ToBitmap calls GetPixelColor for each pixel to build a
 * vertically flipped System.Drawing copy of the image. Strings come back through a temporary
 * native string wrapper.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Rhino.Geometry;


namespace Flamingo.Geometry
{
    public class ImageMap : FlamingoObject
    {
        /// <summary>
        /// Indices sent as ints to the native string getter: idxName is 0 and idxMapName is 1.
        /// </summary>
        enum StringId
        {
            idxName,
            idxMapName
        };

        /// <summary>
        /// Passes zero in every pointer slot of the base constructor.
        /// </summary>
        public ImageMap()
            : base(true, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero)
        {
        }

        /// <summary>
        /// Passes copyFrom's const pointer to the base in the slot the default constructor leaves
        /// zero. A null copyFrom throws before the base constructor runs.
        /// </summary>
        public ImageMap(ImageMap copyFrom)
            : base(true, copyFrom.ConstPointer, IntPtr.Zero, IntPtr.Zero)
        {
        }

        /// <summary>
        /// Puts the pointer in the third base slot instead. Subclasses use this to wrap an existing
        /// native object.
        /// </summary>
        protected ImageMap(IntPtr attachTo)
            : base(true, IntPtr.Zero, attachTo, IntPtr.Zero)
        {
        }

        #region native stuff

        internal override IntPtr NativeNew(IntPtr source)
        {
            return UnsafeNativeMethods.CArImageMap_New(source);
        }
        internal override IntPtr NativeNewWithDoc(IntPtr pointerToDoc)
        {
            throw new NotImplementedException();
        }
        internal override void NativeDelete(IntPtr pointer)
        {
            UnsafeNativeMethods.CArImageMap_Delete(pointer);
        }
        internal override bool NativeFromBytes(IntPtr pointer, byte[] bytes, int lenght)
        {
            return UnsafeNativeMethods.CArImageMap_FromBytes(pointer, bytes, lenght);
        }

        internal override bool NativeFromXmlString(IntPtr pointer, string xmlString)
        {
            return UnsafeNativeMethods.CArImageMap_FromXmlString(pointer, xmlString);
        }

        internal override void NativeToXmlString(IntPtr constPointer, bool includeHeader, IntPtr outputString)
        {
            UnsafeNativeMethods.CArImageMap_ToXmlString(constPointer, includeHeader, outputString);
        }

        internal override IntPtr NativeToXmlWriter(IntPtr doc, bool compress)
        {
            return UnsafeNativeMethods.CArImageMap_ToXmlWriter(doc, compress);
        }

        /// <summary>
        /// Returns the native call's result directly.
        /// </summary>
        public override bool WriteToFile(string fileName, bool compressed)
        {
            return UnsafeNativeMethods.CArImageMap_ToFile(ConstPointer, fileName, compressed);
        }

        /// <summary>
        /// Loads the named image file. Any positive native result counts as success, and zero or
        /// negative counts as failure.
        /// </summary>
        public bool Initialize(string imageFileName)
        {
            return UnsafeNativeMethods.CArImageMap_Init(NonConstPointer, imageFileName) > 0;
        }

        /// <summary>
        /// Returns null for an image with no width or height. Rows are flipped: image row y goes to
        /// bitmap row Height - 1 - y, so in a 4-row image, row 0 lands on row 3. Pixels the native
        /// call misses are painted SystemColors.Control. SetPixel runs once per pixel, so the cost
        /// grows with the pixel count.
        /// </summary>
        public Bitmap ToBitmap()
        {
            if (Width < 1 || Height < 1)
                return null;

            var returnValue = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
            Color pixel;
            for (var y = 0; y < returnValue.Height; y++)
            {
                for (var x = 0; x < returnValue.Width; x++)
                {
                    returnValue.SetPixel(x, returnValue.Height - y - 1, GetPixelColor(x, y, out pixel) ?
                        pixel : SystemColors.Control);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// A miss returns false with Color.Empty. A hit passes the four bytes filled by ref to
        /// Color.FromArgb in the order they were passed to the native call, with alpha first.
        /// </summary>
        public bool GetPixelColor(int x, int y, out Color value)
        {
            var thisPointer = ConstPointer;
            byte red = 0;
            byte blue = 0;
            byte green = 0;
            byte alpha = 0;
            var hit = UnsafeNativeMethods.CArImageMap_Pixel(thisPointer, x, y, ref red, ref blue, ref green, ref alpha);
            value = hit == 0 ? Color.Empty : Color.FromArgb(alpha, red, blue, green);
            return hit != 0;
        }

        public float PixelMask(int x, int y)
        {
            return UnsafeNativeMethods.CArImageMap_PixelMask(ConstPointer, x, y);
        }

        /// <summary>
        /// The native side writes the chosen string into a temporary wrapper. The text is copied
        /// into a managed string before the wrapper is disposed, so the result stays valid after
        /// the using block.
        /// </summary>
        string GetString(StringId stringId)
        {
            string returnValue;
            using (var natural = new FlamingoStringWrapper())
            {
                var pString = natural.ConstPointer;
                UnsafeNativeMethods.CArImageMap_GetString(ConstPointer, (int)stringId, pString);
                returnValue = natural.ToString();
            }

            return returnValue;
        }

        /// <summary>
        /// MeshFace serves only as a holder for four ints filled by ref: D becomes alpha, and A, B
        /// and C become red, green and blue. Color.FromArgb throws if any of them lies outside 0 to
        /// 255.
        /// </summary>
        public bool PixelColor(int x, int y, out Color color)
        {
            color = Color.Empty;
            var temp = new MeshFace(0, 0, 0, 0);
            if (UnsafeNativeMethods.CArImageMap_PixelColor(ConstPointer, x, y, ref temp) == 0)
                return false;

            color = Color.FromArgb(temp.D, temp.A, temp.B, temp.C);
            return true;
        }

        public string Name
        {
            get { return GetString(StringId.idxName); }
        }

        public string FileName
        {
            get { return GetString(StringId.idxMapName); }
        }

        public bool Linked
        {
            // Any positive native value reads as true, and the setter sends 1 or 0. Embedded and
            // the link properties below follow the same rule.
            get { return UnsafeNativeMethods.CArImageMap_Linked(ConstPointer) > 0 ? true : false; }
            set { UnsafeNativeMethods.CArImageMap_SetLinked(NonConstPointer, value ? 1 : 0); }
        }

        public bool Embedded
        {
            get { return UnsafeNativeMethods.CArImageMap_Embedded(ConstPointer) > 0 ? true : false; }
            set { UnsafeNativeMethods.CArImageMap_SetEmbedded(NonConstPointer, value ? 1 : 0); }
        }

        public bool IsLoaded
        {
            get { return UnsafeNativeMethods.CArImageMap_IsLoaded(ConstPointer) > 0 ? true : false; }
        }

        public bool LinkResolved
        {
            get { return UnsafeNativeMethods.CArImageMap_LinkResolved(ConstPointer) > 0 ? true : false; }
        }

        public bool LinkInUse
        {
            get { return UnsafeNativeMethods.CArImageMap_LinkInUse(ConstPointer) > 0 ? true : false; }
        }


        public FlamingoImageTransparencyMaskingType TransparencyMask
        {
            // Casts the native int straight to the enum without a range check, so an unknown value
            // comes back as an unnamed enum value.
            get { return (FlamingoImageTransparencyMaskingType)UnsafeNativeMethods.CArImageMap_MaskType(ConstPointer); }
            set { UnsafeNativeMethods.CArImageMap_SetMaskType(NonConstPointer, (int)value); }
        }

        public bool TransparentMaskEnabled
        {
            get { return UnsafeNativeMethods.CArImageMap_TransparentMaskOn(ConstPointer); }
            set { UnsafeNativeMethods.CArImageMap_SetTransparentMaskOn(NonConstPointer, value); }
        }

        /// <summary>
        /// Width and Height are read from the native side on each access. ToBitmap and the
        /// MaterialImage scaling both need them to be at least 1.
        /// </summary>
        public int Width
        {
            get { return UnsafeNativeMethods.CArImageMap_Width(ConstPointer); }
        }

        public int Height
        {
            get { return UnsafeNativeMethods.CArImageMap_Height(ConstPointer); }
        }

        public bool HasAlpha
        {
            get { return UnsafeNativeMethods.CArImageMap_HasAlpha(ConstPointer) != 0; }
        }

        public Color TransparencyMaskColor
        {
            get
            {
                // Seeded with black and filled by ref, then converted to a System.Drawing color.
                // The setter converts in the other direction.
                var color = Rhino.Display.Color4f.Black;
                UnsafeNativeMethods.CArImageMap_MaskColor(ConstPointer, ref color);
                return color.AsSystemColor();
            }

            set
            {
                UnsafeNativeMethods.CArImageMap_SetMaskColor(NonConstPointer, Convert.ToColor4F(value));
            }
        }
        
        public float TransparencyMaskSensitivity
        {
            get { return UnsafeNativeMethods.CArImageMap_MaskSensitivity(ConstPointer); }
            set { UnsafeNativeMethods.CArImageMap_SetMaskSensitivity(NonConstPointer, value); }
        }

        public float TransparencyMaskBlur
        {
            get { return UnsafeNativeMethods.CArImageMap_MaskBlur(ConstPointer); }
            set { UnsafeNativeMethods.CArImageMap_SetMaskBlur(NonConstPointer, value); }
        }

        public bool ReverseMaskEnabled
        {
            get { return UnsafeNativeMethods.CArImageMap_ReverseMaskOn(ConstPointer); }
            set { UnsafeNativeMethods.CArImageMap_SetReverseMaskOn(NonConstPointer, value); }
        }

        public float AlphaMin
        {
            get { return UnsafeNativeMethods.CArImageMap_AlphaMin(ConstPointer); }
            set { UnsafeNativeMethods.CArImageMap_SetAlphaMin(NonConstPointer, value); }
        }

        public float AlphaMax
        {
            get { return UnsafeNativeMethods.CArImageMap_AlphaMax(ConstPointer); }
            set { UnsafeNativeMethods.CArImageMap_SetAlphaMax(NonConstPointer, value); }
        }
        #endregion

    }
}
