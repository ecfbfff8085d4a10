/*
 * Holds public references to shared coordinate helpers and hands out Y-axis and jump data for a
 * block range by delegating to the Y calculator in m_CalCoordDataY. The fetch methods share one
 * pattern. With no Y calculator, or with a zero count, they replace the output arrays with empty
 * ones and return false. Otherwise they call the calculator and return true only if the array it
 * hands back is non-empty. A fetch can yield data only after m_CalCoordDataY has been assigned.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Algorithm;
namespace Display
{
    public class CoordDataOffer 
    {
        public CalDelta m_CalDelta;
        public CalCoordData m_CalCoordDataX;
        public CalCoordData m_CalCoordDataY;
        public OriginDataCondition m_OriginDataCondition;
        public LineCoordData m_LineCoordData;
        public PelsPosition m_PelsPosition;
        public Condition  m_Condition;

		/// <summary>
		///  取每道的坐标数据，存储在m_LineCoordData中
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void GetCoordData()
        {

        }
        
        /// <summary>
        /// Base version returns a new, empty list on each call, so callers get an empty result
        /// unless a subclass overrides it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual List<DATAPOS> GetYCoordData(int nBlockIndex, long nStartPos, long nDataCount, ref float[] yData, ref float[] xdata, ref float[] zdata)
        {
            return new List<DATAPOS>();
        }
        /// <summary>
        /// 获取数据转换为coef后的结果
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool GetYCoordData(int nBlockIndex, long nStartPos, long nDataCount, ref double[] aCoordData, ref float[] AssociateData, bool bGetAssicate)
        {
            // A missing Y calculator counts as no data rather than an error, and both outputs are
            // reset so the caller never keeps arrays from an earlier call.
            if (m_CalCoordDataY != null)
            {
                // A zero count returns before the calculator is reached, while any other count,
                // including a negative one, is passed through unchanged.
                if (nDataCount == 0)
                {
                    aCoordData = new double[0];
                    AssociateData = new float[0];
                    return false;
                }
                else
                {
                    // The calculator fills both arrays by reference, and the result depends only
                    // on aCoordData's length, so AssociateData is not checked when deciding
                    // success.
                    m_CalCoordDataY.GetData(nBlockIndex, nStartPos, nDataCount, ref aCoordData, ref AssociateData, bGetAssicate);
                    if (aCoordData.Length == 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                aCoordData = new double[0];
                AssociateData = new float[0];
                return false;
            }
        }



        /// <summary>
        /// This is the float variant of the overload above. bSampleProcessGetData is forwarded to
        /// the calculator as given, and the null and zero-count cases behave the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool GetYCoordData(int nBlockIndex, long nStartPos, long nDataCount, ref float[] aCoordData, ref float[] AssociateData, bool bGetAssicate, bool bSampleProcessGetData)
        {
            if (m_CalCoordDataY != null)
            {
                if (nDataCount == 0)
                {
                    aCoordData = new float[0];
                    AssociateData = new float[0];
                    return false;
                }
                else
                {
                    m_CalCoordDataY.GetData(nBlockIndex, nStartPos, nDataCount, ref aCoordData, ref AssociateData, bGetAssicate, bSampleProcessGetData);
                    if (aCoordData.Length == 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                aCoordData = new float[0];
                AssociateData = new float[0];
                return false;
            }
        }

        /// <summary>
        /// Unlike the Y fetches, this method is not virtual. Because aData is an out parameter,
        /// every path assigns it, and the early exits use empty arrays so callers can read Length
        /// on a false result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetJumpCoordData(int nBlockIndex, long nStartPos, long nDataCount,out JUMPDATA[] aData)
        {
            if (m_CalCoordDataY != null)
            {
                if (nDataCount == 0)
                {
                    aData = new JUMPDATA[0];
                    return false;
                }
                else
                {
                    // True is returned only when the calculator produced at least one jump entry.
                    m_CalCoordDataY.GetJumpData(nBlockIndex, nStartPos, nDataCount, out aData);
                    if (aData.Length == 0)
                        return false;
                    else
                        return true;
                }
            }
            else
            {
                aData = new JUMPDATA[0];
                return false;
            }
        }
    }
}
