/*
 * Presents a report page as a WPF UserControl through IReport. Its parameter, fill and dispose
 * steps do nothing.
 */
using System.Windows.Controls;

using Algorithm;

using ExportDataPlugin;

using PreviewControl;

namespace CommonReport.SensorCheck
{
    public partial class SensorCheckView : UserControl, IReport
    {
        public SensorCheckView()
        {
            this.InitializeComponent();
        }

        #region SetParam
        public void SetParam(IProject _IProject, CommonChart commonChart, DataPreview dataPreview)
        {
        }
        #endregion

        #region FillData
        public bool FillData(ExportUserSelTmpParam param)
        {
            // Returns true without reading param, so callers always see a successful fill.
            return true;
        }
        #endregion



        #region Dispose
        public void Dispose()
        {
        }
        #endregion

        #region GetUserControl
        public UserControl GetUserControl()
        {
            // Returns this same instance, so the caller shows the control that received SetParam.
            return this;
        }

        #endregion
    }   
}
