/*
 * Turns the controls of a layout editing panel into one EventChange event. ArgType tells
 * subscribers which action happened, and for some actions Args carries a value. Every raise reuses
 * the single overViewEventArgs instance, and nothing is raised while there are no subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace MilaRix
{
    public partial class LayoutView : UserControl
    {
        public event EventHandler<OverViewEventArgs> EventChange;

        /// <summary>
        /// Shared across all raises: TurnLeft, TurnRight and Delete do not set Args, so for those
        /// it still holds whatever the previous Icon, Add or Text raise stored.
        /// </summary>
        private OverViewEventArgs overViewEventArgs = new OverViewEventArgs();

        public LayoutView()
        {
            InitializeComponent();
            cbIcon.SelectionChanged += new SelectionChangedEventHandler(cbIcon_SelectionChanged);
        }

        //选择图片 事件
        private void cbIcon_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null when nothing is selected or the selected item is not an Image, and that null is
            // passed on in Args.
            Image image = cbIcon.SelectedItem as Image;

            if (EventChange != null)
            {
                overViewEventArgs.ArgType = ArgsType.Icon;
                overViewEventArgs.Args = image;
                EventChange(this, overViewEventArgs);
            }
        }

        //向左旋转 事件
        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            if (EventChange != null)
            {
                overViewEventArgs.ArgType = ArgsType.TurnLeft;                
                EventChange(this, overViewEventArgs);
            }
        }

        //向右旋转 事件
        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            if (EventChange != null)
            {
                overViewEventArgs.ArgType = ArgsType.TurnRight;
                EventChange(this, overViewEventArgs);
            }
        }

        //增加 一条序列 事件
        private void btnAddMain_Click(object sender, RoutedEventArgs e)
        {
            if (EventChange != null)
            {
                overViewEventArgs.ArgType = ArgsType.Add;
                // Sends the icon currently chosen, or null, along with the Add action.
                overViewEventArgs.Args = cbIcon.SelectedItem as Image;
                EventChange(this, overViewEventArgs);
            }
        }

        //删除一条序列 事件
        private void btnDelMain_Click(object sender, RoutedEventArgs e)
        {
            if (EventChange != null)
            {
                overViewEventArgs.ArgType = ArgsType.Delete;
                EventChange(this, overViewEventArgs);
            }
        }

        //重命名 事件
        public void txtModuleName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (EventChange != null)
            {
                overViewEventArgs.ArgType = ArgsType.Text;
                // Raised on every text change, so handlers receive each intermediate value while
                // the user types.
                overViewEventArgs.Args = txtModuleName.Text;
                EventChange(this, overViewEventArgs);
            }
        }
    }

    //层叠界面 自定义事件
    public class OverViewEventArgs : EventArgs
    {
        public ArgsType ArgType
        {
            get;
            set;
        }

        public object Args
        {
            get;
            set;
        }

        public OverViewEventArgs()
        {
        }

        /// <summary>
        /// Lets callers build the arguments in one step; the parameterless constructor leaves
        /// ArgType at its default and Args null.
        /// </summary>
        public OverViewEventArgs(ArgsType ArgsType, object Args)
        {
            this.ArgType = ArgsType;
            this.Args = Args;
        }
    }
}
