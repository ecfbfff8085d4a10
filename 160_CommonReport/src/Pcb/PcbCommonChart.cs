/*
 * Base chart for E1 and E2 channels. SetE1E2Data reads one shared sample window from each E1 and
 * each E2 signal into lstE1Temp and lstE2Temp. The window size comes from the sample rate of the
 * first available signal. GetIsAllBelow checks whether every stored sample magnitude stays within
 * a limit curve. Subclasses supply the verdict by overriding GetPassOrFail.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Algorithm;
using PreviewControl;

namespace CommonReport.Pcb
{
    // E1、E2通道的频谱上独有的东西。
    public class PcbCommonChart : XYCommonChart
    {
        protected const string PassString = "Pass";
        protected const string FailString = "Fail";

        protected List<float[]> lstE1Temp;
        protected List<float[]> lstE2Temp;
        protected long m_DataCount;

        public PcbCommonChart()
        {
        }

        public void SetE1E2Data(List<Signal> lstE1Signal, List<Signal> lstE2Signal, int nIstantIndex, double dbStart, double dbEnd)
        {
            // Buffers and count are reset before any early return, so a failed call leaves empty
            // data rather than the previous data.
            lstE1Temp = new List<float[]>();
            lstE2Temp = new List<float[]>();
            m_DataCount = 0;
            if (lstE1Signal == null || lstE2Signal == null)
            {
                return;
            }
            if (lstE1Signal.Count == 0 && lstE2Signal.Count == 0)
            {
                return;
            }
            Signal signal = null;
            // The first E1 signal, or else the first E2 signal, sets the rate used for every
            // signal's start index and count. For example, 1000 Hz with 0.5–2.5 s gives start 500
            // and count 2000.
            if (lstE1Signal.Count > 0)
            {
                signal = lstE1Signal[0];
            }
            else if (lstE2Signal.Count > 0)
            {
                signal = lstE2Signal[0];
            }
            if (signal == null)
            {
                return;
            }
            float fSampleFreq = signal.GetSampleFreq();
            long lStartIndex = (long)(dbStart * fSampleFreq);
            m_DataCount = (long)((dbEnd - dbStart) * fSampleFreq);
            foreach (Signal signalT in lstE1Signal)
            {
                // Null entries are skipped, so positions in the buffer lists can differ from
                // positions in the signal lists.
                if (signalT == null)
                {
                    continue;
                }
                float[] xaxis = null;
                float[] temp = null;
                signalT.ReadSerialDataFromFile(nIstantIndex, lStartIndex, m_DataCount,
                    ref temp, ref xaxis, false);
                lstE1Temp.Add(temp);
            }

            foreach (Signal signalT in lstE2Signal)
            {
                if (signalT == null)
                {
                    continue;
                }
                float[] xaxis = null;
                float[] temp = null;
                signalT.ReadSerialDataFromFile(nIstantIndex, lStartIndex, m_DataCount,
                    ref temp, ref xaxis, false);
                lstE2Temp.Add(temp);
            }
        }

        public virtual string GetPassOrFail()
        {
            // The base chart always reports Fail, and only an override can give another answer.
            return FailString;
        }

        protected bool GetIsAllBelow(List<float[]> lstTemp, float[] temp)
        {
            // The result is false when either input is missing or empty. Arrays whose length
            // differs from the limit are skipped instead of failing. For example, limit [1,2]
            // against samples [-1.5,0.5] fails because |-1.5| > 1.
            bool bIsBelow = false;
            if (lstTemp != null && lstTemp.Count > 0
                && temp != null && temp.Length > 0)
            {
                bIsBelow = true;
                foreach (float[] tempT in lstTemp)
                {
                    if (tempT != null && tempT.Length == temp.Length)
                    {
                        for (int nLoop = 0; nLoop < tempT.Length; nLoop++)
                        {
                            if (Math.Abs(tempT[nLoop]) > temp[nLoop])
                            {
                                bIsBelow = false;
                                break;
                            }
                        }
                        if (!bIsBelow)
                        {
                            break;
                        }
                    }
                }
            }
            return bIsBelow;
        }
    }
}
