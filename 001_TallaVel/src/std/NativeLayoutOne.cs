/*
 * Native-layout struct whose AssignLayout copy hook takes destination and source pointers and does
 * nothing.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace std
{
	[NativeCppClass]
	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	internal struct NativeLayoutOne
	{
		[SpecialName]
		public unsafe static void AssignLayout(NativeLayoutOne* destination, NativeLayoutOne* source)
		{
		}
	}
}
