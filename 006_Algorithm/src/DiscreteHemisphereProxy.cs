/*
 * Surface proxy for a hemisphere. It turns off both noise and volume correction, always shows Ld,
 * and splits half the value GetCycleArea returns across the measure points.
 */
namespace Algorithm
{
    /// <summary>
    /// 半球面离散
    /// </summary>
    public class DiscreteHemisphereProxy : SurfaceMeasurePointCountProxy
    {
        public DiscreteHemisphereProxy()
            : base()
        {
            //锁住修正
            IsCorrectionNoiseDisplayed = false;
            IsCorrectionVolumnDisplayed = false;
            ID = 1;
        }

        protected override void InitializeName()
        {
            name = ObdeVio.MultiLanguage.GetText((int)AcousticsLangID.半球面);
        }

        public override bool IsLdVisible
        {
            get
            {
                return true;
            }
        }

        public override void CheckConditions()
        {
            base.CheckConditions();
            // Set after the base checks, so both flags stay false whatever the base decides.
            CanCorrectionVolumn = false;
            CanCorrectionNoise = false;            
        }
        /// <summary>
        /// 修正测试面积
        /// </summary>
        protected override void UpdateArea()
        {
            // The value GetCycleArea returns for the group parameters is halved, then shared
            // equally. For example, 20 gives area 10, and with 4 measure points every input gets
            // 2.5, rounded to three decimals.
            double area = SPWHelper.GetCycleArea(this.Group.Parameters) / 2;
            foreach (var inputModel in this.SurfaceInputs)
            {
                inputModel.TestArea = ObdeVio.ExtFun.Round(area / MeasurePointCount, 3);
            }
        } 
   }
}
