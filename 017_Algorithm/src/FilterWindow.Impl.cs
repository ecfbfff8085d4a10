/*
 * Implements a WPF window for editing a filter group. Init stores the group and signal lookup,
 * snapshots the group's parameters and fills the left signal list. It then adds one design control
 * to filterGrid (FIR for design type 0, FFT for 2, IIR otherwise) and sets the title. Checking a
 * signal creates a filter algorithm linked to it, and unchecking deletes that signal's algorithm;
 * both refresh the group and, when link handling is on, let it auto-create the next algorithm.
 * Selecting a signal redesigns its filter and shows its m_FilterUser in pPanel.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Input;
using System.Windows.Forms.Integration;
using System.Windows.Interop;
using System.Windows.Documents;

namespace Algorithm
{
    public partial class FilterWindow : Window,IDisposable,IMath
    {
        /// <summary>
        /// Set by GetDesSignal to the algorithm whose source is the signal selected in the left
        /// list; it stays null when that signal has no algorithm.
        /// </summary>
        public DHAlgorithm m_CurAlgorithm;
        private IIR m_iir;                                                      //无限脉冲滤波器
        private FIR m_fir;                                                      //有限脉冲滤波器
        private FilterFFT m_fft;                                                //FFT滤波器
		private Signal m_curSignal;
        private ILookupSignal m_ilookupSignal;   //查找数据

        private FilterGroup m_filterGroup; //保存的滤波器的组
        /// <summary>
        /// Snapshot of the group's parameters taken in Init; IsNeedSet compares the live parameters
        /// against it.
        /// </summary>
        private FilterAlgParam m_CloneParam;

        private List<int> lstype = new List<int>(); //信号的类型
        /// <summary>
        /// Passed to mathLeftView when the signal list is built, and also gates
        /// DesGroupAutoCreateAlg.
        /// </summary>
        private bool m_IsConsiderLink;

        public FilterWindow()
        {
            InitializeComponent();
            // Dispose removes this handler with a new delegate instance, which works because
            // delegates with the same target and method compare equal.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);
            mathLeftView.gridScale.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Each design control is unsubscribed before it is disposed and then removed from
            // filterGrid; only the control Init created is non-null.
            if (m_iir != null)
            {
                m_iir.updata -= new EventHandler(iir_updata);
                m_iir.Dispose();
                filterGrid.Children.Remove(m_iir);
            }
            if (m_fir != null)
            {
                m_fir.DataUpdate -= new EventHandler(iir_updata);
                m_fir.Dispose();
                filterGrid.Children.Remove(m_fir);
            }
			if (m_fft != null)
			{
				m_fft.Dispose();
				filterGrid.Children.Remove(m_fft);
			}
			
            // wfhost is disposed even for the FFT design, where Init only collapsed it.
            wfhost.Dispose();
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);
            mathLeftView.Dispose();
        }

        /// <summary>
        /// 滤波器初始化，为滤波器窗口做相应的初始化
        /// </summary>
        /// <param name="filterGroup">滤波器组</param>
        /// <param name="_ilookupSignal">查找数据</param>
        /// <param name="iProject">工程</param>
        /// <param name="isConsiderLink">是否考虑关联</param>
        public void Init(Group filterGroup,ILookupSignal _ilookupSignal,IProject iProject, bool isConsiderLink)
        {
            m_IsConsiderLink = isConsiderLink;
            this.m_ilookupSignal = _ilookupSignal;
            m_filterGroup = filterGroup as FilterGroup;
            // The clone is taken before InitLoad and ShowOutText run DesignFilter, so it holds the
            // parameters as they were when the window opened.
            m_CloneParam = m_filterGroup.m_AlgParam.Clone();
            // InitLoad already ends with ShowOutText, and both calls run before a design control
            // exists, so GetDesSignal cannot yet pass a rank to an IIR control on the first Init.
            InitLoad();
            ShowOutText();

            // Design type 0 builds the FIR control and 2 builds the FFT control; any other value
            // builds the IIR control. Only FFT hides txtFeature and wfhost.
            switch (m_filterGroup.GetDesignType())
            {
                case (0):
                    txtFeature.Visibility = Visibility.Visible;
                    wfhost.Visibility = Visibility.Visible;
                    m_fir = new FIR();
                    m_fir.DataUpdate += new EventHandler(iir_updata);
                    m_fir.SetGroup(m_filterGroup);
                    filterGrid.Children.Add(m_fir);
                    break;
                case (2):
                    txtFeature.Visibility = Visibility.Collapsed;
                    wfhost.Visibility = Visibility.Collapsed;
                    m_fft = new FilterFFT();
                    m_fft.SetGroup(m_filterGroup);
                    filterGrid.Children.Add(m_fft);
                    break;
                default:
                    txtFeature.Visibility = Visibility.Visible;
                    wfhost.Visibility = Visibility.Visible;
                    m_iir = new IIR();
                    m_iir.updata += new EventHandler(iir_updata);
                    m_iir.SetGroup(m_filterGroup);
                    // The IIR control gets a back-reference to this window, which the other two
                    // controls do not receive.
                    m_iir.m_Window = this;
                    filterGrid.Children.Add(m_iir);
                    break;
            }

            if (m_filterGroup == null) return;
            // Only types 0, 1 and 2 set a title; for any other type the title text is left as it
            // was.
            switch (m_filterGroup.GetDesignType())
            {
                case (0):
                    tbTitle.Text = ObdeVio.MultiLanguage.GetText(5445);
                    break;
                case (1):
                    tbTitle.Text = ObdeVio.MultiLanguage.GetText(5444);
                    break;
                case (2):
                    tbTitle.Text = ObdeVio.MultiLanguage.GetText(5441);
                    break;
            }
        }

        /// <summary>
        /// Both the FIR DataUpdate event and the IIR updata event are routed here so pPanel redraws
        /// after a design change.
        /// </summary>
        private void iir_updata(object sender , EventArgs e )
        {            
                 pPanel.MyRefresh();
        }
        private void m_filterGroup_Piant(object sender, EventArgs e)
        {            
            // Shows the group's own m_FilterUser rather than the selected algorithm's.
            pPanel.SetFilterUser (m_filterGroup.m_FilterUser);
        }

        //获得滤波器算法的目的信号
        private Signal GetDesSignal()
        {
            // Both fields are cleared first, so a signal without an algorithm leaves them null
            // instead of keeping the previous selection.
            m_curSignal = null;
            m_CurAlgorithm = null;
            Signal source = mathLeftView.GetListBoxCurrentSelectSignal();
            m_CurAlgorithm = m_filterGroup.FindAlgBaseSourceSignal(source);
            if (m_CurAlgorithm != null)
            {
                if (m_CurAlgorithm.DesSignals != null)
                {
                    if (m_CurAlgorithm.DesSignals.Count > 0)
                    {
                        // Only the first destination signal is used; an empty list leaves
                        // m_curSignal null.
                        m_curSignal = m_CurAlgorithm.DesSignals[0];
                    }
                }
            }
            // When the IIR control is shown, its rank follows m_nKsection of the selected filter
            // algorithm.
            if (m_iir != null)
            {
                FilterAlgorithm filterAlgorithm = m_CurAlgorithm as FilterAlgorithm;
                if(filterAlgorithm != null )
                {
                    m_iir.SetRank(filterAlgorithm.m_FilterUser.m_nKsection );
                }
            }
         
            return m_curSignal;
        }

        //显示滤波器算法的参数
        private void ShowOutText()
        {
            GetDesSignal();
            // The filter is redesigned on each selection before its user data goes to pPanel; any
            // other algorithm type, or none, clears the panel with null.
            if (m_CurAlgorithm is FilterAlgorithm)
            {
                  (m_CurAlgorithm as FilterAlgorithm ).DesignFilter();               
                 pPanel.SetFilterUser(((FilterAlgorithm)m_CurAlgorithm).m_FilterUser);                

            }
            else
            {
                pPanel.SetFilterUser(null);
            }
            mathLeftView.ChangeSignal();
            mathLeftView.Refresh();
        }

		/// <summary>
		/// 滤波器初始化 主要是 获取数据的数目 和 信号 
		/// </summary>
        private void InitLoad()
        {
            // The validator gets a delegate to GetDesSignal so it can resolve the current
            // destination signal through this window.
            SignalValidation signalValidation = new SignalValidation(m_filterGroup);
            signalValidation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);
            lstype.Clear();
            lstype.Add(0);
            lstype.Add(1);
            lstype.Add(2);
            lstype.Add(4);
            lstype.Add(5);
            mathLeftView.InitSignals(m_filterGroup, m_ilookupSignal, signalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
            mathLeftView.SignalClick += new RoutedEventHandler(cb_Click);
            mathLeftView.SignalChecked += new RoutedEventHandler(cb_Checked);
            mathLeftView.SignalUnchecked += new RoutedEventHandler(cb_Unchecked);
            ShowOutText();
        }

        private void cb_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowOutText();
        }

        /// <summary>
        /// 取消选中信号
        /// </summary>
        private void cb_Unchecked(object sender ,System.Windows.RoutedEventArgs e)
        {
            CheckBox checkedCb = e.OriginalSource as CheckBox;
            // The cast throws if a checkbox's Tag holds anything other than a Signal.
            Signal source = (Signal)checkedCb.Tag;  //每个CheckBox与Signal有匹配,用Tag属性对应           
            DHAlgorithm alg = m_filterGroup.FindAlgBaseSourceSignal(source);
            // The algorithm is deleted before the group is refreshed and the panel redrawn, so
            // neither shows the removed filter.
            m_filterGroup.DeleteAlgorithm(alg);//滤波器算法删除
            UpdateParent();                    //刷新滤波器属性列表的内容
            ShowOutText();
            DesGroupAutoCreateAlg();
        }
   /// <summary>
        /// 选中信号
        /// </summary>               
        private void cb_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
                  CheckBox checkedCb = e.OriginalSource as CheckBox;
                  Signal source = (Signal)checkedCb.Tag;  //每个CheckBox与Signal有匹配,用Tag属性对应          
                  // If the created algorithm is not a FilterAlgorithm, nothing is linked, but the
                  // group refresh and auto-creation below still run.
                  FilterAlgorithm filterAlgorithm = m_filterGroup.CreateDHAlgorithm(8) as FilterAlgorithm;
                  if (filterAlgorithm != null)
                  {                                              
                        filterAlgorithm.LinkSignal(new Signal[] { source });  //建立联系
                  } 
                  UpdateParent();   //刷新滤波器属性列表的内容
                  DesGroupAutoCreateAlg();                   
        }

        /// <summary>
        /// 编辑基础属性事件处理器
        /// </summary>
        private void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only from the top 20 pixels across the window's width, so clicks
            // elsewhere reach the controls.
            Rect titleBar = new Rect(0, 0, this.Width, 20);
            if (titleBar.Contains(e.GetPosition(this)))
                this.DragMove();
        }

        /// <summary>
        /// 设置上级参数记录
        /// </summary>
        private void UpdateParent()
        {
            if (m_filterGroup != null)
            {
                m_filterGroup.UpdateGroup();
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //一旦滤波器在放进去之后为滤波器自动在大组里创建下一个算法
        private void DesGroupAutoCreateAlg()
        {
            // Auto-creation in the larger group runs only when link handling was requested in Init
            // and a group is present.
            if (!m_IsConsiderLink) return;
            if (m_filterGroup == null) return;
            m_filterGroup.DesGroupAutoCreateAlg();
        }

        public void SetInputSignal(Signal sourceSignal)
        {
            mathLeftView.SetInputSignal(sourceSignal);
        }

        public void SetGroupParam()
        {
            // Writes a copy of the current parameters to a static field, which every FilterGroup
            // shares.
            FilterGroup.m_StaticParam = m_filterGroup.m_AlgParam.Clone();
        }
        public bool IsNeedSet()
        {
            bool isneed = false;
            // Returns false when there is no snapshot or no group, and true only when IsSameParam
            // reports that the live parameters differ from the snapshot.
            if (m_CloneParam == null || m_filterGroup == null)
            {
                isneed = false;
            }
            else if (m_CloneParam.IsSameParam(m_filterGroup.m_AlgParam) == false)
            {
                isneed = true;
            }
            return isneed;
        }

    }
}
