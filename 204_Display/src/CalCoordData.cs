/*
 * Holds the shared state and the default behaviour for computing chart coordinate arrays; derived
 * classes override the virtual getters to fill X or Y arrays for a block and a sample range. The
 * base getters return 0 and either leave the ref arrays unchanged or set every out array to an
 * empty one. m_AxisDataCondition supplies sample start times, event info and super-add info, and
 * m_LineCoordData receives those lists and provides the X step. The X-axis class builds evenly
 * spaced X values from m_LineCoordData.m_dbDelta.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using System.Runtime.CompilerServices;

namespace Display
{
    //计算坐标值的类，其派生类为根据不同曲线类型计算X轴和Y轴的类型
    public class CalCoordData
    {
        /// <summary>
        /// Source for start sample times, event info and super-add info; when null, those lookups
        /// fall back or are skipped.
        /// </summary>
        public AxisDataCondition m_AxisDataCondition;
        public Position m_Position;
        /// <summary>
        /// Receives the event and super-add lists and supplies m_dbDelta, the X step used by
        /// CalXCoordData.
        /// </summary>
        public LineCoordData m_LineCoordData;
        public Chat m_Chat;
        public List<Algorithm.DATAPOS> m_lstXYDataInfo;
        //以下为虚函数，在派生类中重新定义
        //参数
        //[in]nInstantIndex大块号；
        //[in]n64Start小数据起始点；
        //[in]n64Count小数据个数；
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual long GetData(int nInstantIndex, long iStart, long iCount,
            ref float[] data, ref float[] assicatedata, bool bGetAssicate = true, bool bSampleProcessGetData = false )
        {
            // Default: nothing is read, so 0 values are returned and the ref arrays keep whatever
            // the caller passed in.
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual long GetData(int nInstantIndex, long iStart, long iCount,
            ref double[] ydata, ref float[] assicatedata, bool bGetAssicate)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual long GetBodeData(int nInstantIndex, long iStart, long iCount,
            ref float[] ydata, ref float[] tachodata, ref float[] timedata)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual long GetData(int nInstantIndex, long iStart, long iCount,
            out float[] data, out float[] assicatedata1, out float[] assicatedata2, out float[] assicatedata3)
        {
            // Out parameters must be assigned, so callers of the base version get empty arrays
            // rather than null.
            data = new float[0];
            assicatedata1 = new float[0];
            assicatedata2 = new float[0];
            assicatedata3 = new float[0];
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual long GetData(int nInstantIndex, double dbStartTime,
            double dbEndStartTime, out long startpos,
            out float[] aYData,
            out float[] aXData)
        {

            startpos = 0;
            aXData = new float[0];
            aYData = new float[0];
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int GetBlockData(int nBlockIndex, int iStart, int nCount,
            out float[] data, out float[] assicatedata,
            bool isOriginData = false)
        {
            data = new float[0];
            assicatedata = new float[0];
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual long GetJumpData(int nBlockIndex, long iStart, long iCount, out JUMPDATA[] aData)
        {
            aData = new JUMPDATA[0];
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void GetPosition(out int blockIndex, out long startPos, out long count)
        {
            blockIndex = 0;
            startPos = 0;
            count = 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetSampleTime(int nBlockIndex)
        {
            // Without an axis condition, the current local time encoded by DateTime.ToBinary is
            // returned instead of a sample time.
            return m_AxisDataCondition != null ? m_AxisDataCondition.GetStartSampleTime(nBlockIndex) : DateTime.Now.ToBinary();
        }

        //获取事件文件中的数据
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetEventInfo(int nInstantIndex, long iStart, long iCount)
        {
            if (m_AxisDataCondition != null)
                m_AxisDataCondition.GetSampleEventInfo(nInstantIndex, iStart, iCount, out m_LineCoordData.m_lstEventInfo);
            // Super-add info is refreshed on every event query, even when no axis condition is
            // set.
            GetSuperAddInfo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetSuperAddInfo()
        {
            // Both objects are needed, because the result is stored on m_LineCoordData and read
            // from m_AxisDataCondition.
            if (m_LineCoordData == null)
                return;

            if (m_AxisDataCondition != null)
            {
                m_LineCoordData.m_lstSuperAddInfo = m_AxisDataCondition.GetSuperAddInfo();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CalCoordData()
        {
            // The field is still null when the constructor runs, so a new empty list is always
            // created.
            if (m_lstXYDataInfo == null)
            {
                m_lstXYDataInfo = new List<DATAPOS>();
            }
        }
    }
    //X轴的计算数据
    public class CalXCoordData :CalCoordData
    {

        //nInstantIndex时域大块号；
        //[in] iStart，iCount;起始位置和个数；
        //[out] data,为数组存储数据；
        //[in]bGetAssociData,是否获取关联轴的数据
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override long GetData(int nInstantIndex, long iStart, long iCount, 
            ref float[] data, ref float[] assicatedata, bool bGetAssicateData, bool bSampleProcessGetData)
        {
            // The X axis has no associated data, so this is always returned empty.
            assicatedata = new float[0];
            // A missing line description or a zero count gives an empty result and a count of 0.
            if (m_LineCoordData == null || iCount == 0)
            {
                data = new float[0];
                return 0;
            }

            double delta = 0;
            double temp = 0;

            delta = m_LineCoordData.m_dbDelta;
            data = new float[iCount];

            // X is the sample index times the step; for example, iStart 4 and delta 0.5 give 2.0,
            // 2.5, 3.0 when iCount is 3.
            temp = iStart * delta;

            data[0] = (float)temp;
            for (long i = 1; i < iCount; i++)
            {
                data[i] = (float)(temp + delta);
                // The running sum is kept in double and only each stored element is narrowed to
                // float.
                temp += delta;
            }

            // Reports the requested count, which equals the number of X values written.
            return iCount;
        }


    }
    public class CalYCoordData : CalCoordData
    {
        public ManageCoordData m_TransDb;

    }

}
