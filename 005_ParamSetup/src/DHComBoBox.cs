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
            base.OnSelectionChanged(e);

            // Whether the item was picked from the open list or typed, the new selection text is kept.
            this.TempValue = this.Text;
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
