/*
 * Shows frequency-domain signals for channels selected in a measurement grid, plus a fitted curve
 * when fit results exist. Setting CurrentDataFile binds the grid to the file's tunnels and informs
 * freqControl. Each selection change, and the Loaded event, loads missing tunnel data and converts
 * the tunnels to signals. It then matches fitted vectors from ModelData.ST.FitData via
 * DataConvert, using node-and-direction pair keys. A match adds a green fitted curve and puts its
 * rate in the chart title. Style changes and disposal are forwarded to freqControl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Display;
using Algorithm;
using ObdeVio;
using ZalneBex;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// FRFSView.xaml 的交互逻辑
    /// </summary>
    public partial class FRFSView : UserControl, IStyleParamter, IDisposable
    {
        #region Ctor

        public FRFSView()
        {
            InitializeComponent();
            freqControl.InitControl(false,false);

            dgMeasureInfo.AddSelectionEvent(dgMeasureInfo_SelectionChanged);

            // Runs the selection handler once after loading, so the chart starts from the current
            // selection, or an empty signal array if nothing is selected.
            this.Loaded += FRFSView_Loaded;
        }

        void FRFSView_Loaded(object sender, RoutedEventArgs e)
        {
            dgMeasureInfo_SelectionChanged(null,null);
        }

        #endregion

        #region Methods

        public void ParamChange(StyleParamter styleParam)
        {
            freqControl.ParamChange(styleParam);
        }

        public void RefreshParam()
        {
            freqControl.RefreshParam();
        }

        #endregion

        #region 属性

        private DataFileInfo currentDataFile;
        public DataFileInfo CurrentDataFile
        {
            get { return currentDataFile; }
            set
            {
                // Reassigning the same object does nothing; a different file rebinds the grid and
                // the frequency control.
                if (currentDataFile != value)
                {
                    currentDataFile = value;
                    DataFileChanged();
                }
            }
        }

        #endregion

        #region 事件

        private void DataFileChanged()
        {
            // Clearing first leaves the grid empty when the file becomes null; in that case
            // freqControl is not notified.
            dgMeasureInfo.ItemsSource = null;

            if (CurrentDataFile!=null )
            {
                dgMeasureInfo.ItemsSource = CurrentDataFile.Tunnels;
                freqControl.DataFileChanged(CurrentDataFile);
            }
        }

        /// <summary>
        /// 选择列表中的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgMeasureInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<Signal> signals = new List<Signal>();
            Signal resSignal = null;
            // With no selection or no file, the chart is given an empty signal array.
            if (dgMeasureInfo.SelectItem == null || CurrentDataFile==null)
            {
                freqControl.AddSignal(new Signal[] { });
                return;
            }

            var list = dgMeasureInfo.SelectItems;
            try
            {
                double rate = 0.0;

                dcomplex[] vectors = null;
                // If several selected tunnels match fitted data, vectors and rate keep the last
                // match. resSignal likewise comes from the last data-file tunnel.
                foreach (Tunnel tunnel in list)
                {
                    if (tunnel.IsFromDataFile)
                    {
                        //载入数据
                        if (!tunnel.IsDataLoaded)
                            DataFile.LoadData(CurrentDataFile.Path, tunnel);

                        DataPosition p = ModelData.ST.CalDataPosition;
                        // Block 0 is always the block converted.
                        p.BlockIndex = 0;
                        signals.Add(tunnel.ToSignal(p));
                        resSignal = tunnel.ToSignal(p);

                        //传递函数切分插值向量值
                        bool isSweep = ControlHelper.IsSweep(CurrentDataFile.ModelExperimentMethod, CurrentDataFile.InputTestNodeCount, CurrentDataFile.OutputTestNodeCount); ;
                        // The key order must match DataConvert: sweep puts the output node and
                        // direction first, otherwise the input comes first. For example, input 1 X
                        // and output 5 Z give 1X5Z without sweep and 5Z1X with sweep.
                        string key = isSweep ?
                                tunnel.OutputTestNumber + tunnel.DisplayOutputDirection + tunnel.InputTestNumber + tunnel.DisplayInputDirection :
                                tunnel.InputTestNumber + tunnel.DisplayInputDirection + tunnel.OutputTestNumber + tunnel.DisplayOutputDirection;

                        // The fitted-data list is rebuilt for every selected data-file tunnel.
                        List<ItemKeyValue> dataList = DataConvert(isSweep);
                        if (dataList != null && dataList.Exists(f => f.Key == key))
                        {
                            ItemKeyValue itemValue = dataList.Find(f => f.Key == key);
                            vectors = itemValue.Value;
                            rate = itemValue.Rate;
                        }
                    }
                    else
                    {
                        signals.Add(tunnel.ToSignal());
                    }

                    //释放信号所占内存
                    tunnel.Data = null;
                }

                float[] shap = null;
                float[] data = null;

                // Fitted values are interleaved as re, im pairs, so n complex points fill 2n
                // floats.
                if (vectors != null)
                {
                    shap = new float[vectors.Length];
                    data = new float[vectors.Length * 2];

                    for (int i = 0; i < vectors.Length; i++)
                    {
                        data[i * 2] = (float)vectors[i].re;
                        data[i * 2 + 1] = (float)vectors[i].im;
                    }

                    // X values come from ModelData.ST.SourceXDataShap, and its length is the point
                    // count passed to the buffer.
                    shap = ModelData.ST.SourceXDataShap.ToSingle();
                    // The fitted curve gets a localized name suffix and a green color, and its
                    // buffer is replaced with the fitted data.
                    resSignal.ChangeSignalName(resSignal.GetName() + MultiLanguage.GetText(19048));
                    resSignal.SetColor((System.Drawing.Color.Green).ToArgb());
                    resSignal.ClearBufferData();
                    resSignal.SaveBlockDataToBuffer(0, shap.Length, data, shap, true, false);
                    signals.Add(resSignal);
                }

                // Invoke runs the chart update on the control's UI thread. When no fitted data
                // matched, rate stays 0 and the title shows 0.00.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    freqControl.SetChatName(string.Format(MultiLanguage.GetText(19574), rate.ToString("F2")));
                    freqControl.AddSignal(signals.ToArray());
                }));
            }
            catch
            {
            }
        }

        private List<ItemKeyValue> DataConvert(bool isSweep)
        {
            List<ItemKeyValue> vList = new List<ItemKeyValue>();
            // Without fit results the list is empty, so the handler shows only measured signals.
            if (ModelData.ST.FitData == null || ModelData.ST.FitData.Count==0)
            { return vList; }

            var method = CurrentDataFile.ModelExperimentMethod;
            int count, lineLength;
            Tunnel[] tunnels;

            foreach (string key in ModelData.ST.FitData.Keys)
            {
                // count is the number of fitted lines under this key: the length of the key's
                // OutputSerial entry, or the OutputSerial count when the key is absent.
                count = ModelData.ST.OutputSerial.ContainsKey(key) ? ModelData.ST.OutputSerial[key].Length : ModelData.ST.OutputSerial.Count;
                // All lines have equal length. For example, 600 values over 3 lines gives 200
                // points each, with line i starting at i*200.
                lineLength = ModelData.ST.FitData[key].Length / count;

                // Keeps the tunnels whose first half of the pair key equals key: the output side
                // for sweep, the input side otherwise.
                tunnels = CurrentDataFile.Tunnels.Where(f =>
                    isSweep ? (f.OutputTestNumber + f.DisplayOutputDirection).Equals(key) : (f.InputTestNumber + f.DisplayInputDirection).Equals(key)).ToArray();

                string ser = string.Empty;
                // Lines are paired with matching tunnels by position in Tunnels order. The whole
                // key is skipped when the tunnel count differs from count.
                for (int i = 0; i < count && count == tunnels.Count(); i++)
                {
                    ser=key+(isSweep?tunnels[i].InputTestNumber+tunnels[i].DisplayInputDirection :
                        tunnels[i].OutputTestNumber+tunnels[i].DisplayOutputDirection);

                    var dlist = new dcomplex[lineLength];
                    Array.Copy(ModelData.ST.FitData[key],i*lineLength,dlist,0,lineLength);

                    ItemKeyValue item = vList.Find(f => f.Key == ser);
                    // A repeated pair key only replaces the vector; the Rate taken from SAC the
                    // first time is kept.
                    if (item != null)
                    { item.Value = dlist; }
                    else
                    {
                        item = new ItemKeyValue();
                        item.Key = ser;
                        item.Value = dlist;
                        item.Rate = ModelData.ST.SAC[key][i];
                        vList.Add(item);
                    }

                    dlist = null;
                }
            }

            return vList;
        }

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            freqControl.Dispose();
        }

        #endregion
    }
}
