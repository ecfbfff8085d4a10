/*
 * Edits two numbers of the SignalSourceParam held in DataContext: the reference value and the
 * range, each from its own text box. A box commits when it loses focus, and Enter commits through
 * the same handler. Input that is empty, unparsable or negative is not stored. Nothing happens
 * while DataContext is any other type.
 */
#region 公共类库
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Channel;
#endregion

namespace ParamCommonControl
{
    /// <summary>
    /// 通道回馈
    /// </summary>
    public partial class ChannelFeedBack : UserControl
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ChannelFeedBack()
        {
            // InitializeComponent must run first, because the handlers below attach to txtRefValue
            // and txtRange, which it creates.
            InitializeComponent();
            // Removing before adding keeps each handler attached once; -= on a handler that was
            // never attached has no effect.
            RemoveEvent();
            AddEvent();
        }
        #endregion

        #region 方法:RemoveEvent()
        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            this.txtRefValue.KeyDown -= new KeyEventHandler(txtRefValue_KeyDown);
            this.txtRefValue.LostFocus -= new RoutedEventHandler(txtRefValue_LostFocus);
            this.txtRange.KeyDown -= new KeyEventHandler(txtRange_KeyDown);
            this.txtRange.LostFocus -= new RoutedEventHandler(txtRange_LostFocus);
        }
        #endregion

        #region 方法:AddEvent()
        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            this.txtRefValue.KeyDown += new KeyEventHandler(txtRefValue_KeyDown);
            this.txtRefValue.LostFocus += new RoutedEventHandler(txtRefValue_LostFocus);
            this.txtRange.KeyDown += new KeyEventHandler(txtRange_KeyDown);
            this.txtRange.LostFocus += new RoutedEventHandler(txtRange_LostFocus);
        }
        #endregion

        #region 方法:textbox控件
        /// <summary>
        /// 回车键-界面没有及时更新
        /// </summary>
        private void txtRange_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The event args are passed as null, and the LostFocus handler never reads them.
                txtRange_LostFocus(sender, null);
            }
        }
        /// <summary>
        /// 更改数据 lostfocus区分大小写
        /// </summary>
        private void txtRange_LostFocus(object sender, RoutedEventArgs e)
        {
            // DataContext is read again on every commit, so if it is replaced by another
            // SignalSourceParam, edits go to the new one.
            SignalSourceParam ssp = GetSiganlSourceParam();
            if (ssp == null)
            {
                return;
            }
            string str = txtRange.Text;
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            float f;
            // float.TryParse uses the current culture, so "1.5" fails where the decimal separator
            // is a comma, and the edit is dropped.
            if (!float.TryParse(str, out f)
                )
            {
                return;
            }
            if (f < 0)
            {
                // A negative value is not stored; the current RefRange is assigned back to itself.
                // For example, "-3" leaves RefRange as it was, while "3" stores 3.
                ssp.RefRange = ssp.RefRange;
                return;
            }
            ssp.RefRange = f;
        }
        /// <summary>
        /// 回车键-界面没有即使更新
        /// </summary>
        private void txtRefValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtRefValue_LostFocus(sender, null);
            }
        }         
        /// <summary>
        /// 更改数据 lostfocus区分大小写
        /// </summary>
        private void txtRefValue_LostFocus(object sender, RoutedEventArgs e)
        {
            SignalSourceParam ssp = GetSiganlSourceParam();
            if (ssp == null)
            {
                return;
            }

            string str = txtRefValue.Text;
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            float f;
            if (!float.TryParse(str, out f)
                )
            {
                return;
            }
            if (f < 0)
            {
                // Same rule as for the range: zero is accepted, and a negative entry keeps the old
                // RefValue.
                ssp.RefValue = ssp.RefValue;
                return;
            }
            ssp.RefValue = f;
        }
        #endregion

        #region GetSiganlSourceParam()
        /// <summary>
        /// 获取当前绑定的SiganlSourceParam
        /// </summary>
        private SignalSourceParam GetSiganlSourceParam()
        {
            // Returns null for any DataContext that is not a SignalSourceParam, including null,
            // and each commit handler treats that as nothing to do.
            if (!(this.DataContext is SignalSourceParam))
            {
                return null;
            }
            return this.DataContext as SignalSourceParam;
        }
        #endregion
    }
}
