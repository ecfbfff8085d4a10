/*
 * A WPF dialog for a notch filter group: it clones the group's parameters, lists the notch
 * frequencies in a data grid, and writes edits to the frequency count or values into both the
 * clone and the group. The signal list view raises check, uncheck and click events. Checking a
 * signal creates a filter algorithm linked to it, unchecking deletes that signal's algorithm, and
 * clicking redraws. After a change, ShowOutText finds the algorithm for the selected signal,
 * redesigns its filter and passes the result to the plot panel. Init must run first, because every
 * handler reads the group and the clone it sets.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PreviewControl;
using System.Windows.Input;
namespace Algorithm
{
    /// <summary>
    /// 陷波滤波器窗体
    /// </summary>
    public partial class FallFilterWindow : Window, IMath, IDisposable
    {
        #region 变量

        #region 公共变量
        /// <summary>
        /// Algorithm whose source is the signal selected in the list view; GetDesSignal sets it and
        /// sets it to null when that signal has no algorithm.
        /// </summary>
        public DHAlgorithm m_CurAlgorithm = null;
        /// <summary>
        /// First destination signal of m_CurAlgorithm, or null when there is no algorithm or its
        /// destination list is null or empty.
        /// </summary>
        private Signal m_curSignal = null;
        ILookupSignal m_ilookupSignal = null;
        private FallFilterGroup m_filterGroup = null;//滤波器组
        /// <summary>
        /// Working copy cloned from the group's parameters in Init; IsNeedSet compares it with the
        /// group's own parameters.
        /// </summary>
        private FallFilterAlgParam m_CloneParam;//算法参数
        /// <summary>
        /// Passed to the list view and checked by DesGroupAutoCreateAlg before the group rebuilds
        /// its subscribed algorithms.
        /// </summary>
        bool m_IsConsiderLink;//保存点击时，是否为true，不保存的时候时false
        #endregion

        #region 陷波滤波器
        /// <summary>
        /// Data grid rows, one per notch frequency; after each count edit their number is copied
        /// back into m_CloneParam.m_nFreqCount.
        /// </summary>
        private ObservableCollection<WpfFreq> m_WpfFreqs = new ObservableCollection<WpfFreq>();
        #endregion

        #endregion

        #region 窗体释放
        /// <summary>
        /// /窗体释放
        /// </summary>
        public void Dispose()
        {
            // Detaches the title-bar drag handler before the hosted controls are disposed.
            this.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(this.EditChannal_MouseLeftButtonDown);
            if (wfhost != null)
            {
                wfhost.Dispose();
            }
            mathLeftView.Dispose();
        }

        #endregion

        #region 窗体初始化
        /// <summary>
        /// 窗体初始化
        /// </summary>
        /// <param name="filterGroup">滤波器组</param>
        /// <param name="_ilookupSignal">是否需要信号来做来源</param>
        /// <param name="iProject">暂时没用到</param>
        /// <param name="isConsiderLink">是否记录联机状态</param>
        public void Init(Group filterGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // The fields must be set before InitLoad, which reads the group, the clone and the
            // link flag.
            m_IsConsiderLink = isConsiderLink;
            m_ilookupSignal = _ilookupSignal;
            // The group must be a FallFilterGroup; with any other type the cast yields null and
            // the next line throws.
            m_filterGroup = filterGroup as FallFilterGroup;
            // Edits go to this copy, so the group's m_AlgParam stays available for the IsNeedSet
            // comparison.
            m_CloneParam = m_filterGroup.m_AlgParam.Clone();
            InitLoad();
            ShowOutText();
        }
        #endregion

        #region 选择信号变更
        /// <summary>
        /// 选择信号变更
        /// </summary>
        /// <returns>返回这选中信号</returns>
        private Signal GetDesSignal()
        {
            m_curSignal = null;
            Signal _curSignal = mathLeftView.GetListBoxCurrentSelectSignal();
            // Finds the algorithm whose source is the selected signal; a null result clears
            // m_CurAlgorithm.
            if (m_filterGroup.FindAlgBaseSourceSignal(_curSignal) != null)
            {
                m_CurAlgorithm = m_filterGroup.FindAlgBaseSourceSignal(_curSignal);
            }
            else
            {
                m_CurAlgorithm = null;
            }

            if (m_CurAlgorithm != null)
            {
                // An algorithm with a null destination list returns null at once, before the list
                // is indexed below.
                if (m_CurAlgorithm.DesSignals == null)
                {
                    m_curSignal = null;
                    return m_curSignal;
                }
            }

            if (m_CurAlgorithm != null)
            {

                // An empty destination list leaves m_curSignal null.
                if (m_CurAlgorithm.DesSignals.Count > 0)
                {
                    m_curSignal = m_CurAlgorithm.DesSignals[0];
                }
            }


            return m_curSignal;
        }
        #endregion

        #region 当前算法设计的滤波器在上面显示
        /// <summary>
        /// 当前算法设计的滤波器在上面显示
        /// </summary>
        private void ShowOutText()
        {
            // Used for its side effect: it refreshes m_CurAlgorithm from the current selection,
            // and the returned signal is ignored.
            this.GetDesSignal();
            // Only a FallFilterAlgorithm is redesigned and plotted; for null or another algorithm
            // type the panel keeps its last filter.
            if ((m_CurAlgorithm as FallFilterAlgorithm) != null)
            {
                (m_CurAlgorithm as FallFilterAlgorithm).DesignFilter();
                // DesignFilter fills m_FilterUser, and that filter is what the panel displays.
                pPanel.SetNotchFilter((m_CurAlgorithm as FallFilterAlgorithm).m_FilterUser);
            }
            // The list view is refreshed whether or not a filter was designed.
            mathLeftView.ChangeSignal();
            mathLeftView.Refresh();

        }
        #endregion

        #region 算法窗体初始化
        /// <summary>
        /// 算法窗体初始化
        /// </summary>
        private void InitLoad()
        {
            SignalValidation signalValidation = new SignalValidation(m_filterGroup);
            // The validation object gets this window's GetDesSignal as a delegate.
            signalValidation.m_GetDesSignal = new GetDesSignal(GetDesSignal);
            // Loads the group's signals into the list view as check boxes and passes on the link
            // flag.
            mathLeftView.InitSignals(m_filterGroup, m_ilookupSignal, signalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
            //勾选
            mathLeftView.SignalChecked += new System.Windows.RoutedEventHandler(cb_Checked);
            //取消勾选
            mathLeftView.SignalUnchecked += new System.Windows.RoutedEventHandler(cb_Unchecked);
            // Handlers are attached after InitSignals has filled the list.
            mathLeftView.SignalClick += new System.Windows.RoutedEventHandler(cb_Click);
            this.tbFreqCount.Text = m_CloneParam.m_nFreqCount.ToString();

            m_WpfFreqs.Clear();
            // Builds one row per stored frequency, so m_dbFreq must hold at least m_nFreqCount
            // values.
            for (int FreqItem = 0; FreqItem < m_CloneParam.m_nFreqCount; FreqItem++)
            {
                WpfFreq tmpFreq = new WpfFreq(FreqItem, m_CloneParam.m_dbFreq[FreqItem]);
                m_WpfFreqs.Add(tmpFreq);
            }
            datagrid.ItemsSource = m_WpfFreqs;
            ShowOutText();
        }
        #endregion

        #region 选中信号进行通道切换
        /// <summary>
        /// 选中信号进行通道切换
        /// </summary>
        /// <param name="sender">mathLeftView.SignalClick</param>
        /// <param name="e"></param>
        private void cb_Click(object sender, RoutedEventArgs e)
        {
            ShowOutText();
        }
        #endregion

        #region 对信号取消关联
        /// <summary>
        /// 对信号取消关联
        /// </summary>
        /// <param name="sender">mathLeftView.SignalUnchecked</param>
        /// <param name="e"></param>
        private void cb_Unchecked(object sender, RoutedEventArgs e)
        {
            // Each check box's Tag holds the signal it stands for.
            Signal tmp = (Signal)(e.OriginalSource as CheckBox).Tag;
            DHAlgorithm Alg = m_filterGroup.FindAlgBaseSourceSignal(tmp);
            // Removes the signal's algorithm from the group; the group and the plot are then
            // refreshed before the auto-create step.
            m_filterGroup.DeleteAlgorithm(Alg);
            UpdateParent();
            ShowOutText();
            DesGroupAutoCreateAlg();
        }
        #endregion

        #region 更新父物理量
        /// <summary>
        /// 更新父物理量
        /// </summary>
        private void UpdateParent()
        {
            if (m_filterGroup != null)
            {
                m_filterGroup.UpdateGroup();
            }
        }
        #endregion


        #region 进行信号选择关联
        /// <summary>
        /// 进行信号选择关联
        /// </summary>
        /// <param name="sender">mathLeftView.SignalChecked</param>
        /// <param name="e"></param>
        private void cb_Checked(object sender, RoutedEventArgs e)
        {
            Signal tmp = (Signal)(e.OriginalSource as CheckBox).Tag;
            // Creates a new algorithm in the group and links the checked signal to it as its only
            // source.
            FallFilterAlgorithm Alg = this.m_filterGroup.CreateDHAlgorithm(49) as FallFilterAlgorithm;
            Alg.LinkSignal(new Signal[] { tmp });
            UpdateParent();
            DesGroupAutoCreateAlg();
        }
        #endregion

        #region  鼠标移动操作
        /// <summary>
        /// 鼠标移动操作
        /// </summary>
        /// <param name="sender">this.MouseLeftButtonDown</param>
        /// <param name="e"></param>
        private void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only clicks in the top 20-pixel strip drag the window: a click at y=15 moves it, a
            // click at y=25 does nothing.
            Rect RectTop = new Rect(0, 0, this.Width, 20);
            if (RectTop.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }
        #endregion

        #region  关闭窗体
        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender">关闭按钮</param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 实时设计订阅算法
        /// <summary>
        /// 实时设计订阅算法
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Runs only when the window was opened with isConsiderLink true.
            if (m_IsConsiderLink == true)
            {
                if (m_filterGroup != null)
                {
                    m_filterGroup.DesGroupAutoCreateAlg();
                }
            }
        }
        #endregion

        #region 主界面传输信号进行设置
        /// <summary>
        /// .主界面传输信号进行设置
        /// </summary>
        /// <param name="sourceSignal">源信号</param>
        public void SetInputSignal(Signal sourceSignal)
        {
            mathLeftView.SetInputSignal(sourceSignal);
        }
        #endregion

        #region  算法参数复制算法组参数
        /// <summary>
        /// 算法参数复制算法组参数
        /// </summary>
        public void SetGroupParam()
        {
            // Copies the group's parameters, not this window's clone, into the static field that
            // all FallFilterGroup instances share.
            FallFilterGroup.m_StaticParam = m_filterGroup.m_AlgParam.Clone();
		}
		#endregion

        #region 是否需要判断并修改过算法组
        /// <summary>
        /// 是否需要判断并修改过算法组
        /// </summary>
        /// <returns></returns>
        public bool IsNeedSet()
        {
            // Returns false whenever the clone or the group is null.
            if (m_CloneParam != null && m_filterGroup != null)
            {
                if (false == (m_CloneParam.IsSameParam(m_filterGroup.m_AlgParam)))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 输入整形
        /// <summary>
        /// 输入整形
        /// </summary>
        /// <param name="sender">tbFreqCount.KeyDown</param>
        /// <param name="e"></param>
        private void tbFreqCount_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                // Enter applies the count just as leaving the box does; the event args are passed
                // as null and are not read there.
                tbFreqCount_LostFocus(sender, null);
            }
        }
        #endregion

        #region 选择数据
        /// <summary>
        /// 选择数据
        /// </summary>
        /// <param name="sender">tbFreqCount.LostFocus</param>
        /// <param name="e"></param>
        private void tbFreqCount_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = tbFreqCount.Text;
            int nresult = 0;
            // A value that is not an integer or is negative puts the current count back in the box
            // and changes nothing.
            if (int.TryParse(text, out nresult) == false || nresult < 0)
            {
                this.tbFreqCount.Text = m_CloneParam.m_nFreqCount.ToString();
                return;
            }
            if (nresult <= m_CloneParam.m_nFreqCount)
            {
                List<WpfFreq> tmpCollection = new List<WpfFreq>();
                // Shrinking from 5 to 3 collects rows 3 and 4 first and removes them afterwards,
                // so indexes do not shift during the loop; an equal value removes nothing.
                for (int FreqItem = nresult; FreqItem < m_CloneParam.m_nFreqCount; FreqItem++)
                {
                    tmpCollection.Add(m_WpfFreqs[FreqItem]);
                }
                tmpCollection.ForEach(F => m_WpfFreqs.Remove(F));
                tmpCollection.Clear();
            }
            else
            {
                // Growing from 3 to 5 adds rows with indexes 3 and 4, built with the index-only
                // WpfFreq constructor.
                int FreqItem = m_CloneParam.m_nFreqCount;
                for (; FreqItem < nresult; FreqItem++)
                {
                    WpfFreq tmpFreq = new WpfFreq(FreqItem);
                    m_WpfFreqs.Add(tmpFreq);
                }
            }
            // The count is taken from the rows, so the clone, the group and the grid agree.
            m_CloneParam.m_nFreqCount = m_WpfFreqs.Count;
            m_filterGroup.SetFreqCount(m_WpfFreqs.Count);
            SetAlgorithmFreq();


        }
        #endregion

        #region 设置当前值
        /// <summary>
        /// 设置当前值
        /// </summary>
        private void SetAlgorithmFreq()
        {
            // A new array sized to the current rows, so removed rows drop out and new rows take
            // their Freq values.
            m_CloneParam.m_dbFreq = new double[m_WpfFreqs.Count];

            for (int item = 0; item < m_WpfFreqs.Count; item++)
            {
                m_CloneParam.m_dbFreq[item] = m_WpfFreqs[item].Freq;
            }
            // The group receives the same array, and ShowOutText then redesigns the filter with
            // it.
            m_filterGroup.SetFreq(m_CloneParam.m_dbFreq);
            ShowOutText();
        }
        #endregion

        #region 设置频率
        /// <summary>
        /// 设置频率
        /// </summary>
        /// <param name="sender">tbFreq</param>
        /// <param name="e"></param>
        private void tbFreq_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }
            var item = textBox.DataContext as WpfFreq;
            if (item == null)
            {
                return;
            }
            string text = textBox.Text;
            float nresult = 0;
            // Text that does not parse leaves the row's old frequency, but the frequencies are
            // still written back and the plot redrawn.
            if (float.TryParse(text, out nresult) == true)
            {
                item.Freq = nresult;
            }
            SetAlgorithmFreq();
        }
        #endregion

        #region 输入浮点数
        /// <summary>
        /// 输入浮点数
        /// </summary>
        /// <param name="sender">tbFreq</param>
        /// <param name="e"></param>
        private void tbFreq_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                // Enter commits the edited frequency the same way as leaving the cell.
                tbFreq_LostFocus(sender, null);
            }
        }
        #endregion

    }
}
