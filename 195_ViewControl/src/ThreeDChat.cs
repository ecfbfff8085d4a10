/*
 * Wraps one 3D view, either a waterfall or an XYZ point cloud, and feeds it spectrum data one time
 * column at a time. The constructor builds the view through ChangeDisplayType, and most properties
 * then only store a value and forward it to CurrentChart. AllFreqs must be filled before SetValue
 * does anything. SetValue appends one Z value per frequency into xyzPoints, trims each list to the
 * view's XDataCount, and on request pushes either transformed cloud points
 * (GetMultiColorCloudPoint) or per-column FFTData rows (built from GetExportData and xIndexes) to
 * the view. View updates run synchronously on WinDispatcher, while axis titles are queued on the
 * chart control's own dispatcher. ResetChatData clears the accumulated state before a new run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using BRARENIA;
using ThreeDGraph;

namespace ViewControl
{
    /*<IDL><DESC>3D Chat class</DESC></IDL>*/
    internal class ThreeDChat
    {
        /// <summary>
        /// Scale factor the LineCount setter applies to the view's column capacity in analysis
        /// mode; for example a LineCount of 30 gives (int)(30 * 1.6667) = (int)50.001 = 50 columns.
        /// </summary>
        public const float ANALYSISCONEIF = 1.6667f;        //<IDL><MEMBER>Analysis cone</MEMBER></IDL>
        /// <summary>
        /// The single live view. ChangeDisplayType replaces it and DisposeCurrentView sets it back
        /// to null. Many members dereference it without a null check, so those members need a view
        /// to exist.
        /// </summary>
        BRARENIA.I3DView m_CurrentChart = null;  //<IDL><MEMBER>Current View</MEMBER></IDL>
        /// <summary>
        /// SetValue uses this field, not a local, as its loop counter, so after a call it holds the
        /// length of the last data array.
        /// </summary>
        int i;//<IDL><MEMBER>i</MEMBER></IDL>
        ObdeVio.AxisStyle m_ChatAxisType;    //<IDL><MEMBER>Chart axis drawing method</MEMBER></IDL>
        bool isOrderFFTSignal = false;  //<IDL><MEMBER>Is order display</MEMBER></IDL>
        /// <summary>
        /// Style stored by SetStyle; its colour fields are turned into the chart's background and
        /// foreground brushes.
        /// </summary>
        Display.StyleParamter m_ColorStyle;  //<IDL><MEMBER>Chart style</MEMBER></IDL>
        /// <summary>
        /// One entry per received block, keyed by m_BlockRealIndex. SetXIndex keeps at most
        /// LineCount + 2 entries, and SetValue pairs them with time columns by position to fill
        /// FFTData.RealIndex.
        /// </summary>
        List<XIndex> xIndexes;
        /// <summary>
        /// Outer list has one entry per frequency bin, in the same order as AllFreqs. Each inner
        /// list holds that bin's points over time as (X = time value, Y = frequency, Z =
        /// amplitude). For example, two SetValue calls with 3 values each give 3 lists of 2 points.
        /// </summary>
        List<List<Point3D>> xyzPoints;
        /// <summary>
        /// Running counter copied into XIndex.m_Index. It keeps counting when SetXIndex drops old
        /// entries and is only reset to 0 by ResetChatData.
        /// </summary>
        int m_CurrentIndex = 0;//<IDL><MEMBER>Data index</MEMBER></IDL>

        /*<IDL>
         * <MEMBER>Current View</MEMBER>
         * </IDL>*/
        public BRARENIA.I3DView CurrentChart
        {
            // NoInlining tells the JIT to keep this accessor as a real call rather than inline it;
            // most accessors below carry the same attribute.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_CurrentChart;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_CurrentChart = value;
            }
        }

        /*<IDL>
         * <MEMBER>Chart axis drawing method</MEMBER>
         * </IDL>*/
        public ObdeVio.AxisStyle ChatAxisType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ChatAxisType;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_ChatAxisType = value;
            }
        }

        int _time;
        /*<IDL>
         * <OP>
         *  <DESC>Set the chart time range, between 1 and N (N: the number of measurement spectrum)</DESC>
         *  <VALUE>Input</VALUE>
         *  <REMARK>double</REMARK>
         * </OP>
         * </IDL>*/
        public int Time
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._time;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Re-setting the same value returns here, so the accumulated points and the view
                // are kept.
                if (value.Equals(_time))
                    return;
                this._time = value;
                // A new time range discards every accumulated column and resets the view, which
                // therefore must exist. Axis titles that depend on Time are only rebuilt on the
                // next SetInfoTitle call.
                this.xyzPoints.Clear();
                this.CurrentChart.Reset();
            }
        }
        int _rainbow;
        /*<IDL>
         * <OP>
         *  <DESC>Set the chart color, 1 : color, otherwise : gray</DESC>
         *  <VALUE>Input</VALUE>
         *  <REMARK>double</REMARK>
         * </OP>
         * </IDL>*/
        public int Rainbow
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _rainbow;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // A value of 1 selects a five-colour palette running from blue to red. Every other
                // value, including 0, selects a four-step black-to-white palette. The palette is
                // applied to the view before the value is stored.
                switch (value)
                {
                    case 1:
                        this.CurrentChart.Pigments = new List<Color>() { Colors.Blue, Colors.Cyan, Colors.Lime, Colors.Yellow, Colors.Red };
                        break;
                    default:
                        this.CurrentChart.Pigments = new List<Color>() { Colors.Black, Colors.Gray, Colors.Silver, Colors.White };
                        break;
                }
                _rainbow = value;
            }
        }
        int _lineCount;
        /*<IDL>
         * <OP>
         *  <DESC>Set the count of data</DESC>
         *  <VALUE>Input</VALUE>
         *  <REMARK>double</REMARK>
         * </OP>
         * </IDL>*/
        public int LineCount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _lineCount;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Stores the requested count and first sets XDataCount to it unscaled; SetXIndex
                // caps xIndexes with this unscaled count.
                _lineCount = value;
                this.CurrentChart.XDataCount = value;
                // In analysis mode, and for signal types other than 51, 110 and 111, the column
                // capacity is widened by ANALYSISCONEIF. SetValue trims each frequency list to
                // XDataCount, so this decides how many time columns are kept. IsAnalysis and
                // ChatSignal are both read here, so a view and a signal must exist.
                if (IsAnalysis && ChatSignal.GetSignalType() != 51
                    && ChatSignal.GetSignalType() != 110
                    && ChatSignal.GetSignalType() != 111)
                {
                    this.CurrentChart.XDataCount = (int)(CurrentChart.XDataCount * ANALYSISCONEIF);
                }
            }
        }

        public float UpValue
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Reads the view's Z maximum and narrows it to float; the setter writes it back
                // unconverted.
                return (float)(this.CurrentChart.MaxZ);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.CurrentChart.MaxZ = value;
            }
        }

        public float LowValue
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Same mapping as UpValue, for the view's Z minimum.
                return (float)(this.CurrentChart.MinZ);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.CurrentChart.MinZ = value;
            }
        }
        bool _Slicing;
        /*<IDL>
         * <OP>
         *  <DESC>To determine whether the slice display, not visible, invalid</DESC>
         *  <VALUE>Input</VALUE>
         *  <REMARK>double</REMARK>
         * </OP>
         * </IDL>*/
        public bool Slicing
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _Slicing;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _Slicing = value;                
            }
        }
        /// <summary>
        /// Percentage of block overlap, refreshed from the signal by UpdateAnalysisParam and used
        /// by GetSampleTime to space blocks in time.
        /// </summary>
        int _Overlap;
        /*<IDL>
         * <OP>
         *  <DESC>Overlap</DESC>
         *  <VALUE>Input</VALUE>
         *  <REMARK>double</REMARK>
         * </OP>
         * </IDL>*/
        public int Overlap
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _Overlap;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _Overlap = value;
            }
        }

        /// <summary>
        /// Digit count the view uses for X labels; GetExportData also rounds exported time values
        /// with it when rounding is requested.
        /// </summary>
        public int XDotLen
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.CurrentChart.XDigits;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.CurrentChart.XDigits = value;
            }
        }

        /// <summary>
        /// Digit count for Y labels; GetExportData rounds the exported frequencies with it.
        /// </summary>
        public int YDotLen
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.CurrentChart.YDigits;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.CurrentChart.YDigits = value;
            }
        }

        /// <summary>
        /// Digit count for Z labels; GetExportData rounds the exported amplitudes with it.
        /// </summary>
        public int ZDotLen
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.CurrentChart.ZDigits;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.CurrentChart.ZDigits = value;
            }
        }
        /// <summary>
        /// Dispatcher used for the blocking Invoke calls that touch the view. The constructor sets
        /// it before assigning ChatSignal, because that setter already invokes on it.
        /// </summary>
        Dispatcher m_WinDispatcher;
        /*<IDL>
         * <MEMBER>Dispatcher property</MEMBER>
         * </IDL>*/
        public Dispatcher WinDispatcher
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_WinDispatcher;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_WinDispatcher = value;
            }
        }

        /// <summary>
        /// Run number copied into every SignalInfo that sis hands out.
        /// </summary>
        string _RunSerialNumber;
        public string RunSerialNumber
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _RunSerialNumber;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                _RunSerialNumber = value;
            }
        }

        /// <summary>
        /// 本图形所显示信号的信息(带试验号)，供查询图形信号时汇总
        /// </summary>
        public List<Algorithm.SignalInfo> sis
        {
            get
            {
                // Builds a new one-element list on every read, so changes to the returned list or
                // its item do not flow back into this object.
                return new List<Algorithm.SignalInfo> { new Algorithm.SignalInfo(chartSignal) { RunSerialNumber = _RunSerialNumber } };
            }
        }

        Algorithm.Signal chartSignal;
        /*<IDL>
         * <MEMBER>Chart signal</MEMBER>
         * </IDL>*/
        public Algorithm.Signal ChatSignal
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.chartSignal;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // The field is stored even for null. Only a non-null signal updates
                // SelectSignalType (which forwards to the view) and then, blocking until the
                // dispatcher thread has run it, sets the chart title from the signal name and
                // rebinds the view to the signal.
                this.chartSignal = value;
                if (value != null)
                {
                    SelectSignalType = value.GetSignalType();
                    this.WinDispatcher.Invoke(
                        new Action(() =>
                        {
                            /* Display signal name */
                            this.CurrentChart.ChartTitle = value.GetName();
                            this.CurrentChart.SetSourceSignal(this.chartSignal);
                        }));
                }
            }
        }

        List<float> _allFreqs;
        //根据数据的多少,绘制X轴-->频率
        /*<IDL>
         * <MEMBER>X-axis data</MEMBER>
         * </IDL>*/
        public List<float> AllFreqs
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _allFreqs;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Replaces the frequency list and synchronously resets the view. The getter
                // returns the live list, so ResetChatData clearing it in place does not trigger
                // this reset.
                _allFreqs = value;
                this.WinDispatcher.Invoke(
                    new Action(() =>
                    {
                        CurrentChart.Reset();
                    }),null);
            }
        }



        AXISSHOW_X_TYPE m_xAxisType;
        /*<IDL>
         * <ENUM>Order or Rennelia or Time</ENUM>
         * </IDL>*/
        public AXISSHOW_X_TYPE XAxisType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_xAxisType;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Stored before SetInfoTitle runs, because the default title path reads XAxisType
                // to tell Rotate from the other axis types.
                this.m_xAxisType = value;
                this.SetInfoTitle();
                if (CurrentChart!=null)
                  this.CurrentChart.XAxisType = (int)value;
            }
        }

        Display.AXIS_Y_TYPE _Linear;
        /*<IDL>
         * <ENUM>Setting Y-axis of waterfall chart, linear or dB</ENUM>
         * </IDL>*/
        public Display.AXIS_Y_TYPE Linear
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _Linear;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // dB is kept only for signal types 11, 12 and 184; any other type is switched to
                // linear, so asking for dB on type 39 stores linear. The signal is only read when
                // dB is requested, and it must be non-null then.
                if (value == Display.AXIS_Y_TYPE.AXIS_YTYPE_DB &&
                    chartSignal.GetSignalType() != 11 &&
                    chartSignal.GetSignalType() != 12 &&
                    chartSignal.GetSignalType() != 184)
                    value = Display.AXIS_Y_TYPE.AXIS_YTYPE_LIN;
                // Stored before SetInfoTitle, which reads Linear to choose between "dB" and the
                // signal unit in the Z title.
                _Linear = value;
                this.SetInfoTitle();
                if (CurrentChart!=null)
                    this.CurrentChart.Linear = value;
            }
        }

        System.Nullable<int> m_SpectrumType;
        /*<IDL>
         * <MEMBER>chirp Spectrum Or Spectrum Mode</MEMBER>
         * </IDL>*/
        public System.Nullable<int> SpectrumType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_SpectrumType;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Nullable. GetMultiColorCloudPoint halves dB values only when this equals 2, 3, 4
                // or 5; null matches none of these and gives a divisor of 1.
                m_SpectrumType = value;
                if(CurrentChart!=null)
                    this.CurrentChart.m_SpectrumType = value;
            }
        }

        float m_XYScale;
        /*<IDL>
         * <MEMBER>3D View ,X : Y Ratio</MEMBER>
         * </IDL>*/
        public float XYScale
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.m_XYScale;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Forwarded before being stored. The constructor writes 60 straight into the
                // field, so that default never reaches the view through this setter.
                if (this.CurrentChart != null)
                    this.CurrentChart.XYScale = value;
                this.m_XYScale = value;
            }
        }

        int m_SelectSignalType;
        /*<IDL>
         * <MEMBER>Selected signal type</MEMBER>
         * </IDL>*/
        public int SelectSignalType
        {
            get
            {
                return m_SelectSignalType;
            }

            set
            {
                // Forwarded to the view when one exists. ChatSignal and UpdateAnalysisParam both
                // refresh it from the signal type.
                if (CurrentChart != null)
                    this.CurrentChart.SelectSignalType = value;
                this.m_SelectSignalType = value;
            }
        }

        /// <summary>
        /// Starts at 1 both here and in the constructor. For signal type 39, UpdateAnalysisParam
        /// overwrites it from the signal's ORDER_UPLIMIT parameter.
        /// </summary>
        int _OrderUpLimit=1;
        /*<IDL>
         * <DESC>Order Top Limit</DESC>
         * <VALUE>Input</VALUE>
         * <REMARK>int</REMARK>
         * </IDL>*/                
        public int OrderUpLimit
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._OrderUpLimit;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {

                this._OrderUpLimit = value;
                if (this.CurrentChart != null)
                    this.CurrentChart.OrderUpLimit = value;
            }
        }

        float _OrderOffset;
        /*<IDL>
         * <DESC>Order compensation value</DESC>
         * <VALUE>Input</VALUE>
         * <REMARK>int</REMARK>
         * </IDL>*/
        public float OrderOffset
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._OrderOffset;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // UpdateAnalysisParam sets this to the reciprocal of the signal's order
                // resolution; a resolution of 4 gives 0.25.
                this._OrderOffset = value;
                if (this.CurrentChart != null)
                    this.CurrentChart.OrderOffset = value;
            }
        }

        double _DefaultZMax;
        /*<IDL>
         * <DESC>Z axis maximum</DESC>
         * <VALUE>Input</VALUE>
         * <REMARK>int</REMARK>
         * </IDL>*/
        public double DefaultZMax
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _DefaultZMax;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Stored locally even without a view, but only forwarded when one exists, so a
                // view created later does not receive it from here.
                this._DefaultZMax = value;
                if (CurrentChart != null)
                    this.CurrentChart.DefaultZMax = value;
            }
        }

        double _DefaultZMin;
        /*<IDL>
         * <DESC>Z axis minimum</DESC>
         * <VALUE>Input</VALUE>
         * <REMARK>int</REMARK>
         * </IDL>*/
        public double DefaultZMin
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return _DefaultZMin;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._DefaultZMin = value;
                if (CurrentChart != null)
                    this.CurrentChart.DefaultZMin = value;
            }
        }


        public bool IsAutoZAxis
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The getter dereferences the view unconditionally while the setter silently skips
                // a missing view. The same asymmetry holds for IsInputZ, the select indexes and
                // the manual range properties below.
                return CurrentChart.IsAutoZAxis;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (this.CurrentChart != null)
                    CurrentChart.IsAutoZAxis = value;
            }
        }
        public bool IsInputZ
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return CurrentChart.IsInputZ;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (this.CurrentChart != null)
                    CurrentChart.IsInputZ = value;
            }
        }

        // 3D Chart Property

        /*<IDL>
         * <DESC>X axis sampling data</DESC>
         * <VALUE>Input</VALUE>
         * <REMARK>int</REMARK>
         * </IDL>*/
        public int XSelectIndex
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Sampling index on the X axis, held entirely by the view with no local copy.
                return CurrentChart.XSelectIndex;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (this.CurrentChart != null)
                    CurrentChart.XSelectIndex = value;
            }
        }

        /*<IDL>
         * <DESC>Y axis sampling data</DESC>
         * <VALUE>Input</VALUE>
         * <REMARK>int</REMARK>
         * </IDL>*/
        public int YSelectIndex
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return CurrentChart.YSelectIndex;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (this.CurrentChart != null)
                    CurrentChart.YSelectIndex = value;
            }
        }

        public float ManualMinX
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The six manual axis limits below are pure pass-throughs to the view. Nothing in
                // this class reads them.
                return CurrentChart.ManualMinX;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (this.CurrentChart != null)
                    CurrentChart.ManualMinX = value;
            }
        }

        public float ManualMaxX
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return CurrentChart.ManualMaxX;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (this.CurrentChart != null)
                    CurrentChart.ManualMaxX = value;
            }
        }

        public float ManualMinZ
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return CurrentChart.ManualMinZ;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (this.CurrentChart != null)
                    CurrentChart.ManualMinZ = value;
            }
        }

        public float ManualMaxZ
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return CurrentChart.ManualMaxZ;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (this.CurrentChart != null)
                    CurrentChart.ManualMaxZ = value;
            }
        }

        public float ManualMinY
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return CurrentChart.ManualMinY;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (this.CurrentChart != null)
                    CurrentChart.ManualMinY = value;
            }
        }

        public float ManualMaxY
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return CurrentChart.ManualMaxY;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (this.CurrentChart != null)
                    CurrentChart.ManualMaxY = value;
            }
        }

        /// <summary>
        /// Reference level for the dB conversion in GetMultiColorCloudPoint, where values below
        /// 1E-15 are replaced by 1.
        /// </summary>
        double _dbreference;
        /*<IDL>
         * <DESC>dBRef</DESC>
         * <VALUE>Input</VALUE>
         * <REMARK>int</REMARK>
         * </IDL>*/
        public double dBReference
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._dbreference;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._dbreference = value;
                if (this.CurrentChart != null)
                    this.CurrentChart.dBreference = value;
            }
        }
        int _dbType;

        public int DBType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._dbType;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._dbType = value;
            }
        }

        /// <summary>
        /// Which kind of view is active. SetValue uses it to choose between pushing cloud points
        /// (XYZ) and FFT rows (waterfall).
        /// </summary>
        DisplayType m_DisplayType;
        /// <summary>
        /// Constructor-time copy of the analysis flag that SetValue reads to choose RealIndex.
        /// Setting IsAnalysis later changes only the view's flag, not this one.
        /// </summary>
        bool m_IsAnalysis;
        /*<IDL>
         * <MEMBER>Create a 3D model of waterfall chart</MEMBER>
         * </IDL>*/
        public ThreeDChat(DisplayType diplayType, Algorithm.Signal signal, Dispatcher dipatcher, bool isAnalysis)
        {
            // Order matters here. The lists are created before anything can touch them, and
            // _allFreqs is assigned directly so no dispatcher reset runs before a view exists.
            // chartSignal is set before ChangeDisplayType so the new view is built from it.
            // WinDispatcher is set before the ChatSignal setter invokes on it, and IsAnalysis
            // comes last because it writes into the view.
            _OrderUpLimit = 1;
            m_XYScale = 60.0f;
            this.xIndexes = new List<XIndex>();
            this.xyzPoints = new List<List<Point3D>>();
            // Written to the field directly, so the view's XDataCount is not set from this
            // default.
            _lineCount = 2;
            _allFreqs = new List<float>();//必须初始化
            chartSignal = signal;
            WinDispatcher = dipatcher;
            ChangeDisplayType(diplayType);
            ChatSignal = signal;
            m_IsAnalysis = isAnalysis;
            IsAnalysis = isAnalysis;
        }

        public bool IsAnalysis
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The flag lives only on the view, so reading or writing it requires a view.
                return CurrentChart.IsAnalysis;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                CurrentChart.IsAnalysis = value;
            }
        }

        /*<IDL>
         * <MEMBER>Change the chart display pattern</MEMBER>
         * </IDL>*/
        public void ChangeDisplayType(DisplayType displayType)
        {
            // The type is recorded first because SetValue depends on it even when the view is
            // kept.
            m_DisplayType = displayType;
            if (CurrentChart != null)
            {
                // When the existing view already matches the requested type, it is only rebound to
                // the current signal and keeps its data and settings.
                if ((displayType == DisplayType.WaterFall && CurrentChart is BRARENIA.WaterFallView)
                    || (displayType == DisplayType.XYZ && CurrentChart is BRARENIA.XYZView))
                {
                    CurrentChart.SetSourceSignal(chartSignal);
                    return;
                }
            }
            // Otherwise the old view is disposed and a new one is built. XYZView receives the
            // signal through SetSourceSignal, and WaterFallView receives it in its constructor.
            // Values forwarded to the old view (scale, limits, palette and so on) are not copied
            // to the new one here.
            DisposeCurrentView();
            if (displayType == DisplayType.XYZ)
            {
                CurrentChart = new XYZView();
                CurrentChart.SetSourceSignal(chartSignal);
            }
            else
                CurrentChart = new WaterFallView(chartSignal);
        }

        public bool IsHorizonSlice
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Reports false when no view exists instead of throwing; the setter likewise
                // ignores a missing view.
                return (CurrentChart != null) ? CurrentChart.IsHorizonSlice : false;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (CurrentChart != null)
                    CurrentChart.IsHorizonSlice = value;
            }
        }
        public bool IsVerticalSlice
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return (CurrentChart != null) ? CurrentChart.IsVerticalSlice : false;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (CurrentChart != null)
                    CurrentChart.IsVerticalSlice = value;
            }
        }
        /*<IDL>
         * <MEMBER>Release the resources</MEMBER>
         * </IDL>*/
        private void DisposeCurrentView()
        {
            // Nulling the field after Dispose lets the null-checking members skip the released
            // view. Members that dereference CurrentChart unconditionally would then throw.
            if (CurrentChart != null)
            {
                CurrentChart.Dispose();
                CurrentChart = null;
            }
        }

        /*<IDL>
         * <MEMBER>Set waterfall chart information title</MEMBER>
         * </IDL>*/
        private void SetInfoTitle()
        {
            // Needs a non-null chartSignal, since the switch reads its type. Types 51 and 110
            // assign titles directly on the calling thread, while 184, 39 and all other types
            // queue them through SetTitle on the chart control's dispatcher.
            if (CurrentChart == null)
                return;
            switch (chartSignal.GetSignalType())
            {
                case 51:
                    // For type 51 the unit fills all four texts. The info format substitutes it
                    // for a literal "{Unit}" token instead of using string.Format.
                    string unit = chartSignal.GetUnit();
                    CurrentChart.ZAxisTitle = string.Format(ObdeVio.MultiLanguage.GetText(2499), chartSignal.GetUnit());
                    CurrentChart.YAxisTitle = string.Format(ObdeVio.MultiLanguage.GetText(2463), unit);
                    CurrentChart.XAxisTitle = string.Format(ObdeVio.MultiLanguage.GetText(2464), unit);
                    CurrentChart.InfoFormat = ObdeVio.MultiLanguage.GetText(2465).Replace("{Unit}", unit);
                    break;
                case 110:
                    // Type 110 puts the unit only into the Z title; the X, Y and info texts are
                    // fixed.
                    CurrentChart.ZAxisTitle = string.Format(ObdeVio.MultiLanguage.GetText(2499), chartSignal.GetUnit());
                    CurrentChart.XAxisTitle = ObdeVio.MultiLanguage.GetText(2480);
                    CurrentChart.YAxisTitle = ObdeVio.MultiLanguage.GetText(2481);
                    CurrentChart.InfoFormat = ObdeVio.MultiLanguage.GetText(2482);
                    break;
                case 184:
                    // Types 184 and 39 set only the X, Y and info texts, so the Z title keeps
                    // whatever was set before.
                    SetTitle(2456, (F) => CurrentChart.XAxisTitle = ObdeVio.MultiLanguage.GetText(F));
                    SetTitle(2454, (F) => CurrentChart.YAxisTitle = ObdeVio.MultiLanguage.GetText(F));
                    SetTitle(2458, (F) => CurrentChart.InfoFormat = ObdeVio.MultiLanguage.GetText(F));
                    break;
                case 39:
                    SetTitle(2456, (F) => CurrentChart.XAxisTitle = ObdeVio.MultiLanguage.GetText(F));
                    SetTitle(2459, (F) => CurrentChart.YAxisTitle = ObdeVio.MultiLanguage.GetText(F));
                    SetTitle(2461, (F) => CurrentChart.InfoFormat = ObdeVio.MultiLanguage.GetText(F));
                    break;
                default:
                    // Every other signal type builds its titles from Time, XAxisType and Linear.
                    SetTitle();
                    break;
            }
        }

        /*<IDL>
         * <MEMBER>Set up information title</MEMBER>
         * </IDL>*/
        private void SetTitle()
        {
            // Text ids are chosen by two tests. Time equal to 1 selects 2455 for X, otherwise
            // 2456. For example, Time = 1 with XAxisType Rotate gives X 2455, Y 2456, info 2448,
            // while Time = 5 with a non-Rotate type gives X 2456, Y 2454, info 2449.
            int titleID=0; 
            if (Time == 1)
                titleID = 2455;
            else
                titleID = 2456;
            SetTitle(titleID,(F)=> CurrentChart.XAxisTitle = ObdeVio.MultiLanguage.GetText(F));
            
            if (Time == 1)
            {
                if (XAxisType == AXISSHOW_X_TYPE.Rotate)
                {
                    SetTitle(2456, (F) => CurrentChart.YAxisTitle = ObdeVio.MultiLanguage.GetText(F));
                    SetTitle(2448, (F) => CurrentChart.InfoFormat = ObdeVio.MultiLanguage.GetText(F));
                }
                else
                {
                    SetTitle(2454, (F) => CurrentChart.YAxisTitle = ObdeVio.MultiLanguage.GetText(F));
                    SetTitle(2457, (F) => CurrentChart.InfoFormat = ObdeVio.MultiLanguage.GetText(F));
                }
            }
            else
            {
                if (XAxisType == AXISSHOW_X_TYPE.Rotate)
                {
                    SetTitle(2456, (F) => CurrentChart.YAxisTitle = ObdeVio.MultiLanguage.GetText(F));
                    SetTitle(2450, (F) => CurrentChart.InfoFormat = ObdeVio.MultiLanguage.GetText(F));
                }
                else
                {
                    SetTitle(2454, (F) => CurrentChart.YAxisTitle = ObdeVio.MultiLanguage.GetText(F));
                    SetTitle(2449, (F) => CurrentChart.InfoFormat = ObdeVio.MultiLanguage.GetText(F));
                }
            }
            // The Z title uses the same text id either way and only swaps the inserted unit: "dB"
            // in dB mode, otherwise the signal's unit.
            if (Linear == Display.AXIS_Y_TYPE.AXIS_YTYPE_DB)
                SetTitle(2499, (F) => CurrentChart.ZAxisTitle = string.Format(ObdeVio.MultiLanguage.GetText(F), "dB"));
            else
                SetTitle(2499, (F) => CurrentChart.ZAxisTitle = string.Format(ObdeVio.MultiLanguage.GetText(F), this.chartSignal.GetUnit()));
        }


        /// <summary>
        /// 在图表的界面线程上设置标题
        /// </summary>
        /// <param name="titleID"></param>
        /// <param name="action"></param>
        private void SetTitle(int titleID, Action<int> action)
        {
            // Queues the setter with BeginInvoke and returns at once, so the titles change only
            // later, in the order they were queued. The lambda reads CurrentChart when it runs,
            // not when it is queued.
            if (CurrentChart == null)
                return;
            CurrentChart.GetUserControl().Dispatcher.BeginInvoke(
                new Action(
                    () =>
                    {
                        if (action != null)
                            action(titleID);
                    }), null);
        }
        
        /*<IDL>
         * <MEMBER>Set the chart style</MEMBER>
         * </IDL>*/
        public void SetStyle(Display.StyleParamter styleParam)
        {
            // Needs a view. The foreground is set on the user control before ChartLineground
            // copies it, so the line brush is the same brush object as the X-axis foreground.
            m_ColorStyle = styleParam;
            CurrentChart.StyleParam = styleParam;
            CurrentChart.ChartBackground = FenbeVel.ElriTix.GetColorBrush(m_ColorStyle.ClrChartPanel);
            this.CurrentChart.GetUserControl().Foreground = FenbeVel.ElriTix.GetColorBrush(m_ColorStyle.ClrXAxis);
            CurrentChart.ChartLineground=this.CurrentChart.GetUserControl().Foreground;
        }

        /*<IDL>
         * <MEMBER>User click the "OK" button to determine the parameter change</MEMBER>
         * </IDL>*/
        public void ChangeParam()
        {
            // Pushes the axis style stored by SetAxisType or ChatAxisType into the view and
            // rebuilds the titles; setting the style alone does not reach the view.
            CurrentChart.ViewType = ChatAxisType;
            SetInfoTitle();
        }

        string m_XUnit;
        string m_ZUnit;
        /// <summary>
        /// X轴/Z轴单位：单位变化时按信号重新生成坐标标题
        /// </summary>
        public void SetXUnit(string unit)
        {
            // Unchanged units skip the title rebuild. The stored unit itself is not used by
            // SetInfoTitle, which reads units from the signal, so a change only triggers a
            // refresh.
            if (unit == m_XUnit)
                return;
            m_XUnit = unit;
            SetInfoTitle();
        }
        public void SetZUnit(string unit)
        {
            if (unit == m_ZUnit)
                return;
            m_ZUnit = unit;
            SetInfoTitle();
        }

        /// <summary>
        /// 采样前按信号重新读取分析参数：重叠、信号类型，阶次谱(39)的最大阶次与阶次分辨率
        /// </summary>
        public void UpdateAnalysisParam()
        {
            // Does nothing without a signal. Overlap and the signal type are refreshed on every
            // call, and the order parameters only for type 39.
            if (chartSignal == null)
                return;
            Overlap = chartSignal.GetOverlap();
            SelectSignalType = chartSignal.GetSignalType();
            object obj;
            if (SelectSignalType == 39)
            {
                // Each parameter is applied only when the signal reports it. The (int) cast needs
                // a boxed int in obj.
                if (chartSignal.GetParamValue("ORDER_UPLIMIT", null, out obj))
                    OrderUpLimit = (int)obj;
                // The int resolution is promoted to float division; for example 10 gives 0.1, and
                // 0 gives positive infinity rather than an exception.
                if (chartSignal.GetParamValue("ORDER_RESOLUTION", null, out obj))
                    OrderOffset = 1f / (int)obj;
            }
        }


        /*<IDL>
         * <MEMBER>Measuring beginning, the need to set the default data</MEMBER>
         * </IDL>*/
        public void ResetChatData(bool isSampling = true)
        {
            /* Reset data index */
            m_CurrentIndex = 0;
            /* Reset XData, YData, ZData of index matrix */
            this.xIndexes.Clear();
            // The frequency list is emptied in place without resetting the view. SetValue then
            // ignores every column until AllFreqs is assigned again.
            AllFreqs.Clear();
			
            /* Reset graphics data */
            this.xyzPoints.ForEach((F) => F.Clear());
            // The inner lists are emptied before the outer list is cleared, so anyone still
            // holding those list objects (for example a list handed to UpdateView by
            // GetMultiColorCloudPoint's unconverted branch) sees them empty too.
            this.xyzPoints.Clear();
        }

        /// <summary>
        /// Set X Axis Data
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public bool SetXIndex(int idx)
        {
            /* XIndex is added if the row is not created */
            XIndex t = this.xIndexes.Find((F)=>F.m_BlockRealIndex==idx);
            // A block index already present is ignored and reported as false; a new one is
            // appended with the next running index and reported as true.
            if (t == null)
            {
                // The oldest entry is dropped before appending, so the list never exceeds
                // LineCount + 2. With LineCount 2, a fifth block finds 4 > 3, drops one, and is
                // added as the fourth.
                if (xIndexes.Count > (LineCount + 1))
                {
                    this.xIndexes.RemoveAt(0);
                }
                this.xIndexes.Add(new XIndex() { m_BlockRealIndex = idx, m_Index = m_CurrentIndex++ });
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set X Axis by L And C
        /// </summary>
        /// <param name="idx"></param>
        /// <param name="x"></param>
        public void SetXIndex(int idx, float x)
        {
            // The block must already have been added by SetXIndex(int). An unknown index leaves t
            // null and the assignment throws.
            XIndex t = xIndexes.Find((F)=>F.m_BlockRealIndex==idx);
            t.m_TimeOrRenneliaValue = x;
        }
        
        /*<IDL>
         * <DESC>Export waterfall data</DESC>
         * <VALUE>Output</VALUE>
         * </IDL>*/
        public void GetExportData(out List<float> lstTime, out List<List<float>> lstlstData, out List<float> lstFreq, bool isUseDot = true)
        {
            // Time values come from the X of the first frequency's points, since every list
            // receives the same ts in each SetValue call.
            lstTime = new List<float>();
            if (xyzPoints.Count > 0)
            {
                var l1 = xyzPoints[0];
                for (int i = 0; i < l1.Count; i++)
                {
                    if (isUseDot)
                    {
                        // Rounding to XDotLen digits goes through a string and back to float.
                        lstTime.Add(ObdeVio.ExtFun.ToFloat(ObdeVio.ExtFun.Round(l1[i].X, XDotLen).ToString()));
                    }
                    else
                    {
                        lstTime.Add(ObdeVio.ExtFun.ToFloat((l1[i].X).ToString()));
                    }
                }
            }
            lstlstData = new List<List<float>>();
            // Yields lstlstData[k][j] = frequency k at time column j, skipping empty lists. For
            // example, 3 frequencies and 2 columns give 2 times, a 3-by-2 data table and 3
            // frequencies.
            for (int k = 0; k < xyzPoints.Count; k++)
            {
                var l1 = xyzPoints[k];
                if (l1.Count == 0)
                    continue;
                List<float> lstData1 = new List<float>();
                for (int i = 0 ; i < l1.Count; i++)
                {
                    if (isUseDot)
                    {
                        lstData1.Add(ObdeVio.ExtFun.ToFloat(ObdeVio.ExtFun.Round(l1[i].Z, ZDotLen).ToString()));
                    }
                    else
                    {
                        lstData1.Add(ObdeVio.ExtFun.ToFloat(l1[i].Z.ToString()));
                    }
                }
                lstlstData.Add(lstData1);
            }
            lstFreq = new List<float>();
            // Frequencies are copied from the field and rounded to YDotLen digits only when
            // isUseDot is true.
            for (int i = 0; i < this._allFreqs.Count; i++)
            {
                if(!isUseDot)
                    lstFreq.Add(this._allFreqs[i]);
                else
                    lstFreq.Add(ObdeVio.ExtFun.Round(this._allFreqs[i], YDotLen));
            }
        }

        /*<IDL>
         * <MEMBER>Three-dimensional dot color</MEMBER>
         * </IDL>*/
        private List<List<Point3D>> GetMultiColorCloudPoint()
        {
            List<List<Point3D>> lst;
            bool bShow = false;
            // Only signal types 11 and 12 are ever transformed; every other type falls to the last
            // branch unchanged.
            if (chartSignal.GetSignalType() == 11 ||
                chartSignal.GetSignalType() == 12)
                bShow = true;
            // The dB branch takes precedence over the Rotate branch when both apply.
            if (this.Linear == Display.AXIS_Y_TYPE.AXIS_YTYPE_DB && bShow)
            {
                double dPai = dBReference;
                // A reference below 1E-15 is replaced by 1 so the ratio stays finite.
                if (dPai < 1E-15) dPai = 1;
                float fMianJi = 1E-20f;
                // Spectrum types 2 to 5 halve the dB value. For example, Z = 10 with reference 1
                // gives 20 normally and 10 with pow 2.
                int pow = 1;
                if ((SpectrumType == 2) || (SpectrumType == 4) ||
                    (SpectrumType == 3) || (SpectrumType == 5))
                {
                    pow = 2;
                }
                lst = new List<List<Point3D>>();
                for (int i = 0; i < xyzPoints.Count; i++)
                {
                    List<Point3D> lst2 = new List<Point3D>();
                    for (int j = 0; j < xyzPoints[i].Count; j++)
                    {
                        Point3D pt = xyzPoints[i][j];
                        double dZ = pt.Z;
                        // Clamping to 1E-20 bounds the logarithm; with reference 1 and pow 1 a
                        // zero amplitude becomes about -400 dB.
                        if (dZ < fMianJi)    //防止取对数时产生负无穷大
                            dZ = fMianJi;
                        dZ = (float)(20 * Math.Log10(dZ / dPai)) / pow;
                        // Point3D is a struct, so pt is a copy and the stored xyzPoints keep their
                        // raw amplitudes.
                        pt.Z = dZ;
                        lst2.Add(pt);
                    }
                    lst.Add(lst2);
                }
            }
            else if (XAxisType == AXISSHOW_X_TYPE.Rotate && bShow)
            {
                lst = new List<List<Point3D>>();
                for (int i = 0; i < xyzPoints.Count; i++)
                {
                    List<Point3D> lst2 = new List<Point3D>();
                    for (int j = 0; j < xyzPoints[i].Count; j++)
                    {
                        Point3D pt = xyzPoints[i][j];
                        // The Rotate branch multiplies Y by 60 on copies of the points; a Y of 25
                        // becomes 1500.
                        pt.Y *= 60;
                        lst2.Add(pt);
                    }
                    lst.Add(lst2);
                }
            }
            else
            {
                // No copy is made: the caller receives the live xyzPoints lists.
                lst = this.xyzPoints;
            }
            return lst;
        }
        /// <summary>
        /// 为X矩阵添加参数,为Z矩阵添加一列数据
        /// </summary>
        /// <param name="data">N个float值</param>
        /// <param name="ts">X矩阵参数</param>
        /// <param name="isNeedRefreshChat">是否是动态刷新时间为单位的曲面</param>
        public void SetValue(float[] data, float ts,bool isNeedRefreshChat=false)
        {
            // Every exception inside the body is caught and discarded, so a failing call returns
            // without any signal to the caller.
            try
            {
                // Without frequencies there is no Y value for the points, so the column is
                // dropped.
                if (AllFreqs.Count == 0)//未设置,Y轴每次行变化数据不规则
                {
                    return;
                }
                // The first column creates one list per data value. data must not be longer than
                // AllFreqs, because AllFreqs[i] is read for each index.
                if (xyzPoints.Count == 0)
                {
                    List<Point3D> l = null;
                    for (i = 0; i < data.Length; i++)
                    {
                        l = new List<Point3D>();
                        l.Add(new Point3D((double)ts, (double)AllFreqs[i], data[i]));
                        xyzPoints.Add(l);
                    }
                }
                else
                {
                    // Trims the oldest points so the list length equals XDataCount after the
                    // append. With XDataCount 50 and 50 points, rmCount 0 removes 1, leaving 49,
                    // then 50. With 52 points it removes 3.
                    int rmCount = xyzPoints[0].Count - CurrentChart.XDataCount;
                    if (rmCount >= 0)
                    {
                        xyzPoints.ForEach((F) => F.RemoveRange(0, rmCount + 1));
                    }
                    // Later columns index the existing lists, so data must be no longer than the
                    // first column's data.
                    for (i = 0; i < data.Length; i++)
                    {
                        xyzPoints[i].Add(new Point3D((double)ts, (double)AllFreqs[i], data[i]));
                    }
                }
                // Without the refresh flag the column is only accumulated.
                if (!isNeedRefreshChat)
                    return;

                // The XYZ view receives the possibly dB-converted or Y-scaled cloud points,
                // blocking until the dispatcher thread has applied them.
                if (m_DisplayType == DisplayType.XYZ)
                {
                    this.WinDispatcher.Invoke(
                        new Action(() =>
                        {
                            CurrentChart.UpdateView(GetMultiColorCloudPoint());
                        }), null);
                    return;
                }

                List<float> lstTime;
                List<List<float>> lstlstData;
                List<float> lstFreq;
                // Waterfall rows are built from unrounded export data.
                GetExportData(out lstTime, out lstlstData, out lstFreq, false);
                float[] freqs = lstFreq.ToArray();
                List<ThreeDGraph.FFTData> lstFFT = new List<ThreeDGraph.FFTData>();
                int signalType = ChatSignal.GetSignalType();
                // For types 39 and 184 columns are walked from newest to oldest, and a column
                // whose time was already seen is skipped, so duplicate times keep the newest data.
                // Times [1, 2, 2] keep columns 2 and 0, and the reverse below restores
                // oldest-first order.
                if (signalType == 39 || signalType == 184)
                {
                    List<float> usedTimes = new List<float>();
                    for (int j = lstTime.Count - 1; j >= 0; j--)
                    {
                        if (usedTimes.Contains(lstTime[j]))
                            continue;
                        usedTimes.Add(lstTime[j]);
                        List<float> zData = new List<float>();
                        for (int k = 0; k < lstlstData.Count; k++)
                        {
                            // Collects column j across all frequencies, which needs every
                            // frequency list to have the same length.
                            zData.Add(lstlstData[k][j]);
                        }
                        ThreeDGraph.FFTData fft = new ThreeDGraph.FFTData();
                        // RealIndex is paired with xIndexes by position and is left at its default
                        // when fewer entries exist. Analysis mode uses the block index, otherwise
                        // the running index.
                        if (xIndexes.Count > j)
                        {
                            if (m_IsAnalysis)
                                fft.RealIndex = xIndexes[j].m_BlockRealIndex;
                            else
                                fft.RealIndex = xIndexes[j].m_Index;
                        }
                        fft.LineIndex = j;
                        // Every row shares the same freqs array instance.
                        fft.XData = freqs;
                        fft.YData = lstTime[j];
                        fft.ZData = zData.ToArray();
                        lstFFT.Add(fft);
                    }
                    // Rows were collected newest-first, so reversing hands them to the view
                    // oldest-first.
                    lstFFT.Reverse();
                }
                else
                {
                    // All other types send every column in order, duplicate times included.
                    for (int j = 0; j < lstTime.Count; j++)
                    {
                        List<float> zData = new List<float>();
                        for (int k = 0; k < lstlstData.Count; k++)
                        {
                            zData.Add(lstlstData[k][j]);
                        }
                        ThreeDGraph.FFTData fft = new ThreeDGraph.FFTData();
                        if (xIndexes.Count > j)
                        {
                            if (m_IsAnalysis)
                                fft.RealIndex = xIndexes[j].m_BlockRealIndex;
                            else
                                fft.RealIndex = xIndexes[j].m_Index;
                        }
                        fft.LineIndex = j;
                        fft.XData = freqs;
                        fft.YData = lstTime[j];
                        fft.ZData = zData.ToArray();
                        lstFFT.Add(fft);
                    }
                }

                this.WinDispatcher.Invoke(
                    new Action(() =>
                    {
                        // Checked on the dispatcher thread because the view may have been disposed
                        // between building the rows and this call running.
                        if (CurrentChart != null)
                        {
                            CurrentChart.SetData(lstFFT);
                        }                        
                    }), null);
            }
            catch
            { }
        }

        /*<IDL>
         * <MEMBER>Set the designer to run in Blend Simulation mode</MEMBER>
         * </IDL>*/
        public void SetDesigner(bool bDesign)
        {
            if (CurrentChart != null)
            {
                CurrentChart.SetDesigner(bDesign);
            }
        }
        /// <summary>
        /// 利用二进制序列化技术存储
        /// </summary>
        /// <param name="path">存储路径</param>
        public void SaveDataForWord(string path)
        {
            // Saves the raw points, before any dB conversion or Y scaling.
            ObdeVio.Utility.BinarySerialize(path, xyzPoints);
        }
        /// <summary>
        /// 利用二进制序列化技术加载
        /// </summary>
        /// <param name="path">加载路径</param>
        public void LoadDataForWord(string path)
        {
            // A file that does not hold a List<List<Point3D>> makes the `as` cast yield null. The
            // loaded points go to the view raw, without GetMultiColorCloudPoint.
            xyzPoints = ObdeVio.Utility.BinaryDeserialize(path) as List<List<Point3D>>;
            this.WinDispatcher.Invoke(
                    new Action(() =>
                    {
                        CurrentChart.UpdateView(xyzPoints);
                    }), null);
        }
        /// <summary>
        /// Replay position for ShowData, counting how many columns the next call shows.
        /// </summary>
        int cnt = 0;
        public bool ShowData()
        {
            // Each call redraws the first cnt columns and advances cnt. Once cnt passes the column
            // count, it resets and returns true. With 3 columns, calls at cnt 0 to 3 return false
            // and the next returns true. This needs xyzPoints to be non-empty.
            if (cnt > this.xyzPoints[0].Count)
            {
                cnt = 0;
                return true;
            }
            int cut = this.xyzPoints.Count;
            var pds = new List<List<Point3D>>();
            // Reset runs on the calling thread, unlike the UpdateView calls below, which run on
            // WinDispatcher.
            this.CurrentChart.Reset();
            for (int i = 0; i < cut; i++)
            {
                List<Point3D> d = new List<Point3D>();
                d.Add(this.xyzPoints[i][0]);
                pds.Add(d);
            }
            // Starting from the first column, one column is appended per step and the view is
            // redrawn after each step; with cnt 0 or 1 the view is only reset.
            for (int j = 1; j < cnt; j++)
            {
                for (int i = 0; i < cut; i++)
                {
                    pds[i].Add(this.xyzPoints[i][j]);
                }
                this.WinDispatcher.Invoke(
                    new Action(() =>
                    {
                        this.CurrentChart.UpdateView(pds);
                    }), null);
            }
            cnt++;
            return false;
        }
        /*<IDL>
         * <DESC> Set Axis Type Of View </DESC>
         * <VALUE>Input</VALUE>
         * <REMARK> Null
         * </REMARK>
         * </IDL>*/
        public void SetAxisType(ObdeVio.AxisStyle value)
        {
            // Only stores the style; ChangeParam is what pushes it into the view.
            if (ChatAxisType != value)
            {
                this.ChatAxisType = value;
            }
        }
        /*<IDL>
         * <DESC> Get Sample Time/s </DESC>
         * <VALUE>Input</VALUE>
         * <REMARK> Null
         * </REMARK>
         * </IDL>*/
        /// <summary>
        /// 获得采样时间
        /// </summary>
        /// <param name="blockIndex"></param>
        /// <returns></returns>
        public float GetSampleTime(int blockIndex, int analysisBlockSize, float sampleFreq)
        {
            //采样时间：块长度+ N*块长度*(100-百分比)/100 ,除以采样率为秒
            return (float)((analysisBlockSize + (double)blockIndex * analysisBlockSize * (100 - Overlap) / 100.0) / sampleFreq);
        }
        /*<IDL>
         * <DESC> Dispose CurrentView </DESC>
         * <VALUE>Input</VALUE>
         * <REMARK> Null
         * </REMARK>
         * </IDL>*/
        public void Dispose()
        {
            // After this call the members that dereference CurrentChart without a check will
            // throw.
            DisposeCurrentView();
        }

        public void GetHorizonSliceParam(ref double m_HorizonSliceXMin, ref double m_HorizonSliceXMax, ref double m_HorizonSliceYMin, ref double m_HorizonSliceYmax, ref Display.CURSOR m_HorizonSliceCursorPos, ref string m_StatInfo)
        {
            // Without a view the ref arguments keep the values the caller passed in.
            if (CurrentChart != null)
                CurrentChart.GetHorizonSliceParam(ref m_HorizonSliceXMin, ref m_HorizonSliceXMax, ref m_HorizonSliceYMin, ref m_HorizonSliceYmax, ref m_HorizonSliceCursorPos, ref m_StatInfo);
        }

        public void SetHorizonSliceParam(double m_HorizonSliceXMin, double m_HorizonSliceXMax, double m_HorizonSliceYMin, double m_HorizonSliceYmax, Display.CURSOR m_HorizonSliceCursorPos, string m_StatInfo)
        {
            // Without a view the slice settings are dropped.
            if (CurrentChart != null)
                CurrentChart.SetHorizonSliceParam(m_HorizonSliceXMin, m_HorizonSliceXMax, m_HorizonSliceYMin, m_HorizonSliceYmax, m_HorizonSliceCursorPos, m_StatInfo);
        }
    }
}
