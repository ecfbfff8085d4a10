/*
 * Pushes each edit on the spectrum analysis controls into the shared m_SpectrumGroup and keeps
 * dependent controls in step. Handlers skip work when a control reports a validation error or has
 * no selection. The averaging type decides which count and overlap controls are shown and may zero
 * their values. The block size also refreshes the displayed frequency resolution and may reset the
 * delay count. Every handler dereferences m_SpectrumGroup, so each relies on a group having been
 * created, as btnNew_Click does; btnDelete_Click removes the group and restores the buttons.
 */
using ZalneBex;
using FenbeVel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    /// <summary>
    /// SpectrumView.xaml 的交互逻辑
    /// </summary>
    public partial class SpectrumView : UserControl, AnalysisMainForm
    {
        private void nbTrigLevel_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Values flagged invalid by binding validation are never forwarded to the group.
            if (Validation.GetHasError(nbTrigLevel))
            {
                return;
            }
            float val = (float)nbTrigLevel.Value;
            // Values above 100 are clamped in the control and nothing is sent on this pass. For
            // example, 150 is written back as 100, and the group receives 100 only if setting
            // Value raises this handler again.
            if (val > 100)
            {
                nbTrigLevel.Value = 100;
                return;
            }
            m_SpectrumGroup.SetTrigLevel(val);
        }

        private void cmbTrigChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbTrigChannel.SelectedItem != null)
            {
                // The trigger signal is the Signal object stored in the selected item's Tag.
                m_SpectrumGroup.SetTrigSignal((cmbTrigChannel.SelectedItem as ComboBoxItem).Tag as Signal);
            }
            // Runs even when the selection is cleared, so visibility also refreshes on
            // deselection.
            SetSaveBlockDataVisibility();
        }

        private void cmbStoreType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbStoreType.SelectedIndex == -1)
                return;
            // The raw index is passed, so the item order in the combo must match the group's store
            // type numbering.
            m_SpectrumGroup.SetStoreType(cmbStoreType.SelectedIndex);
            SetSaveBlockDataVisibility();
        }

        private void cmbTrigType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same rule: the item order must match the group's trigger type numbering.
            if (cmbTrigType.SelectedIndex != -1)
                m_SpectrumGroup.SetTrigType(cmbTrigType.SelectedIndex);

        }

        private void cmbTransType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbTransType.SelectedIndex == -1)
            {
                return;
            }
            ComboBoxItem cBoxItem = cmbTransType.SelectedItem as ComboBoxItem;
            // The item's Tag must be numeric text, because int.Parse throws otherwise.
            m_SpectrumGroup.TransType = int.Parse(cBoxItem.Tag.ToString());
        }

        private void cmbOverlap_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbOverlap.SelectedValue == null)
            {
                return;
            }
            // The unbox requires the combo's SelectedValue to be a boxed int. The group is left
            // untouched when the value is unchanged.
            if (m_SpectrumGroup.Overlap == (int)cmbOverlap.SelectedValue)
            {
                return;
            }
            m_SpectrumGroup.Overlap = (int)cmbOverlap.SelectedValue;
        }

        private void nbAverageCount_ValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!Validation.GetHasError(nbAverageCount))
            {
                m_SpectrumGroup.SetAverageCount((int)nbAverageCount.Value);
            }
        }

        private void nbExpValue_ValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!Validation.GetHasError(nbExpValue))
            {
                m_SpectrumGroup.SetExpValue((float)nbExpValue.Value);
            }
        }

        private void cmbAverageType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbAverageType.SelectedIndex == -1)
            {
                return;
            }
            int type = cmbAverageType.SelectedIndex;
            m_SpectrumGroup.SetAverageType((AVERAGE_TYPE)type);
            // The panel is refreshed from the group's AverageType, not the raw index, so the mode
            // the group actually holds drives visibility.
            ChangecmbAverageType(m_SpectrumGroup.AverageType);
        }

        private void ChangecmbAverageType(AVERAGE_TYPE _Type)
        {
            switch (_Type)
            {
                // No averaging and peak hold use neither count nor overlap, so both are hidden and
                // zeroed in the group and in the controls.
                case AVERAGE_TYPE.AVERAGE_MODE_NONE:
                case AVERAGE_TYPE.AVERAGE_MODE_PEAKHOLD:
                    txtPercent.Visibility = Visibility.Collapsed;
                    tbOverlap.Visibility = Visibility.Collapsed;
                    cmbOverlap.Visibility = Visibility.Collapsed;
                    nbAverageCount.Visibility = Visibility.Collapsed;
                    cbAveCount.Visibility = Visibility.Collapsed;
                    m_SpectrumGroup.SetAverageCount(0);
                    nbAverageCount.Value = 0;
                    m_SpectrumGroup.Overlap = 0;
                    cmbOverlap.SelectedIndex = 0;
                    break;
                // Linear averaging uses a count but no overlap, so overlap is hidden and forced to
                // 0.
                case AVERAGE_TYPE.AVERAGE_MODE_LINEAR:
                    nbAverageCount.Visibility = Visibility.Visible;
                    cbAveCount.Visibility = Visibility.Visible;
                    tbOverlap.Visibility = Visibility.Collapsed;
                    cmbOverlap.Visibility = Visibility.Collapsed;
                    txtPercent.Visibility = Visibility.Collapsed;
                    m_SpectrumGroup.Overlap = 0;
                    cmbOverlap.SelectedIndex = 0;
                    break;
                // Exponential averaging shows everything and resets nothing, keeping the earlier
                // count and overlap.
                case AVERAGE_TYPE.AVERAGE_MODE_EXPONENT:
                    nbAverageCount.Visibility = Visibility.Visible;
                    cbAveCount.Visibility = Visibility.Visible;
                    tbOverlap.Visibility = Visibility.Visible;
                    cmbOverlap.Visibility = Visibility.Visible;
                    txtPercent.Visibility = Visibility.Visible;
                    break;
            }
        }

        private void cmbAnalysisBlockSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbAnalysisBlockSize.SelectedValue == null)
                return;
            int temp = (int)cmbAnalysisBlockSize.SelectedValue;
            m_SpectrumGroup.SetAnalysisBlockSize(temp);
            SetFreScreenValue(temp);
            // A delay that reaches the block length is reset to 0. For example, a delay of 1024
            // with a new block of 1024 is cleared.
            if (trigTimeAlg != null && trigTimeAlg.GetDelayCount() >= temp)
            {
                m_SpectrumGroup.SetDelayCount(0);
                SetDelayCount(0);
            }
        }

        private void SetFreScreenValue(int count)
        {
            // The resolution is the first source signal's sample rate divided by the block size.
            // For example, 51200 / 1024 shows "50.000Hz". Without a source the text is emptied.
            Signal temp = SpectrumSignal.SourceSignals.FirstOrDefault();
            if (temp != null)
            {
                float totalFre = temp.GetSampleFreq();
                runFreScreenValue.Text = (totalFre / count).ToString("f3") + "Hz";
            }
            else
            {
                runFreScreenValue.Text = "";
            }
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // 创建分析参数
            CreateSpectrumGroup();
            // 波形控件可见
            gridSpectrum.Visibility = Visibility.Visible;
            btnOutputList.Visibility = Visibility.Visible;
            btnDelete.IsEnabled = true;
            btnOutputList.IsEnabled = true;
            // InitParam runs only after the group exists.
            InitParam();
            btnNew.IsEnabled = false;
        }

        /// <summary>
        /// 创建功率谱分析参数对象
        /// </summary>
        private void CreateSpectrumGroup()
        {
            // The result of CreateGroup is cast with as, then CheckNeedAlgorithm is called on it.
            m_SpectrumGroup = m_analysis.CreateGroup(1) as SpectrumGroup;
            m_SpectrumGroup.CheckNeedAlgorithm();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            btnDelete.IsEnabled = false;
            // Added source signals are cleared before the group is removed from the analysis.
            SpectrumSignal.AddedSourceSignals.Clear();
            m_analysis.DelGroup(m_SpectrumGroup);
            spectrumListView.Visibility = Visibility.Collapsed;
            gridSpectrum.Visibility = Visibility.Collapsed;
            btnOutputList.Visibility = Visibility.Visible;
            btnNew.IsEnabled = true;
            btnOutputList.IsEnabled = false;
            // The list view references are dropped along with the group.
            InputListView = null;
            OutputListView = null;
        }


    }
}
