/*
 * Defines a selectable recognition method that computes modal results from a ResourceData input
 * into a DestinationData output, with PolyFD as a working implementation. Callers fill
 * ResourceData, call CalData for frequencies and damping, and then call ShapeNormed for shapes,
 * fitted FRFs and normalized modes. ShapeNormed writes into the arrays CalData allocated, so it
 * must follow a successful CalData. The base versions only clear and return the output, and
 * subclasses override them.
 */
using System;
using ObdeVio;

namespace ModalAnalysis
{
    public class RecognizeMethod : NotifyPropertyChanged
    {
        /// <summary>
        /// Raised with this instance only when IsSelected changes to true, before the
        /// property-change notification.
        /// </summary>
        public Action<RecognizeMethod> Selected;

        protected string name;
        protected bool isSelected;
        protected ModalID method;
        /// <summary>
        /// Struct field mutated in place by Reset and the allocation steps; returning it hands out
        /// a copy whose arrays are the same objects.
        /// </summary>
        protected DestinationData DesData;

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    if (value && Selected != null)Selected(this);
                    OnPropertyChanged("IsSelected");
                }
            }
        }
        public ModalID Method
        {
            get { return method; }
        }

        /// <summary>
        /// The base accepts every file; CanValidateFile reports false so callers can tell this
        /// check does nothing.
        /// </summary>
        public virtual bool ValidateFile(DataFileInfo datafile)
        {
            return true;
        }

        public virtual bool CanValidateFile
        {
            get { return false; }
        }

        public ResourceData ResourceData { get; set; }

        #region Local Methods

        /// <summary>
        /// The base gives a DestinationData whose arrays cleared by Reset are null.
        /// </summary>
        public virtual DestinationData CalData()
        {
            DesData.Reset();
            return DesData;
        }
        public virtual DestinationData ShapeNormed()
        {
            DesData.Reset();
            return DesData;
        }
        protected virtual bool ValidateCalData
        {
            get { return false; }
        }

        #endregion
    }
    /// <summary>
    /// Polynomial frequency-domain fit that sends ResourceData through Algorithm.POLYFD.
    /// </summary>
    public class PolyFD : RecognizeMethod
    {

        #region Ctor
        public PolyFD()
        {
            this.name = MultiLanguage.GetText(19022);
            this.method = ModalID.PolyFD;

        }
        #endregion
        #region Local Methods
        public override DestinationData CalData()
        {
            DesData.Reset();
            // When inputs fail validation, the output stays reset, with its arrays null.
            if (!ValidateCalData) return DesData;
            InitDesData();
            int inrm = 0;
            // SetParams reports through inrm; zero means the parameters were refused, and an empty
            // DestinationData is returned.
            Algorithm.POLYFD.SetParams(ref inrm, ResourceData.AddMode, ResourceData.FitNum, ResourceData.DataCount, ResourceData.OrderCount, ResourceData.FreqResolution, ResourceData.IsFreqOffset, ResourceData.FreqOffsetCount, ResourceData.RefNo);
            if (inrm == 0) { return new DestinationData(); }
            Algorithm.POLYFD.CalFreqDamp(this.ResourceData.FRFre, this.ResourceData.FRFim, this.ResourceData.Xdata, this.ResourceData.ChooseFreq);
            // GetFreqDamp writes into the arrays InitDesData sized to OrderCount, and may set inrm
            // to zero.
            Algorithm.POLYFD.GetFreqDamp(ref inrm, DesData.Freq, DesData.Damp, ResourceData.ChooseFreq);
            // Any order whose frequency is below 1e-6 fails the whole result, for example Freq =
            // {12.5, 0, 40} gives an empty DestinationData.
            for (int i = 0; i < ResourceData.OrderCount; i++)
            {
                if (DesData.Freq[i] < 1e-6)
                {
                    inrm = 0;
                    break;
                }
            }
            if (inrm == 0) { return new DestinationData(); }
            return DesData;
        }
		public override DestinationData ShapeNormed()
        {
            Algorithm.POLYFD.GetShape(DesData.RefZxre, DesData.RefZxim, DesData.Zxre, DesData.Zxim);
            Algorithm.POLYFD.GetFitFRFre(DesData.FitFRFre);
            Algorithm.POLYFD.GetFitFRFim(DesData.FitFRFim);
            Algorithm.POLYFD.GetFitFRFamp(DesData.FitFRFamp);
            Algorithm.POLYFD.GetFitFRFphase(DesData.FitFRFphase);
            // Normalizes the shapes with the frequencies from CalData and fills NormVibRe,
            // NormVibIm, Mass and Rigid.
            Algorithm.ShapeToNormed.ShapeNormed(ResourceData.NormWary, ResourceData.FitNum, ResourceData.OrderCount, ResourceData.RefNo,
                DesData.Zxre, DesData.Zxim, DesData.Freq, DesData.NormVibRe, DesData.NormVibIm, DesData.Mass, DesData.Rigid);
            return DesData;
        }

        #endregion

        #region Properties

        /// <summary>
        /// FRF arrays hold FitNum rows of DataCount points, so FitNum 4 and DataCount 1024 need
        /// length 4096 for both FRFre and FRFim.
        /// </summary>
        protected override bool ValidateCalData
        {
            get 
            {
                return this.ResourceData.FitNum > 0 && this.ResourceData.DataCount > 0
                    && this.ResourceData.OrderCount > 0 && this.ResourceData.FreqResolution > 0
                    && this.ResourceData.Xdata != null && this.ResourceData.Xdata.Length > 0
                    && this.ResourceData.FRFre != null && this.ResourceData.FRFre.Length == this.ResourceData.FitNum * this.ResourceData.DataCount
                    && this.ResourceData.FRFim != null && this.ResourceData.FRFim.Length == this.ResourceData.FitNum * this.ResourceData.DataCount;
            }
        }

        #endregion

        /// <summary>
        /// Sizes every output array before the algorithm writes into it.
        /// </summary>
        private void InitDesData()
        {
            DesData.Freq = new double[ResourceData.OrderCount];
            DesData.Damp = new double[ResourceData.OrderCount];
            DesData.Mass = new double[ResourceData.OrderCount];
            DesData.Rigid = new double[ResourceData.OrderCount];
            DesData.RefZxre = new double[ResourceData.OrderCount];
            DesData.RefZxim = new double[ResourceData.OrderCount];
            DesData.ChooseFreq = new double[ResourceData.OrderCount];

            // Shape arrays hold one value per order and per fitted point, for example OrderCount
            // 10 and FitNum 4 give 40.
            int n = ResourceData.OrderCount * ResourceData.FitNum;

            DesData.Zxre = new double[n];
            DesData.Zxim = new double[n];
            DesData.NormVibRe = new double[n];
            DesData.NormVibIm = new double[n];

            // Fitted FRF arrays match the input FRF size, DataCount × FitNum.
            n = ResourceData.DataCount * ResourceData.FitNum;

            DesData.FitFRFim = new double[n];
            DesData.FitFRFre = new double[n];
            DesData.FitFRFamp = new double[n];
            DesData.FitFRFphase = new double[n];
        }
    }
}
