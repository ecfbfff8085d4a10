/*
 * Holds shafting sampling settings in two bindable objects and provides the code-behind for the
 * StatParamView control. Each holder pairs a backing field with a property that raises
 * PropertyChanged, under its own name, only when a different value is assigned.
 * SampleCapabilityParam starts with a cycle time of 8 and a minimum step time of 10.
 * WholeCycleSampleParam keeps a resample count as text, its list of choices and a cycle of 8.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using Algorithm;
using System.ComponentModel;
using System.Timers;


namespace ParamSetup
{
    public class SampleCapabilityParam : INotifyPropertyChanged
    {
        /// <summary>
        /// A plain field, so assigning it raises no change notification; bound text has to go
        /// through TxShaftType.
        /// </summary>
        public SHAFT_TYPE ShaftType;

        string _TxShaftType;
        public string TxShaftType
        {
            get { return _TxShaftType; }
            set { if (_TxShaftType != value) { _TxShaftType = value; OnPropertyChanged("TxShaftType"); } }
        }

        //轴系处理周期
        int _cycleTime = 8;
        public int CycleTime
        {
            get { return _cycleTime; }
            set { if (_cycleTime != value) { _cycleTime = value; OnPropertyChanged("CycleTime"); } }
        }
        //检测分析转速台阶最小稳定时间
        int _minSampleTime = 10;
        public int MinSampleTime
        {
            get { return _minSampleTime; }
            set { if (_minSampleTime != value) { _minSampleTime = value; OnPropertyChanged("MinSampleTime"); } }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no subscribers the null check skips raising, so values set before any binding
        /// attaches are silent.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// Having no access modifier, this holder is internal to the assembly, unlike
    /// SampleCapabilityParam.
    /// </summary>
    class WholeCycleSampleParam : INotifyPropertyChanged
    {
        public SHAFT_TYPE ShaftType;

        string _TxShaftType;
        public string TxShaftType
        {
            get { return _TxShaftType; }
            set { if (_TxShaftType != value) { _TxShaftType = value; OnPropertyChanged("TxShaftType"); } }
        }
        string _nReSamplePoints;    //重采样倍数
        public string ReSamplePoints
        {
            get { return _nReSamplePoints; }
            set { if (_nReSamplePoints != value) { _nReSamplePoints = value; OnPropertyChanged("ReSamplePoints"); } }
        }

        List<string> _nReSamplePointsList;
        public List<string> ReSamplePointsList
        {
            get { return _nReSamplePointsList; }
            // The comparison is by reference: adding to or editing the current list, or assigning
            // the same instance again, raises nothing; only a different list object notifies.
            set { if (_nReSamplePointsList != value) { _nReSamplePointsList = value; OnPropertyChanged("ReSamplePointsList"); } }
        }

        //轴系处理周期
        int _nReSampleCycle = 8;
        public int ReSampleCycle
        {
            get { return _nReSampleCycle; }
            set { if (_nReSampleCycle != value) { _nReSampleCycle = value; OnPropertyChanged("ReSampleCycle"); } }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
    /// <summary>
    /// StatParamView.xaml 的交互逻辑
    /// </summary>
    public partial class StatParamView : UserControl
    {
        public StatParamView()
        {
            InitializeComponent();
        }
    }
}
