/*
 * Stores an FFTValue for each signal given to the constructor and exposes its amplitude, phase,
 * force flag and timestamp through lookups keyed by the signal object. Every accessor goes through
 * GetFFTValue, so a signal not in the list is handled quietly: setters do nothing and getters fall
 * back to 0, false or the current time. Reset and the list-wide SetIsForceGetValue act on every
 * entry at once.
 */
using System;
using System.Collections.Generic;

namespace ViewControl
{
    class FFTValueMgr
    {
        //保存FTT信号的值
        List<FFTValue> lstSignalValue;
        /// <summary>
        /// Entries are created in input order, one per list item; a signal listed twice gets two
        /// entries, but lookups only ever reach the first.
        /// </summary>
        public FFTValueMgr(List<Algorithm.Signal> lstSignal)
        {
            lstSignalValue = new List<FFTValue>();
            FFTValue ffValue;
            foreach (Algorithm.Signal signal in lstSignal)
            {
                ffValue = new FFTValue(signal);
                lstSignalValue.Add(ffValue);
            }
        }

        public void SetAmpValue(Algorithm.Signal signal,float val)
        {
            FFTValue ffValue = GetFFTValue(signal);
            if (ffValue != null)
            {
                ffValue.m_LastAmp = val;
            }
        }

        public float GetAmpValue(Algorithm.Signal signal)
        {
            FFTValue ffValue = GetFFTValue(signal);
            if (ffValue != null)
            {
                return ffValue.m_LastAmp;
            }
            return 0;
        }

        public void SetPhaseValue(Algorithm.Signal signal, float val)
        {
            FFTValue ffValue = GetFFTValue(signal);
            if (ffValue != null)
            {
                ffValue.m_LastPhase = val;
            }
        }

        public float GetPhaseValue(Algorithm.Signal signal)
        {
            FFTValue ffValue = GetFFTValue(signal);
            if (ffValue != null)
            {
                return ffValue.m_LastPhase;
            }
            return 0;
        }

        public void SetLastGetValueTime(Algorithm.Signal signal,DateTime time)
        {
            FFTValue ffValue = GetFFTValue(signal);
            if (ffValue != null)
            {
                ffValue.m_LastSetValueTime = time;
            }
        }

        public DateTime GetLastGetValueTime(Algorithm.Signal signal)
        {
            FFTValue ffValue = GetFFTValue(signal);
            if (ffValue != null)
            {
                return ffValue.m_LastSetValueTime;
            }
            // An unknown signal reports the current moment as its last time, so an elapsed-time
            // check against it reads as about zero.
            return DateTime.Now;
        }

        public void SetIsForceGetValue(Algorithm.Signal signal,bool isForce)
        {
            FFTValue ffValue = GetFFTValue(signal);
            if (ffValue != null)
            {
                ffValue.m_IsForceGetValue = isForce;
            }
        }

        public bool GetIsForceGetValue(Algorithm.Signal signal)
        {
            FFTValue ffValue = GetFFTValue(signal);
            if (ffValue != null)
            {
                return ffValue.m_IsForceGetValue;
            }
            return false;
        }

        public void SetIsForceGetValue(bool isForce)
        {
            foreach (FFTValue ffValue in lstSignalValue)
            {
                ffValue.m_IsForceGetValue = (isForce);
            }
        }

        /// <summary>
        /// Unknown signals return true with the current time, so a caller asking about a signal it
        /// never registered is always told to read a new value.
        /// </summary>
        public bool IsGetNewValue(Algorithm.Signal signal, out DateTime nowTime)
        {
            FFTValue ffValue = GetFFTValue(signal);
            if (ffValue != null)
            {
                return ffValue.IsGetNewValue(out nowTime);
            }
            nowTime = DateTime.Now;
            return true;
        }

        /// <summary>
        /// Clears the stored values on every entry, sets each force flag, and restarts each
        /// interval from now.
        /// </summary>
        public void Reset()
        {
            foreach (FFTValue ffValue in lstSignalValue)
            {
                ffValue.Reset();
            }
        }
        /// <summary>
        /// Linear search by reference equality where the first match wins; returns null when
        /// nothing matches, which every public accessor checks.
        /// </summary>
        private FFTValue GetFFTValue(Algorithm.Signal signal)
        {
            FFTValue ret = null;
            foreach (FFTValue ffValue in lstSignalValue)
            {
                if (ffValue.m_Signal == signal)
                {
                    ret = ffValue;
                    break;
                }
            }
            return ret;
        }
    }
}
