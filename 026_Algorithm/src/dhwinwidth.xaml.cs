/*
 * Constructor for the dialog: builds the XAML, creates the paint lock and both line controllers
 * before SetParam uses them, and detaches all handlers once the window closes.
 */
using System.Windows;
using System.Windows.Controls;
using roadDl = ZalneBex;
using System.ComponentModel;
using roadFenbeVel = FenbeVel;
using roadDhAlgo = ZalneBex;
using roadObdeVio = ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// DHWinWidth.xaml 的交互逻辑
    /// </summary>
    public partial class DHWinWidth : Window, INotifyPropertyChanged
    {
        public DHWinWidth()
        {
            InitializeComponent();
            obj = new object();
            commmonControler = new LineControler();
            expControler = new LineControler();
            this.Closed += new System.EventHandler(DHWinWidth_Closed);
        }
    }
}
