/*
 * Edits an over-limit group: three threshold layers, each with a value and a colour, plus an
 * advance sample time, and a signal list where checking a signal creates an algorithm linked to it
 * and unchecking deletes that algorithm. Init must run before use. It stores the group, detaches
 * old handlers, loads the controls from the group, builds the signal list, shows the current
 * output signal, and only then attaches handlers. CurDesSignal follows the first destination
 * signal of the selected source's algorithm and keeps a change subscription to it, so the colour
 * block tracks that signal. Dispose detaches everything again.
 */
using System;
using System.Linq;
using FenbeVel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObdeVio;
using System.Windows.Media;

namespace Algorithm
{
    /// <summary>
    /// OverLimitWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OverLimitWindow : Window, IDisposable, IMath
    {
       
        /// <summary>
        /// 超限模块
        /// </summary>
        private OverLimitGroup m_OverLimitGroup;

        /// <summary>
        /// Signal source handed to the left signal view when InitSignal builds its list.
        /// </summary>
        private ILookupSignal m_LookupSignal;

        private Signal curDesSignal;
        /// <summary>
        /// Output signal of the algorithm behind the selected source signal. The setter moves the
        /// EventBaseChanged subscription from the old signal to the new one, so only the current
        /// signal calls back into this window.
        /// </summary>
        private Signal CurDesSignal {

            get
            {
                return curDesSignal;
            }
            set
            {
               
                if (curDesSignal != null)
                {

                    curDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
                }
                curDesSignal = value;
                if (curDesSignal != null)
                {

                    curDesSignal.EventBaseChanged += EventSignalInfoChangeByOtherPath;
                }
            }
        
        }
        /// <summary>
        /// When false, DesGroupAutoCreateAlg returns at once after each check or uncheck.
        /// </summary>
        private bool m_IsConsiderLink;

        /// <summary>
        /// 初始化窗口的相关内容
        /// </summary>
        public void Init(Group group, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {

            m_OverLimitGroup = group as OverLimitGroup;
            m_LookupSignal = ilookupSignal;
            m_IsConsiderLink = isConsiderLink;

            // Detaching first stops a repeated Init from adding handlers twice. It also means
            // InitUI below fills the controls while no ValueChanged handler is attached, so loaded
            // values are not written straight back into the group.
            RemoveEvent();

            InitUI();

            InitSignal();

            ShowOutPut();

            AddEvent();

        }

        private void InitSignal()
        {
            SignalValidation signalValidation = new SignalValidation(m_OverLimitGroup);
            // The validation gets a delegate rather than a signal, so it obtains the output of
            // whatever is selected at the moment it runs.
            signalValidation.m_GetDesSignal = GetDesSignal;
            mathLeftView.InitSignals(m_OverLimitGroup, m_LookupSignal, signalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);


        }

        private Signal GetDesSignal()
        {
            Signal ts = mathLeftView.GetListBoxCurrentSelectSignal();

            // Finds the algorithm whose source is the selected signal. No algorithm, or a null or
            // empty DesSignals list, gives null; otherwise the first destination is taken.
            // Assigning through CurDesSignal also re-targets the change subscription.
            DHAlgorithm outLimit = this.m_OverLimitGroup.FindAlgBaseSourceSignal(ts);


            if (outLimit != null)
            {

                if (outLimit.DesSignals == null || outLimit.DesSignals.Count <= 0)
                {
                    CurDesSignal = null;
                }
                else
                {
                    CurDesSignal = outLimit.DesSignals[0];
                }
            }
            else
                CurDesSignal = null;


            return CurDesSignal;



        }

        /// <summary>
        /// Recomputes CurDesSignal before refreshing, so the left view reflects the current
        /// selection; runs after every click, check and uncheck.
        /// </summary>
        private void ShowOutPut()
        {

            GetDesSignal();
            mathLeftView.Refresh();


        }

       

        #region UI界面相关的操作

        /// <summary>
        /// 获得等级，方便代码重用
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private int GetLevel(FrameworkElement element)
        {
            // Tag text is converted with ToInt and the number picks the layer, so a NumericBox and
            // a Label with the same Tag share one layer. For example, with Tag "2" on both,
            // GetKeyValue(2) and GetColor(2) feed those two controls.
            return (element.Tag.ToString()).ToInt();
        }

        /// <summary>
        /// 初始化UI
        /// </summary>
        void InitUI()
        {
            //时间提前
            nbAdvanceSampleTime.Value = m_OverLimitGroup.GetAdvanceSampleTime().ToDouble();

            //第一层
            nbFirst.Value = m_OverLimitGroup.GetKeyValue(GetLevel(nbFirst)).ToDouble();
            lbFirst.Background = ElriTix.GetColorBrush(m_OverLimitGroup.GetColor(GetLevel(lbFirst)));

            //第二层
            nbSecond.Value = m_OverLimitGroup.GetKeyValue(GetLevel(nbSecond)).ToDouble();

            lbSecond.Background = ElriTix.GetColorBrush(m_OverLimitGroup.GetColor(GetLevel(lbSecond)));

            //第三层
            nbThird.Value = m_OverLimitGroup.GetKeyValue(GetLevel(nbThird)).ToDouble();
            lbThird.Background = ElriTix.GetColorBrush(m_OverLimitGroup.GetColor(GetLevel(lbThird)));

        }

        /// <summary>
        /// 添加UI事件
        /// </summary>
        private void AddUIEvent()
        {
            nbAdvanceSampleTime.ValueChanged += nbAdvanceSampleTime_ValueChanged;
            //第一层
            nbFirst.ValueChanged += KeyValueChanged;

            //第二层
            nbSecond.ValueChanged += KeyValueChanged;

            //第三层
            nbThird.ValueChanged += KeyValueChanged;

            lbFirst.MouseLeftButtonDown += ColorMouseLeftButtonDown;
            lbSecond.MouseLeftButtonDown += ColorMouseLeftButtonDown;
            lbThird.MouseLeftButtonDown += ColorMouseLeftButtonDown;
        }

        private void nbAdvanceSampleTime_ValueChanged(object sender, RoutedEventArgs e)
        {
            double val;

            val = nbAdvanceSampleTime.Value;
            // Values outside 0 to 10 are dropped without touching the group. For example, 12.5
            // leaves the stored advance time unchanged while the box still shows 12.5. Values in
            // range are narrowed to float.
            if (val < 0)
                return;
            if (val > 10)
                return;

            m_OverLimitGroup.SetAdvanceSampleTime((float)val);
        }

        /// <summary>
        /// 超限参数设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyValueChanged(object sender, RoutedEventArgs e)
        {
            NumericBox nb = sender as NumericBox;
            // One handler serves all three layer boxes; the sender's Tag selects which layer's key
            // value is set.
            m_OverLimitGroup.SetKeyValue(GetLevel(nb), (float)nb.Value);

        }

        /// <summary>
        /// 设置颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Label lb = sender as Label;
            int color = 0;
            // color starts at 0 and is filled through ref. A null brush leaves both the group and
            // the label unchanged; otherwise the returned colour is stored for the label's layer
            // and the brush is painted on the label.
            SolidColorBrush scb = ElriTix.GetColorBrush(ref color, lb.Background);
            if (scb != null)
            {

                m_OverLimitGroup.SetColor(GetLevel(lb), color);
                lb.Background = scb;
            }

        }

        #endregion

        #region 事件相关
        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {

            this.AddUIEvent();

            this.AddMathLeftViewEvent();
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            this.RemoveUIEvent();

            this.RemoveMathLeftViewEvent();
        }

        private void AddMathLeftViewEvent()
        {
            mathLeftView.SignalChecked += mathLeftView_SignalChecked;
            mathLeftView.SignalUnchecked += mathLeftView_SignalUnchecked;
            mathLeftView.SignalClick += mathLeftView_SignalClick;
        }

        private void RemoveMathLeftViewEvent()
        {
            mathLeftView.SignalChecked -= mathLeftView_SignalChecked;
            mathLeftView.SignalUnchecked -= mathLeftView_SignalUnchecked;
            mathLeftView.SignalClick -= mathLeftView_SignalClick;
        }

        private void RemoveUIEvent()
        {
            //第一层

            nbFirst.ValueChanged -= KeyValueChanged;

            //第二层

            nbSecond.ValueChanged -= KeyValueChanged;

            //第三层

            nbThird.ValueChanged -= KeyValueChanged;


            lbFirst.MouseLeftButtonDown -= ColorMouseLeftButtonDown;

            lbSecond.MouseLeftButtonDown -= ColorMouseLeftButtonDown;

            lbThird.MouseLeftButtonDown -= ColorMouseLeftButtonDown;
            nbAdvanceSampleTime.ValueChanged -= nbAdvanceSampleTime_ValueChanged;

        }

        void mathLeftView_SignalClick(object sender, RoutedEventArgs e)
        {

            this.ShowOutPut();

        }

        void mathLeftView_SignalUnchecked(object sender, RoutedEventArgs e)
        {
            // The checkbox Tag carries its Signal, and the algorithm built on that signal is
            // deleted. Then the output view, the group and, when linking is considered, the linked
            // group are brought up to date in that order.
            Signal ts = (e.OriginalSource as CheckBox).Tag as Signal;
            DHAlgorithm outLimit = this.m_OverLimitGroup.FindAlgBaseSourceSignal(ts);

            m_OverLimitGroup.DeleteAlgorithm(outLimit);

            this.ShowOutPut();
            m_OverLimitGroup.UpdateGroup();

            this.DesGroupAutoCreateAlg();
        }

        void mathLeftView_SignalChecked(object sender, RoutedEventArgs e)
        {
            Signal ts = (e.Source as CheckBox).Tag as Signal;
            
            // A new algorithm is created and, only if creation returned one, linked to the checked
            // signal alone. The refresh steps after it run in either case.
            OverLimitAlgorithm overLimit = m_OverLimitGroup.CreateOverLimitAlgorithm();            

            if (overLimit != null)
            {
                overLimit.LinkSignal(new Signal[] { ts });
            }

            this.ShowOutPut();
            m_OverLimitGroup.UpdateGroup();

            this.DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 换成的信号的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {

            // Repaints the left view's colour block with the colour of the signal that raised the
            // change, which is the current output signal while subscribed.
            mathLeftView.ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(e.datachangesignal.GetColor());

        }

        #endregion
        

        /// <summary>
        /// 鼠标拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only presses within the top 20 units of the window start a drag. A press at y=15
            // moves the window; one at y=25 does nothing.
            Rect titebarRect = new Rect(0, 0, this.Width, 20);
            if (titebarRect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 窗体关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public void Dispose()
        {
            mathLeftView.Dispose();
            this.MouseLeftButtonDown -= FallWindow_MouseLeftButtonDown;

            // Detaches the output signal directly instead of through CurDesSignal, so the field
            // keeps its value.
            if (curDesSignal != null)
            {
                curDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;

            }

            this.RemoveEvent();

        }

        /// <summary>
        /// 创建超限组算法
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            if ((!m_IsConsiderLink) || m_OverLimitGroup == null)
            {
                return;
            }

            m_OverLimitGroup.DesGroupAutoCreateAlg();
        }

        public void SetInputSignal(Signal sourceSignal)
        {


            // Forwards the source signal to the left view; the window itself keeps no reference to
            // it.
            this.mathLeftView.SetInputSignal(sourceSignal);



        }





        public void SetGroupParam()
        {
        }

        /// <summary>
        /// 是否自动创建超限时间组
        /// </summary>
        /// <returns></returns>
        public bool IsNeedSet()
        {
            return false;
        }
    }
}
