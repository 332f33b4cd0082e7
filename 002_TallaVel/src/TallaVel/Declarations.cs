/*
 * Declares the ArNxtError code set and several interfaces made only of getters, over DIB sections,
 * decals and broad plant definitions.
 */
namespace TallaVel
{
	public enum ArNxtError
	{
		/// <summary>
		/// kMemoryMax, kCatastrophic and kMemoryUnspecified all equal -10000, so they compare
		/// equal, ToString may report any of them, and a switch cannot hold separate cases for
		/// them.
		/// </summary>
		kMemoryMax = -10000,
		kCatastrophic = -10000,
		/// <summary>
		/// kMemoryMin (-11000) and kMemoryMax (-10000) bound the memory codes; for example
		/// kMemoryBitmap, -10005, lies inside that range, while kBadTriangle, -100, and
		/// kNullInputPointer, -200000, lie outside it.
		/// </summary>
		kMemoryMin = -11000,
		kMemoryUnspecified = -10000,
		kMemoryModel = -10001,
		kMemoryModelPrep = -10002,
		kMemoryFrameBuffer = -10003,
		kMemoryHdr = -10004,
		kMemoryBitmap = -10005,
		kNullInputPointer = -200000,
		kBadTriangle = -100,
		kUnspecified = 0
	}
}

namespace TallaVel
{
	public interface IAR_DIB_INFO
	{
		nint Header { get; }
		nint Colors { get; }
	}

	public interface IArBroadPlantDef : IArBase
	{
		string Type { get; }
	}

	public interface IArDecal
	{
		int Projection { get; }
		int Flags { get; }
		float Strength { get; }
		float Bump { get; }
		ArNxt3fPoint Location { get; }
		ArNxt3fVector XAxis { get; }
		ArNxt3fVector YAxis { get; }
		MArMaterial Material { get; }
		float XScale { get; }
		float YScale { get; }
		float ZScale { get; }
		float Radius { get; }
		float CylHeight { get; }
	}

	public interface IArDibSection : IArBase
	{
		int Type { get; }
		int Width { get; }
		int Height { get; }
		int Linelen { get; }
		nint hDibSection { get; }
		nint Bits { get; }
		MAR_DIB_INFO DibInfo { get; }
	}
}
