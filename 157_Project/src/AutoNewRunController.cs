/*
 * Decides when a running acquisition has reached its configured stop position, so that saving can
 * be split into a new stage. The three setters must be called before PrePare, because PrePare uses
 * the sample frequency, the bytes per interrupt and the global run parameters to compute the end
 * position. CheckSaveCount then trims each block so it stops at that boundary. CheckNewRun raises
 * ReStartevent once the boundary is reached.
 */
using System;

namespace Project
{
    /// <summary>
    /// 这个类处理自动跨阶段存储的问题
    /// </summary>
    public class AutoNewRunController
    {
        #region// 跨阶段事件
        /// <summary>
        /// 跨阶段事件
        /// </summary>
        public event EventHandler ReStartevent;
        #endregion



        private Algorithm.SystemGlobalOption m_GlobalOption;//系统全局参数。
        private float m_SampleFreq;//当前工程的采样频率。
        private int m_OneTotalDataBytes;//一次中断中所有数据的总字节数。
        private long m_EndPos;//截止字节数位置，是每个通道一段数据的长度。
        private bool m_IsRight;//如果m_IsRight为false，表示自动分段截止时间不正确。
        private bool m_IsFireEvent;//是否已经触发到截止时间。
        #region//set设置属性。 
        /// <summary>
        /// 设置工程的采样频率。
        /// </summary>
        /// <param name="_SampleFreq">工程的采样频率。</param>
        public void SetSampleFreq(float _SampleFreq)
        {
            m_SampleFreq = _SampleFreq;
        }
        /// <summary>
        /// 设置全局参数。 
        /// </summary>
        /// <param name="globaloption">全局参数。</param>
        public void SetGlobalOption(Algorithm.SystemGlobalOption globaloption)
        {
            m_GlobalOption = globaloption;
        }

        /// <summary>
        /// 设置一次中断中所有数据的总字节数。
        /// </summary>
        /// <param name="nBytes">一次中断中所有数据的总字节数。</param>
        public void SetOneDataBytes(int nBytes)
        {
            m_OneTotalDataBytes = nBytes;
        }
        #endregion 

        /// <summary>
        /// 准备启动功能。初始化一些数据。一定要在启动定时器之前进行初始化数据操作。
        /// </summary>
        public void PrePare()
        {
            lock (this)
            {
                // Clearing the flag lets CheckNewRun fire again for the new run; without calling
                // PrePare, a second run would never raise the event.
                m_IsFireEvent = false;

                // When GetStopEndPos returns false, both check methods return false for the whole
                // run, so no split happens.
                m_IsRight = m_GlobalOption.m_ProjectRunParam.
                        GetStopEndPos(m_SampleFreq, m_OneTotalDataBytes, out m_EndPos);

                if (m_IsRight)
                {
                    ObdeVio.Utility.WriteLog("CheckStopTime SampleFreq " + m_SampleFreq.ToString() + " OneTotalDataBytes " + m_OneTotalDataBytes.ToString() + " StoreType " +
                        m_GlobalOption.m_ProjectRunParam.StoreType.ToString() + " EndPos " + m_EndPos.ToString(), ObdeVio.Utility.LogLevel.Info);
                }
            }
        }

        #region//因为单通道8KS/秒最高了，设置跨阶段服务是2秒钟触发一次，要保证每2秒钟最多保存的数据加上已经保存的数据，不能超过1秒钟的数据，否则再次启动会丢失一秒钟的数据。
        /// <summary>
        /// 判断是否需要进行跨阶段保存。
        /// </summary>
        /// <param name="lPos">已经保存的最新位置。</param>
        /// <param name="nPerChnCount">每个通道需要保存的个数。</param>
        /// <returns>true表示需要进行跨阶段保存，否则不需要进行相应处理。</returns>
        public bool CheckSaveCount(long lPos,ref int nPerChnCount)
        {
            if (!m_IsRight)
            {
                return false;
            }
            // The block still ends before the boundary, so it is saved in full. Example: end 1000,
            // position 800, count 150 gives 950, which is below 1000.
            if (m_EndPos > lPos + nPerChnCount)
            {
                return false;
            }
            // The position is already past the boundary, so none of this block belongs to the
            // current stage.
            if (m_EndPos < lPos)
            {
                nPerChnCount = 0;
            }
            else
            {
                // Example: end 1000, position 900, count 200 trims the count to 100, so only the
                // samples up to the boundary are saved.
                nPerChnCount = (int)(m_EndPos - lPos);
            }
            return true;
        
        }

        /// <summary>
        /// 检查是否是截止时间要进行跨阶段保存了。
        /// </summary>
        /// <param name="lPos">当前总保存的个数。</param>
        /// <param name="nPerChnCount">单个通道一次中包含的个数。</param>
        /// <returns>true表示截止，否则如果时间值不正确或者没有到达截止就返回false。</returns>
        public bool CheckNewRun(long lPos,int nPerChnCount)
        {
            if (!m_IsRight)
            {
                return false;
            }
            if (m_IsFireEvent)
            {
                
                return false;
            }
            // Landing exactly on the boundary counts as reached, the same as in CheckSaveCount.
            if (m_EndPos <= lPos + nPerChnCount)
            {
                ObdeVio.Utility.WriteLog("CheckNewRun " + (lPos + nPerChnCount).ToString(), ObdeVio.Utility.LogLevel.Info);
                // The flag is set before raising the event, so the event fires at most once until
                // PrePare resets it.
                m_IsFireEvent = true;
                // Handlers receive null as the EventArgs, and the event is skipped when it has no
                // subscribers.
                if (ReStartevent != null)
                {
                    ReStartevent(this, null);
                }
                return true;
            }           
            return false;
        }
        #endregion
    }
}
