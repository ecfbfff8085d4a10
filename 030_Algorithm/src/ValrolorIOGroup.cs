/*
 * Manages an IO acquisition group that stores all its channels interleaved in one data file,
 * described by the file's first channel ID and channel count and accessed through one
 * SourceDataOperator. The file is created and given a header when the group is set up from
 * hardware, loaded as new or cloned as new; an existing file is opened and its header read back to
 * restore signal headers. The header is a FileHeadInfo block followed by one HardwareChnHeader per
 * file channel. Nothing is opened while online. During acquisition, raw scans are saved through
 * the save-data group's operator, and PickOwnData splits each scan into per-channel float buffers
 * for the algorithms. StopSample rewrites the header with the end flag and flushes. Algorithms are
 * found by channel ID and share the group's data operator, as do their signals.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using Channel;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 莫格位置IO组
    /// </summary>
    public class ValrolorIOGroup : HardWareGroup
    {
        #region 成员变量
        /// <summary>
        /// XML element names for the four file fields written by SaveGroup and read by LoadGroup;
        /// changing them stops saved groups from restoring these fields.
        /// </summary>
        protected const string XML_FILECHANNELFIRST = "FileFirstID";
        protected const string XML_FILECHANNELCOUNT = "FileChannelCount";
        protected const string XML_FILENAME = "FileName";
        protected const string XML_FILESUFFIX = "FileSuffix";

        /// <summary>
        /// 采集文件的第一个通道ID
        /// </summary>
        protected int m_nFileFirstID;
        /// <summary>
        /// 采集文件的通道个数
        /// </summary>
        protected int m_nFileChannelCount;
        /// <summary>
        /// 数据管理对象
        /// </summary>
        protected SourceDataOperator m_DataOperator;
        /// <summary>
        /// 采集文件名
        /// </summary>
        protected string m_strFileName;
        /// <summary>
        /// 采集文件名后缀
        /// </summary>
        protected string m_strFileSuffix;
        /// <summary>
        /// 分发数据用的缓冲区
        /// </summary>
        protected float[] m_fltBuffer;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ValrolorIOGroup()
        {
            // One operator per group; CreateValrolorIOAlgorithm and InitAllDigitalAlg hand this
            // same instance to algorithms and their signals.
            m_DataOperator = new SourceDataOperator();
            // Starts empty rather than null so PickOwnData can compare its length directly; it
            // grows on demand.
            m_fltBuffer = new float[0];
            m_GroupType = (int)DataConvert.DHAlgorithmType.ValrolorIO;
        }
        #endregion
        #region 属性

        /// <summary>
        /// 设置数据总个数
        /// </summary>
        /// <param name="nCount">数据总个数</param>
        public void SetTotalDataCount(long nCount)
        {
            // Passes the count straight to the data operator; the group keeps no copy.
            m_DataOperator.SetTotalDataCount(nCount);
        }
        #endregion


        #region XML存储
        /// <summary>
        /// 存储XML
        /// </summary>
        /// <param name="node">XML节点</param>
        public override void SaveGroup(XmlElement node)
        {
            // Base fields first, then the four file fields in the same order LoadGroup reads them.
            base.SaveGroup(node);
            ExtFun.AddChild(node, XML_FILECHANNELFIRST, m_nFileFirstID);	//采集文件的第一个通道ID
            ExtFun.AddChild(node, XML_FILECHANNELCOUNT, m_nFileChannelCount);	//采集文件的通道个数
            ExtFun.AddChild(node, XML_FILENAME, m_strFileName);	//采集文件名
            ExtFun.AddChild(node, XML_FILESUFFIX, m_strFileSuffix);	//采集文件名后缀
        }
        #endregion
        #region 从XML恢复数字信号组
        /// <summary>
        /// 从XML恢复数字信号组
        /// </summary>
        /// <param name="node">节点</param>
        /// <param name="strDirectory">目录</param>
        /// <param name="bNew">是否是新建的</param>
        public override void LoadGroup(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Base state must be restored first, because OpenOrCreateFile below relies on
            // inherited values such as m_SampleDataCollect, m_nDataByteSize and the algorithm
            // list.
            base.LoadGroup(node, strDirectory, bNew, bOnLine);
            // All four file fields must be read before the file is opened, since name, suffix,
            // first ID and channel count select and size the file.
            ExtFun.GetValue(node, XML_FILECHANNELFIRST, ref m_nFileFirstID);	//采集文件的第一个通道ID
            ExtFun.GetValue(node, XML_FILECHANNELCOUNT, ref m_nFileChannelCount);	//采集文件的通道个数
            ExtFun.GetValue(node, XML_FILENAME, ref m_strFileName);	//采集文件名
            ExtFun.GetValue(node, XML_FILESUFFIX, ref m_strFileSuffix);	//采集文件名后缀
            // When bNew is true a new file is created with a Normal header; otherwise the existing
            // header is read. Failure to open throws.
            OpenOrCreateFile(bNew, strDirectory);//打开或者新建莫格位置IO卡文件
        }
        #endregion

        /// <summary>
        /// 初始化数字信号算法中的数据管理成员
        /// </summary>
        private void InitAllDigitalAlg()
        {
            // Algorithms that are not ValrolorIOAlgorithm fail the as-cast and are left as they
            // are.
            for (int i = 0; i < Algorithms.Count; i++)
            {
                ValrolorIOAlgorithm alg = Algorithms[i] as ValrolorIOAlgorithm;
                if (alg != null)
                {
                    // Both the algorithm and each of its destination signals are pointed at this
                    // group's operator, so after a clone they read this group's file.
                    alg.SetDataOperator(m_DataOperator);

                    Signal pDHSignal = null;
                    for (int j = 0; j < alg.DesSignals.Count; j++)
                    {
                        pDHSignal = alg.DesSignals[j];
                        pDHSignal.SetDataOperator(m_DataOperator);
                    }
                }
            }
        }

        /// <summary>
        /// 复制组，子类如果需要从总算法组继续复制一些属性给子复制组，则需要复写
        /// </summary>
        /// <param name="strDirectory">数据存放目录</param>
        /// <param name="bNew">组是否是新建的</param>
        /// <returns>复制新的子组</returns>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone is built first; the file fields below are then copied onto it only if
            // it is a ValrolorIOGroup.
            Group clone = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);

            ValrolorIOGroup groupclone = clone as ValrolorIOGroup;
            if (groupclone != null)
            {
                groupclone.m_nFileFirstID = m_nFileFirstID;
                groupclone.m_nFileChannelCount = m_nFileChannelCount;
                groupclone.m_strFileName = m_strFileName;
                groupclone.m_strFileSuffix = m_strFileSuffix;
                // The file fields must be copied before this call, because OpenOrCreateFile builds
                // the file path and header from them; it may throw if the file cannot be opened or
                // created.
                groupclone.OpenOrCreateFile(bNew, strDirectory);
                // Runs after the file is opened so algorithms and signals are bound to the clone's
                // operator, not this group's.
                groupclone.InitAllDigitalAlg();
            }
            return clone;
        }

        /// <summary>
        /// 根据通道ID得到通道头
        /// </summary>
        /// <param name="ChannelID">通道ID</param>
        /// <param name="_SignalHeader">返回查询得到的通道头</param>
        public void FindSignalHeader(int ChannelID, out SignalHeader _SignalHeader)
        {
            // A missing algorithm, or an algorithm without a signal, both fall through to the
            // synthesized header below.
            ValrolorIOAlgorithm mathAlgorithm = FindValrolorIOAlgorithm(ChannelID);
            ValrolorIOSignal mathSignal = null;
            _SignalHeader = null;
            if (mathAlgorithm != null)
            {
                mathSignal = mathAlgorithm.GetValrolorIOSignal();
            }
            if (mathSignal == null)
            {
                // The fallback header carries only channel ID, group ID and IP, so SaveFileHeader
                // still writes one header per file channel even when no algorithm exists for that
                // channel.
                HardwareChnHeader pChn = new HardwareChnHeader();
                pChn.m_nChannelID = ChannelID;
                pChn.m_nChannelGroupID = m_nChannelGroupID;
                pChn.m_strMachineIP = m_strMachineIP;
                _SignalHeader = pChn;
            }
            else
            {
                _SignalHeader = mathSignal.GetHeader();
            }
        }

        /// <summary>
        /// 停止采集
        /// </summary>
        public override void StopSample()
        {
            // The per-channel buffer is dropped back to an empty array only when offline.
            if (!m_IsOnLine)
            {
                m_fltBuffer = null;
                m_fltBuffer = new float[0];
            }

            // The header is finalised on the save-data group, which may be this group itself.
            ValrolorIOGroup groupAlg = GetSaveDataGroup(true) as ValrolorIOGroup;
            if (groupAlg != null)//是其本身
            {
                // The End flag is written before the file length is fixed and flushed, and all of
                // this happens before base.StopSample runs.
                groupAlg.SaveFileHeader((int)SaveHeaderCorectFlag.End);
                groupAlg.m_DataOperator.ModifyFileLength();
                groupAlg.m_DataOperator.Flush();
            }

            base.StopSample();
        }
        /// <summary>
        /// 开始采集,更新最大文件的大小
        /// </summary>
        /// <param name="sampleinfo">采样信息</param>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // The save-data group's file is mapped with the requested byte count before the base
            // class starts sampling.
            ValrolorIOGroup pDigitalGroup = base.GetSaveDataGroup(true) as ValrolorIOGroup;
            if (pDigitalGroup != null)
            {
                pDigitalGroup.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            base.PrepareSample(sampleinfo);
        }


        public override int GetFileOperatorCount()
        {
            // The whole group uses a single file, so this count is fixed at one.
            return 1;
        }

        /// <summary>
        /// 保存文件头
        /// </summary>
        /// <param name="bCorectSaveFlag"></param>
        public override void SaveFileHeader(int bCorectSaveFlag)
        {
            // Headers are written only offline and only when an operator exists.
            if (m_DataOperator == null || m_IsOnLine)
            {
                return;
            }
            //初始化文件头信息
            FileHeadInfo pFileHeadInfo = new FileHeadInfo();
            // The header layout is derived from the channel count and HardwareChnHeader size, and
            // the operator is told the resulting data offset before anything is written.
            int nHeadSize = Marshal.SizeOf(typeof(HardwareChnHeader));
            pFileHeadInfo.SetSignalHeaderSize(m_nFileChannelCount, nHeadSize, bCorectSaveFlag);

            //设置算法的偏移量
            m_DataOperator.SetFileHeadSize(pFileHeadInfo.GetOffset());

            //文件头转为字节
            byte[] bytHeadInfo = ObjectBytesMutualConvert.ObjectToBytes(pFileHeadInfo);

            //将所有信号的通道头转为二进制
            byte[] bytSignalHeads = new byte[m_nFileChannelCount * pFileHeadInfo.GetSignalHeaderSize()];
            // Channel IDs run from m_nFileFirstID: with first ID 8 and 4 channels, headers for IDs
            // 8, 9, 10 and 11 go to slots 0 to 3, each one signal-header size apart.
            for (int k = 0; k < m_nFileChannelCount; k++)
            {
                SignalHeader pSignalHeader;
                FindSignalHeader(k + m_nFileFirstID, out pSignalHeader);
                ObjectBytesMutualConvert.ObjectToBytes(pSignalHeader, k * pFileHeadInfo.GetSignalHeaderSize(), bytSignalHeads);
            }

            //写头文件
            m_DataOperator.WriteHeadData(bytHeadInfo.Length, bytSignalHeads, 0, bytSignalHeads.Length);
            //写头信息
            m_DataOperator.WriteHeadData(0, bytHeadInfo, 0, bytHeadInfo.Length);
            // The channel headers are written just after the FileHeadInfo block, then that block
            // at offset 0; the flush makes both visible on disk before returning.
            m_DataOperator.Flush();
        }

        /// <summary>
        /// 读文件头信息
        /// </summary>
        private void ReadFileHeader()
        {
            // Reads the fixed-size FileHeadInfo block from the start of the file.
            FileHeadInfo pHeadInfo = new FileHeadInfo();
            byte[] bytHead;
            int nUseLen = Marshal.SizeOf(typeof(FileHeadInfo));
            bytHead = new byte[nUseLen];

            // A file shorter than the head block restores nothing and leaves the operator's head
            // size unchanged.
            int validLen = m_DataOperator.ReadHeadData(bytHead, 0, nUseLen);
            if (validLen != nUseLen)
            {
                return;
            }
            pHeadInfo = ObjectBytesMutualConvert.BytesToObject(bytHead, 0, nUseLen, pHeadInfo.GetType()) as FileHeadInfo;

            // Only a header whose flag checks out is trusted; otherwise the offset and signal
            // headers are not touched.
            if (pHeadInfo != null && pHeadInfo.IsFlagCorrect())
            {
                // The data offset comes from the file, not from the current channel count.
                m_DataOperator.SetFileHeadSize(pHeadInfo.GetOffset());

                //读通道
                byte[] bytSignalHeader;
                bytSignalHeader = new byte[pHeadInfo.GetSignalHeaderSize() * pHeadInfo.GetCount()];

                // All channel headers are read in one block starting after the head-info size.
                m_DataOperator.ReadHeadData(bytSignalHeader, pHeadInfo.GetHeadInfoSize(), bytSignalHeader.Length);
                //修改总的数据
                long nTotalMax = 0;
                HardwareChnHeader pChnHeader;
                for (int i = 0; i < pHeadInfo.GetCount(); i++)
                {
                    pChnHeader = ObjectBytesMutualConvert.BytesToObject(bytSignalHeader, pHeadInfo.GetSignalHeaderSize() * i, pHeadInfo.GetSignalHeaderSize(), typeof(HardwareChnHeader)) as HardwareChnHeader;
                    if (pChnHeader != null)
                    {
                        // A header whose channel has no algorithm or no signal is skipped; the
                        // rest are applied to the matching signal.
                        ValrolorIOAlgorithm pAlg = FindValrolorIOAlgorithm(pChnHeader.m_nChannelID);
                        if (pAlg != null)
                        {
                            ValrolorIOSignal pSig = pAlg.GetValrolorIOSignal();
                            if (pSig != null)
                            {
                                pSig.SetHeader(pChnHeader);
                            }
                        }
                        if (nTotalMax < pChnHeader.m_TotalDataCount)
                        {
                            nTotalMax = pChnHeader.m_TotalDataCount;
                        }
                    }
                }//end for   
            }
        }

        /// <summary>
        /// Path of the data file as held by the operator.
        /// </summary>
        public String GetDataFilePath()
        {
            return m_DataOperator.DataFilePath;
        }

        /// <summary>
        /// Header size as last set by SaveFileHeader or ReadFileHeader.
        /// </summary>
        public int GetFileHeadSize()
        {
            return m_DataOperator.GetFileHeadSize();
        }

        /// <summary>
        /// 获得硬件块的大小
        /// </summary>
        private int GetHardInstantBlockSize()
        {
            // 1024 is used only when the group has no algorithms; otherwise the first algorithm
            // decides.
            int nInstantSize = 1024;//默认块大小
            if (Algorithms.Count != 0)
            {
                nInstantSize = Algorithms[0].GetHardInstantBlockSize();
            }
            return nInstantSize;
        }
        /// <summary>
        /// 得到算法的采样频率
        /// </summary>
        public float GetHardSampleFreq()
        {
            // Same rule as the block size: 1000 Hz if empty, else the first algorithm's frequency.
            float fltSampleFrep = 1000;//默认采样频率
            if (Algorithms.Count != 0)
            {
                fltSampleFrep = Algorithms[0].GetHardSampleFreq();
            }
            return fltSampleFrep;
        }
        /// <summary>
        /// 文件时，根据给定模式打开或者建立一个数据存储文件
        /// </summary>
        /// <param name="bCreateFile">真为要建立文件，假为要打开已经存在的文件</param>
        /// <param name="strDir">文件保存目录</param>
        protected void OpenOrCreateFile(bool bCreateFile, string strDir)
        {
            // Online groups keep data in their algorithms and never open a file.
            if (m_IsOnLine)
            {
                return;
            }
            //给数据管理对象赋值
            m_DataOperator.SetParam(m_SampleDataCollect, m_nDataByteSize, GetHardInstantBlockSize(), GetHardSampleFreq(), this.m_nFileChannelCount, m_nFileFirstID);

            //导入文件
            if (!m_DataOperator.OpenFile(strDir, m_strFileName, m_strFileSuffix, bCreateFile, true, true))
            {
                // The message names either a create failure or an existing-file failure, depending
                // on bCreateFile, and includes the file path. The exception leaves no header
                // written or read.
                String strErr = ObdeVio.MultiLanguage.GetText((int)MultiLanguageID.ANALYSIS_ALL_FILEEXIST);
                if (bCreateFile)
                {
                    strErr = ObdeVio.MultiLanguage.GetText((int)MultiLanguageID.ANALYSIS_ALL_CREATEFILE);
                }
                strErr = String.Format(ObdeVio.MultiLanguage.GetText((int)MultiLanguageID.Algorithm_DeleteAllFile), strErr, m_DataOperator.DataFilePath);
                Exception fierr = new Exception(strErr);
                throw fierr;
            }
            // A new file gets a Normal-flag header immediately; an existing one has its header
            // read back to restore signal headers and the data offset.
            if (bCreateFile)
            {
                SaveFileHeader((int)SaveHeaderCorectFlag.Normal); //保存文件头信息
            }
            else
            {
                ReadFileHeader(); //读文件头信息
            }
        }
        /// <summary>
        /// 删除所有与本组相关的文件
        /// </summary>
        protected override void DelAllFile()
        {
            // Deletion goes through the operator; with no operator nothing is removed.
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
        }

        /// <summary>
        /// 得到一次数采的数据所在字节数
        /// </summary>
        public int GetOneDataBytes()
        {
            // Bytes per scan across all file channels: for example, 4 channels of 2 bytes each
            // take 8 bytes.
            return m_nFileChannelCount * m_nDataByteSize;
        }
        /// <summary>
        /// 估算数采采一个通道的一秒需要的存储空间
        /// </summary>
        public override long GetOneSecondNeedSaveBytes()
        {
            // Covers every file channel, not one: at 1000 Hz and 8 bytes per scan this gives 8000;
            // the int cast truncates any fraction.
            long nBytes = (int)(GetHardSampleFreq() * GetOneDataBytes());
            return nBytes;
        }
        /// <summary>
        /// 得到采集文件的第一个通道ID
        /// </summary>
        /// <returns>采集文件的第一个通道ID</returns>
        public int GetFirstChnID()
        {
            // Returns the value from InitHardGroup or the loaded XML.
            return m_nFileFirstID;
        }

        #region 硬件接口实现

        public override void InitHardGroup(ChannelGroup channelgroup)
        {
            // Base initialisation runs first so m_nChannelGroupID and m_GroupDir are set before
            // the name and directory are built from them.
            base.InitHardGroup(channelgroup);
            //需要从通道组中获得硬件参数初始化的参数
            m_nFileFirstID = channelgroup.GetChannelFirst();  //采集文件的第一个通道ID
            m_nFileChannelCount = channelgroup.GetChannelNumber();  //采集文件的通道个数
            // The file number is the group ID plus one, so group 0 writes "Valrolor1.ValrolorIO".
            m_strFileName = "Valrolor" + (m_nChannelGroupID + 1).ToString();	//采集文件名
            m_strFileSuffix = ".ValrolorIO";	//采集文件名后缀
            // Always creates the file, with a Normal header, in the group directory.
            OpenOrCreateFile(true, m_GroupDir);
        }

        #endregion
        #region 分析模块统一方法
        /// <summary>
        /// 根据类型新建一个分析算法
        /// </summary>
        /// <param name="t">分析算法类型</param>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Only ValrolorIOAlgo is handled; any other code returns null.
            DHAlgorithm pAlgorithm = null;
            int nIndex = t;
            switch (nIndex)
            {
                case AlgorithmType.ValrolorIOAlgo:
                    // Created with machine ID 0 and channel ID 0.
                    pAlgorithm = CreateValrolorIOAlgorithm(0, 0);
                    break;
            }
            return pAlgorithm;
        }

        //创建莫格位置IO算法
        public ValrolorIOAlgorithm CreateValrolorIOAlgorithm(int nMachineID, int nChannelID)
        {
            //创建
            ValrolorIOAlgorithm pAlgorithm = new ValrolorIOAlgorithm();
            //属性赋值
            pAlgorithm.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, nChannelID, m_bAssicateInstr);//关联数采
            //数据管理对象指针赋值
            pAlgorithm.SetDataOperator(m_DataOperator);
            //与底层关联，初始化非持久化的成员变量
            base.InitialAlgorithm(pAlgorithm);
            //添加到组里
            base.AddAlgorithm(pAlgorithm);

            // The operator is assigned before InitialAlgorithm and AddAlgorithm, so the algorithm
            // is already tied to the file when the group registers it.
            return pAlgorithm;
        }

        /// <summary>
        /// 找到通道ID相同的莫格位置IO卡算法对象
        /// </summary>
        /// <param name="nChannelID">通道ID</param>
        /// <returns>返回通道ID相同的算法对象（返回null为没找到）</returns>
        public ValrolorIOAlgorithm FindValrolorIOAlgorithm(int nChannelID)
        {
            // Returns null if no algorithm has the channel ID; the first match wins.
            ValrolorIOAlgorithm pResult = null;
            ValrolorIOAlgorithm pDigitalAlgorithm = null;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                // The direct cast assumes every algorithm in this group is a ValrolorIOAlgorithm; any
                // other type throws InvalidCastException.
                pDigitalAlgorithm = (ValrolorIOAlgorithm)m_Algorithms[i];
                if (pDigitalAlgorithm.m_nChannelID == nChannelID)
                {
                    pResult = pDigitalAlgorithm;
                    break;
                }
            }
            return pResult;
        }

        #endregion

        /// <summary>
        /// 关闭所有文件
        /// </summary>
        public override void CloseAllFile()
        {
            //关闭文件
            if (m_DataOperator != null)
            {
                // The group's file is closed before the base class closes its own.
                m_DataOperator.CloseFile();
            }
            base.CloseAllFile();
        }

        /// <summary>
        /// 设置数据个数
        /// </summary>
        private void SetCount(long _count)
        {
            // Every algorithm in the group receives the same count, whatever its type.
            foreach (DHAlgorithm pAlg in Algorithms)
            {
                pAlg.SetCount(_count);
            }
        }


        #region 通知算法计算数据
        /// <summary>
        /// 根据采样数据间接在算法体内进行计算，这里只用于算法直接提供计算值统计的情况，在采集一块数据的线程内回调
        /// </summary>
        public override void CalProcessData()
        {
            //得到采集文件组（可能是其本身）
            ValrolorIOGroup pValrolorIOGroup = GetSaveDataGroup(true) as ValrolorIOGroup;
            // If the save-data group is not a ValrolorIOGroup, the operator stays null and is
            // passed that way to every algorithm.
            SourceDataOperator pDataOperator = null;
            if (pValrolorIOGroup != null)
            {
                pDataOperator = pValrolorIOGroup.m_DataOperator;
            }

            //循环取算法，计算IO数据
            for (int j = m_nFileFirstID; j < m_nFileChannelCount + m_nFileFirstID; j++)
            {
                ValrolorIOAlgorithm pAlg = FindValrolorIOAlgorithm(j);
                if (pAlg != null)
                {
                    pAlg.CalIOData(pDataOperator);
                }
            }
        }
        #endregion

        /// <summary>
        /// 采集线程收到数据时给自己的算法分发数,只做实时计算，与保存无关
        /// </summary>
        /// <param name="nInstantIndex">瞬时区间时该参数传入瞬时值索引，否则传入-1</param>
        /// <param name="nDataPos">待处理的数据索引</param>
        /// <param name="nPerChnCount">采集的每个数据的有效数据</param>
        /// <param name="buffer">待处理的数据</param>  
        public void PickOwnData(int nInstantIndex, long nDataPos, int nPerChnCount, byte[] buffer)
        {
            // The buffer only grows, so after a larger block it stays long; the algorithm is told
            // the valid length through nPerChnCount.
            if (m_fltBuffer.Length < nPerChnCount)
            {
                m_fltBuffer = new float[nPerChnCount];
            }
            for (int i = 0; i < m_nFileChannelCount; i++)
            {
                // Channels without an algorithm are skipped, and their samples are not copied.
                ValrolorIOAlgorithm pDigitalAlgorithm = FindValrolorIOAlgorithm(i + m_nFileFirstID);
                if (pDigitalAlgorithm != null)
                {
                    for (int j = 0; j < nPerChnCount; j++)
                    {
                        // Scans are interleaved one byte per channel: with 3 channels, channel 1
                        // takes bytes 1, 4, 7 and so on; each byte becomes a float from 0 to 255.
                        m_fltBuffer[j] = buffer[i + m_nFileChannelCount * j];
                    }
                    // The same buffer is reused for the next channel, so the algorithm must use
                    // the data during this call.
                    pDigitalAlgorithm.ReceiveProcessData(nInstantIndex, nDataPos, m_fltBuffer, null, nPerChnCount);
                }
            }
        }

        /// <summary>
        /// 存储数字信号的原始数据，采集到的数字信号数据
        /// </summary>
        /// <param name="nBlockIndex">数据块索引</param>
        /// <param name="nDataPos">所有块的数据是连续的存储，其实就是采集的总次数，不是单通道的</param>
        /// <param name="nPerChnCount">每个通道的有效数据个数</param>
        /// <param name="buffer">待存储的数据</param>
        /// <returns>返回存储文件的长度</returns>
        public long SaveValrolorIOData(int nBlockIndex, long nDataPos, int nPerChnCount, byte[] buffer)
        {
            //查找采集文件组（可能是其本身）
            ValrolorIOGroup groupAlg = GetSaveDataGroup(true) as ValrolorIOGroup;
            // Returns 0 and saves nothing when no save-data group of this type exists.
            if (groupAlg == null)
            {
                return 0;
            }

            //更新数据长度
            long nFileSize = groupAlg.m_DataOperator.SaveSerialData(nBlockIndex, nDataPos, nPerChnCount, buffer, 0);
            // The size returned by the operator is pushed as the count to every algorithm of the
            // save-data group, which may not be this group.
            groupAlg.SetCount(nFileSize);
            return nFileSize;
        }

        /// <summary>
        /// 从文件缓冲区读取数字信号数据
        /// </summary>
        /// <param name="nInstantIndex">瞬时索引</param>
        /// <param name="nStart">给定数据开始索引</param>
        /// <param name="nCount">给定数据个数</param>
        /// <param name="sampledata"></param>
        /// <returns>返回实际读到的数据个数</returns>
        public int ReadValrolorIOSampleDataFromFile(int nInstantIndex, long nStart, int nCount, ref SampleData sampledata)
        {
            //是在线则返回，在线时相关的数据已经存在了算法体中，在调用此函数前已经赋值了
            if (m_IsOnLine)
            {
                // Online groups read nothing here and report 0.
                return 0;
            }
            byte[] buffer = null;
            // The first argument is passed as -1 and nInstantIndex follows it; the operator
            // allocates the buffer it returns.
            int nReadCount = m_DataOperator.ReadSerialData(-1, nInstantIndex, nStart, nCount, ref buffer, 0);
            if (nReadCount == 0)
            {
                // On a zero read, sampledata is left unchanged.
                return 0;
            }
            // The raw byte buffer is handed over as is; the bytes are not converted to floats
            // here.
            sampledata.m_SampleData = buffer;
            return nReadCount;
        }

        /// <summary>
        /// 强制触发算法中的数据改变事件,上层模块可以通过响应它来得到分析通道的几个特征值
        /// </summary>
        public override void FireAllAlgDataChangeEvent()
        {
            // Events fire only for file channels that have an algorithm.
            for (int i = m_nFileFirstID; i < m_nFileChannelCount + m_nFileFirstID; i++)
            {
                ValrolorIOAlgorithm pValrolorIOAlgo = FindValrolorIOAlgorithm(i);
                if (pValrolorIOAlgo != null)
                {
                    pValrolorIOAlgo.FireAllDataChangeEvent();
                }
            }
        }

        /// <summary>
        /// 得到文件实际数据，不包括文件头，可能没有当前准确，如果获得当前应该调用GetPointDataPos，可能从数据管理对象得到，也可能从算法体中得到
        /// </summary>
        /// <param name="nTotalDataCount">总的实际数据</param>
        /// <returns>成功返回true，否则失败</returns>
        public bool GetMaxDataCountBaseFile(out long nTotalDataCount)
        {
            nTotalDataCount = 0;
            //根据文件大小，采样频率，开始结束时间得到开始结束含头索引
            long nFileDataLength = 0;//文件实际数据（不包括文件头）
            // False means the data length could not be obtained; nTotalDataCount is then 0.
            if (!m_DataOperator.GetFileSizeLeaveHeaderSize(out nFileDataLength))
            {
                return false;
            }
            if (m_SampleDataCollect == null)
            {
                return false;
            }
            // Positions and counts in these ranges are measured in scans, not bytes.
            List<DATAPOS> DataPosList = m_SampleDataCollect.GetInvalidRangeUseIgnore();//无效区域的索引按照次数计

            int nOneDataByteCount = m_nFileChannelCount * m_nDataByteSize;//一次数据的字节总数

            // 8000 data bytes with 4 channels of 2 bytes gives 1000 scans.
            nTotalDataCount = nFileDataLength / nOneDataByteCount;

            //根据无效区域修正真正数据的结尾索引
            for (int i = 0; i < DataPosList.Count; i++)
            {
                // Ranges are checked in list order against the running total: with a range at scan
                // 500 of 50 scans, 1000 becomes 1050. An earlier addition can push the total past
                // a later range's start, so that range is then counted too.
                if (nTotalDataCount > DataPosList[i].nTotalDataPos) //开始索引在其后，最坏的情况只追加有效数据
                {
                    nTotalDataCount += DataPosList[i].nPerDataCount;
                }
            }
            return true;
        }

        public Channel_Key_Value GetFilePathAndOffset(long ntotalcount)
        {
            //初始化文件头信息
            FileHeadInfo pFileHeadInfo = new FileHeadInfo();
            // The header is rebuilt with the End flag, so the offset matches the layout
            // SaveFileHeader writes at StopSample.
            int nHeadSize = Marshal.SizeOf(typeof(HardwareChnHeader));
            pFileHeadInfo.SetSignalHeaderSize(m_nFileChannelCount, nHeadSize, (int)SaveHeaderCorectFlag.End);
            int nOffset = pFileHeadInfo.GetOffset();

            Channel_Key_Value pInstant = new Channel_Key_Value(null);
            pInstant.m_nChannelStyle = AlgorithmType.ValrolorIOGroup;
            pInstant.m_nChannelGroupID = GetChannelGroupID();
            pInstant.m_strIP = GetMachineIP();
            // m_bStatus carries the header offset here, m_nValue3 the byte position of scan
            // ntotalcount, and m_fltValue the bytes per scan.
            pInstant.m_bStatus = nOffset;
            // With 8 bytes per scan and ntotalcount 100, the position is 800 + header offset.
            pInstant.m_nValue3 = GetOneDataBytes() * ntotalcount + nOffset;
            pInstant.m_strPath = "";
            pInstant.m_fltValue = GetOneDataBytes();
            // If no save-data group of this type exists, the path stays empty and the offsets are
            // still returned.
            ValrolorIOGroup groupalg = GetSaveDataGroup(false) as ValrolorIOGroup;
            if (groupalg == null)
            {
                return pInstant;
            }
            pInstant.m_strPath = groupalg.GetDataFilePath();
            return pInstant;
        }

    }
}
