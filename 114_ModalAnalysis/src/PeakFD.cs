/*
 * Runs the peak-picking recognition through the PEAKFD routines. CalData checks the input sizes,
 * sizes the output arrays, passes the parameters and computes frequencies and damping. ShapeNormed
 * must follow it: it reads the mode shapes and fitted FRFs from PEAKFD into the arrays CalData
 * allocated, then normalizes the shapes. The DesData instance is reused between calls.
 */
using ObdeVio;
using Algorithm;
namespace ModalAnalysis
{
    /// <summary>
    /// 描      述： 模态分析的识别方法类,PickPeak方法类
    /// </summary>
    public class PeakFD : RecognizeMethod
    {
        public PeakFD()
            : base()
        {
            this.name = MultiLanguage.GetText(19023);
            this.method = ModalID.PeakFD;
        }

        /// <summary>
        /// Returns the reset, unfilled DesData when the input is invalid. A zero error from
        /// SetParams or CalFreqDamp is treated as failure and yields a fresh empty DestinationData
        /// instead of DesData.
        /// </summary>
        public override DestinationData CalData()
        {
            DesData.Reset();
            if (!ValidateCalData)
            {
                return DesData;
            }
            InitDesData();

            int error = 0;
            PEAKFD.SetParams(ref error,
               this.ResourceData.FitNum,
               this.ResourceData.DataCount, 
               this.ResourceData.OrderCount, 
               this.ResourceData.FreqResolution,
               this.ResourceData.FactCount, 
               this.ResourceData.StartFreq
              );
            if (error == 0) return new DestinationData();

            PEAKFD.CalFreqDamp(ref error, this.ResourceData.FRFre, this.ResourceData.FRFim, this.ResourceData.ChooseFreqIndex);
            if (error == 0) return new DestinationData();
            PEAKFD.GetFreqDamp(this.DesData.Freq, this.DesData.Damp);
            return this.DesData;
        }

        /// <summary>
        /// Depends on a previous successful CalData, since the arrays written here are sized by
        /// InitDesData.
        /// </summary>
        public override DestinationData ShapeNormed()
        {
            PEAKFD.GetFreqDamp(this.DesData.Freq, this.DesData.Damp);
            PEAKFD.GetShape(this.DesData.Zxre, this.DesData.Zxim);
            PEAKFD.GetFitFRFre(DesData.FitFRFre);
            PEAKFD.GetFitFRFim(DesData.FitFRFim);
            PEAKFD.GetFitFRFamp(DesData.FitFRFamp);
            PEAKFD.GetFitFRFphase(DesData.FitFRFphase);
            // Fills the normalized shapes, modal mass and stiffness from the raw shapes and
            // frequencies, using the chosen normalization and reference point.
            ShapeToNormed.ShapeNormed(
                ResourceData.NormWary, 
                ResourceData.FitNum, 
                ResourceData.OrderCount, 
                ResourceData.RefNo, 
                DesData.Zxre, 
                DesData.Zxim, 
                DesData.Freq, 
                DesData.NormVibRe, 
                DesData.NormVibIm,
                DesData.Mass, 
                DesData.Rigid);
            return DesData;
        }

        /// <summary>
        /// 测试数据有效性
        /// </summary>
        protected override bool ValidateCalData
        {
            get
            {
                // Each FRF array holds FitNum rows of DataCount points; FitNum 3 with DataCount
                // 1024 requires 3072 values in both the real and imaginary parts.
                return this.ResourceData.FitNum > 0
                    && this.ResourceData.DataCount > 0
                    && this.ResourceData.OrderCount > 0
                    && this.ResourceData.FreqResolution > 0
                    && this.ResourceData.FactCount > 0
                    && this.ResourceData.StartFreq >= 0
                    && this.ResourceData.FRFre != null
                    && this.ResourceData.FRFre.Length == this.ResourceData.FitNum * this.ResourceData.DataCount
                    && this.ResourceData.FRFim != null
                    && this.ResourceData.FRFim.Length == this.ResourceData.FitNum * this.ResourceData.DataCount;
            }
        }

        /// <summary>
        /// 初始化各个量的维数
        /// </summary>
        private void InitDesData()
        {
            // One entry per mode, sized by OrderCount.
            DesData.Freq = new double[this.ResourceData.OrderCount];
            DesData.Damp = new double[this.ResourceData.OrderCount];
            DesData.Mass = new double[this.ResourceData.OrderCount];
            DesData.Rigid = new double[this.ResourceData.OrderCount];
            DesData.RefZxre = new double[this.ResourceData.OrderCount];
            DesData.RefZxim = new double[this.ResourceData.OrderCount];
            DesData.ChooseFreq = new double[this.ResourceData.OrderCount];
            // Shapes hold one value per mode and fit point; OrderCount 4 with FitNum 3 gives 12.
            int length = this.ResourceData.OrderCount * this.ResourceData.FitNum;
            DesData.Zxre = new double[length];
            DesData.Zxim = new double[length];
            DesData.NormVibRe = new double[length];
            DesData.NormVibIm = new double[length];
            // Fitted FRFs hold FactCount points per fit point.
            length = this.ResourceData.FactCount * this.ResourceData.FitNum;
            DesData.FitFRFamp = new double[length];
            DesData.FitFRFphase = new double[length];
            DesData.FitFRFim = new double[length];
            DesData.FitFRFre = new double[length];
        }
    }
}
