/*
 * Keeps the last amplitude and phase read for one signal, together with a force flag and the time
 * of the last store. It tells callers whether enough time has passed to read a fresh value.
 */
using System;

namespace ViewControl
{
    class FFTValue
    {
        const int IntervalSecond = 10;//fft值直接取 间隔至少10秒
        public Algorithm.Signal m_Signal;
        public float m_LastAmp;
        public float m_LastPhase;
        public bool m_IsForceGetValue;//是否强制获取
        public DateTime m_LastSetValueTime;//上次设置FFT的时间,此时间会在时间定位不是最后一点时 判断使用

        public FFTValue(Algorithm.Signal signal)
        {
            m_Signal = signal;
            m_LastAmp = 0;
            m_LastPhase = 0;
            m_IsForceGetValue = false;
            m_LastSetValueTime = DateTime.Now;
        }

        public void Reset()
        {
            m_LastAmp = 0;
            m_LastPhase = 0;
            m_IsForceGetValue = true;
            m_LastSetValueTime = DateTime.Now;
        }

        /// <summary>
        /// Returns the current time through nowTime so the caller can store it; e.g. a value set 12
        /// seconds ago gives true, one set 9.5 seconds ago gives false.
        /// </summary>
        public bool IsGetNewValue(out DateTime nowTime)
        {
            nowTime = DateTime.Now;
            bool ret = false;

            TimeSpan ll = nowTime - m_LastSetValueTime;
            double seconds = ll.TotalSeconds;
            if (seconds >= IntervalSecond)
            { 
                ret = true;
            }
            return ret;
        }


    }
}
