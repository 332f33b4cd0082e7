/*
 * Holds one light distribution value and gives it display text by passing it to
 * FlamingoLight.DistributionToString.
 */
using Flamingo.Geometry;

namespace Flamingo.Windows.Legacy
{
    public class CFlamingoNXtLightDistributionComboItem
    {
        public CFlamingoNXtLightDistributionComboItem(FlamingoLightDistribution dist)
        {
            Distribution = dist;
        }

        /// <summary>
        /// The private setter means only the constructor assigns this value.
        /// </summary>
        public FlamingoLightDistribution Distribution { get; private set; }

        public override string ToString()
        {
            return FlamingoLight.DistributionToString(Distribution);
        }
    }
}
