/*
 * Two template selectors for grid cells: one always hands back its single configured template, the
 * other picks the edit or display template from a static flag at the moment a cell asks.
 */
namespace ParamSetup
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// 工程单位模板选择
    /// </summary>
    class EIDCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 模板
        /// </summary>
        public DataTemplate DataTempate
        {
            get;
            set;
        }

        /// <summary>
        /// 选择模板
        /// </summary>
        /// <param name="item">数据源</param>
        /// <param name="container">DataGridCell的控件</param>
        /// <returns>DataTemplate</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Both arguments are ignored, so every cell gets the same template, or null if none
            // was set.
            return DataTempate;
        }
    }

    /// <summary>
    /// 工程单位模板选择
    /// </summary>
    class EIDCellEditingTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 编辑模板
        /// </summary>
        public DataTemplate EditTempate
        {
            get;
            set;
        }

        /// <summary>
        /// 显示模板
        /// </summary>
        public DataTemplate DisplayTemplate
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The static flag is read each time a cell is templated, so changing it affects cells
            // templated afterwards, not ones already shown.
            if (ChannelSetup.m_IsCanModifyEId)
            {
                return EditTempate;
            }
            else
            {
                return DisplayTemplate;
            }
        }
    }

}
