/*
 * Holds the settings of a static status view and turns a window over the shown samples into reads
 * from stored data. ShowPos entries, built by ResetShowPos and edited by the filter window, mark
 * which storage positions are shown. GetAnalysisPosAndCount turns a start index and count over
 * shown positions into runs of consecutive storage positions. GetMTSData, GetSampleStatusData and
 * GetDHData read each run through AnalysisMTS and join the results in order. SaveLayOut and
 * LoadLayOut persist the MTS items, the display data type and two flags.
 */
using Algorithm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ObdeVio;
using System.Collections.ObjectModel;

namespace ViewControl
{
    /// <summary>
    /// Links a storage position to whether it is shown; new entries start shown.
    /// </summary>
    public class ShowPos
    {
        public int Pos;
        public bool IsShow;
        public ShowPos(int _Pos)
        {
            this.Pos = _Pos;
            IsShow = true;
        }
    }

    /// <summary>
    /// A run of Count consecutive storage positions starting at Pos, read in one file call.
    /// </summary>
    public class AnalysisPosAndCount
    {
        public int Pos;
        public int Count;
    }

    public class StaticStatusParam
    {
        public const string XML_StaticStatusParam = "StaticStatusParam"; 
        private const string XML_SampleStatus = "SampleStatus";
        private const string XML_STATUS = "Status";
        private const string XML_CURRENTSAMPPLESTATUS = "CurrentSampleStatus";
        private const string XML_DisplayDataType = "DisplayDataType";
        private const string XML_IsShowLine = "IsShowLine";
        private const string XML_ISSHOWSOURCEDATA = "IsShowSourcData";
        private const string XML_MTSStatus = "MTSStatus";


        public ObservableCollection<WpfSampleStatus> SampleStatusItems { get; set; }
        public ObservableCollection<WpfMTSStatus> WpfMTSStatusItems { get; set; }
        public string m_CurrentSampleStatus = "";
        public DisplayDataType m_DisplayDataType;
        public bool m_IsShowLine;
        public bool m_IsSetBaseValue;

        public List<SignalValue> m_lstSelSignalValue;
        /// <summary>
        /// -1 means no base value is chosen; ResetBaseValue restores this together with
        /// m_IsSetBaseValue.
        /// </summary>
        public int m_BaseValueIndex = -1;

        public bool m_IsShowSourcData;
        public double m_ShowLineHeight ;

        /// <summary>
        /// Row limit taken from the online or analysis column count in CommonDefine, chosen by the
        /// constructor's mode flag.
        /// </summary>
        public int m_MaxBuffCount;

        public AnalysisMTS AnalysisMTS { get; set; }

        /// <summary>
        /// One entry per stored sample, indexed by storage position; the filter window flips
        /// IsShow.
        /// </summary>
        public List<ShowPos> m_lstShowPos { get; set; }

        public List<int> m_lstDelSampleStatusIndex { get; set; }

        public List<Algorithm.DHAlgorithm> m_lstSelYBHAlgorithm;

        public bool m_IsCanHandleTrig { get; set; }
         

        public StaticStatusParam(bool IsAnalysis)
        {
            this.SampleStatusItems = new ObservableCollection<WpfSampleStatus>();
            WpfMTSStatusItems = new ObservableCollection<WpfMTSStatus>();

            this.m_lstShowPos = new List<ShowPos>();
            this.m_lstSelYBHAlgorithm = new List<Algorithm.DHAlgorithm>();
            this.m_DisplayDataType = DisplayDataType.TimeData;
            this.m_IsShowLine = false;
            this.m_IsShowSourcData = false;
            this.m_IsSetBaseValue = false;
            this.m_IsCanHandleTrig = true;
            this.m_ShowLineHeight = 1;
            if (!IsAnalysis)
            {
                m_MaxBuffCount = CommonDefine.OnLineMTSMaxColumnCount;
            }
            else
            {
                m_MaxBuffCount = CommonDefine.AnalysisMTSMaxColumnCount;
            }
        }

        /// <summary>
        /// An empty list returns without clearing, so the previous items stay; otherwise each
        /// string gets its list position as Id.
        /// </summary>
        public void ResetSampleStatusList(List<string> lstSampleStatus)
        {
            if (lstSampleStatus.Count == 0)
            {
                return;
            }

            this.SampleStatusItems.Clear();
            for (int i = 0; i < lstSampleStatus.Count; i++)
            {
                WpfSampleStatus WpfSamStatus = new WpfSampleStatus();
                WpfSamStatus.Id = i;
                WpfSamStatus.SampleStatus = lstSampleStatus[i];
                this.SampleStatusItems.Add(WpfSamStatus);

            }
        }

        public void FillSampleStatus(List<WpfSampleStatus> lst)
        {
            this.SampleStatusItems.Clear();
            foreach (WpfSampleStatus wpfStatus in lst)
            {
                this.SampleStatusItems.Add(wpfStatus);
            }
        }

        /// <summary>
        /// Each status is followed by a semicolon, so items a and b give "a;b;" with a trailing
        /// semicolon.
        /// </summary>
        public string GetSampleStatusListString()
        {
            string strStatus = "";
            foreach (WpfSampleStatus Status in SampleStatusItems)
            {
                strStatus += Status.SampleStatus + ";";
            }
            return strStatus;
        }
        /// <summary>
        /// Rebuilds the list as positions 0 to TotalCount minus 1, all shown, dropping any earlier
        /// filter.
        /// </summary>
        public void ResetShowPos(int TotalCount)
        {
            this.m_lstShowPos.Clear();
            for (int i = 0; i < TotalCount; i++)
            {
                ShowPos showPos = new ShowPos(i);
                this.m_lstShowPos.Add(showPos);
            }
        }

        public void ResetBaseValue()
        {
            this.m_IsSetBaseValue = false;
            this.m_BaseValueIndex = -1;
        }

        public int GetTotalShowCount()
        {
            return this.m_lstShowPos.FindAll(F => F.IsShow == true).Count;
        }
        /// <summary>
        /// startIdx and readCount count shown positions, not storage positions. The shown positions
        /// are listed in order, the window is cut from them, and adjacent values are merged into
        /// runs. Example: positions 0 to 9 with 3 and 4 hidden give the shown list 0,1,2,5,6,7,8,9;
        /// startIdx 1 and readCount 4 take 1,2,5,6, which become runs (1,2) and (5,2).
        /// </summary>
        public List<AnalysisPosAndCount> GetAnalysisPosAndCount(int startIdx, int readCount)
        {
            //先得到展示的序号,这个序号是存储中的序号
            List<int> lstRealIdx = new List<int>();
            this.m_lstShowPos.ForEach(F =>
                    {
                        if (F.IsShow)
                        {
                            lstRealIdx.Add(F.Pos);
                        }
                    }
                );

            List<int> lstRealStartIdx = new List<int>();
            // Stops at the end of the shown list, so the window may hold fewer than readCount
            // positions.
            for (int i = startIdx; i < startIdx + readCount; i++)
            {
                if (i >= lstRealIdx.Count||lstRealStartIdx.Count>=readCount)
                {
                    break;
                }
                lstRealStartIdx.Add(lstRealIdx[i]);
            }
            //再得到要开始读数据的序号
            List<AnalysisPosAndCount> lstPosCount = new List<AnalysisPosAndCount>();
            // Requires at least one shown position at or after startIdx; an empty window throws
            // here.
            int BeginPos = lstRealStartIdx[0];

            bool IsContinue = true;
            int Count = 1;
            if (lstRealStartIdx.Count == 1)
            {
                AnalysisPosAndCount PosCount = new AnalysisPosAndCount();
                PosCount.Pos =BeginPos;
                PosCount.Count = Count;
                lstPosCount.Add(PosCount);
            }
            else
            { 
                 // Count grows while positions are adjacent; a gap emits the run so far and starts
                 // a new one at the current position.
                 for (int i = 1; i < lstRealStartIdx.Count; i++)
                {
                    if (lstRealStartIdx[i] - lstRealStartIdx[i - 1] == 1)
                    {
                        IsContinue = true;
                        Count++;
                    }
                    else
                    {
                        IsContinue = false;
                    }
                    // At the last index the open run is emitted even when adjacent, and no new run
                    // is started after it.
                    if ((!IsContinue)||i==lstRealStartIdx.Count-1)
                    {
                        AnalysisPosAndCount PosCount = new AnalysisPosAndCount();
                        PosCount.Pos =   BeginPos;
                        PosCount.Count = Count;
                        lstPosCount.Add(PosCount);
                        if (i <lstRealStartIdx.Count-1)
                        {
                            BeginPos = lstRealStartIdx[i];
                            Count = 1;
                        }

                    }
                    // When the last position follows a gap, the block above emitted only the run
                    // before it, so the final position is added here as a run of one; e.g. 1,2,5
                    // gives (1,2) and (5,1).
                    if ((!IsContinue)&&i==lstRealStartIdx.Count-1)
                    {
                        AnalysisPosAndCount PosCount = new AnalysisPosAndCount();
                        PosCount.Pos = lstRealStartIdx[i];
                        PosCount.Count =  1;
                        lstPosCount.Add(PosCount);
                    }
                }
            }
            return lstPosCount;
        }
        /// <summary>
        /// Reads each run from file for the channel's SIGID, joins the rows in order and replaces
        /// the channel's ExportMTSData with them; AnalysisMTS must be set first.
        /// </summary>
        public void GetMTSData(MTSChannel chn, int startIdx, int readCount, out List<string[]> lstMTS)
        {
            lstMTS = new List<string[]>();
            //先得到展示的序号,这个序号是存储中的序号
            List<AnalysisPosAndCount> lstPosCount = this.GetAnalysisPosAndCount(startIdx, readCount);
            List<string[]> lst;
            foreach (AnalysisPosAndCount PosCount in lstPosCount)
            {
                lst = new List<string[]>();
                AnalysisMTS.ReadMTSStatusFromFile(PosCount.Pos, PosCount.Count, out lst, chn.m_WpfMTSStatus.SIGID);
                lstMTS.AddRange(lst);
            }

            chn.ExportMTSData.Clear();
            chn.ExportMTSData.AddRange(lstMTS.ToArray());
        }

        /// <summary>
        /// Same run-by-run read for sample statuses; the result follows shown order and no channel
        /// is updated.
        /// </summary>
        public void GetSampleStatusData(int startIdx, int readCount, out List<CMTSSampleStatus> lstCMTSampleStatus)
        {
            lstCMTSampleStatus = new List<CMTSSampleStatus>();
            //先得到展示的序号,这个序号是存储中的序号
            List<AnalysisPosAndCount> lstPosCount = this.GetAnalysisPosAndCount(startIdx, readCount);
            CMTSSampleStatus[] Status;
            foreach (AnalysisPosAndCount PosCount in lstPosCount)
            {
                AnalysisMTS.ReadSampleStatusFromFile(PosCount.Pos, PosCount.Count, out Status);
                lstCMTSampleStatus.AddRange(Status);
            }
        }

        /// <summary>
        /// Reads float samples of the channel's source signal for each run, ignoring the statuses
        /// returned alongside, and replaces chn.ExportData with the combined list.
        /// </summary>
        public void GetDHData(BaseChannel chn, bool IsYLData, int startIdx, int readCount, out List<float> lstData)
        {
            lstData = new List<float>();
            //先得到展示的序号,这个序号是存储中的序号
            List<AnalysisPosAndCount> lstPosCount = this.GetAnalysisPosAndCount(startIdx, readCount);
            CMTSSampleStatus[] Status;
            float[] data;
            foreach (AnalysisPosAndCount PosCount in lstPosCount)
            {
                AnalysisMTS.ReadDataFromFile(chn.GetSourceSignal(), IsYLData, PosCount.Pos, PosCount.Count, out Status, out data);
                lstData.AddRange(data);
            }

            chn.ExportData.Clear();
            chn.ExportData.AddRange(lstData);
        }

        /// <summary>
        /// Writes one MTSStatus child per item, then the display data type as an int and the two
        /// flags; LoadLayOut reads the same names back, and other fields are not stored.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            XmlElement child;
            //保存MTS
            foreach (WpfMTSStatus WpfMTS in WpfMTSStatusItems)
            {
                child = element.OwnerDocument.CreateElement(XML_MTSStatus);
                WpfMTS.SaveLayOut(child);
                element.AppendChild(child);
            }
            ObdeVio.ExtFun.AddChild(element, XML_DisplayDataType, (int)m_DisplayDataType);

            ObdeVio.ExtFun.AddChild(element, XML_IsShowLine, m_IsShowLine);

            ObdeVio.ExtFun.AddChild(element, XML_ISSHOWSOURCEDATA, m_IsShowSourcData);

           
        }
        public void LoadLayOut(XmlNode node)
        {
            // Existing items are cleared first so loading twice does not duplicate them.
            this.WpfMTSStatusItems.Clear();
            XmlNodeList MTSStatusNodes = node.SelectNodes(XML_MTSStatus);
            if (MTSStatusNodes != null)
            {
                for (int i = 0; i < MTSStatusNodes.Count; i++)
                {
                    WpfMTSStatus MTS = new WpfMTSStatus();
                    MTS.LoadLayOut(MTSStatusNodes[i]);
                    WpfMTSStatusItems.Add(MTS);
                }
            }

            //加载显示数据类型
            int DisplayDataType = 0;
            ObdeVio.ExtFun.GetValue(node, XML_DisplayDataType, ref DisplayDataType);
            // The stored int is cast back to the enum, mirroring the int cast in SaveLayOut.
            m_DisplayDataType = (DisplayDataType)DisplayDataType;
            ObdeVio.ExtFun.GetValue(node, XML_IsShowLine, ref m_IsShowLine);
            ObdeVio.ExtFun.GetValue(node, XML_ISSHOWSOURCEDATA, ref m_IsShowSourcData);

        }
    }
}
