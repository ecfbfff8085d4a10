/*
 * Code-behind for a save-condition panel whose DataContext is a SaveConditionParam. When the panel
 * loads, it hides the threshold-type controls unless the shaft is the main shaft. It then applies
 * the current threshold type once, and each later change of the combo box repeats that step,
 * keeping one of the two threshold boxes disabled. Each numeric text box is checked when the user
 * presses Enter or when the box loses focus. A failed check shows a message box but leaves the
 * text and the bound value as they are. The lower and upper limit checks each read the other box's
 * text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ParamSetup;

namespace ParamSetup
{
    /// <summary>
    /// SaveCondition.xaml 的交互逻辑
    /// </summary>
    public partial class SaveCondition : UserControl
    {
        public SaveCondition()
        {
            InitializeComponent();
            // The work is deferred to Loaded because DataContext is usually not yet set while the
            // constructor runs.
            this.Loaded += new RoutedEventHandler(SaveCondition_Loaded);
        }

        void SaveCondition_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext == null)
            {
                return;
            }
            // Detaching the handler here and attaching it again at the end keeps exactly one
            // subscription, even if Loaded fires more than once. It also stops the direct call
            // below from being doubled by the event.
            cobRenneliaThresholdType.SelectionChanged -= new SelectionChangedEventHandler(cobRenneliaThresholdType_SelectionChanged);
            // The DataContext must be a SaveConditionParam; any other type leaves savparam null
            // and the next line throws.
            SaveConditionParam savparam = this.DataContext as SaveConditionParam;
            if (savparam.ShaftType != SHAFT_TYPE.MainShaft)
            {
                cobRenneliaThresholdType.Visibility = System.Windows.Visibility.Hidden;
                tbfltRenneliaRelativeThreshold.Visibility = System.Windows.Visibility.Hidden;
                tblfltRenneliaRelativeThresholdUnit.Visibility = System.Windows.Visibility.Hidden;
            }
            // Direct call with null arguments so the enable states match the stored type before
            // the user touches the combo box.
            cobRenneliaThresholdType_SelectionChanged(null, null);
            cobRenneliaThresholdType.SelectionChanged += new SelectionChangedEventHandler(cobRenneliaThresholdType_SelectionChanged);
        }

        private void cobRenneliaThresholdType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.DataContext == null)
            {
                return;
            }
            SaveConditionParam savparam = this.DataContext as SaveConditionParam;
            // Both boxes are re-enabled first, so a box disabled by an earlier choice is freed
            // before the current type is applied.
            tbfltRenneliaRelativeThreshold.IsEnabled = true;
            fltRenneliaAbsoluteThreshold.IsEnabled = true;
            if (savparam.ShaftType == SHAFT_TYPE.MainShaft)
            {
                // Stores the combo's position in the model so that selectType follows the visible
                // choice.
                savparam.selectType = cobRenneliaThresholdType.SelectedIndex;
                // The type is read as text from the model. The first literal disables the relative
                // box, the second disables the absolute box, and any other text leaves both
                // enabled.
                if (savparam.RenneliaThresholdType == "绝对量")
                {
                    tbfltRenneliaRelativeThreshold.IsEnabled = false;
                }
                if (savparam.RenneliaThresholdType == "相对量")
                {
                    fltRenneliaAbsoluteThreshold.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Enter runs the same check as leaving the box, so the user gets feedback without moving
        /// focus.
        /// </summary>
        private void tbRenneliaLowerLimit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbRenneliaLowerLimit_LostFocus(sender, e);
            }
        }

        private void tbRenneliaLowerLimit_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbn = sender as TextBox;
            if (IntegerCheck(tbn.Text.ToString()) == true)
            {
                int GetCellNumInt;
                int upperLimit;
                // The lower limit is rejected when it is below 5, or when the upper box holds an
                // integer that is not greater than it. With an upper limit of 10, a lower limit of
                // 10 is rejected and 9 passes. If the upper box does not parse, only the below-5
                // test applies.
                if (int.TryParse(tbn.Text, out GetCellNumInt) && (GetCellNumInt < 5 || (int.TryParse(tbRenneliaUpperLimit.Text, out upperLimit) && GetCellNumInt >= upperLimit)))
                {
                    // Only warns; nothing is reset, so the entered text stays in the box.
                    MessageBox.Show("输入数据不合要求！");
                    return;
                }
            }
            else
            {
                MessageBox.Show("输入数据不合要求！");
            }
        }

        /// <summary>
        /// When the mouse leaves the combo box, the first child of its parent panel becomes visible
        /// again and the dropdown closes. The combo box must sit directly in a Panel.
        /// </summary>
        private void cobRenneliaThresholdType_MouseLeave(object sender, MouseEventArgs e)
        {
            ComboBox countcmb = sender as ComboBox;
            if (countcmb != null)
            {
                Panel _par = countcmb.Parent as Panel;
                _par.Children[0].Visibility = Visibility.Visible;
                countcmb.IsDropDownOpen = false;
            }
        }

        private void tbRenneliaUpperLimit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbRenneliaUpperLimit_LostFocus(sender, e);
            }
        }

        private void tbRenneliaUpperLimit_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbn = sender as TextBox;
            if (IntegerCheck(tbn.Text.ToString()) == true)
            {
                int GetCellNumInt;
                int lowerLimit;
                // The upper limit is rejected when it is not above a parsable lower limit or when
                // it exceeds 20000. With a lower limit of 5, both 5 and 20001 fail, and 6 passes.
                if (int.TryParse(tbn.Text, out GetCellNumInt) && ((int.TryParse(tbRenneliaLowerLimit.Text, out lowerLimit) && GetCellNumInt <= lowerLimit) || GetCellNumInt > 20000))
                {
                    MessageBox.Show("输入数据不合要求！");
                    return;
                }
            }
            else
            {
                MessageBox.Show("输入数据不合要求！");
            }
        }

        private void tbfltDisPSPThreshold_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbfltDisPSPThreshold_LostFocus(sender, e);
            }
        }

        private void tbfltDisPSPThreshold_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbn = sender as TextBox;
            if (IntegerCheck(tbn.Text.ToString()) == true)
            {
                int GetCellNumInt;
                // Accepts 0 through 100 inclusive; 100 passes and 101 is rejected.
                if (int.TryParse(tbn.Text, out GetCellNumInt) && (GetCellNumInt < 0 || GetCellNumInt > 100))
                {
                    MessageBox.Show("输入数据不合要求！");
                    return;
                }
            }
            else
            {
                MessageBox.Show("输入数据不合要求！");
            }
        }


        private void fltRenneliaAbsoluteThreshold_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.fltRenneliaAbsoluteThreshold_LostFocus(sender, e);
            }
        }

        private void fltRenneliaAbsoluteThreshold_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbn = sender as TextBox;
            if (IntegerCheck(tbn.Text.ToString()) == true)
            {
                int GetCellNumInt;
                if (int.TryParse(tbn.Text, out GetCellNumInt) && (GetCellNumInt < 0 || GetCellNumInt > 100))
                {
                    MessageBox.Show("输入数据不合要求！");
                    return;
                }
            }
            else
            {
                MessageBox.Show("输入数据不合要求！");
            }
        }

        private void tbfltRenneliaRelativeThreshold_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbfltRenneliaRelativeThreshold_LostFocus(sender, e);
            }
        }

        private void tbfltRenneliaRelativeThreshold_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbn = sender as TextBox;
            if (IntegerCheck(tbn.Text.ToString()) == true)
            {
                int GetCellNumInt;
                if (int.TryParse(tbn.Text, out GetCellNumInt) && (GetCellNumInt < 0 || GetCellNumInt > 100))
                {
                    MessageBox.Show("输入数据不合要求！");
                    return;
                }
            }
            else
            {
                MessageBox.Show("输入数据不合要求！");
            }
        }

        private void tbfltVibAbnormalRMSThreshold_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbfltVibAbnormalRMSThreshold_LostFocus(sender, e);
            }
        }

        private void tbfltVibAbnormalRMSThreshold_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbn = sender as TextBox;
            if (IntegerCheck(tbn.Text.ToString()) == true)
            {
                int GetCellNumInt;
                // Accepts any integer that passes IntegerCheck, with no upper bound.
                if (int.TryParse(tbn.Text, out GetCellNumInt) && (GetCellNumInt < 0))
                {
                    MessageBox.Show("输入数据不合要求！");
                    return;
                }
            }
            else
            {
                MessageBox.Show("输入数据不合要求！");
            }
        }

        private void tbfltVibRMSThreshold_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.tbfltVibRMSThreshold_LostFocus(sender, e);
            }
        }

        private void tbfltVibRMSThreshold_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbn = sender as TextBox;
            if (IntegerCheck(tbn.Text.ToString()) == true)
            {
                int GetCellNumInt;
                if (int.TryParse(tbn.Text, out GetCellNumInt) && (GetCellNumInt < 0 || GetCellNumInt > 100))
                {
                    MessageBox.Show("输入数据不合要求！");
                    return;
                }
            }
            else
            {
                MessageBox.Show("输入数据不合要求！");
            }
        }

        /// <summary>
        /// Trims dots from both ends and then requires digits only. "007" and "5." pass, while
        /// "1.5", "-3", an empty string and text with spaces fail. ".12." passes here, but
        /// int.TryParse later rejects it, so callers that test TryParse first show no message for
        /// it.
        /// </summary>
        public bool IntegerCheck(string str)
        {
            char[] chars = ".".ToCharArray();
            if (System.Text.RegularExpressions.Regex.IsMatch(str.Trim(chars), @"^[0-9]\d*$"))
            {
                return true;
            }
            else
            {
                return false;
            }
        } 
    }
}
