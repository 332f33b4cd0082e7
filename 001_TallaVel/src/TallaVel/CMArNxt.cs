/*
 * Holds no state; Initialize always returns true.
 */
namespace TallaVel
{
	public class CMArNxt
	{
		public CMArNxt()
		{
		}

		public bool Initialize()
		{
			return true;
		}
	}
}
