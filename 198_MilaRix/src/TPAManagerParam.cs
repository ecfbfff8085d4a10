/*
 * Holds the shared state of a transfer path analysis: the left-side reference and response signal
 * lists, the right-side target and GongKuang tables, and the lists of load-computation and
 * transfer-analysis results. GetGuanXiData turns the frames of each GongKuang into a matrix of
 * complex spectra, one row per reference signal and one column per frame-direction route.
 * GetAmpliPhaseData then converts analysis results into amplitude and phase curves through the
 * DradaVia calls. The curves come out as the target drive first, then the summed route, then each
 * selected path. CreatListSignal turns those curves back into FFT signals for display. The
 * spectral line count used throughout is the analysis block size divided by 2.56, plus one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Algorithm;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Display;
using Microsoft.Win32;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using MultiLanguage = ObdeVio.MultiLanguage;



namespace MilaRix
{
    /// <summary>
    /// Built once and filled by the UI. Results are kept apart from inputs, so ClearResultDatas can
    /// drop computed data while keeping the tables that produce it.
    /// </summary>
    public class TPAManagerParam
    {
        //主菜单对象
        public IProject m_Project;
        /// <summary>
        /// Neither field is read in this class; the constructor sets selectmethod to 0, and
        /// selectdb keeps the int default of 0.
        /// </summary>
        public int selectmethod;
        public int selectdb;
        /***************************左侧***************************/
        //FileName
        public string FileName;
        //TPA所有列表的数据数组
        public List<Headparam> m_Headparam;
        /// <summary>
        /// Bound collections, so adding or removing items notifies the UI. GetLoadSignals copies
        /// from a list of this type into lstLoadSignals.
        /// </summary>
        public ObservableCollection<WpfAddTargetParam> m_listReferenceSignals;
        public ObservableCollection<WpfAddTargetParam> m_listPinXiangSignals;
        //读取的Source信号
        public List<Signal> m_listCanSelectSignals;
        /***************************右侧***************************/
        //BP导入页面TPA所有列表的数据数组
        public List<List<WpfAddTPATargetParam>> m_ListTPAGongKuangs;
        //输入导入界面Source数据List
        public List<WpfInputSignalParam> m_lstInputSignals;
        //荷载计算所有数据的List
        public List<Signal> lstLoadSignals;
        /// <summary>
        /// Current selection in the target, GongKuang and load panels, starting at index 0, 0 and a
        /// null frame name.
        /// </summary>
        public SelectIndex m_SelectIndex;
        /// <summary>
        /// Maps an FFT signal to the file name that ShowSignalName puts in front of its display
        /// name; a signal with no entry gets an empty prefix.
        /// </summary>
        public Dictionary<Signal, string> m_dictFFTFileName;
        //荷载计算结果
        public List<LoadComputeResulst> m_lstLoadComputeResulst;
        //传递响应分析的所有数据的List
        public List<WpfAnalysisParam> m_lstWpfAnalysisParam;
        //传递响应分析的结果List
        public List<AnalysisResulst> m_lstAnalysisResulst;
        /// <summary>
        /// Allocates every list as empty so the Clear and lookup methods can run before any data is
        /// loaded.
        /// </summary>
        public TPAManagerParam()
        {
            m_Project = null;
            FileName = "";
            m_Headparam = new List<Headparam>();
            m_listReferenceSignals = new ObservableCollection<WpfAddTargetParam>();
            m_listPinXiangSignals = new ObservableCollection<WpfAddTargetParam>();
            m_listCanSelectSignals = new List<Signal>();
            m_ListTPAGongKuangs = new List<List<WpfAddTPATargetParam>>();
            m_lstInputSignals = new List<WpfInputSignalParam>();
            lstLoadSignals = new List<Signal>();
            m_lstLoadComputeResulst = new List<LoadComputeResulst>();
            m_lstAnalysisResulst = new List<AnalysisResulst>();
            this.m_lstWpfAnalysisParam = new List<WpfAnalysisParam>();
            selectmethod = 0;
            m_SelectIndex = new SelectIndex();
            m_dictFFTFileName = new Dictionary<Signal, string>();


        }

        //清空计算的所有结果数据
        public void ClearResultDatas()
        {
            // Only computed output is cleared; the input tables and m_dictFFTFileName are left
            // untouched.
            m_lstLoadComputeResulst.Clear();
            m_lstWpfAnalysisParam.Clear();
            m_lstAnalysisResulst.Clear();

        }

        //清上所有的列表数据
        public void ClearAllListDatas()
        {
            // Clears input lists and, through ClearResultDatas, the results too. FileName,
            // m_SelectIndex and m_dictFFTFileName are not reset.
            this.m_Headparam.Clear();
            this.m_listReferenceSignals.Clear();
            this.m_listPinXiangSignals.Clear();
            this.m_listCanSelectSignals.Clear();
            this.m_ListTPAGongKuangs.Clear();
            this.m_lstInputSignals.Clear();
            this.lstLoadSignals.Clear();
            ClearResultDatas();
        }



        /// <summary>
        /// Replaces the whole list rather than appending. Signals are kept in the order of lst, and
        /// duplicates are kept as well.
        /// </summary>
        public void GetLoadSignals(ObservableCollection<WpfAddTargetParam> lst)
        {
            lstLoadSignals.Clear();
            foreach (WpfAddTargetParam item in lst)
            {
                lstLoadSignals.Add(item.Signal);
            }
        }
        //获取右侧工况名称列表
        public List<string> GetGongKuang(int idx)
        {
            // idx must be a valid index into m_Headparam. The names are returned in the order of
            // m_ListHeadGongKuangs.
            List<HeadLisGongKuangParam> lis = m_Headparam[idx].m_ListHeadGongKuangs;
            List<string> lis1 = new List<string>();
            foreach (HeadLisGongKuangParam item in lis)
            {
                lis1.Add(item.m_HeadGongKuangName);
            }

            return lis1;
        }

        //获取输出值
        public fcomplex[] GetComplexData(Signal m_signal)
        {
            // The line count comes from the block size: 1024 / 2.56 = 400, plus one gives 401.
            // Each line needs a real and an imaginary float.
            int iCount = (int)(m_signal.GetAnalysisBlockSize() / 2.56 + 1);
            fcomplex[] m_pdH = new fcomplex[iCount];
            float[] m_pfFloatData = null;
            float[] m_pfTimeData = null;
            int nRead = m_signal.ReadBlockDataFromFile(0, 0, iCount, ref m_pfFloatData, ref m_pfTimeData);
            // The file data is expected to be interleaved re, im pairs, so its length must be
            // exactly twice the line count. On a mismatch a message is shown and the returned
            // array keeps its default zero values.
            if (m_pfFloatData.Length != iCount * 2)
            {
                MessageBox.Show("获取信号输出数据异常！");
            }
            else
            {
                if (nRead > 0)
                {
                    for (int i = 0; i < iCount; i++)
                    {
                        m_pdH[i].re = m_pfFloatData[i * 2];
                        m_pdH[i].im = m_pfFloatData[i * 2 + 1];
                    }
                }
            }
            return m_pdH;
        }

        //获取信号输出数据
        public float[] GetSignalFloatData(Signal m_signal)
        {
            // Uses the same line count as GetComplexData, but hands back the raw interleaved float
            // array. DradaVia consumes it in that form.
            int m_pdSize = (int)(m_signal.GetAnalysisBlockSize() / 2.56 + 1);
            float[] m_pfFloatData = null;
            float[] m_pfTimeData = null;
            m_signal.ReadBlockDataFromFile(0, 0, m_pdSize, ref m_pfFloatData, ref m_pfTimeData);
            // A length mismatch only shows a message; the array is still returned as read.
            if (m_pfFloatData.Length != m_pdSize*2)
            {
                MessageBox.Show("获取信号输出数据异常！");
            }
            return m_pfFloatData;
        }



        /// <summary>
        /// For each GongKuang, rebuilds m_GuanXiResult with one entry per route and
        /// m_GuanXiDataParam with one row per distinct reference signal. Each row holds one
        /// GuanXiData per route, in route order.
        /// </summary>
        public void GetGuanXiData()
        {
            foreach (Headparam hp in this.m_Headparam)
            {
                foreach (HeadLisGongKuangParam hlg in hp.m_ListHeadGongKuangs)
                {
                    List<Signal> m_referenceSignal = new List<Signal>();
                    // GetRouteName adds a reference signal for every item it visits in a named
                    // frame, so whenever a route exists the signal list is non-empty. That is why
                    // [0] below is reached only when at least one signal exists.
                    List<string> m_RouteName = this.GetRouteName(hlg.m_ListHeadFrame, out m_referenceSignal);
                    hlg.m_GuanXiDataParam = new List<GuanXiDataParam>();
                    hlg.m_GuanXiResult = new List<GuanXiResult>();
                    foreach (string name in m_RouteName)
                    {
                        GuanXiResult gx = new GuanXiResult();
                        gx.LoadName = name;
                        // Drops the last two characters, which GetRouteName adds as "-" plus a
                        // one-character direction. For example "F1-X" gives "F1".
                        gx.FrameName = name.Remove(name.Length - 2);
                        // Sample frequency and line count for every route of this GongKuang come
                        // from the first reference signal only.
                        gx.Frequency = m_referenceSignal[0].GetSampleFreq();
                        gx.SpecLines = (int)(m_referenceSignal[0].GetAnalysisBlockSize() / 2.56 + 1);
                        hlg.m_GuanXiResult.Add(gx);
                    }
                    // Runs after the result list is filled, so the route order in both lists is
                    // the same.
                    for (int i = 0; i < m_referenceSignal.Count; i++)
                    {
                        GuanXiDataParam gp = new GuanXiDataParam();
                        int m_pdSize = (int)(m_referenceSignal[i].GetAnalysisBlockSize() / 2.56 + 1);
                        List<GuanXiData> m_lstGuanXiData = new List<GuanXiData>();
                        foreach (string Route in m_RouteName)
                        {
                            GuanXiData grd = new GuanXiData();
                            grd.m_LoadName = Route;
                            // Starts as a zero-filled array with b_isExist left false. A cell
                            // stays that way when no frame item pairs this reference signal with
                            // this route.
                            grd.m_pdH = new fcomplex[m_pdSize];
                            foreach (HeadListFrame frame in hlg.m_ListHeadFrame)
                            {
                                foreach (WpfAddTargetParam item in frame.m_datagridParam)
                                {
                                    // The route is matched against item.LoadName, not against the
                                    // frame-Direction string that built it, so a cell is filled
                                    // only when LoadName equals one of those route names. If
                                    // several items match, the last one read wins.
                                    if (item.Signal == m_referenceSignal[i] && Route == item.LoadName)
                                    {
                                        grd.m_pdH = GetComplexData(item.PingXiangSignal);
                                        grd.b_isExist = true;
                                    }
                                }
                            }
                            m_lstGuanXiData.Add(grd);
                        }
                        gp.m_lstGuanXiData = m_lstGuanXiData;
                        gp.m_ReferenceName = ShowSignalName(m_referenceSignal[i], true);
                        gp.m_RefSignal = m_referenceSignal[i];
                        hlg.m_GuanXiDataParam.Add(gp);
                    }
                }

            }
        }


        /// <summary>
        /// Walks the frames in order and collects unique "frame-Direction" names plus the distinct
        /// reference signals. Frames with a null name are skipped entirely.
        /// </summary>
        private List<string> GetRouteName(List<HeadListFrame> m_HeadListFrame, out List<Signal> m_referenceSignal)
        {
            List<string> RouteName = new List<string>();
            m_referenceSignal = new List<Signal>();
            foreach (HeadListFrame frame in m_HeadListFrame)
            {
                if (frame.m_HeadFrameName != null)
                {
                    foreach (WpfAddTargetParam item in frame.m_datagridParam)
                    {
                        string name = frame.m_HeadFrameName + "-" + item.Direction;
                        // Items with an empty Direction add no route but still add their signal
                        // below. An identical name coming from a second item is kept once.
                        if ((!String.IsNullOrEmpty(item.Direction)) && !RouteName.Contains(name))
                        {
                            RouteName.Add(name);
                        }
                        // Uses List.Contains, so duplicates are removed by the signal's equality
                        // and first-seen order is kept.
                        if (!m_referenceSignal.Contains(item.Signal))
                        {
                            m_referenceSignal.Add(item.Signal);
                        }
                    }
                }


            }
            return RouteName;
        }

        //获取当前目标下工况下某个荷载的荷载计算结果
        public List<LoadComputeResulst> GetLoadComputeResult(string target, string gongkuang, string frame)
        {
            // Linear scan that returns every result whose target, GongKuang and load name all
            // match; no match gives an empty list.
            List<LoadComputeResulst> lst = new List<LoadComputeResulst>();
            foreach (LoadComputeResulst item in this.m_lstLoadComputeResulst)
            {
                if (item.GetTargetName() == target && item.GetGongKuangName() == gongkuang && item.GetLoadName() == frame)
                {
                    lst.Add(item);
                }
            }
            return lst;
        }

        //获取当前目标下工况的传递分析参数
        public List<WpfAnalysisParam> GetWpfAnalysisParam(string target, string gongkuang)
        {
            // Same filter on target and GongKuang only; the overload below adds LoadComputeName as
            // a third key.
            List<WpfAnalysisParam> lst = new List<WpfAnalysisParam>();
            foreach (WpfAnalysisParam item in this.m_lstWpfAnalysisParam)
            {
                if ((item.SelectTarget == target) && (item.SelectGongKuang == gongkuang))
                {
                    lst.Add(item);
                }
            }
            return lst;
        }

        //获取当前目标下工况下某个荷载的传递分析参数
        public List<WpfAnalysisParam> GetWpfAnalysisParam(string target, string gongkuang, string frame)
        {
            List<WpfAnalysisParam> lst = new List<WpfAnalysisParam>();
            foreach (WpfAnalysisParam item in this.m_lstWpfAnalysisParam)
            {
                if ((item.SelectTarget == target) && (item.SelectGongKuang == gongkuang) && (item.LoadComputeName == frame))
                {
                    lst.Add(item);
                }
            }
            return lst;
        }

        //获取某个目标和工况下的传递分析结果
        public List<AnalysisResulst> GetAnalysisResulst(string target, string gongkuang)
        {
            // Returns all analysis results for the pair, in their stored order. GetAmpliPhaseData
            // takes a list like this as input.
            List<AnalysisResulst> lst = new List<AnalysisResulst>();
            foreach (AnalysisResulst item in this.m_lstAnalysisResulst)
            {
                if (item.GetTargetName() == target && item.GetGongKuangName() == gongkuang)
                {
                    lst.Add(item);
                }
            }
            return lst;
        }

        /// <summary>
        /// Inverts the line formula to get the block length, then spaces the points at
        /// frequency/length. With 401 lines and 2048 Hz: (400 × 2.56) = 1024, so the step is 2 Hz
        /// and the axis runs 0, 2, ... 800.
        /// </summary>
        private float[] GetXDatas(int dataCount, float frequency)
        {
            float[] xDatas = new float[dataCount];
            Int64 dataLength = (Int64)((dataCount - 1) * 2.56);
            float pfDeltaF = frequency / dataLength;
            for (int i = 0; i < dataCount; i++)
            {
                xDatas[i] = i * pfDeltaF;
            }
            return xDatas;
        }


        //计算目标点响应输出与所选路径的各自幅值和相位
        public List<TPAGraphData> GetAmpliPhaseData(string target, string gongkuang, List<AnalysisResulst> m_lstParam, bool isdb, ref string unit)
        {

            // The order of the returned list is fixed: index 0 is the target drive, 1 is the
            // summed route, and 2 onward are the entries of m_lstParam. Callers index the curves
            // by position.
            List<TPAGraphData> lstdata = new List<TPAGraphData>();
            bool isSuccess = true;
            if (m_lstParam.Count < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(50033));
                return lstdata;
            }
            // Line count and frequency are taken from the first result only. Every entry in
            // m_lstParam must have at least this many lines, because HeChengRoute and the DradaVia
            // calls index up to m_pdSize.
            int m_pdSize = m_lstParam[0].GetSpecLines();
            float sampleFreq = m_lstParam[0].GetFrequency();
            #region 目标点驱动
            // Only this call can set unit, to the target signal's unit or "dB". If it fails, unit
            // keeps the caller's value.
            lstdata.Add(GetTargetDriver(target, gongkuang, isdb, ref unit));
            #endregion

            #region 合成路径
            lstdata.Add(HeChengRoute(m_lstParam, isdb));
            #endregion

            #region 已选路径
            foreach (AnalysisResulst item in m_lstParam)
            {
                TPAGraphData data = new TPAGraphData();
                data.m_Frequency = sampleFreq;
                data.m_SpecLines = m_pdSize;
                data.xDatas = GetXDatas(m_pdSize, sampleFreq);
                data.m_Name = item.GetRouteName();
                data.yDatas = new float[m_pdSize];
                data.xiangweiData = new float[m_pdSize];
                data.InspireData = new float[m_pdSize];

                if (!isdb)
                {
                    // The && short-circuits. After the first failed call, every later DradaVia call
                    // in this loop is skipped and those arrays stay all zeros. One failure
                    // therefore also blanks every path after it.
                    isSuccess = isSuccess && DradaVia.tpa_GetAmpliPhase(m_pdSize, item.GetpdFloatAnalysisForce(), data.yDatas, data.xiangweiData);
                    data.xiangweiAngle = GetXiangWeiAngle(data.xiangweiData);
                    isSuccess = isSuccess && DradaVia.tpa_GetAmpliPhase(m_pdSize, item.GetpdFloatLoadForce(), data.InspireData, new float[m_pdSize]);
                }
                else
                {
                    isSuccess = isSuccess && DradaVia.tpa_GetAmpliPhaseDB(m_pdSize, item.GetpdFloatAnalysisForce(), data.yDatas, data.xiangweiData);
                    data.xiangweiAngle = GetXiangWeiAngle(data.xiangweiData);
                    isSuccess = isSuccess && DradaVia.tpa_GetAmpliPhaseDB(m_pdSize, item.GetpdFloatLoadForce(), data.InspireData, new float[m_pdSize]);
                }
                lstdata.Add(data);
            }
            #endregion

            #region 计算成功提示语
            // isSuccess reflects only the per-path DradaVia calls. GetTargetDriver and
            // HeChengRoute report their own failures with separate messages.
            if (isSuccess)
            {
                MessageBox.Show(MultiLanguage.GetText(50034));
            }
            else
            {
                MessageBox.Show(MultiLanguage.GetText(50035));
            }
            #endregion

            return lstdata;
        }

        //计算合成路径幅值和相位
        private TPAGraphData HeChengRoute(List<AnalysisResulst> m_lstParam, bool isdb)
        {
            TPAGraphData lst = new TPAGraphData();
            lst.m_Name = MultiLanguage.GetText(50036);
            int m_pdSize = m_lstParam[0].GetSpecLines();
            float sampleFreq = m_lstParam[0].GetFrequency();
            lst.m_Frequency = sampleFreq;
            lst.m_SpecLines = m_pdSize;
            lst.xDatas = GetXDatas(m_pdSize, sampleFreq);
            lst.yDatas = new float[m_pdSize];
            lst.xiangweiData = new float[m_pdSize];
            lst.InspireData = new float[m_pdSize];
            float[] Fvalue = new float[m_pdSize * 2];
            for (int i = 0; i < m_pdSize; i++)
            {
                foreach (AnalysisResulst item in m_lstParam)
                {
                    // Every entry's GetpdAnalysisForce array must have at least m_pdSize items.
                    // The getter is called twice per entry per line.
                    Fvalue[2 * i] += item.GetpdAnalysisForce()[i].re;
                    Fvalue[2 * i + 1] += item.GetpdAnalysisForce()[i].im;
                }
            }

            // Failure shows a message and leaves the phase angle unset, while the amplitude arrays
            // keep whatever DradaVia wrote.
            if (!isdb)
            {
                if (!DradaVia.tpa_GetAmpliPhase(m_pdSize, Fvalue, lst.yDatas, lst.xiangweiData))
                {
                    MessageBox.Show(MultiLanguage.GetText(50038));
                }
                else
                {
                    lst.xiangweiAngle = GetXiangWeiAngle(lst.xiangweiData);
                }

            }
            else
            {
                if (!DradaVia.tpa_GetAmpliPhaseDB(m_pdSize, Fvalue, lst.yDatas, lst.xiangweiData))
                {
                    MessageBox.Show(MultiLanguage.GetText(50039));
                }
                else
                {
                    lst.xiangweiAngle = GetXiangWeiAngle(lst.xiangweiData);
                }
            }
            return lst;
        }

        //获取目标点驱动幅值和相位

        private TPAGraphData GetTargetDriver(string target, string gongkuang, bool isdb, ref string unit)
        {
            TPAGraphData lst = new TPAGraphData();
            lst.m_Name = MultiLanguage.GetText(50037);
            // Scans every target row of every GongKuang table. If more than one row matches, the
            // last match overwrites the result. If none matches, only m_Name is set and the data
            // arrays stay null.
            foreach (List<WpfAddTPATargetParam> item in this.m_ListTPAGongKuangs)
            {
                foreach (WpfAddTPATargetParam ta in item)
                {
                    // Line count and axis come from this target's own signal, not from the
                    // analysis results, so they can differ from the path curves.
                    if (ta.TargetName == target && ta.GongKuangName == gongkuang)
                    {
                        Signal m_signal = ta.SelectedSignal;
                        int m_pdSize = (int)(m_signal.GetAnalysisBlockSize() / 2.56 + 1);
                        float sampleFreq = m_signal.GetSampleFreq();
                        lst.m_Frequency = sampleFreq;
                        lst.m_SpecLines = m_pdSize;
                        lst.xDatas = GetXDatas(m_pdSize, sampleFreq);
                        lst.yDatas = new float[m_pdSize];
                        lst.xiangweiData = new float[m_pdSize];
                        lst.InspireData = new float[m_pdSize];
                        float[] Fvalue = GetSignalFloatData(m_signal);

                        if (!isdb)
                        {
                            if (!DradaVia.tpa_GetAmpliPhase(m_pdSize, Fvalue, lst.yDatas, lst.xiangweiData))
                            {
                                MessageBox.Show(MultiLanguage.GetText(50038));
                            }
                            else
                            {
                                unit = m_signal.GetUnit();
                                lst.xiangweiAngle = GetXiangWeiAngle(lst.xiangweiData);
                            }
                        }
                        else
                        {
                            if (!DradaVia.tpa_GetAmpliPhaseDB(m_pdSize, Fvalue, lst.yDatas, lst.xiangweiData))
                            {
                                MessageBox.Show(MultiLanguage.GetText(50039));
                            }
                            else
                            {
                                unit = "dB";
                                lst.xiangweiAngle = GetXiangWeiAngle(lst.xiangweiData);
                            }
                        }
                    }
                }
            }


            return lst;
        }

        //获取相位
        private float[] GetXiangWeiAngle(float[] xiangweiData)
        {
            float[] _xiangweiAngle = new float[xiangweiData.Length];

            for (int i = 0; i < xiangweiData.Length; i++)
            {
                // The phase data is treated as radians: it is converted to degrees and wrapped
                // into −180..180. For example 3.5 rad is about 200.5°, which wraps to about
                // −159.5°; exactly ±180 stays as is.
                _xiangweiAngle[i] = (float)(xiangweiData[i] * 180 / Math.PI);
                while (_xiangweiAngle[i] > 180)
                {
                    _xiangweiAngle[i] -= 360;
                }
                while (_xiangweiAngle[i] < -180)
                {
                    _xiangweiAngle[i] += 360;
                }
            }
            return _xiangweiAngle;
        }
        //根据计算的幅值和相位创建信号
        public List<Signal> CreatListSignal(List<TPAGraphData> lstgraphdata, string yUnit, bool isxiangweiangle)
        {
            // Makes one signal per curve, in the same order, and all of them share yUnit. The flag
            // picks which array each curve hands over.
            List<Signal> lstout = new List<Signal>();
            Signal sig = null;
            foreach (TPAGraphData item in lstgraphdata)
            {
                if (isxiangweiangle)
                {
                    sig = CreateSignal(item.m_Frequency, item.m_Name, item.m_SpecLines, yUnit, isxiangweiangle, item.xiangweiAngle);
                }
                else
                {
                    sig = CreateSignal(item.m_Frequency, item.m_Name, item.m_SpecLines, yUnit, isxiangweiangle, item.yDatas);
                }

                lstout.Add(sig);
            }
            return lstout;
        }

        /// <summary>
        /// Creates an in-memory FFT signal of blockCount lines that is filled from data rather than
        /// read from a file.
        /// </summary>
        private Signal CreateSignal(float sampleFreq, string signalName,
        int blockCount, string yUnit, bool isxiangweiangle, float[] data)
        {
            Signal m_Signal = new FFTSignal();
            m_Signal.GetAttri().m_StateValid = 0;
            FFTAttri _Attri = m_Signal.GetAttri() as FFTAttri;
            _Attri.m_nType = 1;
            // Random.Next(0, 20) gives an index from 0 to 19, so each signal takes one of 20
            // default colors at random.
            m_Signal.SetColor(GraphAttribute.GetDefaultColor(random.Next(0, 20)).ToArgb());
            m_Signal.SetUnit(yUnit);
            m_Signal.SetSampleFreq(sampleFreq, 1); 	//设置sample frequency后会决定其环境（子结构）

            m_Signal.ChangeSignalName(signalName);

            if (isxiangweiangle)
            {
                // The fixed ±180 range matches the wrapping done in GetXiangWeiAngle; amplitude
                // curves get ±10000 instead.
                m_Signal.SetMaxMinCoordValue(180, -180);	//设置信号坐标区域
            }
            else
            {
                m_Signal.SetMaxMinCoordValue(10000, -10000);	//设置信号坐标区域
            }
            // Turns lines back into points: (401 − 1) × 2.56 = 1024. This is set after the sample
            // frequency, as the existing comment requires.
            m_Signal.SetAnalysisBlockSize((int)((blockCount - 1) * 2.56f)); 	//设置数据点数后会决定保留缓冲的大小及模糊度
            m_Signal.SetDataBuffer(new DataBuffer(1));
            m_Signal.SetSerialNumber(new Guid().ToString());
            m_Signal.SetOnLineStatus(false);
            m_Signal.ChangeReadType(true);
            m_Signal.Reset();
            // Filling comes after Reset, since FillData calls ResetBuffer and then writes into the
            // cleared buffer.
            FillData(m_Signal, blockCount, data);


            return m_Signal;
        }

        private void FillData(Signal m_Signal, int blockCount, float[] data)
        {
            // Clearing first means a null or empty data array leaves an empty buffer, with no
            // data-changed event fired.
            m_Signal.ResetBuffer();
            if (data == null || data.Length <= 0)
            {
                return;
            }
            // Builds the same frequency axis as GetXDatas, but reads the frequency back from the
            // signal set in CreateSignal.
            int pointCount = (int)((blockCount - 1) * 2.56);
            float[] pdXValue;
            pdXValue = new float[blockCount];
            float pfDeltaF = m_Signal.GetSampleFreq() / (pointCount);
            for (int i = 0; i < blockCount; i++)
            {
                pdXValue[i] = i * pfDeltaF;
            }
            m_Signal.SaveBlockDataToBuffer(0, blockCount, data, pdXValue, false, false);

            m_Signal.FireDataChangedEvent(false);
        }
        //获取点击数据列表的详细数据值
        public List<WpfLeftGraphParam> GetWpfLeftGraphData(int n, List<TPAGraphData> tpaData)
        {
            List<WpfLeftGraphParam> lst = new List<WpfLeftGraphParam>();
            if (tpaData.Count > 0)
            {
                for (int i = 0; i < tpaData.Count; i++)
                {
                    WpfLeftGraphParam wlp = new WpfLeftGraphParam();
                    // n is a spectral line index and must be inside every curve's arrays. The
                    // frequency cell of every row is taken from the first curve's axis.
                    wlp.m_FrequencyValue = tpaData[0].xDatas[n].ToString();
                    wlp.PathDataName = tpaData[i].m_Name;
                    wlp.ResultData = tpaData[i].yDatas[n].ToString("F4");
                    // This shows the raw phase values that GetXiangWeiAngle converts, not the
                    // wrapped degree values.
                    wlp.XiangWeiData = tpaData[i].xiangweiData[n].ToString("F4");
                    wlp.InspiritData = tpaData[i].InspireData[n].ToString("F4");
                    lst.Add(wlp);

                }
            }


            return lst;
        }

        //验证计算信号的Blocksize大小一致 
        public bool IsSameBlockSize(List<Signal> lstsignal)
        {
            // Compares each signal with the first and stops at the first mismatch, showing one
            // message. An empty list returns true, because the loop never indexes it.
            bool isblocksize = true;
            foreach (Signal item in lstsignal)
            {
                if (item.GetAnalysisBlockSize() != lstsignal[0].GetAnalysisBlockSize())
                {
                    isblocksize = false;
                    MessageBox.Show(MultiLanguage.GetText(50040));
                    break;
                }
            }
            return isblocksize;
        }
        /// <summary>
        /// Shared by every CreateSignal call of this instance, so the colors chosen vary from one
        /// signal to the next.
        /// </summary>
        private Random random = new Random();
        /// <summary>
        /// With isfft set, the name is built from the first source signal. Otherwise at least two
        /// source signals are needed.
        /// </summary>
        public string ShowSignalName(Signal signal, bool isfft)
        {

            string name = "";
            string FileN = "";
            // If there is no entry, FileN ends up null; string concatenation treats it as empty,
            // so the name starts with "-".
            m_dictFFTFileName.TryGetValue(signal, out FileN);
            List<Signal> SourceSignals = signal.GetSourceSignals();

            if (isfft)
            {
                name = FileN + "-" + SourceSignals[0].GetName() + "-" + ModalParam.GetDir(SourceSignals[0].GetDirection(), 0) + "-FFT";
            }

            else
            {
                // Signal details replace names only when both sources have one; if either is
                // empty, both sides use names.
                if (String.IsNullOrEmpty(SourceSignals[0].GetSignalDetail()) || String.IsNullOrEmpty(SourceSignals[1].GetSignalDetail()))
                {
                    name = SourceSignals[0].GetName() + ModalParam.GetDir(SourceSignals[0].GetDirection(), 0) + "-" + SourceSignals[1].GetName() + ModalParam.GetDir(SourceSignals[1].GetDirection(), 0);
                }
                else
                {
                    name = SourceSignals[0].GetSignalDetail() + ModalParam.GetDir(SourceSignals[0].GetDirection(), 0) + "-" + SourceSignals[1].GetSignalDetail() + ModalParam.GetDir(SourceSignals[1].GetDirection(), 0);
                }
            }
            return name;
        }

        //图片保存对话
        public string ImageSavePath()
        {
            // Reads the user's Desktop folder from the Shell Folders key under HKEY_CURRENT_USER
            // and uses it as the dialog's starting folder.
            folders = OpenRegistryPath(Registry.CurrentUser, "/Software/Microsoft/Windows/CurrentVersion/Explorer/Shell Folders");
            string folder = folders.GetValue("Desktop").ToString();
            string path = "";
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = "PNG文件(*.png)|*.png|JPG文件(*.jpg)|*.jpg|BMP文件(*.bmp)|*.bmp|GIF文件(*.gif)|*.gif|TIF文件(*.tif)|*.tif";
            dlg.InitialDirectory = folder;
            // A cancelled dialog returns an empty string, so callers must check for "" before
            // saving.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                path = dlg.FileName;
            }
            return path;
        }

        /// <summary>
        /// Keeps the last key opened by ImageSavePath; it is set on each call.
        /// </summary>
        private RegistryKey folders;
        //找到注册表服务路径
        private RegistryKey OpenRegistryPath(RegistryKey root, string s)
        {
            // Drops the leading "/" and adds a trailing one, so every segment ends in "/". For
            // example "/A/B" becomes "A/B/", which opens A and then B below it.
            s = s.Remove(0, 1) + "/";
            while (s.IndexOf("/") != -1)
            {
                root = root.OpenSubKey(s.Substring(0, s.IndexOf("/")));
                s = s.Remove(0, s.IndexOf("/") + 1);
            }
            return root;
        }
    }

    /// <summary>
    /// Row model for the input signal list. Only IsChecked raises change notifications; SignalName
    /// and Signal do not.
    /// </summary>
    public class WpfInputSignalParam : INotifyPropertyChanged
    {
        public string SignalName
        {
            set;
            get;
        }

        public Signal Signal
        {
            set;
            get;
        }
        public bool IsChecked
        {
            set
            {
                // Notification is raised only on a real change, so setting the same value again
                // does not refresh bindings.
                if (value != isChecked)
                {
                    this.isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
            get
            {
                return isChecked;
            }
        }
        #region Interface Implementations
        private bool isChecked;



        public event PropertyChangedEventHandler PropertyChanged;
        #endregion // Interface Implementations
        void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// Plain holder with no notifications. Both indices start at 0 and FrameSelectName starts as
    /// null.
    /// </summary>
    public class SelectIndex
    {
        //创建目标面板中的目标面板选择索引
        private int targetselect = 0;

        //工况面板选择索引
        private int gongkuangselect = 0;

        //荷载计算的选择索引
        private string frameselectname;

        public int TargetSelect
        {
            get { return targetselect; }
            set { targetselect = value; }
        }
        public int GongKuangSelect
        {
            get { return gongkuangselect; }
            set { gongkuangselect = value; }
        }

        public string FrameSelectName
        {
            get { return frameselectname; }
            set { frameselectname = value; }
        }
    }

    /// <summary>
    /// GXReferenceName notifies on every set, even when the value is unchanged.
    /// </summary>
    public class GuanXiParam : INotifyPropertyChanged
    {
        private string referencename = "00";
        private ObservableCollection<string> isload = new ObservableCollection<string>();
        public string GXReferenceName
        {
            get { return referencename; }
            set
            {
                referencename = value;
                OnPropertyChanged("GXReferenceName");
            }

        }
        /// <summary>
        /// Replacing the collection raises no notification. Adds and removes inside it are reported
        /// by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<string> GXIsLoad
        {
            get { return isload; }
            set
            {
                isload = value;
            }
        }

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
    /// <summary>
    /// Column header model with a default name of "X" and a width of 60. Both properties notify on
    /// every set.
    /// </summary>
    public class GuanXiHeadParam : INotifyPropertyChanged
    {
        private string loadname = "X";
        private double _LoadWidth = 60;
        public string LoadName
        {
            get { return loadname; }
            set
            {
                loadname = value;
                OnPropertyChanged("LoadName");
            }
        }

        public double LoadWidth
        {
            get { return _LoadWidth; }
            set
            {
                _LoadWidth = value;
                OnPropertyChanged("LoadWidth");
            }

        }

        /// <summary>
        /// The name is set before anyone can subscribe, so the notification raised here reaches no
        /// handler.
        /// </summary>
        public static GuanXiHeadParam CreateGuanXiHeadParam(string name)
        {
            GuanXiHeadParam gxhp = new GuanXiHeadParam();
            gxhp.LoadName=name;
            return gxhp;
        }

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
    /// <summary>
    /// One row of the GetGuanXiData matrix: a reference signal, its display name and one GuanXiData
    /// per route, in route order.
    /// </summary>
    public class GuanXiDataParam
    {
        public string m_ReferenceName
        {
            get;
            set;
        }

        public Signal m_RefSignal
        {
            get;
            set;
        }

        public List<GuanXiData> m_lstGuanXiData
        {
            get;
            set;
        }
    }

    /// <summary>
    /// One cell for a reference and route pair. GetGuanXiData sets m_LoadName, m_pdH and b_isExist;
    /// b_isExist is true only when a matching response signal was read.
    /// </summary>
    public class GuanXiData
    {
        public string m_LoadName
        {
            get;
            set;
        }

        public int m_Frequency
        {
            get;
            set;
        }

        public int m_BlockSize
        {
            get;
            set;
        }

        public fcomplex[] m_pdH
        {
            get;
            set;
        }

        public fcomplex[] m_pdLoadForce
        {
            get;
            set;
        }

        public bool b_isExist
        {
            get;
            set;
        }
    }
    /// <summary>
    /// One entry per route of a GongKuang. GetGuanXiData fills the names, frequency and line count,
    /// and leaves ResultData null.
    /// </summary>
    public class GuanXiResult
    {
        public string LoadName
        {
            get;
            set;
        }
        public string FrameName
        {
            get;
            set;
        }
        public float Frequency
        {
            get;
            set;
        }
        public int SpecLines
        {
            get;
            set;
        }

        public fcomplex[] ResultData
        {
            get;
            set;
        }
    }
}
