/*
 * Shows and edits a filter group's low pass-band frequency through a numeric box. SetGroup unhooks
 * the change handler, checks the binding, loads the group's value and hooks the handler again.
 * Edits reach the group only while a group is set and the box has no validation errors; Dispose
 * drops the group and unhooks.
 */
using FenbeVel;
using ObdeVio;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// Interaction logic for FilterFFT.xaml
    /// </summary>
    public partial class FilterFFT : UserControl, IDisposable
    {
        FilterGroup m_filterGroup = null;
        // 混淆器生成的初始化辅助方法（原程序集中缺失），这里不做任何事
        private static void PrepareControl(object control) { }
        public FilterFFT()
        {
            PrepareControl(this);
            InitializeComponent();
        }
        public void SetGroup(FilterGroup group)
        {
            // Unhooking first keeps the value assigned below from firing the handler and writing
            // it straight back to the group.
            DelEvent();
            this.ValidBinding();
            m_filterGroup = group;
            if (null != m_filterGroup)
            {
                this.nbLowFreq.Value = m_filterGroup.GetPssLowFreq().ToDouble();
            }
            this.AddEvent();
        }
        public void Dispose()
        {
            m_filterGroup = null;
            this.DelEvent();
        }
        private void DelEvent()
        {
            this.nbLowFreq.ValueChanged -= new RoutedEventHandler(nbLowFreq_ValueChanged);
            
        }
        private void AddEvent()
        {
            this.nbLowFreq.ValueChanged += new RoutedEventHandler(nbLowFreq_ValueChanged);
        }
        /// <summary>
        /// 校验属性是否绑定，没有绑定时使用TextBox控件可能存在验证异常
        /// </summary>
        private void ValidBinding()
        {
            this.nbLowFreq.ValidateBinding("TransFactor");
        }
        private void nbLowFreq_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Text that fails validation leaves the group's stored frequency unchanged.
            if (0 != Validation.GetErrors(sender as TextBox).Count) return;
            if (null == m_filterGroup) return;
            // The double from the box is narrowed to float, so some values are stored only
            // approximately.
            m_filterGroup.SetPssLowFreq((float)(this.nbLowFreq.Value));
        }
    }
}
