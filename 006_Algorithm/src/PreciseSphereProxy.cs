
/*
 * A sphere-type surface that splits one area, from GetCycleArea on the group parameters, evenly
 * over all measuring points. Volume correction is hidden and ID is 8.
 */
namespace Algorithm
{
    /// <summary>
    /// 精密法球
    /// </summary>
    public class PreciseSphereProxy : SurfaceMeasurePointCountProxy
    {
        public PreciseSphereProxy()
            : base()
        {
            ID = 8;
            IsCorrectionVolumnDisplayed = false;
        }
        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText(8143);//精密半球
        }
        protected override void UpdateArea()
        {
            var cycleArea = SPWHelper.GetCycleArea(Group.Parameters);
            foreach (var f in this.SurfaceInputs)
            {
                // Every point gets the same share. Example: 12.566 over 10 points gives 1.257,
                // rounded to three decimals.
                f.TestArea = ObdeVio.ExtFun.Round(cycleArea / MeasurePointCount, 3);
            }
        }
    }
}
