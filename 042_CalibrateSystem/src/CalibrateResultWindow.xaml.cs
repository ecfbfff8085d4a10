/*
 * Hosts a calibration result view. Both Init overloads pass straight through to the embedded
 * m_CalibrateResultView, either by factory, model and sensor ID or with an already computed result
 * and sensor, and the view is disposed when the window closes.
 */
using Common;
using Display;
using FenbeVel;
using Algorithm;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CalibrateSystem
{
    /// <summary>
    /// CalibrateResultWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrateResultWindow : Window
    {
        public CalibrateResultWindow()
        {
            InitializeComponent();
            // Subscribing here ties the embedded view's disposal to the moment the window closes.
            this.Closed += new EventHandler(CalibrateResultWindow_Closed);
        }


        private void CalibrateResultWindow_Closed(object sender, EventArgs e)
        {
            this.m_CalibrateResultView.Dispose();
        }

        public void Init( IMainController iMainController, string selectFactory, string selectModel, string selectSensorId)
        {
            this.m_CalibrateResultView.Init(iMainController, selectFactory, selectModel, selectSensorId);
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="iMainController"></param>
        public void Init(IMainController iMainController, CalibrateResult result, Sensor currentSelectSensor)
        {
            this.m_CalibrateResultView.Init(iMainController, result, currentSelectSensor);
        }
    }
}
