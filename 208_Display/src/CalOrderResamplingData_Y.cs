/*
 * Supplies the Y data for an order-resampling plot, and m_Condition must be set before
 * GetBlockData is called. It first takes the base class block. That block is kept as it is when it
 * is empty, or when the shown order index equals cycles-normal times order-up. Otherwise the
 * method replaces aCoordData with a window copied from a float array stored on the axis's
 * ChatSignal under a key made from the block and order indexes.
 */
using System;

using Algorithm;

namespace Display
{
    /// <summary>
    /// 阶次重采样Y坐标绘图数据的计算
    /// </summary>
    public class CalOrderResamplingData_Y : CalYCoordDataAnalysis
    {
        public Condition m_Condition = null;
        public override int GetBlockData(int nBlockIndex, int iStart, int nCount, out float[] aCoordData, out float[] AssociateData, bool isOriginData)
        {
            int cycNorm = m_Condition.m_CycleMachine.m_nCyclesNormal * m_Condition.m_CycleMachine.m_nOrderUp;
            int nRet = base.GetBlockData(nBlockIndex, iStart, nCount, out aCoordData, out AssociateData, isOriginData);
            // A zero count from the base call, or the order index equal to the product, returns
            // the base data unchanged.
            if (nRet == 0 || cycNorm == m_Condition.m_CycleMachine.m_nShowOrderIndex)
            {
                return nRet;
            }
            Algorithm.Signal fDataChat = m_AxisDataCondition.ChatSignal;
            if (fDataChat == null)
            {
                aCoordData = new float[0];
                AssociateData = new float[0];
                return aCoordData.Length;
            }
            // For block 3 and order 5, the key is "ORDER_DATATINDEX,3,5".
            String sSearchName = String.Format("{0},{1},{2}", "ORDER_DATATINDEX", nBlockIndex, m_Condition.m_CycleMachine.m_nShowOrderIndex);
            Object parameter = null;
            if (!fDataChat.GetParamValue(sSearchName, null, out parameter))
            {
                aCoordData = new float[0];
                AssociateData = new float[0];
                return aCoordData.Length;
            }
            float[] aTemp0 = (float[])parameter;
            // The window is trimmed to the stored array: with length 100, iStart 90 and nCount 20,
            // it copies 10 values; if iStart is past the end, the result is empty.
            if (iStart + nCount > aTemp0.Length)
            {
                nCount = Math.Max(0, aTemp0.Length - iStart);
            }
            // On this path only aCoordData is replaced, and AssociateData keeps what the base call
            // returned.
            aCoordData = new float[nCount];
            if (nCount > 0)
            {
                Array.Copy(aTemp0, iStart, aCoordData, 0, nCount);
            }
            aTemp0 = null;
            return aCoordData.Length;
        }
    }
}
