/*
 * Keeps the list of Analysis objects for one project or run, and passes most calls on to each of
 * them in list order. Analyses are found by their AnalysisType string. GetAnalysisByCreate returns
 * the first match, or builds a new one through CreateAnalysis, which wires it to this manager's
 * collects, query, units, project and directory via InitAnalysis and then adds it and raises
 * EventAddAnalysisChanged. InitAnalysis assigns the public fields to the analysis only when it
 * runs, so they must be set before any analysis is created. Settings are saved either as one XML
 * element per analysis or as each analysis's own file. Clone builds an offline copy whose analyses
 * point back to the new manager.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;
using System.IO;
using System.Xml;

namespace Algorithm
{
    public class AnalysisManage : IAnalysisManage, ILookupSignal
    {
        public const string ANALYSIS_MANAGE = "AnalysisManage";
        /// <summary>
        /// Raised only by the protected DelAnalysis(Analysis), so DeleletAllAnalysis and
        /// ClearAnalysisBesideTimeAnalysis drop analyses without any notice.
        /// </summary>
        public event System.EventHandler<AnalysisChangeEventArgs> EventDelAnalysisChanged;
        /// <summary>
        /// Raised only by AddAnalysis for a non-null analysis; replacing an entry in
        /// AddExistAnalysis and filling a clone in Clone do not raise it.
        /// </summary>
        public event System.EventHandler<AnalysisChangeEventArgs> EventAddAnalysisChanged;
        /// <summary>
        /// Supplies the config node passed to Init, the plugin lookup for types that CreateAnalysis
        /// does not build itself, and the IsCfgAllow check, so it must be set before CreateAnalysis
        /// or the public InitAnalysis runs.
        /// </summary>
        public  AnalysisPluginManage m_AnalysisPluginManage;
        /// <summary>
        /// Handed to every analysis through SetPrjAnalysis in InitAnalysis, and shared unchanged
        /// with clones.
        /// </summary>
        public Analysis m_PrjAnalysis;
        public IQuery m_Query;
        /// <summary>
        /// Owned list of analyses; lookups take the first entry whose AnalysisType matches, so a
        /// duplicate type added through AddAnalysis would never be found.
        /// </summary>
        protected List<Analysis> m_lstAnalysis;
        /// <summary>
        /// 当前允许使用的字单位
        /// </summary>
        public List<string> m_lstUnit = null;
        /// <summary>
        /// Type strings that LoadAnalysis(string, bool, bool) walks to create and load each
        /// analysis from its file; it must be non-null before that call, and Clone does not copy
        /// it.
        /// </summary>
        public List<string> m_lstAnalysisType = null;
        /// <summary>
        /// 本方法目录
        /// </summary>
        public string m_strAnalysisParentDir;
        /// <summary>
        /// Fixed at construction and pushed into each analysis through SetAnalysisOnLineStatus;
        /// Clone always builds its copy with false.
        /// </summary>
        protected bool m_bOnLineStatus;

       public  CDataCollect m_SampleDataCollect;
        public EventCollect m_EventCollect;
        /// <summary>
        /// Given to each analysis in InitAnalysis and shared by reference with clones.
        /// </summary>
        public ILookupSignal m_OnlineSignalQuery = null;
        public IProject m_Project = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="bOnLineStatus"></param>
        /// <param name="strParentDir"></param>
        public AnalysisManage(bool bOnLineStatus,  string strParentDir)
        {
            // Starts empty; analyses arrive only through GetAnalysisByCreate, AddExistAnalysis or
            // Clone.
            m_lstAnalysis = new List<Analysis>();
            m_strAnalysisParentDir = strParentDir;
            m_bOnLineStatus = bOnLineStatus;
        }

        /// <summary>
        /// 关闭所有结果文件（未关闭）
        /// </summary>
        public void CloseAllFile()
        {
            foreach (Analysis analysis in m_lstAnalysis)
            {
                analysis.CloseAllFile();
            }
        }


        /// <summary>
        /// 在采集线程里面做的操作，重映射buffer
        /// </summary>
        /// <param name="sampleinfo"></param>
        public void PrepareSample(Sample_Info sampleinfo)
        {
            // Adds up the files each analysis uses, so that a fixed total of 134217728 bytes can
            // be split evenly between them.
            int count = 0;
            foreach (Analysis analysis in m_lstAnalysis)
            {
                count += analysis.GetAllUseFileCount();
            }
            const uint totalSize = 134217728;
            // With no analyses or no files the count is 0, and raising it to 1 keeps the division
            // below from dividing by zero.
            if (count < 1)
            {
                count = 1;
            }

            uint dwNewSize = (uint)(totalSize / count);
            uint dwPartitionSize = FileMapping.GetPartitionsize();
            const uint maxFileSize = 5242880;

            // Rounds the share down to a whole number of partitions; with a partition size of
            // 65536 and a count of 100, 1342177 becomes 20 × 65536 = 1310720.
            dwNewSize = dwNewSize / dwPartitionSize * dwPartitionSize;

            // A large count can round the share down to 0 (for example 5000 files give 26843,
            // which rounds to 0), so at least one partition is always mapped.
            if (dwNewSize < dwPartitionSize)
            {
                dwNewSize = dwPartitionSize;
            }

            // Caps the mapped size at 5242880 bytes; a count of 10 gives 13369344 after rounding,
            // which is cut to 5242880. The cap comes after the floor, so it wins if the partition
            // size is ever larger.
            if (dwNewSize > maxFileSize)
            {
                dwNewSize = maxFileSize;
            }

            // The size is stored in the shared Sample_Info before any analysis runs PrepareSample,
            // so every analysis sees the same mapping size.
            sampleinfo.m_NumberOfBytesToMap = (int)dwNewSize;

            foreach (Analysis analysis in m_lstAnalysis)
            {
                analysis.PrepareSample(sampleinfo);
            }
        }

   
        /// <summary>
        /// 清除所有关联
        /// </summary>
        public void ClearAssicate()
        {
            foreach (Analysis analysis in m_lstAnalysis)
            {
                analysis.ClearAssicate();
            }
        }

        /// <summary>
        /// 清理数据
        /// </summary>
        public void ClearData()
        {
            foreach (Analysis analysis in m_lstAnalysis)
            {
                analysis.ClearData();
            }
        }

        /// <summary>
        /// 清除所有方法
        /// </summary>
        public void DeleletAllAnalysis()
        {
            // Only group removal runs per analysis; the list is then emptied without raising
            // EventDelAnalysisChanged.
            foreach (Analysis analysis in m_lstAnalysis)
            {
                analysis.DelAllGroup();
            }
            m_lstAnalysis.Clear();
        }

        /// <summary>
        /// 删除结果文件
        /// </summary>
        /// <param name="strDir"></param>
        public static void DelAnalysisFile(string strDir)
        {
            // Deletes the directory recursively and ignores every exception, so a missing or
            // locked directory leaves no trace and the caller cannot tell whether it worked.
            try
            {
                Directory.Delete(strDir, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 创建方法
        /// </summary>
        /// <param name="analysismethodtype"></param>
        /// <returns></returns>
        public Analysis GetAnalysisByCreate(string analysismethodtype)
        {
             Analysis analysisSame=null;       
            foreach (Analysis analysis in m_lstAnalysis)
            {
                if (analysis.AnalysisType == analysismethodtype)
                {
                    analysisSame = analysis;
                    break;
                }
            }

            if (analysisSame != null)
            {
                return analysisSame;
            }

            Analysis otherAnalysis = CreateAnalysis(analysismethodtype);

            AddAnalysis(otherAnalysis);
            return otherAnalysis;
        }

        /// <summary>
        /// 查找类型的方法
        /// </summary>
        /// <param name="analysisMethodType"></param>
        /// <returns></returns>
        public Analysis FindAnalysis(string analysisMethodType)
        {
            foreach (Analysis analysis in m_lstAnalysis)
            {
                if (analysis.AnalysisType == analysisMethodType)
                {
                    return analysis;
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces an existing analysis of the same type in place, keeping its position and
        /// pushing the online status, and returns without raising any event. Otherwise it appends
        /// through AddAnalysis, which raises the add event but does not set the online status. Both
        /// paths return true.
        /// </summary>
        public bool AddExistAnalysis(Analysis analysis)
        {
            for (int index = 0; index < m_lstAnalysis.Count; index++)
            {
                if (m_lstAnalysis[index].AnalysisType == analysis.AnalysisType)
                {
                    m_lstAnalysis[index] = analysis;
                    analysis.SetAnalysisOnLineStatus(m_bOnLineStatus);
                    return true;
                }
            }
            AddAnalysis(analysis);
            return true;
        }

        /// <summary>
        /// 删除方法
        /// </summary>
        /// <param name="analysismethodtype"></param>
        public void DelAnalysis(string analysismethodtype)
        {
            foreach (Analysis analysis in m_lstAnalysis)
            {
                if (analysis.AnalysisType != analysismethodtype)
                {
                    continue;
                }
                DelAnalysis(analysis);
                break;
            }
        }

        /// <summary>
        /// 移除没有被使用的分析方法
        /// </summary>
        /// <param name="lstAnalysisType"></param>
        public void ExistAnalysisType(List<string> lstAnalysisType)
        {
            foreach (string strType in lstAnalysisType)
            {
                foreach (Analysis analysis in this.m_lstAnalysis)
                {
                    if (analysis.AnalysisType == strType)
                    {
                        this.DelAnalysis(analysis);
                        break;
                    }
                }
            }  
        }


        /// <summary>
        /// 添加一个方法
        /// </summary>
        /// <param name="analysis"></param>
        protected void AddAnalysis(Analysis analysis)
        {
            // A null analysis, such as a refused type from CreateAnalysis, is silently ignored, so
            // no null ever enters the list.
            if (analysis == null)
            {
                return;
            }
            m_lstAnalysis.Add(analysis);
            
            if (EventAddAnalysisChanged != null) 
            {
                AnalysisChangeEventArgs e = new AnalysisChangeEventArgs(analysis);
                EventAddAnalysisChanged(this, e);
            }
           
        }

        /// <summary>
        /// 删除一个方法
        /// </summary>
        /// <param name="analysis"></param>
        protected void DelAnalysis(Analysis analysis)
        {

            m_lstAnalysis.Remove(analysis);

            if (EventDelAnalysisChanged != null)
            {
                AnalysisChangeEventArgs e = new AnalysisChangeEventArgs(analysis);
                EventDelAnalysisChanged(this, e);
            }

        }


        /// <summary>
        /// 获取方法信息
        /// </summary>
        /// <returns></returns>
        public List<AnalysisInfo> GetAnalysisInfo()
        {
            List<AnalysisInfo> lstResult = new List<AnalysisInfo>();
            foreach (Analysis analysis in m_lstAnalysis)
            {
                AnalysisInfo analysisinfo = new AnalysisInfo();
                analysisinfo.MethodType = analysis.AnalysisType;
                analysisinfo.Name = analysis.GetAnalysisName();
                lstResult.Add(analysisinfo);
            }
            return lstResult;
        }


        /// <summary>
        /// 是否已经存在算法
        /// </summary>
        /// <returns></returns>
        public bool IsExistAlgorithm()
        {
            for (int i = 0; i < m_lstAnalysis.Count; i++)
            {
                // Compares through ExtFun.ToGuid rather than by string, matching the way
                // CreateAnalysis picks this type.
                if (ObdeVio.ExtFun.ToGuid("437EBEBE-DD9B-4F54-96AC-752878ED376B") == ObdeVio.ExtFun.ToGuid(m_lstAnalysis[i].AnalysisType))
                {
                    continue;
                }
                    
                for (int j = 0; j < m_lstAnalysis[i].Groups.Count; j++)
                {
                    Group group = m_lstAnalysis[i].Groups[j];
                    for (int k = 0; k < group.Algorithms.Count; k++)
                    {
                        if (group.Algorithms[k].DesSignals.Count <= 0)
                        {
                            continue;;
                        }
                        return true;
                    }
                }

            }
            return false;
            
        }

        /// <summary>
        /// 获取信号组信息
        /// </summary>
        /// <param name="analysismethodtype"></param>
        /// <returns></returns>
        public List<GroupInfo> GetGroupInfo(string analysismethodtype)
        {
            Analysis analysis = GetAnalysisByCreate(analysismethodtype);
            if (analysis == null)
            {
                return new List<GroupInfo>();
            }
            return analysis.GetGroupInfo();
        }

        /// <summary>
        /// 获取算法信息
        /// </summary>
        /// <param name="analysismethodtype"></param>
        /// <returns></returns>
        public List<SignalInfo> GetSignalInfo(string analysismethodtype)
        {
            Analysis analysis = GetAnalysisByCreate(analysismethodtype);
            if (analysis == null)
            {
                return new List<SignalInfo>();
            }
            return analysis.GetSignalInfo();
        }

        /// <summary>
        /// 获取算法信息
        /// </summary>
        /// <param name="analysismethodtype"></param>
        /// <param name="grouptype"></param>
        /// <returns></returns>
        public List<SignalInfo> GetSignalInfo(string analysismethodtype,int grouptype,bool bFindInside)
        {
            Analysis analysis = GetAnalysisByCreate(analysismethodtype);
            if (analysis == null)
            {
                return new List<SignalInfo>();
            }
            return analysis.GetSignalInfo(grouptype,bFindInside);
        }

        /// <summary>
        /// 获取结果信号组和信号信息
        /// </summary>
        /// <param name="analysismethodtype"></param>
        /// <param name="grouptype"></param>
        /// <returns></returns>
        public List<AlgorithmInfo> GetGroupSignalInfo(string analysismethodtype, int grouptype,bool bFindInside)
        {
            Analysis analysis = GetAnalysisByCreate(analysismethodtype);
            if (analysis == null)
            {
                return new List<AlgorithmInfo> ();
            }
            return analysis.GetGroupSignalInfo(grouptype,bFindInside);
        }

        /// <summary>
        /// 获取结果信号组和信号信息
        /// </summary>
        /// <param name="analysismethodtype"></param>
        /// <param name="groupSerNum"></param>
        /// <returns></returns>
        public List<AlgorithmInfo> GetGroupSignalInfo(string analysismethodtype, string groupSerNum,bool bFindInside)
        {
            Analysis analysis = GetAnalysisByCreate(analysismethodtype);
            if (analysis == null)
            {
                return new List<AlgorithmInfo>();
            }
            return analysis.GetGroupSignalInfo(groupSerNum,bFindInside);
        }

        /// <summary>
        /// 查找信号
        /// </summary>
        /// <param name="strSerialNumber"></param>
        /// <returns></returns>
        public Signal FindSignal(string strSerialNumber)
        {
            // Asks the analyses in order and stops after the first non-null result; the check sits
            // at the top of the loop, so the last analysis's answer is still kept.
            Signal signal = null;
            foreach (Analysis analysis in m_lstAnalysis)
            {
                if (signal != null)
                {
                    break;
                }
                signal = analysis.FindSignal(strSerialNumber);
            }
            return signal;
        }


        /// <summary>
        /// 获取算法
        /// </summary>
        /// <param name="strSerialNumber"></param>
        /// <returns></returns>
        public Signal FindSignal(int SignalType,string strSerialNumber)
        {
            Signal signal = null;
            foreach (Analysis analysis in m_lstAnalysis)
            {
                if (signal != null)
                {
                    break;
                }
                signal = analysis.FindSignal(SignalType,strSerialNumber);    
            }
            return signal;
        }

        /// <summary>
        /// 获取信号
        /// </summary>
        /// <param name="lstSignalID"></param>
        /// <param name="lstSignal"></param>
        public void FindSignal(List<int> lstSignalID, ref List<Signal> lstSignal,bool isIncludePrjSignal,bool bFindInside)
        {

            foreach (Analysis analysis in m_lstAnalysis )
            {
                analysis.FindSignal(lstSignalID, ref lstSignal,isIncludePrjSignal,bFindInside); ;
            }

            if (lstSignal != null)
            {
                lstSignal.Sort(Signal.SortSignal); 
            }

            return ;
        }

        /// <summary>
        /// Returns the type string itself as the file name; a null argument throws.
        /// </summary>
        public string GetAnalysisFileName(string analysismethodtype)
        {
            return analysismethodtype.ToString () ;
        }
        /// <summary>
        /// 用打开的工程里面的信号替换发给方法内部的信号(虚信号）
        /// </summary>
        public void ReplaceSourceSignal(ILookupSignal look)
        {
            foreach (Analysis analysis in m_lstAnalysis )
            {
                analysis.RepalceSourceSignalAfterOpenRun(look);
            }
        }

        /// <summary>
        /// 获取所有的信号
        /// </summary>
        public List<Signal> GetAllSignal() 
        {
            // Builds a fresh list of every analysis's destination signals in list order; changing
            // the list does not change the analyses.
            List<Signal> lstSignal = new List<Signal>();
            foreach (Analysis analysis in m_lstAnalysis)
            {
                lstSignal.AddRange(analysis.GetAllDesSignals());
            }
            return lstSignal;
        }
        /// <summary>
        /// 创建方法 
        /// </summary>
        /// <param name="analysismethodtype"></param>
        /// <returns></returns>
        protected Analysis CreateAnalysis(string analysismethodtype)
        {
            Analysis analysis = null;
            if (ObdeVio.ExtFun.ToGuid("437EBEBE-DD9B-4F54-96AC-752878ED376B") == ObdeVio.ExtFun.ToGuid(analysismethodtype))
            {
                    analysis = new AnalysisTime();
                    analysis.Init(m_AnalysisPluginManage.m_CfgNode);
            }
            else if (ObdeVio.ExtFun.ToGuid("BE2BAE12-A7F0-4F71-909D-64003DD06C92") == ObdeVio.ExtFun.ToGuid(analysismethodtype))
            {
                if (m_AnalysisPluginManage.IsCfgAllow("BE2BAE12-A7F0-4F71-909D-64003DD06C92"))
                {
                    analysis = new AnalysisMTS();
                }
            }
            else
            {
                analysis = m_AnalysisPluginManage.GetAnalysis(analysismethodtype);
            }
            // bInit is false, so Init is not called a second time for AnalysisTime, and the other
            // kinds are wired but not given Init here.
            InitAnalysis(analysis, false);
            return analysis;
        }

        /// <summary>
        /// 初始化方法的其他信息
        /// </summary>
        /// <param name="analysis"></param>
        public void InitAnalysis(Analysis analysis)
        {
            InitAnalysis(analysis, true);
        }


        private void InitAnalysis(Analysis analysis, bool bInit )
        {
            if (analysis == null)
            {
                return;
            }

            // Each setting below is assigned by reference at this moment; changing a manager field
            // later does not reach analyses that are already set up.
            analysis.SetPrjAnalysis(m_PrjAnalysis);

            analysis.SetCollect(m_SampleDataCollect, m_EventCollect);

            analysis.SetDir(m_strAnalysisParentDir );

            analysis.SetAnalysisOnLineStatus(m_bOnLineStatus);

            analysis.m_Query = m_Query;

            // The unit list is shared, not copied, so every analysis sees later changes to that
            // same list.
            analysis.m_CanSelUnits = m_lstUnit;

            analysis.m_OnlineSignalQuery = m_OnlineSignalQuery;

            analysis.m_Project = m_Project;
            // Back-pointer used by the analysis to reach this manager; Clone resets it on each
            // cloned analysis.
            analysis.m_AnalysisManage = this;

            if (bInit == true)
            {
                analysis.Init(m_AnalysisPluginManage.m_CfgNode);
            }

        }
        /// <summary>
        /// 清除方法
        /// </summary>
        public void ClearAnalysis()
        {
            foreach (Analysis analysis in m_lstAnalysis)
            {
                analysis.DelAllGroup();
            }
        }


        /// <summary>
        /// 清除方法 除了时域
        /// </summary>
        public void ClearAnalysisBesideTimeAnalysis()
        {
            Analysis analysisTime=null;
            foreach (Analysis analysis in m_lstAnalysis)
            {
                if ("437EBEBE-DD9B-4F54-96AC-752878ED376B" == analysis.AnalysisType)
                {
                    analysisTime = analysis;
                    continue; 
                }
                analysis.DelAllGroup();
            }

            m_lstAnalysis.Clear();

            if (analysisTime !=null )
            {
                m_lstAnalysis.Add(analysisTime);
            }
        }

        /// <summary>
        /// 克隆接口
        /// </summary>
        public IAnalysisManage Clone(PassParam passparam, string strDirectory, bool bNew)
        {
            AnalysisManage analsismanage = new AnalysisManage(false, strDirectory);

            analsismanage.m_SampleDataCollect = passparam.datacollect ;
            analsismanage.m_EventCollect = passparam.eventcollect;
            analsismanage.m_PrjAnalysis = m_PrjAnalysis;
            analsismanage.m_lstUnit = m_lstUnit;
            analsismanage.m_OnlineSignalQuery = m_OnlineSignalQuery;
            analsismanage.m_Project = m_Project;

            analsismanage.m_Query = passparam.query;
            analsismanage.m_AnalysisPluginManage = m_AnalysisPluginManage;

            foreach (Analysis analysis in m_lstAnalysis)
            {
                Analysis newAnalysis = analysis.Clone(passparam, strDirectory, bNew);
                // Without this the clone would still point at the source manager.
                newAnalysis.m_AnalysisManage = analsismanage;
                analsismanage.m_lstAnalysis.Add (newAnalysis );
            }

            return analsismanage;
        }


        /// <summary>
        /// 重新从打开的工程设置所有方法信号关联关系
        /// </summary>
        /// <param name="dictionary"></param>
        public void ReplaceSourceSignal(Dictionary<string, Signal> dictionary)
        {
            foreach (Analysis analysis in m_lstAnalysis)
            {
                analysis.ReplaceSourceSignalAfterClone(dictionary);
            }
        }

        /// <summary>
        /// 管理器使用的
        /// </summary>
        public void StopSample()
        {
            foreach (Analysis analysis in m_lstAnalysis)
            {
                analysis.StopSample();
            }
        }
        /// <summary>
        /// 保存方法配置
        /// </summary>
        public void SaveAnalysis(XmlElement node)
        {
            
            foreach (Analysis analysis in m_lstAnalysis)
            {
                XmlElement el = node.OwnerDocument.CreateElement("Analysis");
                
                analysis.SaveAnaLysis(el);

                node.AppendChild(el);
            }
        }

        /// <summary>
        /// 加载方法
        /// </summary>
        /// <param name="node"></param>
        public bool LoadAnalysis(string strDirectory, XmlNode node, bool bNew, bool bOnline)
        {  
            XmlNode analysisNode = node.Attributes.GetNamedItem("AnalysisType");
            if (analysisNode == null)
            {
                return false;
            }
            Analysis analysis = GetAnalysisByCreate(analysisNode.InnerText);
            if (analysis == null)
            {
                return false;
            }
            bool bResult = false;
            try
            {
                analysis.DelAllGroup();
                bResult = analysis.LoadAnalysis(strDirectory, node, bNew, bOnline);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Writes each analysis to its own file; failures are logged by the static overload and do
        /// not stop the rest.
        /// </summary>
        public void SaveAnalysis(bool bBackup)
        {
            foreach (Analysis analysis in m_lstAnalysis)
            {
                  SaveAnalysis(analysis, bBackup);
            }
        }

     
        /// <summary>
        /// 保存方法属性
        /// </summary>
        public static void SaveAnalysis(Analysis analysis, bool IsBackUp) 
        {
            
            string strPath = analysis.AnalysisPath ;
     
            if (string.IsNullOrEmpty(strPath))
            {
                return;
            }
            
            try
            {
                if (!Directory.Exists(analysis.AnalysisDir ))
                {     
                    Directory.CreateDirectory(analysis.AnalysisDir  );
                }

                XmlElement node = null;
                XmlDocument xmlDoc = ObdeVio.Utility.NewXmlDoc("Analysis", out node);

                analysis.SaveAnaLysis(node);
                xmlDoc.Save(strPath);

                if (IsBackUp && analysis.AnalysisType == "437EBEBE-DD9B-4F54-96AC-752878ED376B")
                {
                    strPath = strPath + "bak";
                    xmlDoc.Save(strPath);
                }
            }
            catch (Exception err)
            {
                ObdeVio.Utility.WriteLog(err.Message + err.StackTrace,ObdeVio.Utility.LogLevel.Error);
            }

           
        }      

        /// <summary>
        /// 加载方法属性
        /// </summary>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        /// <returns></returns>
        public bool LoadAnalysis(string strDirectory, bool bNew, bool bOnline)
        {
            bool bResult = true ;
            foreach (string strTypeName in m_lstAnalysisType)
            {
                Analysis analysis = GetAnalysisByCreate(strTypeName.ToString());
                if (analysis == null)
                {
                    continue;
                }
                if (!LoadAnalysis(strDirectory,analysis, bNew,bOnline))
                {
                    bResult = false;
                    continue;
                   
                }
            }
            return bResult;

        }

        /// <summary>
        /// 加载方法属性
        /// </summary>
        /// <param name="parentDir"></param>
        /// <param name="bNew"></param>
        /// <returns></returns>
        public bool LoadAnalysis(string parentDir, Analysis analysis, bool bNew,bool bOnline)
        {
            string path = analysis.AnalysisPath;
            XmlNode node=null;

            if (!File.Exists(path))
            {
                return false;
            }

            node = ObdeVio.Utility.GetXmlNode(path, "Analysis");

            return analysis.LoadAnalysis(parentDir, node, bNew, bOnline);

        }

        /// <summary>
        /// 连接方法关系
        /// </summary>
        /// <param name="manage"></param>
        /// <returns></returns>
        public bool LinkAssicate(IAnalysisManage manage)
        {
            AnalysisManage analsismanageother = manage as AnalysisManage;
            if (analsismanageother == null)
            {
                return false;
            }
            for (int index = 0; index < m_lstAnalysis.Count; index++)
            {
                Analysis analysisSelf = m_lstAnalysis[index];
                Analysis analysisOther=null;
                bool bSame = false;

                for (int i = 0; i < analsismanageother.m_lstAnalysis.Count; i++)
                {
                    if (analsismanageother.m_lstAnalysis[i].AnalysisType == m_lstAnalysis[index].AnalysisType)
                    {
                        analysisOther = analsismanageother.m_lstAnalysis[i];
                        bSame = true;
                        break;
                    }
                }
                if (bSame == false)
                {
                    return false;
                }
                if (m_lstAnalysis[index].IsSameParam(analysisOther) == false)
                {
                    return false;
                }
                if (analysisSelf.LinkAssicate(analysisOther) == false)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// 设置所有状态
        /// </summary>
        /// <param name="nStatus"></param>
        public void SetAllSignalStatus(int nStatus)
        {
            for (int index = 0; index < m_lstAnalysis.Count; index++)
            {
                m_lstAnalysis[index].SetAllSignalStatus(nStatus);
            }
        }

        /// <summary>
        /// 检查所有无效信号颜色状态
        /// </summary>
        public void CheckAllSignalValidStatus()
        {
            Analysis analysisTime = GetAnalysisByCreate("437EBEBE-DD9B-4F54-96AC-752878ED376B");
            if (analysisTime == null)
            {
                return;
            }
            analysisTime.SetAllSignalValid(0);
            for (int index = 0; index < m_lstAnalysis.Count; index++)
            {
                if (m_lstAnalysis[index].AnalysisType == "437EBEBE-DD9B-4F54-96AC-752878ED376B")
                {
                    continue;
                }
                m_lstAnalysis[index].CheckAllSignalValid();
            }
        }


        /// <summary>
        /// 系统配置否有改变
        /// </summary>
        /// <returns></returns>
        public bool IsModify()
        {
            foreach (Analysis analysis in m_lstAnalysis)
            {
                if (analysis.IsModify())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 改变缓冲区大小
        /// </summary>
        public void ChangeMemoryBufferCount()
        {
            for (int index = 0; index < m_lstAnalysis.Count; index++)
            {
                m_lstAnalysis[index].ChangeMemoryBufferCount();
            }
        }


        /// <summary>
        /// Sums each analysis's count; the Need…Count methods below work the same way, and all give
        /// 0 for an empty list.
        /// </summary>
        public int NeedJumpBufferCount()
        {
            int nCount = 0;
            for (int index = 0; index < m_lstAnalysis.Count; index++)
            {
                nCount += m_lstAnalysis[index].NeedJumpBufferCount();
            }
            return nCount;
        }

        /// <summary>
        /// 统计算法需要的缓冲区大小
        /// </summary>
        public int NeedStatBufferCount()
        {
            int nCount = 0;
            for (int index = 0; index < m_lstAnalysis.Count; index++)
            {
                nCount += m_lstAnalysis[index].NeedStatBufferCount();
            }
            return nCount;
        }


        /// <summary>
        /// 序列算法索引缓冲区大小
        /// </summary>
        public int NeedSerialBufferCount()
        {
            int nCount = 0;
            for (int index = 0; index < m_lstAnalysis.Count; index++)
            {
                nCount += m_lstAnalysis[index].NeedSerialBufferCount();
            }
            return nCount;
        }

        /// <summary>
        /// 每一分析方法需要的缓冲区大小
        /// </summary>
        public int NeedOneBlockBufferSize(ref int nTmpBufferSize)
        {
            int nCount = 0;
            for (int index = 0; index < m_lstAnalysis.Count; index++)
            {
                nCount += m_lstAnalysis[index].NeedOneBlockBufferSize(ref nTmpBufferSize);
            }
            return nCount;
        }

        /// <summary>
        /// nBlockSize is threaded through all analyses in list order, and the caller reads whatever
        /// the last one leaves in it.
        /// </summary>
        public void GetMinContinueDataCount(ref int nBlockSize)
        {
            for (int index = 0; index < m_lstAnalysis.Count; index++)
            {
                m_lstAnalysis[index].GetMinContinueDataCount(ref nBlockSize);
            }
        }

        public bool IsExistSignalOffline()
        {
            for (int index = 0; index < m_lstAnalysis.Count; index++)
            {
                if (m_lstAnalysis[index].IsExistSignalOffline())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 计算范围
        /// </summary>
        public  void CalRange(int nInstatntIndex, double dbStart, double dbEnd,double dbPos)
        {
            for ( int index = 0; index < m_lstAnalysis.Count; index++)
            {
                m_lstAnalysis[index].CalRange( nInstatntIndex, dbStart, dbEnd,dbPos);
            }
        }

        /// <summary>
        /// 获取方法细节
        /// </summary>
        /// <returns></returns>
        public string GetAlgParamDetail()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < m_lstAnalysis.Count; i++)
            {
                if ("437EBEBE-DD9B-4F54-96AC-752878ED376B" == m_lstAnalysis[i].AnalysisType)
                {
                    continue;
                }
                sb.Append(m_lstAnalysis[i].GetAlgParamDetail());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the first non-null group, trying analyses in list order, or null when none makes
        /// a group of this type.
        /// </summary>
        public Group CreatePrjGroup(int type)
        {
            for (int i = 0; i < m_lstAnalysis.Count; i++)
            {
                Group group;
                group = m_lstAnalysis[i].CreatePrjGroup(type);
                if (group != null)
                {
                    return group;
                }
                
            }
            return null;
        }

        /// <summary>
        /// 切换菜单栏
        /// </summary>
        /// <param name="menuName"></param>
        public void SwitchMenu(string menuName)
        {
            foreach (Analysis analysis in m_lstAnalysis)
            {
                analysis.SwitchMenu(menuName);
            }
        }

        /// <summary>
        /// 切换模块
        /// </summary>
        /// <param name="moduleType"></param>
        public void SwitchModule(string moduleType)
        {
            foreach (Analysis analysis in m_lstAnalysis)
            {
                analysis.SwitchModule(moduleType);
            }
        }
    }
}
