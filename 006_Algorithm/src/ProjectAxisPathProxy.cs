/*
 * Sets up the axial path surface: it assigns its type ID and localized name. UpdateArea gives
 * every surface input an equal share, rounded to three decimals, of half the cycle area computed
 * from the group parameters.
 */
using TalveDor;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

using Algorithm;

namespace Algorithm
{
    public class ProjectAxisPathProxy : SurfacePathCountProxy
    {
        public ProjectAxisPathProxy()
        {
            ID = (int)SurfaceType.F_ProjectAxisPath;  // 轴向路径
        }

        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText(8140);  // "轴向路径"
        }

        protected override void UpdateArea()
        {
            // For example, a cycle area of 12 spread over 4 paths gives 6 / 4 = 1.5 per input.
            double fNumer = SPWHelper.GetCycleArea(Group.Parameters) / 2;
            foreach (SurfaceInputModel item in SurfaceInputs)
            {
                item.TestArea = ObdeVio.ExtFun.Round(fNumer / PathCount, 3);
            }
        }
    }
}
