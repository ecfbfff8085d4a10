/*
 * Holds the settings and per-row chart state of the shear-wave double panel, resolves its four
 * source signals and its trigger signal, and stores all of it as XML in the active run's
 * directory. Init resolves the signals once, then subscribes to active-run changes in analysis
 * mode or to hardware link changes online, and each of these events resolves them again; Dispose
 * removes the same subscription. Changes to a row's depth, a cursor or the row list rewrite the
 * whole file at once, and LoadXml reads it back into the fields and the row list. Two events let
 * the view follow channel visibility and changes to single rows.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Algorithm;

namespace ViewControl
{
    //谐波模块双三角波模块
    public class ShearWaveDoubleModel : ObdeVio.NotifyPropertyChanged
    {
        /// <summary>
        /// Channel IDs 0 to 3 are looked up, one slot each, so after a successful SetSourceSignal
        /// the list holds exactly four entries, some of which may be null.
        /// </summary>
        private const int SourceSignalCount = 4; //固定值，使用4个通道信号

        //数据变化等引起的保存
        private const string ExtraSaveFileName = "shearWaveDouble.xml";

        /// <summary>
        /// Element name of this model inside the JalneTec root of the run file. The control also
        /// registers it as a layout node name.
        /// </summary>
        public const string XML_SHEARWAVEDoubleMODEL = "ShearWaveDoubleModel";
        /// <summary>
        /// SaveLayOut and LoadLayOut both use these element names, so they must stay matched for
        /// files already written to load.
        /// </summary>
        private const string XML_TrigValue = "TrigValue";
        private const string XML_DelayTime = "DelayTime";
        private const string XML_SampleTime = "SampleTime";
        private const string XML_Depth = "Depth";
        private const string XML_Distance = "Distance";
        private const string XML_CalValue = "CalValue";
        private const string XML_ShowChn2 = "ShowChn2";
        private const string XML_ShowChn3 = "ShowChn3";
        private const string XML_TrigPos = "TrigPos";
        private const string XML_AllChartInfo = "AllChartInfo";
        private const string XML_ChartInfo = "ChartInfo";
        private const string XML_SampleFreq = "SampleFreq";

        public Common.IMainController m_MainController;
        public IProject m_Project;
        public ILookupSignal m_OnlineSignalQuery;
        public bool m_IsAnalysis;

        /// <summary>
        /// The signal on channel 3, which is also the fourth source slot; InitAnalysis passes it to
        /// the algorithm as the trigger signal.
        /// </summary>
        public Signal m_TrigSignal;
        public List<Signal> m_lstSourceSignal;

        //SWD
        public int m_nTrigValue;
        public float m_fltDelayTime;
        public float m_fltSampleTime;
        public int m_nDepth;
        public float m_fltDistance;
        public float m_fltCalValue;
        public float m_fltSampleFreq;

        public bool m_bShowChn2;
        public bool m_bShowChn3;

        //触发点的路径位置
        public long m_TrigPos;

        //EachDepth中每一行的参数信息，保存点的位置和深度
        public List<ChartInfo> m_lstChartInfo;

        //剪切波谐波运算集合
        public DHAlgorithm m_ShearWaveAlgorithm;

        //保存采集数据数量
        public int m_nBlockCount;

        //Chn2和Chn3图形的显示状态发生变化时发出通知
        public event Action<bool, bool> ShowChnChanged;

        //每一行相应因素改变时通知
        public event Action<int> AnalysisEachDepthChanged;

        //因深度改变，多一个通知的值
        public bool m_bNeedAddRowChart;

        //记录再次分析状态，用于在数据已经取消通道情况下，再次分析时，数据的发送显示。
        public bool m_bRecal;

        /// <summary>
        /// These defaults hold until LoadXml replaces them. m_fltSampleFreq starts at 0, so
        /// GetAnalysisBlockSize returns 0 until PrepareSample or LoadXml sets a frequency.
        /// </summary>
        public ShearWaveDoubleModel()
        {
            m_nTrigValue = 5;
            m_fltDelayTime = 0.1f;
            m_fltSampleTime = 0.6f;
            m_nDepth = 50;
            m_fltDistance = 1f;
            m_fltCalValue = 0.2f;

            m_bShowChn2 = true;
            m_bShowChn3 = true;

            m_bRecal = false;
            m_lstSourceSignal = new List<Signal>();
            m_lstChartInfo = new List<ChartInfo>();
        }


        public void Init()
        {
            // Signals are resolved before subscribing, so the lists are filled even if no change
            // event ever fires.
            SetSourceSignal();

            if (m_IsAnalysis)
            {
                m_Project.ActiveRunChanged += new EventHandler<EventActiveRunArgs>(m_Project_ActiveRunChanged);
            }

            if (!m_IsAnalysis)
            {
                m_MainController.GetHardWareCtrl().MacLinkChanged += new EventHandler<EventArgs>(StaticGlobal_MacLinkChanged);
            }
        }

        void StaticGlobal_MacLinkChanged(object sender, EventArgs e)
        {
            SetSourceSignal();
        }

        void m_Project_ActiveRunChanged(object sender, EventArgs e)
        {
            SetSourceSignal();
        }

        public void SetSourceSignal()
        {
            List<Signal> allSignal = GetAllSignal();
            // When nothing is found, the current lists are kept rather than cleared, so a run or
            // link change that yields no signals leaves the previous selection in place.
            if (allSignal.Count == 0)
            {
                return;
            }

            m_lstSourceSignal.Clear();
            for (int i = 0; i < SourceSignalCount; i++)
            {
                // Find returns null when no signal has channel i, so a missing channel leaves a
                // null slot instead of shifting the later channels down. Callers therefore check
                // slot 0 for null.
                m_lstSourceSignal.Add(allSignal.Find(F => F.GetChannelID() == i));
            }

            m_TrigSignal = allSignal.Find(delegate(Signal F) { return F.GetChannelID() == 3; });
        }

        /// <summary>
        /// Queries the active run in analysis mode and the online query otherwise, and returns an
        /// empty list when that source is null.
        /// </summary>
        private List<Signal> GetAllSignal()
        {
            ILookupSignal signalQuery = null;
            if (m_IsAnalysis)
            {
                IRun run = m_Project.GetActiveIRun();
                signalQuery = run;
            }
            else
            {
                signalQuery = m_OnlineSignalQuery;
            }

            List<Signal> signals = new List<Signal>();

            if (signalQuery == null)
            {
                return signals;
            }
            List<int> channelIDs = new List<int>() { 1 };
            signalQuery.FindSignal(channelIDs, ref signals, true, false);
            return signals;
        }

        public void Dispose()
        {
            if (m_IsAnalysis)
            {
                // A new delegate over the same method and target compares equal to the one added
                // in Init, so this removes that handler.
                m_Project.ActiveRunChanged -= new EventHandler<EventActiveRunArgs>(m_Project_ActiveRunChanged);
            }

            if (!m_IsAnalysis)
            {
                m_MainController.GetHardWareCtrl().MacLinkChanged -= new EventHandler<EventArgs>(StaticGlobal_MacLinkChanged);
            }

            m_lstChartInfo.Clear();
            m_lstSourceSignal.Clear();
        }

        /// <summary>
        /// Starts a new sample. It drops the row list, takes the sample frequency from channel 0's
        /// signal when present (otherwise the old value stays), zeroes the block count and flags
        /// that a row chart must be added.
        /// </summary>
        public void PrepareSample()
        {
            m_lstChartInfo.Clear();
            if (m_lstSourceSignal.Count > 0 && m_lstSourceSignal[0] != null)
            {
                m_fltSampleFreq = m_lstSourceSignal[0].GetSampleFreq();
            }
            m_nBlockCount = 0;

            m_bNeedAddRowChart = true;
        }

        /// <summary>
        /// Each visibility setter raises ShowChnChanged with both flags, so handlers always receive
        /// the full state.
        /// </summary>
        public void SetShowChn2Status(bool val)
        {
            m_bShowChn2 = val;
            if (ShowChnChanged != null)
            {
                this.ShowChnChanged.Invoke(m_bShowChn2, m_bShowChn3);
            }
        }

        public void SetShowChn3Status(bool val)
        {
            m_bShowChn3 = val;
            if (ShowChnChanged != null)
            {
                this.ShowChnChanged.Invoke(m_bShowChn2, m_bShowChn3);
            }
        }

        /// <summary>
        /// Needs m_ShearWaveAlgorithm to be set already, as the control does in Init once it finds
        /// the algorithm. The flag is mirrored into the algorithm's SetReCal parameter.
        /// </summary>
        public void SetRecal(bool val)
        {
            m_bRecal = val;
            m_ShearWaveAlgorithm.SetParamValue("SetReCal", val);
        }

        /// <summary>
        /// Only stores the value; unlike SetEachDepth, it raises no event and does not save.
        /// </summary>
        public void SetDepth(int val)
        {
            m_nDepth = val;
        }

        /// <summary>
        /// idx indexes m_lstChartInfo directly, so it must lie in 0..Count-1. Handlers are notified
        /// first, then the file is rewritten.
        /// </summary>
        public void SetEachDepth(int idx, int newDepth)
        {
            this.m_lstChartInfo[idx].Depth = newDepth;
            if (AnalysisEachDepthChanged != null)
            {
                AnalysisEachDepthChanged.Invoke(idx);
            }
            SaveXml();
        }

        /// <summary>
        /// Distance affects every row, so AnalysisEachDepthChanged is raised once per row index,
        /// from 0 upward. The new value is not saved here.
        /// </summary>
        public void SetDistance(float val)
        {
            m_fltDistance = val;
            for (int i = 0; i < this.m_lstChartInfo.Count; i++)
            {
                if (AnalysisEachDepthChanged != null)
                {
                    AnalysisEachDepthChanged.Invoke(i);
                }
            }
        }

        //分析区域，就是采样率*采样时长
        public int GetAnalysisBlockSize()
        {
            // For example, 10000 Hz and the default 0.6 s give 6000 samples; the cast drops any
            // fraction.
            return (int)(m_fltSampleFreq * this.m_fltSampleTime);
        }

        public void AddChartInfo(int depth, int index)
        {
            // Any entry with the same depth and index is removed first, so repeating a pair leaves
            // one entry, now at the end of the list.
            this.m_lstChartInfo.RemoveAll(delegate(ChartInfo F) { return F.Depth == depth && F.Index == index; });

            ChartInfo chartInfo = new ChartInfo(depth, index);
            this.m_lstChartInfo.Add(chartInfo);
            SaveXml();
        }

        public void ChangeCursor(int index, bool IsChn2Chart, int start, int ds, float speed)
        {
            // Updates the first row with this index. IsChn2Chart chooses whether the first or the
            // second set of start, ds and speed fields changes, and the file is then rewritten.
            ChartInfo chartInfo = this.m_lstChartInfo.Find(delegate(ChartInfo F) { return F.Index == index; });
            if (IsChn2Chart)
            {
                chartInfo.m_nStartPos1 = start;
                chartInfo.m_nDs1 = ds;
                chartInfo.m_fltSpeed1 = speed;
            }
            else
            {
                chartInfo.m_nStartPos2 = start;
                chartInfo.m_nDs2 = ds;
                chartInfo.m_fltSpeed2 = speed;
            }

            SaveXml();
        }

        /// <summary>
        /// Does nothing without a project or active run, or when the file is absent; the current
        /// field values then stay as they are.
        /// </summary>
        public void LoadXml()
        {
            if (m_Project == null || m_Project.GetActiveIRun() == null)
            {
                return;
            }

            RunInfo runInfo = m_Project.GetActiveRunInfo();
            string strFile = Path.Combine(runInfo.RunDir, ExtraSaveFileName);

            if (File.Exists(strFile))
            {
                // The model element is looked up under the file's root element, and the layout is
                // loaded only when that element exists.
                XmlNode jalneTecNode = ObdeVio.Utility.GetXmlNode(strFile, "JalneTec");
                XmlNode shearWaveDoubleNode = jalneTecNode.SelectSingleNode(XML_SHEARWAVEDoubleMODEL);
                if (shearWaveDoubleNode != null)
                {
                    LoadLayOut(shearWaveDoubleNode);
                }
            }
        }

        /// <summary>
        /// Rebuilds the file from scratch on each call: it deletes the old file, creates a root
        /// holding one model element filled by SaveLayOut, and saves. Like LoadXml, it returns
        /// without writing when there is no active run.
        /// </summary>
        public void SaveXml()
        {
            if (m_Project == null || m_Project.GetActiveIRun() == null)
            {
                return;
            }

            RunInfo runInfo = m_Project.GetActiveRunInfo();
            string strFile = Path.Combine(runInfo.RunDir, ExtraSaveFileName);
            if (File.Exists(strFile))
            {
                File.Delete(strFile);
            }

            XmlDocument xd = new XmlDocument();
            XmlElement jalneTecNode = xd.CreateElement("JalneTec");

            XmlElement shearWaveDoubleNode = jalneTecNode.OwnerDocument.CreateElement(XML_SHEARWAVEDoubleMODEL);

            SaveLayOut(shearWaveDoubleNode);

            jalneTecNode.AppendChild(shearWaveDoubleNode);
            xd.AppendChild(jalneTecNode);
            xd.Save(strFile);
            xd = null;
            jalneTecNode = null;
        }

        /// <summary>
        /// Booleans are written as their ToString text. Rows go under one container element, with
        /// one child per row in list order.
        /// </summary>
        public void SaveLayOut(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_TrigValue, m_nTrigValue);
            ObdeVio.ExtFun.AddChild(node, XML_DelayTime, m_fltDelayTime);
            ObdeVio.ExtFun.AddChild(node, XML_SampleTime, m_fltSampleTime);
            ObdeVio.ExtFun.AddChild(node, XML_Depth, m_nDepth);
            ObdeVio.ExtFun.AddChild(node, XML_Distance, m_fltDistance);
            ObdeVio.ExtFun.AddChild(node, XML_CalValue, m_fltCalValue);
            ObdeVio.ExtFun.AddChild(node, XML_ShowChn2, m_bShowChn2.ToString());
            ObdeVio.ExtFun.AddChild(node, XML_ShowChn3, m_bShowChn3.ToString());
            ObdeVio.ExtFun.AddChild(node, XML_TrigPos, m_TrigPos);
            ObdeVio.ExtFun.AddChild(node, XML_SampleFreq, m_fltSampleFreq);

            XmlElement allChartInfoNode = node.OwnerDocument.CreateElement(XML_AllChartInfo);
            foreach (ChartInfo chartInfo in m_lstChartInfo)
            {
                XmlElement chartInfoNode = node.OwnerDocument.CreateElement(XML_ChartInfo);
                chartInfo.SaveLayOut(chartInfoNode);
                allChartInfoNode.AppendChild(chartInfoNode);
            }

            node.AppendChild(allChartInfoNode);
        }

        /// <summary>
        /// Reads each field back by element name, then replaces the row list with one ChartInfo per
        /// saved child, in file order. Without a container element, the list ends up empty.
        /// </summary>
        public void LoadLayOut(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_TrigValue, ref m_nTrigValue);
            ObdeVio.ExtFun.GetValue(node, XML_DelayTime, ref m_fltDelayTime);
            ObdeVio.ExtFun.GetValue(node, XML_SampleTime, ref m_fltSampleTime);
            ObdeVio.ExtFun.GetValue(node, XML_Depth, ref m_nDepth);
            ObdeVio.ExtFun.GetValue(node, XML_Distance, ref m_fltDistance);
            ObdeVio.ExtFun.GetValue(node, XML_CalValue, ref m_fltCalValue);
            ObdeVio.ExtFun.GetValue(node, XML_ShowChn2, ref m_bShowChn2);
            ObdeVio.ExtFun.GetValue(node, XML_ShowChn3, ref m_bShowChn3);
            ObdeVio.ExtFun.GetValue(node, XML_TrigPos, ref m_TrigPos);
            ObdeVio.ExtFun.GetValue(node, XML_SampleFreq, ref m_fltSampleFreq);

            m_lstChartInfo.Clear();
            XmlNode allChartInfoNode = node.SelectSingleNode(XML_AllChartInfo);
            if (allChartInfoNode != null)
            {
                XmlNodeList chartInfoNodes = allChartInfoNode.SelectNodes(XML_ChartInfo);
                for (int i = 0; i < chartInfoNodes.Count; i++)
                {
                    ChartInfo chartInfo = new ChartInfo();
                    chartInfo.LoadLayOut(chartInfoNodes[i]);
                    m_lstChartInfo.Add(chartInfo);
                }
            }
        }
    }
}
