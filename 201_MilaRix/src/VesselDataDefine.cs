/*
 * Holds the string identifiers for this module and for the commands it handles. They are compared
 * against the IDs that VesselDataModule registers and receives.
 */
using System.Windows;
using System.Windows.Forms;

using Algorithm;
using FenbeVel;
using ObdeVio;
using Common;
using System.Windows.Controls;

namespace MilaRix
{
    class VesselDataDefine
    {
        public const string VESSELDATA_MODULE = "VesselDataModule";
        public const string VESSELDATA_MODULE_ANALYSIS = "VesselDataModuleAnalysis";

        public const string LOAD_VESSEL_FUNC = "LoadVesselFunc";
        public const string SAVE_REPORT_FUNC = "SaveReportFunc";
    }
}
