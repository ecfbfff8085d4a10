/*
 * A start-trigger view edits a level-trigger threshold stored as a fraction from 0 to 1 and shown
 * as a percentage in an editable combo box. Init shows the value of the given condition with the
 * handlers detached, so the initial display causes no write. Selection, focus loss and Return all
 * pass text to SetTriggerLevel, which parses it and writes the fraction into every condition
 * returned by GetModifyLevelTrigConditions. ResetValueWhenSelectChannelChanged reapplies the shown
 * text when that set of conditions changes.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using ObdeVio;
using System.Windows;
using Channel;

namespace ParamCommonControl.StartTrig
{
    /// <summary>
    /// TrigLevelView.xaml 的交互逻辑
    /// </summary>
    public partial class TrigLevelView : BaseTrigSetup
    {
        public TrigLevelView()
        {
            InitializeComponent();     

            // The header width comes from LengthHelper measured over this view.
            m_tbHeader.Width = LengthHelper.GetMaxLength(this);
        }

        public override void Init(LevelTrigCondition trigCondition, List<TriggerCondition> lst)
        {
            base.Init(trigCondition, lst);

            // Handlers are detached so that setting SelectedIndex or Text below does not call
            // SetTriggerLevel and overwrite the conditions.
            cmbTrigLevel.SelectionChanged -= cmbTrigLevel_SelectionChanged;
            cmbTrigLevel.LostFocus -= cmbTrigLevel_LostFocus;
            cmbTrigLevel.KeyDown -= cmbTrigLevel_KeyDown;

            if (trigCondition == null)
            {
                // With no condition, the first item is shown.
                cmbTrigLevel.SelectedIndex = 0;
            }
            else if (1.0f - trigCondition.m_fltTriggerLevel < 0.00001f)
            {
                // A level within 0.00001 of 1, or above it, selects the item at index 9 instead of
                // showing the text, for example 0.999995 → index 9.
                cmbTrigLevel.SelectedIndex = 9;
            }
            else
            {
                // Otherwise the fraction is shown as a percentage, for example 0.25 → "25".
                cmbTrigLevel.Text = (trigCondition.m_fltTriggerLevel * 100).ToString();
            }

            cmbTrigLevel.SelectionChanged += cmbTrigLevel_SelectionChanged;
            cmbTrigLevel.LostFocus += cmbTrigLevel_LostFocus;
            cmbTrigLevel.KeyDown += cmbTrigLevel_KeyDown;
        }

        //回车键确认设定值
        private void cmbTrigLevel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return commits the typed text immediately, in the same way as leaving the box.
                cmbTrigLevel_LostFocus(null, null);
            }
        }

        private void cmbTrigLevel_LostFocus(object sender, RoutedEventArgs e)
        {
            SetTriggerLevel(cmbTrigLevel.Text);
        }

        private void cmbTrigLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = cmbTrigLevel.SelectedItem as ComboBoxItem;
            if (item == null)
            {
                return;
            }

            // A picked item supplies its Content text, which goes through the same parsing as
            // typed text.
            SetTriggerLevel(item.Content.ToString());
        }

        private void SetTriggerLevel(string str)
        {
            // Empty text leaves every condition unchanged.
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            float fVal = 1f;
            float fFacVal = 0.0f;
            if (float.TryParse(str, out fVal))
            {
                // Percentages strictly between 0 and 100 are divided by 100, so "25" → 0.25. The
                // value 0, negatives and 100 or more all give 0.1.
                if (fVal > 0f && fVal < 100f)
                {
                    fFacVal = fVal / 100;
                }
                else
                {
                    fFacVal = 0.1f; //如果数值不合法，恢复为10
                }
            }
            else
            {
                // Text that does not parse as a float sets the level to 1.0.
                fFacVal = 1.0f;
            }

            // The value is written only to conditions from the base class's
            // GetModifyLevelTrigConditions; if there are none, nothing is stored.
            List<LevelTrigCondition> levelTrigItem = GetModifyLevelTrigConditions();
            if (levelTrigItem == null || levelTrigItem.Count == 0)
            {
                return;
            }

            foreach (LevelTrigCondition tmpPhysicalChnTriggerCondition in levelTrigItem)
            {
                tmpPhysicalChnTriggerCondition.m_fltTriggerLevel = fFacVal;
            }
        }

        public override void ResetValueWhenSelectChannelChanged()
        {
            // Writes the current text to the newly selected channels' conditions, so they match
            // what the box shows.
            SetTriggerLevel(cmbTrigLevel.Text);
        }
    }
}
