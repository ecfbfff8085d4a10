/*
 * Resolves the full paths of the calibration configuration, template and export files, all under a
 * "demarcate" folder inside the imports directory. The static constructor calls ReadFileName once
 * per field, so each path is fixed on first use of the class. Later changes to the imports
 * directory or to the language setting are not seen, because the fields are static readonly. Only
 * the Items and Template paths depend on the language, through a subfolder named by the current
 * language type.
 */
using System;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 标定配置文件
    /// </summary>
    sealed class DemarcateCfgFile
    {
        /// <summary>
        /// 标定系统运行时的配置文件，该文件封闭，不得修改（无论上线或不上线）
        /// </summary>
        public static readonly string DemarcateRunFile;
        /// <summary>
        /// 标定项目文件，该文件开放
        /// </summary>
        public static readonly string DemarcateItemFile;
        /// <summary>
        /// 标定公式配置文件
        /// </summary>
        public static readonly string DemarcateFormulaFile;

        /// <summary>
        /// These fields have no doc comments, but their paths come from the same ReadFileName
        /// switch as the three above. The four SensorCalibration entries sit in a
        /// "SensorCalibration" subfolder.
        /// </summary>
        public static readonly string DemarcateMapFile;
        public static readonly string DemarcateTemplateFile;
        public static readonly string DemarcateSensor;
        public static readonly string DemarcateSensorCfg;
        public static readonly string SensorCalibration;
        public static readonly string CalibrationData;
        public static readonly string CalibrationResult;
        public static readonly string ExportTemplate;
        public static readonly string DH43018StrainExportTemplate;

        /// <summary>
        /// The static constructor runs once, before any field is first read, and assigns each
        /// readonly path field a single time.
        /// </summary>
        static DemarcateCfgFile()
        {
            DemarcateRunFile = ReadFileName(DemarcateCfgFileType.RunningFile);
            DemarcateItemFile = ReadFileName(DemarcateCfgFileType.Items);
            DemarcateFormulaFile = ReadFileName(DemarcateCfgFileType.Formula);
            DemarcateMapFile = ReadFileName(DemarcateCfgFileType.Map);
            DemarcateTemplateFile = ReadFileName(DemarcateCfgFileType.Template);
            DemarcateSensor = ReadFileName(DemarcateCfgFileType.DemarcateSensor);
            DemarcateSensorCfg = ReadFileName(DemarcateCfgFileType.DemarcateSensorCfg);
            SensorCalibration = ReadFileName(DemarcateCfgFileType.SensorCalibration);
            CalibrationData = ReadFileName(DemarcateCfgFileType.CalibrationData);
            CalibrationResult = ReadFileName(DemarcateCfgFileType.CalibrationResult);
            ExportTemplate = ReadFileName(DemarcateCfgFileType.ExportTemplate);
            DH43018StrainExportTemplate = ReadFileName(DemarcateCfgFileType.DH43018StrainExportTemplate);
        }

        /// <summary>
        /// Builds the path from ImportsDir. For example, "C:/app/imports" becomes
        /// "C:\app\imports\", then "C:\app\imports\demarcate\". Items with language "chinese" then
        /// gives "C:\app\imports\demarcate\chinese\Demarcate.xml".
        /// </summary>
        private static string ReadFileName(DemarcateCfgFileType fileType)
        {
            string folder = ObdeVio.Utility.ImportsDir;
            // Forward slashes are turned into backslashes so the trailing-separator check and the
            // hard-coded "\" suffixes below form one consistent separator style.
            folder = folder.Replace("/", @"\");
            // The separator is added only when it is missing, so a directory that already ends in
            // "\" does not get a doubled separator.
            if (!folder.EndsWith(@"\"))
            {
                folder += @"\";
            }
            folder += @"demarcate\";

            //---"chinese/english"
            string lang = ObdeVio.MultiLanguage.LanguageType;

            // Each enum value maps to exactly one file. The returned path is built only; nothing
            // here checks that the file exists.
            switch (fileType)
            {
                case DemarcateCfgFileType.Formula:
                    return folder + @"Formula.xml";
                case DemarcateCfgFileType.Items:
                    return folder + lang + @"\Demarcate.xml";
                case DemarcateCfgFileType.Map:
                    return folder + "Map.xml";
                case DemarcateCfgFileType.RunningFile:
                    return folder + @"decmarcate.ini";
                case DemarcateCfgFileType.Template:
                    return folder + lang + @"\Template.xml";
                case DemarcateCfgFileType.DemarcateSensor:
                    return folder + @"DemarcateSensor.xml";
                case DemarcateCfgFileType.DemarcateSensorCfg:
                    return folder + @"DemarcateSensorCfg.xml";
                case DemarcateCfgFileType.SensorCalibration:
                    return folder + @"SensorCalibration\lingmindu.xml";
                case DemarcateCfgFileType.CalibrationData:
                    return folder + @"SensorCalibration\jiaozhunshujv.xml";
                case DemarcateCfgFileType.CalibrationResult:
                    return folder + @"SensorCalibration\CalibrationResult.xml";
                case DemarcateCfgFileType.ExportTemplate:
                    return folder + @"SensorCalibration\模板.xlsx";
                case DemarcateCfgFileType.DH43018StrainExportTemplate:
                    return folder + @"SensorCalibration\DH43018应变模板.xlsx";
                // An enum value with no case here yields an empty string rather than an exception,
                // so callers get "" for an unknown type.
                default:
                    return string.Empty;
            }
        }
    }
}
