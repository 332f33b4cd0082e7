/*
 * Wraps legacy Flamingo nXt and geometry objects, which are reached only through reflection, in
 * small typed classes so the rest of the plug-in can read and write their values as Rhino points,
 * vectors, lights, materials and user data. Each class passes its static or per-instance
 * MemberInfo/MethodInfo fields by ref to the base-class accessors, so the reflection lookup for a
 * member is shared by later calls. Readers turn a null reflected value into an "unset" or default
 * value instead of throwing. Light and material wrappers return their nested legacy objects
 * through the point and vector wrappers, which convert them back to Rhino geometry. Wrappers built
 * with Activator pass true for isDisposable, while wrappers around objects obtained from elsewhere
 * pass false.
 */
using System;
using System.Reflection;

using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

using Flamingo.Legacy.Extensions;
using Flamingo.Geometry;


namespace Flamingo.Legacy
{
	///////////////////////////////////////////
	// ArNxt3FPoint
	///////////////////////////////////////////

	class ArNxt3FPoint : FlamingoNXtLegacyBase
	{
		/////////////////////////////
		// constants
		const string LEGACY_TYPE_STRING = "ArNxtToolkit.ArNxt3fPoint";

		// reflection cache
		static MemberInfo g_x;
		/// <summary>
		/// Static caches, so a member resolved through one ArNxt3FPoint wrapper is reused by every
		/// other instance; each field is passed by ref to the base member accessors.
		/// </summary>
		static MemberInfo g_y;
		static MemberInfo g_z;


		/////////////////////////////
		// construction

		public ArNxt3FPoint( object legacyObject, bool isDisposable ) : base( legacyObject, isDisposable ) {}

		/// <summary>
		/// Creates a new legacy point from the type that FlamingoNXtUtil supplies and marks this
		/// wrapper as its disposable owner.
		/// </summary>
		public ArNxt3FPoint() : base( Activator.CreateInstance( FlamingoNXtUtil.ArNxt3FPointType ), true ) {}

		/// <summary>
		/// Builds a new legacy point and copies the three coordinates into it through the Point3F
		/// setter, which is three separate reflective writes.
		/// </summary>
		public ArNxt3FPoint( Point3f srouce ) : base( Activator.CreateInstance( FlamingoNXtUtil.ArNxt3FPointType ), true )
		{
			Point3F = srouce;
		}


		/////////////////////////////
		// overrides

		public override string LegacyTypeName { get { return LEGACY_TYPE_STRING; } }


		/////////////////////////////
		// shared methods

		public static ArNxt3FPoint FromRhinoGeometryPoint3D( Point3f point )
		{
			// Uses the parameterless constructor, so a fresh legacy instance is created before X,
			// Y and Z are written one at a time.
			ArNxt3FPoint fpoint = new ArNxt3FPoint();

			fpoint.X = point.X;
			fpoint.Y = point.Y;
			fpoint.Z = point.Z;

			return fpoint;
		}

		public static ArNxt3FPoint FromRhinoGeometryPoint3D( Point3d point )
		{
			ArNxt3FPoint fpoint = new ArNxt3FPoint();

			// Each double is narrowed to float, so precision can be lost: 16777217.0 becomes
			// 16777216f, and 0.1 is stored as roughly 0.100000001.
			fpoint.X = (float)point.X;
			fpoint.Y = (float)point.Y;
			fpoint.Z = (float)point.Z;

			return fpoint;
		}

		public static Point3f Point3FFromArNxt3FPoint( object obj )
		{
		  // A null input gives the unset point rather than an exception, so callers can pass a raw
		  // reflected result straight in.
		  if ( null == obj )
			return FlamingoGeometry.UnsetPoint3F;

		  // If the legacy point type could not be resolved, or the object's type fails the
		  // assignability test, the unset point is returned.
		  Type flamingoNXtPointType = FlamingoNXtUtil.ArNxt3FPointType;
		  if ( null == flamingoNXtPointType || !obj.GetType().IsAssignableFrom( flamingoNXtPointType ) )
			return FlamingoGeometry.UnsetPoint3F;

		  // The object belongs to the caller, so the temporary wrapper is created with
		  // isDisposable false.
		  ArNxt3FPoint p = new ArNxt3FPoint( obj, false );
		  return p.Point3F;
		}


		/////////////////////////////
		// public properties

		Point3f Point3F
		{
			// Three reflective reads; any coordinate that reads as null comes back as
			// FlamingoGeometry.UnsetFloat inside the returned point.
			get
			{ 
				return new Point3f( X, Y, Z );
			}

			set
			{
				X = value.X;
				Y = value.Y;
				Z = value.Z;
			}
		}
		public float X
		{
			get
			{ 
				// Both a field name and a property name are supplied for the coordinate, together
				// with the shared cache for it.
				object result = GetLegacyMemberValue( "m_x", "X", ref g_x );
				// A null result is mapped to UnsetFloat; a non-null result is unboxed, so it must
				// be a boxed float.
				return result != null ? (float)result : FlamingoGeometry.UnsetFloat;
			}

			set
			{
				SetLegacyMemberValue( "m_x", "X", ref g_x, value );
			}
		}
		public float Y
		{
			get
			{
				object result = GetLegacyMemberValue( "m_y", "Y", ref g_y );
				return result != null ? (float)result : FlamingoGeometry.UnsetFloat;
			}

			set
			{
				SetLegacyMemberValue( "m_y", "Y", ref g_y, value );
			}
		}
		public float Z
		{
			get
			{
				object result = GetLegacyMemberValue( "m_z", "Z", ref g_z );
				return result != null ? (float)result : FlamingoGeometry.UnsetFloat;
			}

			set
			{
				SetLegacyMemberValue( "m_z", "Z", ref g_z, value );
			}
		}
	}


	///////////////////////////////////////////
	// ArNxt3FVector
	///////////////////////////////////////////

	class ArNxt3FVector : FlamingoNXtLegacyBase
	{
		/////////////////////////////
		// constants
		const string LEGACY_TYPE_STRING = "ArNxtToolkit.ArNxt3fVector";

		// reflection cache
		static MemberInfo g_x;
		/// <summary>
		/// Static caches shared by every ArNxt3FVector wrapper, mirroring the point class.
		/// </summary>
		static MemberInfo g_y;
		static MemberInfo g_z;


		/////////////////////////////
		// construction

		public ArNxt3FVector( object legacyObject, bool isDisposable ) : base( legacyObject, isDisposable ) {}

		/// <summary>
		/// Creates a new legacy vector from the type that FlamingoNXtUtil supplies; this wrapper
		/// owns it.
		/// </summary>
		public ArNxt3FVector() : base( Activator.CreateInstance( FlamingoNXtUtil.ArNxt3FVectorType ), true ) {}

		/// <summary>
		/// Creates a new legacy vector and copies the components in through the Vector3F setter.
		/// </summary>
		public ArNxt3FVector( Vector3f srouce ) : base( Activator.CreateInstance( FlamingoNXtUtil.ArNxt3FVectorType ), true )
		{
			Vector3F = srouce;
		}


		/////////////////////////////
		// overrides

		public override string LegacyTypeName { get { return LEGACY_TYPE_STRING; } }


		/////////////////////////////
		// shared methods

		public static Vector3f Vector3FFromArNxt3FVector( object obj )
		{
		  // Null input gives UnsetVector3F, the same fallback used when the type test below fails.
		  if ( null == obj )
			return FlamingoGeometry.UnsetVector3F;

		  Type flamingoNXtVectorType = FlamingoNXtUtil.ArNxt3FVectorType;
		  if ( null == flamingoNXtVectorType || !obj.GetType().IsAssignableFrom( flamingoNXtVectorType ) )
			return FlamingoGeometry.UnsetVector3F;

		  // Wraps the caller's object without taking ownership, reads the three components and
		  // lets the wrapper go.
		  ArNxt3FVector v = new ArNxt3FVector( obj, false );
		  return v.Vector3F;
		}


		/////////////////////////////
		// public properties

		Vector3f Vector3F
		{
			get
			{ 
				return new Vector3f( X, Y, Z );
			}

			set
			{
				X = value.X;
				Y = value.Y;
				Z = value.Z;
			}
		}
		public float X
		{
			get
			{ 
				// Same two-name lookup as the point class; a null result becomes UnsetFloat.
				object result = GetLegacyMemberValue( "m_x", "X", ref g_x );
				return result != null ? (float)result : FlamingoGeometry.UnsetFloat;
			}

			set
			{
				SetLegacyMemberValue( "m_x", "X", ref g_x, value );
			}
		}
		public float Y
		{
			get
			{
				object result = GetLegacyMemberValue( "m_y", "Y", ref g_y );
				return result != null ? (float)result : FlamingoGeometry.UnsetFloat;
			}

			set
			{
				SetLegacyMemberValue( "m_y", "Y", ref g_y, value );
			}
		}
		public float Z
		{
			get
			{
				object result = GetLegacyMemberValue( "m_z", "Z", ref g_z );
				return result != null ? (float)result : FlamingoGeometry.UnsetFloat;
			}

			set
			{
				SetLegacyMemberValue( "m_z", "Z", ref g_z, value );
			}
		}
	}


	///////////////////////////////////////////
	// On3DVector
	///////////////////////////////////////////

	class On3DVector : FlamingoNXtLegacyBase
	{
		/////////////////////////////
		// constants
		const string LEGACY_TYPE_STRING = "MIROZO.OpenNURBS.On3dVector";

		// reflection cache
		static MethodInfo g_x;
		/// <summary>
		/// Getter and setter methods are cached separately because the legacy property is reached
		/// through distinct get and set methods.
		/// </summary>
		static MethodInfo g_y;
		static MethodInfo g_z;
		static MethodInfo g_set_x;
		static MethodInfo g_set_y;
		static MethodInfo g_set_z;


		/////////////////////////////
		// construction

		public On3DVector( object legacyObject, bool isDisposable ) : base( legacyObject, isDisposable ) {}

		/// <summary>
		/// Creates a new legacy vector instance; this wrapper owns it.
		/// </summary>
		public On3DVector() : base( Activator.CreateInstance( FlamingoNXtUtil.On3DVectorType ), true ) {}

		/// <summary>
		/// Writes X, Y and Z one after another through the reflective setters.
		/// </summary>
		public On3DVector( Vector3d srouce ) : base( Activator.CreateInstance( FlamingoNXtUtil.On3DVectorType ), true )
		{
			Vector3D = srouce;
		}


		/////////////////////////////
		// overrides

		public override string LegacyTypeName { get { return LEGACY_TYPE_STRING; } }


		/////////////////////////////
		// shared methods

		public static Vector3d Vector3DFromOn3DVector( object obj )
		{
		  // Null input gives the unset vector value from FlamingoGeometry.
		  if ( null == obj )
			return FlamingoGeometry.UnsetVector3F;

          // MIROZO.OpenNURBS.On3dVectorList.Add will return this
          if ( obj is Vector3d )
              return (Vector3d)obj;

		  // Falls through to here only when the input was not already a boxed Vector3d.
		  Type flamingoNXtPointType = FlamingoNXtUtil.On3DVectorType;
		  if ( null == flamingoNXtPointType || !obj.GetType().IsAssignableFrom( flamingoNXtPointType ) )
			return FlamingoGeometry.UnsetVector3F;

		  // Non-owning wrapper, used only to read the three components.
		  On3DVector v = new On3DVector( obj, false );
		  return v.Vector3D;
		}


		/////////////////////////////
		// public properties

		Vector3d Vector3D
		{
			get
			{ 
				return new Vector3d( X, Y, Z );
			}

			set
			{
				X = value.X;
				Y = value.Y;
				Z = value.Z;
			}
		}
		public double X
		{
			get
			{ 
				// Lowercase property name on the legacy type; a null read becomes UnsetDouble,
				// otherwise the value is unboxed as double.
				object result = GetLegacayPropertyValue( "x", ref g_x );
				return result != null ? (double)result : FlamingoGeometry.UnsetDouble;
			}

			set
			{
				// Uses the setter cache, which is separate from the getter cache g_x.
				SetLegacayPropertyValue( "x", ref g_set_x, value );
			}
		}
		public double Y
		{
			get
			{
				object result = GetLegacayPropertyValue( "y", ref g_y );
				return result != null ? (double)result : FlamingoGeometry.UnsetDouble;
			}

			set
			{
				SetLegacayPropertyValue( "y", ref g_set_y, value );
			}
		}
		public double Z
		{
			get
			{
				object result = GetLegacayPropertyValue( "z", ref g_z );
				return result != null ? (double)result : FlamingoGeometry.UnsetDouble;
			}

			set
			{
				SetLegacayPropertyValue( "z", ref g_set_z, value );
			}
		}
	}

	///////////////////////////////////////////
	// On3DPoint
	///////////////////////////////////////////

	class On3DPoint : FlamingoNXtLegacyBase
	{
		/////////////////////////////
		// constants
		const string LEGACY_TYPE_STRING = "MIROZO.OpenNURBS.On3dPoint";

		// reflection cache
		static MethodInfo g_x;
		/// <summary>
		/// Static get/set method caches shared by all On3DPoint wrappers, laid out as in
		/// On3DVector.
		/// </summary>
		static MethodInfo g_y;
		static MethodInfo g_z;
		static MethodInfo g_set_x;
		static MethodInfo g_set_y;
		static MethodInfo g_set_z;


		/////////////////////////////
		// construction

		public On3DPoint( object legacyObject, bool isDisposable ) : base( legacyObject, isDisposable ) {}

		/// <summary>
		/// Creates a new legacy point instance; this wrapper owns it.
		/// </summary>
		public On3DPoint() : base( Activator.CreateInstance( FlamingoNXtUtil.On3DPointType ), true ) {}

		/// <summary>
		/// Copies the source coordinates in through three reflective property writes.
		/// </summary>
		public On3DPoint( Point3d srouce ) : base( Activator.CreateInstance( FlamingoNXtUtil.On3DPointType ), true )
		{
			Point3D = srouce;
		}


		/////////////////////////////
		// overrides

		public override string LegacyTypeName { get { return LEGACY_TYPE_STRING; } }


		/////////////////////////////
		// shared methods

		public static Point3d Point3DFromOn3DPoint( object obj )
		{
		  // Null input yields UnsetPoint3D.
		  if ( null == obj )
			return FlamingoGeometry.UnsetPoint3D;

		  // MIROZO.OpenNURBS.On3dPointList.Add will return a Point3d
		  if ( obj is Point3d )
			  return (Point3d)obj;

		  // A missing legacy type or a failed type test also yields UnsetPoint3D.
		  Type flamingoNXtPointType = FlamingoNXtUtil.On3DPointType;
		  if ( null == flamingoNXtPointType || !obj.GetType().IsAssignableFrom( flamingoNXtPointType ) )
			return FlamingoGeometry.UnsetPoint3D;

		  // Non-owning wrapper; the legacy object stays with the caller.
		  On3DPoint p = new On3DPoint( obj, false );
		  return p.Point3D;
		}


		/////////////////////////////
		// public properties

		Point3d Point3D
		{
			get
			{ 
				// Any coordinate that reads as null comes back as UnsetDouble inside the returned
				// point.
				return new Point3d( X, Y, Z );
			}

			set
			{
				X = value.X;
				Y = value.Y;
				Z = value.Z;
			}
		}
		public double X
		{
			get
			{ 
				object result = GetLegacayPropertyValue( "x", ref g_x );
				return result != null ? (double)result : FlamingoGeometry.UnsetDouble;
			}

			set
			{
				SetLegacayPropertyValue( "x", ref g_set_x, value );
			}
		}
		public double Y
		{
			get
			{
				object result = GetLegacayPropertyValue( "y", ref g_y );
				return result != null ? (double)result : FlamingoGeometry.UnsetDouble;
			}

			set
			{
				SetLegacayPropertyValue( "y", ref g_set_y, value );
			}
		}
		public double Z
		{
			get
			{
				object result = GetLegacayPropertyValue( "z", ref g_z );
				return result != null ? (double)result : FlamingoGeometry.UnsetDouble;
			}

			set
			{
				SetLegacayPropertyValue( "z", ref g_set_z, value );
			}
		}
	}

	/////////////////////////////////////////////
	// FlamingoNXtLight
	/////////////////////////////////////////////

	// FlamingoNXtArLight (was CFlamingoNXtArLight)
	class FlamingoNXtLight : FlamingoNXtLegacyBase
	{
		/////////////////////////////
		// constants
		const string LEGACY_TYPE_STRING = "FlamingoNXtNet.CFlamingoNXtArLight";

		// reflection cache
		static MethodInfo g_duplicate;
		/// <summary>
		/// One cache per legacy accessor; get and set of the same property use different fields.
		/// </summary>
		static MethodInfo g_distribution;
		static MethodInfo g_get_location;
		static MethodInfo g_set_location;
		static MethodInfo g_get_direction;
		static MethodInfo g_set_direction;
		static MethodInfo g_get_x_axis;
		static MethodInfo g_set_x_axis;
		static MethodInfo g_get_beam;
		static MethodInfo g_set_beam;
		static MethodInfo g_get_on;
		static MethodInfo g_set_on;
		static MethodInfo g_get_visible;
		static MethodInfo g_set_visible;
		static MethodInfo g_light_type;


		/////////////////////////////
		// construction

		public FlamingoNXtLight( object legacyObject, bool isDisposable ) : base( legacyObject, isDisposable ) {}


		/////////////////////////////
		// overrides

		public override string LegacyTypeName { get { return LEGACY_TYPE_STRING; } }


		/////////////////////////////
		// public methods

		public FlamingoNXtLight DuplicateLight()
		{
		  // Empty type and argument arrays select the parameterless Duplicate overload; the copy
		  // is a new object, so its wrapper is created with isDisposable true.
		  object result = InvokeLegacyMethod( "Duplicate", ref g_duplicate, new Type[0], new object[0] );
		  if ( null != result )
			return new FlamingoNXtLight( result, true );
		  return null;
		}


		/////////////////////////////
		// public properties

		public FlamingoLightDistribution Distribution
		{
			get
			{
				// Reads the raw distribution value; it is unboxed as int below, so the legacy
				// property must return a boxed int.
				object obj = GetLegacayPropertyValue( "Distribution", ref g_distribution );
				// Default when the property reads as null or holds a value that is not a known
				// distribution.
				FlamingoLightDistribution result = FlamingoLightDistribution.Point;
				if ( null != obj )
				{
				  int value = (int)obj;
				  // Only the five listed enum values are accepted; any other int leaves the Point
				  // default, so an unknown code such as 99 reads as Point.
				  switch ( value )
				  {
					case (int)FlamingoLightDistribution.IES:
				  case (int)FlamingoLightDistribution.Point:
				  case (int)FlamingoLightDistribution.Quad:
					case (int)FlamingoLightDistribution.Spot:
					case (int)FlamingoLightDistribution.Linear:
					  result = (FlamingoLightDistribution)value;
					  break;
				  }
				}
		  
		  return result;
			}
		}

		public Point3f Location
		{
		  get
		  {
			// The legacy value is a legacy point object; the converter turns null or an
			// unrecognised type into UnsetPoint3F.
			object result = GetLegacayPropertyValue( "Location", ref g_get_location );
			return ArNxt3FPoint.Point3FFromArNxt3FPoint( result );
		  }

		  set
		  {
			// The Point3f value is handed to the setter as it is, without wrapping it in an
			// ArNxt3FPoint.
			SetLegacayPropertyValue( "Location", ref g_set_location, value );
		  }
		}

		public Vector3f Direction
		{
		  get
		  {
			object result = GetLegacayPropertyValue( "Direction", ref g_get_direction );
			// Converted through the vector wrapper; a null read becomes UnsetVector3F.
			return ArNxt3FVector.Vector3FFromArNxt3FVector( result );
		  }

		  set
		  {
			SetLegacayPropertyValue( "Direction", ref g_set_direction, value );
		  }
		}

		public Vector3f XAxis
		{
		  get
		  {
			object result = GetLegacayPropertyValue( "XAxis", ref g_get_x_axis );
			// Same conversion path as Direction, with its own pair of caches.
			return ArNxt3FVector.Vector3FFromArNxt3FVector( result );
		  }

		  set
		  {
			SetLegacayPropertyValue( "XAxis", ref g_set_x_axis, value );
		  }
		}

		public float Beam
		{
			get
			{
			  object result = GetLegacayPropertyValue( "Beam", ref g_get_beam );

			  // Null reads as UnsetFloat; otherwise the value is unboxed as float.
			  return result != null ? (float)result : FlamingoGeometry.UnsetFloat;
			}

		  set
		  {
			SetLegacayPropertyValue( "Beam", ref g_set_beam, value );
		  }
		}

		public bool On
		{
			get
			{
			  object result = GetLegacayPropertyValue( "On", ref g_get_on );

			  // A null read counts as off.
			  return result != null && (bool)result;
			}

		  set
		  {
			SetLegacayPropertyValue( "On", ref g_set_on, value );
		  }
		}

		public bool Visible
		{
			get
			{
			  object result = GetLegacayPropertyValue( "Visible", ref g_get_visible );

			  // A null read counts as not visible.
			  return result != null && (bool)result;
			}

		  set
		  {
			SetLegacayPropertyValue( "Visible", ref g_set_visible, value );
		  }
		}

		public FlamingoLightType LightType
		{
			get
			{
			  // The legacy property name differs from this property's name.
			  object result = GetLegacayPropertyValue( "FlamingoLightType", ref g_light_type );

			  // Null maps to Invalid before any unboxing.
			  if ( null == result )
				return FlamingoLightType.Invalid;

			  Int32 value = (Int32)result;
			  // The raw Int32 is translated by FlamingoLight.FlamingoLightTypeFromInt rather than
			  // cast directly to the enum.
			  return FlamingoLight.FlamingoLightTypeFromInt( value );
			}

		}
	}


	/////////////////////////////////////////////
	// FlamingoNXtLightUserDataString
	/////////////////////////////////////////////

	class FlamingoNXtLightUserDataString : FlamingoNXtLegacyBase
	{
		/////////////////////////////
		// constants
		const string LEGACY_TYPE_STRING = "FlamingoNXtNet.CFlamingoNXtLightUserData";

		// reflection cache
		static MethodInfo g_light_method;
		/// <summary>
		/// Static caches shared by all wrappers of this user-data type.
		/// </summary>
		static MethodInfo g_use_ies_file;
		static MethodInfo g_convert_light_to_ies;


		/////////////////////////////
		// construction

		FlamingoNXtLightUserDataString( object legacyObject, bool isDisposable ) : base( legacyObject, isDisposable ) {}


		/////////////////////////////
		// overrides

		public override string LegacyTypeName { get { return LEGACY_TYPE_STRING; } }


		/////////////////////////////
		// public methods

		public FlamingoNXtLight Light
		{
		  get 
		  {
			// The light is owned by the user data, so the wrapper is created with isDisposable
			// false.
			object result = GetLegacayPropertyValue( "FlamingoNXtArLight", ref g_light_method );

			if ( null != result )
			  return new FlamingoNXtLight( result, false );
			return null;
		  }
		}

		public bool UseIesFile
		{
		  get
		  {
			object result = GetLegacayPropertyValue( "UseIESFile", ref g_use_ies_file );
			// A null read counts as false.
			return result != null && (bool)result;
		  }
		}

		public bool ConvertLightToIes( FlamingoNXtLight light )
		{
		  // A null light returns false before any reflection is done.
		  if ( null == light )
			return false;

		  // The unwrapped legacy light is passed, not the wrapper.
		  object result = InvokeLegacyMethod( "ConvertLightToIES", ref g_convert_light_to_ies,
			new object[] { light.LegacyObject }
		  );

		  // False when the call yields null; otherwise the boxed bool result is returned.
		  return null != result && (bool)result;
		}


		/////////////////////////////
		// shared methods

		public static FlamingoNXtLightUserDataString FromObject( ObjRef objRef )
		{
			// Resolves the referenced RhinoObject and defers to the overload below; a null ObjRef
			// gives null.
			if ( null != objRef )
				return FromObject( objRef.Object() );

			return null;
		}

		public static FlamingoNXtLightUserDataString FromObject( RhinoObject rhinoObject )
		{
			// FlamingoNXtUtil locates the legacy user data on the object; null means the object
			// carries none.
			object lightUserData = FlamingoNXtUtil.GetLightUserDataString( rhinoObject );
			if ( null == lightUserData )
				return null;
			
			// The user data stays attached to the Rhino object, so this wrapper does not own it.
			return new FlamingoNXtLightUserDataString( lightUserData, false );
		}
	}


	/////////////////////////////////////////////
	// FlamingoNXtLightUserData
	/////////////////////////////////////////////

	class FlamingoNXtLightUserData : FlamingoNXtOnUserData
	{
		/////////////////////////////
		// constants
		const string LEGACY_TYPE_STRING = "FlamingoNXtNet.CFlamingoNXtLightOnUserData";

		// reflection cache

		MemberInfo m_get_direction;
		/// <summary>
		/// Instance fields, unlike the static caches elsewhere, so each wrapper resolves its
		/// members again on first use.
		/// </summary>
		MemberInfo m_set_direction;

		MemberInfo m_get_radius;
		MemberInfo m_set_radius;


		/////////////////////////////
		// construction

		FlamingoNXtLightUserData( object legacyObject, bool isDisposable ) : base( legacyObject, isDisposable ) {}


		/////////////////////////////
		// overrides

		public override string LegacyTypeName { get { return LEGACY_TYPE_STRING; } }


		/////////////////////////////
		// shared methods

		public static new FlamingoNXtLightUserData FromObject( ObjRef objRef )
		{
			// Hides the base FromObject and supplies this class's legacy type string to the
			// generic factory.
			return FromObject<FlamingoNXtLightUserData>( LEGACY_TYPE_STRING, objRef );
		}

		public static new FlamingoNXtLightUserData FromObject( RhinoObject rhinoObject )
		{
			return FromObject<FlamingoNXtLightUserData>( LEGACY_TYPE_STRING, rhinoObject );
		}


		/////////////////////////////
		// public properties

		public Rhino.Geometry.Vector3d Direction
		{
			get 
			{
				// The raw member value is passed to the On3DVector converter, which accepts null,
				// a boxed Vector3d or a legacy vector object.
				return On3DVector.Vector3DFromOn3DVector( GetLegacyMemberValue( "m_direction", "Direction", ref m_get_direction ) );
			}

			set 
			{
				// The Rhino vector is written as it is; no legacy vector wrapper is built for it.
				SetLegacyMemberValue( "m_direction", "Direction", ref m_set_direction, value );

			}
		}

		public double Radius
		{
			get
			{
				// Null reads as UnsetDouble; otherwise the value is unboxed as double.
				object result = GetLegacyMemberValue( "m_radius", "Radius", ref m_get_radius );
				return result != null ? (double)result : FlamingoGeometry.UnsetDouble;
			}

			set
			{
				SetLegacyMemberValue( "m_radius", "Radius", ref m_set_radius, value );
			}
		}
	}


	/////////////////////////////////////////////
	// CFlamingoNXtRhinoEventWatcher
	/////////////////////////////////////////////

	class CFlamingoNXtRhinoEventWatcher : FlamingoNXtLegacyBase
	{
		/// <summary>
		/// Static cache, filled on the first successful lookup and then reused by every watcher
		/// instance.
		/// </summary>
		static MethodInfo g_sync_rhino_mat_preview;


		/////////////////////////////
		// constants

		public static readonly string LegacyTypeString = "FlamingoNXtNet.CFlamingoNXtRhinoEventWatcher";


		/////////////////////////////
		// construction

		internal CFlamingoNXtRhinoEventWatcher( object legacyObject ) : base( legacyObject, false ) {}

		
		/////////////////////////////
		// overrides

		public override string LegacyTypeName { get { return LegacyTypeString; } }


		/////////////////////////////
		// public methods

		public void SyncRhinoMaterialPreviewWithFlamingo( bool redraw )
		{
			// declared internal
			if ( null == g_sync_rhino_mat_preview )
			{
				// The lookup uses the runtime type of whichever instance first calls this method.
				Type legacyType = LegacyObject.GetType();
				// NonPublic is included because the legacy method is internal; Public keeps a
				// public declaration findable too.
				MethodInfo mi = legacyType.GetMethod( "SyncRhinoMaterialPreviewWithFlamingo", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public );
				// If the method cannot be found, the call does nothing and the cache stays null,
				// so the next call looks it up again.
				if ( null == mi ) return;

				g_sync_rhino_mat_preview = mi;
			}


			// Without an active document nothing is invoked.
			FlamingoNXtDoc doc = FlamingoNXtDoc.ActiveDoc();
			if ( null == doc ) return;

			// Arguments are the active RhinoDoc and the redraw flag, in that order.
			g_sync_rhino_mat_preview.Invoke( LegacyObject, new object[] {doc.RhinoDoc, redraw} );
		}
	}


	/////////////////////////////////////////////
	// CFlamingoNXtNetApp
	/////////////////////////////////////////////

	class CFlamingoNXtNetApp : FlamingoNXtLegacyBase
	{
		/////////////////////////////
		// constants

		public static readonly string LegacyTypeString = "FlamingoNXtNet.CFlamingoNXtNetApp";

		// reflection cache
		static Type g_app_type;
		/// <summary>
		/// Lazily created singleton wrapper for the legacy application object.
		/// </summary>
		static CFlamingoNXtNetApp g_the_app;
		static MethodInfo g_event_watcher;



		/////////////////////////////
		// construction

		CFlamingoNXtNetApp( object legacyObject ) : base( legacyObject, false ) {}
		
		/////////////////////////////
		// overrides

		public override string LegacyTypeName { get { return LegacyTypeString; } }


		/////////////////////////////
		// public methods

		public static CFlamingoNXtNetApp App
		{
			get
			{
				// After the first success the cached wrapper is returned without any reflection.
				if ( null != g_the_app ) return g_the_app;

				Type appType = AppType;
				// Each failure below returns null without caching, so a later call tries the whole
				// lookup again.
				if ( null == appType ) return null;

				// Only a public App property is found by this overload.
				PropertyInfo appProperty = appType.GetProperty( "App" );
				if ( null == appProperty ) return null;

				MethodInfo appPropertyGet = appProperty.GetGetMethod();
				if ( null == appPropertyGet ) return null;

				// Called with a null target, so App has to be a static property.
				object legacyInstance = appPropertyGet.Invoke( null, new object[] {} );
				if ( null == legacyInstance ) return null;


				// Non-owning wrapper; the legacy application object is not disposed through it.
				g_the_app = new CFlamingoNXtNetApp( legacyInstance );
				return g_the_app;
			}
		}

		public CFlamingoNXtRhinoEventWatcher EventWatcher
		{
			get
			{
				// declared internal
				if ( null == g_event_watcher )
				{
					Type legacyType = LegacyObject.GetType();
					// The property is internal on the legacy type, so NonPublic binding is
					// included.
					PropertyInfo pi = legacyType.GetProperty( "EventWatcher", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public );
					if ( null == pi ) return null;

					// Passing true lets GetGetMethod return a non-public getter.
					g_event_watcher = pi.GetGetMethod( true );
					if ( null == g_event_watcher ) return null;
				}


				// Called on every read; only the getter is cached.
				object watcher = g_event_watcher.Invoke( LegacyObject, new object[] {} );
				// A new non-owning watcher wrapper is created on each access.
				return new CFlamingoNXtRhinoEventWatcher( watcher );
			}
		}

		/////////////////////////////
		// locals

		static Type AppType
		{
			get
			{
				// Cached only once a type has been found; a null result leads to a new lookup next
				// time.
				if ( null != g_app_type ) return g_app_type;
		
				Assembly a = FlamingoNXtUtil.Assembly;
				if ( null != a )
				{
					// Resolves the legacy type by full name from the assembly that FlamingoNXtUtil
					// provides.
					g_app_type = a.GetType( LegacyTypeString );
				}

				return g_app_type;
			}
		}
	}

	/////////////////////////////////////////////
	// FlamingoNXtMaterialTable
	/////////////////////////////////////////////

	class FlamingoNXtMaterialTable : FlamingoNXtLegacyBase
	{
		/////////////////////////////
		// type globals

		public static readonly string LegacyTypeString = "FlamingoNXtNet.CFlamingoNXtArMaterials";
		/// <summary>
		/// User-string key under which an nXt material stores its id; GetAssignedFlamingoMaterial
		/// reads it and parses it as a Guid.
		/// </summary>
		public static readonly string MaterialIdUserStringKey = "FlamingoNXtMaterialID_25681E97-674F-4dc5-9D6B-38015458778B";


		/////////////////////////////
		// locals

		// FlamingoNXtNet.CFlamingoNXtArMaterials
		static MethodInfo g_count_method;
		/// <summary>
		/// Separate caches for the two Material overloads, since each resolves a different method
		/// signature.
		/// </summary>
		static MethodInfo g_material_index;
		static MethodInfo g_material_id;


		/////////////////////////////
		// construction

		internal FlamingoNXtMaterialTable( object legacyObject ) : base( legacyObject, false ) { }


		/////////////////////////////
		// overrides

		public override string LegacyTypeName { get { return LegacyTypeString; } }


		/////////////////////////////
		// public proeprties

		public int Count
		{
			get
			{
				
				// A null read returns -1, which lets callers tell a failed read apart from an
				// empty table.
				object result = GetLegacayPropertyValue( "Count", ref g_count_method );
				return result != null ? (int)result : -1;
			}
		}


		/////////////////////////////
		// methods

		public FlamingoNXtMaterial GetAssignedFlamingoMaterial( Material material )
		{
			// The material's render plug-in id decides which lookup path is taken; ids other than
			// the two checked give null.
			if ( material.RenderPlugInId == FlamingoNXtPlugInIds.MaterialId )
			{
				return GetFlamingo2Material( material );
			}
			
			if ( material.RenderPlugInId == FlamingoNXtPlugInIds.nXt )
			{
				// Reads the stored material id string from the Rhino material's user strings.
				string id = material.GetUserString( MaterialIdUserStringKey );
				// Strings shorter than 32 characters cannot hold a Guid in any format, so they are
				// rejected before parsing; an unformatted 32-hex-digit id passes this check.
				if ( string.IsNullOrWhiteSpace( id ) || id.Length < 32/*sizeof(Guid)*/ )
					return null;

				Guid guid;
				try
				{
					// A malformed string throws FormatException; it is caught below and the method
					// falls through to return null.
					guid = new Guid( id );
					// This lookup runs inside the try, so a FormatException or OverflowException
					// thrown by it is swallowed as well.
					return Material( guid );
				}
				catch ( FormatException ) {}
				catch ( OverflowException ) { }
			}

			return null;
		}

		static FlamingoNXtMaterial GetFlamingo2Material( Material material )
		{
			return null;
		}


		public FlamingoNXtMaterial Material( int index )
		{
			// The type array picks the int overload of the legacy Material method.
			object mat = InvokeLegacyMethod( "Material", ref g_material_index,
				new[] {typeof(int)},
				index
			);

			if ( null == mat )
				return null;

			// Materials belong to the legacy table, so the wrapper is non-owning.
			return new FlamingoNXtMaterial( mat, false );
		}

		public FlamingoNXtMaterial Material( Guid id )
		{
			// The type array picks the Guid overload; a null result means no material with that
			// id.
			object mat = InvokeLegacyMethod( "Material", ref g_material_id,
				new[] {typeof(Guid)},
				id
			);

			if ( null != mat )
				return new FlamingoNXtMaterial( mat, false );

			return null;
		}
	}

	/////////////////////////////////////////////
	// FlamingoNXtMaterial
	/////////////////////////////////////////////

	class FlamingoNXtMaterial : FlamingoNXtLegacyBase
	{
		/////////////////////////////
		// type globals

		public static readonly string LegacyTypeString = "FlamingoNXtNet.CFlamingoNXtArMaterials.CArMaterial";


		/////////////////////////////
		// locals

		// FlamingoNXtNet.CFlamingoNXtArMaterials.CArMaterial
		static MethodInfo g_use_advanced_editor_get_method;
		static MethodInfo g_id;
		static MethodInfo g_template;
		static MethodInfo g_preview_scale;
		static MethodInfo g_preview_geometry;
		static MethodInfo g_node_type;
		static MethodInfo g_name;


		/////////////////////////////
		// construction

		internal FlamingoNXtMaterial( object legacyObject, bool isDisposable ) : base( legacyObject, isDisposable ) { }


		/////////////////////////////
		// overrides

		public override string LegacyTypeName { get { return LegacyTypeString; } }


		/////////////////////////////
		// public properites

		public enum EditorTemplate : int
		{
			/// <summary>
			/// Template returns the raw int, so callers compare it with these values cast to int; a
			/// failed read gives 0, which matches None.
			/// </summary>
			None = 0,

			Metal = 1,
			Glass = 2,
			Textured = 3,
			Clear = 4,
			Flat = 5,
			Plastic = 6,
			Glossy = 7,
			TextureSet = 8,
			Marble = 100,
			Granite = 101
		}

		public Guid Id
		{
			get
			{
				// A null read gives Guid.Empty.
				object id = GetLegacayPropertyValue( "ID", ref g_id );
				return id != null ? (Guid)id : Guid.Empty;
			}
		}

		public float PreviewScale
		{
			get
			{
				object previewScale = GetLegacayPropertyValue( "PreviewScale", ref g_preview_scale );
				// A null read falls back to a scale of 1.0f.
				return previewScale != null ? (float)previewScale : 1.0f;
			}
		}

		public int PreviewGeometry
		{
			get
			{
				object previewGeometry = GetLegacayPropertyValue( "PreviewGeometry", ref g_preview_geometry );
				// A null read gives 0.
				return previewGeometry != null ? (int)previewGeometry : 0;
			}
		}

		public bool UseAdvancedEditor
		{
			get
			{
				object useAdvanced = GetLegacayPropertyValue( "UseAdvancedEditor", ref g_use_advanced_editor_get_method );
				// Defaults to true when the property reads as null, unlike the other bool readers
				// in this file.
				return useAdvanced == null || (bool)useAdvanced;
			}
		}

		public int Template
		{
			get
			{
				object result = GetLegacayPropertyValue( "Template", ref g_template );
				// A null read gives 0, which equals EditorTemplate.None.
				return result != null ? (int)result : 0;
			}
		}

		public int NodeType
		{
			get
			{
				object result = GetLegacayPropertyValue( "NodeType", ref g_node_type );
				// A null read gives -1.
				return result != null ? (int)result : -1;
			}
		}

		public string Name
		{
			// The as cast yields null both for a null read and for a non-string value.
			get { return GetLegacayPropertyValue( "Name", ref g_name ) as string; }
		}
	}

	/////////////////////////////////////////////
	// FlamingoNXtObectUserData
	/////////////////////////////////////////////

	class FlamingoNXtObectUserData : FlamingoNXtLegacyBase
	{
		/////////////////////////////
		// constants

		const string LEGACY_TYPE_STRING = "FlamingoNXtNet.CFlamingoNXtObjectUserData";


		// reflection cache
		static MethodInfo g_alpha_channel;
		/// <summary>
		/// Static getter caches, one per flag, shared by all wrappers.
		/// </summary>
		static MethodInfo g_caustics;
		static MethodInfo g_thin;
		static MethodInfo g_daylight;
		static MethodInfo g_faceted;
		static MethodInfo g_reverse_normals;
		static MethodInfo g_glow;
		static MethodInfo g_dont_shadow;
		static MethodInfo g_dont_receive;

		/////////////////////////////
		// construction

		FlamingoNXtObectUserData( object legacyObject, bool isDisposable ) : base( legacyObject, isDisposable ) { }


		/////////////////////////////
		// overrides

		public override string LegacyTypeName { get { return LEGACY_TYPE_STRING; } }


		/////////////////////////////
		// shared methods

		public static FlamingoNXtObectUserData FromObject( ObjRef objRef )
		{
			// Resolves the RhinoObject behind the reference; a null ObjRef gives null.
			if ( null != objRef )
				return FromObject( objRef.Object() );

			return null;
		}

		public static FlamingoNXtObectUserData FromObject( RhinoObject rhinoObject )
		{
			// FlamingoNXtUtil finds the legacy object user data; null means the object has none.
			object objectUserData = FlamingoNXtUtil.GetObjectUserDataString( rhinoObject );
			if ( null == objectUserData )
				return null;

			// The user data stays with the Rhino object, so the wrapper is non-owning.
			return new FlamingoNXtObectUserData( objectUserData, false );
		}


		/////////////////////////////
		// public properties

		public bool AlphaChannel
		{
			get
			{
				object result = GetLegacayPropertyValue( "AlphaChannel", ref g_alpha_channel );
				// A null read counts as false; every flag below follows the same rule.
				return result != null && (bool)result;
			}
		}

		public bool Caustics
		{
			get
			{
				object result = GetLegacayPropertyValue( "Caustics", ref g_caustics );
				return result != null && (bool)result;
			}
		}

		public bool Thin
		{
			get
			{
				object result = GetLegacayPropertyValue( "Thin", ref g_thin );
				return result != null && (bool)result;
			}
		}

		public bool Daylight
		{
			get
			{
				object result = GetLegacayPropertyValue( "Daylight", ref g_daylight );
				return result != null && (bool)result;
			}
		}

		public bool Faceted
		{
			get
			{
				object result = GetLegacayPropertyValue( "Faceted", ref g_faceted );
				return result != null && (bool)result;
			}
		}

		public bool ReverseNormals
		{
			get
			{
				object result = GetLegacayPropertyValue( "ReverseNormals", ref g_reverse_normals );
				return result != null && (bool)result;
			}
		}

		public bool Glow
		{
			get
			{
				object result = GetLegacayPropertyValue( "Glow", ref g_glow );
				return result != null && (bool)result;
			}
		}

		public bool DontShadow
		{
			get
			{
				object result = GetLegacayPropertyValue( "DontShadow", ref g_dont_shadow );
				return result != null && (bool)result;
			}
		}

		public bool DontReceive
		{
			get
			{
				object result = GetLegacayPropertyValue( "DontReceive", ref g_dont_receive );
				return result != null && (bool)result;
			}
		}
	}

	/////////////////////////////////////////////
	// FlamingoNXtPlugInIds
	/////////////////////////////////////////////

	static class FlamingoNXtPlugInIds
	{
		/// <summary>
		/// Fixed ids; GetAssignedFlamingoMaterial compares Material.RenderPlugInId with nXt and
		/// MaterialId to choose its lookup path.
		/// </summary>
		public static readonly Guid nXt			= new Guid( "{8008880f-8d13-4b2d-92b0-727e12878a4c}" );
		public static readonly Guid MaterialId	= new Guid( "{986549f4-e42d-11d3-84c8-0060975be130}" );
		public static readonly Guid Raytrace	= new Guid( "{1a154f35-d3d0-4a7d-ae5a-17d78601099f}" );
		public static readonly Guid Photometric	= new Guid( "{ac9610de-1a5b-46ab-9680-4a27ab9fb5fe}" );
	}
}
