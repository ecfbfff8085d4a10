/*
 * Builds the x/y data for statistic tables. StatModel takes either the latest statistic points
 * from a real-time signal or a time-windowed slice read from file. It converts times and values to
 * double and passes them, with a count capped at the row count, to ResetXYData. ShakeFeelingModel
 * reuses that loading and only changes how each y value is shown, mapping it to a level index and
 * then to localized text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ObdeVio;
using CommonInterface;
using Algorithm;
using AnalysisInterface;

namespace ViewControl
{
    class StatModel : ListData
    {
        public StatModel(Signal signal, string runSerial, int digitalCount, PreviewInfo previewInfo,
            bool isRelative, bool isSFM, int rowCount)
            : base(signal, runSerial, digitalCount, previewInfo)
        {
            // ShakeFeelingModel's constructor runs after this one and replaces this type with
            // ShakeFeeling.
            m_ModelType = ModelType.CommonStat;
            SetIsRelative(isRelative);
            SetIsSFM(isSFM);
            SetRowCount(rowCount);
        }

        public override void RefreshTableData()
        {
            double[] times;
            double[] vals;
            long count = 0;

            if (m_Signal.IsRealTime())
            {
                int cnt = m_RowCount;
                List<STATDATA> lst;
                // The real-time path asks for at most the configured row count of the newest
                // entries. Times and values keep the list's order, index for index.
                m_Signal.GetLastStatData(cnt, out lst);

                count = lst.Count;              
                times = new double[count];
                vals = new double[count];

                for (int i = lst.Count - 1; i >= 0; i--)
                {
                    STATDATA data = lst[i];
                    times[i] = Convert.ToDouble(data.time);
                    vals[i] = ObdeVio.ExtFun.ToDouble(data.statValue);
                }
            }
            else
            {
                float sampleFreq = m_Signal.GetSampleFreq();
                // The preview window is converted from seconds to sample indices by the sample
                // rate, with truncation. For example, 2 s to 5 s at 100 Hz gives begin 200 and
                // length 300.
                long beginIndex = (long)(m_PreviewInfo.StartTime * sampleFreq);
                long endIndex = (long)(m_PreviewInfo.EndTime * sampleFreq);
                long length = endIndex - beginIndex;

                float[] t = null;
                float[] fs = null;
                List<float[]> vs = null;
                count = m_Signal.ReadStatDataFromFile(m_PreviewInfo.InstantIndex, beginIndex, length, out fs, out t, out vs);

                times = new double[count];
                vals = new double[count];

                for (int i = 0; i < count; i++)
                {
                    times[i] = ObdeVio.ExtFun.ToDouble(t[i]);
                    vals[i] = ObdeVio.ExtFun.ToDouble(fs[i]);
                }
            }

            // The arrays keep every point that was read, but only the first m_RowCount are
            // reported to ResetXYData as valid.
            if (count > m_RowCount)
            {
                count = m_RowCount;
            }

            ResetXYData(times, vals, count, null);
        }
    }

    class ShakeFeelingModel: StatModel
    {
        public ShakeFeelingModel(Signal signal, string runSerial, int digitalCount, PreviewInfo previewInfo,
            bool isRelative, bool isSFM, int rowCount)
            : base(signal, runSerial, digitalCount, previewInfo, isRelative, isSFM, rowCount)
        {
            m_ModelType = ModelType.ShakeFeeling;
        }

        protected override string GetYData(double val)
        {
            // The shake-feeling level index also serves as the key of the text shown in the cell.
            int index = CarOctave.GetShakeFeeling(val);
            return MultiLanguage.GetText(index);
        }
    }

}
