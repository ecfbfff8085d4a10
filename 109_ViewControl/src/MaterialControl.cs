/*
 * Hosts a MainPanel as its WPF content and forwards button, export and line-selection calls to it.
 * After construction, InitParam must be called to give the panel the preview data, project and
 * main controller.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Common;
using ViewControl.Views;
using System.Windows;
using Display;
using QUANOFEN;
using Algorithm;
using System.Windows.Threading;

using System.Windows.Controls;
namespace ViewControl
{
    public class MaterialControl:WpfControl
    {
        public ViewControl.Views.MainPanel MainPanel;
      

        public MaterialControl(IMainController mainControl):base(mainControl)
        {
            // The same panel is kept in the field and shown as Content, so forwarded calls act on
            // the visible panel.
            this.Content = MainPanel = new ViewControl.Views.MainPanel();
        }

        public void InitParam()
        {
            
            // These values are copied once at the time of the call. Later changes to the control's
            // fields are not pushed to the panel.
            MainPanel.m_DataPreView = this.m_DataPreView;
            MainPanel.Project = m_MainController.GetIProject();
            MainPanel.IMainController = m_MainController;
        }

      

        public void ButtonEvnet(KeyValuePair<TrialType, string> kv)
        {
            MainPanel.ChangedTrialType(kv);
        }

        public string SaveExcel(string  filePath, bool isSelctRange, bool isRelative)
        {
          // The string comes straight from the panel's own SaveExcel call.
          return MainPanel.SaveExcel(filePath, isSelctRange, isRelative);
        }


        public override void ChangeSelectLine(Algorithm.SignalInfo signainfo)
        {
           
            // Selecting a line is handled entirely by the base class's DelOrAndLine.
            DelOrAndLine(signainfo);
        }
    }
}
