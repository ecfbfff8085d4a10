using System;
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// IIR(无限脉冲)滤波参数面板：滤波方式、类型、阶数、四个边频、通带波纹和阻带衰减，
    /// 改动直接写入滤波组并发出 updata 通知
    /// </summary>
    public partial class IIR : UserControl, IFilterUserControl, IDisposable
    {
        private FilterGroup m_filterGroup;

        /// <summary>所在的滤波设置窗口</summary>
        public FilterWindow m_Window;

        /// <summary>参数改变后通知(发送者为本控件)</summary>
        public event EventHandler updata;

        public IIR()
        {
            InitializeComponent();
        }

        public void SetGroup(FilterGroup group)
        {
            // 先由组填好各控件，再挂事件，填值时不回写组
            DelEvent();
            m_filterGroup = group;
            if (m_filterGroup == null)
                return;
            int mode = m_filterGroup.GetFilterMode();
            if (mode < cmbFilterMode.Items.Count)
                cmbFilterMode.SelectedIndex = mode;
            ShowFilterMode(mode);
            int type = m_filterGroup.GetFilterType();
            if (type < cmbFilterType.Items.Count)
                cmbFilterType.SelectedIndex = type;
            nbRank.Value = m_filterGroup.GetRank();
            nbPassDown.Value = m_filterGroup.GetPssLowFreq();
            nbBandDown.Value = m_filterGroup.GetBandLowFreq();
            nbBandUp.Value = m_filterGroup.GetBandUpFreq();
            nbPassUp.Value = m_filterGroup.GetPssUpFreq();
            nbAPass.Value = m_filterGroup.GetAPass();
            nbAStop.Value = m_filterGroup.GetAstop();
            AddEvent();
        }

        /// <summary>
        /// 显示当前算法实际的阶数(节数)
        /// </summary>
        public void SetRank(int nRank)
        {
            nbRank.ValueChanged -= nbRank_ValueChanged;
            nbRank.Value = nRank;
            nbRank.ValueChanged += nbRank_ValueChanged;
        }

        public void Dispose()
        {
            DelEvent();
            m_filterGroup = null;
            m_Window = null;
        }

        private void AddEvent()
        {
            cmbFilterMode.SelectionChanged += cmbFilterMode_SelectionChanged;
            cmbFilterType.SelectionChanged += cmbFilterType_SelectionChanged;
            nbRank.ValueChanged += nbRank_ValueChanged;
            nbPassDown.ValueChanged += nbPassDown_ValueChanged;
            nbBandDown.ValueChanged += nbBand_ValueChanged;
            nbBandUp.ValueChanged += nbBand_ValueChanged;
            nbPassUp.ValueChanged += nbPassUp_ValueChanged;
            nbAPass.ValueChanged += nbAPass_ValueChanged;
            nbAStop.ValueChanged += nbAStop_ValueChanged;
        }

        private void DelEvent()
        {
            cmbFilterMode.SelectionChanged -= cmbFilterMode_SelectionChanged;
            cmbFilterType.SelectionChanged -= cmbFilterType_SelectionChanged;
            nbRank.ValueChanged -= nbRank_ValueChanged;
            nbPassDown.ValueChanged -= nbPassDown_ValueChanged;
            nbBandDown.ValueChanged -= nbBand_ValueChanged;
            nbBandUp.ValueChanged -= nbBand_ValueChanged;
            nbPassUp.ValueChanged -= nbPassUp_ValueChanged;
            nbAPass.ValueChanged -= nbAPass_ValueChanged;
            nbAStop.ValueChanged -= nbAStop_ValueChanged;
        }

        /// <summary>
        /// 低通、高通只用两个边频；带通、带阻四个都用
        /// </summary>
        private void ShowFilterMode(int mode)
        {
            Visibility upper = mode >= 2 ? Visibility.Visible : Visibility.Hidden;
            txt3.Visibility = upper;
            nbBandUp.Visibility = upper;
            txthz3.Visibility = upper;
            txt2.Visibility = upper;
            nbPassUp.Visibility = upper;
            txthz.Visibility = upper;
        }

        private void cmbFilterMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowFilterMode(cmbFilterMode.SelectedIndex);
            m_filterGroup.SetFilterMode(cmbFilterMode.SelectedIndex);
            Update();
        }

        private void cmbFilterType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_filterGroup.SetFilterType(cmbFilterType.SelectedIndex);
            Update();
        }

        private void nbRank_ValueChanged(object sender, RoutedEventArgs e)
        {
            m_filterGroup.SetRank((int)nbRank.Value);
            Update();
        }

        private void nbPassDown_ValueChanged(object sender, RoutedEventArgs e)
        {
            m_filterGroup.SetPssLowFreq((float)nbPassDown.Value);
            Update();
        }

        private void nbBand_ValueChanged(object sender, RoutedEventArgs e)
        {
            m_filterGroup.SetBandLowFreq((float)nbBandDown.Value);
            m_filterGroup.SetBandUpFreq((float)nbBandUp.Value);
            Update();
        }

        private void nbPassUp_ValueChanged(object sender, RoutedEventArgs e)
        {
            m_filterGroup.SetPssUpFreq((float)nbPassUp.Value);
            Update();
        }

        private void nbAPass_ValueChanged(object sender, RoutedEventArgs e)
        {
            m_filterGroup.SetAPass((float)nbAPass.Value);
            Update();
        }

        private void nbAStop_ValueChanged(object sender, RoutedEventArgs e)
        {
            m_filterGroup.SetAStop((float)nbAStop.Value);
            Update();
        }

        private void Update()
        {
            if (updata != null)
                updata(this, null);
        }
    }
}
