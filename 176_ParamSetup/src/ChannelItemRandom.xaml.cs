/*
 * A user control that lets the user edit a breadth value in place. Clicking its grid hides every
 * other item's text box through HideAll and the HideAllControlTextboxBesideItesSelf event, then
 * shows this text box. Pressing Enter or leaving the box hides it again and writes the parsed
 * number to the SignalSourceParam found for the sender.
 */
using ParamCommonControl;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParamSetup
{
	public partial class ChannelItemRandom : UserControl, IHide
	{
		/// <summary>
		/// Set by a click and cleared on the first commit, so pressing Enter and then losing focus
		/// writes the value only once.
		/// </summary>
		private bool isEdit=false;
        /// <summary>
        ///  声明事件实例
        /// </summary>
        public event Action<object> HideAllControlTextboxBesideItesSelf;


        public ChannelItemRandom()
		{
            InitializeComponent();
        }

        /// <summary>
        ///  编辑Sender框空间背景。显示Textbox掩盖Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void gridParam_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
            HideAll();
            sender.ShowTextBox();
            isEdit = true;
		}

        /// <summary>
        ///  隐藏所有Textbox，掩盖Button
        /// </summary>
        public void HideAll()
        {
            if (HideAllControlTextboxBesideItesSelf != null) {

                // Passes this control so handlers can tell which item raised the event.
                HideAllControlTextboxBesideItesSelf(this);

            }
            this.txtBreadth.HideTextBox();

        }


        private void BreadthKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter reuses the lost-focus path; because isEdit is cleared there, the real
                // LostFocus that follows skips the write.
                this.BreadthLostFocus(sender, null);
            }

        }
        /// <summary>
        ///  输入框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void BreadthLostFocus(object sender, RoutedEventArgs e)
		{
			this.txtBreadth.HideTextBox();
			if (this.isEdit)
			{
				this.isEdit = false;
                float num = 0f;
                bool isint = false;
				SignalSourceParam wpfChannel = SignalSourceParam.GetWPFChannel(sender, out num, out isint);
				if (wpfChannel != null)
				{
					// When isint is false, num is ignored and the channel keeps its current
					// Breadth.
					if (isint)
					{
						wpfChannel.Breadth = num;
					}
					else
					{
						wpfChannel.Breadth = (float)wpfChannel.Breadth;
					}
				}
			}
		}
    }
	
}
