/*
 * Shows each dump signal as two labelled rows, frequency in Hz and dump result in percent. Both
 * rows are keyed by the signal's serial number, so a later update replaces the same rows and
 * removing the signal deletes both.
 */
using Algorithm;
using ProjectChat;

namespace ProjectModel
{
    public class FreqDumpControl : ProjectViewControl
    {
        Display.GraphAttribute graphAttri = new Display.GraphAttribute();
        public FreqDumpControl()
        {
            // The title and row labels come from MultiLanguage text IDs defined in FreqDumpDefine.
            Title = ObdeVio.MultiLanguage.GetText(FreqDumpDefine.GroupName);
            // Registered so that removing a signal deletes both of its rows.
            RemoveSiganl = new ProjectViewControl.RemoveSignal(RemoveContent);
        }

        public override void UpdateDataSource(object sender, DataChangedEventArgs e)
        {
            // Only change events that carry a FreqDumpSignal update the rows; all others are
            // ignored.
            if (e == null || e.datachangesignal == null) return;
            FreqDumpSignal signal = e.datachangesignal as FreqDumpSignal;
            if (signal == null) return;

            GetParamInfo(signal);
            base.UpdateDataSource(sender, e);
        }

        private void RemoveContent(Signal signal)
        {
            Remove(new[] { signal.GetSerialNumber() + "Freq", signal.GetSerialNumber() + "Dump" });
        }

        private void GetParamInfo(FreqDumpSignal dumpSignal)
        {
            DisplayInfo info = new DisplayInfo();
            string strKey = dumpSignal.GetName() + ObdeVio.MultiLanguage.GetText(FreqDumpDefine.Freq);
            string value;
            // The algorithm uses -1 to mean no result, and that is shown as "--". Otherwise the
            // "n" format uses Digits decimals with group separators, so Freq 1234.5 with Digits 2
            // gives "1,234.50Hz" in an English culture.
            if (dumpSignal.GetDumpAttri().Freq != -1)
            {

                value = dumpSignal.GetDumpAttri().Freq.ToString("n" + dumpSignal.GetDumpAttri().Digits);

            }
            else
            {
                value = "--";
            }
            value += "Hz";
            System.Drawing.Color gffcolor = System.Drawing.Color.FromArgb(dumpSignal.GetColor());
            string str2Key = dumpSignal.GetName() + ObdeVio.MultiLanguage.GetText(FreqDumpDefine.Dump);
            string str2Value;
            if (dumpSignal.GetDumpAttri().CalResult != -1)
            {
                str2Value = dumpSignal.GetDumpAttri().CalResult.ToString("n" + dumpSignal.GetDumpAttri().Digits);
            }
            else
            {
                str2Value = "--";
            }
            str2Value += "%";
            System.Drawing.Color color = System.Drawing.Color.FromArgb(dumpSignal.GetColor());
            string index = dumpSignal.GetSerialNumber();

            // The row keys are the serial number plus "Freq" or "Dump", the same keys
            // RemoveContent deletes.
            UpdateDisplay((index + "Freq"), strKey, value, gffcolor);
            UpdateDisplay((index + "Dump"), str2Key, str2Value, color);
        }

        public override string ToString()
        {
            return "";
        }
    }
}
