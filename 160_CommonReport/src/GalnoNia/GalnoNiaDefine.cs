using System;
using System.IO;

namespace CommonReport.GalnoNia
{
    /// <summary>
    /// Holds the report folder paths for this module, built once from ReportConst.ReportRootFolder
    /// when the class is first used.
    /// </summary>
    class GalnoNiaDefine
    {
        private const String ZALDALOR = "ZaldaLor";

        // 存储一个周期的单次数据
        public static readonly String SignleRecordFullCycleRootFolder = "";

        // 以次序为基础的单次记录的数据
        public static readonly String SignleRecordOrderRootFolder = "";

        // 一段时间内检测到的故障记录
        public static readonly String SerialRecordRootFolder = "";

        // 单次周期数据
        public static readonly String CycleRecordRootFolder = "";

        /// <summary>
        /// The fields are readonly, so the static constructor is the only place they can be set;
        /// everything sits under the same ZaldaLor subfolder of the report root.
        /// </summary>
        static GalnoNiaDefine()
        {
            String gzReportFolder = Path.Combine(ReportConst.ReportRootFolder, ZALDALOR);
            // Both single-record folders share this "Signle" parent, spelled as it is here;
            // renaming it moves where existing reports are looked for.
            String sFolder = Path.Combine(gzReportFolder, "Signle");
            SignleRecordFullCycleRootFolder = Path.Combine(sFolder, "FullCycle");
            SignleRecordOrderRootFolder = Path.Combine(sFolder, "Order");

            String serialFolder = Path.Combine(gzReportFolder, "Serial");
            SerialRecordRootFolder = serialFolder;

            String cycleFolder = Path.Combine(gzReportFolder, "Cycle");
            CycleRecordRootFolder = cycleFolder;  
        }

    }
}
