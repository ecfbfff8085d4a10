/*
 * Handles edits made inside the rows of the YBH grid: channel choice, name, YBH type and material.
 * Each combo box has its SelectionChanged handler attached only while its drop-down is open, so
 * selections are applied only while the list is open. Type and material cells are panels holding a
 * text block at child 0 and a combo box at child 1; a click swaps them, and a selection or a close
 * swaps them back. Each change goes into the row's YBHAlgorithm and then refreshes the row;
 * material changes are also sent as parameters to each time signal.
 */
using FlowDesigner;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalveDor;
using ObdeVio;

namespace Algorithm.YBH
{
    /// <summary>
    /// YBHView.xaml 的交互逻辑
    /// </summary>
    public partial class YBHView : UserControl, IMath
    {
        #region 上方联动的改变

        //联动数据修改
        //通道选择改变
        private void Channel_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                // Removing the handlers before adding them keeps one subscription each, even if
                // Loaded fires more than once for the same combo box.
                comboBox.DropDownOpened -= new EventHandler(Channel_DropDownOpened);
                comboBox.DropDownClosed -= new EventHandler(Channel_DropDownClosed);
                comboBox.DropDownOpened += new EventHandler(Channel_DropDownOpened);
                comboBox.DropDownClosed += new EventHandler(Channel_DropDownClosed);
            }
        }

        private void Channel_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cbo = sender as ComboBox;
            if (cbo == null)
            {
                return;
            }

            // The handler is detached before ItemsSource is replaced, so the selection change
            // caused by assigning the new list does not relink a signal; it is attached again only
            // after the list is set.
            cbo.SelectionChanged -= new SelectionChangedEventHandler(cmbChannel_SelectionChanged);

            // With no parent the method returns early and leaves the handler detached.
            if (cbo.Parent == null)
            {
                return;
            }

            List<WpfSignal> wpfSignals = new List<WpfSignal>();
            // The combo box's Tag holds the index of this channel's item in the row's Items.
            WpfSignal currentSignal = (cbo.DataContext as WpfYBHAlgorithm).Items[ExtFun.ToInt(cbo.Tag.ToString())].Signal;
            // For a right signal, an entry built from null is listed first. The current signal
            // comes next, then the candidates from GetLeftRightWpfSignals. For example, a right
            // signal with three candidates gives five entries.
            if (currentSignal.IsRightSignal)
            {
                wpfSignals.Add(new WpfSignal(null));
            }
            wpfSignals.Add(currentSignal);
            List<WpfSignal> wpfSignals1 = GetLeftRightWpfSignals();
            wpfSignals.AddRange(wpfSignals1);
            cbo.ItemsSource = wpfSignals;

            cbo.SelectionChanged += new SelectionChangedEventHandler(cmbChannel_SelectionChanged);
        }
        //控制字符用
        private void Channel_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox cbo = sender as ComboBox;

            if (cbo != null)
            {
                cbo.SelectionChanged -= new SelectionChangedEventHandler(cmbChannel_SelectionChanged);
            }

            // Every row's text blocks are shown again when the list closes, whatever was chosen.
            ShowAllTextBlock();
        }

        private void cmbChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbo = e.OriginalSource as ComboBox;
           
            WpfYBHAlgorithm yu = null;

            WpfSignal wpfSignal;
            YBHAlgorithm alg;
            int nChannel;
            if (cbo == null || cbo.Parent == null || cbo.SelectedItem == null)
                return;

            yu = cbo.DataContext as WpfYBHAlgorithm;
            wpfSignal = cbo.SelectedItem as WpfSignal;
            alg = yu.YBHAlgorithm;

            // With no destination signals yet, the signal is always linked at channel 0; otherwise
            // the Tag index chooses the channel.
            if (alg.DesSignals.Count == 0)
                alg.LinkSourceSignal(wpfSignal.SignalOutSignal, 0);
            else
            {
                nChannel = ExtFun.ToInt(cbo.Tag.ToString());
                alg.LinkSourceSignal(wpfSignal.SignalOutSignal, nChannel);
            }

            // Units are reset before the refresh, so the row shows the units of the newly linked
            // signal.
            yu.ForceSetEU();
            yu.Refresh();
            
        }

        //修改应变花名称
        private void YBHName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the name through the same path as losing focus.
            if (e.Key == Key.Return)
            {
                YBHName_LostFocus(sender, e);
            }
        }

        private void YBHName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtbox = sender as TextBox;
            WpfYBHAlgorithm wpfYbh = null;
            if (txtbox == null)
            {
                return;
            }
            wpfYbh = txtbox.DataContext as WpfYBHAlgorithm;
            if (wpfYbh == null)
            {
                return;
            }

            wpfYbh.ChangeYBHName(txtbox.Text);
        }

        private void YBHType_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            ComboBox cmbBox;

            // This depends on the cell layout: the combo box must be the second child of the
            // parent panel.
            cmbBox = (fe.Parent as Panel).Children[1] as ComboBox;
            this.ShowTextBlock(sender, false);

            cmbBox.IsDropDownOpen = true;
        }

        private void ShowTextBlock(object sender, bool isShow)
        {
            FrameworkElement fe = sender as FrameworkElement;
            Panel elementPanel = fe.Parent as Panel;

            //如果显示标志为真，则显示文本，隐藏下拉框
            if (isShow == true)
            {
                // Child 0 is the text block and child 1 is the combo box, as in the click
                // handlers.
                elementPanel.Children[0].Visibility = Visibility.Visible;
                elementPanel.Children[1].Visibility = Visibility.Collapsed;
            }
            else
            {
                elementPanel.Children[0].Visibility = Visibility.Collapsed;
                elementPanel.Children[1].Visibility = Visibility.Visible;
            }
            
        }

        private void YBHType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbo = sender as ComboBox;
            WpfYBHAlgorithm wpfYbh;

            wpfYbh = cbo.DataContext as WpfYBHAlgorithm;
            
            if (wpfYbh == null) return;

            // The selected index is passed on as the type number, the same kind of value the
            // header path gets from YBHTypes.IndexOf.
            this.ChangeYBHType(wpfYbh, cbo.SelectedIndex);

            // The parent is updated first, so the target-group check works on the new type.
            this.UpdataParent();

            DesGroupAutoCreateAlg();//如果需要，自动创建目标组

            ShowTextBlock(sender, true);

        }

        private void ChangeYBHType(WpfYBHAlgorithm selectYBH, int ybhType)
        {
            YBHAlgorithm me;

            me = selectYBH.YBHAlgorithm;
            if (me != null)
            {
                // The new type is set before the source and destination signals are checked
                // against it.
                me.SetYBHType(ybhType);
                me.CheckSourceDesSignal();
            }
            else
            {
                return;
            }

            selectYBH.Refresh();
        }

        private void YBHType_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cbo = sender as ComboBox;

            cbo.SelectionChanged += new SelectionChangedEventHandler(YBHType_SelectionChanged);
        }

        private void YBHType_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox cbo = sender as ComboBox;

            cbo.SelectionChanged -= new SelectionChangedEventHandler(YBHType_SelectionChanged);

            this.ShowTextBlock(sender, true);
        }

        private void ybhHeader_ClickItem(string ybhType)
        {
            // The header choice is applied to every row. A name not found in YBHTypes gives an
            // index of -1, and that index is passed on unchanged.
            for (int i = 0; i < m_Items.Count; i++)
            {
                    ChangeYBHType(m_Items[i], WpfYBHAlgorithm.YBHTypes.IndexOf(ybhType));                 
            }

            this.UpdataParent();

            DesGroupAutoCreateAlg();//如果需要，自动创建目标组
        }
        
        private void Material_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            ComboBox cmbBox = (fe.Parent as Panel).Children[1] as ComboBox;
            this.ShowTextBlock(sender, false);
            cmbBox.IsDropDownOpen = true;
        }

        private void Material_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbo = sender as ComboBox;
            WpfYBHAlgorithm wpfYbh;
            object material;

            wpfYbh = cbo.DataContext as WpfYBHAlgorithm;
            material = cbo.SelectedItem;

            if (material != null)
                ChanageMaterial(material.ToString(), wpfYbh);

            // The group-selection handler runs even when no material is selected.
            this.YBHGroup_SelectionChanged(null, null);
            ShowTextBlock(sender, true);
        }

        private void ChanageMaterial(string material, WpfYBHAlgorithm alg)
        {
            MaterialInfo mi;
            YBHAlgorithm yb;

            mi = MataerialCfg.GetMaterialInfo(material);
            yb = alg.YBHAlgorithm;

            // For any ID other than -2, only the material name is sent and the units are reset.
            // For -2, the elasticity and Poisson values from the algorithm are sent as well, with
            // no unit reset.
            if (mi.m_nID != -2)
            {

                ModifyParam(yb, SHOW_STRAIN_MATERIAL, material);

                alg.ForceSetEU();

                alg.Refresh();

                return;
            }

            //如果是自定义材料，需要修改硬件参数
            ModifyParam(yb, SHOW_STRAIN_MATERIAL, material);

            ModifyParam(yb, SHOW_STRAIN_ELASTICITY, yb.GetECoief().ToString());

            ModifyParam(yb, SHOW_STRAIN_POSION, yb.GetUCoief().ToString());

            alg.Refresh();
        }

        private void ModifyParam(YBHAlgorithm alg, int paramId, string value)
        {
            List<Signal> signals;

            // The same parameter is written to each time signal of the algorithm, one call per
            // signal.
            signals = alg.GetTimeSignals();
            for (int i = 0; i < signals.Count; i++)
            {
                ModifyParam(signals[i], paramId, value);
            }
        }
        
        private void ModifyParam(Signal signal, int paramId, string value)
        {
            IRun run;

            // When IsOnLine returns false, the change goes through the project's ModifyOnlineParam
            // with a final false. When it returns true, the change goes to the active run, and it
            // is dropped if there is no active run.
            if (!m_YBHGroup.IsOnLine())
            {
                m_Project.ModifyOnlineParam(signal.GetMachineIP(), signal.GetMachineID(), signal.GetChannelID(), signal.GetMacCellID(), 0,
                                            paramId, value, false);
            }
            else
            {
                run = m_Project.GetActiveIRun();
                if (run != null)
                {
                    run.ModifyParam(signal.GetMachineIP(), signal.GetMachineID(), signal.GetChannelID(),
                                                  signal.GetMacCellID(), 0, paramId, value);
                }
            }
        }

        private void Material_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cbo = sender as ComboBox;

            // As with the type combo box, the material handler is live only while the list is
            // open, and closing detaches it.
            cbo.SelectionChanged += new SelectionChangedEventHandler(Material_SelectionChanged);
        }

        private void Material_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox cbo = sender as ComboBox;

            cbo.SelectionChanged -= new SelectionChangedEventHandler(Material_SelectionChanged);

            this.ShowTextBlock(sender, true);
        }


        #endregion

    }
}
