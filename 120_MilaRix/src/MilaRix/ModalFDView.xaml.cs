/*
 * Hosts the frequency-domain modal identification page: the user selects measurement rows, picks a
 * range and orders in freqControl, runs the fit, then normalizes shapes and saves them. Selected
 * rows feed freqControl, and btnStartCal_Click copies the range's FRF data into the shared
 * Util.UResourceData, hands it to the RecognizeMethod chosen by InitMethod and shows the fitted
 * frequencies and damping in dgModelParam. btnFDCal_Click then normalizes shapes with the same
 * method instance and builds shapeResult, which the save button and the double-click detail view
 * read. SetBtnEnable keeps the steps in order: fit first, then shapes, then save.
 */
using PelviFen;
using Algorithm;
using System;
using System.Linq;
using System.Collections.Generic;
using FenbeVel;
using Display;
using ObdeVio;
using System.Windows;
using System.Windows.Controls;


namespace MilaRix
{
    /// <summary>
    /// ModalFDView.xaml 的交互逻辑
    /// </summary>
    public partial class ModalFDView : UserControl, IDisposable
    {
        /// <summary>
        /// Result of the last CalData or ShapeNormed call; ConvertToModeData and ConvertFillData
        /// read it.
        /// </summary>
        DestinationData desData;
        /// <summary>
        /// Range captured when the fit inputs were prepared, published as UtilData.CalDataPosition
        /// only after shapes are normalized.
        /// </summary>
        DataPosition tempPosition;
        /// <summary>
        /// Axis and complex values kept by SetDataToSourceData so ExcuteCalData can rebuild the FRF
        /// arrays later.
        /// </summary>
        double[] tempXData;
        dcomplex[] tempYData;
        /// <summary>
        /// Chosen once by InitMethod; later DataSource assignments keep the same instance.
        /// </summary>
        RecognizeMethod Method;
        /// <summary>
        /// Indexed by dgModelParam.SelectedIndex in the double-click handler.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<ModalSingleShape> shapeResult;
        List<SignalModel> dataSource;
        public List<SignalModel> DataSource
        {
            get
            {
                return dataSource;
            }
            // Setting the list also picks the method; the grid is filled now only if the control
            // is loaded, otherwise the Loaded handler assigns the data again and fills it then.
            set
            {
                dataSource = value;
                Method = InitMethod();
                if (IsLoaded)
                {
                    LoadData();
                }                
            }
        }

        public ModalFDView()
        {
            InitializeComponent();
            this.freqControl.InitControl(true, true);
            this.freqControl.MaxOrder =20;
            SetBtnEnable();
            this.dgMeasureInfo.AddSelectionEvent(TestNoSelectionChanged);
            this.Loaded += ModalFDView_Loaded;
            // A cursor move or a change in the order count disables shape normalization, because
            // the current fit no longer matches the selection; the fit must be run again.
            this.freqControl.SetCursorPosChangedEnd(() =>
            {
                if (this.btnFDCal.IsEnabled)
                {
                    this.btnFDCal.IsEnabled = false;
                }
            });

            this.freqControl.SetOrderCountChanged(() =>
            {
                if (this.btnFDCal.IsEnabled)
                {
                    this.btnFDCal.IsEnabled = false;
                }
            });
        }

        public void ParamChange(StyleParamter styleParam)
        {
            this.freqControl.ParamChange(styleParam);
        }

        public void RefreshParam()
        {
            this.freqControl.RefreshParam();
        }

        void ModalFDView_Loaded(object sender, RoutedEventArgs e)
        {
            // Goes through the DataSource setter, which now sees IsLoaded true and fills the
            // measurement grid.
            this.DataSource = Util.CurrentDataSource;
        }

        void TestNoSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
          
            // One slot per selected item; items that are not SignalModel leave a null slot, and an
            // empty selection passes null to freqControl.
            Signal[] datas = null;
            if (this.dgMeasureInfo.SelectItems != null && this.dgMeasureInfo.SelectItems.Count > 0)
            {
                datas = new Signal[dgMeasureInfo.SelectItems.Count];
                for (int i = 0; i < dgMeasureInfo.SelectItems.Count; i++)
                {
                    SignalModel sm = this.dgMeasureInfo.SelectItems[i] as SignalModel;
                    if (sm != null)
                    {
                        datas[i] = sm.Signal;
                    }
                }
            }

            this.freqControl.AddSignal(datas);

            // A change of selection discards earlier fit results and disables the shape and save
            // buttons.
            Reset();
        }

        private void btnStartCal_Click(object sender, RoutedEventArgs e)
        {
            // The fit needs chosen frequencies; without them a message is shown and nothing
            // changes.
            if (ModelService.ST.ModalResourceData.ChooseFreq == null)
            {
                DHMsgBox.ShowDialog(19510, DHMsgBoxIcon.Information, false, null, false);
                return;
            }

            Reset();
            Util.UResourceData.DataPosition = this.freqControl.SelectRange;      
            float[] tXData;
            dcomplex[] tYData;
            // Inclusive point count of the range, e.g. StartIndex 10 and EndIndex 59 give 50
            // points.
            int count = (int)(Util.UDataPosition.EndIndex - Util.UDataPosition.StartIndex + 1);
            tXData = null;
            tYData = null;
            Util.GetAllBlockData(this.dataSource, (int)Util.UDataPosition.StartIndex, count, out tXData, out tYData);

            SetDataToSourceData(ref tXData, ref tYData);
            // Cancelling the parameter dialog stops here, with the buttons left disabled by Reset.
            if (!ShowCalView())
            {
                return;
            }
           
            // On success the frequency and damping table is shown and only shape normalization is
            // enabled; on failure the table is cleared.
            if (ExcuteCalData())
            {
                ConvertToModeData();
                SetBtnEnable(btnStart);
                UtilData.CalDataPosition = new DataPosition();
                SetBtnEnable(this.btnStart);
            }
            else
            {
                this.dgModelParam.ItemsSource = null;
                SetBtnEnable();
            }
        }

        private void btnFDCal_Click(object sender, RoutedEventArgs e)
        {
            ShapeNormedControl ctrl = new ShapeNormedControl();
            ctrl.ShowInTaskbar = false;
            ctrl.Owner = Application.Current.MainWindow;
            ctrl.ShowDialog();
            if (!ctrl.IsConfirm)
                return;
            // Uses the same method instance as the fit, so it relies on a successful CalData
            // before it.
            desData = this.Method.ShapeNormed();
            ConvertFillData();
            UtilData.CalDataPosition = tempPosition;
            SetBtnEnable(this.btnFDCal);
        }

        private void dgModelParam_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // SelectedIndex indexes shapeResult directly, so grid rows and shapeResult have to
            // stay in matching order.
            if (this.dgModelParam.SelectedItem != null && this.shapeResult != null && this.shapeResult.Count > 0)
            {
                ControlHelper.ShowPhaseDetail(this.shapeResult[this.dgModelParam.SelectedIndex].MeaShapes);
            }
        }

        private void btnParamSave_Click(object sender, RoutedEventArgs e)
        {
            if (this.shapeResult != null)
            {
                ModalShapeHelper.Save(this.shapeResult);
            }
        }

        private void LoadData()
        {
            if (dataSource == null)
            {
                return;
            }

            this.dgMeasureInfo.ItemsSource = this.dataSource;
        }

        /// <summary>
        /// Returns the page to its state before any fit: follow-up buttons disabled, mode table
        /// cleared, shape results emptied.
        /// </summary>
        private void Reset()
        {
            SetBtnEnable();
            this.dgModelParam.ItemsSource = null;
            if (shapeResult != null)
            {
                shapeResult.Clear();
            }            
        }

        /// <summary>
        /// Fills Util.UResourceData from the fetched range and assigns it to Method; returns
        /// without changes when nothing was fetched. The arrays are ref because the Peak and
        /// Nyquist branch replaces them with data read from index 0.
        /// </summary>
        private void SetDataToSourceData(ref float[] xData, ref dcomplex[] yData)
        {
            if (xData == null)
            {
                return;
            }
            //记忆参数
            var uResourceData = Util.UResourceData;
            // The chosen frequencies are read before other fields change and written back; their
            // count becomes OrderCount.
            var chooseFreqTmp = Util.UResourceData.ChooseFreq;

            uResourceData.DataCount = xData.Length;
            // FitNum counts every signal in the data source, not only the selected rows;
            // ExcuteCalData compares it with the grid's row count.
            uResourceData.FitNum = this.dataSource.Count;
            uResourceData.AddMode = 4;
            uResourceData.ChooseFreq = chooseFreqTmp;
            uResourceData.StartFreq = xData[0];
            uResourceData.EndFreq = xData[xData.Length - 1];
            uResourceData.FactCount = xData.Length;
            tempPosition = Util.UDataPosition;
            if (Util.IsPeak || Util.IsNyquist )
            {
                // Peak and Nyquist use the spectrum from index 0 instead of the selected range: a
                // block size of 1024 gives 1024 / 2.56 + 1 = 401 points. StartFreq, EndFreq and
                // FactCount keep the values of the selected range.
                uResourceData.DataCount = (int)(dataSource[0].AnalysisBlockSize / 2.56f + 1);               
                Util.GetAllBlockData(dataSource, 0, uResourceData.DataCount, out xData, out yData);
            }
            tempXData = xData.ToDouble();
            tempYData = yData;
            // Resolution is the spacing of the first two x values, so at least two points are
            // needed.
            uResourceData.FreqResolution = Math.Abs(xData[1] - xData[0]);
            uResourceData.OrderCount = chooseFreqTmp.Length;
            uResourceData.RefNo = StaticMethod.FindRefIndex(dataSource.ToArray());
            uResourceData.Xdata = xData.ToDouble();
            uResourceData.ChooseFreqIndex = freqControl.SelectedFreqIndex;
            // Assigned before the FRF arrays are built because GetSelectYData reads FitNum and
            // DataCount from Method.ResourceData.
            Method.ResourceData = uResourceData;
            uResourceData.FRFim = GetSelectYData(yData, false);
            uResourceData.FRFre = GetSelectYData(yData, true);
            // Assigned again so Method holds the record with the FRF arrays filled in.
            Method.ResourceData = uResourceData;
        }

        private bool ShowCalView()
        {
            FDCalView calView = new FDCalView(Method);
            calView.Owner = Application.Current.MainWindow;
            calView.ShowDialog();
            return calView.IsOKed;
        }

        private bool ExcuteCalData()
        {
            var resourceData = Method.ResourceData;
            // When FitNum differs from the grid's row count, the FRF arrays are rebuilt from
            // tempYData with the current FitNum and DataCount.
            if (resourceData.FitNum != dgMeasureInfo.Items.Count)
            {
                resourceData.FRFim = GetSelectYData(this.tempYData, false);
                resourceData.FRFre = GetSelectYData(this.tempYData, true);
                Method.ResourceData = resourceData;
            }
            desData = Method.CalData();
            // A default result from CalData marks a failed fit, reported with an error box.
            var desVaild = desData != default(DestinationData);
            if (!desVaild)
            {
                WpfUtil.WinMsgBox(19511, FenbeVel.DHMsgBoxIcon.Error);
            }
            return desVaild;
        }

        /// <summary>
        /// For Peak and Nyquist, sets DataCount to AnalysisBlockSize / 256 + 1 and refreshes Xdata
        /// from index 0 with DataCount - 1 points.
        /// </summary>
        private void GetCalNeedData()
        {
            if (Util.IsPeak || Util.IsNyquist  )
            {
                ModalResourceData uResourceData = this.Method.ResourceData;
                uResourceData.DataCount =  (int)(this.dataSource[0].AnalysisBlockSize / 256f) + 1;
                dcomplex[] dData=null;
                float[] sData=null;
                Util.GetAllBlockData(this.dataSource, 0, uResourceData.DataCount-1, out  sData, out dData);
                uResourceData.Xdata = sData.ToDouble();
            }
        }

        private void ConvertToModeData()
        {
            if (desData != default(DestinationData))
            {
                this.dgModelParam.ItemsSource = ConvertData();
            }
        }

        private List<ModeEntity> ConvertData()
        {
            List<ModeEntity> result = new List<ModeEntity>();
            // The index advances inside the body, so ModeIndex is 1-based: three chosen
            // frequencies give rows 1, 2 and 3 built from Freq[0..2] and Damp[0..2].
            for (int i = 0; i < this.desData.ChooseFreq.Length; )
            {
                var modal = new ModeEntity();
                modal.ModeDump = this.desData.Damp[i];
                modal.ModeFreq = this.desData.Freq[i];
                modal.ModeIndex = ++i;
                result.Add(modal);
            }

            return result;
        }

        private void ConvertFillData()
        {
            double[] fitY = null;
            dcomplex[] yData = StaticMethod.ConvertToComplex(this.desData.FitFRFre, this.desData.FitFRFim, 0, this.desData.FitFRFre.Length);
            // Abs makes the count independent of which index is larger; 59 and 10 give 50 points.
            int count = (int)Math.Abs(Util.UDataPosition.StartIndex - Util.UDataPosition.EndIndex) + 1;
            float[] xdata = null;
            dcomplex[] data = null;
            Util.GetAllBlockData(this.dataSource, (int)Util.UDataPosition.StartIndex, count, out xdata, out data);
            // Takes the measured data of the range and the fitted FRF for FitNum signals and
            // FactCount points and produces fitY, which goes on to the shape builder.
            Polylscf.DH_FRFSAC(this.Method.ResourceData.FitNum, this.Method.ResourceData.FactCount, data, yData, out fitY);

            // Mode rows come from the table filled by ConvertToModeData.
            var modeData = this.dgModelParam.ItemsSource as List<ModeEntity>;
            this.shapeResult = StaticMethod.ModalShape(dataSource, this.desData, modeData, fitY);
        }

        /// <summary>
        /// Flattens the real or imaginary parts into FitNum * DataCount values, copying only as
        /// many as yData holds; FitNum 2 and DataCount 100 give 200 slots, and with 150 inputs the
        /// last 50 stay zero. Returns null when FitNum, DataCount or the input length is zero.
        /// </summary>
        private double[] GetSelectYData(dcomplex[] yData, bool isRealData)
        {
            ModalResourceData uResourceData = this.Method.ResourceData;
            double[] result = null;
            if (uResourceData.FitNum == 0 || uResourceData.DataCount == 0 || yData.Length == 0)
            {
                return result;
            }
            result = new double[uResourceData.FitNum * uResourceData.DataCount];
            if (isRealData)
            {
                for (int i = 0; i < result.Length && i < yData.Length; i++)
                {
                    result[i] = yData[i].re;
                }
            }
            else 
            {
                for (int i = 0; i < result.Length && i < yData.Length; i++)
                {
                    result[i] = yData[i].im;
                }
            }
            return result;
        }

        /// <summary>
        /// No argument disables shape and save; btnFDCal enables save; btnStart enables shape
        /// normalization and disables save.
        /// </summary>
        private void SetBtnEnable(Button trigBtn=null)
        {
           if (trigBtn==null)
            {
                this.btnParamSave.IsEnabled=false;
                this.btnFDCal.IsEnabled=false;
                return;
            }
            if (trigBtn==this.btnFDCal)
            {
                this.btnParamSave.IsEnabled=true;
                return;
            }
            if (trigBtn==this.btnStart)
            {
                this.btnParamSave.IsEnabled=false;
                this.btnFDCal.IsEnabled=true;
            }
        }

        /// <summary>
        /// Builds an nm * noo array filled first with the rows of paramVec, then with modeVec in
        /// the space left; anything past the total is dropped.
        /// </summary>
        private dcomplex[] CombinVec(dcomplex[][] paramVec, dcomplex[][] modeVec, int nm, int noo)
        {
            int totalCount = nm * noo;
            dcomplex[] desData = new dcomplex[totalCount];
            if (desData.Length > 0)
            {
                int startIndex = CombinArray(paramVec, desData, 0, totalCount);
                if (startIndex < totalCount)
                {
                    CombinArray(modeVec, desData, startIndex, totalCount);
                }
            }
            return desData;
        }

        /// <summary>
        /// Copies rows one after another into desData from startIndex, cutting the row that crosses
        /// count, and returns the next free position; count 5 and two rows of length 3 copy 3
        /// values, then 2, and return 5. A null source or target returns startIndex unchanged.
        /// </summary>
        private int CombinArray(dcomplex[][] data, dcomplex[] desData, int startIndex, int count)
        {
            if (data == null || desData == null)
            {
                return startIndex;
            }

            foreach (var item in data)
            {
                if (startIndex >= count)
                {
                    break;
                }

                if (startIndex <= count - item.Length)
                {
                    Array.Copy(item, 0, desData, startIndex, item.Length);
                    startIndex += item.Length;
                }
                else if (startIndex > count - item.Length)
                {
                    Array.Copy(item, 0, desData, startIndex, count - startIndex);
                    startIndex = count;
                }
            }
            return startIndex;
        }

        /// <summary>
        /// Keeps an existing method; otherwise picks by the Util flags in the order Nyquist, Peak,
        /// Poly, Prony, returning null when none is set.
        /// </summary>
        private RecognizeMethod InitMethod()
        {
            if (this.Method != null)
            {
                return this.Method;
            }
            RecognizeMethod method = null;
            if (Util.IsNyquist)
            {
                method = new NyquistFD();
            }
            else if (Util.IsPeak)
            {
                method = new PeakFD();
            }
            else if (Util.IsPoly)
            {
                method = new PolyFD();
            }
            else if (Util.IsProny)
            {
                method = new PronyFD();
            }
            return method;
        }

        /// <summary>
        /// freqControl is disposed and set to null, so ParamChange, RefreshParam and the
        /// freqControl handlers must not run afterwards.
        /// </summary>
        public void Dispose()

        {
            gdParent.Children.Clear();
            this.dataSource = null;
            this.dgMeasureInfo.ItemsSource = null;
            this.freqControl.Dispose();
            this.freqControl = null;
        }

    }
}
