using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using TallaVel;
using Rhino;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.Geometry;
using System.Xml.Serialization;
using Rhino.Render;
using Rhino.FileIO;
using Rhino.Commands;
using Localization = Rhino.UI.Localization;

namespace FlamingoNXtNet
	{
	public static class Util
		{
		/// <summary>
		/// FromRhinoMaterial can export materials that have textures.
		/// After the textures are created/converted they are added to the
		/// Rhino texture bitmap table with the naming scheme:
		///		file + ext + kMaterialTextureDelimiter + mat_id
		/// Since RenderMaterial destructor doesn't have access to the Rhino
		/// document object, the converted materials user string has this key
		/// and delimited texture bitmap string added for these textures. The
		/// key is TextureBitmapUserStringKey with the value containing the paths
		/// of the textures added, separated by TEXTURE_BITMAP_USER_STRING_KEY_SEPARATOR.
		/// The destructor (ImportMaterial and ImportMaterialUsingRelectionColors for
		/// example) should call DeleteTextureBitmapsFromBitmapTable.
		/// </summary>
		private const char TEXTURE_BITMAP_USER_STRING_KEY_SEPARATOR = ';';
		//////////////////////////////////////////////////////////////////////

		#region new way to get user data in RH-75026 (m_save_flags needed to make custom objects work)
		public static CFlamingoNXtObjectUserData GetObjectUsetData(ref RhinoObject rhinoObject)
			{
			try
				{
				if (rhinoObject != null)
					{
					CFlamingoNXtParseXMLString parser = new CFlamingoNXtParseXMLString();
					CFlamingoNXtObjectUserData userData = new CFlamingoNXtObjectUserData();
					if (parser.ParseUserData(rhinoObject, userData))
						return userData;
					}
				}
			catch (Exception exception)
				{
				DebugWriteException(exception);
				}

			return null;
			}

		public static CFlamingoNXtObjectUserData GetObjectUserData(ObjRef objRef)
			{
			RhinoObject rhinoObject = (objRef == null ? null : objRef.Object());
			return (GetObjectUsetData(ref rhinoObject));
			}
		#endregion new way to get user data in RH-75026 (m_save_flags needed to make custom objects work)

		public static void DebugWriteException(Exception exception)
			{
			for (Exception inner = exception; inner != null; inner = inner.InnerException)
				{
				}
			}

		public static bool IsNearZero(double d)
			{
			// True within plus or minus SqrtEpsilon, both ends included.
			return (d <= RhinoMath.SqrtEpsilon && d >= -RhinoMath.SqrtEpsilon);
			}

		static int g_rhino5_or_newer = -1;
		public static bool Rhino5OrNewer
			{
			// The version check runs once. -1 means not yet checked, 0 means older than 5, 1 means
			// 5 or newer.
			get { if (g_rhino5_or_newer < 0) g_rhino5_or_newer = (RhinoApp.Version.Major < 5 ? 0 : 1);  return (g_rhino5_or_newer > 0); }
			}

		public static ImageFormat ImageFormatFromFileName(string filename)
			{
			ImageFormat format = ImageFormat.Png;
			if (string.IsNullOrEmpty(filename))
				return (format);
			string ext = Path.GetExtension(filename);
			if (string.IsNullOrEmpty(ext))
				return (format);

			// Any extension not listed, including a missing one, gives PNG.
			if (string.Compare(".bmp", ext, StringComparison.OrdinalIgnoreCase) == 0)
				format = ImageFormat.Bmp;
			else if (string.Compare(".emf", ext, StringComparison.OrdinalIgnoreCase) == 0)
				format = ImageFormat.Emf;
			else if (string.Compare(".Exif", ext, StringComparison.OrdinalIgnoreCase) == 0)
				format = ImageFormat.Exif;
			else if (string.Compare(".Gif", ext, StringComparison.OrdinalIgnoreCase) == 0)
				format = ImageFormat.Gif;
			else if (string.Compare(".Giff", ext, StringComparison.OrdinalIgnoreCase) == 0)
				format = ImageFormat.Gif;
			else if (string.Compare(".ico", ext, StringComparison.OrdinalIgnoreCase) == 0)
				format = ImageFormat.Icon;
			else if (string.Compare(".jpg", ext, StringComparison.OrdinalIgnoreCase) == 0)
				format = ImageFormat.Jpeg;
			else if (string.Compare(".jpeg", ext, StringComparison.OrdinalIgnoreCase) == 0)
				format = ImageFormat.Jpeg;
			else if (string.Compare(".tif", ext, StringComparison.OrdinalIgnoreCase) == 0)
				format = ImageFormat.Tiff;
			else if (string.Compare(".tiff", ext, StringComparison.OrdinalIgnoreCase) == 0)
				format = ImageFormat.Tiff;
			else if (string.Compare(".wmf", ext, StringComparison.OrdinalIgnoreCase) == 0)
				format = ImageFormat.Wmf;
			return (format);
			}

		public static CFlamingoNXtNetApp FlamingoNXt()
			{
			return (CFlamingoNXtNetApp.App);
			}

		public static CFlamingoNXtArDoc ActiveDoc(RhinoDoc pRhinoDoc)
			{
			return FlamingoNXt().ActiveDoc(pRhinoDoc);
			}

		public static CFlamingoNXtArDoc ActiveDoc()
			{
			RhinoDoc doc = RhinoDoc.ActiveDoc;
			return (doc == null ? null : FlamingoNXt().ActiveDoc(doc));
			}

		public static CFlamingoNXtArToolkit Toolkit()
			{
			return FlamingoNXt().Toolkit;
			}

		public static CFlamingoNXtNetSettings AppSettings
			{
			get { return (FlamingoNXt().AppSettings); }
			}

		/// <summary>
		/// Take out the garbage by calling System.GC.Collect().
		/// </summary>
		/// <seealso cref="GarbageCollect(bool)"/>
		public static void GarbageCollect()
			{
			GarbageCollect(true);
			}
		/// <summary>
		/// Take out the garbage!
		/// </summary>
		/// <param name="waitTillDone">
		/// Calls System.GC.WaitForPendingFinalizers() if true.
		/// </param>
		public static void GarbageCollect(bool waitTillDone)
			{
			GC.Collect();
			if (waitTillDone)
				{
				GC.WaitForPendingFinalizers();
				}
			}

		/// <summary>
		/// Is the input reference something that can be rendered i.e. can a render mesh be made from it.
		/// </summary>
		/// <param name="objRef">Rhino Reference object</param>
		/// <returns>True if the thing pointed to is renderable.</returns>
		public static bool ObjectIsRenderable(ObjRef objRef)
			{
			return (objRef == null ? false : ObjectIsRenderable(objRef.Object()));
			}

		/// <summary>
		/// Is the input object something that can be rendered i.e. can a render mesh be made from it.
		/// </summary>
		/// <param name="rhobject">Rhino object</param>
		/// <returns>True if the object is renderable.</returns>
		public static bool ObjectIsRenderable(RhinoObject rhobject)
			{
			return (rhobject != null && rhobject.IsMeshable(MeshType.Render));
			}

		#region lights note
		// There are three sources for light user data: 
		// GEOMETRY -- two options: 
		//  - user data for native lights (Rhino.Geometry.Light objects) are saved to the transient LightObject.LightGeometry.Attributes.UserData
		//  - non-native lights (lights from mesh -> flamingo nxt)
		// ATTRIBUTES -- all lights also (additionally? will need to look at how this code was evolving) save the user data to the Rhino.DocObject.ObjectAttributes.UserData

		// If the light geometry user data is null it is also look for in attributes to see if it is a Flamingo light.

		// For compatability old lights are converted to nxt light user data. When light geometry user strings are updated 
		// it also adds user string to light attributes user data for compatibility. The idea is all lights should now save 
		// user data to geometry / attributes whichever is most appropriate for the situation at the time. Hence they are getting
		// no longer getting user data by initially checking for geometry user data, then attributes user data. Instead just compute
		// the transient object geometry, then checking whether it is a LightObject. Get geometry user data (returning whether it is null,
		// incase it wasn't set it originally). Then callers can decide what to do if object geometry light user data is not set. For
		// example for NEW lights, the light or geometry create paths it will set 
		// the light geometry user string.
		#endregion


		/// <summary>
		/// Get light data from the geometry's User String.
		/// </summary>
		/// <param name="onLight">Geometry light to examine - light geometry.</param>
		/// <returns>>Associated light data if the geometry is a flamingo light, otherwise null</returns>
		public static CFlamingoNXtLightUserData GetLightUserData(ref Light onLight)
			{
			try
				{
				if (onLight != null)
					{
					CFlamingoNXtParseXMLString parser = new CFlamingoNXtParseXMLString();
					CFlamingoNXtLightUserData userData = new CFlamingoNXtLightUserData();
					if (parser.ParseUserData(onLight, userData))
						{
						CFlamingoNXtArLight light = userData.FlamingoNXtArLight;
						// Fills in a missing light name from the Rhino light so callers always see
						// a name when Rhino has one. An existing light name is never overwritten.
						if (light != null && string.IsNullOrEmpty(light.Name) && !string.IsNullOrEmpty(onLight.Name))
							light.Name = onLight.Name;
						return userData;
						}
					}
				}
			catch (Exception exception)
				{
				DebugWriteException(exception);
				}

			return null;
			}

		/// <summary>
		/// Get light data from the object.  Lights can be either RhinoObject.Geometry or RhinoObject.Attributes.UserData.
		/// This function doesn't check user data on RhinoObject.Geometry right now although it probably should so the two
		/// functions would be similar.
		/// </summary>
		/// <param name="rhobject">Rhino object to examine.</param>
		/// <returns>Associated light data if Rhino object is either a LightObject containing a Flamingo light or has flamingo user data tags in attributes, 
		/// otherwise null.
		/// </returns>
		public static CFlamingoNXtLightUserData GetLightUserData(RhinoObject rhobject)
			{
			try
				{
				if (rhobject != null)
					{
					// Light objects are read only from their light geometry. Their attributes are
					// never consulted, so data stored only there is not found for a light.
					if (rhobject is LightObject)
						{
						Light light = (rhobject as LightObject).LightGeometry;
						if (light == null)
							return null;
						return GetLightUserData(ref light);
						}
					CFlamingoNXtParseXMLString parser = new CFlamingoNXtParseXMLString();
					CFlamingoNXtLightUserData userData = new CFlamingoNXtLightUserData();
					if (parser.ParseUserData(rhobject, userData))
						return userData;
					}
				}
			catch (Exception exception)
				{
				DebugWriteException(exception);
				}
			return null;
			}

		public static CFlamingoNXtLightUserData GetLightUserData(ObjRef objref)
			{
			if (objref != null)
				return GetLightUserData(objref.Object());
			return null;
			}

		/// <summary>
		/// Remove any flamingo light user data from the object.
		/// </summary>
		/// <param name="obj">Light object</param>
		/// <returns>true if successful</returns>
		public static bool RemoveLightUserData(RhinoObject obj)
			{
			bool rc = false;
			try
				{
				if (obj != null)
					{
					RhinoDoc doc = obj.Document;
					if (doc != null)
						{
						CFlamingoNXtLightUserData userdata = new CFlamingoNXtLightUserData();
						if (obj is LightObject)
							{
							// Changes go to a duplicate of the geometry and are then committed
							// through the light table. Setting the key to an empty string clears
							// the data without touching other user strings.
							Light onLight = (obj as LightObject).LightGeometry.Duplicate() as Light;
							if (onLight != null && onLight.SetUserString(userdata.UserStringKey(), ""))
								rc = doc.Lights.Modify(obj.Id, onLight);
							}
						else if (obj.Attributes.SetUserString(userdata.UserStringKey(), ""))
							rc = obj.CommitChanges();
						}
					}
				}
			catch (Exception exception)
				{
				PrintExceptionMessage(exception);
				}
			return rc;
			}

		/// <summary>
		/// Is the input reference a light fixture i.e. is it a Rhino Light object containing geometry Rhino.Geometry.Light or
		/// a mesh with Flamingo Nxt light user data. Compare functionality with Util.ObjectIsRenderable.
		/// </summary>
		/// <param name="objRef">Rhino Reference object</param>
		/// <returns>True if the thing pointed to is a light fixture.</returns>
		public static bool ObjectIsLightFixture(ObjRef objRef)
			{
			return (objRef == null ? false : ObjectIsLightFixture(objRef.Object()));
			}

		/// <summary>
		/// Is the input object a light fixture i.e. is it a Rhino Light object containing geometry Rhino.Geometry.Light or
		/// a mesh with Flamingo Nxt light user data. Compare functionality with Util.ObjectIsRenderable.
		/// </summary>
		/// <param name="objRef">Rhino object</param>
		/// <returns>True if the thing pointed to is a light fixture.</returns>
		public static bool ObjectIsLightFixture(RhinoObject rhobject)
			{
			LightObject lobj = rhobject as LightObject;
			if (null == lobj)
				{
				// Objects other than lights count as fixtures only when their attributes carry
				// parsable light user data.
				return null != GetLightUserData(rhobject);
				}

			Light l = lobj.Geometry as Light;
			return null != GetLightUserData(ref l);
			}
		//////////////////////////////////////////////////////////////////////
		/// <summary>
		/// Unique user string key added to converted materials to aid in deleting
		/// missing textures from the Rhino.RhinoDoc bitmap table on destruction.
		/// </summary>
		public static string TextureBitmapUserStringKey
			{
			get { return ("Flamingo nXt texture bitmaps"); }
			}

		public static void DeleteTextureBitmapsFromBitmapTable(RhinoDoc rhinoDoc, Material material)
			{
			if (material != null)
				{
				if (rhinoDoc == null)
					rhinoDoc = RhinoDoc.ActiveDoc;
				if (rhinoDoc == null)
					return;
				string names = material.GetUserString(TextureBitmapUserStringKey);
				// The user string is cleared before the bitmaps are deleted. A second call finds
				// nothing to delete, even if a deletion below fails.
				material.SetUserString(TextureBitmapUserStringKey, null);
				if (string.IsNullOrEmpty(names))
					return;
				// Each name is deleted separately. An empty segment, for example from ";;", is
				// still passed to DeleteBitmap.
				foreach (string name in names.Split(TEXTURE_BITMAP_USER_STRING_KEY_SEPARATOR))
					rhinoDoc.Bitmaps.DeleteBitmap(name);
				}
			}

		/// <summary>
		/// Given an Flamingo material load it and convert it to a Rhino material.
		/// </summary>
		/// <param name="onMat">Rhino material to populate</param>
		/// <param name="texturesAdded">Returned number of textures added.</param>
		/// <param name="arMaterial">Flamingo material</param>
		/// <param name="setPlugInId">
		/// True to set the plug-in ID field to Flamingo nXt. This insures that if the
		/// material has textures, that these textures will get rendererd with FN.
		/// </param>
		public static void OnMaterialFromArMaterial(ref Material onMat, out int texturesAdded, CFlamingoNXtArMaterials.ICArMaterial arMaterial, bool setPlugInId)
			{
			texturesAdded = 0;
			if ((onMat == null) || (arMaterial == null))
				return;
			onMat.DiffuseColor = ArNxtColorToColor(arMaterial.Color, 255);
			onMat.SpecularColor = ArNxtColorToColor(arMaterial.HighlightColor, 255);
			// Shininess is treated as a 0..1 fraction and scaled to Rhino's shine range. Example:
			// 0.5 gives half of Material.MaxShine.
			onMat.Shine = (arMaterial.Shininess * Material.MaxShine);
			if (!string.IsNullOrEmpty(arMaterial.Name))
				onMat.Name = arMaterial.Name;
			if (setPlugInId)
				onMat.RenderPlugInId = FlamingoNXt().FlamingoNxtId;
			// The destructor doesn't have access to the RhinoDoc.Bitmaps object but does have access
			// to the user strings so listing the texture bitmap names here allows the destructor to
			// delete the texture bitmaps. This is critical because these bitmaps are added to the
			// Rhino document bitmap table - and if they are never removed they will add one Bitmap
			// object to the Rhino Document for each export of the material.
			DeleteTextureBitmapsFromBitmapTable(null, onMat);

			// Clears all three texture slots before adding. Re-running the conversion on the same
			// material therefore never stacks textures left from an earlier call.
			onMat.SetBitmapTexture(null);
			onMat.SetBumpTexture(null);
			onMat.SetTransparencyTexture(null);
			string newTextureFileNamesForUserString = string.Empty;
			// Looks at up to four image slots but stops at the first diffuse image that resolves
			// to a file. Every path inside the match ends with break, so at most one texture is
			// ever added.
			for (int ndx = 0; ndx < 4; ++ndx)
				{
				if (arMaterial.ImageExists(ndx))
					{
					MArMaterialImage materailImage = arMaterial.GetImage(ndx);
					if (materailImage != null && materailImage.MapType == (int)MArMaterialImage.kMapType.kStandard)
						{
						string textureFile = Util.FindFile(materailImage.Name);
						if (!string.IsNullOrEmpty(textureFile))
							{
							string updatedTextureFileFactoringTransparancey = GetTextureFileNameFactoringTransparancey(materailImage, textureFile);
							Texture onDifTexture = Util.AddMaterialBitmapTexture(onMat, updatedTextureFileFactoringTransparancey);
							// If Rhino does not accept the texture, the loop stops. texturesAdded
							// stays unchanged and no name is recorded for deletion.
							if (null == onDifTexture)
								break;
							++texturesAdded;
							Util.SetTextureUvw(onDifTexture, materailImage);
							// An unchanged name means the file on disk is used directly. It was
							// not added to the bitmap table, so it must not be listed for
							// deletion.
							if (updatedTextureFileFactoringTransparancey.Equals(textureFile))
								{
								// No custom texture was produced - the texture file unchanged it doesn't need to be deleted
								// when the material is destructed since it wasn't added to the Rhino Document Bitmaps object.
								break;
								}
							if (string.IsNullOrEmpty(newTextureFileNamesForUserString))
								newTextureFileNamesForUserString = updatedTextureFileFactoringTransparancey;
							else
								newTextureFileNamesForUserString += TEXTURE_BITMAP_USER_STRING_KEY_SEPARATOR + updatedTextureFileFactoringTransparancey;
							break;
							}
						}
					}
				}
			// Always written, even when empty. Any earlier list is replaced, so a later deletion
			// only removes bitmaps added by this call.
			onMat.SetUserString(TextureBitmapUserStringKey, newTextureFileNamesForUserString);
			}

		private static Texture AddMaterialBitmapTexture(Material onMaterial, string fileName)
			{
			// Disposed right after SetBitmapTexture. The texture returned below is a fresh copy
			// taken from the material, not this instance.
			using (Texture newTexture = new Texture()) // Must dispose this until RH-16374 is resolved
				{
				newTexture.FileName = fileName;
				newTexture.TextureCombineMode = TextureCombineMode.Blend;
				onMaterial.SetBitmapTexture(newTexture);
				}
			// Accessing the bitmap texture out the material returns the texture added to the RhinoDoc.Bitmaps object.
			return onMaterial.GetBitmapTexture();
			}

		private static string GetTextureFileNameFactoringTransparancey(MArMaterialImage materailImage, string fileName)
			{
			if (materailImage == null)
				return (null);
			// Alpha masks and images with no alpha and no mask need no generated bitmap, so the
			// original file is used as is.
			if (materailImage.MaskType == (int)MArMaterialImage.kMaskingType.kAlpha)
				return (fileName);
			if (materailImage.MaskType == (int)MArMaterialImage.kMaskingType.kNone && !materailImage.HasAlpha)
				return (fileName);
			// A mask type of none reaches here only when the image has alpha. The result is then
			// 24-bit with no alpha channel. Any other mask type gets 32-bit ARGB, so the mask
			// colour becomes transparency.
			PixelFormat pixelFormat =
				materailImage.MaskType == (int)MArMaterialImage.kMaskingType.kNone
				? PixelFormat.Format24bppRgb
				: PixelFormat.Format32bppArgb;
			MakeAlphaBitmapFromColor bitmap = new MakeAlphaBitmapFromColor(materailImage, pixelFormat);
			return (string.IsNullOrEmpty(bitmap.FileName) ? fileName: bitmap.FileName);
			}
		private class MakeAlphaBitmapFromColor
			{
			private readonly MArMaterialImage m_materail_image;
			private readonly byte m_red;
			private readonly byte m_grn;
			private readonly byte m_blu;
			public readonly string FileName = string.Empty;
			public MakeAlphaBitmapFromColor(MArMaterialImage materailImage, PixelFormat pixelFormat)
				{
				m_materail_image = materailImage;
				Color maskColor = Util.ArNxtColorToColor(materailImage.MaskColor, 255);
				m_red = maskColor.R;
				m_grn = maskColor.G;
				m_blu = maskColor.B;

				string path = Path.GetTempPath();
				if (!path.EndsWith(new string(Path.DirectorySeparatorChar, 1)))
					path += Path.DirectorySeparatorChar;
				Guid id = Guid.NewGuid();
				// A new GUID per call means two materials never share a temp file name, even when
				// they use the same source image.
				FileName = path + @"$flamingo$texture$" + id + ".bmp";

				using (Bitmap bitmap = new Bitmap(materailImage.Width, materailImage.Height, pixelFormat))
					{
					using (BitmapRawBitsIterator rawBitmap = new BitmapRawBitsIterator(bitmap))
						{
						rawBitmap.Iterate(BitIterator, null);
						}
					bitmap.Save(FileName, System.Drawing.Imaging.ImageFormat.Bmp);
					}
				// The bitmap is copied into the document's bitmap table before the temp file is
				// deleted. The table entry keeps the image under this temp file name. Throws if
				// there is no active document.
				Rhino.RhinoDoc.ActiveDoc.Bitmaps.AddBitmap(FileName, true);
				File.Delete(FileName);
				}
			private bool BitIterator(int x, int y, int height, bool topDown, bool hasAlpha, out byte r, out byte g, out byte b, out byte a, object data)
				{
				byte tmpR = 0;
				byte tmpG = 0;
				byte tmpB = 0;
				byte tmpA = 0;
				// Flips the row because the raw bitmap iterator counts y from the opposite edge to
				// the material image. Example: with height 100, iterator row 0 reads image row 99.
				m_materail_image.Pixel(x, height - y - 1, ref tmpR, ref tmpG, ref tmpB);
				if (hasAlpha)
					tmpA = (m_red == tmpR && m_grn == tmpG && m_blu == tmpB ? (byte)0 : (byte)255);
				else
					tmpA = 0;
				r = tmpR;
				g = tmpG;
				b = tmpB;
				a = tmpA;
				return (true);
				}
			}
		/// <summary>
		/// For use with FlamingoControlPanel - a window pane (panel) to target.
		/// </summary>
		[Flags]
		public enum ControlPanelPane
			{
			/// <summary>5.1 versions and prior used this name</summary>
			Materials = 0x1,
			/// <summary>5.2 renamed Materials to Layers, thou materials/layers are same value</summary>
			Layers = Materials,
			Lights = 0x2,
			Settings = 0x4,
			All = 0xffffff
			}

		//////////////////////////////////////////////////////////////////////
		public static void SetTextureUvw(Texture texture, MArMaterialImage materailImage)
			{
			if (texture == null || materailImage == null)
				return;
			texture.ApplyUvwTransform = true;
			// Zero tiling gives infinite values.
			Transform scale = Rhino.Geometry.Transform.Scale(Plane.WorldXY, 1.0/materailImage.TileX, 1.0/materailImage.TileY, 1);
			Transform offset = Rhino.Geometry.Transform.Identity;
			if (materailImage.OffsetX != 0.0 || materailImage.OffsetY != 0.0)
				offset = Transform.Translation(materailImage.OffsetX, materailImage.OffsetY, 0.0);
			Transform rotate = Transform.Identity;
			// Rotations within SqrtEpsilon of zero are skipped, so an almost-zero angle leaves the
			// identity transform. The angle is negated before being applied.
			if (materailImage.Rotation > RhinoMath.SqrtEpsilon || materailImage.Rotation < -RhinoMath.SqrtEpsilon)
				rotate = Transform.Rotation(-materailImage.Rotation, Vector3d.ZAxis, Point3d.Origin);
			// The order is scale times offset, then times rotate. Changing the order changes where
			// the texture lands.
			texture.UvwTransform = Rhino.Geometry.Transform.Multiply(Rhino.Geometry.Transform.Multiply(scale, offset), rotate);
			texture.WrapV = texture.WrapW = texture.WrapU = TextureUvwWrapping.Repeat;
			}

		public static ArNxt3fPoint ArNxt3FPointFromPoint3D(Point3d pt)
			{
			return (new ArNxt3fPoint(pt.X, pt.Y, pt.Z));
			}

		public static ArNxt3fVector ArNxt3FVectorFromVector3D(Vector3d v)
			{
			return (new ArNxt3fVector(v.X, v.Y, v.Z));
			}

		public static void FomatElapsedTime(uint nElapsedTime, out uint h, out uint m, out uint s, out uint ss)
			{
			// Input is in milliseconds and ss is hundredths of a second. Example: 3,725,430 ms
			// gives h=1, m=2, s=5, ss=43.
			s = nElapsedTime / 1000;
			ss = (nElapsedTime - s * 1000) / 10;
			m = s / 60;
			if (m > 0)
				{
				s = s - m * 60;
				}
			// The hour count is not capped, so very long times give hours above 23.
			h = (m < 60 ? 0 : (m / 60));
			if (m > 59)
				{
				m = m - h * 60;
				}
			}

		public static string FindFile(string sFindFile)
			{
			return FlamingoNXt().Toolkit.FindFile(sFindFile);
			}

		/// <summary>
		/// Outline of where a spot light illuminates. The cone of ligth is available on the geometry via Point3d.Location and Vector3d.Direction. For
		/// rendering it is useful to be able to draw the cone too.
		/// </summary>
		/// <param name="onLight"></param>
		/// <returns>Outline circle</returns>
		public static Circle OnCircleFromSpotLight(Light onLight)
			{
			// Lights other than spots get a default Circle instead of null. Passing a null light
			// throws.
			if (!onLight.IsSpotLight)
				{
				return (new Circle());
				}
			var center = onLight.Location;
			var normal = onLight.Direction;
			// The default outline radius is one tenth of the direction length, so a longer
			// direction vector draws a wider cone. A set user-data radius replaces it.
			double radius = onLight.Direction.Length * 0.1;
			CFlamingoNXtLightUserData userData = GetLightUserData(ref onLight);
			if (userData != null && !CFlamingoNXtArLightCompare.UnsetValue(userData.Radius))
				{
				radius = userData.Radius;
				}
			Vector3d xdir = onLight.PerpendicularDirection;
			// The y axis comes from the un-normalised direction and perpendicular. Both axes are
			// unitized afterwards for the plane.
			Vector3d ydir = Vector3d.CrossProduct(normal, xdir);
			xdir.Unitize();
			ydir.Unitize();
			return (new Circle(new Plane(center, xdir, ydir), radius));
			}

		public static Color ArNxtColorToColor(ArNxtColor c, int iAlpha)
			{
			byte r = 0;
			byte g = 0;
			byte b = 0;
			byte a = 0;

			c.GetRGBA(ref r, ref g, ref b, ref a);
			// A negative iAlpha keeps the colour's own alpha. Otherwise the value is capped at 255
			// but not raised from below 0.
			return System.Drawing.Color.FromArgb((iAlpha < 0 ? a : Math.Min(255, iAlpha)), (int)r, (int)g, (int)b);
			}
		public static string ArNxtColorToString(ArNxtColor c)
			{
			Color cm = ArNxtColorToDrawColor(c);
			return (string.Format(
				Localization.LocalizeString("R:{0},G:{1},B:{2}", 835),
				new object[] { cm.R, cm.G, cm.B }));
			}

		public static ArNxtColor ColorToArNxtColor(Color color)
			{
			Color4f c4f = new Color4f(color);
			return (new ArNxtColor(c4f.R, c4f.G, c4f.B, c4f.A));
			}
		public static Color ArNxtColorToDrawColor(ArNxtColor color)
			{
			// Channels are treated as 0..1 floats, rounded and clamped. Example: 0.5 gives 128 and
			// 1.2 gives 255. Alpha is always opaque.
			return (Color.FromArgb(
				Math.Max(0, Math.Min(255, (int)Math.Round(color.m_r * 255.0f, 0))),
				Math.Max(0, Math.Min(255, (int)Math.Round(color.m_g * 255.0f, 0))),
				Math.Max(0, Math.Min(255, (int)Math.Round(color.m_b * 255.0f, 0)))));
			}
		/// <summary>
		/// Compare ARGB value - only RGB values. Use this version so don't need to call
		/// functions to convert to Color objects.
		/// </summary>
		/// <param name="c1"></param>
		/// <param name="c2"></param>
		/// <returns></returns>
		public static bool ArNxtColorCompareRgb(ArNxtColor c1, ArNxtColor c2)
			{
			// Exact float equality. Colours that differ only by rounding noise compare unequal.
			// CompareColors compares after converting to bytes instead.
			return c1.m_r == c2.m_r && c1.m_g == c2.m_g && c1.m_b == c2.m_b;
			}
		/// <summary>
		/// Compare ARGB value - RGB and A values. Use this version so don't need to call
		/// functions to convert to Color objects.
		/// </summary>
		/// <param name="c1"></param>
		/// <param name="c2"></param>
		/// <returns></returns>
		public static bool ArNxtColorCompareRgba(ArNxtColor c1, ArNxtColor c2)
			{
			return c1.m_r == c2.m_r && c1.m_g == c2.m_g && c1.m_b == c2.m_b && c1.m_a == c2.m_a;
			}

		/// <summary>
		/// Compare ARGB value - only RGB values.
		/// </summary>
		/// <param name="c1"></param>
		/// <param name="c2"></param>
		/// <returns></returns>
		public static bool CompareColors(ArNxtColor c1, Color c2)
			{
			Color c1c = ArNxtColorToDrawColor(c1);
			return (c1c.R == c2.R && c1c.G == c2.G && c1c.B == c2.B);
			}
		/// <summary>
		/// Compare ARGB value - RGB and A values.
		/// </summary>
		/// <param name="c1"></param>
		/// <param name="c2"></param>
		/// <returns></returns>
		public static bool CompareColorsA(ArNxtColor c1, Color c2)
			{
			Color c1c = ArNxtColorToDrawColor(c1);
			return (c1c.R == c2.R && c1c.G == c2.G && c1c.B == c2.B && c1c.A == c2.A);
			}

		public static Stream GetEmbeddedResourceStream(string resourceName)
			{
			Stream resourceStream = null;
			try
				{
				if (!string.IsNullOrEmpty(resourceName))
					{
					// A leading dot is added so the match is against a name segment. The first
					// manifest name containing it wins, so a short name can match the wrong
					// resource.
					string str = ((resourceName[0] == '.') ? resourceName : "." + resourceName);
					Assembly exeAssembly = Assembly.GetExecutingAssembly();
					string[] names = exeAssembly.GetManifestResourceNames();
					string retStr = string.Empty;
					for (int i = 0; string.IsNullOrEmpty(retStr) && i < names.Length; i++)
						if (names[i].Contains(str))
							retStr = names[i];
					if (!string.IsNullOrEmpty(retStr))
						resourceStream = exeAssembly.GetManifestResourceStream(retStr);
					}
				}
			catch (Exception exception)
				{
				PrintExceptionMessage(exception);
				}
			return (resourceStream);
			}

		public static byte[] StringToByteArray(string s)
			{
			if (s == null) s = string.Empty;
			using (MemoryStream stream = new MemoryStream())
				{
				using (StreamWriter writer = new StreamWriter(stream))
					{
					writer.Write(s);
					writer.Flush();
					writer.Close();
					// Reads the buffer after Close, which MemoryStream still allows. The bytes
					// come from the writer's default UTF-8 encoding with no byte-order mark.
					return (stream.ToArray());
					}
				}
			}

		public static ImageCodecInfo GetEncoderInfo(ImageFormat format)
			{
			// Searches the decoder list, not the encoder list. Returns null when no codec has this
			// format.
			foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageDecoders())
				{
				if (codec.FormatID == format.Guid)
					return (codec);
				}
			return (null);
			}

		public static ImageCodecInfo GetEncoderInfo(String mimeType)
			{
			foreach (ImageCodecInfo encoder in ImageCodecInfo.GetImageDecoders())
				{
				if (encoder.MimeType == mimeType)
					return encoder;
				}
			return (null);
			}


		//////////////////////////////////////////////////////////////////////
		// Mapping from C# to C++ constants
		public static double MaxDouble
			{
			get { return (Double.MaxValue); }
			}
		public static double NonZeroDouble
			{
			get { return (ArNxtUtil.DoubleMin); }
			}
		public static double MinDouble
			{
			get { return (Double.MinValue); }
			}

		public static float MaxFloat
			{
			get { return (System.Single.MaxValue); }
			}
		public static float NonZeroFloat
			{
			get { return (ArNxtUtil.FloatMin); }
			}
		public static float MinFloat
			{
			get { return (System.Single.MinValue); }
			}

		public static int MaxInt
			{
			get { return System.Int32.MaxValue; }
			}
		public static int MinInt
			{
			get { return System.Int32.MinValue; }
			}

		public static int MaxIntRange
			{
			get { return 999999999; }
			}
		//////////////////////////////////////////////////////////////////////
		public static float RadianToDegree(float f)
			{
			return ((f * 180.0f) / 3.1415927f);
			}
		public static double RadianToDegree(double d)
			{
			return ((d * 180.0) / 3.141592653589793);
			}

		public static float DegreeToRadian(float f)
			{
			return ((f * 3.1415927f) / 180.0f);
			}
		public static double DegreeToRadian(double d)
			{
			return ((d * 3.141592653589793) / 180.0);
			}

		public static bool ConvertOldMaterialName(
				Material rhinoMaterial,
				out string library,
				out string name)
			{
			try
				{
				if (rhinoMaterial != null)
					{
					string path = rhinoMaterial.FlamingoLibrary;
					// Doesn't match prior behaviour when invalid path characters are produced
					// but they should never happen. Still, JIC...
					foreach (char c in Path.GetInvalidPathChars())
						{
						if (path.IndexOf(c) >= 0)
							path = path.Replace(c, '_');
						}
					// The library is the material's library path without its extension, and the name is
					// the library's last part, a separator and the material's own name.
					library = Path.GetDirectoryName(path);
					if (string.IsNullOrEmpty(library))
						library = Path.GetFileNameWithoutExtension(path);
					else
						library = library + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(path);
					int ndxToLastPathSeparator = library.LastIndexOf(Path.DirectorySeparatorChar);
					name = library;
					// Index 0 is excluded, so a separator in first place does not cut the name. An
					// empty material name leaves a trailing separator.
					if (ndxToLastPathSeparator > 0) // 0 because library starts with "C:\..."
						name = library.Substring(ndxToLastPathSeparator + 1);
					string origName = rhinoMaterial.Name;
					name = name + Path.DirectorySeparatorChar + origName;
					return (true);
					}
				}
			catch (Exception exception)
				{
				DebugWriteException(exception);
				}
			library = null;
			name = null;
			return (false);
			}

		public static MArMaterial ConvertOldMaterial(
				Material rhinoMaterial,
				out bool bDispose)
			{
			return (ConvertOldMaterial(rhinoMaterial, null, out bDispose));
			}
		public static MArMaterial ConvertOldMaterial(
				Material rhinoMaterial,
				CFlamingoNXtArMaterials materials,
				out bool bDispose)
			{
			bDispose = false;
			try
				{
				string library;
				string name;
				if (!ConvertOldMaterialName(rhinoMaterial, out library, out name))
					return (null);

				// Look to see if the material has already been loaded - if so provide a copy of it.
				MArMaterial retMaterial = null;
				// A material already in the collection is reused and must not be disposed by the
				// caller. Only a freshly converted one sets bDispose.
				if (materials != null)
					retMaterial = materials.Material(materials.MaterialIndex(name)) as MArMaterial;
				if (retMaterial == null)
					{
					bDispose = true;
					retMaterial = Toolkit().ConvertOldMaterial(library, rhinoMaterial.Name);
					}
				if (retMaterial != null && materials != null)
					{
					// Make the Flamingo material instance know it's name.
					retMaterial.Name = name;
					}
				return (retMaterial);
				}
			catch (Exception exception)
				{
				DebugWriteException(exception);
				return (null);
				}
			}

		public static Size RhinoViewportSize(RhinoView v)
			{
			if (v != null && v.ActiveViewport != null)
				{
				return (RhinoViewportSize(new ViewportInfo(v.ActiveViewport)));
				}
			return (System.Drawing.Size.Empty);
			}
		public static Size RhinoViewportSize(ViewportInfo v)
			{
			if (v == null)
				{
				return (System.Drawing.Size.Empty);
				}
			return (v.GetScreenPort().Size);
			}
		#region CFlamingoNXtArDoc callback functions
		/// <summary>
		/// Used internally by Flamingo to fire the FlamingoDocumentReadCompleted event. This function is called
		/// from CFlamingoNXtArDoc.OnReadCompleted which is a call back from the
		/// CFlamingoNXtNetManager::ReadFileComplete event.
		/// </summary>
		/// <param name="doc">
		/// The flamingo document. This reference will be kept valid until the delegates
		/// called are completed. After that the reference be a stale pointer and therefore unmanaged.
		/// </param>
		/// <param name="bOpening">
		/// true if the file was opened, otherwise false.
		/// </param>
		/// <param name="rdoc">
		/// The Rhino document read.
		/// </param>
		/// <param name="options">
		/// The Flamingo options.
		/// </param>
		internal static void FireFlamingoDocumentReadCompletedEvent(CFlamingoNXtArDoc doc, bool bOpening, RhinoDoc rdoc, FileReadOptions options)
			{
			// Checks for subscribers before raising, since the event starts out null.
			if (FlamingoDocumentReadCompleted != null)
				{
				FlamingoDocumentReadCompleted(doc, bOpening, rdoc, options);
				}
			}

		public delegate void FlamingoDocumentReadCompletedEvent(CFlamingoNXtArDoc doc, bool bOpening, RhinoDoc rdoc, FileReadOptions options);
		/// <summary>
		/// Called when the CFlamingoNXtNetManager::ReadFileComplete event finishes
		/// </summary>
		public static event FlamingoDocumentReadCompletedEvent FlamingoDocumentReadCompleted = null;
		#endregion CFlamingoNXtArDoc callback functions

		public static string TemporaryFileFolder(bool createIfDoesNotExist)
			{
			string d = Path.Combine(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), CFlamingoNxtNetDirectoryManager.TelteraFlamingoVerFolder), "temp");
			// The folder is always created when missing, whatever the flag says.
			if (!Directory.Exists(d))
				Directory.CreateDirectory(d);
			return d;
			}

		public static string TempFileNameFromBitmapFileName(string fileName)
			{
			try
				{
				string name = fileName;
				// Every invalid character becomes '$', so a full path flattens into one file name
				// inside the temp folder. Example: "C:\a\b.png" gives "C$$a$b.png".
				foreach (char c in Path.GetInvalidFileNameChars())
					name = name.Replace(c, '$');
				return (Path.Combine(TemporaryFileFolder(true), name));
				}
			catch (Exception exception)
				{
				PrintExceptionMessage(exception);
				}
			// Fallback used only when the first attempt throws. It keeps just the file name part.
			// An empty string means both attempts failed.
			try
				{
				return TemporaryFileFolder(true) + Path.DirectorySeparatorChar + Path.GetFileName(fileName);
				}
			catch (Exception exception)
				{
				PrintExceptionMessage(exception);
				}
			return string.Empty;
			}
		public static string MonthToString(int month, bool mixedCaseMonth)
			{
			switch (month)
				{
			// Month 0 returns an unlocalized placeholder. Other out-of-range values return a
			// localized error text.
			case 0: return ("Dbg");
			case 1: return (mixedCaseMonth ? Localization.LocalizeString("Jan", 776) : Localization.LocalizeString("JAN", 777));
			case 2: return (mixedCaseMonth ? Localization.LocalizeString("Feb", 778) : Localization.LocalizeString("FEB", 779));
			case 3: return (mixedCaseMonth ? Localization.LocalizeString("Mar", 780) : Localization.LocalizeString("MAR", 781));
			case 4: return (mixedCaseMonth ? Localization.LocalizeString("Apr", 782) : Localization.LocalizeString("APR", 783));
			case 5: return (mixedCaseMonth ? Localization.LocalizeString("May", 784) : Localization.LocalizeString("MAY", 785));
			case 6: return (mixedCaseMonth ? Localization.LocalizeString("Jun", 786) : Localization.LocalizeString("JUN", 787));
			case 7: return (mixedCaseMonth ? Localization.LocalizeString("Jul", 788) : Localization.LocalizeString("JUL", 789));
			case 8: return (mixedCaseMonth ? Localization.LocalizeString("Aug", 790) : Localization.LocalizeString("AUG", 791));
			case 9: return (mixedCaseMonth ? Localization.LocalizeString("Sep", 792) : Localization.LocalizeString("SEP", 793));
			case 10: return (mixedCaseMonth ? Localization.LocalizeString("Oct", 794) : Localization.LocalizeString("OCT", 795));
			case 11: return (mixedCaseMonth ? Localization.LocalizeString("Nov", 796) : Localization.LocalizeString("NOV", 797));
			case 12: return (mixedCaseMonth ? Localization.LocalizeString("Dec", 798) : Localization.LocalizeString("DEC", 799));
			default: return (Localization.LocalizeString("Month error", 800));
				}
			}

		public static bool MakeFlamingoCurrentRenderPlugIn()
			{
			// Returns whether Flamingo is current after the attempt, so false means switching
			// renderer failed.
			System.Guid id = CFlamingoNXtNetApp.App.FlamingoNxtId;
			if (!FlamingoNXt().IsCurrentRenderPlugIn())
				Utilities.SetDefaultRenderPlugIn(id);
			return (FlamingoNXt().IsCurrentRenderPlugIn());
			}

		public static int DistributionFromOnLight(Light light)
			{
			if (null == light)
				return (-1);
			// Point and linear lights both map to 1. Unknown kinds and null map to -1.
			if (light.IsSpotLight)
				return (2);
			if (light.IsPointLight)
				return (1);
			if (light.IsLinearLight)
				return (1);
			if (light.IsDirectionalLight)
				return (4);
			if (light.IsRectangularLight)
				return (3);
			return (-1);
			}

		public static bool IsRunningAs64BitProcess
			{
			// Pointer size is 8 bytes only in a 64-bit process.
			get { return (IntPtr.Size == 8); }
			}

		/// <summary>
		/// Convert a color object to a string
		/// </summary>
		/// <param name="color">Source color</param>
		/// <returns>Formatted color (eg. R:027,G:028,B:039)</returns>
		public static string ColorToString(System.Drawing.Color color, bool includPrefix)
			{
			return (string.Format(
				(includPrefix
				? Localization.LocalizeString("Color (R:{0:d3},G:{1:d3},B:{2:d3})", 804)
				: Localization.LocalizeString("R:{0:d3},G:{1:d3},B:{2:d3}", 805)),
				color.R, color.G, color.B));
			}

		public static void DisplayExceptionMessageBox(Exception e)
			{
			DisplayExceptionMessageBox(e, null, null, null);
			}

		public static void DisplayExceptionMessageBox(Exception e, object parent)
			{
			DisplayExceptionMessageBox(e, parent, null, null);
			}

		public static void DisplayExceptionMessageBox(Exception e, object parent, string sMessage, string sCaption)
			{
			// With no parent given, the dialog is parented to the Rhino main window.
			if (parent == null)
				parent = Rhino.RhinoApp.MainWindowHandle();
			if (string.IsNullOrEmpty(sCaption))
				sCaption = Localization.LocalizeString("Flamingo nXt Exception Caught", 807);
			PrintExceptionMessage(e, sMessage);
			// Shows an error icon with details when there is an exception. A null exception shows
			// only the message as a warning.
			if (e != null)
				{
				Rhino.UI.Dialogs.ShowMessage(parent, BuildExcpetionString(e, sMessage),
					sCaption,
					Rhino.UI.ShowMessageButton.OK,
					Rhino.UI.ShowMessageIcon.Error,
					Rhino.UI.ShowMessageDefaultButton.Button1,
					Rhino.UI.ShowMessageOptions.None,
					Rhino.UI.ShowMessageMode.TaskModal);
				}
			else
				{
				Rhino.UI.Dialogs.ShowMessage(parent, sMessage,
					sCaption,
					Rhino.UI.ShowMessageButton.OK,
					Rhino.UI.ShowMessageIcon.Warning,
					Rhino.UI.ShowMessageDefaultButton.Button1,
					Rhino.UI.ShowMessageOptions.None,
					Rhino.UI.ShowMessageMode.TaskModal);
				}
			}

		public static void PrintExceptionMessage(Exception e)
			{
			PrintExceptionMessage(e, null);
			}

		public static void PrintExceptionMessage(Exception e, string message)
			{
			RhinoApp.Write(BuildExcpetionString(e, message) + "\n");
			}
		private static string BuildExcpetionString(Exception e, string message)
			{
			string s = string.Empty;
			if (string.IsNullOrEmpty(message))
				message = Localization.LocalizeString("General exception occurred", 809);
			// With no exception, the text is only the message, or a general default when the
			// message is empty.
			if (e == null)
				s = message;
			else
				{
				s += "\n" + string.Format(Localization.LocalizeString("{0}\n\nException: {1}\n\nStack trace:\n{2}\n", 810), message, e.Message, e.StackTrace);
				int rc_count = 0;
				// Inner exceptions are listed at most ten deep, which keeps the message length
				// bounded.
				for (Exception inner = e.InnerException;
					rc_count < 10 && inner != null;
					inner = inner.InnerException, rc_count++)
					{
					s += string.Format("Inner exception level {0}, exception: {1}\nStack trace:\n{2}\n", rc_count, inner.Message, inner.StackTrace);
					}
				}
			return (s);
			}

		public static bool ComputeLegacyLibAndName(string libFile, string path, string name, out string loadLibrary, out string loadName)
			{
			loadLibrary = string.Empty;
			loadName = string.Empty;
			if (string.IsNullOrEmpty(libFile) || string.IsNullOrEmpty(name))
				return (false);
			string e = Path.GetExtension(libFile);
			// Strips a five-character extension ending in "lib", such as ".xlib", together with
			// its dot. A four-character ".lib" stays.
			if (!string.IsNullOrEmpty(e)
				&& e.Length == 5
				&& String.Compare(e.Substring(2), "lib", StringComparison.OrdinalIgnoreCase) == 0)
				loadLibrary = libFile.Substring(0, libFile.Length - 5);
			else
				loadLibrary = libFile;
			if (string.IsNullOrEmpty(path))
				loadName = name;
			else
				loadName = (path.Substring(0, 1).Equals(@"\")
					? path.Substring(1) + Path.DirectorySeparatorChar + name
					: path + Path.DirectorySeparatorChar + name);
			return (true);
			}

		/// <summary>
		/// Create temporary bitmap file in temporary file folder that is the same as the input but
		/// promoted to 24 bit - so if the input bitmap is 32bpp the same image without an alpha channel is saved
		/// to a file. This exists because textures created from png bitmaps do not display properly.
		/// </summary>
		/// <param name="fileName">Bitmap to promote</param>
		/// <returns>New converted bitmap, if not successful an empty string is returned.</returns>
		public static string PromoteBitmapTo24Bit(string fileName)
			{
			string newFileName = string.Empty;
			try
				{
				using (Bitmap image = System.Drawing.Image.FromFile(fileName) as Bitmap)
					{
					if (image != null)
						{
						using (Bitmap newBitmap = new Bitmap(image.Width, image.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
							{
							using (Graphics g = Graphics.FromImage(newBitmap))
								{
								Rectangle r = new Rectangle(0, 0, image.Width, image.Height);
								g.DrawImage(image, r, r, GraphicsUnit.Pixel);
								string idRename = Localization.LocalizeString("_ConvertedByFlamingo", 1279);
								string dstName = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + idRename + Path.GetExtension(fileName));
								// An earlier conversion is reused without being written again,
								// even if the source file has since changed.
								if (File.Exists(dstName))
									return (dstName);
								try
									{
									newBitmap.Save(dstName, image.RawFormat);
									newFileName = dstName;
									}
								catch
									{
									try
										{
										string dirPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TelteRa");
										if (!Directory.Exists(dirPath))
											Directory.CreateDirectory(dirPath);
										dirPath = Path.Combine(dirPath, "Flamingo nXt");
										if (!Directory.Exists(dirPath))
											Directory.CreateDirectory(dirPath);
										dirPath = Path.Combine(dirPath, "Bitmaps");
										if (!Directory.Exists(dirPath))
											Directory.CreateDirectory(dirPath);
										dstName = Path.Combine(dirPath, Path.GetFileNameWithoutExtension(fileName) + idRename + Path.GetExtension(fileName));
										newBitmap.Save(dstName, image.RawFormat);
										return (dstName);
										}
									catch (Exception inner)
										{
										DebugWriteException(inner);
										}
									}
								}
							}
						}
					}
				}
			catch (Exception exception)
				{
				DebugWriteException(exception);
				}
			return (newFileName);
			}

		/// <summary>
		/// Setting DayOfYear will force month and day into their values, so this
		/// converts the day of the year to Month + Day values that work.
		/// </summary>
		/// <param name="iDayOfYear"></param>
		/// <param name="iMonth"></param>
		/// <param name="iDay"></param>
		/// <returns></returns>
		internal static void DayOfYear_To_MMDD(
			int iDayOfYear,
			out int iMonth, out int iDay)
			{
			//Non-leap year ... Mo Leap year
			const int days_jan = 31; //    31     31
			const int days_feb = 28; //    28     29
			const int days_mar = 31; //    59     60
			const int days_apr = 30; //    90     91
			const int days_may = 31; //   120    121
			const int days_jun = 30; //   151    152
			const int days_jul = 31; //   181    182
			const int days_aug = 31; //   212    213
			const int days_sep = 30; //   243    244
			const int days_oct = 31; //   273    274
			const int days_nov = 30; //   304    305
			const int days_dec = 31; //   334    335
			int[] months = new int[]{days_jan, days_feb, days_mar,
				days_apr, days_may, days_jun,
				days_jul, days_aug, days_sep,
				days_oct, days_nov, days_dec};

			// Converts the 1-based day of year to 0-based so it can be compared against running
			// month totals. Only the non-leap table is used, so in a leap year every day from 1
			// March on comes out one day later. Example: day 60 gives 59, which passes Jan+Feb
			// (59), so the result is month 3, day 1.
			iDayOfYear -= 1;
			int total = 0;
			int mon = 0;
			for (; mon < 12; mon++)
				{
				if (iDayOfYear < total + months[mon])
					break;
				total += months[mon];
				}
			// Clamping keeps the month in 1..12. A day of year past 365 walks off the end of the
			// table and comes out as December, with the day clamped to 31.
			iMonth = Math.Max(1, Math.Min(12, mon + 1));
			iDay = iDayOfYear - total + 1;
			// Days below 1 or above 31 are pinned to the range, so out-of-range input never
			// throws. Zero or negative input gives January 1.
			iDay = Math.Max(1, Math.Min(31, iDay));
			}
		}
	}
