/*
 * Settings panel for a GPS route chart. SetParam stores the controller, the project and the mode,
 * and SetChat stores the chart and its control and then builds a colored legend with one entry per
 * machine that reports GPS signals. SetParam must therefore run before SetChat, because building
 * the legend reads the project or controller and writes to the chart. Clicking a legend swatch
 * pushes that entry's brush to the chart. The buttons hand off to the chart's main panel (load,
 * clear, prefetch, import, export, picture) or to the route control's export.
 */
using Algorithm;
using Common;
using ObdeVio;
using FenbeVel;
using Display;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ViewControl
{ 
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class GpsRouteView : UserControl, IParamControl
    {
        private GpsRouteChat m_GpsRouteChat;
        private GpsRouteControl m_GpsRouteControl;

        private IMainController m_MainControl=null;
        private Algorithm.IProject m_Project=null;
        private bool m_IsAnalysis =false;

        /// <summary>
        /// Legend entries, one per distinct machine ID in first-seen order; the ItemsControl is
        /// bound to this same list instance in the constructor.
        /// </summary>
        List<GpsColorInfo> lstGpsColorInfo = new List<GpsColorInfo>();
      
        
        public GpsRouteView()
        {
            this.InitializeComponent();
            this.m_ItemsControl.ItemsSource =lstGpsColorInfo;
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="mainControl"></param>
        /// <param name="project"></param>
        /// <param name="_IsAnalysis"></param>
        public void SetParam(IMainController mainControl, IProject project, bool _IsAnalysis)
        {
            m_MainControl = mainControl;
            m_Project = project;
            m_IsAnalysis = _IsAnalysis;
        }
        
        /// <summary>
        /// 释放控件占用的资源
        /// </summary>
        public void DisposeControl()
        {

        }

        /// <summary>
        /// 获取参数控件
        /// </summary>
        /// <returns>控件对象</returns>
        public UserControl GetParamControl()
        {
            return this;
        }



        /// <summary>
        /// 设置曲线图表
        /// </summary>
        /// <param name="chat"></param>
        public void SetChat(Chat chat, CommonControl control)
        {
            m_GpsRouteChat = chat as GpsRouteChat;
            m_GpsRouteControl = control as GpsRouteControl;
            // Builds the legend right away, so m_GpsRouteChat and the SetParam fields must already
            // be set.
            ResetParam();
        }

		public void AddChildControl(UserControl control)
		{
		}

		public void ResetParam()
		{
			UpdateColorControl();
		}

        private void UpdateColorControl() 
        {           
           ILookupSignal source = null;
           // In analysis mode signals come from the project's active run, otherwise from the main
           // controller's online query; a null source leaves the legend untouched.
           if (m_IsAnalysis)
           {
               source = m_Project.GetActiveIRun();
           }
           else 
           {
                source = m_MainControl.GetOnlineQuery();
           }

           if (source != null)
           {
               List<int> lstMachne = new List<int>();
               List<int> lstID=new List<int>(){33};
               List<Signal> lstAllSignals = new List<Signal>();
               // Collects every signal carrying the single ID in lstID; with none found the method
               // returns and keeps the existing legend.
               source.FindSignal(lstID, ref lstAllSignals,true,false);

               if (lstAllSignals.Count == 0)
               {
                   return;
               }

               foreach (Signal item in lstAllSignals)
               {
                   if (!lstMachne.Contains(item.GetMachineID()))
                   {
                       lstMachne.Add(item.GetMachineID());
                   }
               }

               // The legend is rebuilt only when the number of machines changes; the same count
               // with different machine IDs keeps the old entries and does not notify the chart.
               if (lstMachne.Count != lstGpsColorInfo.Count)
               {
                   this.lstGpsColorInfo.Clear();
                   for (int i = 0; i < lstMachne.Count; i++)
                   {
                       // Colors are taken by position from m_lstColor, so the i-th distinct
                       // machine gets the i-th color regardless of its ID; the Pen exists only to
                       // carry the brush.
                       Pen t_Pen = new Pen(ElriTix.GetColorBrush(Display.MiddleData.m_lstColor[i]), 1f);

                       GpsColorInfo gps = new GpsColorInfo();
                       // The label shows the machine ID plus one, so machine 0 is labelled 1.
                       gps.Text =string.Format(ObdeVio.MultiLanguage.GetText(666),lstMachne[i]+1); 
                       // Index holds the machine ID, which WpfSignal also uses as its Index, so
                       // the chart can match entries to routes.
                       gps.Index = lstMachne[i];
                       gps.PenBrush = t_Pen.Brush;
                       this.lstGpsColorInfo.Add(gps);
                   }

                   m_GpsRouteChat.SetColorInfo(this.lstGpsColorInfo);
               }
           }
        }

        private void tbColor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rectangle rect = sender as Rectangle;
            // The clicked Rectangle's DataContext is the legend entry it was templated from.
            GpsColorInfo colorInfo = rect.DataContext as GpsColorInfo;
            for (int i = 0; i < this.lstGpsColorInfo.Count; i++)
            {
                // Entries are matched by machine Index, not by object identity, and only the first
                // match is updated.
                if (colorInfo.Index == this.lstGpsColorInfo[i].Index)
                {
                    Color color = ElriTix.GetColor(colorInfo.PenBrush.ToArgb());
                    Pen colorPen = new Pen(new SolidColorBrush(color), 1f);
                    this.lstGpsColorInfo[i].PenBrush = colorPen.Brush;
                    this.m_GpsRouteChat.SetColor(this.lstGpsColorInfo[i]);
                    break;
                }
            }

            // List<T> raises no change notifications, so the ItemsControl is refreshed by hand to
            // show the new brush.
            this.m_ItemsControl.Items.Refresh();
        }

        private void AutoImport_Click(object sender, RoutedEventArgs e)
        {
            this.m_GpsRouteChat.GetMainPanel().StartLoadThread();
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            this.m_GpsRouteChat.GetMainPanel().Clear();
        }

        private void Prefetch_Click(object sender, RoutedEventArgs e)
        {
            this.m_GpsRouteChat.GetMainPanel().Prefetch();
        }

        private void Export_Click(object sender, RoutedEventArgs e)
        {
            this.m_GpsRouteChat.GetMainPanel().Export();
        }

        private void Import_Click(object sender, RoutedEventArgs e)
        {
            this.m_GpsRouteChat.GetMainPanel().Import();
        }

        public CheckBox GetViewSyncCheckBox()
        {
            // Callers receive null, as this panel offers no view-sync check box.
            return null;
        }

        public void SetViewSync(bool bSync)
        {
        }

        private void btnBmp_Click(object sender, RoutedEventArgs e)
        {
            string fn = "";
            // The callback fires only when a file is chosen, so fn stays empty on cancel and the
            // method returns before exporting.
            WpfUtil.SaveFile(3563, "", delegate(string A)
            {
                fn = A;
            }, 4030, false);
            if (string.IsNullOrWhiteSpace(fn))
            {
                return;
            }
            // Renders the chart's main panel to the chosen file at scale 1.
            WpfUtil.ExportToPicture(this.m_GpsRouteChat.GetMainPanel(), false, 1f, fn);
        }

        private void btnTxt_Click(object sender, RoutedEventArgs e)
        {
            this.m_GpsRouteControl.Export(2);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            this.m_GpsRouteControl.Export(0);
        }
    }

    #region 每条曲线的颜色数据类

    /// <summary>
    /// One legend entry: the machine ID in Index, its display label in Text, and the brush used for
    /// that machine's route.
    /// </summary>
    public class GpsColorInfo
    {
        public Brush PenBrush { get; set; }

        public string Text { get; set; }

        public int Index { get; set; }
    }

    #endregion
}
