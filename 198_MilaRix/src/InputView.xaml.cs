/*
 * Lets the user pick input signals in a checklist window and hands the picks back as Signal
 * objects. The caller first fills the list with one of the InitSignal overloads. btnOK_Click then
 * copies each checked row into lstInputSignals, and AddSignals afterwards turns those rows into
 * signals. The check-all box flips every row at once. The remaining classes are bindable rows and
 * plain data holders: a nested head, case and frame tree whose frames carry WpfAddTargetParam
 * rows, a four-float point, graph text and array data, and a named angle and value pair.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using Algorithm;
using ObdeVio;

namespace MilaRix
{
	public partial class InputView : Window
	{
		/// <summary>
		/// Builds its own TPAManagerParam and takes lstInputSignals from that object's input list.
		/// The grid is bound to an empty observable collection, so rows that InitSignal adds later
		/// appear in InputCheckList as they are added.
		/// </summary>
		public InputView()
		{
			this.InitializeComponent();

            m_TPAManagerParam = new TPAManagerParam();
            lstInputSignals = m_TPAManagerParam.m_lstInputSignals;//虚拟响应信息
            m_ListInputSignalParam = new System.Collections.ObjectModel.ObservableCollection<WpfInputSignalParam>();
            InputCheckList.ItemsSource = m_ListInputSignalParam;
        }

        private TPAManagerParam m_TPAManagerParam;
		public List<WpfInputSignalParam> lstInputSignals;
		private ObservableCollection<WpfInputSignalParam> m_ListInputSignalParam;
        /// <summary>
        /// Removes every signal already used by a target row from the caller's own lst, so the
        /// caller's list is changed too. It then adds one unchecked row for each signal left. Rows
        /// are appended to the current rows, so a second call adds more rows.
        /// </summary>
        public void InitSignal(List<Signal> lst ,ObservableCollection<WpfAddTargetParam> lstparam)
        {
            if (lstparam.Count > 0)
            {
                foreach (var m_param in lstparam)
                {
                    // List.Remove drops only the first equal entry and does nothing if the signal
                    // is absent.
                    lst.Remove(m_param.Signal);
                }
            }
            foreach (var s in lst)
            {
                var m_params = new WpfInputSignalParam();
                m_params.Signal = s;
                m_params.IsChecked = false;
                // Display names come from ShowSignalName, called with false as its second
                // argument.
                m_params.SignalName = m_TPAManagerParam.ShowSignalName(s,false);
                m_ListInputSignalParam.Add(m_params);
            }
        }

        /// <summary>
        /// Works like the first overload, but it also drops signals listed under direction frames.
        /// Row names are built from dict and from each signal's first source signal rather than
        /// from ShowSignalName.
        /// </summary>
        public void InitSignal(List<Signal> lst, ObservableCollection<WpfAddTargetParam> lstparam,List<Headparam> m_Headparam,Dictionary<Signal,string> dict)
        {
            if (lstparam.Count > 0)
            {
                foreach (var m_param in lstparam)
                {
                    lst.Remove(m_param.Signal);
                }
            }
            List<WpfAddTargetParam> List_DirectionSignals = new List<WpfAddTargetParam>();

            List_DirectionSignals = DirectionSignals(m_Headparam);

            if (List_DirectionSignals.Count > 0)
            {
                foreach (var m_param in List_DirectionSignals)
                {
                    lst.Remove(m_param.Signal);
                }
            }

            string name;

            foreach (var s in lst)
            {
                var m_params = new WpfInputSignalParam();
                m_params.Signal = s;
                m_params.IsChecked = false;

                // If s is not in dict, name is null, and the concatenation below treats it as an
                // empty string, so the label starts with "-".
                dict.TryGetValue(s, out name);

                // Each remaining signal must have at least one source signal, because index 0 is
                // read without a check.
                var soucresignals = s.GetSourceSignals();

                // For example, with dict giving "P1" and a first source named "A", the label is
                // "P1-A-", then the text ModalParam.GetDir returns for that direction and 0, then
                // "-FFT".
                m_params.SignalName = name + "-" + soucresignals[0].GetName() + "-" + ModalParam.GetDir(soucresignals[0].GetDirection(), 0) + "-FFT";
               
                m_ListInputSignalParam.Add(m_params);
            }
        }


        /// <summary>
        /// Walks heads, then their cases, then their frames, and collects every row of each frame
        /// whose direction frame name is set. A null head list gives an empty result. The inner
        /// lists are read without null checks.
        /// </summary>
        private List<WpfAddTargetParam> DirectionSignals(List<Headparam> m_Headparam)
        {
            List<WpfAddTargetParam> DirectionSignals = new List<WpfAddTargetParam>();

            if (m_Headparam != null)
            {
                foreach (var m_HeadParams in m_Headparam)
                {
                    foreach (var m_HeadGongKuangParam in m_HeadParams.m_ListHeadGongKuangs)
                    {
                        foreach (var m_HeadFrame in m_HeadGongKuangParam.m_ListHeadFrame)
                        {
                            // Only a null name skips a frame; an empty string still counts as a
                            // direction frame.
                            if (m_HeadFrame.m_DirectionHeadFrameName != null)
                            {
                                foreach (var m_bars in m_HeadFrame.m_datagridParam)
                                {
                                    DirectionSignals.Add(m_bars);
                                }
                            }
                        }
                    }
                }
            }
            return DirectionSignals;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Appends the checked rows to lstInputSignals without clearing it first, so rows picked in
        /// earlier OK clicks stay in it. Closing through btnClose_Click leaves the list as it was.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in m_ListInputSignalParam)
            {
                if (item.IsChecked)
                { 
                    lstInputSignals.Add(item);//虚拟响应信息
                }
            }
            Close();  
        }

        /// <summary>
        /// With isdirection set, more than three picked rows show a message and return an empty
        /// list. For example, four rows give no signals and three rows give three. Without the flag
        /// every picked row is returned in order.
        /// </summary>
        public List<Signal> AddSignals(bool isdirection)
        {
            List<Signal> inputsignal = new List<Signal>();
            if (isdirection && lstInputSignals.Count > 3)
            {
               MessageBox.Show(MultiLanguage.GetText(50074));
               return inputsignal;
            }
            foreach (var item in lstInputSignals)
            {
                inputsignal.Add(item.Signal);
            }
            return inputsignal;
        }

        private bool isAllChecked;//全部选中标记

        public bool IsAllChecked
		{
			get { return isAllChecked; }
			// Raises the change event only when the value really changes, so setting the same
			// value twice raises no second event.
			set
			{
                if (isAllChecked != value)
                {
                    isAllChecked = value;
                    OnPropertyChanged("IsAllChecked");
                }
            }
		}

        //点击checkbox
        private void checkAll_Click(object sender, RoutedEventArgs e)
        {
            // Chooses the new state from IsAllChecked and not from the checkbox's own state. If
            // single rows were ticked by hand, the first click still sets them all to checked.
            if (!IsAllChecked)
            {
                foreach (var item in m_ListInputSignalParam)
                {
                    item.IsChecked = true;//全部选中   
                }
                IsAllChecked = true;

            }else
            {
                foreach (var item in m_ListInputSignalParam)
                {
                    item.IsChecked = false;
                }
                IsAllChecked = false;

            }
        }

        #region 实现属性的绑定

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PropertyChanged is read and then invoked as two separate steps.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion 实现属性的绑定

    }
	/// <summary>
	/// A bindable row holding a target signal and its display texts; the Signal property is the one
	/// DirectionSignals and InitSignal compare against.
	/// </summary>
	public class WpfAddTargetParam : System.ComponentModel.INotifyPropertyChanged
    {
        public string ChannelName { get; set; }
        public string ChannelDetail { get; set; }
        private Signal _Signal;
        public Signal Signal
        {
            get { return _Signal; }
            // Assigning Signal also refreshes ChannelDetail from the new signal, so the value must
            // be non-null. Neither property raises a change event.
            set 
            { 
                _Signal = value;            
                ChannelDetail = _Signal.GetSignalDetail();      
            }
        }
        private string m_referenceinfo;//参考量

        public string ReferenceInfo
        {
            get { return m_referenceinfo; }
            // This and the following notifying setters raise the event on every assignment, even
            // when the value is the same.
            set { m_referenceinfo = value; OnPropertyChanged("ReferenceInfo");}
        }
        private string m_measure;//测点
        public string Measure
        {
            get { return m_measure; }
            set { m_measure = value; OnPropertyChanged("Measure"); }
        }
        private string m_unit;//单位
        public string Unit
        {
            get { return m_unit; }
            set { m_unit = value; OnPropertyChanged("Unit");}
        }
        private string m_direction;//方向

        public string Direction
        {
            get { return m_direction; }
            set { m_direction = value; OnPropertyChanged("Direction"); }
        }
        private string m_pingxiang;//模态方向信息，展示用

        public string PingXiang
        {
            get { return m_pingxiang; }
            set { m_pingxiang = value; OnPropertyChanged("PingXiang"); }
        }
        public Signal PingXiangSignal { get; set; }

        public string LoadName { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null) {
				PropertyChanged (this, new PropertyChangedEventArgs(name));
			}
		}
	}

    /// <summary>
    /// The top of the tree that DirectionSignals walks: a head holds cases, and each case holds
    /// frames with their row lists.
    /// </summary>
    public class Headparam
    {
        public List<HeadLisGongKuangParam> m_ListHeadGongKuangs {get;set;}
        public string m_targetHeadName {get;set;}//目标头模型的名字
    }
    public class HeadLisGongKuangParam
    {
        public string m_HeadGongKuangName{get;set;}
        public List<HeadListFrame> m_ListHeadFrame{get;set;}
        public List<GuanXiDataParam> m_GuanXiDataParam { get; set; }
        public List<GuanXiResult> m_GuanXiResult{get;set;}
    }
    public class HeadListFrame
    {
        public string m_HeadFrameName{get;set;}
        public string m_DirectionHeadFrameName { get; set; }
        public List<WpfAddTargetParam> m_datagridParam{get;set;}
    }

    public class Point3
	{
		public float X;
		public float Y;
		public float Z;
		/// <summary>
		/// W is 1.0 unless the four-argument constructor sets it.
		/// </summary>
		public float W = 1.0f;

		public Point3()
		{ }

		public Point3(float x, float y, float z,float w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}
	}

    public  class WpfLeftGraphParam : System.ComponentModel.INotifyPropertyChanged
    { 
        private string m_frequency;
        /// <summary>
        /// The event name must match the property name "m_FrequencyValue" exactly for a binding to
        /// refresh.
        /// </summary>
        public string m_FrequencyValue
        {
            get { return m_frequency; }
            set 
            {
                m_frequency = value;
                OnPropertyChanged("m_FrequencyValue");
            }
        }

        private string m_pathData;
        public string PathDataName
        {
            get { return m_pathData; }
            set
            {
                m_pathData = value;
                OnPropertyChanged("PathDataName");
            }
        }

        private string m_resultData;
        public string ResultData
        {
            get { return m_resultData; }
            set
            {
                m_resultData = value;
                OnPropertyChanged("ResultData");
            }
        }

        private string m_xiangweiData;
        public string XiangWeiData
        {
            get { return m_xiangweiData; }
            set
            {
                m_xiangweiData = value;
                OnPropertyChanged("XiangWeiData");
            }
        }

        private string m_inspiritData;
        public string InspiritData
        {
            get { return m_inspiritData; }
            set
            {
                m_inspiritData = value;
                OnPropertyChanged("InspiritData");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
    /// <summary>
    /// Holds raw arrays and scalars with no checks; nothing here makes the arrays share a length.
    /// </summary>
    public class TPAGraphData
    {
        public float[] xDatas;
        public float[] yDatas;
        public float[] xiangweiData;
        public float[] xiangweiAngle;
        public float[] InspireData;
        public string m_Name;
        public float m_Frequency;
        //分析量信息 线数  
        public int m_SpecLines;

    }

    public class ShiLiangData
    {
        /// <summary>
        /// The name starts as an empty string rather than null, while both numbers start at zero.
        /// </summary>
        public string m_Name = "";
        public double m_Angle;
        public double m_rData;
    }
}
