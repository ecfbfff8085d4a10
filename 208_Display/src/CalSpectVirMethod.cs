/*
 * Computes a value from the squared samples of an inclusive index range. The two end samples are
 * weighted 1/8 and the interior samples 1/4, and the result is the square root of twice the
 * weighted sum.
 */
namespace Display
{
    using System;

    /// <summary>
    /// 频谱计算虚拟方法
    /// </summary>
    public class CalSpectVirMethod : CalVirMethod
    {
        #region 成员函数
        /// <summary>
        /// 计算信息
        /// </summary>
        /// <param name="nStartPos">开始位置</param>
        /// <param name="nEndPos">结束位置</param>
        /// <param name="pYLineCoordData">值数组</param>
        /// <returns>信息值</returns>
        public override float CalVirInfo(long nStartPos, long nEndPos, float[] pYLineCoordData)
        {
            //计算点数
            long nCalNum;
            long nCalPos;
            double valsum = 0;

            // Inclusive point count; start is expected to be no greater than end.
            nCalNum = nEndPos - nStartPos+1;

            if (nCalNum > 2)
            {
                valsum += (pYLineCoordData[nStartPos] * pYLineCoordData[nStartPos])/8;
                for (nCalPos=nStartPos+1; nCalPos<nEndPos; nCalPos++)
                {
                    valsum += pYLineCoordData[nCalPos] * pYLineCoordData[nCalPos] / 4;
                }
                valsum += pYLineCoordData[nEndPos] * pYLineCoordData[nEndPos] /8;
            }
            else
            {
                // This branch handles one or two points. A single point (start equals end) matches
                // only the first test, so it gets weight 1/8; two points get 1/8 each.
                for (nCalPos=nStartPos; nCalPos<=nEndPos; nCalPos++)
                {
                    if (nCalPos==nStartPos)
                    {
                        valsum += (pYLineCoordData[nCalPos] * pYLineCoordData[nCalPos])/8;	
                    }
                    else if (nCalPos!=nEndPos)
                    {
                        valsum += pYLineCoordData[nCalPos] * pYLineCoordData[nCalPos] / 4;
                    }
                    else
                    {
                        valsum += pYLineCoordData[nCalPos] * pYLineCoordData[nCalPos] /8;
                    }
                } 
            }

            // Example: three samples of 2 give 4/8 + 4/4 + 4/8 = 2, doubled to 4, so the result is
            // 2.
            return (float)System.Math.Sqrt(valsum*2);
        }
        #endregion
    }

}
