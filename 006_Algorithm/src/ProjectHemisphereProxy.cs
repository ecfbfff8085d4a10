/*
 * Sets up the hemisphere surface with its type ID and localized name. UpdateArea gives each
 * surface input half the cycle area from the group parameters, divided by the measure point count
 * and rounded to three decimals.
 */
using TalveDor;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

using Algorithm;

namespace Algorithm
{
    public class ProjectHemisphereProxy : SurfaceMeasurePointCountProxy
    {
        // ID == 1
        public ProjectHemisphereProxy()
        {
            ID = (int)SurfaceType.F_ProjectHemisphere;
        }

        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText(8134);
        }

        protected override void UpdateArea()
        {
            double fNumer = SPWHelper.GetCycleArea(Group.Parameters) / 2;
            foreach (SurfaceInputModel item in SurfaceInputs)
            {
                // For example, a cycle area of 20 and 5 measure points gives 10 / 5 = 2.0 per
                // input.
                item.TestArea = ObdeVio.ExtFun.Round(fNumer / MeasurePointCount, 3);
            }
        }
        
    }
}
