/*
 * Shows a shock coefficient result as one labelled, colored entry in a project view.
 * UpdateDataSource keeps only ShockCoefSignal data. GetParamInfo formats the stored result, and
 * UpdateDisplay posts it keyed by the signal's serial number. RemoveContent, wired in the
 * constructor, drops that same key when a file closes.
 */
using ProjectChat;
using Algorithm;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using System.Collections.Generic;
using ObdeVio;
using Display;

namespace ProjectModel
{
    public class ChockCoefControl
        :ProjectViewControl
    {
        #region 功能函数
        public ChockCoefControl()
            :base()
        {
            this.Title = MultiLanguage.GetText(2851);

            this.IsShockCoefModelChat = true;

            // Registering RemoveContent here lets the base class call it, and it removes by the
            // same serial number that UpdateDisplay uses as the key.
            RemoveSiganl = new ProjectViewControl.RemoveSignal(RemoveContent);
        }
        /// <summary>
        /// 更新数据源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs e)
        {
            if (e == null) return;
            if (e.datachangesignal == null) return;

            ShockCoefSignal dumpSignal = e.datachangesignal as ShockCoefSignal;
            // Events carrying any other signal type stop here, so base.UpdateDataSource runs only
            // for shock coefficient signals.
            if (dumpSignal == null) return;

            this.GetParamInfo(dumpSignal);

            base.UpdateDataSource(sender, e);
        }

        /// <summary>
        /// 关闭文件时，从视图控件选项卡信息提示中移除对应信号
        /// </summary>
        /// <param name="signal"></param>
        private void RemoveContent(Signal signal)
        {
            this.Remove(new string[] { signal.GetSerialNumber() });
        }

        /// <summary>
        /// 显示冲击系数的计算结果
        /// </summary>
        /// <param name="dumpSignal"></param>
        private void GetParamInfo(ShockCoefSignal dumpSignal)
        {
            string title = dumpSignal.GetName() + MultiLanguage.GetText(2852);
            string direction;
            Color color;
            float dValue = new float();

            // A CalResult of -1 means there is no result, and it is shown as "--".
            if (dumpSignal.GetDumpAttri().CalResult == -1)
            {
                direction = "--";
            }
            else
            {
                dValue = dumpSignal.GetDumpAttri().CalResult;
                // Digits sets the decimals of the "n" format; for example, 1234.5 with Digits 2
                // gives "1,234.50" under a culture with comma grouping.
                direction = dValue.ToString("n" + (dumpSignal.GetDumpAttri().Digits).ToString());
            }

            color = Color.FromArgb(dumpSignal.GetColor());
            UpdateDisplay(dumpSignal.GetSerialNumber(), title, direction, color);
        }

        public override string ToString()
        {
            return "";
        }

        #endregion
    }
}
