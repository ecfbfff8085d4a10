/*
 * Loads channel and analysis parameters into the main controller from an XML node or a parameter
 * file, and builds a text summary of a parameter file's channels. LoadAllParam stops sampling and
 * shows a tip. It picks the XML or the Excel loader by the file's ending, then hides the tip and
 * restarts sampling, even after an exception. LoadParam reads the group-channel section only when
 * the control mode is not zero. It treats the AnalysisTime entry apart from the other analyses,
 * then rechecks signals once all analyses are loaded. LoadParam and UseDefaultChannelParam both
 * clear m_OnlineAnalysisManage before channels change, and both set m_IsChannelParamChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using ObdeVio;
using static ObdeVio.Utility;
using Common;
using Algorithm;
using Channel;

namespace MainController
{
    /// <summary>
    /// 算法参数操作接口
    /// </summary>
    public partial class ParamOperator : IParamOperator
    {
        #region 加载算法参数

        /// <summary>
        /// 从XML节点中加载通道和算法参数
        /// </summary>
        /// <param name="node">XML节点</param>
        /// <param name="errorString">错误串信息</param>
        /// <returns>加载算法参数数据结果</returns>
        public bool LoadParam(XmlNode node, out string errorString)
        {
            // bResult stays true unless the channel comparison below fails, and that failure does
            // not stop the analysis loading that follows.
            errorString = "";
            bool bResult = true;
            // When the control mode is zero, the channel section is ignored and only analyses are
            // loaded against the current channels.
            if (m_MainConroller.GetCSControlMode() != 0)
            {
                XmlNode groupChannelManageNode = node.SelectSingleNode("GroupChannelManage");
                if (groupChannelManageNode == null)
                {
                    // This early return happens before anything is cleared, so the current
                    // analyses and channels stay as they were.
                    return false;
                }

                // Existing analyses are dropped here; the ones in the node are loaded again
                // further down.
                m_OnlineAnalysisManage.ClearAnalysis();
                // A separate GroupChannelManage is read from the same node so it can be compared
                // with the online one after loading and the hardware call.
                GroupChannelManage groupChannelManage = new GroupChannelManage();
                groupChannelManage.Read(groupChannelManageNode);
                m_OnlineGroupChannelManage.LoadGroupChannel(groupChannelManageNode);
                m_HardwareUser.DownAndGetAllChannel();
                StringBuilder errorBuilder = null;
                // Any return value other than 1 counts as a mismatch: the builder's text is handed
                // out and bResult becomes false, but loading goes on.
                if (groupChannelManage.IsKeepContinueSameParam(m_OnlineGroupChannelManage, true, out errorBuilder) != 1)
                {
                    errorString = errorBuilder.ToString();
                    bResult = false;
                }
                // Set even when the comparison failed.
                m_IsChannelParamChange = true;
            }

            //分析方法参数
            XmlNode node_AnalysisManage = node.SelectSingleNode("AnalysisManage");
            if (node_AnalysisManage == null)
            {
                // With no AnalysisManage section, the result depends only on the channel step,
                // which is true when that step was skipped.
                return bResult;
            }

            XmlNodeList nodes = node_AnalysisManage.SelectNodes("Analysis");
            // The analysis created for this type identifier must already exist; if it does not,
            // the method returns false even though channels may already have been replaced.
            AnalysisTime analysisTime = m_OnlineAnalysisManage.GetAnalysisByCreate("437EBEBE-DD9B-4F54-96AC-752878ED376B") as AnalysisTime;
            if (analysisTime == null)
            {
                return false;
            }

            if (m_MainConroller.GetCSControlMode() != 0)
            {
                // Only the first Analysis node with this type is used, and it is loaded into the
                // existing object through LoadAnalysisEx, not added through LoadAnalysis.
                foreach (XmlNode nodeTemp in nodes)
                {
                    XmlNode typeNode = nodeTemp.Attributes.GetNamedItem("AnalysisType");
                    if (typeNode != null && typeNode.InnerText == "437EBEBE-DD9B-4F54-96AC-752878ED376B")
                    {
                        analysisTime.LoadAnalysisEx(nodeTemp, m_MainConroller.GetOnlineDir(), false, true);
                        break;
                    }
                }
            }

            foreach (XmlNode nodeTemp in nodes)
            {
                XmlNode typeNode = nodeTemp.Attributes.GetNamedItem("AnalysisType");
                // Nodes without an AnalysisType attribute are skipped, as is the time-type node.
                // In mode zero, the time-type node is therefore never loaded.
                if (typeNode == null || typeNode.InnerText == "437EBEBE-DD9B-4F54-96AC-752878ED376B")
                {
                    continue;
                }
                m_OnlineAnalysisManage.LoadAnalysis(m_MainConroller.GetOnlineDir(), nodeTemp, false, true);
            }
            // The manager is passed to itself so source signals are rebound among the analyses
            // just loaded; validity is checked only after that rebinding.
            m_OnlineAnalysisManage.ReplaceSourceSignal(m_OnlineAnalysisManage);
            m_OnlineAnalysisManage.CheckAllSignalValidStatus();
            return bResult;
        }

        /// <summary>
        /// 使用默认的通道参数
        /// </summary>
        /// <returns>默认是否执行完成</returns>
        public bool UseDefaultChannelParam()
        {
            // Refuses before touching anything when parameters cannot be handled.
            if (!this.IsParamCanDeal())
            {
                return false;
            }

            // Analyses are cleared before the default channel parameters are applied, as in
            // LoadParam.
            m_OnlineAnalysisManage.ClearAnalysis();

            m_HardwareUser.UseDefaultChannelParam();

            m_IsChannelParamChange = true;

            // Only this method raises paramChanged; LoadParam does not.
            if (paramChanged != null)
            {
                paramChanged(this, new EventArgs());
            }

            return true;
        }

        /// <summary>
        /// 加载参数，参数为XML或参数文件路径
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="errorInfo">错误提示信息</param>
        /// <returns>加载参数是否成功</returns>
        public bool LoadAllParam(string path, out string errorInfo)
        {
            bool result = false;
            // Sampling is stopped before any loading; ScopSample at the end runs on every path,
            // including after an exception.
            m_MainConroller.StopSample(false);
            errorInfo = "";
            try
            {
                m_MainConroller.ShowTip(MultiLanguage.GetText(354), false);

                // The path ending is compared, ignoring case, with two localized text entries; any
                // other ending goes to the Excel loader.
                if (path.EndsWith(MultiLanguage.GetText(1061), StringComparison.CurrentCultureIgnoreCase)
                    || path.EndsWith(MultiLanguage.GetText(1075), StringComparison.CurrentCultureIgnoreCase))
                {
                    result = LoadAllParamXML(path, out errorInfo);
                }
                else
                {
                    // Only the Excel path checks this here; when it fails, nothing is loaded and
                    // HideTip and the sampling restart below still run.
                    if (IsParamCanDeal())
                    {
                        result = LoadParamFromExcel(path);
                    }
                }

                m_MainConroller.HideTip();
            }
            catch (Exception ex)
            {
                // result keeps the value it had before the loader threw, so an exception in either
                // loader returns false.
                WriteLog(ex.Message + ex.StackTrace, LogLevel.Error);
                m_MainConroller.HideTip();
            }

            m_MainConroller.ScopSample();
            return result;
        }

        #endregion

        #region 加载算法参数基础数据

        /// <summary>
        /// 获得指定参数文件的基础信息 xml or excel 文件
        /// </summary>
        /// <param name="path">文件名</param>
        /// <returns>参数文件的基础信息，其中包括通道类型，通道数量信息等</returns>
        public string GetAllParamBaseInfo(string path)
        {
            // Any failure, including an exception from either loader, yields an empty string;
            // exceptions are logged, not rethrown.
            string result = "";
            try
            {
                if (path.EndsWith(MultiLanguage.GetText(1061), StringComparison.CurrentCultureIgnoreCase)
                    || path.EndsWith(MultiLanguage.GetText(1075), StringComparison.CurrentCultureIgnoreCase))
                {
                    result = this.LoadParamBaseInfoFromXML(path);
                }
                else
                {
                    result = this.LoadParamBaseInfoFromExcel(path);
                }
            }
            catch (Exception ex)
            {
                WriteLog(ex.Message + ex.StackTrace, LogLevel.Error);
            }

            return result;
        }

        /// <summary>
        /// 通过XML获得参数基础信息
        /// </summary>
        /// <param name="path">XML路径</param>
        /// <returns>XML参数对应的基础参数</returns>
        private string LoadParamBaseInfoFromXML(string path)
        {
            // An empty string is returned when parameters cannot be handled, when the file is
            // missing, or when the JalneTec root or the GroupChannelManage node is absent.
            string result = "";
            if (!this.IsParamCanDeal())
            {
                return result;
            }

            XmlNode jalnetecNode = null;
            XmlNode groupChannelManageNode = null;
            if (System.IO.File.Exists(path))
            {
                jalnetecNode = GetXmlNode(path, "JalneTec");
                if (jalnetecNode == null)
                {
                    return result;
                }

                groupChannelManageNode = jalnetecNode.SelectSingleNode("GroupChannelManage");
                if (groupChannelManageNode == null)
                {
                    return result;
                }
            }
            else
            {
                return result;
            }

            // setups and sorts collect distinct non-empty values; channelNumList holds one entry
            // per measure type.
            List<string> setups = new List<string>();
            List<string> sorts = new List<string>();
            List<ParamChnInfo> channelNumList = new List<ParamChnInfo>();//通道数量列表
            XmlNodeList groupchannelNodes = groupChannelManageNode.SelectNodes("GroupChannel");
            foreach (XmlNode groupChannelNode in groupchannelNodes)
            {
                XmlNodeList channelNodes = groupChannelNode.SelectNodes("HardChannel");
                foreach (XmlNode hardchannelNode in channelNodes)
                {
                    // Only channels with ChannelStyle 0 are counted. A missing ChannelStyle or
                    // MeasureType attribute throws here, and GetAllParamBaseInfo catches it.
                    int type = Convert.ToInt32(hardchannelNode.Attributes["ChannelStyle"].Value);
                    if (type != 0)
                    {
                        continue;
                    }

                    int measure = Convert.ToInt32(hardchannelNode.Attributes["MeasureType"].Value);
                    bool bHaveMeasure = false;
                    ParamChnInfo paramChnInfo = null;
                    foreach (var item in channelNumList)
                    {
                        if (item.MeasureType == measure)
                        {
                            bHaveMeasure = true;
                            paramChnInfo = item;
                            break;
                        }
                    }
                    // The entry is created before the used-flag check. A measure type whose
                    // channels are all unused is therefore listed with a count of 0.
                    if (!bHaveMeasure)
                    {
                        paramChnInfo = new ParamChnInfo();
                        paramChnInfo.MeasureType = measure;
                        paramChnInfo.Name = IniCfgQuery.GetMeasureTypeName(measure);
                        channelNumList.Add(paramChnInfo);
                    }

                    XmlNode channelUse = hardchannelNode.SelectSingleNode("ChanUsedFlag");
                    if (channelUse != null)
                    {
                        string value = channelUse.InnerXml;
                        // Only the exact text "0" marks a channel unused; a missing or other flag
                        // counts it as used. Unused channels also add no Setup or Sort value.
                        if (!string.IsNullOrEmpty(value) && value == "0")
                        {
                            continue;//如果该通道未使用则不处理
                        }
                    }

                    paramChnInfo.ChnCount++;

                    XmlNode setupNode = hardchannelNode.SelectSingleNode("Setup");
                    if (setupNode != null)
                    {
                        string setup = setupNode.InnerXml;
                        if (!string.IsNullOrEmpty(setup))
                        {
                            if (!setups.Contains(setup))
                            {
                                setups.Add(setup);
                            }
                        }
                    }

                    XmlNode sortNode = hardchannelNode.SelectSingleNode("Sort");
                    if (sortNode != null)
                    {
                        string sort = sortNode.InnerXml;
                        if (!string.IsNullOrEmpty(sort))
                        {
                            if (!sorts.Contains(sort))
                            {
                                sorts.Add(sort);
                            }
                        }
                    }
                }
            }

            // For example, used counts of 3 and 5 for two measure types give a total of 8.
            int total = 0;
            foreach (var item in channelNumList)
            {
                total += item.ChnCount;
            }

            // A positive total already implies at least one entry, so the count check adds no
            // further case.
            if (total > 0 && channelNumList.Count > 0)//如果通道数量大于0则有效
            {
                // Entries are ordered by MEASURETYPESORT, so the lines below appear in that order.
                channelNumList.Sort(MEASURETYPESORT);

                // The header is a localized format filled with the total.
                result = string.Format(MultiLanguage.GetText(50931), total);

                foreach (var item in channelNumList)
                {
                    // Measure types left at zero by unused channels are left out of the text.
                    if (item.ChnCount == 0)
                    {
                        continue;
                    }
                    // Each measure type adds a line "Name:Count".
                    result = string.Concat(result, Environment.NewLine, item.Name, ":", item.ChnCount);
                }

                // The setup and sort totals are appended only when the sort-support flag is set;
                // otherwise those lists are collected but unused.
                if (Channel.EIDAssManage.m_bSupportSort)
                {
                    String[] strings = new String[] {
                        result,
                        Environment.NewLine,
                        string.Format(MultiLanguage.GetText(50934), setups.Count),
                        Environment.NewLine,
                        string.Format(MultiLanguage.GetText(50935), sorts.Count)
                    };
                    result = String.Concat(strings);
                }
            }

            return result;
        }
        #endregion
    }
}
