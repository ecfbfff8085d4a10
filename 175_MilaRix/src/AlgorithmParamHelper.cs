/*
 * Loads parameter definitions and a saved id order from an INI file through CommonIniFile.
 * ParamCount/Count says how many sections Param0, Param1… to read. Each section's Type, Name, Fix
 * and Value keys build an AlgorithmParam; drop-downs also read ComboxCount and
 * ComboxName<j>/ComboxValue<j> and build a DropDownAlgorithmParam. Every built parameter has its
 * default normalized before it is added. SaveSequence/Sequence holds comma-separated ids. Both
 * outputs are all-or-nothing: if any declared parameter could not be built, both lists come back
 * empty.
 */
using ObdeVio;
using System.Collections.Generic;
using System.Windows;

namespace MilaRix
{
    class AlgorithmParamHelper
    {
        private const string XML_PARAMCOUNT = "ParamCount";
        private const string XML_COUNT = "Count";
        private const string XML_SAVESEQUENCE = "SaveSequence";
        private const string XML_SEQUENCE = "Sequence";
        private const string XML_PARAM = "Param";
        private const string XML_NAME = "Name";
        private const string XML_VALUETYPE = "Type";
        private const string XML_FIX = "Fix";
        private const string XML_VALUE = "Value";
        private const string XML_COMBOXCOUNT = "ComboxCount";
        private const string XML_COMBOXNAME = "ComboxName";
        private const string XML_COMBOXVALUE = "ComboxValue";

        /// <summary>
        /// Both ref lists are cleared first, so earlier contents never mix with what is read.
        /// Example: Count=2 where Param1 has no Name gives one parameter, a count mismatch, and two
        /// empty lists.
        /// </summary>
        public static void ReadAlgorithmParam(ref List<AlgorithmParam> lstParam,ref List<int> lstSaveParamIdSequence, string fileName)
        {
            lstParam.Clear();
            lstSaveParamIdSequence.Clear();

            CommonIniFile inifile = new CommonIniFile(fileName);
            int paramCount = inifile.ReadInt(XML_PARAMCOUNT,XML_COUNT,0);
            if (paramCount > 0)
            {
                for (int i = 0; i < paramCount; i++)
                {
                    // The parameter id is the loop index, so ids equal the section numbers.
                    string section = XML_PARAM + i.ToString();
                    // A missing Type key reads as FuDian.
                    int typeValue = inifile.ReadInt(section,XML_VALUETYPE,(int)ValueType.FuDian);
                    ValueType type;
                    // Enum.TryParse accepts any integer text, so an undefined type such as 7
                    // passes here. It then reaches the default case below, leaving param null.
                    if (System.Enum.TryParse<ValueType>(typeValue.ToString(), out type))
                    {
                        string name = inifile.ReadString(section, XML_NAME, "");
                        // A nameless section is skipped, which later causes the count mismatch
                        // that empties both lists.
                        if (!string.IsNullOrEmpty(name))
                        {
                            string fix = inifile.ReadString(section, XML_FIX, "");
                            string val = inifile.ReadString(section, XML_VALUE, "");

                            AlgorithmParam param = null;
                            switch (type)
                            {
                                case ValueType.FuDian:
                                case ValueType.ZhengShu:
                                case ValueType.ZiFu:
                                    {
                                        param = new AlgorithmParam(i, name, type, fix, val);
                                    }
                                    break;
                                case ValueType.XuanXiang:
                                    {
                                        // Items with an empty name or value, or with a non-integer
                                        // value, are dropped. If none remain, param stays null and
                                        // the whole load is rejected.
                                        int comboxCount = inifile.ReadInt(section, XML_COMBOXCOUNT, 0);
                                        if (comboxCount > 0)
                                        {
                                            List<string> lstDropDownName = new List<string>();
                                            List<int> lstDropDownVal = new List<int>();
                                            for (int j = 0; j < comboxCount; j++)
                                            {
                                                string comName = inifile.ReadString(section, XML_COMBOXNAME + j.ToString(), "");
                                                string comVal = inifile.ReadString(section, XML_COMBOXVALUE + j.ToString(), "");
                                                int comValue;
                                                if (!string.IsNullOrEmpty(comName)
                                                    && !string.IsNullOrEmpty(comVal)
                                                    && int.TryParse(comVal, out comValue))
                                                {
                                                    lstDropDownName.Add(comName);
                                                    lstDropDownVal.Add(comValue);
                                                }
                                            }
                                            if (lstDropDownName.Count > 0)
                                            {
                                                param = new DropDownAlgorithmParam(i, name, type, fix, val, lstDropDownName, lstDropDownVal);
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }

                            if (param != null)
                            {
                                // Normalizes the default, for drop-downs to an existing item
                                // value, before the parameter becomes visible to callers.
                                param.CheckDefaultValue();
                                lstParam.Add(param);
                            }
                        }
                    }
                }
            }

            // Read regardless of how the parameters loaded; for example "2,0,1" gives [2,0,1].
            string saveSequence = inifile.ReadString(XML_SAVESEQUENCE, XML_SEQUENCE, "");
            if (!string.IsNullOrEmpty(saveSequence))
            {
                try
                {
                    string[] lstTxt = saveSequence.Split(',');
                    foreach (string str in lstTxt)
                    {
                        // Any exception while converting an entry empties the whole sequence
                        // rather than keeping a partial one.
                        lstSaveParamIdSequence.Add(ExtFun.ToInt(str));
                    }
                }
                catch
                {
                    lstSaveParamIdSequence.Clear();
                }
            }

            // Every declared section must have produced a parameter; otherwise both outputs are
            // discarded together.
            if (lstParam.Count != paramCount)
            {
                lstParam.Clear();
                lstSaveParamIdSequence.Clear();
            }

            inifile = null;
        }
    }
}
