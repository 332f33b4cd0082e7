using System.Windows.Forms;
using TallaVel;
using MIROZO.Rhino;

namespace FlamingoNXtNet
{
	/// <summary>
	/// Holds one light distribution value, and ToString turns it into display text for lists that
	/// show objects through ToString.
	/// </summary>
	public class CFlamingoNXtLightDistributionComboItem
  {
    /// <summary>
    /// The kGoniometric default is always overwritten by the only constructor.
    /// </summary>
    TallaVel.MArLight.kDistribution m_Distriution = TallaVel.MArLight.kDistribution.kGoniometric;

    public CFlamingoNXtLightDistributionComboItem(TallaVel.MArLight.kDistribution kDist)
    {
      m_Distriution = kDist;
    }
    public TallaVel.MArLight.kDistribution Distribution { get { return m_Distriution; } }

    public override string ToString()
    {
      // The enum goes in as its integer value, so the text depends on how GetDistributionString
      // maps those integers.
      return FlamingoNXtNet.CFlamingoNXtArLight.GetDistributionString((int)Distribution);
    }
  }
}
