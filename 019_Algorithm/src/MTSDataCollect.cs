/*
 * Reports the readable extent of an MTS analysis source as one contiguous range of positions. The
 * extent comes from the live buffer when the analysis is online and from the file otherwise. The
 * other two overrides build their single-entry range lists from that end position. m_Analysis must
 * be set before any call.
 */
using System.Collections.Generic;


namespace Algorithm
{
    public class MTSDataCollect : CDataCollect
    {
        /// <summary>
        /// Starts null and every override dereferences it, so assign it first.
        /// </summary>
        public AnalysisMTS m_Analysis = null;

        #region 重写基类函数
        /// <summary>
        /// 重写基文函数，得到一个文件的总的数据长度。
        /// </summary>
        /// <returns></returns>
        public override long GetTotalDataCount(float fltSampleFreq, int machineID = -1)
        {
            long nStartDataPos; int nDataCount;

            if (m_Analysis.IsOnLine)
            {
                m_Analysis.GetBufferInfo(out nStartDataPos, out nDataCount);
            }
            else
            {
                m_Analysis.GetFileInfo(out nStartDataPos, out nDataCount);
            }
            // Returns an end position, not a length: a start of 1000 with 500 samples gives 1500.
            return nStartDataPos + nDataCount;
        }

        /// <summary>
        /// 这里的iStart是时间长度。
        /// iCount是实际的iCount.
        /// 这里不用考虑idataformat
        /// </summary>
        /// <param name="fltSampleFreq"></param>
        /// <param name="iStart"></param>
        /// <param name="iCount"></param>
        /// <param name="lstExistDataInfo"></param>
        /// <returns></returns>
        public override bool GetExistDataInfo(float fltSampleFreq, long iStart, long iCount,
            out List<DATAPOS> lstExistDataInfo)
        {
            long nAllDataCount = GetTotalDataCount(fltSampleFreq);

            // With an end of 1500, start 1400 and count 300 are clamped to count 100; a start past
            // the end yields zero.
            if (iStart + iCount > nAllDataCount)
                iCount = nAllDataCount - iStart;
            if (iCount < 0)
                iCount = 0;

            DATAPOS sDataPos = new DATAPOS();
            sDataPos.nTotalDataPos = iStart;
            sDataPos.nPerDataCount = iCount;

            lstExistDataInfo = new List<DATAPOS>();
            lstExistDataInfo.Add(sDataPos);

            return true;
        }

        public override List<DATAPOS> GetAllDataInfo(float fltSampleFreq)
        {
            // The whole extent is reported as a single range beginning at position zero.
            return new List<DATAPOS>() {
                new DATAPOS(){
                    nTotalDataPos =0,
                    nPerDataCount =(int)this.GetTotalDataCount(fltSampleFreq)
                },
                };
        }

        #endregion
    }
}
