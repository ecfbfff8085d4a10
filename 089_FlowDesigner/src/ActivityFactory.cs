/*
 * Abstract palette item that carries a bindable thumbnail and activity name plus a FactoryID.
 * Subclasses produce either a real Activity bound to a given DesignerCanvas or a separate instance
 * used only as a drag preview.
 */
using System.Windows;
using System.Windows.Controls;

namespace FlowDesigner
{
    public abstract class ActivityFactory : ContentControl
    {
        public static readonly DependencyProperty ThumbProperty = DependencyProperty.Register("Thumb", typeof(UIElement), typeof(ActivityFactory));
        public static readonly DependencyProperty ActivityNameProperty = DependencyProperty.Register("ActivityName", typeof(string), typeof(ActivityFactory));

        public abstract Activity CreateActivity(DesignerCanvas canvas);
        public abstract Activity CreateDragDemo();

        public string FactoryID
        {get;set;}

        public UIElement Thumb
        {
            get { return (UIElement)GetValue(ThumbProperty); }
            set { SetValue(ThumbProperty, value); }
        }

        public string ActivityName
        {
            get { return (string)GetValue(ActivityNameProperty); }
            set { SetValue(ActivityNameProperty, value); }
        }
    }
}
