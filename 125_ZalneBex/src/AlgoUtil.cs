/*
 * Holds helpers for a signal-analysis UI. One is a one-shot WAV alarm played through a WPF
 * MediaElement. Others generate X-axis values for spectrum, lag-style and octave plots, read
 * statistic data as float or double arrays, and build localized option dictionaries and filtered
 * signal lists. The X-axis helpers share one contract: they wrap the start index into the table
 * size, clip the count to what remains, and reuse the caller's array when it is long enough. The
 * returned count, not the array length, tells how many entries are valid. The segment readers
 * first ask the data operator which sections exist, then read each one through a caller-supplied
 * delegate.
 */
using System;
using System.Collections.Generic;

namespace ZalneBex
{
    /// <summary>
    /// 频谱报警
    /// </summary>
    public class SpectrumAlarm
    {
        /// <summary>
        /// This is created only when the WAV file exists, and then later on the application
        /// dispatcher, so it can still be null just after the class is first used; Alarm and
        /// Dispose treat null as "no sound available".
        /// </summary>
        private static System.Windows.Controls.MediaElement m_Media;
        private static double m_MediTotalSeconds;
        /// <summary>
        /// Alarm sets this to true when it queues a playback, and MediaEnded sets it back to false,
        /// so further Alarm calls are ignored until the clip has finished.
        /// </summary>
        private static bool m_IsPlaying = false;
        /// <summary>
        /// 构造函数
        /// </summary>
        static SpectrumAlarm()
        {
            // The static constructor runs once, on the first use of the class; if the file is
            // missing, m_Media stays null and the alarm is silently disabled.
            string audioFile = System.IO.Path.Combine(ObdeVio.Utility.MediaDir, "SpectrumAlarm.wav");
            if (System.IO.File.Exists(audioFile) == false)
            {
                return;
            }
            // WPF elements belong to the dispatcher thread that creates them, so the element is
            // built there; BeginInvoke queues this work without blocking whichever thread
            // triggered the static constructor.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                m_Media = new System.Windows.Controls.MediaElement();
                // With manual load and unload behavior the element does nothing on its own; sound
                // only plays through the explicit Play, Stop and Close calls in this class.
                m_Media.LoadedBehavior = System.Windows.Controls.MediaState.Manual;
                m_Media.UnloadedBehavior = System.Windows.Controls.MediaState.Manual;
                m_Media.Source = new Uri(audioFile, UriKind.Relative);
                // This handler is the only place that clears m_IsPlaying, so without the
                // subscription a single Alarm would block every later one.
                m_Media.MediaEnded += new System.Windows.RoutedEventHandler(m_Media_MediaEnded);
            }));
        }
        private static void m_Media_MediaEnded(object sender, System.Windows.RoutedEventArgs e)
        {
            m_IsPlaying = false;
        }
        private static void m_Media_MediaOpened(object sender, System.Windows.RoutedEventArgs e)
        {
            if (m_Media.NaturalDuration.HasTimeSpan)
                m_MediTotalSeconds = m_Media.NaturalDuration.TimeSpan.TotalSeconds;
        }
        /// <summary>
        /// Can be called from any thread; it returns at once, and the sound starts later, when the
        /// dispatcher runs the queued action.
        /// </summary>
        public static void Alarm()
        {
            // There is nothing to play before the element exists, and nothing new starts while a
            // clip is still marked as playing.
            if (m_Media == null || m_IsPlaying)
                return;
            lock (typeof(SpectrumAlarm))
            {
                Action ar = new Action(() =>
                {
                    m_Media.Close();
                    // The flag is set on the dispatcher thread right before Play, which is the
                    // same thread on which MediaEnded later clears it.
                    m_IsPlaying = true;
                    m_Media.Play();       
                });
                // The element's own Dispatcher is used so that Close and Play run on the thread
                // that owns the MediaElement, as WPF requires.
                m_Media.Dispatcher.BeginInvoke(ar);             
            }
        }
        public static void Dispose()
        {
            if (m_Media == null)
                return;
            // A fresh delegate instance still removes the earlier subscription, because delegates
            // compare equal when their target and method match.
            m_Media.MediaEnded -= new System.Windows.RoutedEventHandler(m_Media_MediaEnded);
            m_Media.Stop();
            m_Media.Close();
        }
    }

    public class AlgoUtil
    {
        /// <summary>
        /// End与Start之间计算的点数并且按count，VS割去，如：Start=35，Count=15则点数在35与36之间。
        /// 若lstXData为null或Count大于lstXData.Count则新建个长度为Count的列表，并重新赋值。
        /// 若count=-1,则需要指定action参数或执行抛出异常
        /// </summary>
        /// <param name="signalAttri">
        /// 使用CoordSet枚举参数，获取对应坐标系的属性类，便于得到转速、频率类型。
        /// 若没有该属性类且action没有指定则执行抛异常
        /// </param>
        /// <param name="start">开始点</param>
        /// <param name="count">需要计算的点数</param>
        /// <param name="xData">[Out]计算后的X轴数据</param>
        /// <param name="action">[可选]当没有属性类时需要程序员指定每点X的计算公式，Func的第一个参数为
        /// 当前点的序号，Func的第二个参数ReturnValue作为该点。
        /// 默认为null，当signalAttri不为null时生效。
        /// 使用Lambda表达式格式：<code> (i) => { return i; }</code></param>
        /// <returns></returns>
        public static long CalXData(Algorithm.SignalAttri signalAttri, long start, long count, ref float[] xData, Func<int, float> action = null)
        {
            long num;   //基本块大小
            int i;
            if (signalAttri != null)
            {   //基本块大小
                // The start index wraps at the block size and the count is clipped at the block
                // end. For example, with num 1024, start 1030 becomes 6 and count 1030 gives
                // 6+1030=1036, which is 12 too many, so count becomes 1018.
                num = signalAttri.m_AnalysisBlockSize; 
                //循环Start
                start %= num;   
                //若越界，则Count减去越界数。
                if ((start + count) > num)
                    count -= (start + count) - num;
                // The default formula is built only when there are points to compute and the
                // caller gave no action; a caller-supplied action replaces the frequency spacing
                // even when signalAttri is present.
                if (count > 0 && action == null)
                {   //频率
                    // delta is the spacing between points, sample frequency divided by block size;
                    // for example, a sample frequency of 2048 over 1024 points gives 2.
                    float delta = signalAttri.GetSampleFreq() / num;
                    action = (F) =>
                    {   //(第i点数 + 基本数据测量点的单位偏移量) * 频率。              
                        // The lambda captures start after the modulo above, so values begin at the
                        // wrapped index; with start 6 and delta 2, x[0]=12 and x[1]=14.
                        return (float)((start + F) * delta);
                    };
                }
            }
            // When signalAttri is null the count is not clipped, and action must be non-null for
            // any count above zero because the loop below calls it directly. A reused array keeps
            // its old values from index count onward.
            if (xData == null || xData.Length < count)
            {   //不存在X轴数据
                xData = new float[count];
            }
            for (i = 0; i < count; i++)
            {
                xData[i] = action(i);
            }
            return count;
        }
        /// <summary>
        /// CalXData的代理类型(在非同一位数进程中的替代函数)
        /// </summary>
        /// <param name="start">开始点</param>
        /// <param name="count">点数</param>
        /// <param name="xData">输出X轴数据</param>
        /// <returns></returns>
        public delegate long CalXDataHandler(long start, long count, ref float[] xData);
        /// <summary>
        /// 上一函数的替代形式(自动装箱)
        /// </summary>
        /// <param name="start">开始点</param>
        /// <param name="count">点数</param>
        /// <param name="xData">输出X轴数据</param>
        /// <returns></returns>
        public static long CalXData(AlgoUtil.CalXDataHandler cxdh, long start, long count, ref double[] xData)
        {
            // The handler receives a null array and must allocate one itself; Array.ConvertAll
            // throws ArgumentNullException if the handler leaves it null. The double array has the
            // handler's array length, which can exceed the returned count.
            float[] xf = null;
            count = cxdh(start, count, ref xf);
            xData = Array.ConvertAll(xf, C => (double)C);
            xf = null;
            return count;
        }
        /// <summary>
        /// 计算倍频程的X坐标值
        /// </summary>
        /// <param name="algParam">倍频程参数</param>
        /// <param name="start">开始点</param>
        /// <param name="count">点数</param>
        /// <param name="xData">输出的X轴数据</param>
        /// <returns></returns>
        public static long CalXDataForOctave(Algorithm.OctaveAlgParam algParam, long start, long count, ref float[] xData)
        {
            int centerNum = algParam.m_CenterFreqNum;
            // An empty or negative center-frequency count returns 0; the caller's array is left as
            // it was, or replaced by an empty one if it was null.
            if (centerNum <= 0)
            {
                if (xData == null)
                    xData = new float[0];
                return 0;
            }
            // For example, with centerNum 10, start 23 wraps to 3, and count 10 is clipped to
            // 10-3=7, so data[3..9] is copied.
            start %= centerNum;
            if (start + count > centerNum)
            {
                count = centerNum - start;
            }
            if (xData == null || xData.Length < count)
            {
                xData = new float[count];
            }
            // The full table of centerNum values is computed on every call, and only the requested
            // slice is copied into xData.
            float[] data = new float[centerNum];
            
            Algorithm.Octave.GetOctaveXValue((int)algParam.m_OctaveType, algParam.m_StartPos, centerNum,data);
            Array.Copy(data, start, xData, 0, count);
            data = null;
            return count;
        }
        /// <summary>
        /// 声学倍频程的X轴值
        /// </summary>
        /// <param name="algParam">算法参数</param>
        /// <param name="start">开始点</param>
        /// <param name="count">点数</param>
        /// <param name="xData">输出的X轴数据</param>
        /// <returns></returns>
        public static long CalXDataForSoundOctave(Algorithm.OctaveAlgParam algParam, long start, long count, ref float[] xData)
        {
            // This behaves the same as CalXDataForOctave, except that the center-frequency table
            // comes from AcousticsConst instead of Octave.
            int centerNum = algParam.m_CenterFreqNum;
            if (centerNum <= 0)
            {
                if (xData == null)
                    xData = new float[0];
                return 0;
            }
            start %= centerNum;
            if (start + count > centerNum)
            {
                count = centerNum - start;
            }
            if (xData == null || xData.Length < count)
            {
                xData = new float[count];
            }
            float[] data = new float[centerNum];

            Algorithm.AcousticsConst.GetOctaveXValue((int)algParam.m_OctaveType, algParam.m_StartPos, centerNum, data);
            Array.Copy(data, start, xData, 0, count);
            data = null;
            return count;
        }
        /// <summary>
        /// 从数据文件中读取统计型数据
        /// </summary>
        /// <param name="dataOperator">操作的数据对象。可获取的部分数据源見<see cref="Algorithm.SourceDataOperator.m_SigAttri"/></param>
        /// <param name="dataIndex">数据索引</param>
        /// <param name="pos">开始点</param>
        /// <param name="readCount">需要读取的数据个数</param>
        /// <param name="yData">[Out]统计型数据</param>
        /// <param name="zData">[Out]瀑布图数据</param>
        /// <returns>实际读取的数据个数</returns>
        public static long ReadStatDataFromFile(Algorithm.SourceDataOperator dataOperator, int dataIndex, 
            long pos, long readCount, out float[] yData, out List<float[]> zData)
        {
            // zData is always returned as an empty list here; this overload reads only Y values.
            zData = new List<float[]>();
            if (dataOperator == null)
            {
                yData = new float[0];
                return 0;
            }
            // Each statistic value is a 4-byte float, copied raw from the byte buffer in machine
            // byte order.
            int sizeOfData = 4;
            byte[] buffData;
            readCount = dataOperator.ReadStatData(dataIndex, pos, readCount, out buffData);
            // readCount now holds the operator's actual count. If the buffer size does not match
            // it, for example 100 values but not 400 bytes, the result is treated as no data
            // instead of a partial copy.
            if (readCount == 0 || buffData.Length != readCount * sizeOfData)
            {
                yData = new float[0];
                return 0;
            }
            yData = new float[readCount];
            Buffer.BlockCopy(buffData, 0, yData, 0, (int)readCount * sizeOfData);
            buffData = null;
            return readCount;
        }
        /// <summary>
        /// 从数据文件中读取统计型数据(替代性跨进程操作)
        /// </summary>
        /// <param name="rsdffh">自定义接口</param>
        /// <param name="instantIndex">瞬态序号</param>
        /// <param name="start">开始点</param>
        /// <param name="count">需要读取的数据个数</param>
        /// <param name="yData">[Out]统计型数据</param>
        /// <param name="xData">[Out]X轴数据</param>
        /// <param name="zData">[Out]瀑布图数据</param>
        /// <returns>实际读取的数据个数</returns>
        public static long ReadStatDataFromFile(AlgoUtil.ReadStatDataFromFileHandler rsdffh, int instantIndex, 
            long start, long count, out double[] yData, out double[] xData, out List<double[]> zData)
        {
            float[] yf, xf;
            List<float[]> zf;
            // The handler must set both yf and xf to non-null arrays, since ConvertAll throws on
            // null. Its zf output is discarded, and zData is returned as an empty list.
            count = rsdffh(instantIndex, start, count, out yf, out xf, out zf);
            yData = Array.ConvertAll(yf, C => (double)C);
            xData = Array.ConvertAll(xf, C => (double)C);
            yf = null;
            xf = null;
            zf = null;
            zData = new List<double[]>();
            return count;
        }
        /// <summary>
        /// 计算X轴数据
        /// </summary>
        /// <param name="signalAttri">数据属性</param>
        /// <param name="freq">频率</param>
        /// <param name="start">开始点</param>
        /// <param name="count">点数</param>
        /// <param name="xData">X轴数据</param>
        /// <returns></returns>
        public static long CalXData(Algorithm.SignalAttri signalAttri, float freq, long start, long count, ref float[] xData)
        {
            // The table covers 2N-1 points centered on zero; for example, a block size N of 4
            // gives 7 points.
            int blockSize = signalAttri.m_AnalysisBlockSize * 2 - 1;
            start %= blockSize;
            if (start + count > blockSize)
            {
                count = blockSize - start;
            }
            if (xData == null || xData.Length < count)
            {
                xData = new float[count];
            }
            for (long i = 0; i < count; i++)
            {
                // The long numerator divided by a float gives float division, so results are not
                // truncated. For example, with N 4, freq 2 and start 0: (1+0+i-4)/2 gives -1.5 at
                // i=0, 0 at i=3 and 1.5 at i=6. A freq of zero yields infinities or NaN rather
                // than an exception.
                xData[i] = ((1 + start + i - signalAttri.m_AnalysisBlockSize) / freq);
            }
            return count;
        }
        /// <summary>
        /// 从数据文件中读取统计型数据，并为常值阶次分析服务(获取损坏的数据索引段)返回多个X轴值
        /// </summary>
        /// <param name="rsdffh">代理类型，自定义数据读取方式</param>
        /// <param name="instantIndex">瞬态序号</param>
        /// <param name="start">开始点</param>
        /// <param name="count">点数</param>
        /// <param name="yData">数据列表</param>
        /// <param name="xData">X轴数据列表</param>
        /// <param name="zData">瀑布图数据列表</param>
        /// <returns>实际读取并保存的数据个数</returns>
        public static long ReadStatDataFromFileEx(AlgoUtil.ReadStatDataFromFileHandler rsdffh, Algorithm.SourceDataOperator dataOperator, int instantIndex,
            long start, long count, out List<Algorithm.DATAPOS> posData, out List<float[]> yData, out List<float[]> xData, out List<List<float[]>> zData)
        {
            // All list outputs are created first, so callers get non-null lists even when the
            // method returns early.
            yData = new List<float[]>();
            xData = new List<float[]>();
            zData = new List<List<float[]>>();
            if (dataOperator == null)
            {
                posData = new List<Algorithm.DATAPOS>();
                return 0;
            }
            // GetExistDatSection splits the requested range into the sections that exist in the
            // file; if it returns false, the result is 0 with empty lists, and posData is whatever
            // the operator set.
            if (!dataOperator.GetExistDatSection(instantIndex, start, count, out posData))
                return 0;            
            long readCount = 0;
            float[] yf, xf;
            List<float[]> zf;
            foreach (Algorithm.DATAPOS item in posData)
            {
                // Each section is read on its own at nTotalDataPos for nPerDataCount points, so
                // xData[k] and yData[k] belong to posData[k]. The total is the sum of the handler
                // counts, and zf is discarded, so zData stays empty.
                readCount += rsdffh(instantIndex, item.nTotalDataPos, item.nPerDataCount, out yf, out xf, out zf);
                xData.Add(xf);
                yData.Add(yf);
                yf = null;
                xf = null;
                zf = null;
            }
            return readCount;
        }
        /// <summary>
        /// 上一函数的替代函数(自动装箱)
        /// </summary>
        /// <param name="rsdff2h">代理类型，形参与上一函数相同</param>
        /// <param name="dataOperator">内部数据操作对象</param>
        /// <param name="instantIndex">瞬态序号</param>
        /// <param name="start">开始点</param>
        /// <param name="count">点数</param>
        /// <param name="posData">数据在文件中的位置列表</param>
        /// <param name="yData">数据列表</param>
        /// <param name="xData">X轴数据列表</param>
        /// <param name="zData">瀑布图数据列表</param>
        /// <returns></returns>
        public static long ReadStatDataFromFileEx(AlgoUtil.ReadStatDataFromFile2Handler rsdff2h, Algorithm.SourceDataOperator dataOperator, int instantIndex,
            long start, long count, out List<Algorithm.DATAPOS> posData, out List<double[]> yData, out List<double[]> xData, out List<List<double[]>> zData)
        {
            yData = new List<double[]>();
            xData = new List<double[]>();
            zData = new List<List<double[]>>();
            if (dataOperator == null)
            {
                posData = new List<Algorithm.DATAPOS>();
                return 0;
            }
            if (!dataOperator.GetExistDatSection(instantIndex, start, count, out posData))
                return 0;

            long readCount = 0;
            double[] yd, xd;
            List<double[]> zd;
            foreach (Algorithm.DATAPOS item in posData)
            {
                // This is the same per-section loop as the float overload, but the handler returns
                // doubles directly, so no conversion is needed.
                readCount += rsdff2h(instantIndex, item.nTotalDataPos, item.nPerDataCount, out yd, out xd, out zd);
                xData.Add(xd);
                yData.Add(yd);
                yd = null;
                xd = null;
                zd = null;
            }
            return readCount;
        }
        /// <summary>
        /// 替代上一函数的代理接口
        /// </summary>
        /// <param name="instantIndex">瞬态序号</param>
        /// <param name="start">开始点</param>
        /// <param name="count">点数</param>
        /// <param name="yData">数据列表</param>
        /// <param name="xData">X轴数据列表</param>
        /// <param name="zData">瀑布图数据列表</param>
        /// <returns></returns>
        public delegate long ReadStatDataFromFileHandler(int instantIndex, long start, long count,
            out float[] yData, out float[] xData, out List<float[]> zData);
        /// <summary>
        /// 上一接口的替代接口
        /// </summary>
        /// <param name="instantIndex">瞬态序号</param>
        /// <param name="start">开始点</param>
        /// <param name="count">点数</param>
        /// <param name="yData">数据列表</param>
        /// <param name="xData">X轴数据列表</param>
        /// <param name="zData">瀑布图数据列表</param>
        /// <returns></returns>
        public delegate long ReadStatDataFromFile2Handler(int instantIndex, long start, long count,
            out double[] yData, out double[] xData, out List<double[]> zData);
        /// <summary>
        /// 获取窗函数的列表数据
        /// </summary>
        /// <returns></returns>
        public static Dictionary<Algorithm.WIN_TYPE, string> GetWinType(Algorithm.WIN_TYPE[] winType = null)
        {
            Dictionary<Algorithm.WIN_TYPE, string> typeDic = new Dictionary<Algorithm.WIN_TYPE, string>();
            if (winType == null)
            {
                // Without an input list, window type values 0 through 9 are used. Dictionary.Add
                // throws ArgumentException if the supplied array contains a value twice.
                winType = new Algorithm.WIN_TYPE[10];
                for (int i = 0; i < 10; i++)
                    winType[i] = (Algorithm.WIN_TYPE)i;
            }
            for (int i = 0; i < winType.Length; i++)
            {
                // The label text id is 1200 plus the enum value; for example, value 3 looks up
                // GetText(1203).
                typeDic.Add(winType[i], ObdeVio.MultiLanguage.GetText(1200 + (int)winType[i]));
            }
            return typeDic;
        }
        /// <summary>
        /// 获取平均类型列表
        /// </summary>
        /// <param name="avgType">已知类型列表</param>
        /// <returns></returns>
        public static Dictionary<Algorithm.AVERAGE_TYPE, string> GetAvgType(Algorithm.AVERAGE_TYPE[] avgType = null)
        {
            Dictionary<Algorithm.AVERAGE_TYPE, string> typeDic = new Dictionary<Algorithm.AVERAGE_TYPE, string>();
            if (avgType == null)
            {
                // Without an input list, average type values 0 through 3 are used; duplicate
                // entries in a supplied array make Add throw.
                avgType = new Algorithm.AVERAGE_TYPE[4];
                for (int i = 0; i < 4; i++)
                    avgType[i] = (Algorithm.AVERAGE_TYPE)i;
            }
            for (int i = 0; i < avgType.Length; i++)
            {
                // The label id is 5733 plus the value; for example, value 2 looks up
                // GetText(5735).
                typeDic.Add(avgType[i], ObdeVio.MultiLanguage.GetText(5733 + (int)avgType[i]));
            }
            return typeDic;
        }
        /// <summary>
        /// 获取坐标系列表
        /// </summary>
        /// <param name="coordSystem">已知参数列表</param>
        /// <returns></returns>
        public static Dictionary<ObdeVio.CoordSystem, string> GetCoordSystem(ObdeVio.CoordSystem[] coordSystem = null)
        {
            Dictionary<ObdeVio.CoordSystem, string> coordDic = new Dictionary<ObdeVio.CoordSystem, string>();
            if (coordSystem == null)
            {
                // Without an input list, coordinate system values 0 through 3 are used.
                coordSystem = new ObdeVio.CoordSystem[4];
                for (int i = 0; i < coordSystem.Length; i++)
                    coordSystem[i] = (ObdeVio.CoordSystem)i;
            }
            for (int i = 0; i < coordSystem.Length; i++)
            {
                // LogFreq has its own text id 8127; every other value uses 5706 plus the value, so
                // value 1 looks up GetText(5707).
                if (coordSystem[i] == ObdeVio.CoordSystem.LogFreq)
                    coordDic.Add(coordSystem[i], ObdeVio.MultiLanguage.GetText(8127));
                else
                    coordDic.Add(coordSystem[i], ObdeVio.MultiLanguage.GetText(5706 + (int)coordSystem[i]));
            }
            return coordDic;
        }
        
        /// <summary>
        /// 是否是转速
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public static bool IsSpeed(Algorithm.Signal signal)
        {
            // The result defaults to true when the parameter is not found. If the stored value is
            // not a bool, the unboxing cast throws InvalidCastException.
            bool isSpeed = true;
            object value;
            if (signal.GetParamValue("RotateSpeedType", null, out value))
            {
                isSpeed = (bool)value;
            }
            return isSpeed;
        }
        /// <summary>
        /// 得到模型的信号，若不存在则返回空
        /// </summary>
        /// <param name="iLook"></param>
        /// <param name="isSpectrum"></param>
        /// <returns></returns>
        public static List<Algorithm.Signal> GetModelSignals(Algorithm.ILookupSignal iLook, bool isSpectrum = true)
        {
            List<Algorithm.Signal> lstSignal = new List<Algorithm.Signal>();
            // A null lookup gives an empty list, not null.
            if (iLook == null)
                return lstSignal;
            List<int> LType = new List<int>(1);
            // The filter holds exactly one type: transfer signals when isSpectrum is true,
            // otherwise FFT signals.
            if (isSpectrum)
                LType.Add(Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER);
            else
                LType.Add(Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_FFT);

            iLook.FindSignal(LType, ref lstSignal, true, false);
            LType = null;
            //去掉无效的
            lstSignal.RemoveAll(F => (F.GetSignalStatus() != Algorithm.SignalAttri.SIGNAL_STATUS_ON));
            return lstSignal;
        }
        /// <summary>
        /// 得到模型中的谱信号，输入通道的谱信号
        /// </summary>
        /// <param name="iLook"></param>
        /// <param name="isSpectrum">真为显示图谱数据，假为时域</param>
        /// <param name="isInput">真为显示输入类型，否则输出</param>
        /// <returns></returns>
        public static List<SpectrumSignal> GetModelSpectrumSignal(Algorithm.ILookupSignal iLook, bool isSpectrum = true, bool isInput = true)
        {
            List<Algorithm.Signal> lstSignal = GetModelSignals(iLook, isSpectrum);
            return GetModelSpectrumSignal(lstSignal, isInput);
        }
        /// <summary>
        /// 得到模型中的谱信号，输入通道的谱信号
        /// </summary>
        /// <param name="signals">包含信号的列表</param>
        /// <param name="isInput">真为显示输入类型，否则输出</param>
        /// <returns></returns>
        public static List<SpectrumSignal> GetModelSpectrumSignal(List<Algorithm.Signal> signals, bool isInput = true)
        {
            List<SpectrumSignal> lstSpectrumSignal = new List<SpectrumSignal>();
            // A null list throws here. Each signal gets one wrapper, kept in the same order as the
            // input.
            signals.ForEach(F =>
            {
                var spectrumSignal = new SpectrumSignal()
                {
                    SelectedSignal = F,
                    IsInput = isInput
                };
                // The object initializer has already assigned SelectedSignal and IsInput, so
                // initialization sees both values.
                spectrumSignal.InitSpectrumSignal();
                lstSpectrumSignal.Add(spectrumSignal);
            });
            return lstSpectrumSignal;
        }
        /// <summary>
        /// 去掉统计类型信号
        /// </summary>
        /// <param name="lstSignal"></param>
        public static void ReomveSignalOfStatType(List<Algorithm.Signal> lstSignal)
        {
            // A null or empty list is left untouched.
            if (lstSignal == null || lstSignal.Count == 0)
                return;
            List<Algorithm.Signal> lstRemove = new List<Algorithm.Signal>();
            foreach (var signal in lstSignal)
            {   //去除统计型信号
                // Only signals that are both statistic type and time-serial data are removed;
                // statistic signals with other data types stay.
                if (signal.GetSignalType() == Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_STAT &&
                    signal.GetDataType() == Algorithm.DataBuffer.TIME_SERIAL_DATA)
                {
                    lstRemove.Add(signal);
                }
            }
            // Removal happens in a second pass because changing a List inside a foreach over it
            // throws InvalidOperationException. Remove deletes the first match per entry, so a
            // signal listed twice is collected twice and both copies are removed.
            foreach (var signal in lstRemove)
            {
                lstSignal.Remove(signal);
            }
        }
    }
}
