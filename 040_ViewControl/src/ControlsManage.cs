/*
 * Serves as the shared hub for the belt-test views. It builds the setup and display controls, the
 * calculation object and the exporter once and hands them out through getters. It also stores the
 * current view, the sample flag and the main object passed in through SetMainParam. Calibration
 * settings, per-belt calibration info, channel map tables and testing info all live in the
 * BindBeltTestCal instance, and the save and load methods move them between that instance and XML
 * files under a ROOT element. GetData and GetYBSignals supply signal values and candidate signals
 * to the views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.IO;
using Common;
using Algorithm;
using System.Xml;
using ObdeVio;

namespace ViewControl
{
    public class ControlsManage
    {
        #region 私有成员
        /// <summary>
        /// Stays null until SetMainParam is called; SaveListBindBeltCalibrateInfoToFlie
        /// dereferences it, so SetMainParam must come first.
        /// </summary>
        private BindBeltTestMain m_BindBeltTestMain;
        private BindParamSetup m_BindParamSetup;
        private AdjustDatasShow m_AdjustDatasShow;
        private TestBaoDaiSetup m_TestBaoDaiSetup;
        private BaoDaiTestDatasShow m_BaoDaiTestDatasShow;
        private CURRENT_VIEW m_CurrentView;
        private BindBeltTestCal m_BindBeltTestCal;
        private ExportToExcel m_ExportToExcel;
        private bool m_IsSample;
        #endregion

        #region 默认构造函数
        /// <summary>
        /// m_BindBeltTestMain is not created here, and m_CurrentView starts at the default (zero)
        /// value of CURRENT_VIEW until SetCurrentViewShow is called.
        /// </summary>
        public ControlsManage()
        {
            m_BindParamSetup = new BindParamSetup();
            m_AdjustDatasShow = new AdjustDatasShow();
            m_TestBaoDaiSetup = new TestBaoDaiSetup();
            m_BaoDaiTestDatasShow = new BaoDaiTestDatasShow();
            m_BindBeltTestCal = new BindBeltTestCal();
            m_ExportToExcel = new ExportToExcel();
        }
        #endregion
        #region 核心功能
        public bool GetCurrentStatus()
        {
            return m_IsSample;
        }
        public void SetCurrentStatus(bool issample)  // 是否是示例状态
        {
            m_IsSample = issample;
        }

        public void SetMainParam(BindBeltTestMain testMain)
        {
            this.m_BindBeltTestMain = testMain;
        }
        #endregion

        #region 包带测试功能
        public BindBeltTestCal GetBindBeltTestCal()
        {
            return m_BindBeltTestCal;
        }

        /// <summary>
        /// Returns null until SetMainParam has been called.
        /// </summary>
        public BindBeltTestMain GetBindBeltTestMain()
        {
            return m_BindBeltTestMain;
        }

        public void SetCurrentViewShow(CURRENT_VIEW cview)
        {
            this.m_CurrentView = cview;
        }
        public CURRENT_VIEW GetCurrentViewShow()
        {
            return m_CurrentView;
        }

        public BindParamSetup GetBindParamSetup()
        {
            return m_BindParamSetup;
        }

        public AdjustDatasShow GetAdjustDatasShow()
        {
            return m_AdjustDatasShow;
        }


        /// <summary>
        ///针对分析界面带过来 只能用到那个seriesReport 导致计算的数据
        /// </summary>
        public void ReNewBaoDaiTestDatasShow()
        {
            // The old instance is dropped and a fresh one is created, so anyone still holding a
            // reference from an earlier GetBaoDaiTestDatasShow call keeps the old object and must
            // fetch it again.
            if (m_BaoDaiTestDatasShow != null)
            {
                m_BaoDaiTestDatasShow = null;
            }
            m_BaoDaiTestDatasShow = new BaoDaiTestDatasShow();
        }

        public TestBaoDaiSetup GetTestBaoDaiSetup()
        {
            return m_TestBaoDaiSetup;
        }
        public BaoDaiTestDatasShow GetBaoDaiTestDatasShow()
        {
            return m_BaoDaiTestDatasShow;
        }


        /// <summary>
        /// In analysis mode a real-time signal is swapped for its AssicateSignal and the values are
        /// read from the signal's file; otherwise they are read from its in-memory buffer. Either
        /// way startPos and aveCount pass through unchanged, and a missing signal yields an empty
        /// array.
        /// </summary>
        public float[] GetData(Signal sourcesignal, long startPos, long aveCount, bool isAnalysis = false) 
        {
            Signal sourceSignal = null;
            if (isAnalysis)
            {
                if (sourcesignal.IsRealTime())
                {
                    sourceSignal = sourcesignal.AssicateSignal;
                }
                else
                { sourceSignal = sourcesignal; }
                if (sourceSignal == null)
                { 
                    return new float[0]; 
                }
                float[] demo = null;
                float[] fvalues =null;
                sourceSignal.ReadSerialDataFromFile(0, startPos, aveCount, ref demo, ref fvalues, false); 
                // Only the first output array goes back to the caller; fvalues is discarded.
                return demo;
            }
            sourceSignal = sourcesignal;
            if (sourceSignal == null)
                return new float[0];
            float[] values = null, timeTagValues = null;
            // timeTagValues is discarded; only the value array is returned.
            sourceSignal.ReadSerialDataFromBuffer(0, startPos, aveCount, ref values, ref timeTagValues, false);
            return values;
        }

        /// <summary>
        /// 获取当前查询的所有包带信号
        /// </summary>
        /// <param name="_OnLineQuery"></param>
        /// <param name="m_MainController"></param>
        /// <param name="isAnalysis"></param>
        /// <returns></returns>
        public List<Signal> GetYBSignals(ILookupSignal _OnLineQuery, IMainController m_MainController, bool isAnalysis = true)
        {
            // A null query yields null rather than an empty list, and TestBaoDaiSetup.InitUI
            // stores this result directly as each row's signal list.
            if (_OnLineQuery == null)
            { return null; }
            List<Signal> sources = new List<Signal>();
            List<Signal> findSignals = new List<Signal>();
            _OnLineQuery.FindSignal(new List<int>() { 1 }, ref findSignals, true, false); 
            // The search uses the single key 1, and the result keeps only signals whose
            // GetMeasureType() returns 2.
            sources = findSignals.FindAll(F => F.GetMeasureType() == 2);
            return sources;
        }


        /// <summary>
        /// 获取的还可以选择的信号 （从所有信号中，除去已经选择的信号 并且加上 当前状态下可用的信号）
        /// </summary>
        /// <param name="allSignals"></param>
        /// <param name="selectSignals"></param>
        /// <param name="currentSignal"></param>
        /// <returns></returns>
        public ObservableCollection<Signal> GetLeftSignals(List<Signal> allSignals, List<Signal> selectSignals, Signal currentSignal=null)
        {
            ObservableCollection<Signal> leftSignals = new ObservableCollection<Signal>();
            // The current signal goes first so that it stays selectable even though it is already
            // in selectSignals; for example, all {A,B,C}, selected {B} and current B give [B, A,
            // C].
            if (currentSignal != null)
            { leftSignals.Add(currentSignal); }
            // Null entries in allSignals are skipped.
            foreach (Signal iS in allSignals)
            { if (iS!=null &&  !selectSignals.Contains(iS)) { leftSignals.Add(iS); } }
            return leftSignals;
        }


        /// <summary>
        /// 保存指圧包带标定所有参数到本地文件
        /// </summary>
        /// <param name="filePath"></param>
        public void SaveBindBeltCalibrateSettingToFlie(string filePath)
        {
            // The setting is written under the fixed key StruBindBeltCalibrateSettingName, which
            // LoadStruBindBeltCalibrateSetting reads back.
            m_BindBeltTestCal.GetStruBindBeltCalibrateSetting().SaveToFile(filePath, "StruBindBeltCalibrateSettingName");
        }

        /// <summary>
        /// Each info entry is written under struBindBeltCalibrateInfo plus its list position
        /// (struBindBeltCalibrateInfo0, struBindBeltCalibrateInfo1, …).
        /// LoadStruBindBeltCalibrateSetting reads back only the first nBindBeltNumber of these
        /// keys.
        /// </summary>
        public void SaveListBindBeltCalibrateInfoToFlie(string filePath)
        {
            int index = 0;
            foreach (StruBindBeltCalibrateInfo stru in m_BindBeltTestCal.GetListStruBindBeltCalibrateInfo())
            {
                stru.SaveToFile(filePath, "struBindBeltCalibrateInfo" + index.ToString());
                index++;
            }

            // When the main object has a belt file path, a fresh channel map table is created and
            // that file is rewritten with the setting and calibration info but without map tables,
            // because isSaveMapTables is false.
            if (!string.IsNullOrEmpty(m_BindBeltTestMain.GetBaoDaiFilePath()))
            {
                GetBindBeltTestCal().CreatNewStruBindBeltChannelMapTable();
                SaveListStruBindBeltChannelMapTable(m_BindBeltTestMain.GetBaoDaiFilePath(),false);
            }
        }

        /// <summary>
        /// The info list is always cleared and then rebuilt with exactly nBindBeltNumber entries
        /// taken from the setting just loaded; with zero belts the list ends empty.
        /// </summary>
        public void LoadStruBindBeltCalibrateSetting(string filePath, List<Signal> iSignals, bool isAnalysis, ILookupSignal findSignal = null)
        {
            m_BindBeltTestCal.GetStruBindBeltCalibrateSetting().LoadFromFile(filePath,iSignals,isAnalysis,findSignal, "StruBindBeltCalibrateSettingName");
            m_BindBeltTestCal.GetListStruBindBeltCalibrateInfo().Clear();
            for (int index = 0; index < m_BindBeltTestCal.GetStruBindBeltCalibrateSetting().nBindBeltNumber; index++)
            {
                StruBindBeltCalibrateInfo stru = new StruBindBeltCalibrateInfo();
                stru.LoadFromFile(filePath, iSignals,"struBindBeltCalibrateInfo" + index.ToString());
                m_BindBeltTestCal.GetListStruBindBeltCalibrateInfo().Add(stru);
            }
        }

        /// <summary>
        /// The file is rewritten from scratch. ROOT holds the setting element and a
        /// struBindBeltCalibrateInfo element with one indexed child per info entry. When
        /// isSaveMapTables is true, it also holds a struBindBeltChannelMapTable element whose
        /// children are written by each table's SaveToFile.
        /// </summary>
        public void SaveListStruBindBeltChannelMapTable(string filePath, bool isSaveMapTables = true)
        {
            // The old file is removed before the path is checked, so an existing file loses its
            // previous contents, including any struBindBeltTestingInfo section that
            // SaveBaoDaiTestingParamToFlie added.
            if (File.Exists(filePath)) 
            {
                File.Delete(filePath);
            }

            // An empty path stops here and nothing is written.
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            XmlElement root;
            XmlDocument doc = Utility.NewXmlDoc("ROOT", out root);
            XmlElement node;

            node = root.OwnerDocument.CreateElement("StruBindBeltCalibrateSettingName");
            m_BindBeltTestCal.GetStruBindBeltCalibrateSetting().SaveToXml(node);
            root.AppendChild(node);

            node = root.OwnerDocument.CreateElement("struBindBeltCalibrateInfo");
            int lnIndex = 0;
            XmlElement childnode;
            foreach (StruBindBeltCalibrateInfo stru in m_BindBeltTestCal.GetListStruBindBeltCalibrateInfo())
            {
                childnode = node.OwnerDocument.CreateElement("struBindBeltCalibrateInfo" + lnIndex.ToString());
                stru.SaveToXml(childnode);
                node.AppendChild(childnode);
                lnIndex++;
            }
            root.AppendChild(node);

            // With isSaveMapTables false the file has no map table section, so a later
            // LoadBaoDaiTestingParamFromFlie leaves the in-memory map tables untouched.
            if (isSaveMapTables) 
            {
                node = root.OwnerDocument.CreateElement("struBindBeltChannelMapTable");
                lnIndex = 0;
                foreach (StruBindBeltChannelMapTable stru in m_BindBeltTestCal.GetListStruBindBeltChannelMapTable())
                {
                    stru.SaveToFile(filePath, node, "struBindBeltChannelMapTable" + lnIndex.ToString());
                    lnIndex++;
                }
                root.AppendChild(node);
            }
            doc.Save(filePath);
        }

        /// <summary>
        /// The existing file is edited in place rather than rewritten, and a missing file is
        /// ignored. Any earlier struBindBeltTestingInfo section is removed before a new one with
        /// indexed children is appended, so repeated saves never duplicate it.
        /// </summary>
        public void SaveBaoDaiTestingParamToFlie(string filePath)
        {
            if (!File.Exists(filePath))
            { return; }
            XmlDocument xmlDoc = Utility.NewXmlDoc(filePath);
            XmlNode pnode = xmlDoc.SelectSingleNode("ROOT");
            if (pnode.SelectSingleNode("struBindBeltTestingInfo") != null)
                pnode.RemoveChild(pnode.SelectSingleNode("struBindBeltTestingInfo"));
            XmlElement node = pnode.OwnerDocument.CreateElement("struBindBeltTestingInfo");
            int lnIndex = 0;
            foreach (StruBindBeltTestingInfo stru in m_BindBeltTestCal.GetListStruBindBeltTestingInfo())
            {
                stru.SaveToFile(filePath, node, "struBindBeltTestingInfo" + lnIndex.ToString());
                lnIndex++;
            }
            pnode.AppendChild(node);
            xmlDoc.Save(filePath);
        }

        /// <summary>
        /// 从文件中加载数据
        /// </summary>
        /// <param name="filePath"></param>
        public void LoadBaoDaiTestingParamFromFlie(string filePath, bool isExistBiaoDingFile, List<Signal> iSignals, bool isAnalysis, ILookupSignal lookSignal = null)
        {
            // Returns silently when the file or its ROOT node is missing, leaving the current data
            // in place.
            if (!File.Exists(filePath))
            { return; }
            XmlNode parentNode = Utility.GetXmlNode(filePath, "ROOT");
            if (parentNode == null)
                return;

            XmlNode node = null;
            // When a separate calibration file exists, the setting and calibration info in this
            // file are skipped. Otherwise they are reloaded from it after the setting's channel
            // map and the info list are cleared.
            if (!isExistBiaoDingFile)
            {
                node = parentNode.SelectSingleNode("StruBindBeltCalibrateSettingName");
                if (node != null)
                {
                    m_BindBeltTestCal.GetStruBindBeltCalibrateSetting().nCalibrationChanMap.Clear();
                    // Each child element of the setting node is passed by name and text, so the
                    // setting decides per element which field to fill.
                    for (int index = 0; index < node.ChildNodes.Count; index++)
                    { m_BindBeltTestCal.GetStruBindBeltCalibrateSetting().LoadFromXML(node.ChildNodes[index], node.ChildNodes[index].Name, node.ChildNodes[index].InnerText, iSignals, isAnalysis, lookSignal); }
                }

                node = parentNode.SelectSingleNode("struBindBeltCalibrateInfo");
                if (node != null)
                {
                    m_BindBeltTestCal.GetListStruBindBeltCalibrateInfo().Clear();
                    for (int index = 0; index < node.ChildNodes.Count; index++)
                    {
                        StruBindBeltCalibrateInfo stru = new StruBindBeltCalibrateInfo();
                        for (int l = 0; l < node.ChildNodes[index].ChildNodes.Count; l++)
                        {
                            stru.LoadFromXML(node.ChildNodes[index].ChildNodes[l], node.ChildNodes[index].ChildNodes[l].Name, node.ChildNodes[index].ChildNodes[l].InnerText);
                        }
                        m_BindBeltTestCal.GetListStruBindBeltCalibrateInfo().Add(stru);
                    }
                }
            }

            // Map tables and testing info are read in both cases, and each list is cleared only
            // when its node is present in the file.
            node = parentNode.SelectSingleNode("struBindBeltChannelMapTable"); 
            if (node != null)
            {
                m_BindBeltTestCal.GetListStruBindBeltChannelMapTable().Clear();
                for (int index = 0; index < node.ChildNodes.Count; index++)
                {
                    StruBindBeltChannelMapTable stru = new StruBindBeltChannelMapTable();
                    stru.LoadFromXML(node.ChildNodes[index],iSignals, isAnalysis,lookSignal);
                    m_BindBeltTestCal.GetListStruBindBeltChannelMapTable().Add(stru);
                }
            }

            node = parentNode.SelectSingleNode("struBindBeltTestingInfo");  
            if (node != null)
            {
                m_BindBeltTestCal.GetListStruBindBeltTestingInfo().Clear();
                for (int index = 0; index < node.ChildNodes.Count; index++)
                {
                    StruBindBeltTestingInfo stru = new StruBindBeltTestingInfo();
                    stru.LoadXMLFromFile(node.ChildNodes[index]);
                    m_BindBeltTestCal.GetListStruBindBeltTestingInfo().Add(stru);
                }
            }
        }

        /// <summary>
        /// Returns false for an empty path without calling the exporter. Otherwise it passes the
        /// belt count and measuring-point count from the current setting along with the table data,
        /// and returns whatever Save reports.
        /// </summary>
        public bool ExportToExcel(string filePath, List<List<TableParam>> mListTableParam)
        {
            bool isSucceed = false;
            if (string.IsNullOrEmpty(filePath))
            { return false; }
            m_ExportToExcel.SetParam(
                m_BindBeltTestCal.GetStruBindBeltCalibrateSetting().nBindBeltNumber,
                m_BindBeltTestCal.GetStruBindBeltCalibrateSetting().nMeasPointsCount,
                mListTableParam);
            isSucceed = m_ExportToExcel.Save(filePath);
            return isSucceed;
        }
        #endregion
    }
}
