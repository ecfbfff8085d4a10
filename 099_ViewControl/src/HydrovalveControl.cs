/*
 * Shows a MainPanel as its content and relays host calls to it: signal selection, time area,
 * anchor point, and experiment parameters arriving from the HydrovalveView's ParamChanged event.
 * The panel calls back through DelKeyUp and RefreshTree. CloseChat unsubscribes from the view and
 * disposes the panel.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Algorithm;
using System.Windows.Interop;
using Display;

namespace ViewControl
{
    public class HydrovalveControl : WpfControl
    {
        public MainPanel mp;
        private HydrovalveView m_HydrovalveView;

        public HydrovalveControl(IProject project, HydrovalveView view)
        {
            mp = new MainPanel() { Project = project };
            this.Content = mp;
            mp.DelKeyUp = (e) =>
            {
                // Only the Delete key is forwarded to ProcessDialogKey; other keys reported by the
                // panel are dropped.
                if (e.KeyCode == System.Windows.Forms.Keys.Delete)
                {
                    ProcessDialogKey(e.KeyCode);
                }
            };
            mp.RefreshTree = () =>
            {
                // Lets the panel raise the base control's selection-changed notification.
                base.FireSelectSignalChanged();
            };
            m_HydrovalveView = view;
            view.ParamChanged += ChangeParam;
        }
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            if (mp != null)
            {
                mp.ChangeSignal(signainfo);
                // Single-signal changes also refresh the cached serial list, which the list
                // overload below does not.
                GetSelectSignal();
            }
        }

        public override void ChangeSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
        {
            if (mp != null)
            {
                mp.ChangeSignal(lstsignainfo, bAdd);
            }
        }
        public override void SetTimeArea(PreviewInfo info)
        {
            if (mp != null)
            {
                mp.SetTimeArea(info.InstantIndex, info.StartTime, info.EndTime, info.YellowLinePos);
            }
        }
        public override void SetAnchorPoint(int nIntantIndex, double dbPoint)
        {
            if (mp != null)
            {
                mp.SetAnchorPoint(nIntantIndex, dbPoint);
            }
        }

        public override string[] GetSelectSignal()
        {
            if (mp != null)
            {
                // The cache is refreshed from the panel; with no panel, the last cached array is
                // returned.
                m_SelSignalSerial = mp.GetSelectSignal();
            }
            return m_SelSignalSerial;
        }
        private void ChangeParam(ExpermentParam param)
        {
            if (mp != null)
            {
                mp.ChangeParam(param);
            }
        }
        public override void CloseChat()
        {
            base.CloseChat();
            if (m_HydrovalveView != null)
            {
                // Unsubscribing here stops the view from pushing parameters into the panel that is
                // disposed next.
                m_HydrovalveView.ParamChanged -= ChangeParam;
            }
            if (mp != null)
            {
                mp.Dispose();
            }
        }
    }
}
