/*
 * Shows a damping signal's frequency and damping result as two text entries in a project view. The
 * constructor sets the localized title and hooks RemoveContent as the removal callback.
 * UpdateDataSource passes only DumpSignal changes to GetParamInfo, which formats both values and
 * updates the entries before the base update runs. Each entry is keyed by the signal's serial
 * number plus "Freq" or DumpDefine.ShortName. RemoveContent deletes by the same two keys, so those
 * suffixes must stay in step.
 */
using System.Collections.Generic;
using ProjectChat;
using Display;
using Algorithm;
using ObdeVio;

namespace ProjectModel
{
    /// <summary>
    /// 阻尼算法控制类
    /// </summary>
    public class DumpControl : ProjectViewControl
    {
        #region 属性参数

        private GraphAttribute graphAttri;//显示的属性设置

        #endregion

        #region 建构

        /// <summary>
        /// 构造函数
        /// </summary>
        public DumpControl()
        {
            this.Title = ObdeVio.MultiLanguage.GetText(DumpDefine.GroupName);
            graphAttri = new GraphAttribute();
            RemoveSiganl = new RemoveSignal(RemoveContent);
        }

        #endregion

        #region 类方法

        /// <summary>
        /// 更新数据源
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs e)
        {
            // Events with no args, no signal, or a signal of another type are ignored, and the
            // base update is not called for them.
            if (e == null) return;
            if (e.datachangesignal == null)
            {
                return;
            }
            DumpSignal dumpSignal = e.datachangesignal as DumpSignal;
            if (dumpSignal != null)
            {
                GetParamInfo(dumpSignal);
                base.UpdateDataSource(sender, e);
            }
        }

        /// <summary>
        /// 移除信号
        /// </summary>
        /// <param name="signal"></param>
        private void RemoveContent(Signal signal)
        {
            this.Remove(new string[] { signal.GetSerialNumber() + "Freq", signal.GetSerialNumber() + DumpDefine.ShortName });
        }

        /// <summary>
        /// 更新参数信息
        /// </summary>
        private void GetParamInfo(DumpSignal dumpSignal)
        {
            string name;
            string value1;
            System.Drawing.Color color1;
            string name2;
            string value2;
            System.Drawing.Color color2;
            string serialNumber;
            serialNumber = dumpSignal.GetSerialNumber();
            ProjectChat.DisplayInfo aDspInfo = new DisplayInfo();
            //频率
            name = dumpSignal.GetName() + ObdeVio.MultiLanguage.GetText(DumpDefine.Freq);
            // -1 marks no value and shows "--". Otherwise Digits sets the decimals: Freq 12.5 with
            // Digits 2 gives "12.50Hz". Group and decimal separators follow the current culture.
            value1 = (dumpSignal.GetDumpAttri().Freq != -1) ? dumpSignal.GetDumpAttri().Freq.ToString("n" + dumpSignal.GetDumpAttri().Digits.ToString()) : "--";
            value1 = value1 + "Hz";
            // Both entries take the signal's own colour from its stored ARGB value.
            color1 = System.Drawing.Color.FromArgb(dumpSignal.GetColor());
            //阻尼
            name2 = dumpSignal.GetName() + ObdeVio.MultiLanguage.GetText(DumpDefine.Dump);
            // Same rule for the damping result, but with a percent sign, so -1 gives "--%".
            value2 = (dumpSignal.GetDumpAttri().CalResult != -1) ? dumpSignal.GetDumpAttri().CalResult.ToString("n" + dumpSignal.GetDumpAttri().Digits.ToString()) : "--";
            value2 = value2 + "%";
            color2 = System.Drawing.Color.FromArgb(dumpSignal.GetColor());

            UpdateDisplay(serialNumber + "Freq", name, value1, color1);
            UpdateDisplay(serialNumber + DumpDefine.ShortName, name2, value2, color2);
        }

        /// <summary>
        /// Returns an empty string rather than the type name.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
        #endregion
    }
}
