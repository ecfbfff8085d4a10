/*
 * Shows a timed popup beside a WPF element, listing a localized header line followed by the given
 * strings. ShowTip fills the shared ItemsControl and opens the popup through the popup's
 * dispatcher. It then starts a one-second DispatcherTimer that counts the requested seconds down
 * and calls CloseTip. CloseTip clears the items, closes the popup and stops the timer; it also
 * runs when the popup is clicked, and StaysOpen false lets a click elsewhere close it too. One
 * popup, item list and timer are reused across calls.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace FenbeVel
{
    public class ShowPop
    {
        Popup tipPop;
        ItemsControl infoItems;
        DispatcherTimer timer;

        /// <summary>
        /// Builds a vertical gradient from opaque white at the top to a light grey at the bottom,
        /// used as the item list's background.
        /// </summary>
        LinearGradientBrush GetBrush()
        {
            LinearGradientBrush backBrush = new LinearGradientBrush();

            backBrush.StartPoint = new Point(0, 0);
            backBrush.EndPoint = new Point(0, 1);

            GradientStop startgradientStop = new GradientStop();
            startgradientStop.Offset = 0;
            startgradientStop.Color = Color.FromArgb(255, 255, 255, 255);

            GradientStop endgradientStop = new GradientStop();
            endgradientStop.Offset = 1;
            endgradientStop.Color = Color.FromArgb(255, 236, 235, 230); //#FFECEBE6

            backBrush.GradientStops.Add(startgradientStop);
            backBrush.GradientStops.Add(endgradientStop);

            return backBrush;
        }


        public ShowPop()
        {
            tipPop = new Popup();
            tipPop.StaysOpen = false;
            tipPop.AllowsTransparency = true;
            tipPop.Focusable = false;
            tipPop.MouseLeftButtonDown += new MouseButtonEventHandler(tipPop_MouseLeftButtonDown);

            infoItems = new ItemsControl();
            infoItems.FocusVisualStyle = null;
            infoItems.BorderThickness = new Thickness(1);
            infoItems.Background = GetBrush();
            infoItems.BorderBrush = Brushes.Black;
            infoItems.Foreground = Brushes.Black;
            tipPop.Child = infoItems;

            // Relative placement measures the offsets from the target's top-left corner; ShowTip
            // sets them on each call.
            tipPop.Placement = PlacementMode.Relative;
        }


        public void ShowTip(List<string> infos, int second, FrameworkElement element)
        {
            // An empty list or a missing target shows nothing and leaves any running timer
            // untouched.
            if ( infos == null || infos.Count == 0 || element==null)
                return;

            // The UI work is handed to a pool thread that posts it onto the popup's dispatcher, so
            // it runs after ShowTip returns and after the timer below has started.
            System.Threading.ThreadPool.QueueUserWorkItem(

                //UI操作不能来自另外的线程
            delegate
            {
                tipPop.Dispatcher.BeginInvoke(new Action(() =>
                {
                    infoItems.Items.Clear();
                    infoItems.Items.Add(CreateTextBlock(ObdeVio.MultiLanguage.GetText(18505), new Thickness(7, 7, 7, 0)));

                    for (int i = 0; i < infos.Count; i++)
                    {
                        Thickness thickness = new Thickness(7, 0, 7, 0);
                        string strtmp = infos[i];

                        // Only the last line gets a bottom margin and the header supplies the top
                        // one, so the list is padded by 7 on every side.
                        if (i == infos.Count - 1)
                            thickness = new Thickness(7, 0, 7, 7);
                        infoItems.Items.Add(CreateTextBlock(strtmp, thickness));
                    }

                    tipPop.PlacementTarget = element;

                    double a = element.ActualWidth;
                    // Offsets of width+7 and height+7 put the popup just past the element's
                    // bottom-right corner; an 80x30 element gives 87 and 37, the same values as
                    // the NaN fallbacks.
                    double HorizontalOffset = (a.Equals(Double.NaN)) ? 87 : a + 7;

                    double t = element.ActualHeight;
                    double VerticalOffset = (t.Equals(Double.NaN)) ? 37 : t + 7;

                    tipPop.HorizontalOffset = HorizontalOffset;
                    tipPop.VerticalOffset = VerticalOffset;
                    tipPop.IsOpen = true;

                })//new delegate
               );//delegate
            }//work item
           );//work item

            // The previous countdown is stopped, so a new call restarts the timing and an older
            // timer cannot close the new tip early.
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
            // Created without a dispatcher argument, the timer ticks on the thread that called
            // ShowTip.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(1);

            timer.Tick += (d, e) =>
            {
                // This decrements the captured parameter: with 3, the ticks at 1, 2 and 3 seconds
                // bring it to 0 and close the tip, while 0 or less closes on the first tick.
                second--;
                if (second <= 0) CloseTip();
            };
            timer.Start();
        }

        TextBlock CreateTextBlock(string str, Thickness m_Thickness)
        {
            TextBlock text = new TextBlock();
            text.Text = str;
            text.Margin = m_Thickness;

            return text;
        }

        void CloseTip()
        {
            Action actionTmp = null;

            //TIPS节点容器非空时清除节点
            this.tipPop.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.infoItems.Items.Clear();
                tipPop.IsOpen = false;
            }));

            //TIPS计时器非空时清除
            if (timer != null)
            {
                // Stopping is posted to the timer's own dispatcher rather than done inline.
                System.Windows.Threading.Dispatcher disp = timer.Dispatcher;
                if (actionTmp == null)
                    actionTmp = () =>
                    {
                        timer.Stop(); timer = null;
                    };

                disp.BeginInvoke(actionTmp);
            }
        }

        void tipPop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CloseTip();
        }
    }
}
