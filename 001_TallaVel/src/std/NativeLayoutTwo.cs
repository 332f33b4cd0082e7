/*
 * Native-layout struct whose AssignLayoutTwo copy hook takes destination and source pointers and
 * does nothing.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace std
{
	[NativeCppClass]
	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	internal struct NativeLayoutTwo
	{
		[SpecialName]
		public unsafe static void AssignLayoutTwo(NativeLayoutTwo* destination, NativeLayoutTwo* source)
		{
		}
	}
}
