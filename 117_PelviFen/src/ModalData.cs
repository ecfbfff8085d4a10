/*
 * Keeps one modal data set: a signal list plus one data file whose path is built from Dir, Name
 * and a suffix chosen by the force type. Load reads a fixed header, an array of per-signal byte
 * sizes and a UTF-8 XML description from that file. ParseXML then rebuilds the signals:
 * time-serial ones read their samples lazily through the shared stream, and block ones are copied
 * into memory. SaveToFile writes the same layout to a temporary file, swaps it in and rebinds the
 * serial signals to the reopened stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Algorithm;
using ObdeVio;

using System.IO;
using System.Xml;
using Algorithm;

namespace PelviFen
{
    /// <summary>
    /// 数据文件名
    /// </summary>
    public class ModalData
    {
        /// <summary>
        /// Suffix for measured-force data sets, whose signals are block signals of type 26; the
        /// other force type gets the time-data suffix below.
        /// </summary>
        public const string MODAL_MEASUERDATA_SUFFIX = ".ModalTransferData";
        public const string MODAL_NOMEASUERDATA_SUFFIX = ".ModalTimeData";


        /// <summary>
        /// Never replaced within this class, so callers holding Data see later loads and clears.
        /// </summary>
        protected ModalDataInfo m_Data = new ModalDataInfo();

        /// <summary>
        /// Stream on DataPath kept open between calls and handed to each ModalSerialSignal so their
        /// reads go through it; ChangeName, Dispose and SaveToFile therefore rebind or clear the
        /// signals' m_File whenever they close it.
        /// </summary>
        protected FileStream m_File;

        public ModalDataInfo Data { get { return m_Data; } }
      

        public string Name { get; set; }
        public string Dir { get; set; }

        /// <summary>
        /// Depends on Dir, Name and Data.Datatype, so changing any of them points it at another
        /// file while m_File stays on the old one.
        /// </summary>
        public string DataPath
        {
            get
            {
                return CombinePath(Dir, Data.Datatype, Name);
            }
        }
        public static string GetDataSuffix(ForceType type)
        {
            if (type == ForceType.MEASUER_FORCE)
                return ModalData.MODAL_MEASUERDATA_SUFFIX;
            else
                return ModalData.MODAL_NOMEASUERDATA_SUFFIX;
        }
        /// <summary>
        /// Plain concatenation with no separator, so dir must already end with one: "Model/" + "a"
        /// + ".ModalTransferData" gives "Model/a.ModalTransferData".
        /// </summary>
        public static string CombinePath(string dir, ForceType type, string name)
        {
            string path = dir + name + GetDataSuffix(type);
            return path;
        }
        /// <summary>
        /// Returns false if the move throws; Name then stays unchanged, but the stream is still
        /// reopened and the signals rebound to whatever DataPath now is.
        /// </summary>
        public bool ChangeName(string newName)
        {
           //重命名包括数据文件名和destFile的名称和目录
            string oldDataPath = DataPath;
            string desDataPath = CombinePath(Dir, Data.Datatype, newName);
            bool rev = true;
            try
            {
                // The stream must be closed before the file can be moved; it is reopened after the
                // try block.
                if (m_File != null)
                {
                    m_File.Close();
                    m_File = null;
                }
                // 复制到指定目录
                if (File.Exists(oldDataPath) && oldDataPath != desDataPath)
                {
                    // 只取文件名，用来构造下面参数desDataPath
                    if(File.Exists(desDataPath))
                    {
                        File.Delete(desDataPath);
                    }
                    File.Move(oldDataPath, desDataPath);

                }
                // Only reached after a successful move, so DataPath switches to the new file here.
                Name = newName;

            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace);
                rev = false;
            }

            // If no file exists at DataPath, for example for a data set never saved, OpenFile
            // creates an empty one.
            OpenFile();
            string dataPath = DataPath;
            // Serial signals need the new stream because the old one was closed above, and m_Path
            // records the file each signal belongs to.
            for (int i = 0; i < Data.Signals.Count; i++)
            {
                Data.Signals[i].GetAttri().m_Path = dataPath;
            
                ModalSerialSignal serialSignal = Data.Signals[i] as ModalSerialSignal;
                if (serialSignal != null)
                    serialSignal.m_File = m_File;
            }
           return rev;
        }
        /// <summary>
        /// Leaves the object empty and invalid: the stream is closed, serial signals are detached
        /// from it, and the list is cleared.
        /// </summary>
        public void Dispose()
        {
            if (m_File != null)
            {
                m_File.Close();
                m_File = null;
              
            }
            for (int i = 0; i < Data.Signals.Count; i++)
            {
                ModalSerialSignal serialSignal = Data.Signals[i] as ModalSerialSignal;
                if (serialSignal != null)
                    serialSignal.m_File = null;
            }
            Data.IsValid = false;
            Data.Signals.Clear();
        }
        #region Lode and Save
        /// <summary>
        /// Returns at once when a stream is already open; a missing file is created empty, and any
        /// exception closes and clears the stream and returns false.
        /// </summary>
        protected bool OpenFile()
        {
            if (m_File != null)
                return true;

            try
            {
                if (!File.Exists(DataPath))
                {
                    m_File = new FileStream(DataPath, FileMode.Create);
                    if (m_File != null)
                    {
                        return true;
                    }
                }
                else
                {
                    m_File = new FileStream(DataPath, FileMode.Open);
                    if (m_File != null)
                        return true;
                }

                return false;
            }
            catch (Exception e)
            {
                if (m_File != null)
                    m_File.Close();
                m_File = null;
                Utility.WriteLog(e.Message + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// The list is cleared first, so any short read, null header or exception leaves it empty
        /// and returns false. Layout read: a header of Marshal.SizeOf bytes at 0, then one int32
        /// per signal at GetHeadInfoSize(), then GetSignalXMLSize() bytes of XML right after the
        /// sizes, and signal data from GetOffset() on.
        /// </summary>
        public bool Load()
        {
            try
            {
               Data.Signals.Clear();
               string fileName = DataPath;
               if (!OpenFile())
                   return false;

                byte[] buff;
                ModalDataHeadInfo headInfo = new ModalDataHeadInfo();
                //增加标定文件头信息
                int len = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ModalDataHeadInfo));
                buff = new byte[len];
                // The header is read from the start of the file regardless of where earlier reads
                // left the stream.
                m_File.Seek(0, SeekOrigin.Begin);
                int ret = m_File.Read(buff, 0, len);
                if (ret != len)
                {
                    return false;
                }

                headInfo = Algorithm.ObjectBytesMutualConvert.BytesToObject(buff, 0, len, headInfo.GetType()) as ModalDataHeadInfo;
                if (headInfo == null)
                    return false;
                this.Data.ModelExperMethod = (ModalMethod)headInfo.m_Method;
                Data.IsValid = headInfo.IsValid;
                //标定文件信息
                int sigCount = headInfo.GetSignalCount();
                int[] signalSizes = new int[sigCount];
                buff = new byte[sigCount * 4];
                // Each size is 4 bytes copied straight into an int array, matching SaveToFile;
                // three signals give a 12-byte read.
                m_File.Seek(headInfo.GetHeadInfoSize(), SeekOrigin.Begin);
                ret = m_File.Read(buff, 0, sigCount * 4);
                if (ret != sigCount * 4)
                {
                    return false;
                }

                Buffer.BlockCopy(buff, 0, signalSizes, 0, 4 * sigCount);
                int offSet = headInfo.GetOffset();
              
                
                //载入通道信息 包括信号名称等
                int dataCount = headInfo.GetSignalXMLSize();
                // No seek: the XML is read from where the size array ended.
                buff = new byte[dataCount];
                ret = m_File.Read(buff, 0, dataCount);
                if (ret != dataCount)
                {
                    return false;
                }
                string data = Encoding.UTF8.GetString(buff);
                // The same stream is passed on so serial signals keep reading from it after Load
                // returns.
                return ParseXML( m_File, offSet, data, signalSizes);

            }
            catch (Exception e)
            {
                Utility.WriteLog(e.Message + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Takes each node's byte range from signalSize by node index, so node order must match the
        /// size array as SaveToFile writes them. Type 1 becomes a ModalSerialSignal reading lazily
        /// at its offset, type 26 a ModalBlockSignal whose data is read now, and other types are
        /// skipped.
        /// </summary>
        private bool ParseXML(FileStream file, int offset, string xml, int[] signalSize)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);

            XmlNode rootNode = doc.SelectSingleNode("ModalSignal");
            if (rootNode == null)
                return false;

            XmlNodeList signalList = rootNode.SelectNodes("Signal");


            string dataPaht = DataPath;
            for (int i = 0; i < signalList.Count; i++)
            {
                XmlNode attrNode = signalList[i].Attributes["SignalType"];
                if (attrNode != null)
                {
                    int type = attrNode.InnerText.ToInt();

                    Algorithm.Signal bridge = null;
                    if (type == 1)
                    {
                        ModalSerialSignal tmpSignal = new ModalSerialSignal();
                        tmpSignal.m_File = file;
                        tmpSignal.m_FileOffset = offset;
                        tmpSignal.ChangeReadType(false);
                        bridge = tmpSignal;
                    }
                    else if (type == 26)
                    {
                        ModalBlockSignal blockSignal = new ModalBlockSignal();
                        blockSignal.InitMemoryBufferCount();
                        blockSignal.ChangeReadType(true);
                        bridge = blockSignal;
                    }
                    if (bridge == null)
                        continue;

                    bridge.LoadSignal(signalList[i], Dir, false, false);
                    bridge.GetAttri().m_Path = dataPaht;
                    // A saved block holds block size * 2 floats: with a block size of 512, 4096
                    // bytes give 1024 floats and are stored; any other count leaves the buffer
                    // empty.
                    if (type == 26)
                    {
                        float[] xArray = null;
                        bridge.CalXData(0, bridge.GetAnalysisBlockSize(), ref xArray);
                        byte[] buff = new byte[signalSize[i]];
                        file.Seek(offset, SeekOrigin.Begin);
                        int ret = file.Read(buff, 0, signalSize[i]);
                        ret = ret / 4;
                        float[] fFrf = new float[ret];
                        Buffer.BlockCopy(buff, 0, fFrf, 0, ret * 4);
                        if (ret == bridge.GetAnalysisBlockSize() * 2)
                        {
                            bridge.SaveBlockDataToBuffer(0, bridge.GetAnalysisBlockSize(), fFrf, xArray, true, false);
                        }
                    }
                    Data.Signals.Add(bridge);
                }
                // Runs for skipped node types too, so later signals still land on their own byte
                // ranges.
                offset += signalSize[i];
            }
            return true;
        }
        /// <summary>
        /// 保存标定数据
        /// 保存当前数据到本地磁盘
        /// </summary>
        public bool SaveToFile()
        {
            //所有变量定义与初始化
            string tmpFile = Dir  + "~tmp";
            // Everything is written to Dir + "~tmp" and DataPath is only replaced after the whole
            // write, so an exception part way leaves the old data file in place. The temp name is
            // the same for every data set in one Dir.
            FileStream file = null;

            try
            {
                // Created when missing because the temp file goes into it.
                if(!System.IO.Directory.Exists(Dir))
                {
                    System.IO.Directory.CreateDirectory(Dir);
                }
                file = new FileStream(tmpFile, FileMode.Create);
                if (file == null)//创建文件失败
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                if (file != null)
                    file.Close();
                Utility.WriteLog(e.Message + e.StackTrace);
                return false;
            }

            try
            {
                #region 创建通道信息的XML数据
                XmlDocument m_doc;
                XmlElement m_xmlEle;
                m_doc = new XmlDocument();
                m_doc.AppendChild(m_doc.CreateNode(XmlNodeType.XmlDeclaration, null, null));

                m_xmlEle = m_doc.CreateElement("ModalSignal");
                m_doc.AppendChild(m_xmlEle);

                for (int i = 0; i < Data.Signals.Count; i++)
                {
                    XmlElement subNode = m_xmlEle.OwnerDocument.CreateElement("Signal");
                    // SignalType is what ParseXML uses to pick the class, so only types 1 and 26
                    // are read back.
                    subNode.SetAttribute("SignalType", Data.Signals[i].GetSignalType().ToString());
                    subNode.SetAttribute("SerialNumber", Data.Signals[i].GetSerialNumber());
                    Data.Signals[i].SaveSignal(subNode);
                    m_xmlEle.AppendChild(subNode);
                }

                //获得xml字符串
                string xml = m_doc.InnerXml;
                #endregion

                byte[] byteXml = Encoding.UTF8.GetBytes(xml);
                ModalDataHeadInfo headInfo = new ModalDataHeadInfo();
                // Load reads the XML byte length and signal count back from here to size its
                // reads.
                headInfo.SetSignalXMLSize(byteXml.Length, Data.Signals.Count);
                headInfo.m_Method = (int)Data.ModelExperMethod;
                headInfo.IsValid  =Data.IsValid ;
                byte[] buff = ObjectBytesMutualConvert.ObjectToBytes(headInfo);

                file.Seek(0, SeekOrigin.Begin);
                file.Write(buff, 0, buff.Length);
                //标定信号内存
                int[] lenArray = new int[Data.Signals.Count];
                // Reserved bytes per signal: a time series takes 4 per sample (1000 samples give
                // 4000), a block signal 8 per block point (512 give 4096).
                for (int i = 0; i < Data.Signals.Count; i++)
                {
                    if(Data.Signals[i].IsTimeSerial())
                        lenArray[i] = (int)(Data.Signals[i].GetTotalDataCount() * 4);
                    else
                    {
                        lenArray[i] = Data.Signals[i].GetAnalysisBlockSize() * 4 * 2;
                    }
                }

                byte[] byteSignalSize = new byte[lenArray.Length * 4];
                Buffer.BlockCopy(lenArray, 0, byteSignalSize, 0, lenArray.Length * 4);
                file.Write(byteSignalSize, 0, byteSignalSize.Length);

                file.Write(byteXml, 0, byteXml.Length);

                // Each signal's data follows the previous one by its reserved size.
                long offset = headInfo.GetOffset();
                for (int i = 0; i < Data.Signals.Count; i++)
                {
                    byte[] yPtr = null;
                    float[] xArray = null;
                    float[] yArray = null;

                    Algorithm.Signal signal = Data.Signals[i];
                    if (signal.IsTimeSerial())
                    {
                        // For a newly added signal this reads through its associated source
                        // signal; for a loaded one it reads from the current data file, still open
                        // here.
                        signal.ReadSerialDataFromFile(0, 0, signal.GetTotalDataCount(), ref yArray, ref xArray, false);
                        yPtr = new byte[yArray.Length * 4];
                        Buffer.BlockCopy(yArray, 0, yPtr, 0, yArray.Length * 4);
                        ModalSerialSignal serialSignal = Data.Signals[i] as ModalSerialSignal;
                        serialSignal.m_File = null;
                        if (serialSignal != null)
                            serialSignal.m_FileOffset = offset;

                    }
                    else //saveFrf
                    {
                        // Block data comes from the memory buffer filled by ParseXML or
                        // ConvertToModalSignal.
                        signal.ReadBlockDataFromBuffer(0, 0, signal.GetAnalysisBlockSize(), ref yArray, ref xArray);

                        yPtr = new byte[yArray.Length * 4];
                        Buffer.BlockCopy(yArray, 0, yPtr, 0, yArray.Length * 4);
                    }
                    file.Seek(offset, SeekOrigin.Begin);
                    file.Write(yPtr, 0, yPtr.Length);
                    offset += lenArray[i];

                    yPtr = null;
                    xArray = null;
                    yArray = null;
                }

                // Both streams are closed before the old file is deleted and the temp file moved
                // over it.
                file.Close();
                if (m_File != null)
                {
                    m_File.Close();
                    m_File = null;
                }
                File.Delete(DataPath);
                File.Move(tmpFile, DataPath);
                // Reopening yields a new stream, so the serial signals are pointed at it below,
                // using the offsets recorded during the write.
                if (!OpenFile())
                    return false;

                string dataPath = DataPath;
                for (int i = 0; i < Data.Signals.Count; i++)
                {
                    Algorithm.Signal signal = Data.Signals[i];
                    if (signal.IsTimeSerial())
                    {
                        ModalSerialSignal serialSignal = Data.Signals[i] as ModalSerialSignal;
                        if (serialSignal != null)
                        {
                            serialSignal.m_File = m_File;
                            serialSignal.GetAttri().m_Path = dataPath;
                            // Clearing the association makes later reads come from this data file
                            // instead of the source signal.
                            serialSignal.SetAssicateSignal(null);
                        }
                    }

                }

                return true;
            }
            catch (Exception e)
            {
                if (file != null)
                {
                    file.Close();
                    file = null;
                }
                Utility.WriteLog(e.Message + e.StackTrace);
                return false;
            }
        }
        #endregion
        #region 构造原始数据
        /// <summary>
        /// Returns null when the kind or type number does not match the force type. Measured force
        /// yields a ModalBlockSignal with cloned header and attributes and the last block's data in
        /// memory. Otherwise a ModalSerialSignal copies metadata, sample count and start time but
        /// no samples, and reads through the source signal until a save rebinds it.
        /// </summary>
        static Algorithm.Signal ConvertToModalSignal(ForceType dataType, Algorithm.Signal signal)
        {
            //原始数据拷贝
            if (dataType == ForceType.MEASUER_FORCE)
            {
                if (!signal.IsBlcokSerial() || signal.GetSignalType() != 26)
                {
                    System.Console.WriteLine("ConvertToModalSignal MeasureForce NotBlockSignal" + signal.GetName());
                    return null;
                }

                ModalBlockSignal modalSignal = new ModalBlockSignal();
                modalSignal.InitMemoryBufferCount();
                modalSignal.SetHeader(signal.GetHeader().Clone());
                modalSignal.SetAttri(signal.GetAttri().Clone());
                modalSignal.InitSignal();
                modalSignal.GetAttri().m_IsRealTime = true;
                modalSignal.SetSerialNumber(signal.GetSerialNumber());
                modalSignal.ChangeReadType(true);

                long blockCount = signal.GetBlockCount();
                if (blockCount > 0)
                {
                    float[] yArray = null;
                    float[] xArray = null;
                    // Only the last block is kept: with 5 blocks, index 4 is read; a read
                    // returning 0 leaves the buffer empty.
                    int ret = signal.ReadBlockDataFromFile((int)(blockCount - 1), 0, signal.GetAnalysisBlockSize(), ref yArray, ref xArray);
                    if (ret != 0)
                        modalSignal.SaveBlockDataToBuffer(0, signal.GetAnalysisBlockSize(), yArray, xArray, true, false);
                }
                return modalSignal;
            }
            else
            {
                if (!signal.IsTimeSerial() || signal.GetSignalType() != 1)
                {
                    System.Console.WriteLine("ConvertToModalSignal MeasureForce NotSerialSignal" + signal.GetName());
                    return null;
                }

                ModalSerialSignal modalSignal = new ModalSerialSignal();
                modalSignal.SetHeader(signal.GetHeader().CopyData());
                modalSignal.SetAttri(signal.GetAttri().CopyData());
                modalSignal.InitSignal();
                modalSignal.InitSignalDelta();
                modalSignal.GetAttri().m_IsRealTime = true;
                modalSignal.SetAssicateSignal(signal);
                modalSignal.GetAttri().m_Path = signal.GetFilePath();
                modalSignal.ChangeReadType(false);
                modalSignal.SetSerialNumber(signal.GetSerialNumber());

                modalSignal.SetTotalDataCount(signal.GetTotalDataCount());
                modalSignal.SetSampleTime(signal.GetStartSampleTime(0));
                return modalSignal;
            }
        }
        #endregion
        #region 标定数据的操作，主要是对信号进行操作
        /// <summary>
        /// Returns null without adding when the signal is rejected; otherwise the converted copy,
        /// not the argument, is added and returned, so callers must pass that copy to DelSignal.
        /// </summary>
        public Algorithm.Signal AddSignal(Algorithm.Signal signal)
        {
            if (!CheckIsCorrect(Data.Datatype, signal))
            {
                return null;
            }
            Algorithm.Signal outSignal = ConvertToModalSignal(Data.Datatype, signal);
            if (string.IsNullOrEmpty(outSignal.GetAttri().m_Path))//m_Path also is the modaldata key
                outSignal.GetAttri().m_Path = DataPath;
            Data.Signals.Add(outSignal);
            return outSignal;
        }
        /// <summary>
        /// 判断是否兼容
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="signal"></param>
        /// <returns></returns>
        protected static bool CheckIsCorrect(ForceType dataType, Algorithm.Signal signal)
        {
            if (dataType == ForceType.MEASUER_FORCE) //测力数据，BlockSerial Result数据
            {
                // Same test as ConvertToModalSignal: measured force accepts only block signals of
                // type 26, the other type only time-serial signals of type 1.
                if (!signal.IsBlcokSerial() || signal.GetSignalType() != 26)
                {

                    System.Console.WriteLine("CheckIsCorrect MeasureForce NotBlockSignal" + signal.GetName());
                    return false;
                }
            }
            else //未测力数据，TimeSerile数据
            {
                if (!signal.IsTimeSerial() || signal.GetSignalType() != 1)
                {

                    System.Console.WriteLine("CheckIsCorrect MeasureForce NotSerialSignal" + signal.GetName());
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Removes by reference and returns true even when the signal was not in the list.
        /// </summary>
        public bool DelSignal(Algorithm.Signal signal)
        {
            Data.Signals.Remove(signal);
            return true;
        }
        /// <summary>
        /// The file and stream are untouched until the next save or dispose.
        /// </summary>
        public bool RemoveAllSignal()
        {
            Data.Signals.Clear();
            Data.IsValid = false;
            return true;
        }
        #endregion

        #region 封装方法
        /// <summary>
        /// 通过源信号构造一个新的块信号，并且数据填充为指定的xData,yData,
        /// 与源信号相比，不共用模态数据，不共用数据文件。
        /// </summary>
        /// <param name="source"></param>
        /// <param name="xData"></param>
        /// <param name="yData"></param>
        /// <returns></returns>
        public static Algorithm.Signal BuildBlockSignal(Algorithm.Signal source, float[] xData, float[] yData)
        {
            if (xData == null || yData == null)
                return null;

            // Type 11 when x and y have equal length, 26 otherwise: 512 and 512 values give 11,
            // 512 and 1024 give 26; the data type is always 1.
            return BuildSignal(source, (xData == null || yData == null || xData.Length == yData.Length) ? 11 : 26, 1, xData, yData);
        }
        /// <summary>
        /// 通过源信号构造一个新的时域信号，并添充指定的yData
        /// 与源信号相比，不共用模态数据，不共用数据文件。
        /// </summary>
        /// <param name="source"></param>
        /// <param name="yData"></param>
        /// <returns></returns>
        public static Algorithm.Signal BuildSerialSignal(Algorithm.Signal source, float[] yData)
        {
            return BuildSignal(source, 1, 0, null, yData);
        }
        /// <summary>
        /// 通过源信号构造一个新的信号，并且数据填充为指定的xData,yData,
        /// 与源信号相比，不共用模态数据，不共用数据文件。
        /// 信号类型signalType和数据类型dataType是需要指定的
        /// </summary>
        /// <param name="source"></param>
        /// <param name="signalType"></param>
        /// <param name="dataType"></param>
        /// <param name="xData"></param>
        /// <param name="yData"></param>
        /// <returns></returns>
        public static Algorithm.Signal BuildSignal(Algorithm.Signal source, int signalType,int dataType, float[] xData, float[] yData)
        {
            // yData must not be null, since its length sets the data count before any check; name,
            // unit, colour, sample frequency, coordinate range and block size come from source.
            Algorithm.Signal outSignal = Algorithm.Signal.CreateSignal(source.GetColor(), source.GetUnit(), source.GetSampleFreq(), source.GetMaxCoordValue(), source.GetMinCoordValue(), signalType, dataType, source.GetName(),
                source.GetAnalysisBlockSize(), 1, yData.Length, null);
           
            if (xData != null && yData != null)
            {
                if (dataType == 1) //Block数据，XData是频率轴数据
                {
                    outSignal.SetXUnit("Hz");
                    outSignal.SaveBlockDataToBuffer(0, xData.Length, yData, xData, false, false);
                }
                else if (dataType == 0)
                {
                    outSignal.SaveSerialDataToBuffer(0, 0, yData.Length, yData, 0, false);
                }
            }
            outSignal.ChangeReadType(true);

            return outSignal;
        }

        #endregion
    }
}
