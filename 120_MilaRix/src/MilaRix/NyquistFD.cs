/*
 * Nyquist-based frequency-domain identification built on the NYQUISTFD routines. CalData resets
 * the result, checks the inputs, sizes the result arrays and calls SetParams, CalFreqDamp and
 * GetFreqDamp in that order; an info of zero after either of the first two means failure.
 * ShapeNormed reads shapes and fitted FRFs from that run and normalizes them, so it needs a
 * successful CalData first.
 */
using Algorithm;

namespace MilaRix
{
    public class NyquistFD : RecognizeMethod
    {
        public override DestinationData CalData()
        {
            DesData.Reset();
            if (!ValidateCalData)
            {
                // Invalid input returns the reset result, not the default value used for routine
                // failures.
                return DesData;
            }

            InitDesData();
            int info = 0;

            NYQUISTFD.SetParams(ref info, this.ResourceData.FitNum, this.ResourceData.DataCount, this.ResourceData.OrderCount,
                                         this.ResourceData.FreqResolution, this.ResourceData.FactCount, this.ResourceData.StartFreq);

            if (info == 0)
            {
                return default(DestinationData);
            }

            NYQUISTFD.CalFreqDamp(ref info, this.ResourceData.FRFre, this.ResourceData.FRFim, this.ResourceData.ChooseFreqIndex);

            if (info == 0)
            {
                return default(DestinationData);
            }

            NYQUISTFD.GetFreqDamp(DesData.Freq, DesData.Damp);
            return DesData;
        }

        public override DestinationData ShapeNormed()
        {
            NYQUISTFD.GetShape(DesData.Zxre, DesData.Zxim);
            NYQUISTFD.GetFitFRFre(DesData.FitFRFre);
            NYQUISTFD.GetFitFRFim(DesData.FitFRFim);
            NYQUISTFD.GetFitFRFamp(DesData.FitFRFamp);
            NYQUISTFD.GetFitFRFphase(DesData.FitFRFphase);

            // Normalizes OrderCount shapes over FitNum signals against reference RefNo, filling
            // NormVibRe, NormVibIm, Mass and Rigid.
            ShapeToNormed.ShapeNormed(this.ResourceData.NormWary, this.ResourceData.FitNum, this.ResourceData.OrderCount, this.ResourceData.RefNo,
                                      DesData.Zxre, DesData.Zxim, DesData.Freq, DesData.NormVibRe, DesData.NormVibIm, DesData.Mass, DesData.Rigid);
            return DesData;
        }

        protected override bool ValidateCalData
        {
            get
            {
                // FRF arrays must hold FitNum * DataCount values, the size GetSelectYData builds;
                // a StartFreq of zero is allowed.
                return this.ResourceData.FitNum > 0
                    && this.ResourceData.DataCount > 0
                    && this.ResourceData.OrderCount > 0
                    && this.ResourceData.FreqResolution > 0
                    && this.ResourceData.FactCount > 0
                    && this.ResourceData.StartFreq >= 0
                    && this.ResourceData.FRFre != null && this.ResourceData.FRFre.Length == this.ResourceData.FitNum * this.ResourceData.DataCount
                    && this.ResourceData.FRFim != null && this.ResourceData.FRFim.Length == this.ResourceData.FitNum * this.ResourceData.DataCount;
            }
        }

        /// <summary>
        /// Per-mode arrays get OrderCount entries; shape arrays OrderCount * FitNum, so 3 modes and
        /// 4 signals give 12; fitted FRF arrays FactCount * FitNum, so 50 points and 4 signals give
        /// 200.
        /// </summary>
        private void InitDesData()
        {
            DesData.Freq = new double[this.ResourceData.OrderCount];
            DesData.Damp = new double[this.ResourceData.OrderCount];
            DesData.Mass = new double[this.ResourceData.OrderCount];
            DesData.Rigid = new double[this.ResourceData.OrderCount];
            DesData.RefZxre = new double[this.ResourceData.OrderCount];
            DesData.RefZxim = new double[this.ResourceData.OrderCount];
            DesData.ChooseFreq = new double[this.ResourceData.OrderCount];

            int disParCount = this.ResourceData.OrderCount * this.ResourceData.FitNum;
            //Zpn
            DesData.Zxre = new double[disParCount];
            DesData.Zxim = new double[disParCount];
            //Wpn
            DesData.NormVibRe = new double[disParCount];
            DesData.NormVibIm = new double[disParCount];

            //Hgn,HgnC
            disParCount = this.ResourceData.FactCount * this.ResourceData.FitNum;
            DesData.FitFRFim = new double[disParCount];
            DesData.FitFRFre = new double[disParCount];
            DesData.FitFRFamp = new double[disParCount];
            DesData.FitFRFphase = new double[disParCount];
        }
    }
}
