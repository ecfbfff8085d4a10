/*
 * Holds a direction-statistics signal whose stored data is read per analysis block rather than per
 * sample. The constructor creates the attribute and header objects, and the typed getters cast
 * those shared fields back to their concrete types. For signals that are not real-time, a sample
 * range is turned into a block range, read through AlgoUtil with the chosen statistic type, and
 * given X values in seconds by CalXData. Real-time signals defer to the base class.
 */
using System.Collections.Generic;

using Algorithm;
using ZalneBex;

namespace Algorithm
{
    class ThreeDirectionStatSignal : Signal
    {
        public ThreeDirectionStatSignal()
        {
            m_DataBuffer = new DataBuffer(2);
            m_SignalAttri = new ThreeDirectionAttri();
            m_Header = new ThreeDirectionHeader();
            m_SignalAttri.m_SignalType = SignalType.ST_Physio_NTH_Direction_Statistics;
            // The header copies the signal type only after the attributes have been given it, so
            // both always carry the same value.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public ThreeDirectionAttri GetThreeDirectionStatAttri()
        {
            // The cast depends on the constructor having stored a ThreeDirectionAttri in
            // m_SignalAttri.
            return (ThreeDirectionAttri)m_SignalAttri;
        }

        public ThreeDirectionHeader GetThreeDirectionStatHeader()
        {
            return (ThreeDirectionHeader)m_Header;
        }

        public override string GetXUnit()
        {
            return "s";
        }

        public virtual int GetStatType()
        {
            return GetThreeDirectionStatAttri().m_StatType;
        }

        public void SetStatType(int dataType)
        {
            GetThreeDirectionStatAttri().m_StatType = dataType;
        }

        public override long ReadStatDataFromFile(int nInstantIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }

            int iBlockSize = m_SignalAttri.m_AnalysisBlockSize;

            // The start rounds down and the end rounds up to whole blocks. For example, iStart
            // 250, iCount 300 and block size 100 give start block 2 and end block 6 (550/100 is 5,
            // plus 1 for the remainder 50), so four blocks are read.
            long iNewStart = iStart / iBlockSize;
            long iNewEnd = (iStart + iCount) / iBlockSize;

            if((iStart + iCount) % iBlockSize != 0)
            {
                iNewEnd++;
            }

            int dataType = this.GetStatType();
            int type = -1;

            // Stat types 0 to 4 pass through unchanged, and any other value leaves type at -1.
            switch (dataType)
            {
                case 0:
                    type = 0;
                    break;
                case 1:
                    type = 1;
                    break;
                case 2:
                    type = 2;
                    break;
                case 3:
                    type = 3;
                    break;
                case 4:
                    type = 4;
                    break; 
            }

            // iCount now holds the number of blocks actually read, which sets the X values and the
            // return value.
            iCount = AlgoUtil.ReadStatDataFromFile(m_DataOperator, type, iNewStart, iNewEnd - iNewStart, out lstYData, out lstzdata);

            lstXData = null;
            CalXData(iNewStart, iCount, ref lstXData);

            return iCount;
        }

        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            ZalneBex.AlgoUtil.ReadStatDataFromFileHandler callback = null;

            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }
            else
            {
                // When not real-time, this class's own block-based reader is handed to AlgoUtil as
                // the callback.
                callback = this.ReadStatDataFromFile;
            }

            iCount = AlgoUtil.ReadStatDataFromFileEx(callback, m_DataOperator, nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            return iCount;
        }

        public override long CalXData(long iStart, long nCount, ref float[] lstXData)
        {
            // Each block's X is its end time, (block index + 1) × blocks-per-second spacing. For
            // example, block 2 with delta 0.5 gives 1.5 s.
            float delta = m_SignalAttri.m_AnalysisBlockSize / GetSampleFreq();
            return AlgoUtil.CalXData(null, iStart, nCount, ref lstXData, (x) => { return (float)((iStart + x + 1) * delta); });
        }

        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            // This must round exactly as ReadStatDataFromFile does, so the count it returns
            // matches the number of blocks requested there.
            int iBlockSize = m_SignalAttri.m_AnalysisBlockSize;

            long iNewStart = start / iBlockSize;
            long iNewEnd = (start + count) / iBlockSize;

            if ((start + count) % iBlockSize != 0)
            {
                iNewEnd++;
            }

            return iNewEnd - iNewStart;
        }
    }
}
