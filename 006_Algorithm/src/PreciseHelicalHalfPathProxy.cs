/*
 * A scan-rate surface with ID 15 that hides and switches off space correction and spreads half of
 * the SPWHelper.GetCycleArea result over its paths.
 */
using ObdeVio;

namespace Algorithm
{
    public class PreciseHelicalHalfPathProxy : SurfaceScanRateProxy
    {

        public PreciseHelicalHalfPathProxy()
            :base()
        {
            ID = 15;
            IsCorrectionVolumnDisplayed = false;
        }

        protected override void InitializeName()
        {
            name = MultiLanguage.GetText(8185);
        }

        public override void CheckConditions()
        {
            base.CheckConditions();
            //不支持修正
            CanCorrectionVolumn = false;
        }

        protected override void UpdateArea()
        {
            // For an area of 12 and 3 paths: 12 / 2 = 6, so each point gets 2, rounded to three
            // decimals.
            double area = SPWHelper.GetCycleArea(Group.Parameters) / 2;
            foreach (SurfaceInputModel item in SurfaceInputs)
            {
                item.TestArea = ExtFun.Round(area / PathCount, 3);
            }
        }

    }
}
