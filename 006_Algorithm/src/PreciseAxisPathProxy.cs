/*
 * A path-count surface with ID 10 that hides and switches off space correction and shares the area
 * from SPWHelper.GetCycleArea evenly among its paths.
 */
using ObdeVio;

namespace Algorithm
{
    public class PreciseAxisPathProxy : SurfacePathCountProxy
    {

        public PreciseAxisPathProxy()
            :base()
        {
            ID = 10;
            IsCorrectionVolumnDisplayed = false;
        }

        protected override void InitializeName()
        {
            name = MultiLanguage.GetText(8184);
        }

        public override void CheckConditions()
        {
            base.CheckConditions();
            //不支持修正
            CanCorrectionVolumn = false;
        }

        protected override void UpdateArea()
        {
            double area = SPWHelper.GetCycleArea(Group.Parameters);
            foreach (SurfaceInputModel item in SurfaceInputs)
            {
                // With an area of 12 and 4 paths, each point gets 3, rounded to three decimals.
                item.TestArea = ExtFun.Round(area / PathCount, 3);
            }
        }
    }
}
