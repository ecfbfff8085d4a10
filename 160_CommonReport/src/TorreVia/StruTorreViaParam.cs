/*
 * Defines four parameter records with float fields. Each has a static ParamToFloatList that
 * flattens an instance in a fixed field order, and a static names list that labels the same
 * positions. Item i of the float list always belongs to item i of the names list, so adding,
 * removing or reordering a field means changing both lists together. ParamToFloatList reads fields
 * directly, so a null argument throws NullReferenceException.
 */
using System.Collections.Generic;

namespace CommonReport.TorreVia
{
    public class StruInjrateStressParam
    {
        /// <summary>
        /// Ccole and Oinject start at float.MinValue; every other field starts at 0.
        /// </summary>
        public float Ccole = float.MinValue;
        public float CcoleCAM = 0.0f;
        public float Oinject = float.MinValue;
        public float OinjectCAM = 0.0f;
        public float Pmax = 0.0f;
        public float PmaxCAM = 0.0f;
        public float Oacole = 0.0f;
        public float PacoleCAM = 0.0f;
        public float P20 = 0.0f;
        public float P20CA = 0.0f;
        //20~50
        public float P50up = 0.0f;
        public float P50upCA = 0.0f;

        //50~80
        public float P50down = 0.0f;
        public float P50dpwnCA = 0.0f;

        /// <summary>
        /// Returns 14 values in the order of InjrateStressNames.
        /// </summary>
        public static List<float> ParamToFloatList(StruInjrateStressParam param)
        {
            return new List<float>(){param.Ccole, param.CcoleCAM, param.Oinject, param.OinjectCAM, param.Pmax, param.PmaxCAM, param.Oacole, param.PacoleCAM, 
                               param.P20, param.P20CA, param.P50up, param.P50upCA, param.P50down, param.P50dpwnCA};
        }

        /// <summary>
        /// A static, mutable list shared by every caller. It holds the 14 labels in the same order
        /// as ParamToFloatList.
        /// </summary>
        public static List<string> InjrateStressNames = new List<string>() {
            "Ccole", "CcoleCAM", "Oinject", "OinjectCAM", "Pmax", "PmaxCAM", "Oacole", "PacoleCAM", "P20", "P20CA", "P50up", "P50upCA", "P50down", "P50dpwnCA" };
    }

    public class StruDriveElecParam
    {
        /// <summary>
        /// Fields without initialisers default to 0.
        /// </summary>
        public float Bcurrent;
        public float BcurrentCAM;
        public float Pcurrent;
        public float PcurrentCAM;
        public float Maxcurrent;
        public float Mincurrent;
        public float EcurrentCAM;
        /// <summary>
        /// Returns 7 values in the order of DriveElecNames.
        /// </summary>
        public static List<float> ParamToFloatList(StruDriveElecParam param)
        {
            return new List<float>() { param.Bcurrent, param.BcurrentCAM, param.Pcurrent, param.PcurrentCAM, param.Maxcurrent, param.Mincurrent, param.EcurrentCAM };
        }

        public static List<string> DriveElecNames = new List<string>() { "Bcurrent", "BcurrentCAM", "Pcurrent", "PcurrentCAM", "Maxcurrent", "Mincurrent", "EcurrentCAM" };
    }

    public class StruZhenFaUpParam
    {
        public float NeedleOPEN_CA;
        public float Needle_AllOPEN_CA;
        public float NeedleCLOSE_CA;
        public float Needle_AllCLOSE_CA;

        public float P2Value;

        public float Z50up;
        public float Z50upCA;
        public float Z50down;
        public float Z50downCA;

        /// <summary>
        /// Returns 9 values in the order of ZhenFaUpNames.
        /// </summary>
        public static List<float> ParamToFloatList(StruZhenFaUpParam param)
        {
            return new List<float>() { param.NeedleOPEN_CA, param.Needle_AllOPEN_CA, param.NeedleCLOSE_CA, param.Needle_AllCLOSE_CA, 
                                        param.P2Value, param.Z50up, param.Z50upCA, param.Z50down, param.Z50downCA };
        }

        /// <summary>
        /// The labels differ from the field names; for example, NeedleOPEN_CA is labelled
        /// "needleOPEN-CA". Only their position links them to the values.
        /// </summary>
        public static List<string> ZhenFaUpNames = new List<string>() { "needleOPEN-CA", "needle-allOPEN-CA", "needleCLOSE-CA", "needle-allCLOSE-CA", 
                                                                        "P2Value", "Z50up", "Z50upCA", "Z50down", "Z50downCA" };
    }

    public class StrucInjrateVelParam
    {
        public float BinjrateCAM;
        public float Maxinjrate;
        public float MaxinjrateCAM;

        public float R20;
        public float R20CA;
        public float R50;
        public float R50CA;
        public float R80;
        public float R80CA;

        /// <summary>
        /// Returns 9 values in the order of InjrateVelNames.
        /// </summary>
        public static List<float> ParamToFloatList(StrucInjrateVelParam param)
        {
            return new List<float>() {param.BinjrateCAM, param.Maxinjrate, param.MaxinjrateCAM, 
                               param.R20, param.R20CA, param.R50, param.R50CA, param.R80, param.R80CA };
        }

        /// <summary>
        /// The names list has 9 entries, matching ParamToFloatList position for position.
        /// </summary>
        public static List<string> InjrateVelNames = new List<string>() {
            "BinjrateCAM", "Maxinjrate", "MaxinjrateCAM", 
            "R20", "R20CA", "R50", "R50CA", "R80", "R80CA"};
    }
}
