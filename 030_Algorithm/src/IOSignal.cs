/*
 * Adds reading of stored IO data from files. ReadBytesDataFromFile maps a sample range to a file
 * range through the StaticPosProcess set by SetDataIndex and reads the raw bytes, so SetDataIndex
 * must be called first. ReadStatDataFromFileEx leaves real-time signals to the base class;
 * otherwise it reads statistic data section by section, over the sections that exist in the file.
 * GetReadStatDataCount counts points in a derived file, creating that file first when it is not
 * usable.
 */
using System.Collections.Generic;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// IO信号
    /// </summary>
    public class IOSignal : IOBaseSignal
    {
        //静态数据定位信息
        protected StaticPosProcess m_DataIndexProcess;

        /// <summary>
        /// 构造函数
        /// </summary>
        public IOSignal()
        {
            m_DataBuffer = new DataBuffer(2);
        }

        /// <summary>
        /// 设置信号索引
        /// </summary>
        /// <param name="lstIndex">索引信息</param>
        public void SetDataIndex(StaticPosProcess lstIndex)
        {
            m_DataIndexProcess = lstIndex;
        }

        /// <summary>
        /// 从文件中读取字节
        /// </summary>
        /// <param name="nBlockIndex">块索引</param>
        /// <param name="iStart">起点</param>
        /// <param name="iCount">数据点数</param>
        /// <param name="aData">数据</param>
        /// <returns>成功读取的数量</returns>
        public int ReadBytesDataFromFile(int nBlockIndex, long iStart, long iCount, out byte[] aData)
        {
            long iStartFile, iCountFile;
            // If the range cannot be mapped to the file, an empty array and a count of 0 are
            // returned.
            if (m_DataIndexProcess.GetDataIndex(m_DataOperator, nBlockIndex, iStart, iCount,
                out iStartFile, out iCountFile) == false)
            {
                aData = new byte[0];
                return 0;
            }
            // The file count is capped by CheckStatMaxReadCount before the read.
            iCountFile = CheckStatMaxReadCount(iCountFile);
            int nCount = m_DataOperator.ReadStaticData(nBlockIndex, iStartFile, (int)iCountFile, out aData);
            return nCount;
        }

        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount,
           out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData,
           out List<List<float[]>> lstZData)
        {
            // Real-time signals use the base implementation.
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }
            lstYData = new List<float[]>();
            lstXData = new List<float[]>();
            lstZData = new List<List<float[]>>();
            // Without a data operator, empty lists and 0 are returned.
            if (m_DataOperator == null)
            {
                lstPos = new List<DATAPOS>();
                return 0;
            }
            
            //根据数据大小来分块读取
            if (m_DataOperator.GetExistDatSection(nInstantIndex, iStart, iCount, out lstPos) == false)//获取数据文件中存在的区间
            {
                return 0;
            }
           
            //数据转换
            long nReadCount = 0;
            for (int i = 0; i < lstPos.Count; i++)
            {
                float[] YData, XData;
                List<float[]> ZData;
                nReadCount += ReadStatDataFromFile(nInstantIndex, lstPos[i].nTotalDataPos, lstPos[i].nPerDataCount, out YData, out XData, out ZData);
                lstXData.Add(XData);
                lstYData.Add(YData);
            }

            return nReadCount;
        }
        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            string path = m_DataOperator.DataFilePath;
            path = SignalDataHelper.GetPathByMessageID(path, "IO");
            // The count is taken from a file path derived from the data file. If that file is not
            // usable, a copy is saved there first.
            bool bUsefulFile = SignalDataHelper.IsUsefulFile(path);
            if (!bUsefulFile)
            {
                int nheadlen = 12;
                SignalDataHelper.SaveAsTempCommonFile(m_DataOperator, path, nheadlen);
            }
            return SignalDataHelper.GetReadStatDataCount(path, m_SampleDataCollect.IsContinueSample(), instantIndex, start, count);
        }
    }
}
