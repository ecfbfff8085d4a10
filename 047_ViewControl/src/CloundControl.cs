/*
 * Hosts a ViewerCloudChart as the content of a WPF chart container and passes layout and selection
 * calls on to it or to the base class. The Chart property reads a field while Chart3D reads
 * Content. Both point to the same chart until the setter replaces the field, after which they
 * differ.
 */
using System.Windows;
using System.Windows.Controls;
using Display;
using ObdeVio;
using Algorithm;
using DH3DGlobal;
using System.Xml;

namespace ViewControl
{
    public class CloundControl : WpfControl
    {
        private ViewerCloudChart m_Chart = null;
        public ViewerCloudChart Chart
        {
            get { return m_Chart; }
            set { m_Chart = value; }
        }

        public CloundControl()
        {
            m_Chart = new ViewerCloudChart();
            this.Content = m_Chart;
        }

        // 获取信号查询接口
        public Algorithm.IFindSignal GetFindSignal()
        {
            // Hands out the inherited signal query, which ChatPlugin gives to the Cloud3DChart.
            return m_SignalQuery;
        }

        // 选中曲线
        public override void ChangeSelectLine(Algorithm.SignalInfo signainfo)
        {
            DelOrAndLine(signainfo);
        }

        // 关闭图形
        public override void CloseChat()
        {
            base.CloseChat();
        }

        // 初始化窗口
        public override void InitControl(bool bLoadLayout)
        {
            base.InitControl(bLoadLayout);
        }

        private ViewerCloudChart Chart3D
        {
            get { return Content as ViewerCloudChart; }
        }

        // 渲染视图
        public void Render()
        {
        }

        // 布局接口
        public override bool LoadLayOut(XmlNode node, int containerHeight, int containerWidth)
        {
            bool bret = base.LoadLayOut(node, containerHeight, containerWidth);
            return bret;
        }

        public void OnLayoutChanged(AxisStyle value)
        {
            // Chart3D is null when Content holds anything other than a ViewerCloudChart, and in
            // that case the direction change is skipped.
            if (Chart3D != null)
            {
                Chart3D.ChangeDirection(value);
            }
        }

        private void OnSignalSetChanged()
        {
        }

        private void OnRunChanged()
        {
        }
    }
}
