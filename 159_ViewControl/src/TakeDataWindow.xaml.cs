/*
 * A WPF window that lists values read from a Chat and lets the user delete them. FlashData runs a
 * query on the Chat and turns each returned tuple's list of doubles into one TakeNum row per
 * value. It then refills the collection bound to TakeNumInfo. The constructor and the refresh
 * button both call FlashData. Clicking a text block asks for confirmation, sends a delete command
 * for that row and then reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Display;

namespace ViewControl
{
    /// <summary>
    /// TakeDataWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TakeDataWindow : Window
    {
        /// <summary>
        /// The collection is bound once in the constructor. FlashData clears and refills it rather
        /// than replacing it, so the grid keeps its binding.
        /// </summary>
        private ObservableCollection<TakeNum> m_TakeNums;

        private Chat m_Chat;

        public TakeDataWindow(Chat chat)
        {
            InitializeComponent();
            m_Chat = chat;
            m_TakeNums = new ObservableCollection<TakeNum>();
            TakeNumInfo.ItemsSource = m_TakeNums;
            FlashData();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnFlash_Click(object sender, RoutedEventArgs e)
        {
            FlashData();
        }

        private void FlashData()
        {
            QueryCommand query = new QueryCommand(130);
            m_Chat.Query(query);
            List<Tuple<string, string, List<double>>> re = query.m_wParam as List<Tuple<string, string, List<double>>>;
            // If the result is missing or of another type, the current rows stay as they are.
            if (re == null)
                return;
            m_TakeNums.Clear();
            foreach (var data in re)
            {
                List<double> list = data.Item3;
                for (int i = 0; i < list.Count; i++)
                {
                    double value = list[i];
                    TakeNum tn = new TakeNum();
                    tn.TestName = data.Item1;
                    tn.TestPoint = value.ToString();
                    // The index is 1-based. For example, a list {3.2, 4.5} gives two rows with
                    // TaskPointNum 1 and 2, sharing the test name and run serial.
                    tn.TaskPointNum = i + 1;
                    tn.RunSerNum = data.Item2;
                    m_TakeNums.Add(tn);

                }
            }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                FrameworkElement element = e.OriginalSource as FrameworkElement;
                // The clicked element's DataContext is the bound row.
                if (element != null && element.DataContext != null)
                {
                    if (MessageBox.Show("是否删除该记录！", "删除记录", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        TakeNum takeNum = element.DataContext as TakeNum;
                        // The record is identified by its run serial and its 1-based point index.
                        ExtFun.SendCmd(m_Chat, 589, takeNum.RunSerNum, takeNum.TaskPointNum);
                        FlashData();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
