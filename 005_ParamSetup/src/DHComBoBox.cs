using System.Windows;
using System.Windows.Controls;

namespace ParamSetup
{
    /// <summary>
    /// 内部定义的组合框
    /// 主要扩展原生控制
    /// </summary>
    internal class DHComBoBox : ComboBox
    {
        /// <summary>
        /// 临时数据缓存
        /// </summary>
        private string TempValue { get; set; }

        /// <summary>
        /// 函数重载
        /// </summary>
        /// <param name="e">当前控件选中改变事件参数</param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // The text is read before the base call, because the base call replaces Text with the
            // newly selected item.
            string precontent = this.Text;

            base.OnSelectionChanged(e);


            // 如果已经按下，记录选择项内容
            if (this.IsDropDownOpen)
            {
                // While the dropdown is open the user is picking from the list, so the new
                // selection text is kept.
                this.TempValue = this.Text;
            }
            else
            {
                // 解决直接输入参数值选择的问题
                this.TempValue = this.Text;
            }


        }

        /// <summary>
        /// 当前选择值
        /// </summary>
        public string Value
        {

            get
            {
                string vl = "";

                // 如果用于直接输入文本，设置编辑后，必须先切换一次焦点，才能获取到最新的Text的值
                if (this.SelectedIndex == -1)
                {
                    // With no selected item the typed text is the value; with a selection the
                    // value cached in OnSelectionChanged is used instead.
                    vl = this.Text;
                }
                else
                {
                    vl = this.TempValue;
                }

                return vl;

            }
        }
    }
}
