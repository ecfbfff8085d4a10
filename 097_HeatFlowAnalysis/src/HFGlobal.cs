/*
 * Provides process-wide static hooks and settings for the heat-flow analysis views, plus helpers
 * that shape calculation results for charts. The static constructor fixes CValue and BasePath
 * before any member is used. The interface fields are plain public statics that other code must
 * assign before helpers such as GetMathAnalysis rely on them. GetXYData filters results by
 * position, groups them by series type and turns each timed result into a colored point. Small
 * carrier classes hold a point with its brush, a menu tag with its chart, and a key with its
 * pressed state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using Common;
namespace HeatFlowAnalysis
{
    using ObdeVio;
    using FenbeVel;
    using MSOffice;
    using System.Windows.Media;
    public class HFGlobal
    {
        #region 常量

        /// <summary>
        /// 煤层气数据分析界面  Local分析界面使用的名字
        /// </summary>
        public const string VIEWPANEL_HEATFLOWANALYSIS = "52984472-5470-4929-A884-D4B303D43CB1";

        #endregion
        #region 静态变量

        public static IProject DHProject = null;

        public static IMainController MainCtrl;

        public static IFindSignal m_IFindSignal = null;

        public static IOnLineQuery m_OnLineQuery = null;

        public static ChartStyleParamSet ChartStyle; //曲线设置

        public static IHardWareCtrl m_IHardWareCtrl = null;

        public static IProcessChatEvent m_ProcessChatEvent = null;

        /// <summary>
        /// 用于判断曲线的差值是否为0的估计值。
        /// </summary>
        public static readonly double CValue;


        #endregion

        #region 静态函数

        static HFGlobal()
        {
            // This is the default threshold. Readonly statics can only be assigned in the static
            // constructor, so the override below must also stay here.
            CValue = 1.0E-08;

            BasePath = HeatFlowParamHelper.SecondAmpExcelFilePath;

            // A localized text entry replaces the threshold if it parses as a number under the
            // current culture. An empty or unparsable entry leaves 1.0E-08.
            string str = MultiLanguage.GetText(16165);
            double d;
            if (!String.IsNullOrEmpty(str)
                  && Double.TryParse(str, out d)
                )
            {
                CValue = d;
            }
        }

        /// <summary>
        /// Null or empty input returns an empty dictionary. A null or empty posionSelect keeps
        /// every result; otherwise only results at that point position are kept. Legend keys are
        /// the distinct SerialType values in order of first appearance. Each key is created even
        /// when none of its results has m_bTime set, so a series can map to an empty list.
        /// </summary>
        public static Dictionary<string, List<PointAndColor>> GetXYData(List<CalcResult> lstResult,
            CoordinateType coordiType,
            string posionSelect)
        {
            if (lstResult == null || lstResult.Count == 0)
            {
                return new Dictionary<string, List<PointAndColor>>();
            }
            List<CalcResult> lstData = new List<CalcResult>();
            foreach (CalcResult info in lstResult)
            {
                if ((String.IsNullOrEmpty(posionSelect)
                    || info.m_PointPosition == posionSelect))
                {
                    lstData.Add(info);
                }
            }

            //这个是图例
            List<string> lstType = lstData.GroupBy(
                t => t.SerialType).Select(g => g.Key).ToList();

            Dictionary<string, List<PointAndColor>> dicResult = new Dictionary<string, List<PointAndColor>>();

            foreach (string strType in lstType)
            {
                if (!dicResult.ContainsKey(strType))
                {
                    dicResult.Add(strType, new List<PointAndColor>());
                }
                List<CalcResult> lstTemp = lstData.FindAll(
                F => F.SerialType == strType && F.m_bTime);

                foreach (CalcResult info in lstTemp)
                {
                    // A coordinate type not matched below leaves X at 0.
                    float fData = 0;
                    switch (coordiType)
                    {
                        case CoordinateType.CoordinateX:
                            fData = info.CoordinateX;
                            break;
                        case CoordinateType.CoordinateY:
                            fData = info.CoordinateY;
                            break;
                        case CoordinateType.CoordinateZ:
                            fData = info.CoordinateZ;
                            break;
                        default:
                            break;
                    }

                    XY tempXY = new XY();
                    tempXY.X = fData;
                    // Y is the last result's string form, converted by ExtFun.ToFloat.
                    tempXY.Y = ExtFun.ToFloat(info.GetLastResult().ToString());
                    dicResult[strType].Add(new PointAndColor
                    {
                        m_XY = tempXY,
                        color = ElriTix.GetColorBrush(info.Color),
                    });
                }
            }
            return dicResult;
        }

        /// <summary>
        /// Returns a new filtered list, never null, holding only entries whose IsPress equals the
        /// flag.
        /// </summary>
        public static List<MeasureTempChanInfo> GetSensorData(List<MeasureTempChanInfo> infos, bool isPress)
        {
            if (infos == null || infos.Count == 0)
            {
                return new List<MeasureTempChanInfo>();
            }

            return infos.FindAll(F => F.IsPress == isPress);
        }

        /// <summary>
        /// 根据运行ID获取分析数据
        /// </summary>
        /// <param name="strRunSerial"></param>
        /// <returns></returns>
        public static Algorithm.Analysis GetMathAnalysis(string strRunSerial)
        {
            // DHProject must be assigned before the first call. The second argument is a fixed
            // identifier string passed through unchanged.
            Analysis analysis = DHProject.GetAnalysis(strRunSerial, "ADA510AF-AF13-4B86-A8AE-F58B40DE9012");
            return analysis;
        }

        /// <summary>
        /// Shows the selection window modally over the application's main window, so it must run on
        /// the UI thread. exportType is filled even when the dialog is cancelled, so callers must
        /// test the return value first.
        /// </summary>
        public static bool GetExportType(out ExportType exportType)
        {
            ExportSelectWindow selWind = new ExportSelectWindow();

            selWind.Owner = System.Windows.Application.Current.MainWindow;
            selWind.ShowDialog();
            exportType = selWind.ExportType;
            return selWind.IsOk;
        }

        #endregion
        /// <summary>
        /// Set once by the static constructor from HeatFlowParamHelper.
        /// </summary>
        internal static string BasePath;

    }

    /// <summary>
    /// 保存点和颜色
    /// </summary>
    public class PointAndColor
    {
        public XY m_XY;

        public Brush color;
    }

    public class MenuItemTag
    {
        public string m_TagStr;
        public CommonChartControl m_CommonChartControl;
    }

    /// <summary>
    /// Pairs a key with whether it is down.
    /// </summary>
    public class KeyInfo
    {
        public System.Windows.Input.Key m_Key;
        public bool m_IsDown;
    }
}
