/*
 * Handles the YBH view's output checkboxes, the stiffness and flexibility inputs, changes of row
 * selection, and the four strain-direction channel columns. A checkbox click turns its Tag number
 * into one setter call on m_YBHGroup, then refreshes the group and, when linking is on, runs its
 * auto-creation step. Selecting exactly one row shows that algorithm's chart image and
 * coefficients and enables the coefficient panel only for a self-defined or empty material. Each
 * channel cell stacks a TextBlock and a ComboBox in one Grid, and their visibility comes from the
 * row item. Clicking a cell puts every cell back to text mode, and the clicked cell opens its
 * dropdown if the item allows editing.
 */
using DHCompute;
using TalveDor;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using FenbeVel;

namespace Algorithm.YBH
{
	public partial class YBHView : UserControl, IMath
	{
        /// <summary>
        /// 得到当前所有左桥和右桥的通道,去除所有的输入通道
        /// </summary>
        /// <returns></returns>
        private List<Signal> GetLeftRightSignals()
        {
            // Gathers every signal that any item in any row has picked as a right signal, so those
            // signals can be left out of the result.
            List<Signal> selects = new List<Signal>();
            foreach (WpfYBHAlgorithm item in m_Items)
            {
                foreach (WpfItem item1 in item.Items)
                {
                    if (item1.SelectedSignal.IsRightSignal)
                    {
                        selects.Add(item1.SelectedSignal.Signal);
                    }
                }
            }
            // The result keeps the order of m_lstAllSignal. Contains is a linear search, so the
            // cost grows with the number of picked signals times all signals. When m_Items is
            // empty, every signal is returned.
            List<Signal> list = new List<Signal>();
            foreach (Signal item in m_lstAllSignal)
            {
                if (!selects.Contains(item))
                {
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// 选择框点击
        /// </summary>
        private void ckOuts_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox's Tag must be an integer string from 0 to 11, matching a case in
            // SetSelect.
            CheckBox ck = e.OriginalSource as CheckBox;
            int dataType = ObdeVio.ExtFun.ToInt(ck.Tag.ToString()); //当前选中的类别
            bool isCheck = ck.IsChecked.Value;

            // The flag is set first, so UpdateGroup and the auto-creation step both see the new
            // selection.
            SetSelect(dataType, isCheck);
            UpdataParent();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 设置选择状态
        /// </summary>
        private void SetSelect(int dataType, bool bSelect)
        {
            // For example, Tag "5" calls SetAngle and Tag "11" calls SetEstimate. A value outside
            // 0 to 11 changes nothing, but the group refresh and auto-creation still run.
            switch (dataType)
            {
                case 0:
                    m_YBHGroup.SetE1(bSelect);
                    break;
                case 1:
                    m_YBHGroup.SetE2(bSelect);
                    break;
                case 2:
                    m_YBHGroup.SetQ1(bSelect);
                    break;
                case 3:
                    m_YBHGroup.SetQ2(bSelect);
                    break;
                case 4:
                    m_YBHGroup.SetTMax(bSelect);
                    break;
                case 5:
                    m_YBHGroup.SetAngle(bSelect);
                    break;
                case 6:
                    m_YBHGroup.SetDiagonal(bSelect);
                    break;
                case 7:
                    m_YBHGroup.SetS1(bSelect);
                    break;
                case 8:
                    m_YBHGroup.SetS2(bSelect);
                    break;
                case 9:
                    m_YBHGroup.SetS3(bSelect);
                    break;
                case 10:
                    m_YBHGroup.SetS4(bSelect);
                    break;
                case 11:
                    m_YBHGroup.SetEstimate(bSelect);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 刚度值改变
        /// </summary>
        private void nbBerth_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The edit is applied only when exactly one row is selected. With no row or several
            // rows selected, the new value is ignored.
            List<WpfYBHAlgorithm> selects = GetSelectItems();
            if (selects.Count != 1)
            {
                return;
            }
            // The input value is cast to float and then widened back to double by ChangeUCoief, so
            // it is kept only to float precision.
            ChangeUCoief(selects[0].YBHAlgorithm, (float)nbBerth.Value);
        }

        /// <summary>
        /// 修改刚度U系数
        /// </summary>
        /// <param name="alg"></param>
        /// <param name="berth"></param>
        private void ChangeUCoief(YBHAlgorithm alg, double berth)
        {
            // ModifyParam runs even when alg is null. The value is passed as text from
            // double.ToString, which uses the current culture's format.
            if (alg != null)
            {
                alg.SetfltUCoief(berth);
            }
            ModifyParam(alg, SHOW_STRAIN_POSION, berth.ToString());
        }

        /// <summary>
        /// 柔度值改变
        /// </summary>
        private void nbFlex_ValueChanged(object sender, RoutedEventArgs e)
        {
            List<WpfYBHAlgorithm> selects = GetSelectItems();
            if (selects.Count != 1)
            {
                return;
            }
            // Works like the stiffness handler but sets the E coefficient under the
            // SHOW_STRAIN_ELASTICITY key.
            ChangeECoief(selects[0].YBHAlgorithm, (float)nbFlex.Value);
        }

        /// <summary>
        /// 修改刚度e系数
        /// </summary>
        /// <param name="alg"></param>
        /// <param name="flex"></param>
        private void ChangeECoief(YBHAlgorithm alg, double flex)
        {
            if (alg != null)
            {
                alg.SetfltECoief(flex);
            }
            ModifyParam(alg, SHOW_STRAIN_ELASTICITY, flex.ToString());
        }
        /// <summary>
        /// 选择事件
        /// </summary>
        private void YBHGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<WpfYBHAlgorithm> selects = GetSelectItems();
            if (selects.Count != 1)
            {
                return;
            }
            WpfYBHAlgorithm show = selects[0];
            YBHAlgorithm alg = show.YBHAlgorithm;
            if (alg == null)
            {
                return;
            }

            // YBH types 0 to 4 choose flow1 to flow5. Any other type leaves the image from the
            // previous selection.
            int chart = alg.GetYBHType();

            switch (chart)
            {
                case 0:
                    FlowerImage.Source = flow1;
                    break;
                case 1:
                    FlowerImage.Source = flow2;
                    break;
                case 2:
                    FlowerImage.Source = flow3;
                    break;
                case 3:
                    FlowerImage.Source = flow4;
                    break;
                case 4:
                    FlowerImage.Source = flow5;
                    break;
                default:
                    break;
            }

            // The two inputs are set between RemoveEvent and AddEvent. While nbFlex_ValueChanged
            // and nbBerth_ValueChanged are attached, setting a value runs them, and they pass the
            // loaded value back to ChangeECoief or ChangeUCoief.
            RemoveEvent();
            nbFlex.Value = alg.GetECoief();
            nbBerth.Value = alg.GetUCoief();
            AddEvent();

            string str = show.Material;
            bool isShow = true;
            // Only the self-defined material, or an empty type, enables the coefficient panel,
            // since a configured material's E and U come from the material settings; the
            // mixed-material text keeps it disabled too.
            if (!string.IsNullOrEmpty(str) && !string.Equals(str, MaterialInfo.SelfDefine))
            {
                isShow = false;
            }
            // Turns off the whole coefficient panel, so neither input can be edited for a material
            // other than a self-defined one.
            spCoief.IsEnabled = isShow;
        }


        /// <summary>
        /// 更新父级对象的值
        /// </summary>
        private void UpdataParent()
        {
            // Recomputes the group after a selection flag changes. It does nothing until
            // m_YBHGroup is set.
            if (m_YBHGroup != null)
            {
                m_YBHGroup.UpdateGroup();
            }
        }
        /// <summary>
        /// 自动创建组
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Auto-creation happens only when m_IsConsiderLink is true.
            if (m_IsConsiderLink && m_YBHGroup != null)
            {
                m_YBHGroup.DesGroupAutoCreateAlg();
            }
        }

        /// <summary>
        /// 初始化列数据
        /// </summary>
        private void InitColumn()
        {
            // The header texts are fixed, and the index given with each one is the position in
            // every row's Items list that the column binds to.
            string name0 = "Epsilon 0°";
            string name45 = "Epsilon 45°(60°)";
            string name90 = "Epsilon 90°";
            string name120 = "Epsilon 120°(135°)";

            CreateColumen(name0, 0);
            CreateColumen(name45, 1);
            CreateColumen(name90, 2);
            CreateColumen(name120, 3);
        }

        /// <summary>
        /// 创建一列信号
        /// </summary>
        /// <param name="headerStr">表头字符串</param>
        /// <param name="index">应变方向代码</param>
        private void CreateColumen(string headerStr, int index)
        {
            // Star width 1 on all four columns splits the grid width evenly among them.
            DataGridTemplateColumn col = new DataGridTemplateColumn();
            col.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            col.Header = new TextBlock() { Text = headerStr };

            // For index 2 the path becomes "Items[2].SelectedSignal.SignalName". Every binding
            // here is built the same way, so the column, the Tag and the Items entry share one
            // index.
            Binding bindingSignalName = new Binding("Items[" + index + "].SelectedSignal.SignalName");
            bindingSignalName.Mode = BindingMode.OneWay;
            bindingSignalName.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            FrameworkElementFactory factoryTextBlock = new FrameworkElementFactory(typeof(TextBlock));
            factoryTextBlock.SetBinding(TextBlock.TextProperty, bindingSignalName);
            // The Tag holds the direction index, which the click handler and ShowTextBlock read
            // back to find the row item.
            factoryTextBlock.SetValue(TagProperty, index);
            factoryTextBlock.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            factoryTextBlock.SetValue(VerticalAlignmentProperty, VerticalAlignment.Stretch);
            factoryTextBlock.AddHandler(TextBlock.MouseLeftButtonDownEvent, new MouseButtonEventHandler(Channel_MouseLeftButtonDown));


            Binding bindingComboboxSelected = new Binding("Items[" + index + "].SelectedSignal");
            bindingComboboxSelected.Mode = BindingMode.OneWay;
            bindingComboboxSelected.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            Binding bindingComboboxVisiblity = new Binding("Items[" + index + "].ComboBoxVisibility");
            bindingComboboxVisiblity.Mode = BindingMode.OneWay;
            bindingComboboxVisiblity.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            Binding bindingTextBlockVisiblity = new Binding("Items[" + index + "].TextBlockVisibility");
            bindingTextBlockVisiblity.Mode = BindingMode.OneWay;
            bindingTextBlockVisiblity.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // The TextBlock and ComboBox share one Grid cell, and each gets its visibility from
            // its own item property, so the item decides which one is seen.
            factoryTextBlock.SetBinding(TextBlock.VisibilityProperty, bindingTextBlockVisiblity);

            FrameworkElementFactory factoryComboBox = new FrameworkElementFactory(typeof(ComboBox));
            factoryComboBox.SetValue(ComboBox.DisplayMemberPathProperty, "SignalName");
            factoryComboBox.SetValue(ComboBox.TagProperty, index);
            factoryComboBox.SetValue(ComboBox.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            factoryComboBox.SetValue(VerticalAlignmentProperty, VerticalAlignment.Stretch);
            // The selection binding is OneWay. Picking from the dropdown does not write through
            // this binding, so any change must be handled elsewhere, for example through
            // Channel_Loaded.
            factoryComboBox.SetBinding(ComboBox.SelectedItemProperty, bindingComboboxSelected);
            factoryComboBox.SetBinding(ComboBox.VisibilityProperty, bindingComboboxVisiblity);
            factoryComboBox.AddHandler(ComboBox.LoadedEvent, new RoutedEventHandler(Channel_Loaded));

            // The TextBlock must be added first: Channel_MouseLeftButtonDown takes Children[1] of
            // the Grid as the ComboBox.
            FrameworkElementFactory girdPanel = new FrameworkElementFactory(typeof(Grid));
            girdPanel.AppendChild(factoryTextBlock);
            girdPanel.AppendChild(factoryComboBox);

            DataTemplate cellTemplate = new DataTemplate();
            cellTemplate.VisualTree = girdPanel;
            col.CellTemplate = cellTemplate;
            m_ChannelDataGrid.Columns.Add(col);
        }

        private void Channel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Every cell is put back to text mode first, so at most one cell shows an open
            // combobox after a click.
            ShowAllTextBlock();
            FrameworkElement element = sender as FrameworkElement;
            WpfYBHAlgorithm alg = element.DataContext as WpfYBHAlgorithm;
            int index = ObdeVio.ExtFun.ToInt(element.Tag.ToString());
            // GetIsCanEdit decides per direction index whether the cell can be edited. When it
            // returns false, the cell stays as text and the reset above still applies.
            bool isSuccess = alg.GetIsCanEdit(index);
            if (isSuccess)
            {
                ShowTextBlock(element, false);
                // The TextBlock's Parent is the template Grid, and the ComboBox is its second
                // child.
                ComboBox combox = (element.Parent as Grid).Children[1] as ComboBox;
                combox.IsDropDownOpen = true;
            }
        }

        private void ShowAllTextBlock()
        {
            // Visits every item in every row, not just the selected one, so any cell left in edit
            // mode is reset.
            int index = 0;
            WpfYBHAlgorithm alg;
            while (index < m_Items.Count)
            {
                alg = m_Items[index];
                for (int i = 0; i < alg.Items.Count; i++)
                {
                    alg.Items[i].ShowTextBlock(true);
                }
                index++;
            }
        }

        private void ShowTextBlock(FrameworkElement element, bool isShow)
        {
            if (element == null)
            {
                return;
            }
            if (element.DataContext == null)
            {
                return;
            }
            // The Tag index picks the matching entry in the row's Items.
            // Channel_MouseLeftButtonDown calls this with false for the clicked cell before
            // opening its dropdown.
            int index = ObdeVio.ExtFun.ToInt(element.Tag.ToString());
            WpfYBHAlgorithm alg = element.DataContext as WpfYBHAlgorithm;
            WpfItem item = alg.Items[index];
            if (item != null)
            {
                item.ShowTextBlock(isShow);
            }
        }
    }
}
