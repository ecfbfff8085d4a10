/*
 * Saves and restores the plotted data of report curves in two forms: a binary file and XML child
 * elements. The static SaveDataToFile writes a header, then the X and then the Y axis data of each
 * line controller from offset 4096 onward through SaveAxisData. After the data it writes a table
 * of WordSaveInfo records, starting right after the header, that says where each axis block lies
 * and how to read it. LoadDataFromFile checks the header, reads that table back and hands each
 * record to the matching axis condition, pairing record 2i with line i's X axis and record 2i+1
 * with its Y axis. The instance methods Save and LoadData do the same for a single curve through
 * XML, using the constant names below as element keys.
 */
#pragma warning disable CS1587
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using ObdeVio;

namespace Display
{
    /// <summary>
    /// 用于报告保存的布局数据类
    /// </summary>
    public class LayOutDataForWord
    {
        #region 导出/导入数据/参数定义

        /// <summary>
        /// Element names under which Save writes each scalar value and from which LoadData reads it
        /// back.
        /// </summary>
        public const string DataStartPos = "DataStartPos";
        public const string LineNoDataInfo = "LineNoDataInfo";
        public const string LayOutData = "LayOutData";
        public const string SignalType = "SignalType";
        public const string BlockIndex = "BlockIndex";
        public const string ScreenDataCount = "ScreenDataCount";
        public const string YDataType = "YDataType";
        public const string YSerialType = "YSerialType";
        public const string YSignalFreq = "YSignalFreq";
        /// <summary>
        /// Screen start position of the shown data. Save copies it from m_LineCoordData's position,
        /// and LoadData overwrites it from the XML before passing it to the axis condition.
        /// </summary>
        protected long m_DataStartPos;

        /// <summary>
        /// 导出数据缓冲区起始索引(<see cref="DataHandle.OriginalData.m_nBlockIndex"/>)
        /// </summary>
        protected long m_DataBlockIndex;

        /// <summary>
        /// 线数据对象(坐标数据).引用所指
        /// </summary>
        public LineCoordData m_LineCoordData;

        /// <summary>
        /// 坐标数据对象.引用所指
        /// </summary>
        public CoordDataOffer m_CoordDataOffer;

        /// <summary>
        /// 原始数据内容标准对象.深拷贝
        /// </summary>
        public OriginDataCondition m_OriginData;

        /// <summary>
        /// 原始数据标准.深拷贝
        /// </summary>
        public Condition m_Condition;

        /// <summary>
        /// 信号类型 缺省为0
        /// </summary>
        public int m_SignalType;

        #endregion

        /// <summary>
        /// 导出数据到文件(报告调用,可异步执行)
        /// </summary>
        /// <param name="strPath">文件路径</param>
        /// <param name="lstline"></param>
        /// <returns></returns>
        public static bool SaveDataToFile(string strPath, List<BaseLineController> lstline)
        {
            // Declared outside the try so that the catch can close it. On the normal path the
            // using block also disposes it.
            System.IO.FileStream file = null;
            try
            {
                using
                (file = new System.IO.FileStream(strPath, System.IO.FileMode.Create))
                {
                    Algorithm.FileHeadInfo headinfo = new Algorithm.FileHeadInfo();
                    int wordinfosize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(WordSaveInfo));
                    int headinfosize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Algorithm.FileHeadInfo));
                    // The header records two entries per line (X and Y) of wordinfosize bytes
                    // each. LoadDataFromFile later checks this count against lstline.Count * 2.
                    headinfo.SetSignalHeaderSize(lstline.Count * 2, wordinfosize, 1);

                    byte[] bytes = Algorithm.ObjectBytesMutualConvert.ObjectToBytes(headinfo);
                    file.Seek(0, System.IO.SeekOrigin.Begin);
                    file.Write(bytes, 0, headinfosize);
                    //第一个数据块(即数据1)必须从4096字节开始偏移
                    long nFileOffset = 4096;
                    // Records are collected in the order X0, Y0, X1, Y1 and so on, which is the
                    // order LoadDataFromFile uses when it maps record i to line i / 2.
                    List<WordSaveInfo> lstinfo = new List<WordSaveInfo>();
                    for (int i = 0; i < lstline.Count; i++)
                    {
                        // SaveAxisData writes the axis samples at nFileOffset and moves it past
                        // them, so each axis block follows the previous one.
                        WordSaveInfo infox = SaveAxisData(file, ref nFileOffset, lstline[i], true);
                        lstinfo.Add(infox);
                        WordSaveInfo infoy = SaveAxisData(file, ref nFileOffset, lstline[i], false);
                        lstinfo.Add(infoy);
                    }
                    // The record table is written only after all data blocks, because SaveAxisData
                    // fills in each record's offset and count as it writes. The table then
                    // occupies one fixed-size record per axis, directly after the header.
                    nFileOffset = headinfosize;
                    for (int i = 0; i < lstinfo.Count; i++)
                    {
                        file.Seek(nFileOffset, System.IO.SeekOrigin.Begin);
                        bytes = Algorithm.ObjectBytesMutualConvert.ObjectToBytes(lstinfo[i]);
                        file.Write(bytes, 0, wordinfosize);
                        nFileOffset += wordinfosize;
                    }
                    file.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as false rather than thrown, so an asynchronous
                // caller only sees the return value.
                if (file != null)
                {
                    file.Close();
                }
                file = null;
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
                return false;
            }
        }

        /// <summary>
        /// Writes one axis of a line controller at nFileOffset and returns the record describing
        /// it, with nFileOffset moved past everything written or reserved. The layout depends on
        /// the type from GetDataType: 0 writes raw samples followed by jump records, 1 writes a max
        /// block then a min block, and 2 writes the line's X then Y coordinate arrays. For any
        /// other type nothing is written and the offset stays unchanged.
        /// </summary>
        protected static WordSaveInfo SaveAxisData
            (System.IO.FileStream file, ref long nFileOffset, BaseLineController control, bool bXData)
        {
            WordSaveInfo info = new WordSaveInfo();
            long nPos;
            int nDataCount; int nMaxCount; int nMinCount;
            int nBytesCount;
            int nReadCount;
            float[] fltMaxData, fltMinData; float[] fltOriginData;
            AxisDataCondition axiscondition;
            CalCoordData cordata;
            byte[] bytes = null;
            Algorithm.JUMPDATA[] jumpdata = null;
            if (bXData)
            {
                axiscondition = control.GetOriginDataCondition().m_XAxisDataCondition;
                cordata = control.GetCoordDataOffer().m_CalCoordDataX;
            }
            else
            {
                axiscondition = control.GetOriginDataCondition().m_YAxisDataCondition;
                cordata = control.GetCoordDataOffer().m_CalCoordDataY;
            }

            OriginDataCondition originCondition = control.GetOriginDataCondition();
            LineCoordData linecoordData = control.GetLineCoordData();
            info.m_nLineIndex = control.GetLineArea().GetLineIndex();
            info.m_nSignalType = axiscondition.m_nSignalType;
            info.m_nBlockIndex = linecoordData.m_Position.BlockIndex;
            info.m_fltSampleFreq = axiscondition.m_fltSampleFreq;
            // Without either serial number, or, in the next check, without a buffer, the record
            // carries only the line, signal, block and frequency fields. Its offset and count are
            // not set here, and nothing is written to the file.
            if (string.IsNullOrEmpty(axiscondition.m_strSerialNumber)
                && string.IsNullOrEmpty(axiscondition.m_strSourceSignalSerialNumber))
            {
                return info;
            }
            if (!axiscondition.IsBufferExist())
            {
                return info;
            }
            info.m_nDataStartPos = linecoordData.m_Position.ScreenStartPos;
            info.m_nDataCount = (int)originCondition.m_Position.ScreenDataCount;
            info.m_nFileOffset = nFileOffset;
            axiscondition.GetDataType(out info.m_nDataType, out info.m_nSerialType);
            switch (info.m_nDataType)
            {
                case 0:
                    //原始数据
                    if (info.m_nDataCount > MiddleData.m_nWordSaveMaxCount)
                    {
                        // Raw data is capped at MiddleData.m_nWordSaveMaxCount samples before
                        // choosing between a single read and chunked reads.
                        info.m_nDataCount = MiddleData.m_nWordSaveMaxCount;
                    }
                    // Up to 1048576 samples (4 MiB of floats) are read in one GetData call. Larger
                    // ranges go through the chunked loop below.
                    if (info.m_nDataCount <= (1048576))
                    {
                        bytes = new byte[info.m_nDataCount * 4];
                        fltOriginData = null;
                        fltMaxData = null;
                        cordata.GetData(info.m_nBlockIndex, info.m_nDataStartPos, info.m_nDataCount,
                            ref fltOriginData, ref fltMaxData, false, false);
                        fltMaxData = null;
                        // The count is replaced with the length GetData actually returned, and
                        // only those bytes are written, so the offset advances by exactly what was
                        // written.
                        info.m_nDataCount = fltOriginData.Length;
                        nBytesCount = fltOriginData.Length * 4;
                        Buffer.BlockCopy(fltOriginData, 0, bytes, 0, nBytesCount);
                        file.Seek(nFileOffset, System.IO.SeekOrigin.Begin);
                        file.Write(bytes, 0, nBytesCount);
                        nFileOffset = nFileOffset + nBytesCount;
                    }
                    else
                    {
                        // One 4 MiB buffer is reused for every chunk. For example, 3,000,000
                        // samples are read as 1,048,576, 1,048,576 and 902,848 samples, and the
                        // offset moves by 12,000,000 bytes.
                        bytes = new byte[1024 * 1024 * 4];
                        nPos = info.m_nDataStartPos;
                        nDataCount = info.m_nDataCount;
                        while (nDataCount > 0)
                        {
                            nReadCount = Math.Min(nDataCount, 1024 * 1024);
                            fltOriginData = null;
                            fltMaxData = null;
                            cordata.GetData(info.m_nBlockIndex, nPos, nReadCount,
                                ref fltOriginData, ref fltMaxData, false, false);
                            fltMaxData = null;
                            if (fltOriginData.Length > 0)
                            {
                                nBytesCount = fltOriginData.Length * 4;
                                Buffer.BlockCopy(fltOriginData, 0, bytes, 0, nBytesCount);
                                file.Seek(nFileOffset, System.IO.SeekOrigin.Begin);
                                file.Write(bytes, 0, nBytesCount);
                            }
                            fltOriginData = null;
                            nPos += nReadCount;
                            // The offset advances by the requested chunk size, not the returned
                            // length. A short read therefore leaves a gap, and the next chunk
                            // still lands where the count implies.
                            nFileOffset = nFileOffset + nReadCount * 4;
                            nDataCount -= nReadCount;
                        }
                    }

                    // Jump records for the same range follow the samples. In the chunked path,
                    // m_nDataCount is still the clamped count rather than a returned length.
                    cordata.GetJumpData(info.m_nBlockIndex, info.m_nDataStartPos, info.m_nDataCount, out jumpdata);
                    info.m_nJumpDataCount = jumpdata.Length;
                    file.Seek(nFileOffset, System.IO.SeekOrigin.Begin);
                    for (int i = 0; i < jumpdata.Length; i++)
                    {
                        byte[] jumpbytes = Algorithm.ObjectBytesMutualConvert.ObjectToBytes(jumpdata[i]);
                        file.Write(jumpbytes, 0, jumpbytes.Length);
                    }
                    // Each jump record is counted at its marshalled size when the offset is
                    // advanced.
                    nBytesCount = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Algorithm.JUMPDATA));
                    nFileOffset = nFileOffset + nBytesCount * jumpdata.Length;
                    jumpdata = null;
                    break;
                case 1:
                    fltMaxData = null;
                    fltMinData = null;
                    // Block mode reads from position 0 up to BlockMaxShowSize, plus 2 more
                    // positions for signal type 15.
                    nPos = linecoordData.m_Position.BlockMaxShowSize;
                    if (info.m_nSignalType == 15)
                    {
                        nPos += 2;
                    }
                    // The first out array is treated as the min data and the second as the max
                    // data.
                    cordata.GetBlockData(info.m_nBlockIndex, 0, (int)nPos,
                       out fltMinData, out fltMaxData, true);
                    // Both blocks get a slot of the longer length. For example, 500 max and 498
                    // min values give nDataCount 500, two 2000-byte slots and an offset advance of
                    // 4000, and the tail of the shorter array's slot is left unwritten.
                    nDataCount = fltMaxData.Length;
                    if (nDataCount < fltMinData.Length)
                    {
                        nDataCount = fltMinData.Length;
                    }
                    bytes = new byte[nDataCount * 4];
                    nMaxCount = fltMaxData.Length * 4;
                    Buffer.BlockCopy(fltMaxData, 0, bytes, 0, nMaxCount);
                    file.Seek(nFileOffset, System.IO.SeekOrigin.Begin);
                    file.Write(bytes, 0, nMaxCount);
                    nFileOffset = nFileOffset + nDataCount * 4;
                    nMinCount = fltMinData.Length * 4;
                    Buffer.BlockCopy(fltMinData, 0, bytes, 0, nMinCount);
                    file.Seek(nFileOffset, System.IO.SeekOrigin.Begin);
                    file.Write(bytes, 0, nMinCount);
                    nFileOffset = nFileOffset + nDataCount * 4;
                    info.m_nDataCount = nDataCount;
                    break;
                case 2:
                    // Each coordinate array gets a slot of linecoordData.Length floats. For a
                    // Length of 800, the X slot starts at the offset, the Y slot starts 3200 bytes
                    // later, and the offset advances by 6400.
                    info.m_nDataCount = linecoordData.Length;
                    bytes = new byte[info.m_nDataCount * 4];
                    nBytesCount = linecoordData.m_aXLineCoordData.Length * 4;
                    Buffer.BlockCopy(linecoordData.m_aXLineCoordData, 0, bytes, 0, nBytesCount);
                    file.Seek(nFileOffset, System.IO.SeekOrigin.Begin);
                    file.Write(bytes, 0, nBytesCount);
                    nFileOffset = nFileOffset + info.m_nDataCount * 4;
                    nBytesCount = linecoordData.m_aYLineCoordData.Length * 4;
                    Buffer.BlockCopy(linecoordData.m_aYLineCoordData, 0, bytes, 0, nBytesCount);
                    file.Seek(nFileOffset, System.IO.SeekOrigin.Begin);
                    file.Write(bytes, 0, nBytesCount);
                    nFileOffset = nFileOffset + info.m_nDataCount * 4;
                    break;
            }
            bytes = null;
            return info;
        }

        /// <summary>
        /// 从文件导入数据(报告调用,可异步执行)
        /// </summary>
        /// <param name="strPath">文件路径</param>
        /// <param name="lstline"></param>
        /// <returns></returns>
        public static bool LoadDataFromFile(string strPath, List<BaseLineController> lstline)
        {
            System.IO.FileStream file = null;
            try
            {
                file = new System.IO.FileStream(strPath, System.IO.FileMode.Open);
                if (file == null)
                {
                    return false;
                }
                Algorithm.FileHeadInfo headinfo = new Algorithm.FileHeadInfo();
                int headinfosize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Algorithm.FileHeadInfo));
                byte[] bytes = new byte[headinfosize];
                file.Seek(0, System.IO.SeekOrigin.Begin);
                int nReadCount = file.Read(bytes, 0, headinfosize);
                // A file shorter than the header is rejected.
                if (nReadCount != headinfosize)
                {
                    file.Close();
                    return false;
                }
                headinfo = Algorithm.ObjectBytesMutualConvert.BytesToObject(bytes, 0, headinfosize, headinfo.GetType()) as Algorithm.FileHeadInfo;
                // A header that fails to convert or fails IsFlagCorrect is rejected before
                // anything else is read.
                if (headinfo == null || !headinfo.IsFlagCorrect())
                {
                    file.Close();
                    return false;
                }
                // The whole record table is read in one go. Its size comes from the stored
                // per-record size times the stored count, not from WordSaveInfo's current size.
                bytes = new byte[headinfo.GetSignalHeaderSize() * headinfo.GetCount()];
                file.Seek(headinfo.GetHeadInfoSize(), System.IO.SeekOrigin.Begin);
                file.Read(bytes, 0, bytes.Length);
                // The file must hold exactly two records per line; otherwise nothing is loaded.
                if (lstline.Count * 2 != headinfo.GetCount())
                {
                    file.Close();
                    return false;
                }
                WordSaveInfo wordinfo;
                for (int i = 0; i < headinfo.GetCount(); i++)
                {
                    // Records are cut from the table at multiples of the stored per-record size.
                    // An even i loads the X axis of line i / 2 and an odd i loads its Y axis,
                    // matching the save order.
                    wordinfo = Algorithm.ObjectBytesMutualConvert.BytesToObject(bytes, headinfo.GetSignalHeaderSize() * i,
                                headinfo.GetSignalHeaderSize(), typeof(WordSaveInfo)) as WordSaveInfo;
                    // A record that fails to convert is skipped, and the remaining records still
                    // load.
                    if (wordinfo != null)
                    {
                        LoadAxisData(file, wordinfo, lstline[i / 2], i % 2 == 0, strPath);
                    }
                }
                file.Close();
                return true;
            }
            catch (Exception ex)
            {
                if (file != null)
                {
                    file.Close();
                }
                // Unlike SaveDataToFile, failures here are shown in a message box rather than
                // logged, and then false is returned.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Chooses the X or Y axis condition of the controller and lets it read its own data from
        /// the open file, using the offsets and types in wordinfo. strPath is passed along
        /// unchanged.
        /// </summary>
        protected static void LoadAxisData(System.IO.FileStream file,
            WordSaveInfo wordinfo, BaseLineController control, bool bXData, string strPath)
        {
            AxisDataCondition axiscondition;
            if (bXData)
            {
                axiscondition = control.GetOriginDataCondition().m_XAxisDataCondition;
            }
            else
            {
                axiscondition = control.GetOriginDataCondition().m_YAxisDataCondition;
            }
            axiscondition.LoadAxisData(file, wordinfo, strPath);
        }

        #region 导出/导入XML保存定义

        /// <summary>
        /// 保存到XML.(可异步执行)
        /// </summary>
        /// <param name="node"></param>
        public virtual void Save(XmlElement node)
        {
            // Nothing is written when the line data, the coordinate provider or its Y calculator
            // is missing, or when the Y axis has no buffer.
            if (m_LineCoordData == null || m_CoordDataOffer == null || m_CoordDataOffer.m_CalCoordDataY == null)
            {
                return;
            }
            if (!m_OriginData.m_YAxisDataCondition.IsBufferExist())
            {
                return;
            }
            // By default the saved curve is the line's on-screen X and Y coordinate arrays.
            float[] fltXData = m_LineCoordData.m_aXLineCoordData;
            float[] fltYData = m_LineCoordData.m_aYLineCoordData;
            m_OriginData.m_YAxisDataCondition.GetDataType(out int curvedatatype, out int serialdatatype);
            int nCount = (int)m_OriginData.m_Position.ScreenDataCount;
            float sampleFreq = m_OriginData.m_YAxisDataCondition.m_fltSampleFreq;
            m_DataBlockIndex = m_LineCoordData.m_Position.BlockIndex;
            m_DataStartPos = m_LineCoordData.m_Position.ScreenStartPos;
            // In block mode the arrays are replaced with block data from the Y calculator over
            // 0..BlockMaxShowSize, plus 2 for signal type 15, checked here against m_SignalType.
            // The first out array goes to LineSourceDataY and the second to LineSourceDataX.
            if (curvedatatype == 1)
            {
                fltXData = null;
                fltYData = null;
                long nPos = m_LineCoordData.m_Position.BlockMaxShowSize;
                if (m_SignalType == 15)
                {
                    nPos += 2;
                }
                m_CoordDataOffer.m_CalCoordDataY.GetBlockData
                    ((int)m_DataBlockIndex, 0, (int)nPos, out fltYData, out fltXData, true);
            }
            SaveData(node, "LineSourceDataX", fltXData);
            SaveData(node, "LineSourceDataY", fltYData);
            StringBuilder sb = new StringBuilder();
            Algorithm.JUMPDATA[] jumpdata = m_LineCoordData.m_aLineCoordJumpData;
            if (jumpdata != null && jumpdata.Length > 0)
            {
                for (int i = 0; i < jumpdata.Length; i++)
                {
                    // Each jump record becomes pos,max,min, with records joined by semicolons; for
                    // example, two records give 1.5,2,0;3,4,1. The invariant culture keeps the
                    // decimal point a dot, so it never clashes with the comma separator.
                    sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2};",
                        jumpdata[i].fltPos, jumpdata[i].fltMax, jumpdata[i].fltMin);
                }
                // Strips the trailing semicolon that the loop appends after the last record.
                if (sb[sb.Length - 1] == ';')
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                ObdeVio.ExtFun.AddChild(node, "LineJumpData", sb.ToString());
                sb = null;
            }
            // These scalars are what LoadData reads back: start position, block, signal type, data
            // and serial types, count and frequency.
            ObdeVio.ExtFun.AddChild(node, DataStartPos, m_DataStartPos);
            ObdeVio.ExtFun.AddChild(node, BlockIndex, m_DataBlockIndex);
            ObdeVio.ExtFun.AddChild(node, SignalType, m_SignalType);
            ObdeVio.ExtFun.AddChild(node, YDataType, curvedatatype);
            ObdeVio.ExtFun.AddChild(node, YSerialType, serialdatatype);
            ObdeVio.ExtFun.AddChild(node, ScreenDataCount, nCount);
            ObdeVio.ExtFun.AddChild(node, YSignalFreq, sampleFreq);
        }
        /// <summary>
        /// 从XML文件读取数据
        /// </summary>
        /// <param name="node"></param>
        /// <param name="axiscondition">原始数据内容标准</param>
        public virtual void LoadData(XmlNode node,
            AxisDataCondition axiscondition)
        {
            // Axis conditions for which IsAlgChatExist or IsSignalExist is true are left as they
            // are, and nothing is read.
            if (axiscondition.IsAlgChatExist())
            {
                return;
            }
            if (axiscondition.IsSignalExist())
            {
                return;
            }
            // The local values start at zero and are then filled by reference from the node's
            // child elements.
            int curvedatatype = 0; int serialdatatype = 0; int nCount = 0;
            float signalfreq = 0.0f;
            // These calls also overwrite m_DataStartPos, m_DataBlockIndex and m_SignalType on this
            // object.
            ObdeVio.ExtFun.GetValue(node, DataStartPos, ref m_DataStartPos);
            ObdeVio.ExtFun.GetValue(node, BlockIndex, ref m_DataBlockIndex);
            ObdeVio.ExtFun.GetValue(node, SignalType, ref m_SignalType);
            ObdeVio.ExtFun.GetValue(node, YDataType, ref curvedatatype);
            ObdeVio.ExtFun.GetValue(node, YSerialType, ref serialdatatype);
            ObdeVio.ExtFun.GetValue(node, ScreenDataCount, ref nCount);
            ObdeVio.ExtFun.GetValue(node, YSignalFreq, ref signalfreq);
            // The axis condition receives the node itself along with the values read above and the
            // block index narrowed to int.
            axiscondition.LoadAxisData(node, curvedatatype, serialdatatype, (int)m_DataBlockIndex, m_DataStartPos, nCount, signalfreq);
        }
        /// <summary>
        /// Empty here; derived classes can override it to read X data.
        /// </summary>
        public virtual void LoadXData(XmlNode node,
          AxisDataCondition axiscondition)
        { }

        /// <summary>
        /// 保存表格数据到XML文件
        /// </summary>
        /// <param name="node">XML文件</param>
        /// <param name="nodeName">XML节点名称:数据节点标识</param>
        /// <param name="fltData">数据</param>
        protected void SaveData(XmlElement node, string nodeName, float[] fltData)
        {
            // Writes the values comma-separated in invariant culture with no trailing comma; for
            // example, {1.5, 2, -3} becomes 1.5,2,-3. An empty array produces no child element at
            // all.
            StringBuilder sb = new StringBuilder();
            int nCount = 0;
            for (; nCount < fltData.Length; nCount++)
            {
                sb.Append(fltData[nCount].ToString(System.Globalization.CultureInfo.InvariantCulture));
                if (nCount < fltData.Length - 1)
                {
                    sb.Append(",");
                }
            }
            string data = sb.ToString();
            if (!string.IsNullOrEmpty(data))
            {
                ObdeVio.ExtFun.AddChild(node, nodeName, data);
            }
        }

        #endregion

        #region 数据映射定义
        /// <summary>
        /// Leaves all fields at their defaults. Save returns early while m_LineCoordData or
        /// m_CoordDataOffer is still null.
        /// </summary>
        public LayOutDataForWord()
        {
        }
        #endregion
    }

}
