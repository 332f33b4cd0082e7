using System.Runtime.CompilerServices;

// The plug-in assembly derives from and calls internal classes of this library
// (Flamingo.Internal.Geometry.FlamingoUserDataTranformAccess, the Flamingo.Legacy wrappers).
[assembly: InternalsVisibleTo("Flamingo")]
