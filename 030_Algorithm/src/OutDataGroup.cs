using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using Channel;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 输出通道组（类型9）：组内所有输出通道的数据按通道交错存在一个文件里，每点为一个float；
    /// ValrolorOutDataGroup（12）和NIOutDataGroup（22）只是文件名不同
    /// </summary>
    public class OutDataGroup : HardWareGroup
    {
        protected const string XML_FILECHANNELFIRST = "FileFirstID";
        protected const string XML_FILECHANNELCOUNT = "FileChannelCount";
        protected const string XML_FILENAME = "FileName";
        protected const string XML_FILESUFFIX = "FileSuffix";

        protected int m_nFileFirstID;
        protected int m_nFileChannelCount;
        protected SourceDataOperator m_DataOperator;
        protected string m_strFileName;
        protected string m_strFileSuffix;
        protected float[] m_fltBuffer;

        public OutDataGroup()
        {
            m_DataOperator = new SourceDataOperator();
            m_fltBuffer = new float[0];
            m_GroupType = (int)DataConvert.DHAlgorithmType.OutData;
        }

        /// <summary>
        /// 采集文件名的前缀和后缀，派生组各自不同
        /// </summary>
        protected virtual string FilePrefix { get { return "OutData"; } }
        protected virtual string FileSuffix { get { return ".OutData"; } }

        public void SetTotalDataCount(long nCount)
        {
            m_DataOperator.SetTotalDataCount(nCount);
        }

        public long GetTotalDataCount()
        {
            return m_DataOperator.GetTotalDataCount();
        }

        /// <summary>
        /// 清空采集文件中的数据
        /// </summary>
        public bool ClearData()
        {
            return m_DataOperator.ClearData();
        }

        public override void SaveGroup(XmlElement node)
        {
            base.SaveGroup(node);
            ExtFun.AddChild(node, XML_FILECHANNELFIRST, m_nFileFirstID);
            ExtFun.AddChild(node, XML_FILECHANNELCOUNT, m_nFileChannelCount);
            ExtFun.AddChild(node, XML_FILENAME, m_strFileName);
            ExtFun.AddChild(node, XML_FILESUFFIX, m_strFileSuffix);
        }

        public override void LoadGroup(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, strDirectory, bNew, bOnLine);
            ExtFun.GetValue(node, XML_FILECHANNELFIRST, ref m_nFileFirstID);
            ExtFun.GetValue(node, XML_FILECHANNELCOUNT, ref m_nFileChannelCount);
            ExtFun.GetValue(node, XML_FILENAME, ref m_strFileName);
            ExtFun.GetValue(node, XML_FILESUFFIX, ref m_strFileSuffix);
            OpenOrCreateFile(bNew, strDirectory);
            InitAllOutDataAlg();
        }

        private void InitAllOutDataAlg()
        {
            foreach (DHAlgorithm alg in Algorithms)
            {
                OutDataAlgorithm outAlg = alg as OutDataAlgorithm;
                if (outAlg != null)
                {
                    outAlg.SetDataOperator(m_DataOperator);
                }
            }
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group clone = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            OutDataGroup groupclone = clone as OutDataGroup;
            if (groupclone != null)
            {
                groupclone.m_nFileFirstID = m_nFileFirstID;
                groupclone.m_nFileChannelCount = m_nFileChannelCount;
                groupclone.m_strFileName = m_strFileName;
                groupclone.m_strFileSuffix = m_strFileSuffix;
                groupclone.OpenOrCreateFile(bNew, strDirectory);
                groupclone.InitAllOutDataAlg();
            }
            return clone;
        }

        public override void InitHardGroup(ChannelGroup channelgroup)
        {
            base.InitHardGroup(channelgroup);
            m_nFileFirstID = channelgroup.GetChannelFirst();
            m_nFileChannelCount = channelgroup.GetChannelNumber();
            m_strFileName = FilePrefix + (m_nChannelGroupID + 1).ToString();
            m_strFileSuffix = FileSuffix;
            OpenOrCreateFile(true, m_GroupDir);
            InitAllOutDataAlg();
        }

        /// <summary>
        /// 在线时不用文件；离线时打开或新建采集文件
        /// </summary>
        protected void OpenOrCreateFile(bool bCreateFile, string strDir)
        {
            if (m_IsOnLine || string.IsNullOrEmpty(m_strFileName))
            {
                return;
            }
            m_DataOperator.SetParam(m_SampleDataCollect, sizeof(float), GetHardInstantBlockSize(), GetHardSampleFreq(), m_nFileChannelCount, m_nFileFirstID);
            if (!m_DataOperator.OpenFile(strDir, m_strFileName, m_strFileSuffix, bCreateFile, true, true))
            {
                throw new Exception(String.Format(ObdeVio.MultiLanguage.GetText((int)MultiLanguageID.Algorithm_DeleteAllFile),
                    ObdeVio.MultiLanguage.GetText((int)(bCreateFile ? MultiLanguageID.ANALYSIS_ALL_CREATEFILE : MultiLanguageID.ANALYSIS_ALL_FILEEXIST)),
                    m_DataOperator.DataFilePath));
            }
        }

        protected override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
        }

        public override void CloseAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
            base.CloseAllFile();
        }

        public override int GetFileOperatorCount()
        {
            return 1;
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            OutDataGroup saveGroup = GetSaveDataGroup(true) as OutDataGroup;
            if (saveGroup != null)
            {
                saveGroup.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            base.PrepareSample(sampleinfo);
        }

        public override void StopSample()
        {
            OutDataGroup saveGroup = GetSaveDataGroup(true) as OutDataGroup;
            if (saveGroup != null)
            {
                saveGroup.m_DataOperator.ModifyFileLength();
                saveGroup.m_DataOperator.Flush();
            }
            base.StopSample();
        }

        private int GetHardInstantBlockSize()
        {
            return Algorithms.Count != 0 ? Algorithms[0].GetHardInstantBlockSize() : 1024;
        }

        /// <summary>
        /// 算法的采样频率，没有算法时为1000
        /// </summary>
        public float GetHardSampleFreq()
        {
            return Algorithms.Count != 0 ? Algorithms[0].GetHardSampleFreq() : 1000;
        }

        /// <summary>
        /// 一次采集（所有通道各一点）的字节数
        /// </summary>
        public int GetOneDataBytes()
        {
            return m_nFileChannelCount * sizeof(float);
        }

        public override long GetOneSecondNeedSaveBytes()
        {
            return (long)(GetHardSampleFreq() * GetOneDataBytes());
        }

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            if (new OutDataAlgorithm().GetAlgorithmType() == t)
            {
                return CreateOutDataAlgorithm(0, 0);
            }
            return null;
        }

        public OutDataAlgorithm CreateOutDataAlgorithm(int nMachineID, int nChannelID)
        {
            OutDataAlgorithm alg = new OutDataAlgorithm();
            alg.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, nChannelID, m_bAssicateInstr);
            alg.SetDataOperator(m_DataOperator);
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }

        public OutDataAlgorithm FindOutDataAlgorithm(int nChannelID)
        {
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                OutDataAlgorithm outAlg = alg as OutDataAlgorithm;
                if (outAlg != null && outAlg.m_nChannelID == nChannelID)
                {
                    return outAlg;
                }
            }
            return null;
        }

        /// <summary>
        /// 采集到数据时取出本组各通道的数据交给算法（缓冲区按点交错，每点为float）
        /// </summary>
        public void PickOwnData(int nInstantIndex, long nDataPos, int nPerChnCount, byte[] buffer)
        {
            if (m_fltBuffer.Length < nPerChnCount)
            {
                m_fltBuffer = new float[nPerChnCount];
            }
            for (int i = 0; i < m_nFileChannelCount; i++)
            {
                OutDataAlgorithm alg = FindOutDataAlgorithm(i + m_nFileFirstID);
                if (alg == null)
                {
                    continue;
                }
                for (int j = 0; j < nPerChnCount; j++)
                {
                    m_fltBuffer[j] = BitConverter.ToSingle(buffer, (i + m_nFileChannelCount * j) * sizeof(float));
                }
                alg.ReceiveProcessData(nInstantIndex, nDataPos, m_fltBuffer, null, nPerChnCount);
            }
        }

        public override void CalProcessData()
        {
            OutDataGroup saveGroup = GetSaveDataGroup(true) as OutDataGroup;
            SourceDataOperator dataOperator = saveGroup == null ? null : saveGroup.m_DataOperator;
            foreach (DHAlgorithm alg in Algorithms)
            {
                OutDataAlgorithm outAlg = alg as OutDataAlgorithm;
                if (outAlg != null)
                {
                    outAlg.CalOutData(dataOperator);
                }
            }
        }

        public override void FireAllAlgDataChangeEvent()
        {
            foreach (DHAlgorithm alg in Algorithms)
            {
                OutDataAlgorithm outAlg = alg as OutDataAlgorithm;
                if (outAlg != null)
                {
                    outAlg.FireAllDataChangeEvent();
                }
            }
        }

        /// <summary>
        /// 保存采集到的原始数据，返回文件中的数据长度
        /// </summary>
        public long SaveOutDataSourceData(int nBlockIndex, long nDataPos, int nPerChnCount, byte[] buffer)
        {
            OutDataGroup saveGroup = GetSaveDataGroup(true) as OutDataGroup;
            if (saveGroup == null)
            {
                return 0;
            }
            long nLength = saveGroup.m_DataOperator.SaveSerialData(nBlockIndex, nDataPos, nPerChnCount, buffer, 0);
            foreach (DHAlgorithm alg in saveGroup.Algorithms)
            {
                alg.SetCount(nLength);
            }
            return nLength;
        }

        /// <summary>
        /// 离线时从文件读原始数据，返回读到的点数
        /// </summary>
        public int ReadOutSampleDataFromFile(int nInstantIndex, long nStart, int nCount, ref SampleData sampledata)
        {
            if (m_IsOnLine)
            {
                return 0;
            }
            byte[] buffer = null;
            int nReadCount = m_DataOperator.ReadSerialData(-1, nInstantIndex, nStart, nCount, ref buffer, 0);
            if (nReadCount == 0)
            {
                return 0;
            }
            sampledata.m_SampleData = buffer;
            return nReadCount;
        }

        /// <summary>
        /// 由文件大小得到数据总数（加上被忽略的无效区间）
        /// </summary>
        public bool GetMaxDataCountBaseFile(out long nTotalDataCount)
        {
            nTotalDataCount = 0;
            long nFileDataLength;
            if (!m_DataOperator.GetFileSizeLeaveHeaderSize(out nFileDataLength) || m_SampleDataCollect == null || GetOneDataBytes() == 0)
            {
                return false;
            }
            nTotalDataCount = nFileDataLength / GetOneDataBytes();
            foreach (DATAPOS pos in m_SampleDataCollect.GetInvalidRangeUseIgnore())
            {
                if (nTotalDataCount > pos.nTotalDataPos)
                {
                    nTotalDataCount += pos.nPerDataCount;
                }
            }
            return true;
        }

        /// <summary>
        /// 第ntotalcount次数据在文件中的位置和每次数据的字节数
        /// </summary>
        public Channel_Key_Value GetFilePathAndOffset(long ntotalcount)
        {
            Channel_Key_Value pInstant = new Channel_Key_Value(null);
            pInstant.m_nChannelStyle = m_GroupType;
            pInstant.m_nChannelGroupID = GetChannelGroupID();
            pInstant.m_strIP = GetMachineIP();
            pInstant.m_bStatus = m_DataOperator.GetFileHeadSize();
            pInstant.m_nValue3 = GetOneDataBytes() * ntotalcount + pInstant.m_bStatus;
            pInstant.m_fltValue = GetOneDataBytes();
            OutDataGroup saveGroup = GetSaveDataGroup(false) as OutDataGroup;
            pInstant.m_strPath = saveGroup == null ? "" : saveGroup.m_DataOperator.DataFilePath;
            return pInstant;
        }
    }
}
