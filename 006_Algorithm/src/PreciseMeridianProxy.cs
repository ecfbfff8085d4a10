/*
 * A surface scan-rate proxy with ID 12 that hides and disables volume correction and gives every
 * surface input an equal share of the cycle area.
 */
namespace Algorithm
{
    public class PreciseMeridianProxy : SurfaceScanRateProxy
    {
        public PreciseMeridianProxy()
        {
            ID = 12;
            IsCorrectionVolumnDisplayed = false;
        }

        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText(8188); //精密子午线法
        }

        public override void CheckConditions()
        {
            base.CheckConditions();
            // 体积改正不支持此种方法
            CanCorrectionVolumn = false;
        }

        protected override void UpdateArea()
        {
            double value = SPWHelper.GetCycleArea(Group.Parameters);
            // 这里是平均每个索位的面积
            foreach (var sir in SurfaceInputs)
            {
                // Example: a cycle area of 10 with PathCount 4 gives each input 2.5.
                sir.TestArea = ObdeVio.ExtFun.Round(value/PathCount, 3);
            }
        }
    }
}
