/*
 * Computes and changes per-channel data settings for an open run, and merges other runs'
 * configuration and data files into it. Most methods first get the run's time analysis and the
 * channel or instrument managers, and return false, zero or nothing when the analysis is missing.
 * Changes go back through the analysis or the run file with calls such as UpdateFileHeaderInfo,
 * UpdateChannelInfo, SaveRun or SaveEventAndDataInfo. CombineRun works in three stages: it appends
 * usable channel-group nodes to the project file, appends analysis nodes to the analysis file,
 * then copies data files and their ".jump" companions next to that file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Algorithm;
using System.Windows.Forms;
using Channel;
using System.Xml;
using System.IO;
using System.Runtime.Remoting.Channels;
using ObdeVio;
namespace Project
{
    /// <summary>
    /// 工程操作对象
    /// </summary>
    public partial class Run : IRunEx, IRun, ILookupSignal
    {
        /// <summary>
        /// 用平均值修改偏置系数
        /// </summary>
        public void OffsetAverageData(Action<string, bool> eventstring)
        {
         
           

            // No signal is touched unless the group manager reports continuous sampling.
            GroupChannelManage manage = GetChannelGroupManage();
            if (manage.IsContinueSample()==false)
            {
                return;
            }
            
            AnalysisTime timeAnalysis = GetTimeAnalysis();

            List<int> Lsttype = new List<int>();
            // Only signals of the EAT_AOSorDO analysis type are collected for averaging.
            Lsttype.Add((int)(AnalysisType.EAT_AOSorDO));
          
            List<Signal> lstsignal=new List<Signal>();
            timeAnalysis.FindSignal(Lsttype, ref lstsignal, true, false);

            for (int i = 0; i < lstsignal.Count; ++i)
             {
                Algorithm.Signal aa = lstsignal[i]; 
                
                // The signal's old offset coefficient is cleared before any of its data is read.
                aa.GetAttri().m_OffsetCoief = 0;
                long totalcount=  aa.GetTotalDataCount();
                // A progress message naming the current signal goes to the optional callback, with
                // false as its flag.
                string str = string.Format(MultiLanguage.GetText(1393), aa.GetName());
               if(eventstring!=null)
               {eventstring(str,false);
               }
                // Data is read in frames of at most 10000 samples. The frame count rounds up, so
                // 25000 samples give 2 full frames plus 1, which is 3 frames.
                int framecount = 10000;
                int frame=(int)(totalcount / framecount);
                if(totalcount%framecount!=0)
                {frame= frame+1;}

                double senum = 0;
                long nPos=0;
               for (int k = 0; k < frame; ++k)
                {
                   // Only the final frame may shrink to the remainder. For 25000 samples the last
                   // read asks for 25000 % 10000 = 5000 samples. When the total is an exact
                   // multiple, every frame stays at 10000.
                   if(k==frame-1)
                   {
                       if(totalcount%framecount!=0)
                       {framecount=(int)(totalcount % framecount);}
    
                   }

                   float[] tdata=null;
                   float[] valueex=null;

                   // Reading starts at nPos, which advances by the count actually read. The
                   // returned count, not the requested size, drives the sum and the weighting
                   // below.
                   long readcount = aa.ReadSerialDataFromFile(0, nPos, framecount, ref tdata, ref valueex, false);

                   double sum = 0;
                   for (int j = 0; j < readcount; ++j)
                   {
                    
                           sum += tdata[j];
                       

                   }

                 

                   // The running mean is weighted by the samples read so far, so every sample
                   // counts equally and a shorter last frame carries only its own share.
                   senum = (senum * nPos + sum) / (nPos + readcount);

                   nPos += readcount;
               }

               // The stored offset is the negated overall mean, so a mean of 0.25 is stored as
               // -0.25. With no data the frame loop never runs and the offset stays zero.
               aa.GetAttri().m_OffsetCoief = -(float)senum;


            }
            // After all signals are done, an empty message is sent once to end the progress
            // reporting. Nothing is sent when the callback is null.
            if(eventstring!=null)
            {
                eventstring("",false);
            }
        }
        /// <summary>
        /// 修改传输系数
        /// </summary>
        /// <param name="lstMachineId"></param>
        /// <param name="lstChannelId"></param>
        /// <param name="lstTransFactor"></param>
        public void MoidfyTransFactor(List<int> lstMachineId, List<int> lstChannelId, List<double> lstTransFactor)
        {
            // Only the analog channels currently shown are considered. The method does nothing
            // without a time analysis or when there are no such channels.
            AnalysisTime analysisTime = GetTimeAnalysis();
            List<HardChannel> chns = m_InstruementManage.GetShowAnalogChannels();
            if (analysisTime == null || chns.Count == 0)
                return;
            // The channel-id list must have exactly one entry per shown analog channel. Otherwise
            // a warning is shown and nothing is changed.
            if (lstChannelId.Count != chns.Count)
            {
                string str =string.Format( MultiLanguage.GetText(22033),lstMachineId.Count, chns.Count);
                DHMsgBox.Show(str,MessageBoxIcon.Warning,"");
                return;
            }
            /// 如果在模拟通道中
            for (int i = 0, count = lstMachineId.Count; i < count; i++)
            {
                // The incoming ids are 1-based and the channels store 0-based ids. For example,
                // machine 1 and channel 3 match the channel with machine id 0 and channel id 2.
                // The three input lists are indexed in parallel up to the machine-id count.
                int machineID = lstMachineId[i]-1;
                int chid = lstChannelId[i]-1;
                double transFactor = lstTransFactor[i];
                HardChannel hardChn = null;
                // A linear search stops at the first channel matching both ids. Unmatched pairs
                // are skipped silently.
                for (int j = 0; j < chns.Count;j++ )
                {
                    HardChannel chn = chns[j];
                    if (chn.m_nMachineID == machineID && chn.m_nChannelID == chid)
                    {
                        hardChn = chn;
                        break;
                    }
                }
                if (hardChn != null)
                {
                   Signal sig= analysisTime.GetSignalBaseHardChannel(hardChn);
                    // Only hardware signals are updated, and only when the channel's group is
                    // found by its group id and machine IP.
                    if(sig!=null && sig is HardWareSignal)
                    {
                        ChannelGroup findChannelGroup = null;
                        int nGroupID=hardChn.m_nChannelGroupID;
                        string strIp=hardChn.m_strMachineIP;
                        
                        m_InstruementManage.GetGroupChannel(nGroupID, strIp,out findChannelGroup);
                        if (findChannelGroup != null)
                        {
                            // The new factor is narrowed to float. The channel's coefficients are
                            // recomputed before the signal attributes are refreshed from the
                            // channel and its group.
                            hardChn.m_fltTransFactor = (float)transFactor;
                            hardChn.CalcChannelCoiefs();
                            (sig as HardWareSignal).UpdateSignalAttri(hardChn, findChannelGroup, true);
                        }
                    }
                   
                }
            }
            // The file header is updated once after the whole loop, even when no pair matched.
            analysisTime.UpdateFileHeaderInfo();

        }
        /// <summary>
        /// 添加程序关闭运行时间
        /// </summary>
        /// <param name="pos"></param>
        public void AddRebackRunKeepTime(long pos, long nAbTime)
        {
            // The binary time value is turned into a DateTime only to record its text form next to
            // the raw value.
            DateTime dt = DateTime.FromBinary(nAbTime);

            // The entry also records the instrument's current sample frequency. The event and data
            // info is saved right after it is added.
            m_SampleDataCollect.AddKeepSampleInfo(pos, nAbTime, m_InstruementManage.GetSampleFreq(), dt.ToString(), true);
            SaveEventAndDataInfo(false,false);
        }
        public bool ModifyParam(string ip, int groupchannelID, int channelID, int cellID,int channelStyle, int paramID, string paramvalue)
        {
            // The channel is looked up by IP, group id, channel id, cell id and channel style
            // together.
            Channel_Key key = new Channel_Key();
            key.m_strIP = ip;
            key.m_nChannelGroupID = groupchannelID;
            key.m_nChannelID = channelID;
            key.m_nCellID = cellID;
            key.m_nChannelStyle = channelStyle;
            ChannelGroup group;
            HardChannel channel;
            bool ret = this.m_InstruementManage.GetChannel(key,out group,out channel);
            if (!ret)
            {
                // An unknown channel returns false with nothing changed.
                return false;
            }
            // The parameter changes on the hardware channel first. The time analysis then gets
            // both the group and the channel to refresh its view.
            channel.ModifyParam(paramID, paramvalue, true);

            AnalysisTime a =(AnalysisTime) GetITimeAnalysis();
                
            a.UpdateChannelInfo(group, channel,true);
               
            return true;

        }

        /// <summary>
        /// 用于判断该通道是否是不需要归零调整通道
        /// 若是依赖通道，则需要对父通道迭代归零调整
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="groupchannelID"></param>
        /// <param name="channelID"></param>
        /// <returns></returns>
        public bool IsChnBalance(string ip,int groupchannelID,int channelID)
        {
            // Cell id and channel style are fixed at zero for this lookup.
            Channel_Key key = new Channel_Key();
            key.m_strIP = ip;
            key.m_nChannelGroupID = groupchannelID;
            key.m_nChannelID = channelID;
            key.m_nCellID = 0;
            key.m_nChannelStyle = 0;
            ChannelGroup group;
            HardChannel channel;
            bool ret = this.m_InstruementManage.GetChannel(key,out group,out channel);
            if (ret == false)
            {
                // A channel that can't be found counts as true, the same answer as a channel that
                // can balance.
                return true;
            }
            return CanDoBalance(channel);
        }
        
        /// <summary>
        /// 创建输出通道数据文件和信号
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="desSignal"></param>
        /// <returns></returns>
        public bool CreateOutDataGroupAndSignal(Signal signal, out Signal desSignal)
        {
            desSignal = null;
            GroupChannelManage manage = GetChannelGroupManage();
            AnalysisTime timeAnalysis = GetTimeAnalysis();
            if (timeAnalysis == null)
            {
                return false;
            }
            HardChannel hardChannel=null;
            OutDataSignal hardwaresinal;
            // The manager builds the output group from the source signal and hands back its
            // hardware channel through an out parameter. A null channel aborts the method before
            // anything is added.
            ChannelGroup group = manage.CreateInsideOutGroup(signal, out hardChannel);
            if (hardChannel == null)
            {
                return false;
            }
            AddNewHardGroup(timeAnalysis, group);
            OutDataAlgorithm a;
            // After the group is added to the analysis, the output-data signal created for that
            // hardware channel is looked up. The algorithm returned alongside it is not used.
            timeAnalysis.FindOutDataSignal(hardChannel, out hardwaresinal,out a);
            desSignal = hardwaresinal;
            // The run is saved before the result is checked, so it is saved even when no output
            // signal was found.
            SaveRun(false);
            if (desSignal == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 删除输出通道数据文件和信号
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public bool DelOutDataGroupAndSignal(Signal signal)
        {

            GroupChannelManage manage = GetChannelGroupManage();
            AnalysisTime timeAnalysis = GetTimeAnalysis();
            if (timeAnalysis == null)
            {
                return false;
            }
            // The group is removed from the manager first and then from the analysis. The result
            // tells only whether the manager found a group for the signal.
            ChannelGroup findchannelGroup = manage.DelInsideOutGroup(signal);
            RemoveHardGroup(timeAnalysis, findchannelGroup);
            return findchannelGroup != null;
        }
        /// <summary>
        /// 清除输出信号数据
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public bool ClearOutSignalData(Signal signal)
        {
            AnalysisTime timeAnalysis = GetTimeAnalysis();
            if (timeAnalysis == null)
            {
                return false;
            }
            // The signal's data list is what the analysis clears, and its result is returned
            // unchanged.
            return timeAnalysis.ClearOutData(GetDataList(signal));       
        }
        /// <summary>
        /// 写输出信号数据
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="nBlockIndex"></param>
        /// <param name="lPos"></param>
        /// <param name="nPerChnCount"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool WriteOutSignalData(Signal signal, int nBlockIndex, long lPos, int nPerChnCount, byte[] data)
        {
            AnalysisTime timeAnalysis = GetTimeAnalysis();
            if (timeAnalysis != null)
            {
                // Data is written by the signal's channel-group id. True only reports that a time
                // analysis existed, not how the write turned out.
                WriteOutData(timeAnalysis, signal.GetChannelGroupID(), nBlockIndex, lPos, nPerChnCount, data);
                return true;
            }
            return false;
        }


        /// <summary>
        /// 读取所有数据
        /// </summary>
        /// <param name="lstSignalName">通道名称</param>
        /// <param name="desData">目标数据</param>
        /// <param name="xData">X轴数据</param>
        /// <returns>Y轴数据</returns>
        public int ReadAllData(out List<string> lstSignalName, out List<float[]> desData, out double[] xData)
        {
            AnalysisTime timeAnalysis = GetTimeAnalysis();
            // The out values start empty, so callers get empty lists, an empty x array and zero
            // when there is no time analysis.
            xData = new double[0];
            lstSignalName = new List<string>();
            desData = new List<float[]>();
            if (timeAnalysis == null)
            {
                return 0;
            }
            return timeAnalysis.ReadAllData(out lstSignalName, out desData, out xData);
        }

        /// <summary>
        /// 将多个工程合并为一个工程(用于多设备同时仿真的情况)
        /// </summary>
        /// <param name="lstRunPath">所有待合并的工程</param>
        /// <returns>是否操作成功 如果工程中无分析子节点将不会进行修改直接返回 结果为true</returns>
        public bool CombineRun(List<string> lstRunPath)
        {
            // Each key is the name of a channel-group element under GroupChannelManage. Its list
            // gathers matching nodes taken from the other runs.
            Dictionary<string, List<XmlNode>> allSourceNode = new Dictionary<string, List<XmlNode>>();
            allSourceNode.Add("NotAssicateInstrGroupChannel", new List<XmlNode>());
            allSourceNode.Add("GroupChannel", new List<XmlNode>());
            ///仪器源通道需要根据硬件类型判断哪些不能合并
            allSourceNode.Add("OutDataSourceInstrGroupChannel", new List<XmlNode>());

            bool bFind = false;
            foreach (string node in allSourceNode.Keys)
            {
                List<XmlNode> sourceNode = allSourceNode[node];
                ///获取当前工程路径下已经存在的同一设备ip以及groupchannelid
                List<string> lstCurRunGroupIp;
                List<int> lstCurRunGroupIds;
                // The current run's existing IPs and group ids are read for this category. The
                // lists are passed by reference through every source path, so all paths in a
                // category share them.
                GetDHPrjFileChannelGroupIdAndIP(RunPath, node, out lstCurRunGroupIp, out lstCurRunGroupIds);

                // sourceNode is the same list object held in the dictionary, so nodes added here
                // are the ones appended later.
                foreach (string path in lstRunPath)///对于不同的分析文件
                {
                    ///寻找组ID相同或者未分配组ID的分组并将其提取出来 寻找ID相同的分析子节点并提取出来 存放在临时的Xml节点链表中
                    GetDHPrjFileCanUseNode(path, node, ref lstCurRunGroupIp, ref lstCurRunGroupIds, ref sourceNode);
                }
                if (sourceNode.Count > 0)
                {
                    bFind = true;
                }
            }
            // The project file is opened and saved only if some category gained nodes. It is saved
            // only when both the run root and GroupChannelManage exist.
            if (bFind)
            {
                XmlDocument doc = Utility.NewXmlDoc(RunPath);
                XmlNode firstRun = doc.SelectSingleNode(RUN);  
                if (firstRun != null)
                {
                    XmlNode gcManage = firstRun.SelectSingleNode("GroupChannelManage");
                    if (gcManage != null)
                    {
                        foreach (string node in allSourceNode.Keys)
                        {
                            List<XmlNode> sourceNode = allSourceNode[node];
                            for (int i = 0; i < sourceNode.Count; i++)
                            {
                                // Each node is rebuilt inside this document, because
                                // XmlNode.AppendChild rejects nodes that belong to another
                                // document.
                                XmlElement ele = CreateXmlElement(doc, sourceNode[i]);
                                gcManage.AppendChild(ele);
                                ///追加到末尾
                           }
                        }
                        doc.Save(RunPath);
                    }
                }
            }
            {
                ///通道设备文件的合并
                List<string> lstCurRunGroupIp;
                List<int> lstCurRunGroupIds;
                // The analysis-file merge runs whether or not the project file changed. It uses
                // the analysis files derived from each run path.
                GetDHASFileChannelGroupIdAndIP(GetDHASFilePath(RunPath), out lstCurRunGroupIp, out lstCurRunGroupIds);
                {
                    List<XmlNode> analysisNodes = new List<XmlNode>();
                    /// 需要合并的数据文件名称
                    List<string> lstDetailFile = new List<string>();
                    foreach(string path in lstRunPath)
                    {
                        GetDHASFileCanUseNodeAndDataFile(GetDHASFilePath(path), ref lstCurRunGroupIp, ref lstCurRunGroupIds, ref analysisNodes, ref lstDetailFile);
                    }
                    {
                        string runPath=GetDHASFilePath(RunPath);
                        // Analysis nodes are appended only when some were collected and the
                        // current run's analysis file exists on disk.
                        if (analysisNodes.Count>0 && !string.IsNullOrEmpty(runPath) && File.Exists(runPath))
                        {
                            XmlDocument doc = Utility.NewXmlDoc(runPath);
                            XmlNode analysis = doc.SelectSingleNode("Analysis");
                            ///将分析配置节点追加到末尾
                            if (analysis != null)
                            {
                                for (int i = 0; i < analysisNodes.Count; i++)
                                {
                                    XmlElement element = CreateXmlElement(doc, analysisNodes[i]);
                                    analysis.AppendChild(element);
                                }
                                doc.Save(runPath);///保存修改后的分析配置文件
                            }
                        }
                        
                        ///复制数据文件到工程中已经存在通道设备文件
                        {
                            string parentDir = Path.GetDirectoryName(runPath);
                            ///需要合并的数据文件
                            for (int i = 0; i < lstDetailFile.Count; i++)
                            {
                                string detailFile = lstDetailFile[i];
                                // Each data file has a companion with the same base name and a
                                // ".jump" extension in the same folder. For example, "a.dat" pairs
                                // with "a.jump".
                                string revMacJumpFile = Path.Combine(Path.GetDirectoryName(detailFile), Path.GetFileNameWithoutExtension(detailFile) + ".jump");
                           
                                // Both files are copied into the folder of the current run's
                                // analysis file under their own names. Existing files there are
                                // overwritten.
                                string desDetailFilePath = Path.Combine(parentDir, Path.GetFileName(detailFile));
                                string newMacJumpFile = Path.Combine(parentDir,Path.GetFileNameWithoutExtension(detailFile)+".jump");
                                // Missing source files are skipped, and their existing targets are
                                // kept.
                                if (File.Exists(detailFile))
                                {
                                    File.Copy(detailFile, desDetailFilePath, true);
                                }
                                if (File.Exists(revMacJumpFile))
                                {
                                    File.Copy(revMacJumpFile,newMacJumpFile, true);
                                }
                            }
                        }
                    }
                }
            }
            // The method returns true on every path that completes.
            return true;
        }

        /// <summary>
        /// 使用工程文件中的XmlNode创建XmlElement
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        private XmlElement CreateXmlElement(XmlDocument doc, XmlNode node)
        {
            // The copy keeps the element name, each attribute's name and value, and the inner XML.
            // It is created in the target document so that it can be appended there.
            XmlElement ele = doc.CreateElement(node.Name);
            XmlAttributeCollection attributeCollection = node.Attributes;
            if (attributeCollection != null && attributeCollection.Count > 0)
            {
                for (int j = 0; j < attributeCollection.Count; j++)
                {
                    XmlAttribute attr = doc.CreateAttribute(attributeCollection[j].Name);
                    attr.InnerText = attributeCollection[j].Value;
                    ele.Attributes.Append(attr);
                }
            }
            ele.InnerXml = node.InnerXml;
            return ele;
        }

        /// <summary>
        /// 删除已经失效的仪器通道和输出通道
        /// 使用场景 之前合并了另外一个机器采集运行后的工程 仪器还是处于连接状态
        /// </summary>
        /// <param name="runFilePath"></param>
        private void RemoveDHPrjFileInvalidNode(string runFilePath)
        {
            XmlDocument doc = Utility.NewXmlDoc(runFilePath);
            XmlNode firstRun = doc.SelectSingleNode(RUN);
            if (firstRun == null)
            {
                return;
            }
            XmlNode gcManage = firstRun.SelectSingleNode("GroupChannelManage");
            if (gcManage != null && gcManage.ChildNodes != null)
            {
                // Matching nodes are collected first and removed only after all three categories
                // are scanned. This way the node lists are not changed while they are being read.
                List<XmlNode> AllCanSourceNode = new List<XmlNode>();
                List<string> strNode = new List<string>();
                strNode.Add("NotAssicateInstrGroupChannel");
                strNode.Add("GroupChannel");
                strNode.Add("OutDataSourceInstrGroupChannel");
                foreach (string node in strNode)
                {
                    XmlNodeList dataNodelist = gcManage.SelectNodes(node);                    
                    int i = 0;
                    if (dataNodelist != null)
                    {
                        while (i < dataNodelist.Count)
                        {
                            XmlNode dataNode = dataNodelist.Item(i);
                            // Nodes without an InstrumentType child are kept. If its text fails to
                            // parse, DevType is left at zero.
                            XmlNode itstype = dataNode.SelectSingleNode("InstrumentType");
                            if (itstype != null)
                            {
                                int DevType;
                                int.TryParse(itstype.InnerText, out DevType);
                                // Only nodes whose instrument type equals EDT_Virtual are marked
                                // for removal.
                                if (DevType == (int)DataSourceManage.EDeviceType.EDT_Virtual)
                                {
                                    AllCanSourceNode.Add(dataNode);
                                }
                            }
                            i++;
                        }
                    }
                }
                // The file is saved only when at least one node was removed.
                if (AllCanSourceNode.Count == 0)
                {
                    return;
                }
                for (int i = 0; i < AllCanSourceNode.Count; ++i)
                {
                    gcManage.RemoveChild(AllCanSourceNode[i]);
                }
                doc.Save(runFilePath);

            }
        }
    }
}
