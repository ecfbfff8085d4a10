/*
 * A WPF row control that shows two hosted WinForms waveform charts for one depth: one for source
 * channel index 1 and one for index 2, each overlaying a red and a blue trace. Init must run
 * first; it builds the four display signals from the model's source signals, creates the charts,
 * sizes the grid columns and subscribes to ShowChnChanged. Data arrives either from a file, as
 * eight arrays split alternately into two SignalData sets, or live from the algorithm, where the
 * parity of the model's block count picks the red/first or blue/second pair. Both paths store the
 * raw arrays and plot the result of ShowData. UpdateChartCursor feeds the stored raw data to
 * ShearWaveSpeed.getDualHitTime to place the cursors.
 */
using Algorithm;
using Display;
using PreviewControl;
using System;
using System.Collections.Generic;

namespace ViewControl
{
    public partial class RowChartView : System.Windows.Controls.UserControl
    {
        #region 属性数据

        /// <summary>
        /// Created once in CreateChart; m_Chart1 plots the Chn2Idx traces with isChn2Chart true,
        /// and m_Chart2 plots the Chn3Idx traces.
        /// </summary>
        protected ShearWaveChart m_Chart1;                                      //第一通道的波形图对象
        protected ShearWaveChart m_Chart2;                                      //第二通道的波形图对象

        public int m_nIndex;                                                    //控件索引
        public int m_nCurrentDepth;                                             //当前深度

        private ShearWaveDoubleModel m_ShearWaveDoubleModel;                    //数据Model

        /// <summary>
        /// Init adds one entry per channel and colour pair; lookups match on channel index and red
        /// flag rather than on list position.
        /// </summary>
        private List<Signal> m_lstShowSignal;                                 //Chart图形中显示的对象

        /// <summary>
        /// The constructor adds exactly two sets, one with m_bFirstData true (red traces) and one
        /// with false (blue traces); the Find calls below depend on there being one of each.
        /// </summary>
        private List<SignalData> m_lstSignalData;                              //DspBuffer中的对象，这里增加这一级的数据是为了方便从文件中直接读数据后，直接显示

        /// <summary>
        /// Indices into the model's source signal list and into each stored data set; index 0 is
        /// passed through by ShowData but never plotted, and Chn4Idx is only read for the speed
        /// calculation.
        /// </summary>
        private const int Chn2Idx = 1;
        private const int Chn3Idx = 2;
        private const int Chn4Idx = 3;
        #endregion

        public RowChartView()
        {
            InitializeComponent();

            m_lstShowSignal = new List<Signal>();
            m_lstSignalData = new List<SignalData>();
            m_lstSignalData.Add(new SignalData { m_bFirstData = true});
            m_lstSignalData.Add(new SignalData { m_bFirstData = false});
        }

        /// <summary>
        /// Rows whose index is not 0 collapse grid row 0 to zero height; depth goes to the label
        /// and to both charts.
        /// </summary>
        public void Init(int depth,ShearWaveDoubleModel model,int index)
        {
            m_nIndex = index;
            m_nCurrentDepth = depth;
            m_ShearWaveDoubleModel = model;

            tbShowDepth.Text = string.Format(ObdeVio.MultiLanguage.GetText(53695), depth);

            if (index != 0)
            {
                grid.RowDefinitions[0].Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
            }

            // Unsubscribing first keeps a repeated Init from attaching the handler twice; removing
            // a handler that was never attached has no effect.
            RemoveEvent();
            
            // The show signals must exist before CreateChart, which collects them by channel index
            // to hand to each chart.
            CreateShowSignal(Chn2Idx, true);
            CreateShowSignal(Chn2Idx, false);
            CreateShowSignal(Chn3Idx, true);
            CreateShowSignal(Chn3Idx, false);

            CreateChart();

            // Applies the model's current visibility once, because the event only reports later
            // changes.
            SetWinformShow(m_ShearWaveDoubleModel.m_bShowChn2, m_ShearWaveDoubleModel.m_bShowChn3);

            AddEvent();
        }

        private void AddEvent()
        {
            m_ShearWaveDoubleModel.ShowChnChanged += m_ShearWaveDoubleModel_ShowChnChanged;
        }

        private void RemoveEvent()
        {
            m_ShearWaveDoubleModel.ShowChnChanged -= m_ShearWaveDoubleModel_ShowChnChanged;
        }

        private void CreateChart()
        {
            // The null checks limit chart creation to the first Init; a later Init keeps the
            // existing charts with their original depth and index.
            if (m_Chart1 == null)
            {
                m_Chart1 = new ShearWaveChart();
                ///初始化波形图
                m_Chart1.Init(true, GetChartShowSignal(Chn2Idx), m_ShearWaveDoubleModel, m_nCurrentDepth, m_nIndex);
                m_ChartPanel1.Controls.Add(m_Chart1);
                m_Chart1.Dock = System.Windows.Forms.DockStyle.Fill;
            }

            if (m_Chart2 == null)
            {
                m_Chart2 = new ShearWaveChart();
                ///初始化波形图
                m_Chart2.Init(false, GetChartShowSignal(Chn3Idx), m_ShearWaveDoubleModel, m_nCurrentDepth, m_nIndex);
                m_ChartPanel2.Controls.Add(m_Chart2);
                m_Chart2.Dock = System.Windows.Forms.DockStyle.Fill;
            }
        }

        /// <summary>
        /// Copies settings from the model's source signal at chnIdx, then overrides colour (red or
        /// blue), clears the unit and attaches a fresh DataBuffer. The block size is sample
        /// frequency × sample time truncated to int; for example, 100000 × 0.02 gives 2000 points.
        /// </summary>
        private void CreateShowSignal(int chnIdx, bool isRed)
        {
            ShearWaveDoubleSignal showRed = new ShearWaveDoubleSignal();
            Signal source = m_ShearWaveDoubleModel.m_lstSourceSignal[chnIdx];       //公共部分的Signal对象，保存了相关颜色数据

            showRed.InitSignal(source);

            System.Drawing.Color c = isRed ? System.Drawing.Color.Red : System.Drawing.Color.Blue;
            showRed.SetColor(c.ToArgb());

            showRed.GetShearWaveSingleAttri().m_nChnIdx = chnIdx;
            showRed.GetShearWaveSingleAttri().m_bRed = isRed;

            showRed.SetUnit("");
            showRed.SetDataBuffer(new DataBuffer(1));
            int nAnalysisBlockSize = (int)(m_ShearWaveDoubleModel.m_fltSampleFreq * m_ShearWaveDoubleModel.m_fltSampleTime);
            showRed.SetAnalysisBlockSize(nAnalysisBlockSize);

            showRed.Reset();

            m_lstShowSignal.Add(showRed);
        }

        /// <summary>
        /// Returns both colour traces for a channel in creation order, red before blue. Each entry
        /// must be a ShearWaveDoubleSignal, or the property access on the failed cast throws.
        /// </summary>
        private List<Signal> GetChartShowSignal(int chnIdx)
        {
            List<Signal> lstSignal = new List<Signal>();
            foreach (var item in m_lstShowSignal)
            {
                ShearWaveDoubleSignal temp = item as ShearWaveDoubleSignal;
                if (temp.GetShearWaveSingleAttri().m_nChnIdx == chnIdx)
                {
                    lstSignal.Add(item);
                }
            }
            return lstSignal;
        }

        /// <summary>
        /// Returns the first trace that matches both channel and colour, or null if none matches.
        /// Callers use the result directly, so Init must have run.
        /// </summary>
        private Signal GetChartShowSignal(int chnIdx, bool bRed)
        {
            Signal findSignal = null;
            foreach (var item in m_lstShowSignal)
            {
                ShearWaveDoubleSignal temp = item as ShearWaveDoubleSignal;
                if (temp.GetShearWaveSingleAttri().m_nChnIdx == chnIdx && temp.GetShearWaveSingleAttri().m_bRed == bRed)
                {
                    findSignal = item;
                    break;
                }
            }
            return findSignal;
        }

        private void m_ShearWaveDoubleModel_ShowChnChanged(bool arg1, bool arg2)
        {
            SetWinformShow(arg1, arg2);
        }

        /// <summary>
        /// Columns 1 and 2 follow the channel-2 and channel-3 flags: a shown column gets one star
        /// and a hidden one gets zero pixels. When both flags are false, no branch runs and the
        /// columns keep their previous widths.
        /// </summary>
        private void SetWinformShow(bool isShowCh2, bool isShowCh3)
        {
            if (isShowCh2 && isShowCh3)
            {
                grid.ColumnDefinitions[1].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
                grid.ColumnDefinitions[2].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
            }
            else if (isShowCh2)
            {
                grid.ColumnDefinitions[1].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
                grid.ColumnDefinitions[2].Width = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
            }
            else if (isShowCh3)
            {
                grid.ColumnDefinitions[1].Width = new System.Windows.GridLength(0, System.Windows.GridUnitType.Pixel);
                grid.ColumnDefinitions[2].Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
            }
        }

        /// <summary>
        /// 从文件中读取波形数据显示在控件中
        /// <paramref name="chartIdx"/>
        /// <paramref name="info"/>
        /// </summary>
        public bool UpdateSignalDataFromFile(int chartIdx, ChartInfo info)
        {
            // The algorithm must return exactly eight arrays for chartIdx; any other result
            // returns false and leaves the display unchanged.
            object obj;
            m_ShearWaveDoubleModel.m_ShearWaveAlgorithm.GetParamValue(ParamDefine.GetSourceDatasFromFile, chartIdx, out obj);
            List<float[]> lstSourceData = obj as List<float[]>;
            if (lstSourceData == null || lstSourceData.Count != 8)
            {
                return false;
            }

            // The length of the first array sets both the plotted point count and the x-axis
            // length.
            int len = lstSourceData[0].Length;

            float[] xData = null;
            GetXData(m_ShearWaveDoubleModel.m_fltSampleFreq, len, out xData);

            SignalData firstData = m_lstSignalData.Find(F => F.m_bFirstData);       //找第一次10数据
            SignalData evenData = m_lstSignalData.Find(F => !F.m_bFirstData);       //找第二次10数据

            firstData.ClearData();          //清除数据
            evenData.ClearData();

            // The arrays alternate between the two sets: positions 0, 2, 4 and 6 go to the red set
            // and 1, 3, 5 and 7 to the blue set, so each set holds four channel arrays indexed
            // 0–3.
            for (int i = 0; i < 4; i++)
            {
                firstData.AddData(lstSourceData[i * 2]);
                evenData.AddData(lstSourceData[i * 2 + 1]);
            }

            // Only entries 1 and 2 of the ShowData result are plotted, on the Chn2Idx and Chn3Idx
            // traces.
            List<float[]> lstResultTrigData = ShowData(firstData.m_Data);

            SetSignalData(GetChartShowSignal(Chn2Idx,true), len, lstResultTrigData[1], xData);
            SetSignalData(GetChartShowSignal(Chn3Idx, true), len, lstResultTrigData[2], xData);

            lstResultTrigData = ShowData(evenData.m_Data);

            SetSignalData(GetChartShowSignal(Chn2Idx, false), len, lstResultTrigData[1], xData);
            SetSignalData(GetChartShowSignal(Chn3Idx, false), len, lstResultTrigData[2], xData);

            // The cursor positions come from the saved ChartInfo. ChangeCursor also recomputes
            // each chart's speed and reports it to the model.
            m_Chart1.ChangeCursor(info.m_nStartPos1, info.m_nDs1);
            m_Chart2.ChangeCursor(info.m_nStartPos2, info.m_nDs2);

            return true;
        }

        /// <summary>
        /// 将数据设置到控件中
        /// <paramref name="needReset"/>如果此参数为True，则只更新控件显示，需要手动调用UpdateBlockDataFromBuffer方法
        ///                           如果此参数为False，则直接通过调用UpdateBlockDataFromBuffer方法直接从底层取数据
        /// </summary>
        public void SetRealTimeSignalData(bool needReset)
        {
            // Parity of the model's block count picks the pair: an even count resets the red
            // traces and an odd count the blue ones, so consecutive blocks alternate between the
            // two overlays.
            if (needReset)   // 清空连续数据，使之停止显示
            {
                if (m_ShearWaveDoubleModel.m_nBlockCount % 2 == 0)
                {
                    GetChartShowSignal(Chn2Idx, true).Reset();
                    GetChartShowSignal(Chn2Idx, true).FireDataChangedEvent(false);

                    GetChartShowSignal(Chn3Idx, true).Reset();
                    GetChartShowSignal(Chn3Idx, true).FireDataChangedEvent(false);
                }
                else if (m_ShearWaveDoubleModel.m_nBlockCount % 2 == 1)
                {
                    GetChartShowSignal(Chn2Idx, false).Reset();
                    GetChartShowSignal(Chn2Idx, false).FireDataChangedEvent(false);

                    GetChartShowSignal(Chn3Idx, false).Reset();
                    GetChartShowSignal(Chn3Idx, false).FireDataChangedEvent(false);
                }
            }
            else
            {
                object results;
                // If the result is null or not a list of arrays, the call returns without updating
                // anything.
                m_ShearWaveDoubleModel.m_ShearWaveAlgorithm.GetParamValue(ParamDefine.GetBlockDataFromBuffer, null, out results);
                List<float[]> lstResultData = results as List<float[]>;
                if (lstResultData == null)
                {
                    return;
                }

                // The point count follows the first returned array, while ShowData sizes its
                // output by the model's analysis block size.
                int len = lstResultData[0].Length;

                float[] xData = null;
                GetXData(m_ShearWaveDoubleModel.m_fltSampleFreq, len, out xData);

                // Uses the same parity rule as the reset branch. The raw arrays are stored before
                // plotting so that UpdateChartCursor works on unprocessed data.
                if (m_ShearWaveDoubleModel.m_nBlockCount % 2 == 0)
                {
                    //firstData
                    SignalData firstData = m_lstSignalData.Find(F => F.m_bFirstData);
                    firstData.SetData(lstResultData);
                    List<float[]> lstResultTrigData = ShowData(lstResultData);
                    SetSignalData(GetChartShowSignal(Chn2Idx, true), len, lstResultTrigData[1], xData);
                    SetSignalData(GetChartShowSignal(Chn3Idx, true), len, lstResultTrigData[2], xData);
                }
                else if (m_ShearWaveDoubleModel.m_nBlockCount % 2 == 1)
                {
                    //evenData
                    SignalData firstData = m_lstSignalData.Find(F => !F.m_bFirstData);
                    firstData.SetData(lstResultData);
                    List<float[]> lstResultTrigData = ShowData(lstResultData);
                    SetSignalData(GetChartShowSignal(Chn2Idx, false), len, lstResultTrigData[1], xData);
                    SetSignalData(GetChartShowSignal(Chn3Idx, false), len, lstResultTrigData[2], xData);
                }
            }
        }

        /// <summary>
        /// Passes input arrays 1–3 to ShearWaveSpeed.showData, which fills three new arrays of the
        /// model's analysis block size. Input 0 is returned unchanged at position 0, so result
        /// indices line up with channel indices. The input needs at least four entries.
        /// </summary>
        private List<float[]> ShowData(List<float[]> lstResultTrigData)
        {
            List<float[]> result = new List<float[]>();

            int blockLen = m_ShearWaveDoubleModel.GetAnalysisBlockSize();
            float[] chn2ShowData = new float[blockLen];
            float[] chn3ShowData = new float[blockLen];
            float[] chn4ShowData = new float[blockLen];
            ShearWaveSpeed.showData(lstResultTrigData[1], lstResultTrigData[2], lstResultTrigData[3], chn2ShowData, chn3ShowData,
                chn4ShowData, blockLen);
            result.Add(lstResultTrigData[0]);
            result.Add(chn2ShowData);
            result.Add(chn3ShowData);
            result.Add(chn4ShowData);
            return result;
        }

        /// <summary>
        /// Writes the block at buffer offset 0 with explicit x values, then raises the change event
        /// so the chart redraws.
        /// </summary>
        private void SetSignalData(Signal signal,int blockSize,float[] yData, float[] xData)
        {
            //这种方式不是真的大数据，就是重新new了数组
            signal.SaveBlockDataToBuffer(0, blockSize, yData, xData, false, false);
            signal.FireDataChangedEvent(false);
        }

        /// <summary>
        /// 构造X轴的值
        /// </summary>
        /// <param name="fltSampleFreq">采样频率</param>
        /// <param name="nAnalysisBlockSize">分析的块大小</param>
        /// <param name="fltXData">返回的X数据</param>
        protected void GetXData(float fltSampleFreq, int nAnalysisBlockSize, out float[] fltXData)
        {
            // Each x value is the sample index divided by the sample frequency; for example, at
            // 1000, index 250 maps to 0.25. A zero frequency gives NaN at index 0 and infinity at
            // every other index.
            fltXData = new float[nAnalysisBlockSize];
            for (int i = 0; i < nAnalysisBlockSize; i++)
            {
                fltXData[i] = i / fltSampleFreq;
            }
        }

        /// <summary>
        /// 将需要算速度的通道的数据都传递到底层，触发底层直接计算当前游标位置的速度并给控件设置相应的速度值
        /// </summary>
        public void UpdateChartCursor()
        {
            // Reads the stored raw arrays for channels 1–3 from both sets; a set with no data
            // yields nulls, which are passed on as they are.
            int blockLen = m_ShearWaveDoubleModel.GetAnalysisBlockSize();
            float[] chn2Data = GetSignalData(Chn2Idx, true);
            float[] chn3Data = GetSignalData(Chn3Idx, true);
            float[] chn4Data = GetSignalData(Chn4Idx, true);
            float[] chn2MinusData = GetSignalData(Chn2Idx, false);
            float[] chn3MinusData = GetSignalData(Chn3Idx, false);
            float[] chn4MinusData = GetSignalData(Chn4Idx, false);

            //窗口位置准备
            try
            {
                int temp1;
                int temp2;
                int temp3;
                int temp4;
                //这里用的数据是没有经过抽点的原始数据
                if (ShearWaveSpeed.getDualHitTime(chn2Data, chn3Data, chn4Data, blockLen, chn2MinusData, chn3MinusData,
                    chn4MinusData, blockLen, m_ShearWaveDoubleModel.m_fltSampleFreq,
                    m_ShearWaveDoubleModel.m_nTrigValue, m_nCurrentDepth,
                    m_ShearWaveDoubleModel.m_fltDistance, m_ShearWaveDoubleModel.m_fltCalValue,
                    out temp1, out temp2, out temp3, out temp4))
                {
                    m_Chart1.ChangeCursor(temp1, temp3);
                    m_Chart2.ChangeCursor(temp2, temp4);
                }
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog("BaseControl_Paint " + ex.StackTrace + ex.Message, ObdeVio.Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// Returns the channel's array from the red set when bFirst is true and from the blue set
        /// otherwise, or null when that set is missing or has no data yet.
        /// </summary>
        private float[] GetSignalData(int ChnIdx,bool bFirst)
        {
            SignalData result = m_lstSignalData.Find(F => F.m_bFirstData == bFirst);
            if (result == null || result.m_Data == null)
            {
                return null;
            }
            return result.m_Data[ChnIdx];
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Each chart is detached from its panel, closed and disposed before its host is
            // disposed. Nulling the fields makes a second call skip the chart steps.
            m_ChartPanel1.Controls.Clear();
            if (m_Chart1 != null)
            {
                m_Chart1.CloseChat();
                m_Chart1.Dispose();
                m_Chart1 = null;
            }
            chn1WindowFormHost.Dispose();

            m_ChartPanel2.Controls.Clear();
            if (m_Chart2 != null)
            {
                m_Chart2.CloseChat();
                m_Chart2.Dispose();
                m_Chart2 = null;
            }
            chn2WindowFormHost.Dispose();

            m_lstShowSignal.Clear();
            m_lstSignalData.ForEach(F => F.Dispose());
            m_lstSignalData.Clear();
        }

        /// <summary>
        /// Updates the label and both charts; each chart then recomputes its speed from its current
        /// cursors at the new depth.
        /// </summary>
        public void ChangeDepth(int newDepth)
        {
            m_nCurrentDepth = newDepth;
            tbShowDepth.Text = string.Format(ObdeVio.MultiLanguage.GetText(53695),
                                            m_nCurrentDepth);
            m_Chart1.ChangeDepth(newDepth);
            m_Chart2.ChangeDepth(newDepth);
        }
    }
}
