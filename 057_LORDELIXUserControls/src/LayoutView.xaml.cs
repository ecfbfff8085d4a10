/*
 * Turns icon selection, button clicks and module-name edits into a single EventChange event, each
 * tagged with an ArgsType and an optional payload. Every handler fills and raises the one
 * OverViewEventArgs instance made in the constructor, and raises nothing when no subscriber is
 * attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using MilaRix;

namespace LORDELIX.UserControls
{
    public partial class LayoutView : UserControl
    {
        public event EventHandler<OverViewEventArgs> EventChange;
        /// <summary>
        /// Reused for every raise instead of being created per event, so a handler that keeps this
        /// reference will see ArgType and Args change on the next event.
        /// </summary>
        OverViewEventArgs overViewEventArgs;

        public LayoutView()
        {
            InitializeComponent();
            // Must exist before any handler runs, because the handlers write into it without a
            // null check.
            overViewEventArgs = new OverViewEventArgs();
        }

        private void cbIcon_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The as cast yields null when nothing is selected or the item is not an Image, and
            // that null is passed on as Args.
            Image image = cbIcon.SelectedItem as Image;
            if (EventChange != null)
            {
                overViewEventArgs.ArgType = ArgsType.Icon;
                overViewEventArgs.Args = image;
                EventChange(this, overViewEventArgs);
            }
        }

        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            if (EventChange != null)
            {
                // Args is not reset here, so for TurnLeft, TurnRight and Delete it still holds
                // whatever the previous event stored, such as an Image or text.
                overViewEventArgs.ArgType = ArgsType.TurnLeft;
                EventChange(this, overViewEventArgs);
            }
        }

        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            if (EventChange != null)
            {
                overViewEventArgs.ArgType = ArgsType.TurnRight;
                EventChange(this, overViewEventArgs);
            }
        }

        private void btnAddMain_Click(object sender, RoutedEventArgs e)
        {
            if (EventChange != null)
            {
                overViewEventArgs.ArgType = ArgsType.Add;
                // Add carries the currently selected icon, read the same way as in the selection
                // handler.
                Image image = cbIcon.SelectedItem as Image;
                overViewEventArgs.Args = image;
                EventChange(this, overViewEventArgs);
            }
        }

        private void btnDelMain_Click(object sender, RoutedEventArgs e)
        {
            if (EventChange != null)
            {
                overViewEventArgs.ArgType = ArgsType.Delete;
                EventChange(this, overViewEventArgs);
            }
        }

        public void txtModuleName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (EventChange != null)
            {
                // Text is read on each change, so Args holds the whole current name, for example
                // "Mo" and then "Mod".
                overViewEventArgs.Args = txtModuleName.Text;
                overViewEventArgs.ArgType = ArgsType.Text;
                EventChange(this, overViewEventArgs);
            }
        }
    }

    /// <summary>
    /// Mutable carrier in which ArgType names the action and Args holds an Image, a string or a
    /// value left from an earlier event.
    /// </summary>
    public class OverViewEventArgs : EventArgs
    {
        public OverViewEventArgs() { }
        public OverViewEventArgs(ArgsType ArgsType, object Args)
        {
            this.ArgType = ArgsType;
            this.Args = Args;
        }

        private ArgsType _argType;
        public ArgsType ArgType
        {
            get { return _argType; }
            set { _argType = value; }
        }

        private object _Args;
        public object Args
        {
            get { return _Args; }
            set { _Args = value; }
        }
    }
}
