using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Channel;

namespace DORVAREN.Demarcate
{
     public partial class ADemarcateParameterControl : UserControl
    {
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "ADemarcateParameterControl";
            this.ResumeLayout(false);
        }

        #region

        /// <summary>
        /// 修改采集通道码表里的参数
        /// </summary>
        /// <param name="textbox"></param>
        /// <param name="parameterId"></param>
        /// <param name="lstParamInfo"></param>
        protected void ModifyParameter(TextBox textbox, int parameterId, List<ShowParamInfo> lstParamInfo)
        {
            ModifyParameter(textbox.Text, parameterId, lstParamInfo);
        }

        /// <summary>
        /// 修改采集通道码表里的参数
        /// </summary>
        /// <param name="combobox"></param>
        /// <param name="parameterId"></param>
        /// <param name="lstParamInfo"></param>

        protected void ModifyParameter(ComboBox combobox, int parameterId, List<ShowParamInfo> lstParamInfo)
        {
            ModifyParameter(combobox.Text, parameterId, lstParamInfo);
        }

        /// <summary>
        /// 修改采集通道码表里的参数
        /// </summary>
        /// <param name="parameterValue"></param>
        /// <param name="parameterId"></param>
        /// <param name="lstParamInfo"></param>

        protected void ModifyParameter(string parameterValue, int parameterId, List<ShowParamInfo> lstParamInfo)
        {
            bool bNeedHardSet = false;
            foreach (ShowParamInfo showParamInfo in lstParamInfo)
            {
                if (showParamInfo.ShowParamID == parameterId)
                {
                    bNeedHardSet = showParamInfo.IsNeedHardSet;
                    break;
                }
            }
            

            DemarcateEnv.Instance.HardWare.ModifyParam(this.SelectedChannel, parameterId, parameterValue, bNeedHardSet, true);
        }


        /// <summary>
        /// 已知仪器类型/仪器型号/采集通道，参数号，来初始化界面
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="channel"></param>
        /// <param name="parameterId"></param>

        protected void BindTextBox(TextBox textBox, HardChannel channel, int parameterId)
        {
            textBox.Text = DemarcateEnv.Instance.GetParamValue(channel, parameterId);
        }

        /// <summary>
        /// 已知仪器类型/仪器型号/采集通道，参数号，来初始化界面
        /// </summary>
        /// <param name="combobox"></param>
        /// <param name="channel"></param>
        /// <param name="parameterId"></param>
        protected void BindCombobox(ComboBox combobox, HardChannel channel, int parameterId)
        {
            List<string> items = DemarcateEnv.Instance.GetParamSelectValue(channel, parameterId);
            combobox.Items.Clear();
            foreach (string strItem in items)
            {
                combobox.Items.Add(strItem);
            }

            string defaultValue = DemarcateEnv.Instance.GetParamValue(channel, parameterId);
            combobox.SelectedIndex = items.IndexOf(defaultValue);
            combobox.Enabled = combobox.Items.Count > 0;
        }

        #endregion

        #region 事件

        /// <summary>
        /// 下载前需要做的工作
        /// </summary>
        private event EventHandler<ParameterDownloadingEventArgs> m_ParameterDownloading;
        public event EventHandler<ParameterDownloadingEventArgs> ParameterDownloading
        {
            add { this.m_ParameterDownloading += value; }
            remove { this.m_ParameterDownloading -= value; }
        }

        //下载后需要做的工作
        private event EventHandler m_ParameterDownloaded;
        public event EventHandler ParameterDownloaded
        {
            add { this.m_ParameterDownloaded += value; }
            remove { this.m_ParameterDownloaded -= value; }
        }

        private event EventHandler m_ParameterChanged;
        public event EventHandler ParameterChanged
        {
            add { this.m_ParameterChanged += value; }
            remove { this.m_ParameterChanged -= value; }
        }

        protected virtual void OnParameterDownloading(object sender, ParameterDownloadingEventArgs e)
        {
            if (m_ParameterDownloading == null || e.Cancel)
                return;
            m_ParameterDownloading(sender, e);
        }

        protected virtual void OnParameterDownloaded(object sender, EventArgs e)
        {
            if (m_ParameterDownloaded == null)
                return;
            m_ParameterDownloaded(sender, e);
        }

        protected void OnParameterChanged(object sender,EventArgs e)
        {
            if (m_ParameterChanged == null)
                return;
            m_ParameterChanged(sender, e);
        }

        #endregion


        /// <summary>
        /// 处理量程列表(最大值10000,加入自定义可能会出现没有分量程的那种情况)
        /// </summary>
        /// <param name="lstRes"></param>
        public void DealRangeList(ref List<string> lstRes)
        {
            List<string> newListRes = new List<string>();
            foreach (string rangeStr in lstRes)
            {
                if (float.Parse(rangeStr) > 10000)
                {
                    continue;
                }
                newListRes.Add(rangeStr);
            }

            lstRes = newListRes;
        }
    }
}
