/*
 * Runs frequency-domain Prony modal identification through Algorithm.PRONYFD, reading inputs from
 * ResourceData and filling the shared DesData arrays. CalData must run first: it resets and
 * validates, sizes every output array, sets the solver parameters, then computes and fetches
 * frequencies and damping. ShapeNormed then reads mode shapes and fitted FRFs into those same
 * arrays and normalises the shapes through Algorithm.ShapeToNormed, so it relies on what CalData
 * allocated and computed.
 */
using System;
using ObdeVio;
using ZalneBex;

namespace ModalAnalysis
{
    /// <summary>
    /// Class of frequency domain Prony(complex domain Prony method)
    /// </summary>
    public class PronyFD : RecognizeMethod
    {
        public PronyFD()
        {
            name = MultiLanguage.GetText(19020);
            method = ModalID.PronyFD;
        }

        public override DestinationData CalData()
        {
            // Resetting first means that even the invalid-input return hands back DesData in its
            // reset state.
            DesData.Reset();
            if (!ValidateCalData)
            {
                return DesData;
            }
            InitDesData();

            int nError = 0;
            ResourceData resource = ResourceData;

            Algorithm.PRONYFD.SetParams(ref nError, resource.FitNum, resource.DataCount,
                resource.OrderCount, resource.FreqResolution, resource.IsFreqOffset,
                resource.FreqOffsetCount, resource.RefNo);
            // An nError of zero is taken as failure and returns default(DestinationData), unlike
            // the invalid-input case, which returns DesData itself.
            if (nError == 0)
                return default(DestinationData);

            Algorithm.PRONYFD.CalFreqDamp(resource.FRFre, resource.FRFim, resource.Xdata, resource.ChooseFreq);

            // Frequencies and damping land in the OrderCount-long arrays allocated by InitDesData.
            Algorithm.PRONYFD.GetFreqDamp(ref nError, DesData.Freq, DesData.Damp, resource.ChooseFreq);
            if (nError == 0)
                return default(DestinationData);

            return DesData;
        }

        public override DestinationData ShapeNormed()
        {
            Algorithm.PRONYFD.GetShape(DesData.RefZxre, DesData.RefZxim, DesData.Zxre, DesData.Zxim);
            Algorithm.PRONYFD.GetFitFRFre(DesData.FitFRFre);
            Algorithm.PRONYFD.GetFitFRFim(DesData.FitFRFim);
            Algorithm.PRONYFD.GetFitFRFamp(DesData.FitFRFamp);
            Algorithm.PRONYFD.GetFitFRFphase(DesData.FitFRFphase);

            ResourceData resource = ResourceData;
            // Must follow GetShape, since it reads the Zxre and Zxim just filled, together with
            // the Freq from CalData.
            Algorithm.ShapeToNormed.ShapeNormed(resource.NormWary, resource.FitNum, resource.OrderCount, resource.RefNo,
                DesData.Zxre, DesData.Zxim, DesData.Freq, DesData.NormVibRe, DesData.NormVibIm, DesData.Mass, DesData.Rigid);
            return DesData;
        }

        /// <summary>
        /// Validate whether data is OK for calculation
        /// </summary>
        protected override bool ValidateCalData
        {
            get
            {
                // Both FRF arrays must hold exactly FitNum × DataCount values: FitNum 4 and
                // DataCount 1024 require a length of 4096.
                ResourceData resource = ResourceData;
                return resource.FitNum > 0 && resource.DataCount > 0 && resource.OrderCount > 0 &&
                    resource.FreqResolution > 0 && resource.FRFre != null &&
                    resource.FRFre.Length == resource.FitNum * resource.DataCount && resource.FRFim != null &&
                    resource.FRFim.Length == resource.FitNum * resource.DataCount && resource.Xdata != null && resource.Xdata.Length > 0;
            }
        }

        /// <summary>
        /// Sizes the outputs in three groups: per-mode arrays of OrderCount, shape arrays of
        /// OrderCount × FitNum, and fitted-FRF arrays of DataCount × FitNum. With OrderCount 6,
        /// FitNum 4 and DataCount 1024, that gives 6, 24 and 4096 elements.
        /// </summary>
        private void InitDesData()
        {
            ResourceData resource = ResourceData;
            DesData.Freq = new Double[resource.OrderCount];
            DesData.Damp = new Double[resource.OrderCount];
            DesData.Mass = new Double[resource.OrderCount];
            DesData.Rigid = new Double[resource.OrderCount];
            DesData.RefZxre = new Double[resource.OrderCount];
            DesData.RefZxim = new Double[resource.OrderCount];
            DesData.ChooseFreq = new Double[resource.OrderCount];

            Int32 n = resource.OrderCount * resource.FitNum;
            DesData.Zxre = new Double[n];
            DesData.Zxim = new Double[n];
            DesData.NormVibRe = new Double[n];
            DesData.NormVibIm = new Double[n];

            n = resource.DataCount * resource.FitNum;
            DesData.FitFRFim = new Double[n];
            DesData.FitFRFre = new Double[n];
            DesData.FitFRFamp = new Double[n];
            DesData.FitFRFphase = new Double[n];
        }
    }
}
