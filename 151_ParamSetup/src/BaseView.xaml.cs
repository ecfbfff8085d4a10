/*
 * A base WPF control for channel-parameter views. It holds the shared state (the control
 * interface, a full-pulse flag and the shown channels) and the handlers that turn header edits,
 * row edits and combo changes into parameter changes. Header handlers apply one value to the
 * channels that GetSelectedChannels returns. Row handlers apply to the channel bound as the
 * control's DataContext. The wizard-mode and charge-reset handlers apply to every shown channel.
 * All of these end in a ModifyParam overload, which sends the value through m_IPFIControl, reloads
 * the affected channels from the returned model string when the error code is 1, and raises
 * m_NeedFullPulse for POG or PRG; a separate group of handlers opens and closes the popup beside
 * each header label.
 */
using System.Windows.Controls;
using Common;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Channel;
using System;

namespace ParamSetup
{
    /// <summary>
    /// BaseView 的交互逻辑
    /// </summary>
    public class BaseView : UserControl
    {
        /// <summary>
        /// Every parameter change is sent through this interface. It is assigned only in SetParam,
        /// so both ModifyParam overloads depend on SetParam having run before the first edit.
        /// </summary>
        public IPFIControl m_IPFIControl;

        /// <summary>
        /// Both ModifyParam overloads set this to true after a POG or PRG change, and only SetParam
        /// clears it. Nothing in this class reads it, so whoever drives the view checks it after
        /// edits.
        /// </summary>
        public bool m_NeedFullPulse; //是否需要全部脉冲重发

        /// <summary>
        /// These are the channels the view shows. The wizard-mode and charge-reset handlers apply
        /// their value to a snapshot of all of them, and Dispose empties the collection.
        /// </summary>
        public ObservableCollection<WpfBaseChannelInfo> ShowChannels = new ObservableCollection<WpfBaseChannelInfo>();


        public BaseView()
        {
        }

        public virtual void SetParam(List<ChannelInfo28000> lstChn, List<ChannelParamList28000> _ChannelParamList, IPFIControl _PFIControl)
        {
            // The base version keeps only the control interface and resets the full-pulse flag;
            // the channel list and the parameter list are not used here. An override that calls
            // base still gets both assignments.
            m_IPFIControl = _PFIControl;
            m_NeedFullPulse = false;
        }

        /// <summary>
        /// 界面刷新
        /// </summary>
        public virtual void InitUI()
        {
        }

        /// <summary>
        /// 界面事件加载
        /// </summary>
        public virtual void AddEvent()
        {

        }

        /// <summary>
        /// 界面事件删除
        /// </summary>
        public virtual void DelEvent()
        {
            
        }

        /// <summary>
        /// 将当前选中的界面显示的通道取出来
        /// </summary>
        public virtual List<WpfBaseChannelInfo> GetSelectedChannels()
        {
            // The base version returns null. The header handlers pass this result straight to the
            // list form of ModifyParam, which iterates it, so a view that wires the header boxes
            // needs an override that returns real channels.
            return null;
        }

        /// <summary>
        /// header赋予初始值，值为first中的值，主要用于子通道
        /// </summary>
        public virtual void SetHeaderDetail()
        {

        }

        #region Header属性修改

        public void tbFSINHeader_LostFocus(object sender, RoutedEventArgs e)
        {
            // The parsed float only decides whether to send. The raw text is what gets sent, so
            // "1e3" passes the check and is forwarded as typed. Text that does not parse is
            // ignored, and the header box keeps showing it.
            TextBox oTextBox = sender as TextBox;
            string textNew = (sender as TextBox).Text;
            float val;
            if (float.TryParse(oTextBox.Text, out val))
            {
                // Header edits use the ParamID numbering, while the row handlers below use
                // WpfParamID. The value is applied to every channel that GetSelectedChannels
                // returns.
                ModifyParam((int)ParamID.FSIN, textNew, this.GetSelectedChannels());
            }
        }

        public void tbFSINHeader_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter commits the value exactly as leaving the box does. The KeyEventArgs
            // is passed on as the RoutedEventArgs that the LostFocus handler takes.
            if (e.Key == Key.Return)
            {
                tbFSINHeader_LostFocus(sender, e);
            }
        }

        public void tbGainHeader_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = sender as TextBox;
            string textNew = (sender as TextBox).Text;
            float val;
            // This follows the same parse-then-send rule as the FSIN header: only numeric text
            // reaches ModifyParam, and it is sent as the original string.
            if (float.TryParse(oTextBox.Text, out val))
            {
                ModifyParam((int)ParamID.GAIN, textNew, this.GetSelectedChannels());
            }
        }

        public void tbGainHeader_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbGainHeader_LostFocus(sender, e);
            }
        }

        public void tbFSOUTHeader_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = sender as TextBox;
            string textNew = (sender as TextBox).Text;
            float val;
            if (float.TryParse(oTextBox.Text, out val))
            {
                ModifyParam((int)ParamID.FSOUT, textNew, this.GetSelectedChannels());
            }
        }

        public void tbFSOUTHeader_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbFSOUTHeader_LostFocus(sender, e);
            }
        }

        public void tbSENHeader_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = sender as TextBox;
            string textNew = (sender as TextBox).Text;
            float val;
            if (float.TryParse(oTextBox.Text, out val))
            {
                ModifyParam((int)ParamID.SEN, textNew, this.GetSelectedChannels());
            }
        }

        public void tbSENHeader_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbSENHeader_LostFocus(sender, e);
            }
        }

        public void cmbFTYPEHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox oComboBox = sender as ComboBox;
            // The value sent is the selected item's ToString. Unlike the row combo handlers, there
            // is no comparison with a current value, so every selection change is sent for all
            // selected channels.
            string textNew = oComboBox.SelectedItem.ToString();
            ModifyParam((int)ParamID.FTYPE, textNew, this.GetSelectedChannels());
        }

        public void tbFCHeader_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = sender as TextBox;
            string textNew = (sender as TextBox).Text;
            float val;
            if (float.TryParse(oTextBox.Text, out val))
            {
                ModifyParam((int)ParamID.FC, textNew, this.GetSelectedChannels());
            }
        }

        public void tbFCHeader_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbFCHeader_LostFocus(sender, e);
            }
        }

        public void cmbBYPHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox oComboBox = sender as ComboBox;
            string textNew = oComboBox.SelectedItem.ToString();
            // This follows the same pattern as the FTYPE header combo, with no check against the
            // current value.
            ModifyParam((int)ParamID.BYP, textNew, this.GetSelectedChannels());
        }

        public void cmbCPLHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox oComboBox = sender as ComboBox;
            string textNew = oComboBox.SelectedItem.ToString();
            ModifyParam((int)ParamID.CPL, textNew, this.GetSelectedChannels());
        }

        public void cmbPRGHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox oComboBox = sender as ComboBox;
            string textNew = oComboBox.SelectedItem.ToString();
            ModifyParam((int)ParamID.PRG, textNew, this.GetSelectedChannels());
        }

        public void tbPOGHeader_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = sender as TextBox;
            string textNew = (sender as TextBox).Text;
            float val;
            if (float.TryParse(oTextBox.Text, out val))
            {
                // A POG change sent from the header also raises the full-pulse flag inside
                // ModifyParam.
                ModifyParam((int)ParamID.POG, textNew, this.GetSelectedChannels());
            }
        }

        public void tbPOGHeader_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbPOGHeader_LostFocus(sender, e);
            }
        }

        public void cmbREQHeader_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox oComboBox = sender as ComboBox;
            string textNew = oComboBox.SelectedItem.ToString();
            ModifyParam((int)ParamID.REQ, textNew, this.GetSelectedChannels());
        }

        public void tbACTHeader_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = sender as TextBox;
            string textNew = (sender as TextBox).Text;
            float val;
            if (float.TryParse(oTextBox.Text, out val))
            {
                ModifyParam((int)ParamID.ACT, textNew, this.GetSelectedChannels());
            }
        }

        public void tbACTHeader_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbACTHeader_LostFocus(sender, e);
            }
        }

        #endregion

        #region 通道属性修改

        #region 输入输出参数

        public void tbFSIN_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = sender as TextBox;
            // The row's channel comes from the TextBox DataContext, so one handler serves every
            // row of a templated list.
            WpfBaseChannelInfo oChnInfo = oTextBox.DataContext as WpfBaseChannelInfo;
            string textNew = (sender as TextBox).Text;
            float val;
            // A call is made only when the text parses and differs from the bound value. For
            // example, with 10 bound, typing "10.0" parses equal, so nothing is sent.
            if (float.TryParse(oTextBox.Text, out val) && oChnInfo.FSIN != val)
            {
                this.ModifyParam((int)WpfParamID.FSIN, textNew, oChnInfo);
            }
            else
            {
                // When the text is bad or unchanged, the bound property is reset from the stored
                // channel parameter. This rewrites the box and discards the typed text; for
                // example, typing "abc" brings back the stored value.
                oChnInfo.FSIN = oChnInfo.m_ChannelInfo28000.m_pChannelParam.m_fltFSIN;
            }

        }

        public void tbFSIN_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbFSIN_LostFocus(sender, e);
            }
        }

        public void tbGAIN_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = sender as TextBox;
            WpfBaseChannelInfo oChnInfo = oTextBox.DataContext as WpfBaseChannelInfo;
            string textNew = (sender as TextBox).Text;
            float val;
            // This is the same rule for gain: send only a parsable value that differs from Gain,
            // otherwise restore Gain from the stored m_fltGain.
            if (float.TryParse(oTextBox.Text, out val) && oChnInfo.Gain != val)
            {
                this.ModifyParam((int)WpfParamID.GAIN, textNew, oChnInfo);
            }
            else
            {
                oChnInfo.Gain = oChnInfo.m_ChannelInfo28000.m_pChannelParam.m_fltGain;
            }
        }

        public void tbGAIN_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbGAIN_LostFocus(sender, e);
            }
        }

        public void tbFSOUT_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = sender as TextBox;
            WpfBaseChannelInfo oChnInfo = oTextBox.DataContext as WpfBaseChannelInfo;
            string textNew = (sender as TextBox).Text;
            float val;
            if (float.TryParse(oTextBox.Text, out val) && oChnInfo.FSOUT != val)
            {
                this.ModifyParam((int)WpfParamID.FSOUT, textNew, oChnInfo);
            }
            else
            {
                // If the value is rejected or unchanged, FSOUT is restored from the stored
                // parameter so the box matches the channel data again.
                oChnInfo.FSOUT = oChnInfo.m_ChannelInfo28000.m_pChannelParam.m_fltFSOUT;
            }
        }

        public void tbFSOUT_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbFSOUT_LostFocus(sender, e);
            }
        }

        public void tbSEN_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = sender as TextBox;
            WpfBaseChannelInfo oChnInfo = oTextBox.DataContext as WpfBaseChannelInfo;
            string textNew = (sender as TextBox).Text;
            float val;
            if (float.TryParse(oTextBox.Text, out val) && oChnInfo.SEN != val)
            {
                this.ModifyParam((int)WpfParamID.SEN, textNew, oChnInfo);
            }
            else
            {
                oChnInfo.SEN = oChnInfo.m_ChannelInfo28000.m_pChannelParam.m_fltSEN;
            }
        }

        public void tbSEN_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbSEN_LostFocus(sender, e);
            }
        }
        #endregion

        #region 激发参数
        public void cmbFTYPE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox oComboBox = sender as ComboBox;
            WpfBaseChannelInfo oChnInfo = oComboBox.DataContext as WpfBaseChannelInfo;
            string textNew = oComboBox.SelectedItem.ToString();
            // Row combos compare strings with the bound value, so picking the item that is already
            // current sends nothing.
            if (oChnInfo.FTYPE != textNew)
            {
                this.ModifyParam((int)WpfParamID.FTYPE, textNew, oChnInfo);
            }
        }


        public void tbFC_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = sender as TextBox;
            WpfBaseChannelInfo oChnInfo = oTextBox.DataContext as WpfBaseChannelInfo;
            string textNew = (sender as TextBox).Text;
            float val;
            if (float.TryParse(oTextBox.Text, out val) && oChnInfo.FC != val)
            {
                this.ModifyParam((int)WpfParamID.FC, textNew, oChnInfo);
            }
            else
            {
                // If the value is rejected or unchanged, FC is restored from the stored m_fltFC.
                oChnInfo.FC = oChnInfo.m_ChannelInfo28000.m_pChannelParam.m_fltFC;
            }
        }

        public void tbFC_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbFC_LostFocus(sender, e);
            }
        }

        public void cmbBYP_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox oComboBox = sender as ComboBox;
            WpfBaseChannelInfo oChnInfo = oComboBox.DataContext as WpfBaseChannelInfo;
            string textNew = oComboBox.SelectedItem.ToString();
            if (oChnInfo.BYP != textNew)
            {
                this.ModifyParam((int)WpfParamID.BYP, textNew, oChnInfo);
            }
        }


        public void cmbCPL_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox oComboBox = sender as ComboBox;
            WpfBaseChannelInfo oChnInfo = oComboBox.DataContext as WpfBaseChannelInfo;
            string textNew = oComboBox.SelectedItem.ToString();
            if (oChnInfo.CPL != textNew)
            {
                this.ModifyParam((int)WpfParamID.CPL, textNew, oChnInfo);
            }
        }

        public void cmbPRG_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox oComboBox = sender as ComboBox;
            WpfBaseChannelInfo oChnInfo = oComboBox.DataContext as WpfBaseChannelInfo;
            string textNew = oComboBox.SelectedItem.ToString();
            if (oChnInfo.PRG != textNew)
            {
                // A PRG change also raises m_NeedFullPulse inside ModifyParam.
                this.ModifyParam((int)WpfParamID.PRG, textNew, oChnInfo);
            }
        }

        public void tbPOG_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = sender as TextBox;
            WpfBaseChannelInfo oChnInfo = oTextBox.DataContext as WpfBaseChannelInfo;
            string textNew = (sender as TextBox).Text;
            float val;
            if (float.TryParse(oTextBox.Text, out val) && oChnInfo.POG != val)
            {
                // POG is one of the two IDs that set the full-pulse flag, so each accepted POG
                // edit marks it.
                this.ModifyParam((int)WpfParamID.POG, textNew, oChnInfo);
            }
            else
            {
                oChnInfo.POG = oChnInfo.m_ChannelInfo28000.m_pChannelParam.m_fltPOG;
            }
        }

        public void tbPOG_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbPOG_LostFocus(sender, e);
            }
        }

        public void cmbREQ_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox oComboBox = sender as ComboBox;
            WpfBaseChannelInfo oChnInfo = oComboBox.DataContext as WpfBaseChannelInfo;
            string textNew = oComboBox.SelectedItem.ToString();
            if (oChnInfo.REQ != textNew)
            {
                this.ModifyParam((int)WpfParamID.REQ, textNew, oChnInfo);
            }
        }

        public void tbACT_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = sender as TextBox;
            WpfBaseChannelInfo oChnInfo = oTextBox.DataContext as WpfBaseChannelInfo;
            string textNew = (sender as TextBox).Text;
            float val;
            if (float.TryParse(oTextBox.Text, out val) && oChnInfo.ACT != val)
            {
                this.ModifyParam((int)WpfParamID.ACT, textNew, oChnInfo);
            }
            else
            {
                // If the value is rejected or unchanged, ACT is restored from the stored m_fltACT
                // so the box drops the typed text.
                oChnInfo.ACT = oChnInfo.m_ChannelInfo28000.m_pChannelParam.m_fltACT;
            }

        }

        public void tbACT_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbACT_LostFocus(sender, e);
            }
        }
        #endregion
        #endregion

        // 触发方式
        public void cmbWizardMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox oComboBox = sender as ComboBox;
            string textNew = oComboBox.SelectedItem.ToString();
            // The selected mode goes to every shown channel, not just the selection. ToList takes
            // a snapshot, so the list that ModifyParam iterates is separate from the observable
            // collection.
            ModifyParam((int)WpfParamID.WizardMode, textNew, this.ShowChannels.ToList());
        }

        // 充放电复位
        public void cmbChargeReset_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox oComboBox = sender as ComboBox;
            string textNew = oComboBox.SelectedItem.ToString();
            // Like the wizard mode, the reset type is applied to a snapshot of every shown channel
            // in a single call.
            ModifyParam((int)WpfParamID.ResetType, textNew, this.ShowChannels.ToList());
        }

        /// <summary>
        /// This is the single-channel path. It sends a count of 1 with the channel's ID as text,
        /// reloads that channel from the returned model string, then calls InitUI so the view
        /// refreshes from the updated data.
        /// </summary>
        public void ModifyParam(int showParamID, string strParamValue, WpfBaseChannelInfo info)
        {
            int error;
            string strTempModel;
            m_IPFIControl.SetPFIOutDataChannelParam(
                showParamID, strParamValue, 1, info.ChnID.ToString(),
                out error, out strTempModel);

            // A reload happens only when the error code comes back as 1. For any other code the
            // channel keeps its old data, although the flag update and InitUI below still run.
            if (error == 1)
            {
                info.m_ChannelInfo28000.Load(strTempModel);
                info.RefreshParam();
            }

            // POG and PRG changes set the flag whatever the error code was, and it stays true
            // until the next SetParam.
            if (showParamID == (int)WpfParamID.POG || showParamID == (int)WpfParamID.PRG)
            {
                m_NeedFullPulse = true;
            }
            this.InitUI();
        }

        /// <summary>
        /// This is the multi-channel path. It makes the same call with a count and a
        /// comma-separated ID string, but it does not call InitUI, so the view is not rebuilt here.
        /// </summary>
        public void ModifyParam(int showParamID, string strParamValue, List<WpfBaseChannelInfo> infolist)
        {
            string chnIDList = "";
            foreach (var info in infolist)
            {
                // Each ID is followed by a comma, so channels 3 and 5 give "3,5," with a count of
                // 2. An empty list gives "" and a count of 0.
                chnIDList += info.ChnID.ToString() + ",";
            }

            int error;
            string strTempModel;
            m_IPFIControl.SetPFIOutDataChannelParam(
                showParamID, strParamValue, infolist.Count, chnIDList,
                out error, out strTempModel);
            if (error == 1)
            {
                foreach (var info in infolist)
                {
                    // The single returned model string is loaded into every listed channel, and
                    // each one then refreshes its shown properties from it.
                    info.m_ChannelInfo28000.Load(strTempModel);
                    info.RefreshParam();
                }
            }
            // The same flag rule as the single-channel overload applies, checked once for the
            // whole list.
            if (showParamID == (int)WpfParamID.POG || showParamID == (int)WpfParamID.PRG)
            {
                m_NeedFullPulse = true;
            }
        }

        public void Dispose()
        {
            // This only empties the shown-channel collection; it does not call DelEvent or clear
            // m_IPFIControl.
            ShowChannels.Clear();
        }

        /// <summary>
        /// 弹出隐藏框
        /// </summary>
        public void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This relies on the layout: the label's parent is a Grid whose second child is the
            // Popup. A click toggles the popup, so a second click closes it.
            Popup pop = (((sender as System.Windows.Controls.Label).Parent as Grid).Children[1] as Popup);
            pop.IsOpen = !pop.IsOpen;
        }

        /// <summary>
        /// 光标移入
        /// </summary>
        public void Label_MouseEnter(object sender, MouseEventArgs e)
        {
            Popup pop = (((sender as System.Windows.Controls.Label).Parent as Grid).Children[1] as Popup);
            // Hovering only opens the popup. Closing is left to Header_MouseLeave and
            // Container_MouseMove.
            if (!pop.IsOpen)
            {
                pop.IsOpen = true;
            }
        }

        /// <summary>
        /// 光标移出
        /// </summary>
        public void Header_MouseLeave(object sender, MouseEventArgs e)
        {

            Popup pop = null;
            // The editor inside the popup is its direct child, so its Parent is the Popup. Any
            // other sender leaves pop null, and nothing happens.
            if (sender is ComboBox)
            {
                pop = (sender as ComboBox).Parent as Popup;
            }
            else if (sender is TextBox)
            {
                pop = (sender as TextBox).Parent as Popup;
            }

            if (pop != null)
            {
                pop.IsOpen = false;
            }
        }

        /// <summary>
        /// 光标Leave区域
        /// </summary>
        public void Container_MouseMove(object sender, MouseEventArgs e)
        {
            Grid oGrid = sender as Grid;
            if (oGrid == null) return;

            // This uses the same layout as the label handlers: child 0 is the header label and
            // child 1 is its popup.
            Label title = oGrid.Children[0] as Label;
            Popup pop = oGrid.Children[1] as Popup;
            // The position is taken relative to the label, so (0,0) is its top-left corner and
            // ActualWidth and ActualHeight mark its far edges.
            Point p = e.GetPosition(title);
            // The popup closes when the pointer is above the label, or to its left or right while
            // above its bottom edge. Movement below the label keeps it open. For an 80 by 20
            // label, (-5,10), (85,5) and (40,-1) close it, while (40,30) and (-5,25) do not.
            if ((p.X < 0 && p.Y < title.ActualHeight) || (p.Y < 0) || (p.X > title.ActualWidth && p.Y < title.ActualHeight))
            {
                pop.IsOpen = false;
            }
        }
    }
}
