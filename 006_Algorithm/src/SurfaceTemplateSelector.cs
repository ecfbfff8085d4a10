/*
 * Picks a data template by looking up, from the container, a resource keyed by the item's runtime
 * type name; for example, a ProjectThreeReflectorsProxy item uses the resource with that key.
 */
using System.Windows.Controls;
using System.Windows;

namespace Algorithm
{
    /// <summary>
    /// 面增加模板选择器
    /// </summary>
    public class SurfaceTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                return null;
            }

            if (container is FrameworkElement)
            {
                //这里使用实例类型匹配键值
                string name = item.GetType().Name;

                FrameworkElement element = container as FrameworkElement;
                // Yields null when no such resource exists; the base selector is used only for
                // containers that are not framework elements.
                DataTemplate findTemplate = element.TryFindResource(name) as DataTemplate;

                return findTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
