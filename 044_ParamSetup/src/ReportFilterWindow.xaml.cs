/*
 * Dialog that lets the user edit the four Acr, Amr and ID byte values of a CAN channel parameter.
 * The caller must call SetParam first: it stores the parameter, hardware channel and controller
 * and fills the twelve text boxes. The OK handler checks that every box holds an integer from 0 to
 * 255 and, only then, writes the bytes back, applies the channel change through
 * ChangeChannel.ChangeChannelInfo and closes. Cancel closes without writing anything.
 */
using Common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ParamSetup
{
    /// <summary>
    /// ReportFilterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReportFilterWindow : FenbeVel.DHWindow
    {
        public ReportFilterWindow()
        {
            InitializeComponent();
            // Pairs each input box with its caption label, so CheckValue can name the failing
            // field in its error message.
            m_Dic = new Dictionary<TextBox, TextBlock>
            {
                { txtAcr0, tbAcr0 }, { txtAcr1, tbAcr1 }, { txtAcr2, tbAcr2 }, { txtAcr3, tbAcr3 },
                { txtAMR0, tbAMR0 }, { txtAMR1, tbAMR1 }, { txtAMR2, tbAMR2 }, { txtAMR3, tbAMR3 },
                { txtId0, tbId0 }, { txtId1, tbId1 }, { txtId2, tbId2 }, { txtId3, tbId3 }
            };
        }


        #region 成员变量

        private Channel.CANChnParam m_CANChnParam;
        private Channel.HardChannel m_HardChannel;
        private IHardWareCtrl m_HardWareCtrl;
        private IMainController m_MainController;

        private Dictionary<TextBox, TextBlock> m_Dic;

        #endregion


        #region 成员函数

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="canChnParam"></param>
        /// <param name="hardChannel"></param>
        public void SetParam(IMainController iMainController, Channel.CANChnParam canChnParam, Channel.HardChannel hardChannel)
        {
            m_CANChnParam = canChnParam;
            m_HardChannel = hardChannel;
            m_MainController = iMainController;
            // The hardware controller is fetched once here and reused when the OK button applies
            // the change.
            m_HardWareCtrl = iMainController.GetHardWareCtrl();

            // Only indexes 0 to 3 are shown; any further entries of these collections are neither
            // displayed nor changed.
            txtAcr0.Text = canChnParam.m_cAcr[0].ToString();
            txtAcr1.Text = canChnParam.m_cAcr[1].ToString();
            txtAcr2.Text = canChnParam.m_cAcr[2].ToString();
            txtAcr3.Text = canChnParam.m_cAcr[3].ToString();


            txtAMR0.Text = canChnParam.m_cAmr[0].ToString();
            txtAMR1.Text = canChnParam.m_cAmr[1].ToString();
            txtAMR2.Text = canChnParam.m_cAmr[2].ToString();
            txtAMR3.Text = canChnParam.m_cAmr[3].ToString();

            txtId0.Text = canChnParam.m_cID[0].ToString();
            txtId1.Text = canChnParam.m_cID[1].ToString();
            txtId2.Text = canChnParam.m_cID[2].ToString();
            txtId3.Text = canChnParam.m_cID[3].ToString();
        }

        #endregion

        #region 函数

        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            bool bTest = CheckValue();
            // On a failed check the window stays open and the stored parameter is left untouched.
            if (bTest)
            {
                // The byte casts cannot wrap because CheckValue has limited every box to 0 to 255,
                // so "300" is rejected rather than stored as 44.
                m_CANChnParam.m_cAcr[0] = (byte)ObdeVio.ExtFun.ToInt(txtAcr0.Text);
                m_CANChnParam.m_cAcr[1] = (byte)ObdeVio.ExtFun.ToInt(txtAcr1.Text);
                m_CANChnParam.m_cAcr[2] = (byte)ObdeVio.ExtFun.ToInt(txtAcr2.Text);
                m_CANChnParam.m_cAcr[3] = (byte)ObdeVio.ExtFun.ToInt(txtAcr3.Text);



                m_CANChnParam.m_cAmr[0] = (byte)ObdeVio.ExtFun.ToInt(txtAMR0.Text);
                m_CANChnParam.m_cAmr[1] = (byte)ObdeVio.ExtFun.ToInt(txtAMR1.Text);
                m_CANChnParam.m_cAmr[2] = (byte)ObdeVio.ExtFun.ToInt(txtAMR2.Text);
                m_CANChnParam.m_cAmr[3] = (byte)ObdeVio.ExtFun.ToInt(txtAMR3.Text);

                m_CANChnParam.m_cID[0] = (byte)ObdeVio.ExtFun.ToInt(txtId0.Text);
                m_CANChnParam.m_cID[1] = (byte)ObdeVio.ExtFun.ToInt(txtId1.Text);
                m_CANChnParam.m_cID[2] = (byte)ObdeVio.ExtFun.ToInt(txtId2.Text);
                m_CANChnParam.m_cID[3] = (byte)ObdeVio.ExtFun.ToInt(txtId3.Text);

                // Runs after all twelve values are written, so the channel change sees the edited
                // parameter.
                ChangeChannel.ChangeChannelInfo(m_MainController, m_HardWareCtrl, m_HardChannel);

                Close();
            }
        }


        /// <summary>
        /// 检测文本框
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool CheckTextBox(string str)
        {
            int tmpInt;
            bool bRet = false;
            //正则表达式不好使，使用笨方法检测：是否为数字，是否在0~255之间
            if (!int.TryParse(str, out tmpInt))
            {
                bRet = false;
            }
            else
            {
                // Examples: "-1" fails here, "256" fails in the next branch, and "255" passes.
                if (tmpInt < 0)
                {
                    bRet = false;
                }
                else if (tmpInt > 255)
                {
                    bRet = false;
                }
                else if (string.IsNullOrEmpty(str))
                {
                    bRet = false;
                }
                else
                {
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// 检测所有文本框的值
        /// </summary>
        private bool CheckValue()
        {
            // Every box is checked before any value is written, so a bad entry leaves all twelve
            // values unchanged.
            foreach (TextBox mTextBox in m_Dic.Keys)
            {
                bool IsCorrect = CheckTextBox(mTextBox.Text);
                // Stops at the first invalid box, so only one field is reported per click.
                if (!IsCorrect)
                {
                    string strName = m_Dic[mTextBox].Text;

                    //去掉后面的冒号
                    strName = strName.Substring(0, strName.Length - 1);

                    string strMessage = ObdeVio.MultiLanguage.GetText(21658);
                    // The localized text is used as a format string, with the field caption
                    // filling its first placeholder.
                    strMessage = string.Format(strMessage, strName);

                    MessageBox.Show( strMessage);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without validating or writing back, so the edits are discarded.
            Close();
        }

        #endregion
    }

}
