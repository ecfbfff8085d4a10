/*
 * Holds one signal and turns it into the chart series for a wavelet view. Update copies the X/Y
 * samples and builds the source curve and its spectrum. DoWavelet then decomposes the signal,
 * thresholds each detail level against a per-level boundary, and rebuilds a noise signal from the
 * result. It also builds histogram and cumulative charts for the source, the noise, and the low
 * and high parts. Setting DiagramCount, StatDeep or IsDepData reruns DoWavelet, but setting Deep
 * does not. WaveletEventArgs gives a live, read-only view of the settings and boundaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using QUANOFEN;
using ObdeVio;
using Algorithm;
using System.Windows.Media;
using WaveletArithmetic;

namespace ViewControl
{
    public class WaveletData
    {
        /// <summary>
        /// Private copies of the caller's samples, resized only when the incoming length changes.
        /// </summary>
        private float[] sourceDataX;
        private float[] sourceDataY;
        /// <summary>
        /// Reconstructed signal from the last DoWavelet; it stays null until DoWavelet has run on
        /// data.
        /// </summary>
        private float[] noiseData;
        private DataSeries sourceDataChart;
        private DataSeries sourceFFTChart;
        private DataSeries[] sourceFromDereChart;
        private DataSeries[] deReCharts;
        private DataSeries[] deReFFTCharts;
        private DataSeries[] extendDeCharts;
        private DataSeries[] extendDeFFTCharts;
        private DataSeries[] originSignalProb;
        private DataSeries[] reSignalProb;
        private DataSeries lowSignal;
        private DataSeries highSignal;
        private DataSeries[] lowSignalProb;
        private DataSeries[] highSignalProb;

        private WaveFilter filter;
        private int deep;
        /// <summary>
        /// One threshold per detail level, Deep entries long; float.MaxValue marks a level with no
        /// boundary yet, and DoWavelet fills such a level from that level's peak.
        /// </summary>
        private float[] boundaries;
        private int diagramCount;
        private int statDeep;
        private bool isDepData;

        public int Length { get; set; }
        public WaveletEventArgs EventArgs { get; set; }
        public DataSeries Source //源信号曲线
        {
            get
            {
                return sourceDataChart;
            }
        }
        public DataSeries SourceFFT //源信号频谱
        {
            get
            {
                return sourceFFTChart;
            }
        }
        public DataSeries[] SourceFromDeRe //源函数 RE & Noise
        {
            get
            {
                return sourceFromDereChart;
            }
        }
        public DataSeries[] ExtendDe //延长后的DE层数据
        {
            get
            {
                return extendDeCharts;
            }
        }
        public DataSeries[] ExtendDeFFT //DE后函数的FFT
        {
            get 
            {
                return extendDeFFTCharts;
            }
        }
        public DataSeries[] WaveletDeRe //小波分解出的函数的数组
        {
            get
            {
                return deReCharts;
            }
        }
        public DataSeries[] WaveletDeReFFT //小波分解出的函数的数组的频谱
        {
            get 
            {
                return deReFFTCharts;
            }
        }
        public DataSeries[] OriginSignalProbChart //原始信号离散直方统计图
        {
            get
            {
                return originSignalProb;
            }
        }
        public DataSeries[] ReSignalProb //噪声数据的
        {
            get 
            {
                return reSignalProb;
            }
        }
        public DataSeries LowSignal //低频信号
        {
            get
            {
                return lowSignal;
            }
        }
        public DataSeries[] LowSignalProb
        {
            get
            {
                return lowSignalProb;
            }
        }
        public DataSeries HighSignal //高频信号
        {
            get
            {
                return highSignal;
            }
        }
        public DataSeries[] HighSignalProb
        {
            get
            {
                return highSignalProb;
            }
        }
        public float SampleFreq { get; set; }

        /// <summary>
        /// Returns 0 before the first successful Update.
        /// </summary>
        public int DataLength
        {
            get
            {
                if (null == sourceDataY)
                {
                    return 0;
                }
                else
                {
                    return sourceDataY.Length;
                }
            }
        }

        public WaveFilter Filter
        {
            set
            {
                if (value != filter)
                {
                    filter = value;
                }
            }
            get
            {
                return filter;
            }
        }
        /// <summary>
        /// A new depth allocates a fresh boundary array with every level unset. It does not
        /// recompute the charts, so the caller must run DoWavelet before the chart arrays match the
        /// new depth.
        /// </summary>
        public int Deep
        {
            set
            {
                if (value != deep)
                {
                    deep = value;
                    boundaries = new float[deep];
                    for (int d = 0; d < deep; d++)
                    {
                        boundaries[d] = float.MaxValue;
                    }
                    
                }
            }
            get
            {
                return deep;
            }
        }

        /// <summary>
        /// An out-of-range index reads as "no boundary" (float.MaxValue) rather than throwing.
        /// </summary>
        public float GetBoundary(int index)
        {
            if (0 > index || index >= deep)
            {
                return float.MaxValue;
            }
            return boundaries[index];
        }
        /// <summary>
        /// Zero, negative and unchanged values are ignored; any other value recomputes everything
        /// at once.
        /// </summary>
        public int DiagramCount 
        {
            set
            {
                if (0 < value && value != diagramCount)
                {
                    diagramCount = value;
                    DoWavelet();
                }
            }
            get
            {
                return diagramCount;
            }
        }
        public int StatDeep
        {
            set
            {
                if (0 < value && value != statDeep)
                {
                    statDeep = value;
                    DoWavelet();
                }
            }
            get
            {
                return statDeep;
            }
        }
        public bool IsDepData
        {
            set
            {
                if (value != isDepData)
                {
                    isDepData = value;
                    DoWavelet();
                }
            }
            get
            {
                return isDepData;
            }
        }
        /// <summary>
        /// Out-of-range indexes are ignored. The sign is dropped because DoWavelet compares the
        /// boundary with an absolute peak. The new value takes effect on the next DoWavelet.
        /// </summary>
        public void ChangeBoundary(int index, float bound)
        {
            if (0 > index || index > boundaries.Length - 1)
            {
                return;
            }
            boundaries[index] = Math.Abs(bound);
        }
        private FFT fftAlgorithm = new FFT();
        /// <summary>
        /// Deep is set before the setters that call DoWavelet so the boundary array exists. Those
        /// calls return false at once here because no data has been loaded yet.
        /// </summary>
        public WaveletData()
        {
            Filter = WaveFilter.Db11;
            Deep = 1;
            DiagramCount = 30;
            StatDeep = 1;
            IsDepData = true;
            EventArgs = new WaveletEventArgs(this);
        }
        
        /// <summary>
        /// Null or empty input leaves all earlier state untouched. Valid input resets every
        /// boundary to unset, so thresholds from an earlier signal are not reused. If X and Y
        /// differ in length, Translate returns null, and the copies and Length are kept but no
        /// charts are rebuilt.
        /// </summary>
        public void Update(float[] dataX, float[] dataY)
        {
            if (null == dataX || 1 > dataX.Length || null == dataY || 1 > dataY.Length)
            {
                return;
            }
            Length = dataX.Length;
            if (null == sourceDataX || dataX.Length != sourceDataX.Length)
            {
                sourceDataX = new float[dataX.Length];
            }
            Array.Copy(dataX, sourceDataX, dataX.Length);
            if (null == sourceDataY || dataY.Length != sourceDataY.Length)
            {
                sourceDataY = new float[dataY.Length];
            }
            Array.Copy(dataY, sourceDataY, dataY.Length);
            if(null != boundaries)
            {
                for(int i=0; i<boundaries.Length; ++i)
                {
                    boundaries[i] = float.MaxValue;
                }
            }
            XY2[] source = Translate(sourceDataY, sourceDataX);
            
            if (null == source)
            {
                return;
            }
            sourceDataChart = new DataSeries();
            sourceDataChart.RenderType = RenderType.BigDataLine;
            sourceDataChart.Legend = "S";
            sourceDataChart.Unit = "Unit.S";
            sourceDataChart.DataPoints.AddRange(source);
            sourceDataChart.FillBrush = Brushes.Red;
            sourceFFTChart = CreateFFT(sourceDataY);
        }

        /// <summary>
        /// Returns false when there is no data or the X and Y lengths differ; otherwise it rebuilds
        /// every chart array and returns true.
        /// </summary>
        public bool DoWavelet()
        {
            if (null == sourceDataY)
            {
                return false;
            }
            XY2[] source = Translate(sourceDataY, sourceDataX);

            if (null == source)
            {
                return false;
            }
            sourceDataChart = new DataSeries();
            sourceDataChart.RenderType = RenderType.BigDataLine;
            sourceDataChart.Legend = "S";
            sourceDataChart.Unit = "Unit.S";
            sourceDataChart.DataPoints.AddRange(source);
            sourceDataChart.FillBrush = Brushes.Red;
            sourceFFTChart = CreateFFT(sourceDataY);

            float[][] deData = null, reData = null;
            int[] lenData = null;
            int deReCount = 0;
            // deReCount is set by the analysis routine and decides how many decomposition rows and
            // charts there are; reData and lenData are passed on to the reconstruction step below.
            deData = WaveletAnalyse.WaveletDeRe(sourceDataY, sourceDataY.Length, Filter, Deep, out reData, out lenData, ref deReCount);
            deReCharts = new DataSeries[deReCount];
            deReFFTCharts = new DataSeries[deReCount];
            DataSeries tmpData;
            for (int d = 0; d < deReCount; d++)
            {
                if (null != source)
                {
                    tmpData = new DataSeries();
                    tmpData.RenderType = RenderType.BigDataLine;
                    tmpData.FillBrush = Brushes.LimeGreen;
                    // Row 0 is the approximation and the rest are details numbered downward; with
                    // deReCount 4, the legends are a3, d3, d2, d1.
                    tmpData.Legend = 0==d ? (String.Format("a{0}", deReCount - 1)) : (String.Format("d{0}", deReCount-d));
                    tmpData.Unit = "Unit.S";
                    tmpData.DataPoints.AddRange(Translate(deData[d], sourceDataX));
                    deReCharts[d] = tmpData;
                    deReFFTCharts[d] = CreateFFT(deData[d]);
                    deReFFTCharts[d].FillBrush = Brushes.LimeGreen;
                }
            }
            float[][] extendDeData = null;
            // Row 0 of the extended data belongs with the approximation, so detail level d is read
            // from row d+1; with Deep 3, the legends are d3, d2, d1.
            extendDeData = WaveletAnalyse.ExtendDeData(reData, deReCount, Deep, sourceDataY.Length);
            extendDeCharts = new DataSeries[Deep];
            extendDeFFTCharts = new DataSeries[Deep];
            for (int d = 0; d < Deep; d++)
            {
                extendDeCharts[d] = new DataSeries();
                extendDeCharts[d].RenderType = RenderType.BigDataLine;
                extendDeCharts[d].FillBrush = Brushes.LimeGreen;
                extendDeCharts[d].Legend = String.Format("d{0}", Deep - d);
                extendDeCharts[d].Unit = "Unit.S";
                extendDeCharts[d].DataPoints.AddRange(Translate(extendDeData[d+1], sourceDataX));

                extendDeFFTCharts[d] = CreateFFT(extendDeData[d+1]); 
            }
            // Each row's peak is the larger of |max| and |min| over the length of row 0. For
            // values ranging from -7 to 5, the peak is 7.
            float[] absInOut = new float[deReCount];
            float max, min;
            int t, j;
            for (t= 0; t < deReCount; t++)
            {
                max = extendDeData[t][0];
                min = extendDeData[t][0];
                for (j = 0; j < extendDeData[0].Length; j++)
                {
                    if (max < extendDeData[t][j])
                    {
                        max = extendDeData[t][j];
                    }
                    if (min > extendDeData[t][j])
                    {
                        min = extendDeData[t][j];
                    }
                }
                absInOut[t] = Math.Max(Math.Abs(max), Math.Abs(min));
            }
            // Boundary i belongs to row i+1. An unset boundary takes on the row's peak, so later
            // runs keep it. A set boundary lowers the threshold only: a peak of 5 with boundary 3
            // gives 3, and with boundary 8 it stays 5.
            for (int i = 0; i < boundaries.Length; ++i)
            {
                if (float.MaxValue == boundaries[i])
                {
                    boundaries[i] = absInOut[i + 1];
                }
                else
                {
                    absInOut[i + 1] = boundaries[i] < absInOut[i + 1] ? boundaries[i] : absInOut[i+1];
                }
            }
            // The approximation row takes on the first detail level's threshold.
            absInOut[0] = absInOut[1];
            noiseData = null;
            // The capped per-row thresholds drive the rebuild of the noise signal from the
            // decomposition.
            noiseData = WaveletAnalyse.CalReDataFromDeData(reData, lenData, absInOut, Deep, Filter, sourceDataY.Length);

            // Two series over the same X axis: the original signal, and the rebuilt noise drawn in
            // blue.
            sourceFromDereChart = new DataSeries[2];
            sourceFromDereChart[0] = new DataSeries();
            sourceFromDereChart[0].RenderType = RenderType.BigDataLine;
            sourceFromDereChart[0].Legend = "S";
            sourceFromDereChart[0].Unit = "Unit.S";
            sourceFromDereChart[0].DataPoints.AddRange(source);

            sourceFromDereChart[1] = new DataSeries();
            sourceFromDereChart[1].RenderType = RenderType.BigDataLine;
            sourceFromDereChart[1].Legend = "S";
            sourceFromDereChart[1].Unit = "Unit.S";
            sourceFromDereChart[1].FillBrush = Brushes.Blue;
            sourceFromDereChart[1].DataPoints.AddRange(Translate(noiseData, sourceDataX));


            int diagramCount = DiagramCount;
            int statDeep = StatDeep;
            bool isDepData = IsDepData;

            float[] xDataProb = null, xDataProbCum = null;
            // Each signal gets a proportion histogram and a cumulative statistic, both over
            // diagramCount bins; the out arrays carry the bin X positions.
            float[] yData = WaveletAnalyse.CalProportionFromCount(sourceDataY, sourceDataY.Length, diagramCount, out xDataProb);
            float[] yDataCum = WaveletAnalyse.CalStatisticsFromCount(sourceDataY, sourceDataY.Length, diagramCount, out xDataProbCum);
            originSignalProb = CrateProbCharts(yData, xDataProb, yDataCum, xDataProbCum);

            yData = WaveletAnalyse.CalProportionFromCount(noiseData, noiseData.Length, diagramCount, out xDataProb);
            yDataCum = WaveletAnalyse.CalStatisticsFromCount(noiseData, noiseData.Length, diagramCount, out xDataProbCum);
            reSignalProb = CrateProbCharts(yData, xDataProb, yDataCum, xDataProbCum);


            int cutCount = 0;
            // cutCount is returned by reference, and only that many leading samples go into the
            // histograms. The curve itself is plotted by sample index scaled to the range 0 to 1,
            // since no X data is passed.
            float[] cutData = WaveletAnalyse.GetSingleLowData(sourceDataY, Filter, statDeep, isDepData, ref cutCount);
            yData = WaveletAnalyse.CalProportionFromCount(cutData, cutCount, diagramCount, out xDataProb);
            yDataCum = WaveletAnalyse.CalStatisticsFromCount(cutData, cutCount, diagramCount, out xDataProbCum);
            XY2[] tmpXY2 = Translate(cutData);
            lowSignal = new DataSeries();
            lowSignal.RenderType = RenderType.BigDataLine;
            lowSignal.Legend = MultiLanguage.GetText(18027);
            lowSignal.Unit = "Unit.";
            lowSignal.DataPoints.AddRange(tmpXY2);
            lowSignal.FillBrush = Brushes.Red;
            lowSignalProb = CrateProbCharts(yData, xDataProb, yDataCum, xDataProbCum);

            cutData = WaveletAnalyse.GetSingleHighData(sourceDataY, Filter, statDeep, isDepData, ref cutCount);
            yData = WaveletAnalyse.CalProportionFromCount(cutData, cutCount, diagramCount, out xDataProb);
            yDataCum = WaveletAnalyse.CalStatisticsFromCount(cutData, cutCount, diagramCount, out xDataProbCum);
            tmpXY2 = Translate(cutData);
            highSignal = new DataSeries();
            highSignal.RenderType = RenderType.BigDataLine;
            highSignal.Legend = MultiLanguage.GetText(18027);
            highSignal.Unit = "Unit.";
            highSignal.DataPoints.AddRange(tmpXY2);
            highSignal.FillBrush = Brushes.Red;
            highSignalProb = CrateProbCharts(yData, xDataProb, yDataCum, xDataProbCum);


            return true;
        }

        /// <summary>
        /// Only valid after DoWavelet has filled noiseData. Each row holds the X value and the
        /// noise value, both formatted through ExtFun with 3 and "f".
        /// </summary>
        public object[,] GetExportNoiseData()
        {
            object[,] data = new object[Length, 2];
            for (int i = 0; i < Length; ++i)
            {
                data[i, 0] = ObdeVio.ExtFun.ToString(sourceDataX[i], 3, "f");
                data[i, 1] = ObdeVio.ExtFun.ToString(noiseData[i], 3, "f");
            }
            return data;
        }

        public float[] GetNoiseData()
        {
            return noiseData;
        }


        /// <summary>
        /// 將原数据转换为显示的数据
        /// </summary>
        /// <param name="yData"></param>
        /// <param name="xData"></param>
        /// <returns></returns>
        private XY2[] Translate(float[] yData, float[] xData = null)
        {
            int len = 0;
            if (null != xData && yData.Length != xData.Length)
            {
                return null;
            }
            
            len = yData.Length;
            if (1 > len)
            {
                return null;
            }
            XY2[] data = new XY2[len];
            for (int i = 0; i < len; ++i)
            {
                data[i] = new XY2(null==xData ? (double)i / len : xData[i], yData[i]);
            }
            return data;
        }

        /// <summary>
        /// 转换为以柱图方式显示的数据，oY比oX多一个，因为要显示第一条竖直线，注意：oX是要右对齐的
        /// </summary>
        /// <param name="yData"></param>
        /// <param name="xData"></param>
        /// <returns></returns>
        private XY2[] TranslateAsDiagram(float[] yData, float[] xData)
        {
            int len = yData.Length;
            if (1 > len)
            {
                return null;
            }
            XY2[] data = new XY2[len + 1];
            for (int i = 0; i <= len; ++i)
            {
                data[i] = new XY2(xData[i], i >= len ? 0 : yData[i]);
            }
            return data;
        }

        /// <summary>
        /// Keeps the first length/2.56+1 amplitude bins (truncated), with X equal to
        /// i*SampleFreq/length. For 1024 samples, that is 401 points; with SampleFreq 1024, they
        /// run from 0 to 400.
        /// </summary>
        private XY2[] TranslateFFT(float[] yData)
        {
            int len = 0;

            len = yData.Length;
            if (1 > len)
            {
                return null;
            }
            int len1 = (int)(yData.Length / 2.56 + 1);
            if (1 > len1)
            {
                return null;
            }
            XY2[] data = new XY2[len1];
            for (int i = 0; i < len1; ++i)
            {
                data[i] = new XY2(i * SampleFreq / len, yData[i]);
            }
            return data;
        }
        /// <summary>
        /// Index 0 holds the proportion histogram and index 1 the cumulative chart, both drawn as
        /// bars by TranslateAsDiagram.
        /// </summary>
        private DataSeries[] CrateProbCharts(float[] signalProb, float[] xDataProb, float[] signalProbCum, float[] xDataProbCum)
        {
            DataSeries[] charts = new DataSeries[2];

            charts[0] = new DataSeries();
            charts[0].Legend = MultiLanguage.GetText(18015);
            charts[0].Unit = "Unit.Hz";
            charts[0].DataPoints.AddRange(TranslateAsDiagram(signalProb, xDataProb));

            charts[1] = new DataSeries();
            charts[1].Legend = MultiLanguage.GetText(18029);
            charts[1].Unit = "Unit.S";
            charts[1].DataPoints.AddRange(TranslateAsDiagram(signalProbCum, xDataProbCum));

            return charts;
        }
        /// <summary>
        /// Runs the shared FFT instance on the samples, then reads the amplitudes into a new array
        /// of the same length before trimming them with TranslateFFT.
        /// </summary>
        private DataSeries CreateFFT(float[] data)
        {
            fftAlgorithm.fft(data.Length, data);
            float[] outData = new float[data.Length];
            fftAlgorithm.GetAmple(outData);
            XY2[] xy2 = TranslateFFT(outData);
            DataSeries ds = new DataSeries();
            ds.RenderType = RenderType.BigDataLine;
            ds.Unit = "Unit.Hz";
            ds.DataPoints.AddRange(xy2);
            ds.FillBrush = Brushes.Red;
            return ds;
        }
        private float GetMaxAbs(float[] data)
        {
            float max = 0;
            for (int i = 0; i < data.Length; ++i)
            {
                max = Math.Max(max, Math.Abs(data[i]));
            }
            return max;
        }

    }

    /// <summary>
    /// Keeps a reference to the WaveletData instead of a snapshot, so each property reads the
    /// host's current value when it is accessed.
    /// </summary>
    public class WaveletEventArgs : EventArgs
    {
        private WaveletData host;
        public WaveletEventArgs(WaveletData host)
        {
            this.host = host;
        }
        public int DataLength
        {
            get
            {
                return host.DataLength;
            }
        }
        public WaveFilter Filter
        {
            get
            {
                return host.Filter;
            }
        }
        public int Deep
        {
            get
            {
                return host.Deep;
            }
        }
        public int DiagramCount
        {
            get
            {
                return host.DiagramCount;
            }
        }
        public int StatDeep
        {
            get
            {
                return host.StatDeep;
            }
        }
        public bool IsDepData
        {
            get
            {
                return host.IsDepData;
            }
        }
        /// <summary>
        /// Despite its name, it returns the host's boundary for the level, which is float.MaxValue
        /// when the level is unset or out of range.
        /// </summary>
        public float GetMaxAbs(int index)
        {
            return host.GetBoundary(index);
        }
    }

    /// <summary>
    /// A plain pair of a chart index and a value, with no behaviour of its own.
    /// </summary>
    public class BoundaryChangeData
    {
        public int ChartIndex { get; set; }
        public double MaxValue { get; set; }
        public BoundaryChangeData() 
        { 
        }
    }
}
