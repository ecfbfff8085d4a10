/*
 * Describes a frequency-axis signal whose X values are spectral bin frequencies: the constructor
 * fixes block size, sample rate, name, unit and display defaults, and CalXData turns bin indexes
 * into Hz.
 */
using System;
using System.Diagnostics;

namespace CalibrateSystem
{
    class BlockSignal : Algorithm.Signal
    {
        /// <summary>
        /// 分块信号
        /// </summary>
        public BlockSignal(int analysisBlockSize, float sampleFreq, string signalName, string signalUnit)
        {
            this.SetAnalysisBlockSize(analysisBlockSize);

            this.SetSampleFreq(sampleFreq, 1);

            this.ChangeSignalName(signalName);
            this.SetUnit(signalUnit);

            base.GetAttri().m_StateValid = 0;

            this.SetMacAndChnID(0, 0, 0, 0, 0);
            this.SetColor(System.Drawing.Color.Blue.ToArgb());
            this.SetMaxMinCoordValue(10000, -10000);
            this.SetSignalType(11);

            this.SetDataBuffer(new Algorithm.DataBuffer(1));
            System.Guid id = new Guid();
            this.SetSerialNumber(id.ToString());
            this.SetOnLineStatus(false);
            this.ChangeReadType(true);
            this.Reset();
            this.SetXUnit("Hz");
        }

        /// <summary>
        /// 计算X数据
        /// </summary>  
        public override long CalXData(long start, long count, ref float[] lstXData)
        {
            Debug.Assert(count <= this.GetAnalysisBlockSize());

            // An existing buffer that is long enough is reused, so entries past count keep their
            // old values.
            if (lstXData == null || lstXData.Length < count)
            {
                lstXData = new float[count];
            }

            // Bin spacing is sample rate divided by block size, and each output is (start + i)
            // times it; with 1024 Hz and 512 points the spacing is 2 Hz, so start 10 gives 20, 22,
            // 24 Hz.
            float f = this.GetAttri().GetSampleFreq() / this.GetAnalysisBlockSize();
            for (int i = 0; i < count; i++)
            {
                lstXData[i] = (i + start) * f;
            }

            return count;
        }
    }
}
