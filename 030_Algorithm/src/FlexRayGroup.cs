/*
 * Stores FlexRay records for one channel in a data file owned by this group and keeps that file's
 * header in step with the channel header. The file name is a new GUID unless LoadGroup reads one
 * from XML, and SaveGroup writes it back, so a reloaded project reopens the same file. Creating
 * the file writes a FileHeadInfo followed by a HardwareChnHeader; opening an existing one reads
 * them back. PrepareSample and PrePareRebackData decide whether to track the highest position
 * already stored, and SaveFlexRayData rejects calls that are not past it. Saving goes through the
 * group returned by GetSaveDataGroup.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    public class FlexRayGroup : HardWareGroup
    {
        /// <summary>
        /// Used only to find the highest position already stored in a save group's file.
        /// </summary>
        protected StaticPosProcess m_DataIndexProcess = new StaticPosProcess();
        protected const string XML_FILENAME = "FileName";
        protected const string XML_FILESUFFIX = "FileSuffix";
        protected const string XML_CHNID = "ChnID";
        /// <summary>
        /// Base file name: a new GUID per instance, replaced by LoadGroup and copied by Clone. It
        /// is used with the suffix ".flex".
        /// </summary>
        private string m_strFileName;
        private string m_strFileSuffix;
        protected SourceDataOperator m_DataOperator;
        protected List<STATIC_DATA> m_lststaticbuffer;
        private HardwareChnHeader m_Header;
        protected int m_nChannelID;
        /// <summary>
        /// When true, SaveFlexRayData rejects calls whose nDataPos is not beyond m_nPos, the
        /// highest position found in the file.
        /// </summary>
        protected bool m_bCheckPos;
        protected long m_nPos;
        public FlexRayGroup()
        {
            m_lststaticbuffer = new List<STATIC_DATA>();
            m_strFileName = System.Guid.NewGuid().ToString();
            m_strFileSuffix = ".flex";

            m_GroupType = (int)DataConvert.DHAlgorithmType.FlexRay;
            m_DataOperator = new SourceDataOperator();
            // Reserves a 4096-byte head area in the file for the headers that SaveFileHeader
            // writes.
            m_DataOperator.SetFileHeadSize(4096);
            m_Header = new HardwareChnHeader();
            m_Header.m_SignalType = (int)Channel.CHNTYPE.CIT_FLEXRAY;
        }
        public string GetFilePath()
        {
            return this.m_DataOperator.DataFilePath;
        }
        public int GetFileHeadSize()
        {
            return this.m_DataOperator.GetFileHeadSize();
        }
        public int GetChannelID()
        {
            return this.m_nChannelID;
        }
        /// <summary>
        /// Returns null for any t.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm alg = null;
            return alg;
        }
        public override void InitHardGroup(Channel.ChannelGroup channelgroup)
        {
            base.InitHardGroup(channelgroup);
            CreateOrOpenFile(channelgroup, m_GroupDir, true);
        }
        /// <summary>
        /// Does nothing while the group is online; otherwise it opens the file exactly as the
        /// private overload does.
        /// </summary>
        public void CreateOrOpenFile(Channel.ChannelGroup groupchannel,string strDirectory, bool bCreate)
        {
            if (m_IsOnLine)
            {
                return;
            }
            this.CreateOrOpenFile(strDirectory, bCreate);
        }
        /// <summary>
        /// The channel ID is always taken from hardchannel, but the header is reinitialized only
        /// when flag is true.
        /// </summary>
        public void UpdateSignalHeader(Channel.HardChannel hardchannel, Channel.ChannelGroup groupchannel, bool flag)
        {
            this.m_nChannelID = hardchannel.m_nChannelID;
            if (m_Header == null)
            {
                m_Header = new HardwareChnHeader();
                m_Header.m_SignalType = (int)Channel.CHNTYPE.CIT_FLEXRAY;
            }
            if (flag)
            {
                m_Header.InitHardHeader(hardchannel, groupchannel.GetDataType(), groupchannel.GetClientSN());
            }
        }
        
        /// <summary>
        /// Closes the current file before SetParam and OpenFile. A new file gets the current header
        /// written, and an existing one has its header read back into m_Header.
        /// </summary>
        private void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            if (m_IsOnLine)
            {
                return;
            }
            this.m_DataOperator.CloseFile();
            this.m_DataOperator.SetParam(this.m_SampleDataCollect, Marshal.SizeOf(typeof(FlexRay_Data)), 1024, 1000, 1, 0);
            this.m_DataOperator.OpenFile(strDirectory, m_strFileName, m_strFileSuffix, bCreate, false, true);
            if (bCreate)
            {
                this.SaveFileHeader(0, m_Header);
            }
            else
            {
                this.ReadFileHeader();
            }
        }
        public bool IsStoreData()
        {
            return true;
        }
        /// <summary>
        /// Writes FileHeadInfo at offset 0 and the channel header right after it; ReadFileHeader
        /// relies on this layout. It is skipped with no data operator or while online.
        /// </summary>
        private void SaveFileHeader(int bCorectSaveFlag, HardwareChnHeader header)
        {
            if (this.m_DataOperator == null)
            {
                return;
            }
            if (this.IsStoreData() == false)
            {
                return;
            }
            if (this.IsOnLine())
            {
                return;
            }
            FileHeadInfo headInfo = new FileHeadInfo();
            headInfo.SetSignalHeaderSize(1, Marshal.SizeOf(typeof(HardwareChnHeader)),bCorectSaveFlag);

            byte[] inforsignal = ObjectBytesMutualConvert.ObjectToBytes(headInfo);
            m_DataOperator.WriteHeadData(0, inforsignal, 0, inforsignal.Length);

            byte[] cdata = ObjectBytesMutualConvert.ObjectToBytes(header);
            m_DataOperator.WriteHeadData(inforsignal.Length, cdata, 0, cdata.Length);
        }
        /// <summary>
        /// m_Header is replaced only when FileHeadInfo passes IsFlagCorrect and the channel header
        /// deserializes. Otherwise the header from the constructor or UpdateSignalHeader stays.
        /// </summary>
        private void ReadFileHeader()
        {
            if (this.m_DataOperator == null)
            {
                return;
            }
            if (this.IsStoreData() == false)
            {
                return;
            }
            if (this.IsOnLine()) //在线只写不读
            {
                return;
            }

            FileHeadInfo headInfo = new FileHeadInfo();

            int rstFileHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] RstFileHeadSize = new byte[rstFileHeadSize];

            m_DataOperator.ReadHeadData(RstFileHeadSize, 0, RstFileHeadSize.Length);
            headInfo = ObjectBytesMutualConvert.BytesToObject(RstFileHeadSize, 0, RstFileHeadSize.Length, headInfo.GetType()) as FileHeadInfo;
            if (headInfo != null && headInfo.IsFlagCorrect())
            {
                //只需要进一步解析通道头
                byte[] RstSignalFileHeaderSize = new byte[headInfo.GetSignalHeaderSize()];

                m_DataOperator.ReadHeadData(RstSignalFileHeaderSize, headInfo.GetHeadInfoSize(), RstSignalFileHeaderSize.Length);
                HardwareChnHeader header = (HardwareChnHeader)ObjectBytesMutualConvert.BytesToObject(RstSignalFileHeaderSize, 0, RstSignalFileHeaderSize.Length, typeof(HardwareChnHeader));
                if (header != null)
                {
                    m_Header = header;
                }
            }
        }

        /// <summary>
        /// buffer holds nPerChnCount items, each an 8-byte Int64 position followed by one
        /// FlexRay_Data, and item i starts at i times that size. Each payload is saved at its own
        /// position in the save group's file. It returns false without writing when no FlexRay save
        /// group exists, or when position checking is on and nDataPos is not beyond m_nPos, so kept
        /// positions are not written again.
        /// </summary>
        public bool SaveFlexRayData(int nBlockIndex, long nDataPos, int nPerChnCount, byte[] buffer, int nBytesCount)
        {
            if (m_bCheckPos && m_nPos >= nDataPos)
            {
                return false;
            }
            FlexRayGroup savegroup = this.GetSaveDataGroup(true) as FlexRayGroup;
            if (savegroup == null)
            {
                return false;
            }
            int nItemSize = Marshal.SizeOf(typeof(FlexRay_Data)) + 8;
            for (int i = 0; i < nPerChnCount; i++)
            {
                long nPos = BitConverter.ToInt64(buffer, i * nItemSize);
                savegroup.m_DataOperator.SaveStaticData(nBlockIndex, nPos, buffer, i * nItemSize + 8, nItemSize - 8);
            }
            return true;
        }

        public override int GetFileOperatorCount()
        {
            return 1;
        }
        /// <summary>
        /// The clone shares the file name and suffix but opens a new file in strDirectory with
        /// bCreate true, writing its copied header there.
        /// </summary>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            FlexRayGroup clonegroup = (FlexRayGroup)base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            clonegroup.m_Header = (HardwareChnHeader)m_Header.Clone();
            clonegroup.m_strFileName = this.m_strFileName;
            clonegroup.m_strFileSuffix = this.m_strFileSuffix;
            clonegroup.m_nChannelID = this.m_nChannelID;
            clonegroup.CreateOrOpenFile(strDirectory, true);
            return clonegroup;
        }
        public override void CloseAllFile()
        {
            if (this.m_DataOperator != null)
            {
                this.m_DataOperator.CloseFile();
            }
            base.CloseAllFile();
        }
        protected override void DelAllFile()
        {
            if (this.m_DataOperator != null)
            {
                this.m_DataOperator.DelFile();
            }
        }

        /// <summary>
        /// The XML fields are read before base.LoadGroup and the file is opened after it. bNew
        /// decides between creating the file and reading its header.
        /// </summary>
        public override void LoadGroup(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            ObdeVio.ExtFun.GetValue(node, XML_FILENAME, ref m_strFileName);
            ObdeVio.ExtFun.GetValue(node, XML_FILESUFFIX, ref m_strFileSuffix);
            ObdeVio.ExtFun.GetValue(node, XML_CHNID, ref m_nChannelID);
            base.LoadGroup(node, strDirectory, bNew, bOnLine);
            this.CreateOrOpenFile(strDirectory, bNew);
        }
        public override void SaveGroup(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_FILENAME, m_strFileName);
            ObdeVio.ExtFun.AddChild(node, XML_FILESUFFIX, m_strFileSuffix);
            ObdeVio.ExtFun.AddChild(node, XML_CHNID, m_nChannelID);
            base.SaveGroup(node);
        }
        /// <summary>
        /// Opens fast saving on the save group's file. When a kept sample continues, it records
        /// that file's highest position, and checking turns on only if GetMaxPos succeeds.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            FlexRayGroup BaseGroup = this.GetSaveDataGroup(true) as FlexRayGroup;
            m_bCheckPos = false;
            if (BaseGroup != null)
            {
                BaseGroup.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                if (sampleinfo.m_IsKeepSample)
                {
                    m_bCheckPos = BaseGroup.m_DataIndexProcess.GetMaxPos(BaseGroup.m_DataOperator, out m_nPos);
                }
            }
        }

        /// <summary>
        /// Uses the same position tracking as PrepareSample without opening fast saving, after
        /// resetting m_nPos to 0.
        /// </summary>
        public override void PrePareRebackData(bool bKeepSample)
        {
            base.PrePareRebackData(bKeepSample);
            m_bCheckPos = false; m_nPos = 0;
            FlexRayGroup BaseGroup = this.GetSaveDataGroup(true) as FlexRayGroup; 
            if (bKeepSample && BaseGroup != null)
            {
                m_bCheckPos = BaseGroup.m_DataIndexProcess.GetMaxPos(BaseGroup.m_DataOperator, out m_nPos);
            }
        }

    }
}
