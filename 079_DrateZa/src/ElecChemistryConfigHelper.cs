/*
 * Loads electrochemistry settings once, from an INI file under the application base directory, and
 * exposes them through static members. The static constructor sets defaults for some fields and
 * then calls ReadConfig. ReadConfig returns early when the file is missing; otherwise it
 * overwrites fields from keys in the ElecChemParameter section, using small ReadInt, ReadFloat,
 * ReadBool and ReadString helpers. Several settings are built from comma-separated values:
 * chemistry-to-wave-type pairs, parameter ids to reduce, fake wave types and per-experiment
 * lost-point rules. Lookup methods such as GetWaveType, GetAveCount and GetLostPointCount turn
 * these stored values into answers for a given experiment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ObdeVio;

namespace DrateZa
{
    /// <summary>
    /// 电化学配置文件帮助类
    /// </summary>
    public class ElecChemistryConfigHelper
    {
        /// <summary>
        /// The folder under Utility.BaseDir that holds the INI file and the Images subfolder. The
        /// static constructor combines the three paths from these names.
        /// </summary>
        private const string ElecChemistryFolderName = "ElecChemistry";

        private const string ImageFolderName = "Images";

        /// <summary>
        /// 配置项信息
        /// </summary>
        private const string ConfigFileName = "ElecChemistryConfig.ini";

        // 电化学文件夹路径
        public static readonly string ElecChemistryFolderPath;

        // 图片文件夹路径
        public static readonly string ElecChemistryImageFolderPath;

        // 配置文件路径
        private static readonly string ConfigFilePath;

        // 信号源类型
        private static List<ChemistryTypeItem> m_ChemistryTypeItems;

        // 信号源电位和电流需要减小的参数ID列表
        private static List<int> m_lstSignalSourceParamIdOfReduce;

        // 信号源电位和电流减小的系数
        private static float m_SignalSourceParamReduceCoief;

        // 探测停止后,是否自动进入采集状态
        private static bool m_IsAutoStop;

        // 判断单周期实验出现适当红色的个数:20000点以下
        private static int m_AveCount1;

        // 判断单周期实验出现适当红色的个数:20000点和以上
        private static int m_AveCount2;

        // 探测暂停时间
        private static int m_PrepareSampleTime;

        // 探测间隔时间
        private static int m_DelayTime;

        // 频率的最大随机比例
        private static float m_MaxRandPerent;

        //是否是调试模式
        private static bool m_IsDebug;

        //是否开启定时器逻辑
        private static bool m_IsStartTimerLogic;

        //设置软件跳动值
        private static float m_MinInterval;

        // 采样频率阀值
        private static float m_SampleFreqCoteau;

        // 当采样频率大于阈值时,使用的采样频率
        private static float m_SecondWhenSampleFreqGreaterThanCoteau;

        // 跳动时,丢弃点的频率
        private static float m_LosePointSampleFreq;

        /// <summary>
        /// 非实验数据点系统中的默认跳动配置
        /// </summary>
        private static LostPointInfo m_LostPointInfoOfNonStaircaseExperiment;

        // 记录仪y轴自动标定后,乘以的系数
        private static float m_RecorderYAutoScaleCoief;

        // 记录仪x轴自动标定后,乘以的系数
        private static float m_RecorderXScaleCoief;

        // XY记录仪x轴自动标定后,乘以的系数
        private static float m_XYRecorderXAutoScaleCoief;

        // XY记录仪x轴自动标定后,乘以的系数：看到整个数据时的系数
        private static float m_XYRecorderXAutoScaleBigCoief;

        //发送邮件的邮箱
        private static string m_FromMail;

        //发送邮件的邮箱密码
        private static string m_FromPassword;

        //发送邮件的等待时间
        private static float m_MailSendDelay;

        //是否支持滤波
        private static bool m_IsFilter;

        //是否将EIS源数据写记录到文件
        private static bool m_IsWriteEISSourceData;

        //是否是EIS实验
        private static bool m_IsTestEIS;

        //是否使用衰减系数
        private static bool m_IsUseAttenuationCoief;
        //硬件版本
        private static int _HardWareVersion = 0;

        // 高质量模式最大点数阈值
        private static int m_HighQualityMaxCount;

        // 支持显示的假波形类型
        private static List<ElecWaveType> m_SupportFakeWaveType;

        // EIS使用模拟采样
        private static bool m_IsEISAnalogSample;

        // E-d记录仪和I-d记录仪是否开始段为对数坐标轴标定
        private static bool m_IsEAveIAveLogAxis;

        // 一定时间间隔出现红色的个数
        private static int m_JumpMinCount;

        // 开启跳动的波动比例
        private static float m_CompressBaseValue;

        // 是否支持EIS上面的能量法
        private static bool m_IsSupportEnergy = false;

        // EIS图谱的索引号是否一样   ；2011-2-10 14:18:55
        // EIS的Zre-Zimag有阴影，需要丢弃部分点不显示出来
        private static bool m_IsEISSameIndex = false;

        // 是否支持EIS自动降低到10Hz   ；2011-2-10 14:20:10
        private static bool m_IsAutoToTenHz = false;

        // 开路是否为零
        private static bool m_IsOpenCircuitZero;

        // 静态实验数据是否分析
        private static bool m_IsAnalysisStaticExperimentData = false;

        // 静态实验数据分析时,选取最大波动的百分比
        private static int m_StaticExperimentAnalysisPercent;

        // 刷新vol值
        private static bool m_IsRefreshVol = false;

        /// <summary>
        /// 各实验类型的跳动信息
        /// </summary>
        private static List<ExperimentLostPointInfo> m_ExperimentLostPointInfos;

        /// <summary>
        /// 是否按AD采样频率
        /// </summary>
        public static readonly bool IsByADSampleFreq;

        /// <summary>
        /// Runs once, before any static member is first used. Static field initializers such as
        /// _HardWareVersion = 0 run before this body. When the file is missing, only these defaults
        /// and the type defaults of the other fields apply; m_PrepareSampleTime, for example, is
        /// then 0 rather than the 1000 fallback that ReadConfig uses.
        /// </summary>
        static ElecChemistryConfigHelper()
        {
            // IsByADSampleFreq is fixed here and is never read from the INI file.
            IsByADSampleFreq = true;

            ElecChemistryFolderPath = Path.Combine(Utility.BaseDir, ElecChemistryFolderName);
            ElecChemistryImageFolderPath = Path.Combine(ElecChemistryFolderPath, ImageFolderName);
            ConfigFilePath = Path.Combine(ElecChemistryFolderPath, ConfigFileName);

            m_IsDebug = false;

            // 支持显示的假波形类型
            m_SupportFakeWaveType = new List<ElecWaveType>();

            // EIS模拟采样
            m_IsEISAnalogSample = false;

            // E-d记录仪和I-d记录仪是否开始段为对数坐标轴标定
            m_IsEAveIAveLogAxis = false;

            // Once the file exists, ReadConfig assigns these three directly from ReadInt or
            // ReadFloat, so a missing key then replaces each default with 0.
            m_HighQualityMaxCount = 20000;
            m_JumpMinCount = 500000;
            m_CompressBaseValue = 0.1f;

            // EIS算法是否支持显示部分rand
            m_lstEISNotSupportRand = new List<string>();

            // EIS图谱的索引号是否一样
            m_IsEISSameIndex = false;

            // The lists are created before ReadConfig because ReadConfig and FillFakeType add to
            // them and the public getters hand them out.
            m_ExperimentLostPointInfos = new List<ExperimentLostPointInfo>();

            m_ChemistryTypeItems = new List<ChemistryTypeItem>();
            m_lstSignalSourceParamIdOfReduce = new List<int>();
            m_SignalSourceParamReduceCoief = 1f;
            // These fallbacks stay when AveCount1 or AveCount2 is missing or not positive.
            m_AveCount1 = 50;
            m_AveCount2 = 100;
            // ReadConfig must come last so its values can overwrite the defaults above.
            ReadConfig();
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        private static void ReadConfig()
        {
            // Without the file, every value keeps its constructor default or type default, and no
            // error is raised.
            if (!File.Exists(ConfigFilePath))
            {
                return;
            }

            // Every setting below is read from this one instance, in the ElecChemParameter
            // section.
            CommonIniFile iniFile = new CommonIniFile(ConfigFilePath);
            // A comma list of chemistry type ids; each valid id becomes one ChemistryTypeItem.
            string strSupportChemInfo = iniFile.ReadString("ElecChemParameter", "SupportChemistryType", "");
            if (!string.IsNullOrEmpty(strSupportChemInfo))
            {
                string[] chemTArray = strSupportChemInfo.Split(new char[] { ',' });
                if (chemTArray != null && chemTArray.Length > 0)
                {
                    for (int i = 0; i < chemTArray.Length; i++)
                    {
                        string chemType = chemTArray[i];
                        int chemTypeId = 0;
                        // Empty or non-integer pieces are skipped, so "3,x,5" yields ids 3 and 5.
                        if (string.IsNullOrEmpty(chemType)
                            || !int.TryParse(chemType, out chemTypeId))
                        {
                            continue;
                        }

                        // The key is built from the piece's own text, for example ChemistryType5.
                        // The "-1" default parses, so an id whose key yields it is stored with
                        // wave type -1, the same value GetWaveType returns for an unknown id.
                        string strWaveType = iniFile.ReadString("ElecChemParameter", "ChemistryType" + chemType, "-1");
                        int waveType = 0;
                        if (string.IsNullOrEmpty(strWaveType)
                            || !int.TryParse(strWaveType, out waveType))
                        {
                            continue;
                        }

                        ChemistryTypeItem chemItem = new ChemistryTypeItem(chemTypeId, waveType);
                        m_ChemistryTypeItems.Add(chemItem);
                    }
                }
            }

            // 信号源电位和电流需要减小的参数ID列表

            string strSignalSourceParamIdOfReduce = iniFile.ReadString("ElecChemParameter", "SignalSourceParamIdOfReduce", "");
            // Each piece is converted with ToInt and added, so a repeated id appears more than
            // once. The Contains check in IsTheSignalSourceParamNeedReduce gives the same answer
            // either way.
            if (!string.IsNullOrEmpty(strSignalSourceParamIdOfReduce))
            {
                string[] strArray = strSignalSourceParamIdOfReduce.Split(new char[] { ',' });
                if (strArray != null && strArray.Length > 0)
                {
                    foreach (string item in strArray)
                    {
                        m_lstSignalSourceParamIdOfReduce.Add(item.ToInt());
                    }
                }
            }

            // 信号源电位和电流减小的系数
            float fSignalSourceParamReduceCoief = ReadFloat(iniFile, "SignalSourceParamReduceCoief");
            // Only a positive coefficient replaces the default 1. Zero, negative or unreadable
            // text keeps 1.
            if (fSignalSourceParamReduceCoief > 0)
            {
                m_SignalSourceParamReduceCoief = fSignalSourceParamReduceCoief;
            }

            // 探测停止后,是否自动进入采集状态
            m_IsAutoStop = ReadBool(iniFile, "IsAutoStop");

            // 判断单周期实验出现适当红色的个数
            int tmpAveCount = ReadInt(iniFile, "AveCount1");
            // A count must be positive to replace the defaults 50 and 100.
            if (tmpAveCount > 0)
            {
                m_AveCount1 = tmpAveCount;
            }
            tmpAveCount = ReadInt(iniFile, "AveCount2");
            if (tmpAveCount > 0)
            {
                m_AveCount2 = tmpAveCount;
            }

            // 探测暂停时间
            int tmpPrepareSampleTime = ReadInt(iniFile, "PrepareSampleTime");
            // A zero, negative or missing value becomes 1000.
            if (tmpPrepareSampleTime <= 0)
            {
                tmpPrepareSampleTime = 1000;
            }
            m_PrepareSampleTime = tmpPrepareSampleTime;

            // 探测间隔时间
            int tmpDelayTime = ReadInt(iniFile, "DelayTime");
            // Unlike PrepareSampleTime, 0 is kept here, including from a missing key; only
            // negative values become 100.
            if (tmpDelayTime < 0)
            {
                tmpDelayTime = 100;
            }
            m_DelayTime = tmpDelayTime;

            // 频率的最大随机比例
            m_MaxRandPerent = ReadFloat(iniFile, "MaxRandPerent");

            // Plain reads: a missing or unparsable key gives false or 0, with no fallback.
            m_IsDebug = ReadBool(iniFile, "IsDebug");
            m_IsStartTimerLogic = ReadBool(iniFile, "IsStartTimerLogic");
            // MinInterval, SampleFreqCoteau, SecondWhenSampleFreqGreaterThanCoteau and
            // LosePointSampleFreq are all float reads that give 0 when missing.
            m_MinInterval = ReadFloat(iniFile, "MinInterval");
            m_SampleFreqCoteau = ReadFloat(iniFile, "SampleFreqCoteau");
            m_SecondWhenSampleFreqGreaterThanCoteau = ReadFloat(iniFile, "SecondWhenSampleFreqGreaterThanCoteau");
            m_LosePointSampleFreq = ReadFloat(iniFile, "LosePointSampleFreq");

            // 非实验数据点系统中的默认跳动配置
            string strLosePointInfoOfNonStaircaseExperiment = iniFile.ReadString("ElecChemParameter", "LosePointInfoOfNonStaircaseExperiment", "");
            // Expects three comma-separated numbers. On any problem the field stays null, so
            // LosePointCountOfNonStaircaseExperiment can return null.
            ReadLostPointInfo(strLosePointInfoOfNonStaircaseExperiment, out m_LostPointInfoOfNonStaircaseExperiment);

            // The recorder scale coefficients also read 0 when missing; no fallback value is
            // applied.
            m_RecorderYAutoScaleCoief = ReadFloat(iniFile, "RecorderYAutoScaleCoief");
            m_XYRecorderXAutoScaleCoief = ReadFloat(iniFile, "XYRecorderXAutoScaleCoief");
            m_XYRecorderXAutoScaleBigCoief = ReadFloat(iniFile, "XYRecorderXAutoScaleBigCoief"); 
            m_RecorderXScaleCoief = ReadFloat(iniFile, "RecorderXScaleCoief");


            // 发送邮件的邮箱
            m_FromMail = ReadString(iniFile, "FromMail");
            // 发送邮件的邮箱密码
            m_FromPassword = ReadString(iniFile, "FromPassword");
            // 发送邮件的等待时间
            m_MailSendDelay = ReadFloat(iniFile, "MailSendDelay");

            // 是否支持滤波
            m_IsFilter = ReadBool(iniFile, "IsFilter");

            // 是否将EIS源数据写记录到文件
            m_IsWriteEISSourceData = ReadBool(iniFile, "IsWriteEISSourceData");

            // 是否是EIS实验
            m_IsTestEIS = ReadBool(iniFile, "IsTestEIS");

            // 是否使用衰减系数
            m_IsUseAttenuationCoief = ReadBool(iniFile, "IsUseAttenuationCoief");

            // 硬件版本
            _HardWareVersion = ReadInt(iniFile, "HardWareVersion");

            // When the key is missing, this replaces the 20000 default with 0.
            m_HighQualityMaxCount = ReadInt(iniFile, "HighQualityMaxCount");

            // 支持显示的假波形类型
            string strJHG = iniFile.ReadString("ElecChemParameter", "JHG", "");
            // Runs before the IsOpenCircuitZero check, so the Other entry appended there is not
            // lost if FillFakeType clears the list. Other can appear twice if the JHG value
            // already included it.
            FillFakeType(strJHG);

            // 是否是EIS模拟采样
            m_IsEISAnalogSample = ReadBool(iniFile, "IsEISAnalogSample");
            // Like HighQualityMaxCount, this and CompressBaseValue overwrite the constructor
            // defaults even when the key is missing.
            m_JumpMinCount = ReadInt(iniFile, "JumpMinCount");

            // 开启跳动的波动比例
            m_CompressBaseValue = ReadFloat(iniFile, "CompressBaseValue");

            // 是否支持能量法
            m_IsSupportEnergy = ReadBool(iniFile, "IsSupportEnergy");

            // EIS算法是否支持显示部分rand
            string strEISNotSupportRand = ReadString(iniFile, "EISNotSupportRand");
            // Pieces are added exactly as split, so empty pieces and surrounding spaces are kept.
            if (!string.IsNullOrEmpty(strEISNotSupportRand))
            {
                string[] randArray = strEISNotSupportRand.Split(new char[] { ',' });
                foreach (string item in randArray)
                {
                    m_lstEISNotSupportRand.Add(item);
                }
            }

            // EIS图谱的索引号是否一样
            m_IsEISSameIndex = ReadBool(iniFile, "IsEISSameIndex");
            // 是否支持EIS自动降低到10Hz
            m_IsAutoToTenHz = ReadBool(iniFile, "IsAutoToTenHz");

            // 开路是否为零
            m_IsOpenCircuitZero = ReadBool(iniFile, "IsOpenCircuitZero");
            if (m_IsOpenCircuitZero)
            {
                // With IsOpenCircuitZero set, Other is added to the fake wave types whatever the
                // JHG value holds.
                m_SupportFakeWaveType.Add(ElecWaveType.Other);
            }

            // 静态实验数据是否分析
            m_IsAnalysisStaticExperimentData = ReadBool(iniFile, "IsAnalysisStaticExperiment");
            // 静态实验数据分析时,选取最大波动的百分比
            m_StaticExperimentAnalysisPercent = ReadInt(iniFile, "StaticExperimentAnalysisPercent");
            // 刷新vol值
            m_IsRefreshVol = ReadBool(iniFile, "IsRefreshVol");

            // 跳动信息
            ReadLostPointInfos(iniFile, ref m_ExperimentLostPointInfos);

            iniFile = null;
        }

        /// <summary>
        /// Fills the supported fake wave types from either the single value 1 (all types except
        /// Non) or a comma list of flags where position i maps to enum value i + 1.
        /// </summary>
        private static void FillFakeType(string strFake)
        {
            if (string.IsNullOrEmpty(strFake))
            {
                return;
            }

            try
            {
                Array values = Enum.GetValues(typeof(ElecWaveType));

                int isAllFake = 0;
                // A value that parses as one integer is handled here and always returns. Any
                // integer other than 1, such as 0 or 2, adds nothing.
                if (int.TryParse(strFake, out isAllFake))
                {
                    if (isAllFake == 1)
                    {
                        // 全部显示
                        foreach (ElecWaveType item in values)
                        {
                            // Non is left out even when all types are requested.
                            if (item == ElecWaveType.Non)
                            {
                                // 不显示正常图形
                                continue;
                            }

                            m_SupportFakeWaveType.Add(item);
                        }
                    }

                    return;
                }

                // Example: "0,1,1" skips position 0 and adds enum values 2 and 3. A position whose
                // flag is not an integer, or is 0, is skipped.
                string[] strArray = strFake.Split(new char[] { ',' });
                if (strArray != null && strArray.Length > 0)
                {
                    for (int i = 0; i < strArray.Length; i++)
                    {
                        string strValue = strArray[i];
                        int iValue = 0;
                        if (!int.TryParse(strValue, out iValue))
                        {
                            continue;
                        }

                        if (iValue == 0)
                        {
                            continue;
                        }

                        // index is compared with the number of enum members, not their values.
                        // With 4 members, only values 1 to 3 can be added.
                        int index = i + 1;
                        // 不显示NoFake了
                        if (values.Length <= index)
                        {
                            continue;
                        }

                        ElecWaveType fakeType = (ElecWaveType)index;
                        m_SupportFakeWaveType.Add(fakeType);
                    }
                }
            }
            catch
            {
                // Any exception empties the list, dropping entries already added in this call.
                m_SupportFakeWaveType.Clear();
            }
        }

        /// <summary>
        /// 读取跳动实验信息
        /// </summary>
        private static void ReadLostPointInfos(CommonIniFile iniFile, ref List<ExperimentLostPointInfo> lstInfo)
        {
            // Clearing first makes a repeated call rebuild the list instead of appending to it.
            lstInfo.Clear();

            // 跳动实验的类型
            string strLostPointType = iniFile.ReadString("ElecChemParameter", "LostPointExperimentType", "");
            // Same parsing as SupportChemistryType, but the key uses the parsed id: "10000,3"
            // reads LostPointInfo10000 and LostPointInfo3. Listing 10000 supplies the default
            // entry that GetLostPointCount falls back to.
            if (!string.IsNullOrEmpty(strLostPointType))
            {
                string[] chemTArray = strLostPointType.Split(new char[] { ',' });
                if (chemTArray != null && chemTArray.Length > 0)
                {
                    for (int i = 0; i < chemTArray.Length; i++)
                    {
                        string chemType = chemTArray[i];
                        int chemTypeId = 0;
                        if (string.IsNullOrEmpty(chemType)
                            || !int.TryParse(chemType, out chemTypeId))
                        {
                            continue;
                        }

                        // 读取每一个跳动实验信息
                        string strInfo = iniFile.ReadString("ElecChemParameter", "LostPointInfo" + chemTypeId, "");
                        LostPointInfo lostPointInfo;
                        ReadLostPointInfo(strInfo, out lostPointInfo);

                        // Entries whose text does not give three values are left out.
                        if (lostPointInfo != null)
                        {
                            // The object initializer replaces the LostPointInfo that the
                            // ExperimentLostPointInfo constructor created.
                            lstInfo.Add(new ExperimentLostPointInfo()
                            {
                                ExperimentType = chemTypeId,
                                LostPointInfo = lostPointInfo
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every helper reads from the ElecChemParameter section with an empty default.
        /// </summary>
        private static string ReadString(CommonIniFile iniFile, string key)
        {
            string tmpString = iniFile.ReadString("ElecChemParameter", key, "");
            return tmpString;
        }

        private static float ReadFloat(CommonIniFile iniFile, string key)
        {
            float returnValue = 0.0f;

            string tmpPrepareSampleTime = iniFile.ReadString("ElecChemParameter", key, "");
            if (!string.IsNullOrEmpty(tmpPrepareSampleTime))
            {
                // float.TryParse without a format provider uses the current culture, so the
                // decimal separator in the file must match that culture. A failed parse leaves 0.
                float.TryParse(tmpPrepareSampleTime, out returnValue);
            }

            return returnValue;
        }

        private static bool ReadBool(CommonIniFile iniFile, string key)
        {
            int iTemp = 0;

            string strMinInterval = iniFile.ReadString("ElecChemParameter", key, "");
            if (!string.IsNullOrEmpty(strMinInterval))
            {
                int.TryParse(strMinInterval, out iTemp);
            }

            // Only text that parses to exactly 1 counts as true. "0", "2", "true" and a missing
            // key all give false.
            return iTemp == 1;
        }

        /// <summary>
        /// Missing or non-integer text gives 0, so a caller that needs another default checks the
        /// result itself, as ReadConfig does for PrepareSampleTime.
        /// </summary>
        private static int ReadInt(CommonIniFile iniFile, string key)
        {
            int returnValue = 0;

            string tmpPrepareSampleTime = iniFile.ReadString("ElecChemParameter", key, "");
            if (!string.IsNullOrEmpty(tmpPrepareSampleTime))
            {
                int.TryParse(tmpPrepareSampleTime, out returnValue);
            }

            return returnValue;
        }

        private static void ReadLostPointInfo(string str, out LostPointInfo lostPointInfo)
        {
            lostPointInfo = null;
            // The flag becomes true only after all three fields are read. With fewer than three
            // pieces, strArray[1] or strArray[2] throws, the catch swallows it, and lostPointInfo
            // stays null.
            bool hasReadWrong = false;

            float sampleFreq = 0;
            int point1 = 0;
            int point2 = 0;

            try
            {
                // Example: "1000,5,2" gives SampleFreq 1000, 5 points above it and 2 at or below
                // it. An empty string splits into one piece and so yields null.
                string[] strArray = str.Split(new char[] { ',' });
                sampleFreq = strArray[0].ToFloat();
                point1 = strArray[1].ToInt();
                point2 = strArray[2].ToInt();
                hasReadWrong = true;
            }
            catch
            {

            }

            if (hasReadWrong)
            {
                lostPointInfo = new LostPointInfo();
                lostPointInfo.SampleFreq = sampleFreq;
                lostPointInfo.PointWhenFreqGreaterThanSampleFreq = point1;
                lostPointInfo.PointWhenFreqLessEqualThanSampleFreq = point2;
            }
        }

        /// <summary>
        /// 获取波形类型
        /// </summary>
        /// <param name="chemistryType">实验类型</param> 
        public static int GetWaveType(int chemistryType)
        {
            // Returns the wave type of the first item with that chemistry type, or -1 when none
            // matches, which includes the case where the file was missing.
            int iWaveType = -1;

            foreach (ChemistryTypeItem chemistryTypeItem in m_ChemistryTypeItems)
            {
                if (chemistryTypeItem.ChemistryType == chemistryType)
                {
                    iWaveType = chemistryTypeItem.WaveType;
                    break;
                }
            }

            return iWaveType;
        }

        /// <summary>
        /// 是否是需要降低的信号源参数值
        /// </summary>
        public static bool IsTheSignalSourceParamNeedReduce(int paramId, out float reduceCoief)
        {
            bool needReduce = false;
            if (m_lstSignalSourceParamIdOfReduce.Contains(paramId))
            {
                needReduce = true;
            }

            // The coefficient is set even when the id is not listed, so it only matters when the
            // method returns true. It is 1 unless the INI gave a positive value.
            reduceCoief = m_SignalSourceParamReduceCoief;

            return needReduce;
        }

        /// <summary>
        /// 单周期实验,比较的平均数个数
        /// </summary>
        /// <param name="jieTiTime">解体时间(单位:秒)</param> 
        public static int GetAveCount(float jieTiTime)
        {
            // The cast happens before the division, so this is integer halving: 2.5 s gives 2500 /
            // 2 = 1250, and 1.0 s gives 500.
            if (jieTiTime >= 1)
            {
                return (int)(jieTiTime * 1000) / 2;
            }

            // Times below one second pick one of two configured counts. Exactly 0.0002 goes to
            // m_AveCount2; zero or negative times go to m_AveCount1.
            if (jieTiTime < 0.0002)
            {
                // 解体时间小于0.2ms,则使用50点
                return m_AveCount1;
            }
            else
            {
                // 解体时间大于0.2ms,则使用100点
                return m_AveCount2;
            }
        }

        /// <summary>
        /// Uses the same one-second split as GetAveCount but without halving: 2.5 s gives 2500
        /// points, and anything below 1 s gives 100.
        /// </summary>
        public static int GetAnalysisBlockSize(float jieTiTime)
        {
            if (jieTiTime >= 1)
            {
                return (int)(jieTiTime * 1000);
            }

            return 100;
        }

        /// <summary>
        /// 探测停止后,是否自动进入采集状态
        /// </summary>
        public static bool IsAutoStop
        {
            get
            {
                return m_IsAutoStop;
            }
        }

        /// <summary>
        /// 准备采集时间，等待仪器的反应
        /// </summary>
        public static int PrepareSampleTime
        {
            get
            {
                // 0 when the file is missing; when the file is present it is at least 1, because
                // non-positive values become 1000.
                return m_PrepareSampleTime;
            }
        }

        /// <summary>
        /// 一个实验探测结束以后，延迟多长时间再开始探测
        /// </summary>
        public static int DelayTime
        {
            get
            {
                // 0 when the file is missing or the key is 0 or absent; a file value is never
                // negative.
                return m_DelayTime;
            }
        }

        /// <summary>
        /// 频率的最大随机比例
        /// </summary>
        public static float MaxRandPerent
        {
            get
            {
                return m_MaxRandPerent;
            }
        }

        /// <summary>
        /// 是否是调试模式
        /// </summary>
        public static bool IsDebug
        {
            get
            {
                return m_IsDebug;
            }
        }

        /// <summary>
        /// 是否开启定时器逻辑
        /// </summary>
        public static bool IsStartTimerLogic
        {
            get
            {
                return m_IsStartTimerLogic;
            }
        }

        /// <summary>
        /// 软件跳动的最小值
        /// </summary>
        public static float MinInterval
        {
            get
            {
                return m_MinInterval;
            }
        }

        /// <summary>
        /// 采样频率阀值
        /// </summary>
        public static float SampleFreqCoteau
        {
            get
            {
                return m_SampleFreqCoteau;
            }
        }

        /// <summary>
        /// 当采样频率大于阈值时,使用的采样频率
        /// </summary>
        public static float SecondWhenSampleFreqGreaterThanCoteau
        {
            get
            {
                return m_SecondWhenSampleFreqGreaterThanCoteau;
            }
        }


        /// <summary>
        ///  跳动时,丢弃点的频率
        /// </summary>
        public static float LosePointSampleFreq
        {
            get
            {
                return m_LosePointSampleFreq;
            }
        }

        /// <summary>
        /// 非实验数据点系统中的默认跳动配置
        /// </summary>
        public static LostPointInfo LosePointCountOfNonStaircaseExperiment
        {
            get
            {
                // Can be null when the INI value is missing or has fewer than three fields.
                return m_LostPointInfoOfNonStaircaseExperiment;
            }
        }

        /// <summary>
        /// 记录仪y轴自动标定后,乘以的系数
        /// </summary>
        public static float RecorderYAutoScaleCoief
        {
            get
            {
                return m_RecorderYAutoScaleCoief;
            }
        }

        /// <summary>
        /// XY记录仪x轴自动标定后,乘以的系数
        /// </summary>
        public static float XYRecorderXAutoScaleCoief
        {
            get
            {
                return m_XYRecorderXAutoScaleCoief;
            }
        }


        /// <summary>
        /// XY记录仪x轴自动标定后,乘以的系数:XY记录仪x轴自动标定后,乘以的系数(单实验) : 看到整个数据时的系数
        /// </summary>
        public static float XYRecorderXAutoScaleBigCoief
        {
            get
            {
                return m_XYRecorderXAutoScaleBigCoief;
            }
        }
        /// <summary>
        /// 记录仪x轴自动标定后,乘以的系数
        /// </summary>
        public static float RecorderXScaleCoief
        {
            get
            {
                return m_RecorderXScaleCoief;
            }
        }

        /// <summary>
        /// 发送邮件的邮箱
        /// </summary>
        public static string FromMail
        {
            get
            {
                return m_FromMail;
            }
        }

        /// <summary>
        /// 发送邮件的邮箱密码
        /// </summary>
        public static string FromPassword
        {
            get
            {
                return m_FromPassword;
            }
        }

        /// <summary>
        /// 发送邮件的等待时间
        /// </summary>
        public static float MailSendDelay
        {
            get
            {
                return m_MailSendDelay;
            }
        }

        /// <summary>
        /// 是否支持滤波
        /// </summary>
        public static bool IsFilter
        {
            get
            {
                return m_IsFilter;
            }
        }

        /// <summary>
        /// 是否将EIS源数据写记录到文件
        /// </summary>
        public static bool IsWriteEISSourceData
        {
            get
            {
                return m_IsWriteEISSourceData;
            }
        }

        /// <summary>
        /// 是否允许EIS测试实验
        /// </summary>
        public static bool IsTestEIS
        {
            get
            {
                return m_IsTestEIS;
            }
        }

        /// <summary>
        /// 是否使用衰减系数
        /// </summary>
        public static bool IsUseAttenuationCoief
        {
            get
            {
                return m_IsUseAttenuationCoief;
            }
        }

        /// <summary>
        /// 是否是旧版本
        /// </summary>
        public static bool IsOldHardWareVersion
        {
            get
            {
                // A missing HardWareVersion key reads as 0, so without it the hardware counts as
                // old.
                return _HardWareVersion <= 5;
            }
        }

        /// <summary>
        /// 高质量模式最大点数阈值
        /// </summary>
        public static int HighQualityMaxCount
        {
            get
            {
                return m_HighQualityMaxCount;
            }
        }

        /// <summary>
        /// 显示的假波形类型
        /// </summary>
        public static List<ElecWaveType> SupportFakeWaveType
        {
            get
            {
                // Returns the shared list itself, so a change made by any caller is seen by every
                // other user.
                return m_SupportFakeWaveType;
            }
        }

        /// <summary>
        /// 是否是EIS模拟采样
        /// </summary>
        public static bool IsEISAnalogSample
        {
            get
            {
                return m_IsEISAnalogSample;
            }
        }

        /// <summary>
        /// 2012-9-13 星期四 下午 03:52:17
        /// E-d记录仪和I-d记录仪是否开始段为对数坐标轴标定
        /// </summary>
        public static bool IsEAveIAveLogAxis
        {
            get
            {
                return m_IsEAveIAveLogAxis;
            }
        }

        /// <summary>
        /// 一定时间间隔出现红色的个数
        /// </summary>
        public static int JumpMinCount
        {
            get
            {
                return m_JumpMinCount;
            }
        }

        /// <summary>
        /// 开启跳动的波动比例
        /// </summary>
        public static float CompressBaseValue
        {
            get
            {
                return m_CompressBaseValue;
            }
        }


        /// <summary>
        /// 缓存数据的点数
        /// </summary>
        public static int SignalBufferMaxCount
        {
            get
            {
                // This and the next two limits are fixed values that do not depend on the INI
                // file.
                return 500000;
            }
        }

        /// <summary>
        /// 实验数据点的最大数据量
        /// </summary>
        public static int ExperimentMaxDataCount
        {
            get
            {
                return 2000000;
            }
        }

        /// <summary>
        /// 探测切打断的时间片段
        /// </summary>
        public static int AutoChouDianCount
        {
            get
            {
                return 100;
            }
        }

        /// <summary>
        /// 是否支持能量法
        /// </summary>
        public static bool IsSupportEnergy
        {
            get { return m_IsSupportEnergy; }
        }

        // EIS算法是否支持显示部分rand
        private static List<string> m_lstEISNotSupportRand;

        /// <summary>
        /// EIS算法是否支持显示部分rand
        /// </summary>
        public static List<string> EISNotSupportRand
        {
            get
            {
                // Also the shared list, built once in ReadConfig.
                return m_lstEISNotSupportRand;
            }
        }

        /// <summary>
        /// EIS图谱的索引号是否一样
        /// </summary>
        public static bool IsEISSameIndex
        {
            get { return m_IsEISSameIndex; }
        }

        /// <summary>
        /// 是否支持EIS自动降低到10Hz
        /// </summary>
        public static bool IsAutoToTenHz
        {
            get { return m_IsAutoToTenHz; }
        }

        /// <summary>
        /// 静态实验数据是否分析
        /// </summary>
        public static bool IsAnalysisStaticExperimentData
        {
            get
            {
                return m_IsAnalysisStaticExperimentData;
            }
        }

        /// <summary>
        /// 静态实验数据分析时,选取最大波动的百分比
        /// </summary>
        public static int StaticExperimentAnalysisPercent
        {
            get
            {
                return m_StaticExperimentAnalysisPercent;
            }
        }

        /// <summary>
        /// 刷新vol值
        /// </summary>
        public static bool IsRefreshVol
        {
            get
            {
                return m_IsRefreshVol;
            }
        }

        /// <summary>
        /// 获取电化学跳动点的个数
        /// </summary>
        /// <param name="experimentType">实验类型</param> 
        /// <param name="sampleFreq">采样频率</param> 
        public static int GetLostPointCount(int experimentType,float sampleFreq)
        {
            int lostPointCount = 0;

            ExperimentLostPointInfo lostPointInfo = null;
            // Lookup order: the exact experiment type first, then the entry with
            // DefaultLostPointInfoExperimentType, then 0 when neither is configured.
            foreach (ExperimentLostPointInfo item in m_ExperimentLostPointInfos)
            {
                if (item.ExperimentType == experimentType)
                {
                    lostPointInfo = item;
                    break;
                }
            }

            if (lostPointInfo == null)
            {
                // 没有找到跳动信息，使用默认的
                foreach (ExperimentLostPointInfo item in m_ExperimentLostPointInfos)
                {
                    if (item.ExperimentType == ExperimentLostPointInfo.DefaultLostPointInfoExperimentType)
                    {
                        lostPointInfo = item;
                        break;
                    }
                }
            }

            if (lostPointInfo == null)
            {
                return 0;
            }

            LostPointInfo jumpInfo = lostPointInfo.LostPointInfo;

            // The comparison is strict. With SampleFreq 1000 and points 5 and 2, a frequency of
            // 1001 gives 5 and exactly 1000 gives 2.
            if (sampleFreq > jumpInfo.SampleFreq)
            {
                // 大于采样频率时
                lostPointCount = jumpInfo.PointWhenFreqGreaterThanSampleFreq;
            }
            else
            {
                // 小于等于采样频率时
                lostPointCount = jumpInfo.PointWhenFreqLessEqualThanSampleFreq;
            }

            return lostPointCount;
        }

        /// <summary>
        /// 获取电化学图片路径
        /// </summary>
        /// <param name="name">图片名称</param>
        public static string GetImagePath(string name)
        {
            // Joins the name to the Images folder; whether the file exists is not checked.
            return Path.Combine(ElecChemistryImageFolderPath, name);
        }
    }

    /// <summary>
    /// 电的类型和波形类型的存储
    /// </summary> 
    class ChemistryTypeItem
    {
        /// <summary>
        /// An unchangeable pairing of a chemistry type id with the wave type read for it, built by
        /// ReadConfig.
        /// </summary>
        public ChemistryTypeItem(int chemistryType, int waveType)
        {
            m_ChemistryType = chemistryType;
            m_WaveType = waveType;
        }

        // 电化学类型
        private int m_ChemistryType;

        // 波形类型
        private int m_WaveType;

        /// <summary>
        /// 电化学类型
        /// </summary>
        public int ChemistryType
        {
            get
            {
                return m_ChemistryType;
            }
        }

        /// <summary>
        /// 波形类型
        /// </summary>
        public int WaveType
        {
            get
            {
                return m_WaveType;
            }
        }

    }

    /// <summary>
    /// 跳点的采样频率信息
    /// </summary>
    public class LostPointInfo
    {
        //当前显示用的波形采样频率
        public float SampleFreq { get; set; }

        //采样频率大于指定采样频率时所丢弃的点
        public int PointWhenFreqGreaterThanSampleFreq { get; set; }

        //采样频率小于等于指定采样频率时所丢弃的点
        public int PointWhenFreqLessEqualThanSampleFreq { get; set; }
    }

    /// <summary>
    /// 跳动点信息
    /// </summary>
    public class ExperimentLostPointInfo
    {
        /// <summary>
        /// 默认跳动信息的Key
        /// </summary>
        public const int DefaultLostPointInfoExperimentType = 10000;

        /// <summary>
        /// 实验的类型
        /// </summary>
        public int ExperimentType
        {
            get;
            set;
        }

        /// <summary>
        /// 跳动点信息
        /// </summary>
        public LostPointInfo LostPointInfo
        {
            get;
            set;
        }

        public ExperimentLostPointInfo()
        {
            // Every instance starts with a non-null LostPointInfo, so its fields can be read
            // before anything is assigned; ReadLostPointInfos replaces it with the parsed one.
            this.LostPointInfo = new LostPointInfo();
        }
    }
}
