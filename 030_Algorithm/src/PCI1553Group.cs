/*
 * Keeps the data of a PCI1553 channel group in one file with a header, accessed through a
 * SourceDataOperator. The file name begins as a GUID and becomes the channel-group ID plus one in
 * InitHardGroup, or the stored value in LoadGroup. Opening the file either writes a new header or
 * reads the saved one back. That header is a FileHeadInfo record immediately followed by a
 * HardwareChnHeader tagged with the 1553 signal type. While m_IsOnLine is set, no file is opened
 * and no header is read or written.
 */
using System;
using ObdeVio;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// PCI1553通道组
    /// </summary>
    public class PCI1553Group : HardWareGroup
    {
        #region Member
        /// <summary>
        /// These values stay in effect whenever no valid stored header is read: a GUID name, the
        /// .1553 suffix and a header marked as a 1553 signal.
        /// </summary>
        public PCI1553Group()
        {
            m_strFileName = System.Guid.NewGuid().ToString();
            m_strFileSuffix = ".1553";
            m_GroupType = (int)DataConvert.DHAlgorithmType.PCI1553;
            m_DataOperator = new SourceDataOperator();
            m_DataOperator.SetFileHeadSize(4096);
            m_Header = new HardwareChnHeader();
            m_Header.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_1553;
        }

        /// <summary>
        /// 初始化硬盘通道组
        /// </summary>
        /// <param name="channelgroup">父通道组</param>
        public override void InitHardGroup(Channel.ChannelGroup channelgroup)
        {
            // The file is created in m_GroupDir once base initialisation has run. A channel-group
            // ID of 4 gives the file name "5".
            base.InitHardGroup(channelgroup);
            //设置文件名称
            m_strFileName = (channelgroup.GetChannelGroupID() + 1).ToString();
            CreateOrOpenFile(channelgroup, m_GroupDir, true);
        }
        #endregion

        #region 文件操作相关方法
        /// <summary>
        /// 创建打开文件
        /// </summary>
        /// <param name="strDirectory">文件目录</param>
        /// <param name="bCreate">是否创建文件</param>
        public void CreateOrOpenFile(Channel.ChannelGroup groupchannel, string strDirectory, bool bCreate)
        {
            if (m_IsOnLine) return;
 
            CreateOrOpenFile(strDirectory, bCreate);
        }

        /// <summary>
        /// 创建打开文件
        /// </summary>
        /// <param name="strDirectory">文件目录</param>
        /// <param name="bCreate">是否创建文件</param>
        private void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Closing first means a repeated call reopens the file under the current name and
            // directory. A true bCreate writes a fresh header; false reads the one already in the
            // file.
            if (m_IsOnLine) return;
            //先关闭文件
            m_DataOperator.CloseFile();
            //设置采集通道信息
            m_DataOperator.SetParam(m_SampleDataCollect, 1, 1024, 1000.0f, 1, 0);
            m_DataOperator.OpenFile(strDirectory, m_strFileName, m_strFileSuffix, bCreate, false, true);

            if (bCreate)
            {
                //存储硬盘通道信息
                SaveFileHeader(0, m_Header);
            }
            else
            {
                //读取硬盘文件信息
                ReadFileHeader();
            }
        }
        /// <summary>
        /// 存储硬盘头信息(机械信号参数、数据校正指示(如果存储校正值，赋值校正指示))
        /// </summary>
        /// <param name="nDataRegSaveFlag">数据校正指示(将此项赋0)</param>
        /// <param name="dataReg">采集的机械信号参数</param>
        private void SaveFileHeader(int bCorectSaveFlag, HardwareChnHeader header)
        {
            // The FileHeadInfo record, which describes one signal header of HardwareChnHeader's
            // marshalled size, is written at offset 0. The channel header is written right after
            // it, at offset bytes.Length.
            if (m_DataOperator == null || IsOnLine()) return;

            if (m_IsOnLine) return;

            //文件头信息
            FileHeadInfo headinfo = new FileHeadInfo();
            //设置信号量信息大小
            headinfo.SetSignalHeaderSize(1, System.Runtime.InteropServices.Marshal.SizeOf(typeof(HardwareChnHeader)), bCorectSaveFlag);
            //转换成直接内存
            byte[] bytes = ObjectBytesMutualConvert.ObjectToBytes(headinfo);
            //文件头信息存储
            m_DataOperator.WriteHeadData(0, bytes, 0, bytes.Length);
            //信号量
            byte[] head = ObjectBytesMutualConvert.ObjectToBytes(header);
            //硬盘信号量存储在文件头信息后
            m_DataOperator.WriteHeadData(bytes.Length, head, 0, head.Length);
        }
        /// <summary>
        /// 读取文件头信息
        /// </summary>
        private void ReadFileHeader()
        {
            // Reads FileHeadInfo from offset 0. m_Header is replaced only if the flag check passes
            // and the stored header deserialises; otherwise the previous header is kept.
            if (m_DataOperator == null) return;

            if (m_IsOnLine) return;

            //文件头信息
            FileHeadInfo headinfo = new FileHeadInfo();
            //文件头大小
            int nSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] byHeader = new byte[nSize];
            //文件头信息读取
            m_DataOperator.ReadHeadData(byHeader, 0, byHeader.Length);
            headinfo = ObjectBytesMutualConvert.BytesToObject(byHeader, 0, byHeader.Length, headinfo.GetType()) as FileHeadInfo;
            if (null != headinfo && headinfo.IsFlagCorrect())
            {
                byte[] signheader = new byte[headinfo.GetSignalHeaderSize()];
                // Reading at GetHeadInfoSize() round-trips only if that matches the byte length
                // SaveFileHeader wrote before the channel header.
                m_DataOperator.ReadHeadData(signheader, headinfo.GetHeadInfoSize(), signheader.Length);
                HardwareChnHeader header = ObjectBytesMutualConvert.BytesToObject(signheader, 0, signheader.Length, typeof(HardwareChnHeader)) as HardwareChnHeader;
                if (null != header)
                {
                    m_Header = header;
                }
            }
        }
        #endregion

        #region 数据存储
        /// <summary>
        /// 存储静态串行数据
        /// </summary>
        /// <param name="nPos">存储位置</param>
        /// <param name="buffer">存储数据</param>
        /// <returns>成功返回true,否则返回false</returns>
        public bool Save1553SerialData(long pos, byte[] buffer, int nBytesCount)
        {
            // The write goes to the group chosen by GetSaveDataGroup, not necessarily this one. If
            // that result isn't a PCI1553Group, nothing is written and false is returned.
            PCI1553Group Group = GetSaveDataGroup(true) as PCI1553Group;
            if (null == Group) return false;
            return Group.m_DataOperator.SaveStaticData(pos, buffer, nBytesCount);
        }
        #endregion

        #region DU中定义方法
        /// <summary>
        /// 获取文件操作个数
        /// </summary>
        /// <returns></returns>
        public override int GetFileOperatorCount()
        {
            return 1;
        }

        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <param name="cloneParentAnalysis">父参数模板对象</param>
        /// <param name="clonePassParam">参数模板对象</param>
        /// <param name="bNew">是否创建新对象(此参数不作处理)</param>
        /// <returns>返回通道组对象</returns>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // The clone receives a separate copy of the header and the same file name and suffix.
            // A file with a fresh header is created for it in strDirectory regardless of bNew.
            PCI1553Group group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as PCI1553Group;
            group.m_Header = m_Header.Clone() as HardwareChnHeader;

            group.m_strFileName = m_strFileName;
            group.m_strFileSuffix = m_strFileSuffix;
            group.CreateOrOpenFile(strDirectory, true);
            return group;
        }

        /// <summary>
        /// 关闭文件
        /// </summary>
        public override void CloseAllFile()
        {
            // Closes this group's data file, then lets the base class close its own files.
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }

            base.CloseAllFile();
        }
        /// <summary>
        /// 删除所有文件
        /// </summary>
        protected override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
        }
        #endregion
        #region 数据成员
        /// <summary>
        /// 文件名索引
        /// </summary>
        protected const string XML_FILENAME = "FileName";
        /// <summary>
        /// 文件扩展名索引
        /// </summary>
        protected const string XML_FILESUFFIX = "FileSuffix";
        /// <summary>
        /// 文件名
        /// </summary>
        private string m_strFileName = null;

        /// <summary>
        /// 文件扩展名
        /// </summary>
        private string m_strFileSuffix;

        /// <summary>
        /// 硬盘数据采集操作对象
        /// </summary>
        protected SourceDataOperator m_DataOperator;
        /// <summary>
        /// 硬盘信号量头信息定义
        /// </summary>
        private HardwareChnHeader m_Header;
        #endregion
        #region Serialize
        /// <summary>
        /// 从XML中描述参数
        /// </summary>
        /// <param name="Node">XML命令节点</param>
        public override void LoadGroup(System.Xml.XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // The stored name and suffix have to be loaded before CreateOrOpenFile uses them. bNew
            // selects between recreating the file and reading its stored header.
            ExtFun.GetValue(node, XML_FILENAME, ref m_strFileName);
            ExtFun.GetValue(node, XML_FILESUFFIX, ref m_strFileSuffix);
            base.LoadGroup(node, strDirectory, bNew, bOnLine);
            //打开采集文件
            CreateOrOpenFile(strDirectory, bNew);
        }

        /// <summary>
        /// 保存到XML中
        /// </summary>
        /// <param name="node">xml节点</param>
        public override void SaveGroup(System.Xml.XmlElement node)
        {
            // Stores the two keys LoadGroup expects, then the base class data.
            ExtFun.AddChild(node, XML_FILENAME, m_strFileName);
            ExtFun.AddChild(node, XML_FILESUFFIX, m_strFileSuffix);

            base.SaveGroup(node);
        }
        #endregion
    }
}
