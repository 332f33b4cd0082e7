/// <summary>
/// Process-wide static slot holding a wireframe line-output delegate and a data object, both null
/// until assigned.
/// </summary>
internal class CLegacyWireframeLineOutHelper
{
	public static TallaVel.MArPlant.LegacyWireframeLineOutDelegate m_lineOut = null;

	public static object m_data = null;

	public CLegacyWireframeLineOutHelper()
	{
	}
}
