/*
 * Connects a panel of pulse wave settings to a StockWaveControl: the text boxes and combo boxes
 * are filled from the control and written back to it as the user edits them. SetChat stores the
 * chat and the control, fills the panel through ReloadParam and then gives ReloadParam to the
 * control as a callback, so the control can ask for a refresh. Each refill and each write to a
 * text box from code first detaches all UI handlers and then reattaches them, so values set by
 * code do not run the change handlers again. Numbers the user types are clamped by ConvertToFloat.
 * The last offset entry unlocks the limit boxes, and the other entries lock both limits to one
 * fixed value from GetStandard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Algorithm;
using Display;
using Common;

namespace ViewControl
{
    /// <summary>
    /// 显示与设置StockWaveView的界面
    /// </summary>
    [ComVisible(false)]
    public partial class StockWaveView : UserControl, IParamControl
    {
        /// <summary>
        /// 获取用户画板
        /// </summary>
        private Chat chat;

        /// <summary>
        /// 下限
        /// </summary>
        private float downLimit;

        /// <summary>
        /// 上限
        /// </summary>
        private float upLimt;

        /// <summary>
        /// StockControl
        /// </summary>
        private StockWaveControl stockControl;

        /// <summary>
        /// 偏移量
        /// </summary>
        private string[] offset;

        /// <summary>
        /// 脉冲波
        /// </summary>
        private Dictionary<string, StockWaveType> pluseData;

        /// <summary>
        /// 脉冲波类型
        /// </summary>
        private string[] pluse;

        /// <summary>
        /// 构造函数
        /// </summary>
        public StockWaveView()
        {
            // No handlers are attached here; they are attached first by ReloadParam, so edits made
            // before SetChat have no effect.
            this.InitializeComponent();
            // Order matters: the selected index is stored as OffsetIndex, the last index is the
            // one that makes the limits editable, and GetStandard matches the first two entries by
            // their exact text.
            this.offset = new string[3] { "GB/T 14123-93", "GJB150.18-86", ObdeVio.MultiLanguage.GetText(2359) };
            pluseData = new Dictionary<string, StockWaveType>();
            // The localized pulse names become dictionary keys, so the four lookups must return
            // distinct texts, or Add throws an ArgumentException.
            this.pluse = new string[4] {ObdeVio.MultiLanguage.GetText(2360),
                                        ObdeVio.MultiLanguage.GetText(2361),
                                        ObdeVio.MultiLanguage.GetText(2362),
                                        ObdeVio.MultiLanguage.GetText(2363)};
            this.pluseData.Add(this.pluse[0], StockWaveType.HalfSinPluse);
            this.pluseData.Add(this.pluse[1], StockWaveType.BeheadPluse);
            this.pluseData.Add(this.pluse[2], StockWaveType.TrapeziaPluse);
            this.pluseData.Add(this.pluse[3], StockWaveType.FowardPluse);
        }

        /// <summary>
        /// 获取参数控件
        /// </summary>
        /// <returns>参数控件</returns>
        public UserControl GetParamControl()
        {
            // Returns this instance, so the host places this view directly in its layout.
            return this;
        }

        /// <summary>
        /// 释放控件
        /// </summary>
        public void DisposeControl()
        {
            // Only detaches the UI handlers; the chat and control references are still held
            // afterwards.
            this.DeleteEvents();
        }

        /// <summary>
        /// 设置画板
        /// </summary>
        /// <param name="chat">用户画板</param>
        /// <param name="control">业务控件</param>
        public void SetChat(Chat chat, CommonControl control)
        {
            this.chat = chat;
            this.stockControl = control as StockWaveControl;
            // The panel is filled before the callback is assigned, so the control's first refresh
            // request finds a panel that is already loaded.
            this.ReloadParam();
            this.stockControl.ReloadParam = new StockWaveControl.Reload(this.ReloadParam);
        }

        /// <summary>
        /// 重置参数
        /// </summary>
        public void ResetParam()
        {
            this.ReloadParam();
        }

        public void SetViewSync(bool bSync)
        {
            // Writes the sync flag into the checkbox of the shared commonSetup child control.
            this.commonSetup.ckbox_Sync.IsChecked = bSync;
        }

        public void AddChildControl(UserControl control)
        {
        }

        public CheckBox GetViewSyncCheckBox()
        {
            return this.commonSetup.ckbox_Sync;
        }

        /// <summary>
        /// 脉冲宽度文本变化函数
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">文本变化事件</param>
        private void txtPluseWidth_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Until SetChat provides a control there is nothing to write to, so the handler does
            // nothing.
            if (null == this.stockControl)
            {
                return;
            }

            // The text is clamped to the range 0 to 99999, then passed through the control's
            // PluseValidate, and that result is shown in the box and stored. For example, "-3"
            // becomes 0 before validation.
            float pluaseWidth = this.stockControl.PluseValidate(this.ConvertToFloat(this.txtPluseWidth.Text, 99999.0f));

            // 更新UI
            this.SetTextBox(this.txtPluseWidth, pluaseWidth);

            // 设置脉冲宽度
            this.stockControl.PluaseWidth = pluaseWidth;
        }

        /// <summary>
        /// 加速度文本变化函数
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">文本变化事件</param>
        private void txtAcceleration_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (null == this.stockControl)
            {
                return;
            }

            // Clamped to the range 0 to 99999, so "150000" is shown and stored as 99999.
            float acceleration = this.ConvertToFloat(this.txtAcceleration.Text, 99999.0f);

            // 更新UI
            this.SetTextBox(this.txtAcceleration, acceleration);

            // 设置加速度
            this.stockControl.Acceleration = acceleration;
        }

        /// <summary>
        /// 下限文本变化函数
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">文本变化事件</param>
        private void txtDownLimit_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (null == this.stockControl)
            {
                return;
            }

            // Limits are clamped to the range 0 to 100, so typing "250" rewrites the box to "100"
            // and stores 100 in both this field and the control.
            this.downLimit = this.ConvertToFloat(this.txtDownLimit.Text, 100.0f);
            this.SetTextBox(this.txtDownLimit, this.downLimit);
            this.stockControl.Downlimit = this.downLimit;
        }

        /// <summary>
        /// 上限文本变化函数
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">文本变化事件</param>
        private void txtUpLimit_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (null == this.stockControl)
            {
                return;
            }

            this.upLimt = this.ConvertToFloat(this.txtUpLimit.Text, 100.0f);
            this.SetTextBox(this.txtUpLimit, this.upLimt);
            this.stockControl.Uplimit = this.upLimt;
        }

        /// <summary>
        /// Combobox选择更改
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void cbbOffset_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (null == this.stockControl)
            {
                return;
            }

            // The index is stored on the control before either branch runs, so ReloadParam later
            // selects the same entry.
            this.stockControl.OffsetIndex = this.cbbOffset.SelectedIndex;

            // The last entry is the one that makes the limits editable; it is found by position,
            // not by text.
            if (this.cbbOffset.SelectedIndex == this.cbbOffset.Items.Count - 1)
            {
                // 自定义
                this.txtUpLimit.IsEnabled = this.txtDownLimit.IsEnabled = true;
                this.stockControl.Uplimit = this.ConvertToFloat(this.txtUpLimit.Text, 100.0f);
                this.stockControl.Downlimit = this.ConvertToFloat(this.txtDownLimit.Text, 100.0f);
                // Handlers are attached here, so if the text really changes, assigning Text runs
                // the limit TextChanged handlers, which parse the box again and push the value to
                // the control.
                this.txtUpLimit.Text = this.upLimt.ToString();
                this.txtDownLimit.Text = this.downLimit.ToString();
            }
            else
            {
                // 其他
                this.txtUpLimit.IsEnabled = this.txtDownLimit.IsEnabled = false;
                // For example, choosing "GJB150.18-86" sets both limits to 15 and shows "15" in
                // both locked boxes.
                float value = this.GetStandard();
                this.stockControl.Uplimit = value;
                this.stockControl.Downlimit = value;
                string text = value.ToString();
                this.txtDownLimit.Text = text;
                this.txtUpLimit.Text = text;
            }
        }

        /// <summary>
        /// 脉冲下拉框事件
        /// </summary>
		/// <param name="sender">事件类型</param>
        /// <param name="e">事件对象</param>
        private void cbbPluse_Selected(object sender, RoutedEventArgs e)
        {
            // SelectedValue is the StockWaveType enum value because SetParam sets
            // SelectedValuePath to "Value" on the dictionary items.
            this.stockControl.StockWaveType = (StockWaveType)this.cbbPluse.SelectedValue;
            this.SetImage();
        }

        /// <summary>
        /// 按钮恢复默认值
        /// </summary>
		/// <param name="sender">事件类型</param>
        /// <param name="e">事件对象</param>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            if (null == this.stockControl)
            {
                return;
            }

            // Restoring defaults is done by the control itself. If the control then calls the
            // ReloadParam callback, the panel is refilled.
            this.stockControl.ResetUserChat();
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvents()
        {
            // Each call adds a further subscription, so callers run DeleteEvents first to keep
            // exactly one handler per event.
            this.txtPluseWidth.TextChanged += new TextChangedEventHandler(this.txtPluseWidth_TextChanged);
            this.txtAcceleration.TextChanged += new TextChangedEventHandler(this.txtAcceleration_TextChanged);
            this.txtDownLimit.TextChanged += new TextChangedEventHandler(this.txtDownLimit_TextChanged);
            this.txtUpLimit.TextChanged += new TextChangedEventHandler(this.txtUpLimit_TextChanged);
            this.cbbOffset.SelectionChanged += new SelectionChangedEventHandler(this.cbbOffset_SelectionChanged);
            this.cbbPluse.SelectionChanged += new SelectionChangedEventHandler(this.cbbPluse_Selected);
            this.btnReset.Click += new RoutedEventHandler(this.btnReset_Click);
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        private void DeleteEvents()
        {
            // Removing a handler that is not attached has no effect, so ReloadParam can call this
            // before AddEvents has ever run.
            this.cbbOffset.SelectionChanged -= new SelectionChangedEventHandler(this.cbbOffset_SelectionChanged);
            this.cbbPluse.SelectionChanged -= new SelectionChangedEventHandler(this.cbbPluse_Selected);
            this.btnReset.Click -= new RoutedEventHandler(this.btnReset_Click);
            this.txtPluseWidth.TextChanged -= new TextChangedEventHandler(this.txtPluseWidth_TextChanged);
            this.txtAcceleration.TextChanged -= new TextChangedEventHandler(this.txtAcceleration_TextChanged);
            this.txtDownLimit.TextChanged -= new TextChangedEventHandler(this.txtDownLimit_TextChanged);
            this.txtUpLimit.TextChanged -= new TextChangedEventHandler(this.txtUpLimit_TextChanged);
        }

        /// <summary>
        /// 转换为Float
        /// </summary>
        /// <param name="text">文本框Text属性</param>
        /// <param name="max">最大值</param>
        /// <returns>浮点数</returns>
        private float ConvertToFloat(string text, float max)
        {
            float ft;
            // If parsing fails, ft is left at 0. Parsing uses the current culture's number format.
            float.TryParse(text.Trim(), out ft);
            // Examples: "-5" returns 0, "120" with max 100 returns 100, and "abc" returns 0.
            if (ft < 0)
            {
                return 0;
            }

            return ft > max ? max : ft;
        }

        /// <summary>
        /// 获取标准值
        /// </summary>
        /// <returns>标准值</returns>
        private float GetStandard()
        {
            // When nothing is selected, both locked limits get 0.
            if (null == this.cbbOffset.SelectedValue)
            {
                return 0.0f;
            }

            // The selected item is one of the offset strings, so the match is exact:
            // "GJB150.18-86" gives 15, "GB/T 14123-93" gives 20, and any other entry gives 0.
            string value = this.cbbOffset.SelectedValue.ToString();

            // 如果选第二个
            if (value == "GJB150.18-86")
            {
                return 15.0f;
            }

            // 如果选第一个
            if (value == "GB/T 14123-93")
            {
                return 20.0f;
            }

            // 如果是自定义 或者 其他
            return 0.0f;
        }

        /// <summary>
        /// 重新加载参数
        /// </summary>
        private void ReloadParam()
        {
            // Both references come from SetChat; if either is missing, the panel is left as it is.
            if (null == this.chat || null == this.stockControl)
            {
                return;
            }

            // Handlers are detached while SetParam assigns selections and text, so filling the
            // panel does not write the same values back into the control.
            this.DeleteEvents();
            this.SetParam();
            this.SetImage();
            this.AddEvents();
        }

        /// <summary>
        /// 赋值
        /// </summary>
        private void SetParam()
        {
            // The offset list is cleared before it is filled again, so repeated reloads do not add
            // duplicate entries.
            this.cbbOffset.Items.Clear();
            foreach (string o in this.offset)
            {
                this.cbbOffset.Items.Add(o);
            }

            // The combo box shows each dictionary key (the localized name) and returns the enum
            // value as SelectedValue.
            this.cbbPluse.DisplayMemberPath = "Key";
            this.cbbPluse.SelectedValuePath = "Value";
            this.cbbPluse.ItemsSource = this.pluseData;

            // The index must be set before the check below, which uses it to choose between
            // editable and locked limits.
            this.cbbOffset.SelectedIndex = this.stockControl.OffsetIndex;
            this.cbbPluse.SelectedValue = this.stockControl.StockWaveType;
            this.txtPluseWidth.Text = this.stockControl.PluaseWidth.ToString();
            this.txtAcceleration.Text = this.stockControl.Acceleration.ToString();
            if (this.cbbOffset.SelectedIndex == this.cbbOffset.Items.Count - 1)
            {
                // 自定义
                this.txtUpLimit.IsEnabled = this.txtDownLimit.IsEnabled = true;
                this.txtUpLimit.Text = this.stockControl.Uplimit.ToString();
                this.txtDownLimit.Text = this.stockControl.Downlimit.ToString();
            }
            else
            {
                this.txtUpLimit.IsEnabled = this.txtDownLimit.IsEnabled = false;
                // Locked limits show the standard value, not the values stored on the control.
                string value = this.GetStandard().ToString();
                this.txtUpLimit.Text = value;
                this.txtDownLimit.Text = value;
            }
        }

        /// <summary>
        /// 设置图片
        /// </summary>
        private void SetImage()
        {
            // The path is built from the language folder plus a file name for each pulse type, for
            // example "<language>\HalfSinPluse.png".
            string path = ObdeVio.MultiLanguage.LanguageType + "\\";
            StockWaveType type = this.stockControl.StockWaveType;
            switch (type)
            {
                case StockWaveType.HalfSinPluse:
                    path += "HalfSinPluse.png";
                    break;
                case StockWaveType.FowardPluse:
                    path += "FowardPluse.png";
                    break;
                case StockWaveType.TrapeziaPluse:
                    path += "TrapeziaPluse.png";
                    break;
                case StockWaveType.BeheadPluse:
                    path += "BeheadPluse.png";
                    break;
                default:
                    // An unknown type empties the path, so the check below skips loading and the
                    // previous image stays in place.
                    path = "";
                    break;
            }

            if (path.Contains(".png"))
            {
                this.imgSketch.Source = Common.DHNode.LoadBitmap(1, path);
            }
        }

        /// <summary>
        /// 设置文本框
        /// </summary>
        /// <param name="txtBox">文本框</param>
        /// <param name="v">参数</param>
        private void SetTextBox(TextBox txtBox, float v)
        {
            // Without detaching, writing the clamped text would run the same TextChanged handler
            // again from inside itself.
            this.DeleteEvents();
            txtBox.Text = v.ToString();
            this.AddEvents();
        }
    }
}
