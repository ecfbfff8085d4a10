/*
 * Shows a wavelet analysis of one signal. The panel takes a signal from the host, reads a time
 * window of its samples into a WaveletData model, and passes model results to a MainPanel view for
 * charting. Host commands arrive through ReceiveOperateID, and the string key under
 * CommParamChanged picks a parameter change, an analysis run or a chart build. The MainPanel is
 * attached on the first command, and its boundary events are relayed through BoundaryChanged until
 * CloseChat. The isAnalysisClicked flag holds back re-runs and probability charts until a
 * DoWavelet command has run. Small property-change classes carry the ZF and noise settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using Algorithm;
using Display;
using System.Windows.Media;
using System.Windows.Interop;
using WaveletArithmetic;
using QUANOFEN;

namespace ViewControl
{
    /// <summary>
    /// Holds at most one registered signal in waveletSource. Registering a new signal first
    /// unregisters the old one, so the panel and the model always describe a single signal.
    /// </summary>
    class WaveletChat : Display.Chat
    {
        /// <summary>
        /// Raised by NotifyParamsPanel with waveletData.EventArgs after new samples are loaded and
        /// after the analysis level changes.
        /// </summary>
        public event EventHandler<WaveletEventArgs> WaveletDataChanged;

        /// <summary>
        /// The single model instance that every command handler reads from and writes to; it is
        /// created once and never replaced.
        /// </summary>
        private WaveletData waveletData = new WaveletData();

        /// <summary>
        /// A public delegate field rather than an event. OnBoundaryChangedFromView invokes it with
        /// the MainPanel's boundary data and passes the final flag through unchanged.
        /// </summary>
        public Action<BoundaryChangeData, bool> BoundaryChanged;
        /// <summary>
        /// The signal currently shown, or null until InsertSignalToWnd or LoadLayOut registers one.
        /// ShowData reads samples from this field, not from its own parameter.
        /// </summary>
        private Signal waveletSource;
        /// <summary>
        /// Run serial that arrives with InsertSignalToWnd. It is saved as RunSerialNumber and
        /// passed to FindSignal when a layout is loaded.
        /// </summary>
        private string currentRun;
        /// <summary>
        /// Set on the first ReceiveOperateID call from the parent WaveletControl. Code that runs
        /// before any command has arrived sees null here.
        /// </summary>
        private MainPanel mp;
        /// <summary>
        /// Last time window received with MAXMINIMIZEAPPLICATION. Register reuses it, so a newly
        /// inserted signal is read over the same window.
        /// </summary>
        private ChatMaxMinEventArgs cmea;
        /// <summary>
        /// Set to true by the DoWavelet command and cleared by SourceChart. While it is false,
        /// NoiseFallUpdate does nothing, ChangeBoundary skips the re-run, and ZF is ignored.
        /// </summary>
        private bool isAnalysisClicked = false;//是否进行过分析

        #region Override
        /// <summary>
        /// Only fills the panel with the style's background colour; the charts themselves are drawn
        /// by the MainPanel.
        /// </summary>
        public override void DrawAllLine(System.Drawing.Graphics graph)
        {
            graph.Clear(this.m_CurrentStyle.ClrChartPanel);
        }

        /// <summary>
        /// Cursor type last set by CHANGETOOLTYPE and reported by QueryCursorType. Until that
        /// command arrives it holds the enum's default value.
        /// </summary>
        CURSOR_TYPE ct;

        /// <summary>
        /// Returns true for every query except ISCHATDYNAMICS, which returns false. Unlisted IDs
        /// fall through to the final return true.
        /// </summary>
        public override bool Query(QueryCommand cmd)
        {
            switch (cmd.m_OperateID)
            {
                case ObdeVio.moduleargs.MouseMoterCreator:
                    cmd.m_wParam = true;
                    break;
                case ObdeVio.moduleargs.QueryCursorType:
                    {
                        cmd.m_wParam = ct;
                        break;
                    }
                case ObdeVio.moduleargs.GetCurAlarmLabel:
                    {
                        cmd.m_wParam = 0;
                        cmd.m_lParam = 0;
                        break;
                    }
                case ObdeVio.moduleargs.ISCHATDYNAMICS:
                    {
                        return false;
                    }
                case ObdeVio.moduleargs.GETSQUARESIGNAL:
                    {
                        // With no signal registered, m_wParam is left as the caller set it, and
                        // the query still reports true.
                        if (this.waveletSource != null)
                        {
                            List<SignalInfo> siginfolist = new List<SignalInfo>();
                            // The list has a single entry that carries only the registered
                            // signal's serial number.
                            SignalInfo si = new SignalInfo(null);
                            si.SerialNumber = this.waveletSource.GetSerialNumber();
                            siginfolist.Add(si);
                            cmd.m_wParam = siginfolist;
                        }
                        return true;
                    }
                case ObdeVio.moduleargs.GETCOLORTYPE:
                case ObdeVio.moduleargs.ISCHATSPLITMODE:
                    {
                        return true;
                    }
                default:                    
                    break;
            }
            return true;
        }

        /// <summary>
        /// Always returns true. The MainPanel is attached lazily at the top, so every case below
        /// can use mp.
        /// </summary>
        public override bool ReceiveOperateID(Command cmd)
        {
            // The first command of any kind attaches the MainPanel, applies the current style and
            // subscribes to its boundary changes; CloseChat removes that subscription.
            if (mp == null)
            {
                mp = (this.m_Parent as WaveletControl).MainControl;
                mp.ResetStyle(m_CurrentStyle);
                mp.BoundaryChanged += OnBoundaryChangedFromView;
            }
            switch (cmd.m_OperateID)
            {
                case ObdeVio.moduleargs.InsertSignalToWnd:
                    {
                        if (cmd.m_wParam is Signal)
                        {
                            // The run serial is stored before Register, so a later SaveLayOut
                            // records the run this signal came from.
                            currentRun = cmd.m_lParam as string;
                            Signal signal = cmd.m_wParam as Signal;
                            Register(signal);
                        }
                        break;
                    }
                case ObdeVio.moduleargs.REMOVESIGNALFROMWND:
                    {
                        if (cmd.m_wParam is Signal)
                        {
                            Signal signal = cmd.m_wParam as Signal;
                            // UnRegister ignores any signal that is not the current one, so
                            // removing another panel's signal leaves this one intact.
                            UnRegister(signal);
                        }
                    }
                    break;
                case ObdeVio.moduleargs.CHANGETOOLTYPE:
                    // m_wParam is unboxed as Int32 and then cast to the enum. The new cursor is
                    // then pushed to the view together with its single-cursor setup.
                    ct = (CURSOR_TYPE)(Int32)cmd.m_wParam;

                    if (mp != null)
                    {
                        mp.CursorType = ct;
                        mp.SetSingleCursors();
                    }
                    break;
                case ObdeVio.moduleargs.MAXMINIMIZEAPPLICATION:
                    {
                        // The window is stored even when no signal is registered, so the next
                        // Register reads over it.
                        cmea = cmd.m_wParam as ChatMaxMinEventArgs;
                        if (this.waveletSource != null)
                        {
                            this.ShowData(this.waveletSource, cmea);
                        }
                    }
                    break;
                case ObdeVio.moduleargs.CommParamChanged:
                    {
                        // m_wParam names the action and m_lParam carries its value; unknown names
                        // do nothing.
                        string paramListener = cmd.m_wParam as string;
                        switch (paramListener)
                        {
                            case "DoWavelet":
                                // Runs the decomposition on the loaded samples and marks the
                                // analysis as done, which enables the update and ZF branches
                                // below.
                                waveletData.DoWavelet();
                                isAnalysisClicked = true;
                                break;
                            case "PointCount"://采样点数
                                mp.RespondParameterEvent(OperateType.PointCount, new object[] { cmd.m_lParam });
                                break;
                            case "WaveletType"://小波类型
                                string filterName = cmd.m_lParam as string;
                                // Translate returns db1 for a null, empty or unrecognised name, so
                                // this assignment always sets a valid filter.
                                waveletData.Filter = Translate(filterName);
                                break;
                            case "AnalysisLevel"://分析层数
                                // Convert.ToInt32 returns 0 for a null object and throws on
                                // non-numeric text. The parameters panel is notified afterwards
                                // because the event args come from the model.
                                waveletData.Deep = Convert.ToInt32(cmd.m_lParam);
                                NotifyParamsPanel();
                                break;
                            case "DoAnalysis"://开始分析
                                mp.RespondParameterEvent(OperateType.DoAnalysis, new object[] { cmd.m_lParam });
                                break;
                            case "CurveAnalysis":
                                {
                                    // The first chart group is the source and the rest are one
                                    // group per WaveletDeRe series; for example, a source plus
                                    // three series gives four groups. Convert.ToBoolean turns a
                                    // null m_lParam into false.
                                    var curveDataAboutOriginSignal = MergeForCurve(waveletData.Source, waveletData.WaveletDeRe, 0);
                                    var curveDataAboutOriginSignalFFT = MergeForCurve(waveletData.SourceFFT, waveletData.WaveletDeReFFT, 0);
                                    mp.CurveAnalysis(curveDataAboutOriginSignal, curveDataAboutOriginSignalFFT, Convert.ToBoolean(cmd.m_lParam));
                                    break;
                                }
                            case "NoiseFall":
                                {
                                    // The time-domain noise view puts the whole SourceFromDeRe
                                    // array into its first group and adds one group per ExtendDe
                                    // series. The frequency view is built like the curve charts
                                    // instead.
                                    var nosieDataAboutReSignal = MergeForNosieCharts(waveletData.SourceFromDeRe, waveletData.ExtendDe);
                                    var nosieDataAboutReSignalFFT = MergeForCurve(waveletData.SourceFFT, waveletData.ExtendDeFFT, 0);
                                    mp.NoiseAnalysis(nosieDataAboutReSignal, nosieDataAboutReSignalFFT, Convert.ToBoolean(cmd.m_lParam));
                                    break;
                                }
                            case "NoiseFallUpdate":
                                {
                                    // Re-running before any DoWavelet command would refresh the
                                    // view with results the user never asked for, so this case
                                    // waits for the flag.
                                    if (!isAnalysisClicked)
                                    {
                                        break;
                                    }
                                    waveletData.DoWavelet();
                                    mp.RefreshSource(waveletData.SourceFromDeRe);
                                    break;
                                }  
                            case "ChangeBoundary"://边界变化
                                // A missing or wrongly typed payload is ignored before either the
                                // view or the model is changed.
                                BoundaryChangeData bcd = cmd.m_lParam as BoundaryChangeData;
                                if (bcd == null)
                                {
                                    break;
                                }
                                mp.ChangeBoundary(bcd);
                                // The view is always updated, but ChartIndex is shifted down by
                                // one for the model, so chart 1 maps to model index 0. MaxValue
                                // becomes the new bound as a float.
                                waveletData.ChangeBoundary(bcd.ChartIndex - 1, Convert.ToSingle(bcd.MaxValue));
                                // The model keeps the new bound even when no analysis has run, so
                                // the next DoWavelet uses it.
                                if (!isAnalysisClicked)
                                {
                                    break;
                                }
                                waveletData.DoWavelet();
                                mp.RefreshSource(waveletData.SourceFromDeRe);
                                break;
                            case "ZF":
                                {
                                    ZFInfo zfInfo = cmd.m_lParam as ZFInfo;
                                    // Probability charts need decomposed data, so this case does
                                    // nothing before DoWavelet or when the payload is missing.
                                    if (zfInfo == null || !isAnalysisClicked)
                                    {
                                        break;
                                    }
                                    // Each setting is copied to the model only when it differs
                                    // from the current value.
                                    if (zfInfo.StatLevel != waveletData.StatDeep)
                                    {
                                        waveletData.StatDeep = zfInfo.StatLevel;
                                    }
                                    if (zfInfo.ShowCount != waveletData.DiagramCount)
                                    {
                                        waveletData.DiagramCount = zfInfo.ShowCount;
                                    }
                                    // OperateType 0 selects dependent data; any other value clears
                                    // it.
                                    bool isDepData = 0 == zfInfo.OperateType;
                                    if (isDepData != waveletData.IsDepData)
                                    {
                                        waveletData.IsDepData = isDepData;
                                    }
                                    // SignalType selects the data: 0 is the source, 1 is
                                    // SourceFromDeRe[1], 2 is the low band, 3 is the high band,
                                    // and 4 compares source and re-signal probabilities. Other
                                    // values draw nothing.
                                    switch (zfInfo.SignalType)
                                    {
                                        case 0:
                                            {
                                                List<CubeDataSeriesArray> zfSourceData = MergeForProportionCharts(waveletData.Source, waveletData.OriginSignalProbChart);
                                                mp.CubeAnalysis(zfSourceData, null);
                                                break;
                                            }
                                        case 1:
                                            {
                                                // Uses the second element of SourceFromDeRe, so that
                                                // array needs at least two entries here.
                                                List<CubeDataSeriesArray> zfReSignalData = MergeForProportionCharts(waveletData.SourceFromDeRe[1], waveletData.ReSignalProb);
                                                mp.CubeAnalysis(zfReSignalData, null);
                                                break;
                                            }
                                        case 2:
                                            {
                                                List<CubeDataSeriesArray> zfSourceData = MergeForProportionCharts(waveletData.LowSignal, waveletData.LowSignalProb);
                                                mp.CubeAnalysis(zfSourceData, null);
                                                break;
                                            }
                                        case 3:
                                            {
                                                List<CubeDataSeriesArray> zfSourceData = MergeForProportionCharts(waveletData.HighSignal, waveletData.HighSignalProb);
                                                mp.CubeAnalysis(zfSourceData, null);
                                                break;
                                            }
                                        case 4:
                                            {
                                                List<CubeDataSeriesArray> zfSourceData = MergeForProportionCharts(waveletData.Source, waveletData.OriginSignalProbChart);
                                                // Only this case fills the second CubeAnalysis
                                                // argument; both lists start with the source series.
                                                List<CubeDataSeriesArray> zfReSignalData = MergeForProportionCharts(waveletData.Source, waveletData.ReSignalProb);
                                                mp.CubeAnalysis(zfSourceData, zfReSignalData);
                                                break;
                                            }
                                        default:
                                            break;
                                    }
                                    break;
                                }
                            case "SourceChart":
                            {
                                // Shows the raw source and clears the analysis flag, so ZF,
                                // NoiseFallUpdate and ChangeBoundary re-runs wait for a new
                                // DoWavelet.
                                mp.SourceDataAnalysis(waveletData.Source);
                                isAnalysisClicked = false;
                                break;
                            }
                            case "SD":
                            {
                                // Exports the model's noise data through a save-file dialog.
                                SaveData();
                                break;
                            }
                            default:
                                break;
                        }
                    }
                    break;
            }
            return true;
        }
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
            // With no signal registered no MiddleData element is written, and LoadLayOut then
            // loads nothing.
            if (this.waveletSource == null) return;
            // Stores parent size, signal serial, signal type and run serial; LoadLayOut reads back
            // the same child names.
            XmlElement ele2 = node.OwnerDocument.CreateElement("MiddleData");

            ObdeVio.ExtFun.AddChild(ele2, "Width", this.m_Parent.Width);
            ObdeVio.ExtFun.AddChild(ele2, "Height", this.m_Parent.Height);

            ObdeVio.ExtFun.AddChild(ele2, "SerialNumber", this.waveletSource.GetSerialNumber());
            ObdeVio.ExtFun.AddChild(ele2, "SignalType", this.waveletSource.GetSignalType());
            ObdeVio.ExtFun.AddChild(ele2, "RunSerialNumber", this.currentRun);
            node.AppendChild(ele2);
        }

        /// <summary>
        /// Reverses SaveLayOut: it restores the panel size, looks the signal up by run, type and
        /// serial, and registers it if found. A node without MiddleData changes nothing.
        /// </summary>
        public override void LoadLayOut(XmlNode chatnode, IFindSignal findSignal = null, ISignalInfoQuery siQuery = null)
        {
            string sn = "";
            string signalType = "";
            XmlNode node = chatnode.SelectSingleNode("MiddleData");
            if (node == null) return;
            //字符
            ObdeVio.ExtFun.GetValue(node, "SerialNumber", ref sn);
            ObdeVio.ExtFun.GetValue(node, "SignalType", ref signalType);
            ObdeVio.ExtFun.GetValue(node, "RunSerialNumber", ref this.currentRun);
            //尺寸
            int width = 0;
            int height = 0;
            ObdeVio.ExtFun.GetValue(node, "Width", ref width);
            ObdeVio.ExtFun.GetValue(node, "Height", ref height);
            // The size is applied before the lookup, so it is restored even when the signal can't
            // be found or no finder is given.
            this.m_Parent.Width = width;
            this.m_Parent.Height = height;

            Signal signal = null;
            if (findSignal != null && !string.IsNullOrEmpty(signalType))
            {
                // The saved type text is converted with Convert.ToInt32, which throws if that text
                // is not numeric.
                signal = findSignal.FindSignal(this.currentRun, Convert.ToInt32(signalType), sn);
            }

            if (!(signal == null))
            {
                this.Register(signal);
            }
        }

        /// <summary>
        /// Word data export and import are not supported; both methods return false.
        /// </summary>
        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        public override void RefreshChat()
        {
            
        }

        /// <summary>
        /// Only detaches the boundary relay; the registered signal and the model are left as they
        /// are.
        /// </summary>
        public override void CloseChat()
        {
            if (mp != null)
            {
                mp.BoundaryChanged -= OnBoundaryChangedFromView;
            }
        }

        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// The only input handler that returns true; every key and mouse override around it returns
        /// false.
        /// </summary>
        public override bool LButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return true;
        }

        public override bool LButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseMove(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(System.Drawing.Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// Accepts every sample setup without doing anything.
        /// </summary>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            return true;
        }

        public override void SyncReceiveOperateID(Command cmd)
        {
        }

        /// <summary>
        /// The base style is reset first so the MainPanel receives the updated m_CurrentStyle.
        /// Before the panel is attached, ReceiveOperateID applies the style instead.
        /// </summary>
        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();
            if (mp != null)
            {
                mp.ResetStyle(this.m_CurrentStyle);
            }
        }

        #endregion
        /// <summary>
        /// Unregistering the previous signal also clears the view's grid settings. The new signal
        /// is then read over the last stored window, or over the default window if none has
        /// arrived.
        /// </summary>
        private void Register(Signal signal)
        {
            if (waveletSource != null)
            {
                UnRegister(waveletSource);
            }
            waveletSource = signal;
            ShowData(signal, cmea);
        }

        /// <summary>
        /// Returns null when no signal is registered.
        /// </summary>
        public Signal GetCalSignal()
        {
            return waveletSource;
        }

        /// <summary>
        /// Delegates to the model, so the result reflects the last DoWavelet run.
        /// </summary>
        public float[] GetNoiseData()
        {
            return waveletData.GetNoiseData();
        }

        /// <summary>
        /// Acts only on the current signal: it forgets that signal and clears the view's grid
        /// settings, while the model keeps its last data.
        /// </summary>
        private void UnRegister(Signal signal)
        {
            if (signal != waveletSource)
            {
                return;
            }
            this.waveletSource = null;
            mp.ClearGridSettings();
        }

        /// <summary>
        /// Without window info it reads index 0 from 0 to 10 seconds. The sample range is the start
        /// time times the frequency, with a length of the span times the frequency plus one; for
        /// example, 1000 Hz over 0 to 10 s gives start 0 and 10001 samples.
        /// </summary>
        private void ShowData(Signal signal, ChatMaxMinEventArgs cmea = null)
        {
            float[] y = null, x = null;
            int ss = cmea == null ? 0 : cmea.m_PreviewInfo.InstantIndex;
            double startTime = cmea == null ? 0 : cmea.m_PreviewInfo.StartTime;
            double endTime = cmea == null ? 10 : cmea.m_PreviewInfo.EndTime;

            float freq = waveletSource.GetSampleFreq();
            long start = (long)(startTime * freq);
            // Both casts truncate; for example, 2.5 to 3.0 s at 2000 Hz gives start 5000 and
            // length 1001.
            long length = (long)((endTime - startTime) * freq) + 1;
            long readlen = waveletSource.ReadSerialDataFromFile(ss, start, length, ref y, ref x, true);
            // If nothing is read, the model keeps its previous samples and no change is announced.
            if (readlen > 0)
            {
                waveletData.Update(x, y);
                waveletData.SampleFreq = freq;
                NotifyParamsPanel();
            }
        }

        /// <summary>
        /// Forwards MainPanel boundary changes to whoever assigned BoundaryChanged, and does
        /// nothing if no one did.
        /// </summary>
        private void OnBoundaryChangedFromView(BoundaryChangeData data, bool final)
        {
            if (BoundaryChanged != null)
            {
                BoundaryChanged(data, final);
            }
        }

        /// <summary>
        /// Sends the model's current event args to the parameters panel, if anything has
        /// subscribed.
        /// </summary>
        private void NotifyParamsPanel()
        {
            if (WaveletDataChanged != null)
            {
                WaveletDataChanged(this, waveletData.EventArgs);
            }
        }

        /// <summary>
        /// Wraps the source and each series of others, starting at offset, in its own
        /// single-element group. With offset 0 and two others, the result is [source], [others[0]]
        /// and [others[1]].
        /// </summary>
        private List<DataSeries[]> MergeForCurve(DataSeries source, DataSeries[] others, int offset = 0)
        {
            List<DataSeries[]> mergeData = new List<DataSeries[]>();
            DataSeries[] sourceData = new DataSeries[1] { source };
            mergeData.Add(sourceData);
            for (int i = offset; i < others.Length; i++)
            {
                DataSeries[] temp = new DataSeries[1] { others[i] };
                mergeData.Add(temp);
            }
            return mergeData;
        }

        /// <summary>
        /// Keeps the whole first array as one group, then adds one single-series group per element
        /// of the second array.
        /// </summary>
        private List<DataSeries[]> MergeForNosieCharts(DataSeries[] sourceFromDeRe, DataSeries[] waveletDeRe)
        {
            List<DataSeries[]> mergeData = new List<DataSeries[]>();
            mergeData.Add(sourceFromDeRe);
            for (int i = 0; i < waveletDeRe.Length; i++)
            {
                DataSeries[] temp = new DataSeries[1] { waveletDeRe[i] };
                mergeData.Add(temp);
            }
            return mergeData;
        }

        /// <summary>
        /// The first group holds the source. Each proportion series becomes n-1 points at the
        /// midpoints of consecutive X values, keeping the left point's Y, with Min and Max set to
        /// the first and last original X. For example, X 0, 2, 4 with Y a, b, c gives (1,a) and
        /// (3,b) with Min 0 and Max 4.
        /// </summary>
        private List<CubeDataSeriesArray> MergeForProportionCharts(DataSeries source, DataSeries[] proportion)
        {
            List<CubeDataSeriesArray> mergeData = new List<CubeDataSeriesArray>();
            CubeDataSeriesArray sSourceData = new CubeDataSeriesArray();
            sSourceData.Add(source);
            mergeData.Add(sSourceData);
            for (int i = 0; i < proportion.Length; i++)
            {
                DataSeries sProportionData = new DataSeries();
                sProportionData = new DataSeries();
                sProportionData.Legend = proportion[i].Legend;
                sProportionData.Unit = proportion[i].Unit;
                List<XY2> lstXY = proportion[i].DataPoints;
                List<XY2> _temp = new List<XY2>();
                for (int k = 0; k < lstXY.Count - 1; k++)
                {
                    double xLength = lstXY[k].X + (lstXY[k + 1].X - lstXY[k].X) / 2;
                    _temp.Add(new XY2(xLength, lstXY[k].Y));
                }
                sProportionData.DataPoints.AddRange(_temp);
                CubeDataSeriesArray sProportionChartArr = new CubeDataSeriesArray();
                // Reading lstXY[0] needs at least one point; a single point gives no bars but sets
                // Min equal to Max.
                sProportionChartArr.Min = lstXY[0].X;
                sProportionChartArr.Max = lstXY[lstXY.Count - 1].X;
                sProportionChartArr.Add(sProportionData);
                mergeData.Add(sProportionChartArr);
            }
            return mergeData;
        }

        /// <summary>
        /// Matches names exactly and case-sensitively. A null, empty or unknown name returns db1,
        /// and "haar" and "db1(harr)" map to different members.
        /// </summary>
        private WaveFilter Translate(String filterName)
        {
            if (String.IsNullOrEmpty(filterName))
            {
                return WaveFilter.db1;
            }
            switch (filterName)
            {
                case "haar":
                    return WaveFilter.haar;
                case "db1(harr)":
                    return WaveFilter.db1;
                case "db2":
                    return WaveFilter.db2;
                case "db3":
                    return WaveFilter.db3;
                case "db4":
                    return WaveFilter.db4;
                case "db5":
                    return WaveFilter.db5;
                case "db6":
                    return WaveFilter.db6;
                case "db7":
                    return WaveFilter.db7;
                case "db8":
                    return WaveFilter.db8;
                case "db9":
                    return WaveFilter.db9;
                case "sym2":
                    return WaveFilter.sym2;
                case "sym3":
                    return WaveFilter.sym3;
                case "sym4":
                    return WaveFilter.sym4;
                case "sym5":
                    return WaveFilter.sym5;
                case "sym6":
                    return WaveFilter.sym6;
                case "sym7":
                    return WaveFilter.sym7;
                case "sym8":
                    return WaveFilter.sym8;
                case "coif1":
                    return WaveFilter.coif1;
                case "coif2":
                    return WaveFilter.coif2;
                case "coif3":
                    return WaveFilter.coif3;
                case "coif4":
                    return WaveFilter.coif4;
                case "coif5":
                    return WaveFilter.coif5;
                case "bior1_3":
                    return WaveFilter.bior1_3;
                case "bior1_5":
                    return WaveFilter.bior1_5;
                case "bior2_2":
                    return WaveFilter.bior2_2;
                case "bior2_4":
                    return WaveFilter.bior2_4;
                case "bior2_6":
                    return WaveFilter.bior2_6;
                case "bior3_3":
                    return WaveFilter.bior3_3;
                case "bior3_5":
                    return WaveFilter.bior3_5;
                case "bior3_7":
                    return WaveFilter.bior3_7;
                case "bior4_4":
                    return WaveFilter.bior4_4;
                case "bior9_7":
                    return WaveFilter.bior9_7;
                default:
                    return WaveFilter.db1;
            }
        }
        
        /// <summary>
        /// Writes the noise export to the file chosen in the save dialog: two header cells in row
        /// 1, then the data from row 2. Any error is logged, and the finally block closes and
        /// disposes Excel whether or not the save succeeded.
        /// </summary>
        private void SaveData()
        {
            FenbeVel.WpfUtil.SaveFile(ObdeVio.moduleargs.SystemEventID.EVENTID_EXPORTDATA, "", (fileName) =>
            {
                try
                {
                    MSOffice.MSExcel.Create(false);
                    MSOffice.MSExcel.SetHeader(1, 2);
                    MSOffice.MSExcel.SetCellValue(1, 1, ObdeVio.MultiLanguage.GetText(529));
                    MSOffice.MSExcel.SetCellValue(1, 2, ObdeVio.MultiLanguage.GetText(420));

                    object[,] exportData = waveletData.GetExportNoiseData();
                    // Length counts every element of the two-dimensional array, so halving it
                    // gives the row count for the two columns; for example, 1000 elements give 500
                    // rows.
                    MSOffice.MSExcel.SetRangeValue(2, 1, exportData.Length / 2, 2, exportData);
                    exportData = null;
                    MSOffice.MSExcel.Save(fileName);
                }
                catch(Exception ex)
                { 
                    ObdeVio.Utility.WriteLog(String.Format("SaveData in WaveletChat Error\t{0}\r\n{1}", ex.Message, ex.StackTrace));
                }
                finally
                {
                    MSOffice.MSExcel.Close();
                    MSOffice.MSExcel.Dispose();
                }
            }, ObdeVio.moduleargs.SystemEventID.EVENTID_EXPORTWORDPICTURE, true);
        }
    }

    #region ZF
    /// <summary>
    /// Settings read by the ZF command. Each setter raises a change notification only when the
    /// value actually changes.
    /// </summary>
    public class ZFInfo : ObdeVio.NotifyPropertyChanged
    {
        private int _signalType;
        public int SignalType
        {
            get
            { return _signalType; }
            set
            {
                if (value != _signalType)
                {
                    _signalType = value;
                    OnPropertyChanged("SignalType");
                }
            }
        }

        private int _statLevel;
        public int StatLevel
        {
            get
            { return _statLevel; }
            set
            {
                if (value != _statLevel)
                {
                    _statLevel = value;
                    OnPropertyChanged("StatLevel");
                }
            }
        }

        private int _operateType;
        public int OperateType
        {
            get
            { return _operateType; }
            set
            {
                if (value != _operateType)
                {
                    _operateType = value;
                    OnPropertyChanged("OperateType");
                }
            }
        }

        private int _showCount;
        public int ShowCount
        {
            get
            { return _showCount; }
            set
            {
                if (value != _showCount)
                {
                    _showCount = value;
                    OnPropertyChanged("ShowCount");
                }
            }
        }
    }

    /// <summary>
    /// Wraps one signal for binding. Its setter raises OutSignal on every assignment, even of the
    /// same value; the assignment in the constructor runs before any handler can be attached.
    /// </summary>
    public class WpfOutSignal : System.ComponentModel.INotifyPropertyChanged
    {
        private Algorithm.Signal _OutSignal;
        public Algorithm.Signal OutSignal
        {
            get
            { return _OutSignal; }
            set
            {
                _OutSignal = value;
                this.OnPropertyChanged("OutSignal");
            }
        }
        public WpfOutSignal(Algorithm.Signal outSiganl)
        {
            this.OutSignal = outSiganl;
        }
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
    #endregion

    #region NoiseFall
    /// <summary>
    /// Noise statistics for binding: one flag and six values. The doubles are compared with !=, so
    /// assigning NaN over NaN still raises a notification, because NaN never equals itself.
    /// </summary>
    public class NoiseFallInfo : ObdeVio.NotifyPropertyChanged
    {
        private bool _hasFrequency;
        /// <summary>
        /// 是否有统计频率项
        /// </summary>
        public bool HasFrequency
        {
            get { return _hasFrequency; }
            set
            {
                if (!value.Equals(_hasFrequency))
                {
                    _hasFrequency = value;
                    this.OnPropertyChanged("HasFrequency");
                }
            }
        }

        private double _value1;
        public double Value1
        {
            get
            { return _value1; }
            set
            {
                if (value != _value1)
                {
                    _value1 = value;
                    OnPropertyChanged("Value1");
                }
            }
        }

        private double _value2;
        public double Value2
        {
            get
            { return _value2; }
            set
            {
                if (value != _value2)
                {
                    _value2 = value;
                    OnPropertyChanged("Value2");
                }
            }
        }

        private double _value3;
        public double Value3
        {
            get
            { return _value3; }
            set
            {
                if (value != _value3)
                {
                    _value3 = value;
                    OnPropertyChanged("Value3");
                }
            }
        }

        private double _value4;
        public double Value4
        {
            get
            { return _value4; }
            set
            {
                if (value != _value4)
                {
                    _value4 = value;
                    OnPropertyChanged("Value4");
                }
            }
        }

        private double _value5;
        public double Value5
        {
            get
            { return _value5; }
            set
            {
                if (value != _value5)
                {
                    _value5 = value;
                    OnPropertyChanged("Value5");
                }
            }
        }

        private double _value6;
        public double Value6
        {
            get
            { return _value6; }
            set
            {
                if (value != _value6)
                {
                    _value6 = value;
                    OnPropertyChanged("Value6");
                }
            }
        }
    }
    #endregion
}
