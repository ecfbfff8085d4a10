/*
 * Shows a signal in a CommonPreview chart hosted through a WindowsFormsHost, and lets the user
 * switch that signal between automatic scaling and a manual min/max range. SetGroup must run
 * before SetSignal, because it initializes the chart and attaches it to the host. SetSignal then
 * chooses the drawn signal and syncs the scale controls through AutoScale. Edits in the min/max
 * boxes are written back to the current signal only when their bindings pass validation. Dispose
 * closes the chart and detaches every handler.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Algorithm;
using FenbeVel;

namespace PreviewControl
{
    /// <summary>
    /// DHSignalPreview.xaml 的交互逻辑
    /// </summary>
    public partial class DHSignalPreview : UserControl, IDisposable
    {
        public CommonPreview commonPreview;
        public Group m_group = null;
        Signal m_curDesSignal = null;
        public DHSignalPreview()
        {
            InitializeComponent();
            commonPreview = new CommonPreview
            {
                BackColor = System.Drawing.Color.Gray,
            };
            uiAutoSacle.Click += new RoutedEventHandler(uiAutoSacle_Click);

            WpfExtFun.ValidateBinding(nbShowMinValue, "AutoSacleDown", nbShowMaxValue, "AutoSacleUp");
        }

        #region IDisposable 成员

        /// <summary>
        /// After this the control cannot be reused: commonPreview is null and the host is disposed,
        /// so SetGroup or SetSignal would fail.
        /// </summary>
        public void Dispose()
        {
            if (commonPreview != null)
            {
                commonPreview.CloseChat();
                commonPreview = null;
            }
            uiAutoSacle.Click -= new RoutedEventHandler(uiAutoSacle_Click);
            m_group = null;
            wfhost.Child = null;
            wfhost.Dispose();
            nbShowMinValue.ValueChanged -= new RoutedEventHandler(nbShowMinValue_ValueChanged);
            nbShowMaxValue.ValueChanged -= new RoutedEventHandler(nbShowMaxValue_ValueChanged);
        }

        #endregion

        void uiAutoSacle_Click(object sender, RoutedEventArgs e)
        {
            if (m_curDesSignal != null)
            {
                // The checkbox state becomes the signal's auto-scale flag, and the manual range
                // panel is shown only when auto scaling is off.
                bool b = (bool)(sender as CheckBox).IsChecked;
                m_curDesSignal.SetAutoGetScale(b);
                if (b)
                {
                    spAutoSacle.Visibility = Visibility.Collapsed;
                }
                else
                {
                    spAutoSacle.Visibility = Visibility.Visible;
                    AutoScale(m_curDesSignal);
                }
                // Pushes the signal's current max and min back through UpdateMaxMinCoordValue so
                // the new scaling mode takes effect on the existing range.
                m_curDesSignal.UpdateMaxMinCoordValue(m_curDesSignal.GetMaxCoordValue(), m_curDesSignal.GetMinCoordValue());
                // This uses m_group without a null check, so SetGroup must already have supplied a
                // group.
                DHAlgorithm m_pAlg = m_group.FindAlgBaseDesSignal(m_curDesSignal);
                if (m_pAlg != null)
                {
                    m_pAlg.ChangeGetCoordStatus(m_curDesSignal, b);
                }
                // Runs after the algorithm is told about the change, so the boxes reload any range
                // it recalculated.
                AutoScale(m_curDesSignal);
            }
        }

        void nbShowMaxValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (m_curDesSignal != null)
            {
                // A value that fails validation is ignored, which leaves the signal's previous
                // range in place.
                if (Validation.GetErrors(sender as TextBox).Count <= 0)
                {
                    // Only the upper bound changes here; the stored minimum is reused.
                    m_curDesSignal.SetMaxMinCoordValue((float)nbShowMaxValue.Value, m_curDesSignal.GetMinCoordValue());
                }
            }
        }

        void nbShowMinValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (m_curDesSignal != null)
            {
                if (Validation.GetErrors(sender as TextBox).Count <= 0)
                {
                    m_curDesSignal.SetMaxMinCoordValue(m_curDesSignal.GetMaxCoordValue(), (float)nbShowMinValue.Value);
                }
            }
        }

        public void AutoScale(Signal signal)
        {
            uiAutoSacle.Visibility = Visibility.Visible;
            uiAutoSacle.IsChecked = signal.IsAutoGetScale();
            if (signal.IsAutoGetScale())
            {
                spAutoSacle.Visibility = Visibility.Collapsed;
            }
            else
            {
                spAutoSacle.Visibility = Visibility.Visible;
            }
            // The handlers are detached so that loading the boxes from the signal does not write
            // those same values back. Removing first and then adding also keeps each handler
            // subscribed exactly once, even over repeated calls.
            nbShowMinValue.ValueChanged -= new RoutedEventHandler(nbShowMinValue_ValueChanged);
            nbShowMaxValue.ValueChanged -= new RoutedEventHandler(nbShowMaxValue_ValueChanged);
            nbShowMaxValue.Value = signal.GetMaxCoordValue();
            nbShowMinValue.Value = signal.GetMinCoordValue();
            nbShowMinValue.ValueChanged += new RoutedEventHandler(nbShowMinValue_ValueChanged);
            nbShowMaxValue.ValueChanged += new RoutedEventHandler(nbShowMaxValue_ValueChanged);
        }

        public void SetGroup(Group group)
        {
            commonPreview.InitChat(null);
            wfhost.Child = commonPreview;
            m_group = group;
        }

        public void SetSignal(Signal _signal)
        {
            // With no group, the default is true. Otherwise the group's online state decides
            // whether the chart reads from its buffer.
            bool bReadBuffer = true;
            if (m_group != null)
            {
                bReadBuffer = m_group.IsOnLine();
            }
            m_curDesSignal = _signal;
            commonPreview.ChangeSelectLine(_signal, bReadBuffer);
            if (_signal != null)
            {
                AutoScale(m_curDesSignal);
            }
            else
            {
                uiAutoSacle.Visibility = Visibility.Collapsed;
                spAutoSacle.Visibility = Visibility.Collapsed;
            }
        }
    }
}
