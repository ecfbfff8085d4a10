/*
 * Decides whether a Signal passes a filter. The machine-ID variant compares a label built from the
 * signal's machine with the string given through SetParam, and SubFilterName returns that same
 * string. So a filter matches only when it is set with a label produced the same way as
 * GetMachineString produces it.
 */
using Algorithm;
using DisplayCommon;
using ObdeVio;

namespace GalnoDor
{
    abstract class BaseFilter
    {
        public abstract bool IsFeach(Signal signal);

        public abstract FilterType FilterType { get; }

        public abstract string SubFilterName { get; }
        
        public abstract void SetParam(object obj);

        public void Dispose()
        {
        }
                
    }

    #region 机箱ID筛选
    class MahcineIdFilter : BaseFilter
    {
        public MahcineIdFilter()
        {
            MachineId = "";
        }

        public string MachineId;

        public override FilterType FilterType
        {
            get { return FilterType.MachineId;}
        }

        public override string SubFilterName
        {
            get { return MachineId; }
        }

        public override bool IsFeach(Signal signal)
        {
            return GetMachineString(signal) == MachineId;
        }

        /// <summary>
        /// The cast throws InvalidCastException for a non-string argument. A null argument leaves
        /// MachineId null, and then no signal matches, because GetMachineString never returns null.
        /// </summary>
        public override void SetParam(object obj)
        {
            MachineId = (string) obj;
        }

        /// <summary>
        /// The machine ID is shown 1-based in a localized format. For ID 0 the format receives 1,
        /// and a non-empty IP x is appended as "(x)".
        /// </summary>
        public static string GetMachineString(Signal signal)
        {
            string infoMachine = string.Format(MultiLanguage.GetText(1109),
                                               (signal.GetMachineID() + 1));
            string ip = signal.GetMachineIP();
            if (!string.IsNullOrEmpty(ip))
            {
                infoMachine = infoMachine + "(" + ip + ")";
            }
            return infoMachine;
        }
    }
    #endregion
}
