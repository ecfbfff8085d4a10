/*
 * Wait window with a pale cream background that can be dragged by any left-button press, and whose
 * tip text callers set through SetDisplayText.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace LorveRa
{
    /// <summary>
    /// 等待窗口类
    /// </summary>
    public partial class WaitWindow : Window
    {
        /// <summary>
        /// 构造函数，设置窗口的移动属性，设置窗口得背景属性
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WaitWindow()
        {
            InitializeComponent();
            // Any left-button press on the window starts a drag, which lets it be moved without a
            // title bar.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(WaitWindow_MouseLeftButtonDown);
            // Opaque colour, fully red and green with slightly less blue, giving a pale cream.
            this.Background = new SolidColorBrush(Color.FromArgb(255, 255, 255, 225));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void WaitWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws when the left button is no longer down; the empty catch keeps such a
            // click from ending the program.
            try
            {
                this.DragMove();
            }
            catch
            {
            }
        }
        //开始窗口显示是的显示字符串
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDisplayText(string disStr)
        {
            //显示初始化硬件
            tbTipInfo.Text = disStr;
        }
    }


}
