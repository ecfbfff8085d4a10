/*
 * Holds one bar signal, identified by run serial number, signal type and serial, plus two derived
 * signals built from the source's parameters: one for reversed or filtered data and one for
 * wave-header alignment. LoadSourceSignal looks the source up through IFindSignal and hands it to
 * ChangeSourceSignal. SetIQuery and the run serial must be set before that, because the derived
 * signals take the query at creation and the lookup uses the run serial. Cal then reads a data
 * window, optionally negates and smooths it, and stores the result in the derived buffer.
 */
using System;
using System.Xml.Serialization;
using Algorithm;
namespace ViewControl
{
    /// <summary>
    /// 信号模型，暂时保存模型计算的中间结果/最终结果
    /// </summary>
    public class SignalModel
    {
        private string _RunSerialNumber;
        /// <summary>
        /// 运行序列，需要从外部设置，不需要从XML中获取
        /// </summary>
        public string RunSerialNumber
        {
            get { return _RunSerialNumber; }
            set { _RunSerialNumber = value; }
        }

        //信号序号
        private string m_SignalSerial = "";
        public string SignalSerial
        {
            get { return m_SignalSerial; }
            set { m_SignalSerial = value; }
        }

        //信号类型
        private int m_SignalType;
        public int SignalType
        {
            get { return m_SignalType; }
            set { m_SignalType = value; }
        }

        [XmlIgnore]
        private Signal m_SourceSignal = null;

        [XmlIgnore]
        private Signal m_DesSignal = null;//滤波或者反向或者滤波后的结果

        [XmlIgnore]
        private Signal m_WaveHeaderAligningSignal = null;

        [XmlIgnore]
        private IQuery m_Query = null;

        public SignalModel()
        {
        }

        public void SetIQuery(IQuery iQuery)
        {
            m_Query = iQuery;
        }

        public void SetRunSerialNum(string runSerialNum)
        {
            _RunSerialNumber = runSerialNum;
        }

        public Signal GetSourceSignal()
        {
            return m_SourceSignal;
        }

        //获取真正用于计算的信号
        public Signal GetCalSignal(bool isSignalReverse, bool isFilter)
        {
            // Mirrors the branch in Cal: the derived signal only holds data after Cal ran with
            // either flag set, so callers must pass the same flags they gave Cal.
            if (isSignalReverse || isFilter)
                return m_DesSignal;
            else
                return m_SourceSignal;
        }

        public Signal GetWaveHeaderAligningSignal()
        {
            return m_WaveHeaderAligningSignal;//主要用于波头对齐
        }

        public void LoadSourceSignal(IFindSignal findSignal)
        {
            // Uses the stored run serial, type and serial, so these must already be in place
            // before this call.
            Signal sourceSignal = findSignal.FindSignal(_RunSerialNumber, m_SignalType, m_SignalSerial);
            ChangeSourceSignal(sourceSignal);
        }

        public void ChangeSourceSignal(Signal sourceSignal)
        {
            // Overwrites the stored identifiers from the signal itself so they stay consistent
            // with it, even when the signal did not come from LoadSourceSignal.
            this.m_SignalType = sourceSignal.GetSignalType();
            this.m_SignalSerial = sourceSignal.GetSerialNumber();

            this.m_SourceSignal = sourceSignal;
            // Both derived signals are created anew as separate objects, so data saved by earlier
            // Cal or alignment calls is dropped whenever the source changes.
            m_DesSignal = CreateDesSignal(sourceSignal);
            this.m_WaveHeaderAligningSignal = CreateDesSignal(sourceSignal);
        }

        private Signal CreateDesSignal(Signal sourceSignal)
        {
            // Copies scale, unit, sample rate and naming from the source so derived data matches
            // it; m_Query must already be set by SetIQuery.
            int color = sourceSignal.GetColor();
            String unit = sourceSignal.GetUnit();
            float apFreq = sourceSignal.GetSampleFreq();

            double maxValue = sourceSignal.GetMaxCoordValue();
            double minValue = sourceSignal.GetMinCoordValue();
            int range = 9;

            int dataType = sourceSignal.GetDataType();

            String dataName = sourceSignal.GetName();
            int picBlockSize = sourceSignal.GetAnalysisBlockSize();
            int analysisBlockSize = sourceSignal.GetAnalysisBlockSize();

            Signal sig = Signal.CreateSignal(color, unit, apFreq, maxValue,
                    minValue, range, dataType, dataName,
                    picBlockSize, analysisBlockSize, 102400, m_Query);
            sig.SetOnLineStatus(true);
            sig.ChangeReadType(true);
            sig.SetSampleTime(sourceSignal.GetStartSampleTime(0));

            sig.SetCollect(new SampleDataCollect(), new EventCollect());

            return sig;
        }

        /*
         * 滤波之前的准备工作 
         */
        private void PrepareAlg(float passLowFreq)
        {
            FilterUser fu = new FilterUser();
            double fp2 = passLowFreq;
            double fp1 = 140f;//无效参数，做标记用
            double fs2 = 160f;//无效参数，做标记用
            double fs1 = 200f;//无效
            float sampleRate = 1000;
            if (m_SourceSignal != null)
            {
                sampleRate = m_SourceSignal.GetSampleFreq();
            }
            int filterClassify = 1;//低通
            int filterMethod = 5;
            // nSu falls as passLowFreq rises and is clamped to 10..500; e.g. 100 at 1000 Hz gives
            // width 0.2 and nSu 4, raised to 10, while 0.5 gives 0.001 and 889, lowered to 500.
            double normalTransWide = fp2 * 2 / sampleRate;
            int nSu = (int)(0.889892578125 / normalTransWide);
            if (nSu < 10) nSu = 10;
            if (nSu > 500) nSu = 500;
            fu.setFilterParameter(filterClassify, filterMethod, fp2, fp1, fs2, fs1, sampleRate,
                    nSu, 0.3, 40, 30);
            fu.setWindowType(0);

            fu.DesignFilter();
            if (fu.m_bStability)
            {
                fu.GetMaxMin();
            }
            fu.setFirstInputState(true);
        }
        public void Cal(bool isSignalReverse, bool isFilter,float passLowFreq,DATAPOS dataPos,
			ref float[] yData,ref float[] xData){

            float[] dataTmp = null;
            float[] xDataTmp = null;

            long len = m_SourceSignal.ReadSerialDataFromFile(0, dataPos.nTotalDataPos, dataPos.nPerDataCount,
                    ref dataTmp, ref xDataTmp, true);
            // On a failed read both outputs are zero-filled arrays of nPerDataCount, so callers
            // still receive arrays of the requested length.
            if (len <= 0)
            {
                //从原始信号文件中无法获取计算所需的数据
                yData = new float[dataPos.nPerDataCount];
                xData = new float[dataPos.nPerDataCount];
                return;
            }
            
            xData = xDataTmp;

            if (isSignalReverse || isFilter)
            {
                // The derived buffer is resized to the read length and cleared before saving, so
                // it holds only the current window.
                m_DesSignal.SetSerialBufferSize(dataTmp.Length);
                m_DesSignal.ResetBuffer();
                if (isSignalReverse)
                {
                    //数据翻转
                    for (int i = 0; i < dataTmp.Length; i++)
                    {
                        // Negation happens in place before filtering, so when both flags are set
                        // the filter smooths the reversed data.
                        dataTmp[i] = -dataTmp[i];
                    }
                }
                if (isFilter)
                {
                    //数据滤波
                    PrepareAlg(passLowFreq);
                    float[] dataFilter = new float[dataTmp.Length];
                    FilterUser.PingJunFilter(dataTmp,
                            m_SourceSignal.GetSampleFreq(), passLowFreq, dataFilter);
                    yData = dataFilter;
                    
                }
                else
                {
                    yData = dataTmp;
                }
                
                // Stores the processed window at the same position as the source data;
                // GetCalSignal exposes it afterwards.
                m_DesSignal.SaveSerialDataToBuffer(0, dataPos.nTotalDataPos, yData.Length, yData,0, false);
            }
            else
            {
                // With neither flag set the raw samples are returned and the derived signal is
                // left untouched.
                yData = dataTmp;
            }
}

        public void SaveWaveHeaderAligningSignalData(float[] data,float ave, DATAPOS dataPos)
        {
            if (data == null || data.Length == 0 )
                return;
            float[] tmpData = new float[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                // Subtracts the baseline level from every sample; e.g. data {2, 4} with ave 1
                // stores {1, 3}. Null or empty input leaves the alignment signal unchanged.
                tmpData[i] = data[i] - ave;
            }
            m_WaveHeaderAligningSignal.SetSerialBufferSize(data.Length);
            m_WaveHeaderAligningSignal.ResetBuffer();
            m_WaveHeaderAligningSignal.SaveSerialDataToBuffer(0, dataPos.nTotalDataPos, tmpData.Length, tmpData, 0, false);
        }
    }
}
