/*
 * A modal recognition method that runs the NYQUISTFD routines on the frequency response data in
 * ResourceData. CalData checks the inputs, sizes every output array, sets parameters and computes
 * frequency and damping per order. ShapeNormed then reads mode shapes and fitted responses from
 * the same NYQUISTFD state and normalizes them. ShapeNormed relies on CalData having run first,
 * for both the allocated arrays and the computed state.
 */
using System;
using ObdeVio;
using Algorithm;

namespace ModalAnalysis
{
    public class NyquistFD : RecognizeMethod
    {
        public NyquistFD()
        {
            this.name = MultiLanguage.GetText(19021);
            this.method = ModalID.NyquistFD;
        }

        public override DestinationData CalData()
        {
            DesData.Reset();
            // Invalid input returns the freshly reset DesData with no results.
            if (ValidateCalData == false)
            {
                return DesData;
            }

            InitDesData();
            int ier = 0;
            NYQUISTFD.SetParams(ref ier, this.ResourceData.FitNum, this.ResourceData.DataCount, this.ResourceData.OrderCount, this.ResourceData.FreqResolution,
                this.ResourceData.FactCount, this.ResourceData.StartFreq);
            // An ier of 0 counts as failure here; a new, empty DestinationData is returned, and
            // DesData keeps its allocated arrays.
            if (ier == 0)
            {
                return new DestinationData();
            }

            NYQUISTFD.CalFreqDamp(ref ier, this.ResourceData.FRFre, this.ResourceData.FRFim, this.ResourceData.ChooseFreqIndex);
            if (ier == 0)
            {
                return new DestinationData();
            }

            // Fills Freq and Damp, each OrderCount long.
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

            // Uses Freq from CalData, and writes normalized shapes plus mass and stiffness per
            // order into DesData.
            ShapeToNormed.ShapeNormed(this.ResourceData.NormWary, this.ResourceData.FitNum, this.ResourceData.OrderCount, this.ResourceData.RefNo,
                DesData.Zxre, DesData.Zxim, DesData.Freq, DesData.NormVibRe, DesData.NormVibIm, DesData.Mass, DesData.Rigid);

            return DesData;
        }

        protected override bool ValidateCalData
        {
            get
            {
                // FRFre and FRFim each hold FitNum curves of DataCount points, so FitNum 4 with
                // DataCount 1024 needs 4096 values apiece.
                return this.ResourceData.FitNum > 0 && this.ResourceData.DataCount > 0 && this.ResourceData.OrderCount > 0 &&
                    this.ResourceData.FreqResolution > 0.0 && this.ResourceData.FactCount > 0 && this.ResourceData.StartFreq >= 0.0 &&
                    this.ResourceData.FRFre != null && this.ResourceData.FRFre.Length == this.ResourceData.FitNum * this.ResourceData.DataCount &&
                    this.ResourceData.FRFim != null && this.ResourceData.FRFim.Length == this.ResourceData.FitNum * this.ResourceData.DataCount;
            }
        }

        private void InitDesData()
        {
            // Per-order results get OrderCount entries, shapes get OrderCount * FitNum (5 orders
            // and 4 curves give 20), and fitted responses get FactCount * FitNum.
            DesData.Freq = new double[this.ResourceData.OrderCount];
            DesData.Damp = new double[this.ResourceData.OrderCount];
            DesData.Mass = new double[this.ResourceData.OrderCount];
            DesData.Rigid = new double[this.ResourceData.OrderCount];
            DesData.RefZxre = new double[this.ResourceData.OrderCount];
            DesData.RefZxim = new double[this.ResourceData.OrderCount];
            DesData.ChooseFreq = new double[this.ResourceData.OrderCount];

            Int32 arraySize = this.ResourceData.OrderCount * this.ResourceData.FitNum;
            DesData.Zxre = new double[arraySize];
            DesData.Zxim = new double[arraySize];
            DesData.NormVibRe = new double[arraySize];
            DesData.NormVibIm = new double[arraySize];
            arraySize = this.ResourceData.FactCount * this.ResourceData.FitNum;
            DesData.FitFRFim = new double[arraySize];
            DesData.FitFRFre = new double[arraySize];
            DesData.FitFRFamp = new double[arraySize];
            DesData.FitFRFphase = new double[arraySize];
        }
    }
}
