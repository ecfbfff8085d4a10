/*
 * Dialog that lists signals as check boxes and caps how many can be checked, taking the cap from
 * the first signal's sample frequency. Callers call SetParam, show the window, and read
 * GetSelectSignal when IsOK is true. The select-all box checks signals in list order up to the
 * cap. Any individual click that pushes the count past the cap is undone.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Algorithm;
using ObdeVio;

namespace GalnoDor
{
    /// <summary>
    /// 选择信号窗口
    /// </summary>
    public partial class SelectSignal : FenbeVel.DHWindow
    {
        ObservableCollection<WpfSignal> m_Signals;
        /// <summary>
        /// Selection cap; it stays 0 until SetParam gets a non-empty list.
        /// </summary>
        int m_MaxSelectCount;

        /// <summary>
        /// 是否点击了确定按钮
        /// </summary>
        public Boolean IsOK { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public SelectSignal()
        {
            InitializeComponent();

            IsOK = false;
            m_MaxSelectCount = 0;
            m_Signals = new ObservableCollection<WpfSignal>();
            m_SignalListBox.ItemsSource = m_Signals;
        }
        /// <summary>
        /// 设置相关参数
        /// </summary>
        /// <param name="lstSignalInfo">信号信息列表</param>
        public void SetParam(List<SignalInfo> lstSignalInfo)
        {
            // A null or empty list leaves the collection empty and the cap unchanged.
            m_Signals.Clear();
            if (lstSignalInfo == null || lstSignalInfo.Count == 0)
            {
                return;
            }
            for (int i = 0; i < lstSignalInfo.Count; ++i)
            {
                WpfSignal signal = new WpfSignal(lstSignalInfo[i]);
                m_Signals.Add(signal);
            }
            //设置可以最大选中数量
            float sampleFreq = lstSignalInfo[0].SampleFreq;
            // Higher sample rates allow fewer signals: 20000 or more gives 4, 10000 or more gives
            // 8, 5000 or more gives 16, and anything lower gives 32. IsValueEqual also lets a
            // value it judges equal to a threshold count as reaching it. Example: 12800 gives 8.
            // Only the first signal's rate is used.
            if (sampleFreq >= 20000f || SignalAttri.IsValueEqual(sampleFreq, 20000f))
            {
                m_MaxSelectCount = 4;
            }
            else if (sampleFreq >= 10000f || SignalAttri.IsValueEqual(sampleFreq, 10000f))
            {
                m_MaxSelectCount = 8;
            }
            else if (sampleFreq >= 5000f || SignalAttri.IsValueEqual(sampleFreq, 5000f))
            {
                m_MaxSelectCount = 16;
            }
            else
            {
                m_MaxSelectCount = 32;
            }
        }

        /// <summary>
        /// 获取选中的信号
        /// </summary>
        /// <returns>信号信息列表</returns>
        public List<SignalInfo> GetSelectSignal()
        {
            // Returns the checked signals in list order, or an empty list when none are checked.
            List<SignalInfo> list = new List<SignalInfo>();
            for (int i = 0; i < m_Signals.Count; ++i)
            {
               if(m_Signals[i].IsChecked)
               {
                   list.Add(m_Signals[i].SignalInfo);
               }      
            }
            return list;
        }

        /// <summary>
        /// 点击确定按钮
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息参数</param>
        private void BtnSure_Click(object sender, RoutedEventArgs e)
        {
            IsOK = true;
            this.Close();
        }

        /// <summary>
        /// 点击取消按钮
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息参数</param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 点击全选复选框
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息参数</param>
        private void cbAll_Click(object sender, RoutedEventArgs e)
        {
            // Checking selects the first m_MaxSelectCount signals and clears the rest; for
            // example, 10 signals with a cap of 4 check items 0 to 3. Unchecking clears every
            // signal.
            bool isChecked = cbAll.IsChecked.Value;
            int count;
            if (isChecked)
            {
                for (count = 0; count < m_Signals.Count; ++count)
                {
                    if (count < m_MaxSelectCount)
                    {
                        m_Signals[count].IsChecked = true;
                    }
                    else
                    {
                        m_Signals[count].IsChecked = false;
                    }
                }
            }
            else
            {
                for (count = 0; count < m_Signals.Count; ++count)
                {
                    m_Signals[count].IsChecked = false;
                }
            }
        }
        /// <summary>
        /// 点击信号名
        /// </summary>
        /// <param name="sender">消息发送者</param>
        /// <param name="e">消息参数</param>
        private void SignalName_Click(object sender, RoutedEventArgs e)
        {
            int nCheckedCount = 0;
            for (int i = 0; i < m_Signals.Count; ++i)
            {
                if (m_Signals[i].IsChecked)
                {
                    nCheckedCount++;
                }
            }
            CheckBox cb = sender as CheckBox;
            // The sender's DataContext is the row's WpfSignal.
            WpfSignal wpfSignal = cb.DataContext as WpfSignal;
            // When the checked count exceeds the cap, the clicked signal is unchecked again; for
            // example, with a cap of 4, a count of 5 reverts the box just clicked.
            if (nCheckedCount > m_MaxSelectCount)
            {
                wpfSignal.IsChecked = false;
            }
            // The select-all box is checked only when every signal is checked.
            bool isAllChecked = true;
            for (int i = 0; i < m_Signals.Count; ++i)
            {
                if (!m_Signals[i].IsChecked)
                {
                    isAllChecked = false;
                    break;
                }
            }
            cbAll.IsChecked = isAllChecked;
        }
    }
}
