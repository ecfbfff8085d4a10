
/*
 * Identifies modes from frequency-response data using the Algorithm.POLYFD routines and writes the
 * results into DesData. CalData resets DesData, checks the inputs, allocates every output array
 * and then runs the solver to get frequencies and damping. ShapeNormed reads mode shapes and
 * fitted FRFs from the same solver state, then normalizes them. ShapeNormed should follow a
 * successful CalData, because it fills arrays that InitDesData allocates and it uses the Freq
 * values that CalData computed.
 */
namespace MilaRix
{
    public class PolyFD : RecognizeMethod
    {
        public override DestinationData CalData()
        {
            DesData.Reset();
            // When the inputs are invalid, the method returns the freshly reset DesData, not
            // default(DestinationData) as the solver-failure paths do.
            if (!ValidateCalData)
            {
                return DesData;
            }
            InitDesData();
            int i, nflag = 0;
            // The solver clears nflag to signal that the parameters were rejected.
            Algorithm.POLYFD.SetParams(ref nflag, ResourceData.AddMode, ResourceData.FitNum, ResourceData.DataCount, ResourceData.OrderCount, ResourceData.FreqResolution, ResourceData.IsFreqOffset, ResourceData.FreqOffsetCount, ResourceData.RefNo);
            if (nflag == 0)
            {
                return default(DestinationData);
            }
            Algorithm.POLYFD.CalFreqDamp(ResourceData.FRFre, ResourceData.FRFim, ResourceData.Xdata, ResourceData.ChooseFreq);
            Algorithm.POLYFD.GetFreqDamp(ref nflag, DesData.Freq, DesData.Damp, ResourceData.ChooseFreq);
            // A frequency below 1e-06 in any of the OrderCount modes counts as a failed fit, so
            // the whole result is discarded.
            for (i = 0; i < ResourceData.OrderCount; i++)
            {
                if (DesData.Freq[i] < 1e-06)
                {
                    nflag = 0;
                    break;
                }
            }
            if (nflag == 0)
            {
                return default(DestinationData);
            }

            return DesData;
        }

        public override DestinationData ShapeNormed()
        {
            // The Get calls copy results straight into the DesData arrays, so those arrays must
            // already be sized by InitDesData.
            Algorithm.POLYFD.GetShape(DesData.RefZxre, DesData.RefZxim, DesData.Zxre, DesData.Zxim);
            Algorithm.POLYFD.GetFitFRFre(DesData.FitFRFre);
            Algorithm.POLYFD.GetFitFRFim(DesData.FitFRFim);
            Algorithm.POLYFD.GetFitFRFamp(DesData.FitFRFamp);
            Algorithm.POLYFD.GetFitFRFphase(DesData.FitFRFphase);
            Algorithm.ShapeToNormed.ShapeNormed(ResourceData.NormWary, ResourceData.FitNum, ResourceData.OrderCount, ResourceData.RefNo,
                DesData.Zxre, DesData.Zxim, DesData.Freq, DesData.NormVibRe, DesData.NormVibIm, DesData.Mass, DesData.Rigid);
            return DesData;
        }

        protected override bool ValidateCalData
        {
            get
            {
                // The FRF arrays hold FitNum rows of DataCount points each, so with FitNum 3 and
                // DataCount 512 both must hold exactly 1536 values.
                return ResourceData.FitNum > 0
                    && ResourceData.DataCount > 0
                    && ResourceData.OrderCount > 0
                    && ResourceData.FreqResolution > 0d
                    && ResourceData.Xdata != null
                    && ResourceData.Xdata.Length > 0
                    && ResourceData.FRFre != null
                    && ResourceData.FRFre.Length == (ResourceData.FitNum * ResourceData.DataCount)
                    && ResourceData.FRFim != null
                    && ResourceData.FRFim.Length == (ResourceData.FitNum * ResourceData.DataCount);
            }
        }

        private void InitDesData()
        {
            DesData.Freq = new double[ResourceData.OrderCount];
            DesData.Damp = new double[ResourceData.OrderCount];
            DesData.Mass = new double[ResourceData.OrderCount];
            DesData.Rigid = new double[ResourceData.OrderCount];
            DesData.RefZxre = new double[ResourceData.OrderCount];
            DesData.RefZxim = new double[ResourceData.OrderCount];
            DesData.ChooseFreq = new double[ResourceData.OrderCount];
            // Shape arrays hold one value per mode per fit point, so OrderCount 4 with FitNum 3
            // gives 12.
            int length = ResourceData.OrderCount * ResourceData.FitNum;
            DesData.Zxre = new double[length];
            DesData.Zxim = new double[length];
            DesData.NormVibRe = new double[length];
            DesData.NormVibIm = new double[length];
            // Fitted FRF arrays match the input FRF layout of FitNum times DataCount.
            length = ResourceData.DataCount * ResourceData.FitNum;
            DesData.FitFRFim = new double[length];
            DesData.FitFRFre = new double[length];
            DesData.FitFRFamp = new double[length];
            DesData.FitFRFphase = new double[length];
        }
    }
}
