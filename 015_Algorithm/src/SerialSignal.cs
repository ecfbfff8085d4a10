/*
 * Reads a signal's saved serial and jump data and applies the signal's linear scaling. Each public
 * read override checks the real-time flag first: real-time signals use the base reader, and the
 * rest go to GetSerialDataFromFile with the column chosen by GetSaveDataIndex. The double overload
 * packs data segment by segment and reports the positions, while the float overload reads one
 * contiguous run. Both return 0 when there is no data operator or nothing was read.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Algorithm
{
    public class SerialSignal : Signal
    {
        public SerialSignal()
        {
        }
        public override string GetXUnit()
        {
            // Clock mode 0 gives seconds as the X unit; every other mode takes its unit text from
            // the multilanguage table.
            if (GetSampleClockMode() == 0)
                return "s";
            return ObdeVio.MultiLanguage.GetText(32907);
        }

        protected long GetSerialDataFromFile(int dataIndex, int instantIndex, long startPos, long dataCount, out List<DATAPOS> lstPos, ref double[] lstYData, ref double[] lstXData, bool isNeedX)
        {
            // A real-time signal is routed back through the virtual ReadSerialDataFromFileEx
            // instead of the data operator.
            if (m_SignalAttri.m_IsRealTime)
                return ReadSerialDataFromFileEx(instantIndex, startPos, dataCount, out lstPos, ref lstYData, ref lstXData, isNeedX);

            if (m_DataOperator == null)
            {
                // Without a data operator, the buffers are initialised for zero values and a new
                // empty position list is returned, so callers always get a non-null list.
                DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, isNeedX);
                lstPos = new List<DATAPOS>();
                return 0;
            }

            List<byte[]> data;
            // The operator returns one raw byte array per segment in data, parallel to lstPos,
            // together with the total value count.
            long retCount = m_DataOperator.ReadSerialData(dataIndex, instantIndex, startPos, dataCount, out lstPos, out data);
            if (retCount == 0)
            {
                DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, isNeedX);
                return 0;
            }

            // Buffers are sized for the total count, and pos is the write offset that packs
            // segments end to end. For example, segments of 100 and 50 values fill indexes 0–99
            // and then 100–149.
            DataBuffer.InitialBufferInfo(retCount, ref lstYData, 0, ref lstXData, 0, isNeedX);
            float[] yData = null;
            int pos = 0;
            for (int i = 0; i < lstPos.Count; ++i)
            {
                // X values come from each segment's own file position, not from the packed offset.
                if(isNeedX)
                    CalXData(lstPos[i].nTotalDataPos, lstPos[i].nPerDataCount, ref lstXData, pos);

                ParseData(lstPos[i].nPerDataCount, data[i], ref yData, ref lstYData, pos);
                pos += (int)lstPos[i].nPerDataCount;
            }
            return retCount;
        }

        /// <summary>
        /// 格式转换
        /// </summary>
        private void ParseData(long dataCount, byte[] data, out float[] yData)
        {
            // The raw bytes are reinterpreted as floats, so data must hold at least 4 × dataCount
            // bytes or BlockCopy throws. Scaling is skipped when it would change nothing; for
            // example, ACoief 2 and offset 1 turn 3.0 into 7.0.
            yData = new float[dataCount];
            Buffer.BlockCopy(data, 0, yData, 0, sizeof(float) * (int)dataCount);
            if (m_SignalAttri.m_ACoief != 1 ||
                m_SignalAttri.m_OffsetCoief != 0f)
            {
                for (long i = 0; i < dataCount; ++i)
                    yData[i] = yData[i] * m_SignalAttri.m_ACoief + m_SignalAttri.m_OffsetCoief;
            }
        }

        protected long GetSerialDataFromFile(int dataIndex, int instantIndex, long startPos, long dataCount, ref float[] lstYData, ref float[] lstXData, bool isNeedX)
        {
            if (m_SignalAttri.m_IsRealTime)
                return ReadSerialDataFromFile(instantIndex, startPos, dataCount, ref lstYData, ref lstXData, isNeedX);

            if (m_DataOperator == null)
            {
                // Null arrays are replaced by empty ones, while arrays passed in are left as they
                // are and 0 is returned.
                if (lstYData == null)
                    lstYData = new float[0];
                if (lstXData == null)
                    lstXData = new float[0];
                return 0;
            }

            // The operator writes floats into lstYData from index 0, so only the first
            // nActualCount entries are scaled and used.
            long nActualCount = m_DataOperator.ReadSerialData(dataIndex, instantIndex, startPos, dataCount, ref lstYData, 0);
            if (nActualCount == 0)
            {
                if (lstXData == null)
                    lstXData = new float[0];
                return 0;
            }
            if (m_SignalAttri.m_ACoief != 1 ||
                m_SignalAttri.m_OffsetCoief != 0f)
            {
                for (long i = 0; i < nActualCount; ++i)
                    lstYData[i] = lstYData[i] * m_SignalAttri.m_ACoief + m_SignalAttri.m_OffsetCoief;
            }
            // Unlike the double overload, X is computed for a single run that starts at startPos.
            if (isNeedX)
                CalXData(startPos, nActualCount, ref lstXData);
            return nActualCount;
        }

        /// <summary>
        /// 本信号在存盘数据中的序号：单一结果的文件为0，几个结果同存一个文件的(如YBHSignal)取结果的数据类型
        /// </summary>
        public virtual int GetSaveDataIndex()
        {
            return 0;
        }

        /// <summary>
        /// 存盘的序列(第GetSaveDataIndex列)读回，同各存盘序列信号(IntegralSignal、FallFilterSignal等)
        /// </summary>
        public override long ReadSerialDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            // A non-real-time signal reads the column given by GetSaveDataIndex, which subclasses
            // override when several results share one file.
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadSerialDataFromFileEx(nInstantIndex, iStart, iCount, out lstPOS, ref lstYData, ref lstXData, bNeedX);
            return GetSerialDataFromFile(GetSaveDataIndex(), nInstantIndex, iStart, iCount, out lstPOS, ref lstYData, ref lstXData, bNeedX);
        }

        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadSerialDataFromFile(nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
            return GetSerialDataFromFile(GetSaveDataIndex(), nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
        }

        public override long ReadJumpDataFromFile(int nInstantIndex, long startPos, long dataCount, out JUMPDATA[] data)
        {
            // Real-time jump data comes from the base reader, matching the serial reads.
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadJumpDataFromFile(nInstantIndex, startPos, dataCount, out data);
            // Non-real-time jump data is read from the signal's own data index.
            return ReadJumpOriginData(GetSaveDataIndex(), nInstantIndex, startPos, dataCount, out data);
        }
    }
}
