/*
 * Surface-scan proxy with ID 14 that hides and disables volume correction and splits the cylinder
 * area, taken from the group's parameters, evenly over the path count.
 */
using ObdeVio;
using FenbeVel;
using Common;

namespace Algorithm
{
    /// <summary>
    /// 精密螺旋线
    /// </summary>
    public class PreciseHelicalPathProxy : SurfaceScanRateProxy
    {
        public PreciseHelicalPathProxy()
        {
            ID = 14;
            IsCorrectionVolumnDisplayed = false;
        }

        protected override void InitializeName()
        {
            name = MultiLanguage.GetText((int)TypeOfText.M_POWER_SURFACE_TYPE14);
        }

        public override void CheckConditions()
        {
            base.CheckConditions();
            CanCorrectionVolumn = false;
        }

        //更新面积
        protected override void UpdateArea()
        {
            //圆柱面积
            double areaOfCylinder = SPWHelper.GetCycleArea(Group.Parameters);
            foreach (var item in this.SurfaceInputs)
            {
                // Every input gets the same share, rounded to three places; for example, an area
                // of 12 over 5 paths gives 2.4 each.
                item.TestArea = ExtFun.Round(areaOfCylinder / this.PathCount, 3);
            }
        }
    }
}
