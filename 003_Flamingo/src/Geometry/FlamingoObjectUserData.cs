/*
 * Stores per-object render flags as named booleans in FlamingoDictionary, fetched from a Rhino
 * object through FromObject. Every getter passes false as the fallback value, and each setter
 * writes under the same string key its getter reads.
 */
using System;
using Rhino.DocObjects;

namespace Flamingo.Geometry
{
	[FlamingoUserDataName("Flamingo nXt Object Data")]
	public class FlamingoObjectUserData : FlamingoUserData
	{
		/// <summary>
		/// Resolves the ObjRef to its RhinoObject and defers to the overload below, which returns
		/// null for a null object.
		/// </summary>
		public static FlamingoObjectUserData GetFlamingoUserData(Rhino.DocObjects.ObjRef objRef)
		{
			Rhino.DocObjects.RhinoObject geom = objRef.Object();
			return GetFlamingoUserData(geom);
		}

		public static FlamingoObjectUserData GetFlamingoUserData(Rhino.DocObjects.RhinoObject rhinoObject)
		{
			if (rhinoObject == null)
				return null;
			return FromObject<FlamingoObjectUserData>(rhinoObject);
		}

		public bool AlphaChannel
		{
			// Getter and setter must keep the same literal key; changing the string in only one of
			// them would make reads miss values written under the other.
			get { return FlamingoDictionary.GetBool("AlphaChannel", false); }
			set { FlamingoDictionary.Set("AlphaChannel", value); }
		}

		public bool Caustics
		{
			get { return FlamingoDictionary.GetBool("Caustics", false); }
			set { FlamingoDictionary.Set("Caustics", value); }
		}

		public bool Thin
		{
			get { return FlamingoDictionary.GetBool("Thin", false); }
			set { FlamingoDictionary.Set("Thin", value); }
		}

		public bool Daylight
		{
			get { return FlamingoDictionary.GetBool("Daylight", false); }
			set { FlamingoDictionary.Set("Daylight", value); }
		}

		public bool Faceted
		{
			get { return FlamingoDictionary.GetBool("Faceted", false); }
			set { FlamingoDictionary.Set("Faceted", value); }
		}

		public bool ReverseNormals
		{
			get { return FlamingoDictionary.GetBool("ReverseNormals", false); }
			set { FlamingoDictionary.Set("ReverseNormals", value); }
		}

		public bool Glow
		{
			get { return FlamingoDictionary.GetBool("Glow", false); }
			set { FlamingoDictionary.Set("Glow", value); }
		}

		public bool DontShadow
		{
			get { return FlamingoDictionary.GetBool("DontShadow", false); }
			set { FlamingoDictionary.Set("DontShadow", value); }
		}

		public bool DontReceive
		{
			get { return FlamingoDictionary.GetBool("DontReceive", false); }
			set { FlamingoDictionary.Set("DontReceive", value); }
		}
	}
}
