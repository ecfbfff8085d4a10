namespace ViewControl
{
    /// <summary>
    /// One step of the balancing run (setup, pre-measure, trial weights, weight calculation, verify):
    /// MainPanel keeps the steps in trialSteps and drives the one on screen through these members.
    /// </summary>
    public interface BalancerInterface
    {
        void Measure();
        void Stop();
        bool Validate();
        void SetStyleParam(Display.StyleParamter Param);
    }

    /// <summary>
    /// The step MainPanel shows, in the order of the run.
    /// </summary>
    public enum TrialStep
    {
        Setup,
        PreMeasure,
        PlusWeight1,
        PlusWeight2,
        CalPlusWeight,
        BalanceVerify
    }

    /// <summary>
    /// Query numbers BalancerChat answers (QueryCommand.m_OperateID); taken after QUERY_ID's last (135).
    /// </summary>
    public static class OperatorID
    {
        public const int GetKeepCpxSignalInfo = 136;
        public const int SignalIsCpxSignal = 137;
    }

    /// <summary>
    /// Brushes the balancing views take from the host's resources.
    /// </summary>
    public static class Res
    {
        public static System.Windows.Media.Brush ForeKeyBrush
        {
            get
            {
                return System.Windows.Application.Current == null ? null
                    : System.Windows.Application.Current.TryFindResource("ForeKeyBrush") as System.Windows.Media.Brush;
            }
        }
    }

    /// <summary>
    /// The balancing settings BalanceData reads when it is made. No file records which settings these are;
    /// IsSupportVectorCombine, the one balancing setting the files name, ChatPlugin reads from the query.
    /// </summary>
    public class HMISetting
    {
        private static HMISetting instance;
        public static HMISetting GetInstance()
        {
            if (instance == null)
            {
                instance = new HMISetting();
            }
            return instance;
        }

        public void readBalanceSetting()
        {
        }
    }
}
