/*
 * Lets the user pick only objects whose plant user data names a plant file and is not marked
 * legacy, narrowing the base Rhino object filter.
 */
using MIROZO.Rhino;
using MIROZO.OpenNURBS;
using FlamingoNXtNet.UI;

namespace FlamingoNXtNet
{
    // Helper class to get a Plant object
    public class FlamingoNXtGetPlantObject : MRhinoGetObject
    {
        public FlamingoNXtGetPlantObject()
            : base()
        {
            SetCommandPrompt(Localization.LocalizeString("Select plants", 715));
        }

        public override bool CustomGeometryFilter(IRhinoObject rh_object, IOnGeometry geometry, OnCOMPONENT_INDEX component_index)
        {
            bool rc = base.CustomGeometryFilter(rh_object, geometry, component_index);

            if (rc)
            {
                // Filter out everything except for non-legacy plants
                CFlamingoNXtPlantOnUserData pUserData = FlamingoNXtOnUserData<CFlamingoNXtPlantOnUserData>.GetAttributeUserData(rh_object);
                // Objects with no plant user data, an empty file name, or the legacy flag are
                // rejected.
                rc = ((null != pUserData) && (false == string.IsNullOrEmpty(pUserData.m_PlantFileName)) && (!pUserData.IsLegacyPlant));
            }

            return rc;
        }

    }
}
