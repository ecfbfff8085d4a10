/*
 * Hosts the m_YBHView control and passes Init, SetInputSignal, SetGroupParam and IsNeedSet
 * straight through to it. Pressing the left mouse button on the window drags it, and the button
 * closes it. Dispose unhooks the drag handler and disposes the view.
 */
using System;
using System.Windows;

namespace Algorithm
{
    public partial class YBHWindow : Window, IDisposable, IMath
    {
        public YBHWindow()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.EditChannal_MouseLeftButtonDown);
            // Gives the view a reference back to its host window.
            this.m_YBHView.ParentWindow = this;
        }

        public void Init(Group _ybhgro, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            this.m_YBHView.Init(_ybhgro, _ilookupSignal, iProject, isConsiderLink);
        }

        public void SetInputSignal(Signal sourceSignal)
        {
            this.m_YBHView.SetInputSignal(sourceSignal);
        }

        public void SetGroupParam()
        {
            this.m_YBHView.SetGroupParam();
        }

        public bool IsNeedSet()
        {
          return this.m_YBHView.IsNeedSet();
        }

        /// <summary>
        /// 移动窗体
        /// </summary>
        private void EditChannal_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which is true inside this handler.
            this.DragMove();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public void Dispose()
        {
            // A newly built delegate still unsubscribes, because delegates compare equal when
            // their target and method match.
            this.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(this.EditChannal_MouseLeftButtonDown);
            this.m_YBHView.Dispose();
        }
    }
}
