/*
 * Reads XY line data for a chart, filling m_lstXYDataInfo alongside the Y and associate arrays.
 * The source is chosen from the sampling flag alone. Unlike the time-based reader, no event info
 * is loaded and the no-data list and offset are left alone.
 */
using System;

namespace Display
{
    /// <summary>
    /// XY数据计算类
    /// 继承自CalYCoordData抽象类
    /// </summary>
    public class CalYCoordData_XY_Serial : CalYCoordData
    {
        #region IGetLineData 成员

        /// <summary>
        /// 获取数据接口
        /// 并处理了抽样问题，当抽样时，按照现有的算法处理
        /// </summary>
        /// <param name="nInstantIndex">图层sign</param>
        /// <param name="iStart">数据起始位置</param>
        /// <param name="iCount">数据个数</param>
        /// <param name="aYCoordData">y轴的值</param>
        /// <param name="AssociateData">附属数据</param>
        /// <param name="bGetAssicateData">是否获取附属的相关数据</param>
        /// <returns></returns>
        public override Int64 GetData(int nInstantIndex,Int64 iStart, Int64 iCount, ref float[] aYCoordData, ref float[] AssociateData, bool bGetAssicateData,bool bSampleProcessGetData)
        {
            int ioutCount;//每次读取数目必须满足一个屏幕数据点

            // Type 0 reads from the buffer or a word file, and any other value reads from file.
            int iDataType = m_AxisDataCondition.ProcessGetSerialDataType_XY(m_Chat.m_bSampling);
            if (iDataType == 0)
            {
                ioutCount = (int)iCount;
                //判读数据是从缓存读取还是文件读取的
                if (!m_AxisDataCondition.m_bDataFromFile)
                {
                    ioutCount = (int)m_AxisDataCondition.GetSerialDataFromBuffer(nInstantIndex,
                                                                            iStart, iCount,out m_lstXYDataInfo, ref aYCoordData,
                                                                            ref AssociateData, bGetAssicateData);
                }
                else
                {
                    // The word-file path throws away the offset and leaves m_lstXYDataInfo
                    // unchanged.
                    ioutCount = (int)m_AxisDataCondition.WordReadDataFromFile(iStart, ioutCount, ref aYCoordData, ref AssociateData, out Int64 iOffset);
                    return ioutCount;
                }
            }
            else
            {
                return m_AxisDataCondition.GetSerialDataFromFile(nInstantIndex, iStart, (int)iCount, out m_lstXYDataInfo,ref aYCoordData,
                                                                      ref AssociateData, bGetAssicateData);
            }

            // Only the buffer read reaches this return, which gives back its count cut to int.
            return ioutCount;

        }

        #endregion
    }
}
