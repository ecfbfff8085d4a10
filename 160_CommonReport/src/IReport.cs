/*
 * Defines value holders and the IReport contract for report panels. ValueAndTime keeps a value and
 * its time as strings, MaxAndMin pairs two of them, and ChnInfo groups a channel's own range, its
 * absolute range, the difference at its maximum and the difference range; StrainChnInfo and
 * YBHChnInfo build on ChnInfo.
 */
namespace CommonReport
{
    using Algorithm;
    using ExportDataPlugin;
    using PreviewControl;
    using System.Windows.Controls;

    public struct ChnInfo
    {
        public MaxAndMin m_Self;
        public MaxAndMin m_SelfAbsolute;
        public ValueAndTime m_DifferWhenSelfMax;
        public MaxAndMin m_Differ;
    }

    public interface IsCalData
    {
        bool m_IsCalData { get; set; }
    }

    public struct MaxAndMin
    {
        public ValueAndTime m_Max;
        public ValueAndTime m_Min;
    }

    public struct StrainChnInfo
    {
        public string ChnName;
        public ChnInfo m_Strain;
        public string AverageValue;
        public string Deviation;
        public string Unit;

        public bool m_IsCalData;
    }

    public struct ValueAndTime
    {
        public string Value;
        public string Time;
    }

    public struct YBHChnInfo
    {
        ///<summary>
        ///环向最大应变
        ///</summary>
        public ChnInfo m_MaxStrain;
        ///<summary>
        ///环向最小应变
        ///</summary>
        public ChnInfo m_MinStrain;
        ///<summary>
        ///对角应变
        ///</summary>
        public ChnInfo m_DiagonalStrain;
    }

    /// <summary>
    /// LANLAFENView implements it: SetParam must come before FillData, which reads the project it
    /// stored, and Dispose detaches the handlers SetParam added.
    /// </summary>
    interface IReport
    {
        void SetParam(IProject _IProject, CommonChart commonChart, DataPreview dataPreview);

        /// <summary>
        /// 获取用户选择参数并设置到ExportUserSelTmpParam中
        /// </summary>
        /// <param name="param"></param>
        /// <returns>参数正常返回true,否则返回false</returns>
        bool FillData(ExportUserSelTmpParam param);

        void Dispose();

        UserControl GetUserControl();
    }
}
