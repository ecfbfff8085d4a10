/*
 * Holds static references to the project, main controller and hardware and chat services, which
 * other MilaRix classes read, so these fields must be assigned before those classes use them. It
 * also holds CValue, which the static constructor may override.
 */
using Algorithm;
using Common;

namespace MilaRix
{
    public class HFGlobal
    {
        public static IProject DHProject;

        public static IMainController MainCtrl;

        public static IFindSignal m_IFindSignal;
        public static IOnLineQuery m_OnLineQuery;

        public static ChartStyleParamSet ChartStyle;

        public static IHardWareCtrl m_IHardWareCtrl;

        public static IProcessChatEvent m_ProcessChatEvent;

        /// <summary>
        /// Default is 1e-8, and the static constructor may replace it.
        /// </summary>
        public static readonly double CValue = 0.00000001;

        static HFGlobal()
        {
            string val = ObdeVio.MultiLanguage.GetText(16165);
            double valD;
            // The multi-language text with ID 16165 replaces the default only when it is non-empty
            // and parses with the current culture's number format.
            if (!string.IsNullOrEmpty(val) && double.TryParse(val, out valD))
            {
                CValue = valD;
            }
        }

        public static Analysis GetMathAnalysis(string strRunSerial)
        {
            // Looks up the analysis for the given run serial using a fixed identifier string.
            Analysis mathAlg = DHProject.GetAnalysis(strRunSerial, "ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
            return mathAlg;
        }
    }
}
