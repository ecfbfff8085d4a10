/*
 * Holds the per-channel conversion settings for time-domain signals and turns raw sampled values
 * into engineering values. Settings arrive either from XML, through LoadSignalAttri and
 * SetTimeValue, or from a HardChannel, through Update and then UpdateMeasureInfo. SaveSignalAttri
 * writes them back and skips several fields while they still hold their constructor defaults.
 * ProcessADData switches on m_MeasureType to pick a formula, reads the source from index 0 and
 * writes the destination from nOffset, and for many types finishes with the gain and offset in
 * CalOffsetValue. Types it does not list go to CalCommonMeasureTypeValue, which applies the chosen
 * calibration mode. The repair-channel fields, checked by IsExistRepairChn and the related
 * predicates, decide whether a companion channel's samples are subtracted or used for
 * cold-junction compensation.
 */
using System;
using System.Xml;
using Channel;

namespace Algorithm
{
    /// <summary>
    /// Adds conversion coefficients, calibration objects and repair-channel references to
    /// HardChnAttri. Members used here but not declared here, such as m_MeasureType,
    /// m_nInstrumentType, m_ACoief, m_OffsetCoief and m_nDataType, come from the base class.
    /// </summary>
    public class TimeChnAttri : HardChnAttri
    {

        /// <summary>
        /// XML element names shared by SetTimeValue and SaveSignalAttri. A name must match on both
        /// sides, or a saved value will not reach its field on load.
        /// </summary>
        protected const string REPAIRGROUPCHNID = "RepairGroupChannelID";
        protected const string REPAIRMACHINEIP = "RepairMachineIP";
        protected const string REPAIRCHNID = "RepairChnID";
        protected const string REPAIRCELLID = "RepairCellID";
        /// <summary>
        /// The constant name does not follow the field it fills (m_fltFullVoltage), so search by
        /// string value when tracing a saved element.
        /// </summary>
        protected const string XML_FULLVLT = "FullVoltage";
        protected const string TRANSFACTOR = "TransFactor";
        protected const string ADTOMVCOEF = "ADtoMVCoief";
        protected const string INTEGRALUNITCOEF = "IntegralUnitCoief";
        protected const string ADTOEUCOEF = "ADtoEUCoief";

        /// <summary>
        /// Temperature-related element names; the Pt and thermocouple types are saved only when
        /// they differ from their defaults.
        /// </summary>
        protected const string PTTYPE = "PtType";
        protected const string THERMOTYPE = "ThermoType";
        protected const string COOLTEMPERATURE = "CoolTemperature";

        /// <summary>
        /// FullValue is written on every save, unlike most of the defaulted elements.
        /// </summary>
        protected const string FULLVALUE = "FullValue";

        /// <summary>
        /// CoiefType is always written on save. LoadSignalAttri tests for its absence to infer a
        /// calibration mode for files that lack it.
        /// </summary>
        protected const string XML_COIEF_TYPE = "CoiefType";

        /// <summary>
        /// The CurrentValue element fills m_fltCurrentBaseValue. That field is the divisor base for
        /// JINMEN strain and for pulse counter channels.
        /// </summary>
        protected const string XML_CURRENTBASEVALUE = "CurrentValue";
        protected const string XML_POSCOIEF = "PosCoief";
        protected const string XML_SLOPE = "Slope";
        protected const string XML_INTERCEPT = "Intercept";
        protected const string XML_SENSORTYPE = "SensorType";
        protected const string XML_INITALVLT = "InitalVlt";
        protected const string XML_INITALRESISTANCE = "InitalResistance";
        protected const string XML_LEADERRESISTANCE = "LeaderResistance";
        protected const string XML_INTEGRALTYPE = "IntegralType";
        protected const string XML_AMPGAINVALUE = "AmpGainValue";
        protected const string XML_BRIDGEVOL = "BridgeVol";
        protected const string XML_USEZEROVALUE = "UseZeroValue";
        protected const string XML_RECTIFYCOIEF = "RectifyCoief";
        protected const string XML_ZEROVALUE = "ZeroValue";
        protected const string XML_SECAMPSHOWMV = "SecondAmpShowMv";
        /// <summary>
        /// The element name does not match the field m_nStaticRenneliaShowType it fills, so keep
        /// the string as it is or saved files will stop restoring that field.
        /// </summary>
        protected const string XML_STATICTACHOSHOWTYPE = "StaticRenneliaShowType";
        protected const string XML_RESISTANCE = "TempResistance";
        protected const string XML_NEWSTRAINADTOMV = "NewStrainADTOMV";
        protected const string XML_PULSESPEED = "PulseSpeed";
        protected const string XML_RESAMPLE = "Resample";
        protected const string XML_TEAMID = "TeamID";
        protected const string XML_ORDERUP = "OrderUp";
        protected const string XML_CYCOUNT = "CycCount";

        /// <summary>
        /// SwiftNumber is recognised by SetTimeValue but its value is not stored anywhere.
        /// </summary>
        protected const string XML_SWIFTNUMBER = "SwiftNumber";

        
        /// <summary>
        /// Wiring type of a resistance-temperature channel. When it equals E_LinkType.LINE3,
        /// ProcessADData subtracts twice m_StrainParam.m_fltRLead before converting to temperature.
        /// SaveSignalAttri writes it only when it differs from 1, so a missing LinkType element
        /// leaves this initializer value.
        /// </summary>
        public byte m_nLinkType = 1;

        /// <summary>
        /// 仪器组组号
        /// </summary>
        public short m_nRepairGroupChannelID = 0;
        /// <summary>
        /// 修正通道仪器IP
        /// </summary>
        public string m_strRepairMachineIP;
        /// <summary>
        /// 修正通道逻辑通道ID
        /// </summary>
        public short m_nRepairChnID;
        /// <summary>
        /// 修正通道热电偶对ID
        /// </summary>
        public sbyte m_nRepairCellID;

        /// <summary>
        /// 满量程值
        /// </summary>
        public float m_fltFullValue;
        /// <summary>
        /// 满量程电压值
        /// </summary>
        public float m_fltFullVoltage;

        /// <summary>
        /// 工程转换系数
        /// </summary>
        public double m_fltTransFactor;

        /// <summary>
        /// 转换为电压的转换系数
        /// </summary>
        public double m_fltADtoMVCoef;
        /// <summary>
        /// 积分时，转到单位值的系数
        /// </summary>
        public double m_fltIntegralUnitCoief;
        
        /// <summary>
        /// 从电压到物理量的转换系数
        /// </summary>
        public double m_fltADtoEUCoef;

        /// <summary>
        /// 是否新的应变AD转MV算法
        /// </summary>
        public bool m_bNewStrainADToMV;

        /// <summary>
        /// 是否使用自动编辑的校准系数
        /// </summary>
        public bool m_bUseZeroValueAndRectCoief = false;
        /// <summary>
        /// 校准系数
        /// </summary>
        public float m_fltRectifyCoief;
        /// <summary>
        /// 清零值
        /// </summary>
        public float m_ZeroValue;

        /// <summary>
        /// 铂热电阻类型
        /// </summary>
        public byte m_nPtType;
        /// <summary>
        /// 热电偶类型
        /// </summary>
        public byte m_nThermoType;
        /// <summary>
        /// 冷端温度
        /// </summary>
        public float m_fltCoolTemperature;
        /// <summary>
        /// 使用的校准类型 0-用预编辑系数；1-用校准系数，采用系数拟合；2--根据上下线性到进行系数法计算
        /// </summary>
        public byte m_nUseCoiefType;

        /// <summary>
        /// 应变属性
        /// </summary>
        public StrainParam m_StrainParam;

        /// <summary>
        /// 校准信息
        /// </summary>
        public CalibrateParam m_CalibrateParam;

        /// <summary>
        /// 校准系数信息对象
        /// </summary>
        public CalibrateCoief m_CalibrateCoief;

        /// <summary>
        /// 电流基准值
        /// </summary>
        public float m_fltCurrentBaseValue;
        /// <summary>
        /// 脉冲值
        /// </summary>
        public float m_fltPosCoief;
        /// <summary>
        /// 斜率
        /// </summary>
        public float m_fltSlope = 0;
        /// <summary>
        /// 截距
        /// </summary>
        public float m_fltIntercept = 0;

        /// <summary>
        /// A nonzero value makes X_CHN_TYPE and PLUSE_CHN_TYPE divide the AD-to-mV coefficient by
        /// 10 inside ProcessADData. It is saved only when nonzero and is refreshed from the
        /// amplifier info in Update.
        /// </summary>
        public byte m_nIntegralType = 0;
        /// <summary>
        /// 传感器类型，压力时用
        /// </summary>
        public byte m_nSensorType = 0;
        /// <summary>
        /// 应变分析时电桥电压
        /// </summary>
        public float m_fltBridgeVol = 0;
        /// <summary>
        /// 静态转速测量显示量
        /// </summary>
        public int m_nStaticRenneliaShowType = 0;
        /// <summary>
        /// 应变热敏电阻零点
        /// </summary>
        public float m_fltZeroResistance;

        /// <summary>
        /// 脉冲类型
        /// </summary>
        public byte m_PulseSensorType = 0;

        /// <summary>
        /// 是否重采样
        /// </summary>
        public bool m_bResample = false;

        /// <summary>
        /// 通道所在的采样队列（同组内按采样频率分队，HardChannel.m_TeamID）
        /// </summary>
        public int m_TeamID;

        /// <summary>
        /// 最大谐次
        /// </summary>
        public byte m_OrderUpLimit = 32;

        /// <summary>
        /// 周期数
        /// </summary>
        public byte m_CycCount = 16;

        /// <summary>
        /// For STATIC_PT_CHN_TYPE, true leaves the result as the AD value times the AD-to-mV
        /// coefficient, and false converts it to temperature. UpdateMeasureInfo sets it from press,
        /// X-channel and static Pt parameters; it is saved as 1 or 0.
        /// </summary>
        public bool m_bSecondAmpShowMV = true;
        /// <summary>
        /// m_cSetup and m_cSort are copied from the HardChannel in Update and are not written by
        /// SaveSignalAttri.
        /// </summary>
        public string m_cSetup;
        public string m_cSort;


        /// <summary>
        /// Sets the defaults that SaveSignalAttri compares against. Repair IDs of -1 mean no repair
        /// channel, coefficients of 1 leave values unscaled, and the current base, zero resistance,
        /// slope and cool temperature start at fixed values. If one of these defaults changes
        /// without the matching check in SaveSignalAttri, an omitted element will load with a
        /// different value than the one that was saved.
        /// </summary>
        public TimeChnAttri()
            : base()
        {
            // These objects must exist before LoadSignalAttri runs, because SetTimeValue calls
            // Load on them without a null check. Update and UpdateMeasureInfo may replace them
            // later.
            m_StrainParam = new StrainParam();
            m_CalibrateParam = new CalibrateParam();
            m_CalibrateCoief = new CalibrateCoief();

            // The default mode is COEF_BY_INPUT-style behaviour: 0 here falls to the default
            // branch of CalCommonMeasureTypeValue unless the enum maps 0 to another case.
            m_nUseCoiefType= 0;
            m_nInterfaceType = 0;

            // -1 marks an unset repair reference. IsExistRepairChn tests the channel ID for it,
            // and SaveSignalAttri skips each of the three IDs while it holds -1.
            m_nRepairGroupChannelID = -1;
            m_nRepairChnID = -1;
            m_nRepairCellID = -1;

            // The four coefficients start at 1, so a channel with no loaded settings passes AD
            // values through unscaled in the paths that multiply by them.
            m_fltTransFactor = 1;
            m_fltADtoMVCoef = 1;
            m_fltIntegralUnitCoief = 1;
            m_fltADtoEUCoef = 1;

            m_nPtType = 0;
            m_nThermoType = (byte)Define.E_TYPETHERMO.TYPE_K;
            // The cool temperature defaults to 1, not 0. SaveSignalAttri omits the element only at
            // this value, and the strain temperature display multiplies by it, so 1 leaves that
            // result unchanged.
            m_fltCoolTemperature = 1;
            m_strRepairMachineIP = "";

            m_fltFullValue = 10000;

            // SaveSignalAttri writes the current base only when it differs from this value, and
            // the pulse-counter path of ProcessADData divides by it.
            m_fltCurrentBaseValue = 240;
            m_fltPosCoief = 1;
            m_fltZeroResistance = 100;
            m_fltIntercept = 0;
            // A slope of 1 with an intercept of 0 is the neutral pair. The static rennelia cases
            // also reread these two fields as a pulse count and a ratio.
            m_fltSlope = 1;
            m_bUseZeroValueAndRectCoief = false;

            m_fltRectifyCoief = 1;
            m_ZeroValue = 0;
           
        }

        /// <summary>
        /// Builds the display name from the instrument type, machine ID and machine channel ID
        /// through HardChannel's static helper.
        /// </summary>
        public string GetChannelName()
        {
            return Channel.HardChannel.GetChannelName(m_nInstrumentType, m_MachineID, m_MacChnID);
        }

        /// <summary>
        /// Byte width of one stored sample, looked up from the inherited m_nDataType.
        /// </summary>
        public int GetSaveBytes()
        {
            return ProcessStoreData.GetSaveTypeBytes(m_nDataType);
        }

        /// <summary>
        /// Returns 1 for measure types 56 and 57 and 0 for every other type.
        /// </summary>
        public int GetSerialDataType()
        {
            if (m_MeasureType == 56 || m_MeasureType == 57)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Gives the same answer as IsExistRepairChn. It returns false when no repair channel ID is
        /// set, and otherwise returns whatever IsCanUseRepairSignal says for the measure type; the
        /// two switches accept the same cases.
        /// </summary>
        public bool IsExistRepairChnOperator()
        {
            bool bExist = false;


            if (m_nRepairChnID == -1)
            {
                return false;
            }

            if (IsCanUseRepairSignal())
            {
                return true;
            }


           return bExist;
        }

        public bool IsRotateRennelia()
        {
            // Measure type 17 counts only when its pulse sensor type is not COMMON.
            // m_PulseSensorType comes from UpdateMeasureInfo or the PulseSpeed XML element.
            if (m_MeasureType== 17 && m_PulseSensorType!=(int)Define.E_PulseSensorType.COMMON)
            {
                return true;
            }
            
            //转速
            if (m_MeasureType == 7 )
            {
                // Measure type 7 counts regardless of the sensor type.
                return true;
            }

            return false;
        }

        public bool IsExistRepairChn()
        {
            
            // ProcessADData calls this before it subtracts repair-channel samples. A repair
            // channel counts only when m_nRepairChnID is set and the measure type allows one.
            // IsCanUseRepairSignal repeats this switch, so a new case must be added in both places
            // to keep them agreeing.
            bool bExist = false;
            
            if (m_nRepairChnID == -1)
            {
                return false;
            }

            switch (m_MeasureType)
            {
                // Thermocouple and JINMEN strain accept a repair channel whenever an ID is set.
                case Define.SignalTypeConst.THERMO_COUPLE_CHN_TYPE:
                    bExist = true;
                    break;
                // Plain strain accepts one on the two instrument types tested below. On other
                // instruments it depends on the bridge setup that StrainParam.IsCanSetRepairChn
                // reports.
                case Define.SignalTypeConst.STRAIN_CHN_TYPE:
                    //605 005 设置了修正通道
                    if (m_nInstrumentType == (int)Define.INSTRUMENTTYPE_IN.INSTRUMENTTYPE_DH5866_5 || m_nInstrumentType == (int)Define.INSTRUMENTTYPE_IN.INSTRUMENTTYPE_DH5945)
                    {
                        bExist = true;
                    }
                    else  //动应变 未设置桥路 正负半预调制 1/4桥 半预调制 1/2桥且三线制
                    {
                        if (m_StrainParam.IsCanSetRepairChn())
                        {
                            bExist = true;
                        } 
                    }
                    break;
                case Define.SignalTypeConst.STRAIN_JINMEN_CHN_TYPE:
                    bExist = true;
                    break;
                default:
                    break;
            }

            return bExist;
        }

        /// <summary>
        /// 处理原始波形数据 以浮点型返回
        /// </summary>
        /// <param name="lstSourceData">要处理的波形数据 浮点型</param>
        /// <param name="lstDesData">输出的波形浮点数组</param>
        /// <param name="nOffset">偏移量</param>
        /// <param name="nDataCount">数据长度</param>
        /// <param name="bUseCorrection">true表示是校正后数据值，false表示是预设数据值</param>
        /// <param name="repairmeasureType">源测量类型，循环测量时有用</param>
        /// <param name="param">应变修正时使用其自己的应变单位和系数，不用通道属性</param>
        public void ProcessADData(byte nTmpStrainShowType,int repairmeasureType, double[] lstSourceData, float[] lstDesData, int nOffset, float[] lstRepairChnData, Int64 nDataCount, bool bUseCorrection , RepairChnparam param=null )
        {


            //是否使用用预编辑方式获取
            double dblADToEUCoef = m_fltADtoEUCoef;
            
            // Working copies of the stored coefficients. Some cases change these locals (X and
            // PLUSE divide the AD-to-mV value, JINMEN rebuilds the AD-to-EU value) without
            // touching the fields. Every case reads lstSourceData from index 0 and writes
            // lstDesData from nOffset, so the destination needs at least nOffset + nDataCount
            // elements and the source at least nDataCount.
            double dblIntergalUnitCoef = m_fltIntegralUnitCoief;
            double dblADTOMV = m_fltADtoMVCoef;
            double dblTransFactor = m_fltTransFactor;

            // Exclusive end index in the destination. For nOffset 10 and nDataCount 100, the loops
            // run i = 10..109 and read source indexes 0..99.
            Int64 nSum = nDataCount + nOffset;
            switch (m_MeasureType)
            {
                // JINMEN strain turns AD values into strain through the current base, the
                // strain-gauge resistance and the sensitivity, then applies a gain for the display
                // unit.
                case Define.SignalTypeConst.STRAIN_JINMEN_CHN_TYPE:
                     double fltGain = 1.0;

                     // UNIT_UNKNOW means the caller gave no display type. A RepairChnparam with
                     // bSet then supplies its own unit and material constants; otherwise the
                     // channel's stored show type is used. A known display type always uses the
                     // channel's elasticity coefficient.
                     if (nTmpStrainShowType == (byte)Define.E_StrainShowType.UNIT_UNKNOW)
                     {
                         //临时的应变显示类型
                         if (param != null && param.bSet)
                         {
                             fltGain = Signal.GetStrainStressCoief(param.nTmpStrainShowType, param.unit, param.dbElasticity, param.fltDiameter);
                         }
                         else
                         {
                             // The parameter is overwritten here, so later code in this call sees
                             // the channel's own show type rather than UNIT_UNKNOW.
                             nTmpStrainShowType = m_StrainParam.m_nStrainShowType;
                             fltGain = this.m_StrainParam.GetElasticityCoief(nTmpStrainShowType, this.GetUnit());
                         }
                     }
                     else
                     {
                         fltGain = this.m_StrainParam.GetElasticityCoief(nTmpStrainShowType, this.GetUnit());
                     }

                    // Example: ADtoMV 0.001, current base 240, gauge resistance 120 and
                    // sensitivity 2 give 0.001 × 1e6 / (240 × 120 × 2) ≈ 0.0174 per AD unit, then
                    // times fltGain. This local replaces the stored AD-to-EU coefficient for this
                    // call only.
                    dblADToEUCoef = (dblADTOMV * 1000000) / (m_fltCurrentBaseValue * m_StrainParam.m_fltRStrain * m_StrainParam.m_fltSenseCoief) * fltGain;
                    for (long i = nOffset; i < nSum; i++)
                    {
                        lstDesData[i] = (float)(lstSourceData[i - nOffset] * dblADToEUCoef);
                    }

                     //如果存在修正通道
                     if (this.IsExistRepairChn() && lstRepairChnData != null && lstRepairChnData.Length >= nDataCount)
                     {
                         //减去临时值
                         for (long i = nOffset; i < nSum; i++)
                         {
                             // Repair samples are subtracted one-to-one with the source index. The
                             // guard above skips the subtraction when the repair array is null,
                             // shorter than nDataCount, or not allowed by IsExistRepairChn.
                             lstDesData[i] -= lstRepairChnData[i - nOffset];
                         }
                     }

                    // Gain and offset are applied last, so they act on the repair-corrected value.
                    CalOffsetValue(lstDesData, nOffset, nDataCount);
                     break;
                // Force and strain share this path. The instrument type picks one of three routes:
                // pass values through, subtract a repair channel only, or run the full bridge
                // calculation.
                case Define.SignalTypeConst.FORCE_CHN_TYPE: //力
                case Define.SignalTypeConst.STRAIN_CHN_TYPE://应变
                    if (m_nInstrumentType == (int)Define.INSTRUMENTTYPE_IN.INSTRUMENTTYPE_DH5945_E3)
                    {
                        //开方运算在analysis里面做掉了 目前数采上 2种开方类型都是在Analy做掉的 
                        for (long i = nOffset; i < nSum; i++)
                        {
                            // The source is copied without repair subtraction, gain or offset.
                            lstDesData[i] = (float)lstSourceData[i - nOffset];
                        }
                    }
                    else if (m_nInstrumentType == (int)Define.INSTRUMENTTYPE_IN.INSTRUMENTTYPE_DH5945)
                    {                        
                        // On this instrument the source is copied as engineering values, with only
                        // the repair channel subtracted when it exists and is long enough. No unit
                        // scaling, gain or offset follows in this branch.
                        if (this.IsExistRepairChn() && lstRepairChnData != null && lstRepairChnData.Length >= nDataCount)
                        {
                            //减去临时
                            for (long i = nOffset; i < nSum; i++)
                            {
                                lstDesData[i] = (float)(lstSourceData[i - nOffset]-lstRepairChnData[i - nOffset]);
                            }
                        }
                        else
                        {
                            for (long i = nOffset; i < nSum; i++)
                            {
                                lstDesData[i] = (float)lstSourceData[i - nOffset];
                            }
                        }
                    }
                    else
                    {
                        //直绕中间用的是固定的桥压和灵敏度系数算应变值，最后把桥压和灵敏度系数在换算成其他单位显示
                        //1/4桥 且不用新算法
                        if (m_fltBridgeVol != 0 && m_StrainParam.IsBridgeQuarterType() && m_StrainParam.IsNewCalBridgeType()==false  )
                        {

                            //电桥电压
                            float vI = m_fltBridgeVol / 1000.0f;
                            // vI is the bridge setting divided by 1000, so a setting of 2000
                            // becomes 2. R3 is 120 except for bridge types 7 and 13. This branch
                            // runs only for quarter-bridge types with a nonzero bridge voltage
                            // that do not use the new bridge calculation.
                            float R3 = 120.0f;
                            if (m_StrainParam.m_nBridgeType == 7 || m_StrainParam.m_nBridgeType == 13)
                            {// 1/4桥时的半预调制和全预调制350
                                R3 = 350.0f;
                            }

                            //应变片阻值
                            double R1 = m_StrainParam.m_fltRStrain;

                            double K = m_StrainParam.m_fltSenseCoief;

                            double rl = m_StrainParam.m_fltRLead;
                            double r1 = R3;
                            double r3 = 2.0 * rl; ;
                            // The constant terms for GetBridgeCorrect are computed once per call.
                            // Example: R1 120, K 2, lead 0.5 and R3 120 with setting 2000 give r3
                            // = 1, a total of 241, down2 = 58081, tmp1 = 2 × 120.5 = 241 and
                            // strainK1 = 1e6 / 240 ≈ 4166.7.
                            double down2 = (r3 + R1 + r1) * (r3 + R1 + r1);
                            double tmp1 = vI * (r1 + rl);
                            double strainK1 = 1.0E+6 / (R1 * K);

                            if (m_bNewStrainADToMV)
                            {
                                double _Sspin;
                                for (long i = nOffset; i < nSum; i++)
                                {
                                    // Each sample is negated after scaling to mV, so a positive AD
                                    // value enters the bridge correction as a negative input.
                                    _Sspin = -lstSourceData[i - nOffset] * dblADTOMV;
                                    lstDesData[i] = (float)Channel.StrainParam.GetBridgeCorrect(_Sspin, r3 + R1 + r1, down2, tmp1, strainK1);
                                }

                            }
                            else
                            {
                                // This path runs when m_bNewStrainADToMV is false. Update always
                                // sets the flag, but the constructor default or a loaded 0 leaves
                                // it false. The corrected value is then scaled by the bridge
                                // setting / 2000, so 2000 leaves it unchanged and 1000 halves it.
                                float fltVioVol = m_fltBridgeVol / 2000f;
                                double _Sspin;
                                for (long i = nOffset; i < nSum; i++)
                                {
                                    _Sspin = -lstSourceData[i - nOffset] * dblADTOMV;
                                    lstDesData[i] = (float)(Channel.StrainParam.GetBridgeCorrect(_Sspin, r3 + R1 + r1, down2, tmp1, strainK1) * fltVioVol);
                                }
                            }

                            // The unit gain follows a fixed priority: an explicit display type
                            // first, then the caller's RepairChnparam, then the channel's own show
                            // type.
                            if (nTmpStrainShowType != (byte)Define.E_StrainShowType.UNIT_UNKNOW)
                            {
                                float gainvalue = (float)m_StrainParam.GetElasticityCoief(nTmpStrainShowType, GetUnit());
                                for (long i = nOffset; i < nSum; i++)
                                {
                                    lstDesData[i] *= gainvalue;
                                }
                            }
                            else if (param != null && param.bSet)
                            {
                                float gainvalue = (float)Signal.GetStrainStressCoief(param.nTmpStrainShowType, param.unit, param.dbElasticity, param.fltDiameter);
                                for (long i = nOffset; i < nSum; i++)
                                {
                                    lstDesData[i] *= gainvalue;
                                }
                            }
                            else
                            {
                                float gainvalue = (float)m_StrainParam.GetElasticityCoief(m_StrainParam.m_nStrainShowType, GetUnit());
                                // A gain of exactly 1 skips the extra pass over the data.
                                if (gainvalue != 1)
                                {
                                    for (long i = nOffset; i < nSum; i++)
                                    {
                                        lstDesData[i] *= gainvalue;
                                    }
                                }

                                // Temperature display uses calibration coefficients 0 and 1 as
                                // intercept and slope, then multiplies by m_fltCoolTemperature.
                                // For strain channels UpdateMeasureInfo fills that field from
                                // m_fltAForceArm. Example: value 10, k1 2, k2 0.5 and cool
                                // temperature 1 give 1 × (10 × 0.5 + 2) = 7. m_fltCalCoef needs at
                                // least two entries.
                                if (m_StrainParam.m_nStrainShowType == (byte)Define.E_StrainShowType.STRAIN_WENDU)
                                {//如果是温度换算 1/4桥时有温度拟合算法

                                    float k1 = m_CalibrateParam.m_fltCalCoef[0];
                                    float k2 = m_CalibrateParam.m_fltCalCoef[1];

                                    for (long i = nOffset; i < nSum; i++)
                                    {
                                        lstDesData[i] = m_fltCoolTemperature * (lstDesData[i] * k2 + k1); // 冷端补偿温度
                                    }
                                }
                            }
                        }
                        else
                        {
                            // This path covers non-quarter bridges, a zero bridge voltage and the
                            // new bridge calculation. Each of its branches applies one linear
                            // factor per sample.
                            double K;

                            if (nTmpStrainShowType != (byte)Define.E_StrainShowType.UNIT_UNKNOW)
                            {
                                // New calculation: ADtoMV 0.001, bridge 2000 and sensitivity 2
                                // give K = 4e6 × 0.001 / (2000 × 2) = 1. Only display type 1 then
                                // folds in the elasticity coefficient.
                                if (m_StrainParam.IsNewCalBridgeType())
                                {
                                    //桥压改变不影响系数K,灵敏度系数影响K
                                    K = 4000000 * dblADTOMV / (m_fltBridgeVol * m_StrainParam.m_fltSenseCoief);
                                    if (nTmpStrainShowType == 1) // m_nStrainSensor 应用应变系数,跟直绕波形一致
                                    {
                                        K *= m_StrainParam.GetElasticityCoief(nTmpStrainShowType, GetUnit());
                                    }
                                }
                                else
                                {
                                    // The older calculation divides by the strainmeter coefficient
                                    // for the display type instead: ADtoMV 0.001 with bridge 2000
                                    // gives K = 0.001 / tmp.
                                    double tmp = m_StrainParam.GetStrainmeterCoef(nTmpStrainShowType, false, GetUnit());
                                    K = dblADTOMV * 2000 / m_fltBridgeVol / tmp;
                                }
                                // The integral-unit coefficient multiplies K in every display
                                // branch here.
                                double dbk1 = K * dblIntergalUnitCoef;
                                for (long i = nOffset; i < nSum; i++)
                                {
                                    lstDesData[i] = (float)(lstSourceData[i - nOffset] * dbk1);
                                }
                            }
                            else if (param != null && param.bSet)
                            {
                                // Same formulas as the branch above, but the unit, elasticity and
                                // diameter come from the caller's RepairChnparam rather than from
                                // the channel.
                                if (m_StrainParam.IsNewCalBridgeType())
                                {
                                    K = 4000000 * dblADTOMV / (m_fltBridgeVol * m_StrainParam.m_fltSenseCoief);
                                    if (param.nTmpStrainShowType == 1) // m_nStrainSensor 应用应变系数,跟直绕波形一致
                                    {
                                        K *= Signal.GetStrainStressCoief(param.nTmpStrainShowType, param.unit, param.dbElasticity, param.fltDiameter);
                                    }
                                }
                                else
                                {
                                    double tmp = m_StrainParam.GetStrainmeterCoef(param.nTmpStrainShowType, false, param.unit, param.dbElasticity, param.fltDiameter);
                                    K = dblADTOMV * 2000 / m_fltBridgeVol / tmp; ;
                                }
                                double dbk1 = K * dblIntergalUnitCoef;
                                for (long i = nOffset; i < nSum; i++)
                                {
                                    lstDesData[i] = (float)(lstSourceData[i - nOffset] * dbk1);
                                }
                            }
                            else
                            {
                                //原始POINT
                                double dbADToEUCoef = dblADToEUCoef  * dblIntergalUnitCoef;

                                // With no display type and no caller parameters, the stored
                                // AD-to-EU coefficient times the integral-unit coefficient is
                                // applied as it is, with no bridge terms.
                                for (long i = nOffset; i < nSum; i++)
                                {
                                    lstDesData[i] = (float)(lstSourceData[i - nOffset] * dbADToEUCoef);
                                }

                                // Same temperature fit as in the quarter-bridge path, using the
                                // same two calibration coefficients and the cool-temperature
                                // multiplier.
                                if (m_StrainParam.m_nStrainShowType == (byte)Define.E_StrainShowType.STRAIN_WENDU)
                                {//如果是温度换算

                                    float k1 = m_CalibrateParam.m_fltCalCoef[0];
                                    float k2 = m_CalibrateParam.m_fltCalCoef[1];

                                    for (long i = nOffset; i < nSum; i++)
                                    {
                                        lstDesData[i] = m_fltCoolTemperature * (lstDesData[i] * k2 + k1); // 冷端补偿温度
                                    }
                                }
                            }
                        }

                        //如果存在修正通
                        if (this.IsExistRepairChn() && lstRepairChnData != null && lstRepairChnData.Length >= nDataCount)
                        {
                            //减去临时
                            for (long i = nOffset; i < nSum; i++)
                            {
                                // The subtraction comes after unit scaling and the temperature
                                // fit, so repair samples are removed in whatever unit the result
                                // holds by this point.
                                lstDesData[i] -= lstRepairChnData[i - nOffset];
                            }
                        }

                        // Reached only by the bridge routes. The two instrument-specific branches
                        // above skip gain and offset.
                        CalOffsetValue(lstDesData, nOffset, nDataCount);
                    }
                    break; 
             
                case Define.SignalTypeConst.THERMO_COUPLE_CHN_TYPE:     //热电偶
                {
                    
                    // Samples first become voltage through ADtoMV and the integral-unit
                    // coefficient. Cold-junction compensation then works on that voltage.
                    double dbADToEnCoef = dblADTOMV * dblIntergalUnitCoef;

                    // 1、先得到原始的电压值
                    Int64 i;
                    for (i = nOffset; i < nSum; i++)
                    {
                        lstDesData[i] = (float)(lstSourceData[i - nOffset] * dbADToEnCoef);
                    }
                  
                    //温度把修正通道信息拿出来
                    int nRepairChnID = m_nRepairChnID;
                    int nThermoType = m_nThermoType;

                    // The cold-junction temperature is held in the display unit. For ℉ it is
                    // turned back to ℃ before the thermocouple lookup, e.g. 68 ℉ gives (68 − 32) /
                    // 1.8 = 20.
                    float fltRepairCoolTemper = m_fltCoolTemperature;
                    if (GetUnit() == "℉")
                    {
                        fltRepairCoolTemper = (float)((fltRepairCoolTemper - 32.0) / 1.8);
                    }

                    // Without a repair channel, a single cold-junction voltage taken from
                    // m_fltCoolTemperature is added to every sample before the
                    // voltage-to-temperature conversion. This test uses only the ID and a null
                    // check, not IsExistRepairChn.
                    if (nRepairChnID == -1 || lstRepairChnData == null)
                    {
                        //K型,1床电偶中，用冷端补偿温度站在纵坐标上找到对应电压U1。
                        float tmpVt = TemperatureCalc.DH_ThermoTemperatureToVoltage(nThermoType, fltRepairCoolTemper);

                        for (i = nOffset; i < nSum; i++)
                        {
                            lstDesData[i] += tmpVt;
                        
                            //转换成温度值
                            lstDesData[i] = TemperatureCalc.DH_ThermoVoltageToTemperature(nThermoType, lstDesData[i]);
                        }
                    }
                    else
                    {
                        // With a repair channel, its samples are read as temperatures and
                        // overwritten in place with thermocouple voltages, so the caller's repair
                        // array no longer holds temperatures after this call.
                        // PtChannelRepairTemperature then adds them sample by sample and converts
                        // the sums.
                        for (i = nOffset; i < nSum; i++)
                        {
                            lstRepairChnData[i - nOffset] = TemperatureCalc.DH_ThermoTemperatureToVoltage(nThermoType, lstRepairChnData[i - nOffset]);
                        }

                        PtChannelRepairTemperature(nThermoType, nDataCount, lstDesData, lstRepairChnData, nOffset);
                    }



                    // The results are converted to ℉ after the lookup: 100 becomes 32 + 180 = 212.
                    if (GetUnit() == "℉")
                    {//单位为℉
                        for (long j = nOffset; j < nSum; j++)
                        {
                            lstDesData[j] = (float)(32 + (lstDesData[j] * 1.8));
                        }
                    }

                     // Gain and offset act on the value already in the display unit.
                     CalOffsetValue(lstDesData, nOffset, nDataCount);
                }

                    break;
                case Define.SignalTypeConst.THERMAL_RESIST_CHN_TYPE:    //热电阻
                    {
                        //动态温度值
                        if (m_nInstrumentType == (int)Define.INSTRUMENTTYPE_IN.INSTRUMENTTYPE_DH5945)
                        {
                            for (long i = nOffset; i < nDataCount + nOffset; i++)
                            {
                                lstDesData[i] = (float)lstSourceData[i - nOffset];
                            }
                        }
                        else
                        {
                            // The Pt coefficient comes from m_nPtType and is passed with each
                            // scaled value to DH_PtVoltageToTemperature.
                            float fltCoefPT = Channel.PtTemperatureChnParam.GetPtValue(m_nPtType);
                            double dblADTOEUCoef = dblADTOMV * dblIntergalUnitCoef;

                            if (bUseCorrection == true)
                            {
                                // A three-wire link subtracts both lead resistances before
                                // conversion; a lead of 0.2 removes 0.4.
                                if (m_nLinkType == (int)Define.E_LinkType.LINE3)
                                {
                                    for (long i = nOffset; i < nSum; i++)
                                    {
                                        lstDesData[i] = (float)(lstSourceData[i - nOffset] * dblADTOEUCoef - m_StrainParam.m_fltRLead * 2);

                                        //转换成温度
                                        lstDesData[i] = TemperatureCalc.DH_PtVoltageToTemperature(fltCoefPT, lstDesData[i]);
                                    }
                                }
                                else
                                {
                                    for (long i = nOffset; i < nSum; i++)
                                    {
                                        lstDesData[i] = (float)(lstSourceData[i - nOffset] * dblADTOEUCoef);
                                        //转换成温度
                                        lstDesData[i] = TemperatureCalc.DH_PtVoltageToTemperature(fltCoefPT, lstDesData[i]);
                                    }
                                }
                            }
                            else
                            {

                                // The same conversion runs without correction. bUseCorrection
                                // controls only the ℉ and gain/offset steps that follow.
                                if (m_nLinkType == (int)Define.E_LinkType.LINE3)
                                {
                                    for (long i = nOffset; i < nDataCount + nOffset; i++)
                                    {
                                        lstDesData[i] = (float)(lstSourceData[i - nOffset] * dblADTOEUCoef - m_StrainParam.m_fltRLead * 2);

                                        //转换成温度
                                        lstDesData[i] = TemperatureCalc.DH_PtVoltageToTemperature(fltCoefPT, lstDesData[i]);
                                    }
                                }
                                else
                                {
                                    for (long i = nOffset; i < nDataCount + nOffset; i++)
                                    {
                                         
                                        lstDesData[i] = (float)(lstSourceData[i - nOffset] * dblADTOEUCoef);

                                        //转换成温度
                                        lstDesData[i] = TemperatureCalc.DH_PtVoltageToTemperature(fltCoefPT, lstDesData[i]);
                                    }
                                }
                            }

                            // Only corrected data gets the ℉ conversion and gain/offset.
                            // Uncorrected data is left exactly as the temperature lookup returned
                            // it.
                            if (bUseCorrection == true)
                            {
                                if (GetUnit() == "℉")
                                {//单位为℉
                                    for (long i = nOffset; i < nSum; i++)
                                    {
                                        lstDesData[i] = (float)(32 + (lstDesData[i] * 1.8));
                                    }
                                }

                                CalOffsetValue(lstDesData, nOffset, nDataCount);
                            }
                        }
                    }                   
                    break;
               case Define.SignalTypeConst.PULSE_COUNTER_CHN_TYPE:
                   // On this instrument the value is copied. Otherwise the source array is divided
                   // in place by m_fltCurrentBaseValue, which changes the caller's data, and the
                   // result goes through the common calibration path.
                   if (m_nInstrumentType == (int)Define.INSTRUMENTTYPE_IN.INSTRUMENTTYPE_DH5945)
                   {
                       for (long i = nOffset; i < nDataCount + nOffset; i++)
                       {
                           lstDesData[i] = (float)(lstSourceData[i - nOffset] );
                       }
                   }
                   else
                   {
                       // This loop indexes the source from 0 to nDataCount, the same range
                       // CalCommonMeasureTypeValue reads afterwards.
                       for (long i = 0; i < nDataCount; i++)
                       {
                           lstSourceData[i] = (float)(lstSourceData[i] / m_fltCurrentBaseValue);
                       }

            
                       CalCommonMeasureTypeValue(lstSourceData, lstDesData, nOffset, nDataCount);
                   }
                    break;
                case Define.SignalTypeConst.PULSECOUNTER_TYPE: //脉冲计数
                    for (long i = nOffset; i < nSum; i++)
                    {
                        // Example: 100 counts, position coefficient 1 and trans factor 50 give 100
                        // × 1 / 50 = 2.
                        double tmp = lstSourceData[i - nOffset] * m_fltPosCoief;
                        tmp = tmp / (double)dblTransFactor;

                        lstDesData[i]= (float)tmp;
                    }

                    // The count result gets gain and offset like the other scaled types.
                    CalOffsetValue(lstDesData, nOffset, nDataCount);
                    break;
                case Define.SignalTypeConst.IEPE_CHN_TYPE:  //IEPE通道
                case Define.SignalTypeConst.IEPE_TEMPERATURE_CHN_TYPE://IEPE温度
                    {
                        // 100 is passed as the Pt coefficient, so these types use the same lookup
                        // as a Pt channel with that coefficient.
                        float fltADCof = 100;

                        dblADToEUCoef = dblADTOMV * dblIntergalUnitCoef;

                        // Both branches compute the same conversion. bUseCorrection only gates the
                        // ℉ and gain/offset steps below.
                        if (bUseCorrection == true)
                        {
                            for (long i = nOffset; i < nSum; i++)
                            {
                                lstDesData[i] = (float)(lstSourceData[i - nOffset] * dblADToEUCoef);
                                lstDesData[i] = TemperatureCalc.DH_PtVoltageToTemperature(fltADCof, lstDesData[i]);
                            }
                        }
                        else
                        {
                            for (long i = nOffset; i < nSum; i++)
                            {
                                lstDesData[i] = (float)(lstSourceData[i - nOffset] * dblADToEUCoef);
                                lstDesData[i] = TemperatureCalc.DH_PtVoltageToTemperature(fltADCof, lstDesData[i]);
                            }
                        }

                        if (bUseCorrection == true && GetUnit() == "℉")
                        {//单位为℉
                            for (long i = nOffset; i < nSum; i++)
                            {
                                lstDesData[i] = (float)(32 + (lstDesData[i] * 1.8));
                            }
                        }

                        if (bUseCorrection == true)
                        {
                            CalOffsetValue(lstDesData, nOffset, nDataCount);
                        }
                    }
                    break;
                case Define.SignalTypeConst.X_CHN_TYPE:
                case Define.SignalTypeConst.PLUSE_CHN_TYPE:
                     {
                         // A nonzero integral type divides the local AD-to-mV coefficient by 10,
                         // e.g. 0.5 becomes 0.05; the stored field keeps its value.
                         if (m_nIntegralType != 0)
                         {
                             dblADTOMV =dblADTOMV / 10;
                         }


                         for (long i = nOffset; i < nSum; i++)
                         {
                             lstDesData[i] = (float)(lstSourceData[i - nOffset] * dblADTOMV);
                         }

                         CalOffsetValue(lstDesData, nOffset, nDataCount);
                     }
                    break;
   
                case Define.SignalTypeConst.STATIC_RENNELIA_CHN_TYPE: //静态转速
                    {
                        // m_fltSlope and m_fltIntercept are reused here as the pulse count and
                        // ratio that UpdateMeasureInfo copies from the static rennelia parameters.
                        float tmpPulse = m_fltSlope;                //静态模拟转速仪测量时的脉冲数(转速时用)
                        float tmpRatio = m_fltIntercept;            //静态模拟转速仪测量时的齿数(转速时为测速齿数，频率时为倍频，周期时为1/倍频)
                        int nStaticRenneliaShowType = m_nStaticRenneliaShowType;                 //静态转速测量显示量

                        // A non-positive pulse count, or a ratio at or below 1e-10, falls back to
                        // 1 so the divisor is never zero. Example: slope 60 and intercept 0 turn a
                        // source value of 120 into 120 / (60 × 1) = 2.
                        if (tmpPulse <= 0) tmpPulse = 1;
                        if (tmpRatio <= 1e-10) tmpRatio = 1;

                        for (long i = nOffset; i < nSum; i++)
                        {
                            lstDesData[i] = (float)(lstSourceData[i - nOffset] / (tmpPulse * tmpRatio));
                            // RPM display rescales the divided value once more; other show types
                            // keep it as it is. Neither static rennelia case applies gain or
                            // offset.
                            if (nStaticRenneliaShowType == (int)Define.StaticMeasureShowType.SHOWTYPE_RPM)
                            {//如果是转速显示
                                // The RPM scale here differs from the old static rennelia type, which
                                // uses 9115.0. The two divisors must not be swapped.
                                lstDesData[i] = (float)(lstDesData[i] * 100 / 12640.0);
                            }
                        }
                    }
                    break;

                // Same steps as the case above except for the RPM divisor.
                case Define.SignalTypeConst.STATIC_RENNELIA_CHN_TYPE_OLD:  //静态转速(旧类型)
                    {
                        float tmpPulse = m_fltSlope;                //静态模拟转速仪测量时的脉冲数(转速时用)
                        float tmpRatio = m_fltIntercept;            //静态模拟转速仪测量时的齿数(转速时为测速齿数，频率时为倍频，周期时为1/倍频)
                        int nStaticRenneliaShowType = m_nStaticRenneliaShowType;                 //静态转速测量显示量

                        // Same fallbacks as in the case above: a non-positive pulse count or a
                        // ratio at or below 1e-10 becomes 1.
                        if (tmpPulse <= 0) tmpPulse = 1;
                        if (tmpRatio <= 1e-10) tmpRatio = 1;

                        for (long i = nOffset; i < nSum; i++)
                        {
                            lstDesData[i] = (float)(lstSourceData[i - nOffset] / (tmpPulse * tmpRatio));
                            if (nStaticRenneliaShowType == (int)Define.StaticMeasureShowType.SHOWTYPE_RPM)
                            {//如果是转速显示
                                lstDesData[i] = (float)(lstDesData[i] * 100 / 9115.0);
                            }
                        }
                    }
                    break;

                case Define.SignalTypeConst.STATIC_PT_CHN_TYPE: //静态通道  //PT
                    // With mV display off, the scaled value is converted to temperature with the
                    // channel's Pt coefficient and, for ℉, shifted and scaled. No gain or offset
                    // follows in either branch.
                    if (!m_bSecondAmpShowMV)
                    {
                        float fltCoefPT = Channel.PtTemperatureChnParam.GetPtValue(m_nPtType);                
                        for (long i = nOffset; i < nSum; i++)
                        {
                            lstDesData[i] = (float)(lstSourceData[i - nOffset] * dblADTOMV);
                            lstDesData[i] = TemperatureCalc.DH_PtVoltageToTemperature(fltCoefPT, lstDesData[i]);
                        }

                        if (GetUnit() == "℉")
                        {//单位为℉
                            for (long i = nOffset; i < nSum; i++)
                            {
                                lstDesData[i] = (float)(32 + (lstDesData[i] * 1.8));
                            }
                        }
                    }
                    else
                    {
                        for (long i = nOffset; i < nSum; i++)
                        {
                            lstDesData[i] = (float)(lstSourceData[i - nOffset] * dblADTOMV);
                        }
                    }
                    break;
                    case Define.SignalTypeConst.LIGHT_LEVEL://光功率
                    // Optical levels and spectra divide by a fixed 100, e.g. 2500 becomes 25, with
                    // no gain or offset.
                    for (long i = nOffset; i < nSum; i++)
                    {
                        lstDesData[i] = (float)(lstSourceData[i - nOffset] / 100.0);
                    }
                    break; 
                    case Define.SignalTypeConst.OPTICAL_SPECTRUM://光谱功率，幅度
                    for (long i = nOffset; i < nSum; i++)
                    {
                       lstDesData[i] = (float)(lstSourceData[i - nOffset] / 100.0);
                    }
                    break; 
                    case Define.SignalTypeConst.OPTICAL_SWITCH://光开关
                    // Any nonzero value maps to 1 and exact zero maps to 0, so small noise values
                    // also read as on.
                    for (long i = nOffset; i < nSum; i++)
                    {
                        if (lstSourceData[i - nOffset]!=0)
                        {
                            lstDesData[i] = 1;
                        }
                        else
                        {
                            lstDesData[i] = 0;
                        }

                    }
                    break;
                     case Define.SignalTypeConst.CHN_WAVELENGTH:
                    // Wavelength divides by a fixed 1000.
                    for (long i = nOffset; i < nSum; i++)
                    {
                       lstDesData[i] = (float)(lstSourceData[i - nOffset] / 1000.0);
                    }
                    break; 
                case Define.SignalTypeConst.DISTANCE_TYPE:

                    // The distance is the scaled value divided by the trans factor, then
                    // multiplied by 1000 for mm or by 1e6 for μm; other units leave it as it is.
                    // Example: a divided value of 0.002 becomes 2 in mm.
                    for (long i = nOffset; i < nSum; i++)
                    {
                        lstDesData[i] = (float)(lstSourceData[i - nOffset] * dblADTOMV / dblTransFactor);
                    }

                    if (GetUnit() == "mm")
                    {
                        for (long i = nOffset; i < nSum; i++)
                        {
                            lstDesData[i] = lstDesData[i] * 1000;
                        }
                    }
                    else if (GetUnit() == "μm")
                    {
                        for (long i = nOffset; i < nSum; i++)
                        {
                            lstDesData[i] = lstDesData[i] * 1000000;
                        }
                    }
                    break;
                case Define.SignalTypeConst.BEARING_VACU:  //轴承真空度 
                    // Only the MPa unit applies the fixed factor; any other unit copies the value
                    // unchanged.
                    if (GetUnit()== "MPa")
                    {
                        for (long i = nOffset; i < nSum; i++)
                        {
                            lstDesData[i] = (float)(lstSourceData[i - nOffset] * 0.006895000115036964);
                        }
                    }
                    else
                    {
                        for (long i = nOffset; i < nSum; i++)
                        {
                            lstDesData[i] = (float)(lstSourceData[i - nOffset]);
                        }
                    }
                    break;
                case Define.SignalTypeConst.ELEC_CURRENT_CHN_TYPE: //电流
                    // The common calibration path runs first, then every result below 1 is raised
                    // to 1, e.g. 0.3 becomes 1.
                    CalCommonMeasureTypeValue(lstSourceData, lstDesData, nOffset, nDataCount);
                    for (long i = nOffset; i < nSum; i++)
                    {
                        if (lstDesData[i] < 1)
                        {
                            lstDesData[i] = 1;
                        }
                    }
                    break;
                case Define.SignalTypeConst.DUTYRATIO_TYPE: //占空比
                    for (long i = nOffset; i < nSum; i++)
                    {//电压乘倍数再减去偏移量，然后除比例系数得到占空比，比如：-50---50% 1V---1%，比例系数最终得到（u-100）/100
                        double tmp = lstSourceData[i - nOffset] * dblADTOMV;
                        // With ADtoMV 100, a source of 1.5 gives 150; minus 100 is 50, and divided
                        // by a trans factor of 1 that is 50.
                        tmp = (tmp - 100) / dblTransFactor;
                        lstDesData[i] = (float)tmp;
                    }
                    break;

                case Define.SignalTypeConst.ELEC_RESIST_CHN_TYPE:
                case Define.SignalTypeConst.BRIDGE_RESIST_OUT_CHN_TYPE://桥路时电阻输出模式
                    {
                        // The mV unit multiplies by 1000, e.g. 0.25 becomes 250; any other unit
                        // copies the value.
                        if (GetUnit()== "mV")
                        {
                            for (long i = nOffset; i < nSum; i++)
                            {
                                lstDesData[i] = (float)(lstSourceData[i - nOffset]*1000);
                            }
                        }
                        else
                        {
                            for (long i = nOffset; i < nSum; i++)
                            {
                                lstDesData[i] = (float)(lstSourceData[i - nOffset]);
                            }
                        }
                    }
                    break;

                // The mA unit multiplies by 1000; any other unit copies the value. Neither branch
                // applies gain or offset.
                case Define.SignalTypeConst.ELEC_CURRENT_CHN_TYPE_T:
                case Define.SignalTypeConst.ELEC_CURRENT_CHN_TYPE_P://参考电流
                    {
                        //不以基值显示
                        if (GetUnit() == "mA")
                        {
                            for (long i = nOffset; i < nSum; i++)
                            {
                                lstDesData[i] = (float)(lstSourceData[i - nOffset]*1000);
                            }
                        }
                        else
                        {
                            for (long i = nOffset; i < nSum; i++)
                            {
                                lstDesData[i] = (float)(lstSourceData[i - nOffset]);

                            }
                        }
                       
                    }
                    break;
                case Define.SignalTypeConst.X_MESSAGE_COUNT:                    
                    {
                        // The trans factor is narrowed to float before the division. Gain and
                        // offset then apply.
                        float fltTmp = (float)dblTransFactor;
                        for (long i = nOffset; i < nSum; i++)
                        {
                            lstDesData[i] = (float)(lstSourceData[i - nOffset] / fltTmp );
                        }

                        CalOffsetValue(lstDesData, nOffset, nDataCount);
                    }
                    break;
                case Define.SignalTypeConst.WELL_DIAMETER:
                     for (long i = nOffset; i < nSum; i++)
                     {
                         // Applies a fixed closed-form expression to the scaled voltage. When the
                         // argument of Math.Sqrt is negative, the sample becomes NaN.
                         lstDesData[i] = (float)(-1481.96 + Math.Sqrt(2.1962e6 + (1863.9 - lstSourceData[i - nOffset] * dblADTOMV)/0.00388));
                     }
                    break;        

                //直接拷贝
                case Define.SignalTypeConst.FLOAT_RESIST_HEAT_INPUT_CHN_TYPE:           //浮动电阻-加热输入通道                
                // Every type listed in this group is copied as is, with no gain, offset or unit
                // step.
                case Define.SignalTypeConst.STATIC_ADC_CHN_TYPE:                        //静态ADC通道
                case Define.SignalTypeConst.X_DELTA_CHN_TYPE:                            //压力通道
                case Define.SignalTypeConst.WIND_SPEED_CHN_TYPE:                        //风速通道
                case Define.SignalTypeConst.PHASE_RENNELIA_CHN_TYPE:                       //键相电测通道
                case Define.SignalTypeConst.VOBORT_RENNELIA_CHN_TYPE:                      //震相电测通道
                case Define.SignalTypeConst.PHASE_STATIC_CHN_TYPE:                      //键相静态通道
                case Define.SignalTypeConst.SHUTPULSE_CHN_TYPE:                         //关机脉冲通道
                case Define.SignalTypeConst.VIVRATION_CHN_TYPE_OLD:                     //涡流探头震动
                case Define.SignalTypeConst.STATIC_ADC_TEMPUERATURE_CHN_TYPE:           //静态ADC温度
                case Define.SignalTypeConst.STATIC_ADC_SET_TYPE:                        //静态ADC设备
                case Define.SignalTypeConst.STATIC_ADC_VLT_TYPE:                        //静态ADC电压
                case Define.SignalTypeConst.STATIC_TEMPERATURE_CHN_TYPE3:               //光纤压力信号类型
                case Define.SignalTypeConst.FIRE_MSG_OUT_CHN_TYPE:                      //光功率发射信息的类型
                case Define.SignalTypeConst.FIRE_MSG_OUT_CHN_TYPE1:                     //消防输入输出类型
                case Define.SignalTypeConst.RPM_INPUT_CHN_TYPE:                         //转速脉冲
                case Define.SignalTypeConst.EXHAUST_PORT_THERPM:                        //排气口热电偶
                case Define.SignalTypeConst.EXHAUST_DISPLACEMENT:                       //排气位移量
                case Define.SignalTypeConst.PHASE_CONTROL_MEASURE:                      //相位控制类型
                case Define.SignalTypeConst.PHASE_CONTROL_MEASURE_OTHER:                //相位控制类型
                case Define.SignalTypeConst.SWITCH_VALUE:                               //开关量
                case Define.SignalTypeConst.VALUE_OUT:                                  //输出值
                case Define.SignalTypeConst.STATIC_TEMPERATURE_CHN_TYPE:                //温度通道
                case Define.SignalTypeConst.PULSECOUNTER_SPEED_INSTA_TYPE:              //瞬时转速
                case Define.SignalTypeConst.PULSECOUNTER_SPEED_AVG_TYPE:                //平均转速
                case Define.SignalTypeConst.PSEUDO_PHASE_ANALY_TYPE:
                case Define.SignalTypeConst.LEVEL_TYPE:
                case Define.SignalTypeConst.TIMECIRCUMFLUX_TYPE:
                case Define.SignalTypeConst.TONEL_STRU_ANGLE_TYPE:
                case Define.SignalTypeConst.TONEL_STRU_OFFSET_TYPE:
                case Define.SignalTypeConst.CURRENT_FREQ_TYPE:
                case Define.SignalTypeConst.CURRENT_SPEED_TYPE:
                case Define.SignalTypeConst.AXLE_CENT_DIFF_TYPE:                        //轴心线偏差
                case Define.SignalTypeConst.SAG_AND_SWING_TYPE:                         //驰度摆度
                case Define.SignalTypeConst.KEY_PULSE_COUNTER_CHN_TYPE:                 //键相脉冲计数
                case Define.SignalTypeConst.MESSAGE_COUNT:                              //报文计数
                case Define.SignalTypeConst.ASCII_TYPE:                                 //ASC通道
                case Define.SignalTypeConst.ASC_CHAR_TYPE:                              //ASCII字符类型
                case Define.SignalTypeConst.EVENT_DIGIT_TYPE:            //事件-数字量
                case Define.SignalTypeConst.EVENT_PALSE_TYPE:            //事件-脉冲量
                case Define.SignalTypeConst.STATIC_DIGIT_TYPE:           
                case Define.SignalTypeConst.STATIC_PALSE_TYPE:
                case Define.SignalTypeConst.DIGIT_TYPE:
                case Define.SignalTypeConst.MAXMINAVGAC_TYPE:
                case Define.SignalTypeConst.FFFFF_PHASE_TYPE:
                case Define.SignalTypeConst.FLOW_PRESSURE:
                case Define.SignalTypeConst.EXHAUST_TEMP:
               case Define.SignalTypeConst.STATIC_VOLT_CHN_TYPE:
               case Define.SignalTypeConst.STATIC_CHN_TYPE:
               case Define.SignalTypeConst.LIGHT_ILLUM:
               case Define.SignalTypeConst.SOUND_PRESSURE_LEVE:
               case Define.SignalTypeConst.PHOTOACOUSTIC_SENSOR:     
               case Define.SignalTypeConst.LINVELOCITY:      
               case Define.SignalTypeConst.DART_STRING:
               case Define.SignalTypeConst.DROP_SPEED:
               case Define.SignalTypeConst.AC_PPvolt_TYPE:
               case Define.SignalTypeConst.AC_Rmsvolt_TYPE:
               case Define.SignalTypeConst.DC_Mean_TYPE:
               case Define.SignalTypeConst.Power_Temperature_TYPE:
               case Define.SignalTypeConst.Wheel_Pressure_TYPE:
               case Define.SignalTypeConst.Sound_Pressure_TYPE:
               case Define.SignalTypeConst.SOUND_INTEN_TYPE:  
               case Define.SignalTypeConst.STRAIN_JINMEN_RADIUS_TYPE:
                        for (long i = nOffset; i < nSum; i++)
                        {
                            lstDesData[i] = (float)lstSourceData[i - nOffset];
                        }
                    break;

                default: //其他类型，采用统一的方式处理
                    // Any type that is not listed goes through the calibration mode set in
                    // m_nUseCoiefType.
                    CalCommonMeasureTypeValue(lstSourceData, lstDesData, nOffset, nDataCount);
                    break;
            }
        }

        /// <summary>
        /// 通用测量类型计算
        /// </summary>
        /// <param name="lstSourceData"></param>
        /// <param name="lstDesData"></param>
        /// <param name="nOffset"></param>
        /// <param name="nDataCount"></param>
        public void CalCommonMeasureTypeValue(double[] lstSourceData, float[] lstDesData, int nOffset, Int64 nDataCount)
        {
            // Shared calibration path, used by the default case, the electric current case and the
            // non-instrument pulse counter case. dbADToEnCoef stays 1 except for force channels,
            // where the meterage type selects a strain or a stress elasticity coefficient for the
            // current unit.
            Int64 nSum = nDataCount + nOffset;
            double dbADToEnCoef = 1;
            if (m_MeasureType == (int)Define.ChannelMeasure.FORCE_CHN_TYPE) // 用普通方式处理的非动应变/应力
            {
                if (m_MeterageType == (int)Define.ChannelMeterage.LINE1)
                {
                    dbADToEnCoef = m_StrainParam.GetElasticityCoief((int)Define.E_StrainShowType.STRAIN_YINBIAN, GetUnit());
                }
                else if (m_MeterageType == (int)Define.ChannelMeterage.YINBIAN)
                {
                     dbADToEnCoef = m_StrainParam.GetElasticityCoief((int)Define.E_StrainShowType.STRAIN_YINLI, GetUnit());
                }
            }

            
                
            // m_nUseCoiefType picks the formula. COEF_BY_FIT uses the polynomial in
            // m_CalibrateParam, COEF_BY_CALIBRATE uses the two-point K and B in m_CalibrateCoief,
            // and COEF_BY_INPUT or any other value uses the stored AD-to-EU coefficient.
            switch (m_nUseCoiefType)
            {
                case (int)Define.E_CalCoefType.COEF_BY_FIT: //用数据拟合系数
                    double deltaEUValue = 0;
                    // Order 0 ignores the calibration coefficients and applies only AD-to-mV times
                    // the elasticity coefficient. None of the fit branches uses the integral-unit
                    // coefficient.
                    if (m_CalibrateParam.m_nCalPower == 0)//0阶
                    {
                       
                        double datatransformCoef = m_fltADtoMVCoef * dbADToEnCoef;
                        for (long i = nOffset; i < nSum; i++)
                        {
                            lstDesData[i] = (float)(lstSourceData[i - nOffset] * datatransformCoef);
                        }
                    }
                    else if (m_CalibrateParam.m_nCalPower == 1) //1阶
                    {
                        // Order 1 is linear. With ADtoMV 0.001, coefficient 1 equal to 2 and
                        // coefficient 0 equal to 0.5, a source of 1000 gives 1 × 2 + 0.5 = 2.5.
                        double datatransformCoef = m_fltADtoMVCoef * dbADToEnCoef * m_CalibrateParam.m_fltCalCoef[1];
                        for (long i = nOffset; i < nSum; i++)
                        {
                            lstDesData[i] = (float)(lstSourceData[i - nOffset] * datatransformCoef + m_CalibrateParam.m_fltCalCoef[0]);
                        }
                    }
                    else //阶数大于1的采用多项式方式
                    {
                        for (long i = nOffset; i < nSum; i++)
                        {
                            // The scaled value is narrowed to float before the polynomial is
                            // evaluated, so higher orders work on single-precision input.
                            deltaEUValue = (float)(lstSourceData[i - nOffset] * m_fltADtoMVCoef * dbADToEnCoef);
                            lstDesData[i] = (float)(PolynomialData(deltaEUValue, m_CalibrateParam.m_fltCalCoef, m_CalibrateParam.m_nCalPower));
                        }
                    }

                    break;

                case (int)Define.E_CalCoefType.COEF_BY_CALIBRATE://2点校准方式
                    // Two-point mode computes value × ADtoMV × elasticity coefficient × K ×
                    // integral-unit coefficient + B. Example: 1000 × 0.001 × 1 × 2 × 1 + 0.5 =
                    // 2.5.
                    double dataTransCoef = m_fltADtoMVCoef * dbADToEnCoef* m_CalibrateCoief.m_dbKCoief*m_fltIntegralUnitCoief;
                    for (long i = nOffset; i < nSum; i++)
                    {
                        lstDesData[i] = (float)(lstSourceData[i - nOffset] * dataTransCoef + m_CalibrateCoief.m_dbBCoief);
                    }
                    break;

                case (int)Define.E_CalCoefType.COEF_BY_INPUT: //用通道预输入式的AD到EU值的转换系数
                default:
                    // This mode uses the stored AD-to-EU coefficient rather than AD-to-mV,
                    // together with the elasticity and integral-unit factors.
                    double dbADToEUCoef = m_fltADtoEUCoef * dbADToEnCoef * m_fltIntegralUnitCoief;
                    for (long i = nOffset; i < nSum; i++)
                    {
                        lstDesData[i] = (float)(lstSourceData[i - nOffset] * dbADToEUCoef);
                    }
                    break;
            }

            // All three modes end with gain and offset, so callers of this method do not apply
            // them again.
            CalOffsetValue(lstDesData, nOffset, nDataCount);
        }

        /// <summary>
        /// 乘增益偏移
        /// </summary>
        /// <param name="fltData"></param>
        /// <param name="nOffset"></param>
        /// <param name="nDataCount"></param>
        public void CalOffsetValue(float[] fltData, int nOffset, Int64 nDataCount)
        {
            // Returns early when gain is 1 and offset is 0, saving a pass over the data. A gain of
            // 0 is read as 1: with gain 0 and offset 5 a value of 3 becomes 8, and with gain 2 and
            // offset 0 it becomes 6.
            if (this.m_OffsetCoief == 0 && this.m_ACoief == 1)
            {
                return;
            }

            // nDataCount becomes the exclusive end index, so the loop works in place from nOffset
            // to nOffset + count − 1.
            nDataCount += nOffset;
            float gainCoef = this.m_ACoief;
            if (gainCoef == 0)
            {
                gainCoef = 1;
            }

            for (int i = nOffset; i < nDataCount;i++ )
            {
                fltData[i] = fltData[i] * gainCoef + this.m_OffsetCoief;
            }
        }

        /// <summary>
        /// 使用校准系数
        /// </summary>
        /// <param name="lstDesData"></param>
        /// <param name="nOffset"></param>
        /// <param name="nDataCount"></param>
        public void UseCalCoief(double[] lstDesData, int nOffset, Int64 nDataCount)
        {
            // One instrument type divides every value by 10000 and returns before the flag is
            // checked, so that scaling happens regardless of m_bUseZeroValueAndRectCoief. The
            // method works in place on a double array indexed from nOffset.
            if (m_nInstrumentType == (int)Define.INSTRUMENTTYPE_IN.INSTRUMENTTYPE_DH2610_1)
            {//133typeC 多了一次10000分频
                for (Int64 i = nOffset; i < nDataCount + nOffset; i++)
                {
                    lstDesData[i] = lstDesData[i] / 10000;
                }
                return;
            }

            //不用矫正校准信息
            if (m_bUseZeroValueAndRectCoief == false)
            {
                return;
            }
            // Another instrument type and the measure types listed below never get rectification,
            // even with the flag set.
            if (m_nInstrumentType == (int)Define.INSTRUMENTTYPE_IN.INSTRUMENTTYPE_DH5944)
            {
                return;
            }
            else if (m_MeasureType == Define.SignalTypeConst.AXLE_CENT_DIFF_TYPE ||
                m_MeasureType == Define.SignalTypeConst.SAG_AND_SWING_TYPE ||
                m_MeasureType == Define.SignalTypeConst.KEY_PULSE_COUNTER_CHN_TYPE ||
                m_MeasureType == Define.SignalTypeConst.XYANGLECZ_TYPE ||
                m_MeasureType == Define.SignalTypeConst.RADIUS_ARC_TYPE ||
                m_MeasureType == Define.SignalTypeConst.RADIUS_CIRC_TYPE ||
                m_MeasureType == Define.SignalTypeConst.OIL_FILM_TYPE)
            {//轴线，张度，键相计数通道，不用校准
                return;
            }

            for (Int64 i = nOffset; i < nDataCount + nOffset; i++)
            {
                // Rectification multiplies first and then subtracts the zero value: 10 with
                // coefficient 1.02 and zero 0.5 gives 9.7.
                lstDesData[i]=( lstDesData[i] * m_fltRectifyCoief - m_ZeroValue);
            }
        }

        /// <summary>
        /// 计算应力与应变
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        public void CalStressAndStrain(float[] data, int offset)
        {
            //只有应变类型计算出应力返回，相应内存是在后面预先分配好的
            if (m_MeasureType == (int)Define.ChannelMeasure.STRAIN_CHN_TYPE)
            {
                // Writes a pair into data[offset] and data[offset + 1], so the array needs room
                // for the second slot. For strain display, slot 1 receives stress: 500 with
                // elasticity 206000 gives 500 × 206000 / 1000 = 103000.
                if (m_StrainParam.m_nStrainShowType == (byte)Define.E_StrainShowType.STRAIN_YINBIAN)
                {
                    data[offset + 1] = (float)(data[offset] * m_StrainParam.m_fltElasticity / 1000.0);
                }
                else //转换成应变的数据计算
                {
                    // For other show types the incoming value moves to slot 1 and slot 0 is turned
                    // back into strain: 103000 with elasticity 206000 gives 500.
                    data[offset + 1] = data[offset];
                    data[offset] = (data[offset] * 1000) / (m_StrainParam.m_fltElasticity);
                }
            }
            else
            {
                // Non-strain channels duplicate the value into both slots.
                data[offset + 1] = data[offset];
            }
        }


        /// <summary>
        /// 判断修正通道波形是否有效
        /// </summary>
        /// <returns></returns>
        public bool IsRepairSignalValid(int nSouceMeasureType)
        {
            // Checks whether the repair source's measure type fits this channel. Strain accepts
            // JINMEN or JINMEN-radius sources, or strain sources when the strain parameters allow
            // it. Thermal resistance accepts thermocouple sources, JINMEN needs an identical type
            // and JINMEN radius accepts strain. Every other type returns false.
            bool bValid = false;

            
            switch (m_MeasureType)
            {
                    
                case Define.SignalTypeConst.STRAIN_CHN_TYPE://应变
                    if (nSouceMeasureType == Define.SignalTypeConst.STRAIN_JINMEN_CHN_TYPE
                        || nSouceMeasureType == Define.SignalTypeConst.STRAIN_JINMEN_RADIUS_TYPE) //修正通道原始测量类型是不是近门类型
                    {
                        bValid = true;
                    }
                    else if (nSouceMeasureType == Define.SignalTypeConst.STRAIN_CHN_TYPE)
                    {
                        //当前通道有效 桥压不为0 且使用新算法或者半桥以下类型
                        if (m_StrainParam.IsRepairChnBridgeTypeValid()) //当前指标是不是已设置修正器，且桥路类型，且桥路电压是不是为0
                        {
                            //返回true
                            bValid = true;
                        }
                    }
                    
                    break;
                case Define.SignalTypeConst.THERMAL_RESIST_CHN_TYPE://热电阻
                    {
                        if (nSouceMeasureType== Define.SignalTypeConst.THERMO_COUPLE_CHN_TYPE)
                        {
                            bValid = true;
                        }
                    }
                    break;
                case Define.SignalTypeConst.STRAIN_JINMEN_CHN_TYPE:     //动应变近门                    
                    if (nSouceMeasureType == m_MeasureType)
                    {
                        bValid = true;
                    }
                    break;
                case Define.SignalTypeConst.STRAIN_JINMEN_RADIUS_TYPE:  //动应变载体半径
                    if (nSouceMeasureType == Define.SignalTypeConst.STRAIN_CHN_TYPE)
                    {
                        bValid = true;
                    }
                    break;
                default:
                    break;
            }

            return bValid;
        }

        public bool IsCanUseRepairSignal()
        {
            //动应变类型的所有类型都参考测量类型
            bool bValid = false;
            // Makes the same decision as IsExistRepairChn but leaves out the repair ID check, so
            // it answers whether the measure type could use a repair channel at all.
            switch (m_MeasureType)
            {
                case Define.SignalTypeConst.STRAIN_CHN_TYPE:
                    if (m_nInstrumentType == (int)Define.INSTRUMENTTYPE_IN.INSTRUMENTTYPE_DH5866_5 || m_nInstrumentType == (int)Define.INSTRUMENTTYPE_IN.INSTRUMENTTYPE_DH5945)
                    {
                        bValid = true;
                    }
                    else
                    {
                        if (m_StrainParam.IsCanSetRepairChn())
                        {
                            bValid = true;
                        }
                    }
                    break;
                case Define.SignalTypeConst.THERMO_COUPLE_CHN_TYPE:
                    bValid = true;
                    break;
                
                case Define.SignalTypeConst.STRAIN_JINMEN_CHN_TYPE:
                    bValid = true;
                    break;
                default:
                    break;
            }

            return bValid;
        }
        public double GetCoief(string unit)
        {
            double dblCoef = 1.0;
            // Strain channels get the strainmeter coefficient for the requested unit and the
            // channel's current show type; every other type returns the trans factor unchanged.
            if (m_MeasureType == Define.SignalTypeConst.STRAIN_CHN_TYPE)
            {
                dblCoef= m_StrainParam.GetStrainmeterCoef(m_StrainParam.m_nStrainShowType, false,unit);
            }
            else
            {
                dblCoef=m_fltTransFactor;
            }
            return dblCoef;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="channel"></param>
        public void Update(HardChannel channel)
        {
            // Copies coefficients, calibration and alarm settings from a HardChannel, then lets
            // UpdateMeasureInfo overwrite the type-specific fields. Values set there, such as the
            // JINMEN current base, win over the general copy made here.
            m_fltFullValue = channel.m_fltFullValue;
            m_fltFullVoltage = channel.m_fltFullVoltage;
            m_fltTransFactor = channel.m_fltTransFactor;
            m_cSetup = channel.m_cSetup; // 测量位置
            m_cSort = channel.m_cSort; // 测量分量
            m_fltADtoMVCoef = channel.m_fltADtoMVCoef;
            m_fltADtoEUCoef = channel.m_fltADtoEUCoef;
            m_fltIntegralUnitCoief = channel.m_fltIntegralUnitCoief;
            
            m_fltCurrentBaseValue = channel.m_fltCurrentBaseValue;
            // The zero resistance and the zero value both come from the same channel field.
            m_fltZeroResistance = channel.m_fltZeroValue;
            // The bridge voltage is refreshed only for strain meters; other channels keep their
            // previous value.
            if(channel.IsStrainMeter())
            {
                m_fltBridgeVol = channel.m_AmplifierInfo.m_fltBridgeVoltageValue;
            }
            
            m_ZeroValue = channel.m_fltZeroValue;
            m_fltRectifyCoief = channel.m_fltRectifyCoief ;
            // The mode is narrowed to a byte. It selects the branch in CalCommonMeasureTypeValue
            // and which calibration object SaveSignalAttri writes.
            m_nUseCoiefType = (byte)channel.m_nUseCoiefType;
            // Stores the results of Clone instead of the channel's own references.
            m_CalibrateParam = channel.m_CalibrateParam.Clone();
            m_CalibrateCoief = channel.m_CalirateCoief.Clone();

            // Always selects the new strain AD-to-mV path, whatever value was loaded from XML.
            m_bNewStrainADToMV = true;
            m_bResample = channel.m_bResample;
            m_TeamID = channel.m_TeamID;
            m_OrderUpLimit = channel.m_OrderUpLimit;
            m_CycCount = channel.m_CycCount;
            // Only the first alarm level is taken from the channel.
            m_AlarmParam.m_Level1 = channel.m_fltAlarmValue;

            m_nIntegralType = (byte)channel.m_AmplifierInfo.m_nIntegralType;

            // Must run after the general copy above, because several cases replace fields that
            // were just set, such as m_fltCurrentBaseValue, m_StrainParam and the slope and
            // intercept.
            UpdateMeasureInfo(channel);
        }

        public void UpdateMeasureInfo(HardChannel channel)
        {
            // Each case casts m_MeasureInfo with as. When the object is of another type the cast
            // gives null and the case leaves every field unchanged, except JINMEN, whose current
            // base update runs regardless.
            switch (channel.MeasureType)
			{
                case Define.SignalTypeConst.PULSECOUNTER_TYPE:
                   {
                       Channel.PulseCounterChnParam PusledChnParam = channel.m_MeasureInfo as Channel.PulseCounterChnParam;
                       if (PusledChnParam == null)
                           break;
                       // The pulse position coefficient becomes the multiplier in the
                       // PULSECOUNTER_TYPE conversion.
                       m_fltPosCoief = PusledChnParam.m_fltPosCoef;
                   }
                    break;
                case Define.SignalTypeConst.THERMAL_RESIST_CHN_TYPE:
                    {
                        Channel.PtTemperatureChnParam TempChnParam = channel.m_MeasureInfo as Channel.PtTemperatureChnParam;
                        if (TempChnParam == null)
                            break;
                        
                        m_nPtType = (byte)TempChnParam.m_nPtType;
                        m_nLinkType =(byte) TempChnParam.m_nLinkType;
                        // The Pt lead resistance is stored in m_StrainParam, which is where the
                        // three-wire branch of ProcessADData reads it.
                        m_StrainParam.m_fltRLead = TempChnParam.m_fltRLead;

                    }
                    break;
			   case Define.SignalTypeConst.THERMO_COUPLE_CHN_TYPE:
                    {
                        Channel.ThermoTemperatureChnParam TmpParam = channel.m_MeasureInfo as Channel.ThermoTemperatureChnParam;
                        if (TmpParam == null)
                            break;

                        // Thermocouples take their repair references and cell ID from their
                        // measure info. The strain types below take them from the HardChannel and
                        // set the cell ID to 0.
                        m_nRepairGroupChannelID =(short) TmpParam.m_nRepairChannelGroupID;
                        m_strRepairMachineIP = TmpParam.m_strRepairMachineIP;
                        m_nRepairChnID = (short) TmpParam.m_nRepairChannelID;
                        m_nRepairCellID = (sbyte) TmpParam.m_nRepairCellID;
                        m_nThermoType = (byte)TmpParam.m_nThermoType;
                        m_fltCoolTemperature= TmpParam.m_fltCoolTemperature;
                    }
                    break;
                case Define.SignalTypeConst.STRAIN_CHN_TYPE:
                    {
                        Channel.StrainParam forceChnParam = channel.m_MeasureInfo as Channel.StrainParam;
                        if (forceChnParam == null)
                            break;
                        m_StrainParam = forceChnParam.Clone() as Channel.StrainParam;
                        // For strain channels the cool-temperature field holds m_fltAForceArm.
                        // ProcessADData applies that value as a multiplier in temperature display.
                        m_fltCoolTemperature = channel.m_fltAForceArm;
                        if (forceChnParam!=null)
                        {
                            m_nRepairGroupChannelID =(short)channel.m_nRepairChannelGroupID;
                            m_strRepairMachineIP = channel.m_strRepairMachineIP;
                            m_nRepairChnID = (short)channel.m_nRepairChannelID;
                            m_nRepairCellID = 0;
                        }                        
                    }
                    break;
                case (int)Define.ChannelMeasure.FORCE_CHN_TYPE:
                    {
                        Channel.StrainParam strainChnParam = channel.m_MeasureInfo as Channel.StrainParam;
                        if (strainChnParam == null)
                            break;
                        m_StrainParam = strainChnParam.Clone() as Channel.StrainParam;
                        if (strainChnParam != null)
                        {
                            m_nRepairGroupChannelID = (short)channel.m_nRepairChannelGroupID;
                            m_strRepairMachineIP = channel.m_strRepairMachineIP;
                            m_nRepairChnID = (short)channel.m_nRepairChannelID;
                            m_nRepairCellID = 0;
                        }  
                    }
                    break;
                case Define.SignalTypeConst.STRAIN_JINMEN_CHN_TYPE:
                    {
                        Channel.StrainParam strainChnParam = channel.m_MeasureInfo as Channel.StrainParam;
                        if (strainChnParam != null)
                        {
                            m_StrainParam = strainChnParam.Clone() as Channel.StrainParam;
                            m_nRepairGroupChannelID = (short)channel.m_nRepairChannelGroupID;
                            m_strRepairMachineIP = channel.m_strRepairMachineIP;
                            m_nRepairChnID = (short)channel.m_nRepairChannelID;
                            m_nRepairCellID = 0;
                        }  
                        // Runs even when the cast fails, replacing the current base copied in
                        // Update with the amplifier's custom current value.
                        m_fltCurrentBaseValue = channel.m_AmplifierInfo.m_fltCustomCurrentValue;
                    }
                    break;
                case Define.SignalTypeConst.PULSECOUNTER_SPEED_INSTA_TYPE:
                    {
                        Channel.PulseCounterChnParam PusledChnParam = channel.m_MeasureInfo as Channel.PulseCounterChnParam;
                        if (PusledChnParam == null)
                            break;
                        // The sensor type decides whether IsRotateRennelia treats measure type 17
                        // as rotating.
                        m_PulseSensorType =(byte) PusledChnParam.GetSensorType();
                    }
                    break;
                case Define.SignalTypeConst.RPM_INPUT_CHN_TYPE:
                    {
                        Channel.RenneliaChnParam TempChnParam = channel.m_MeasureInfo as Channel.RenneliaChnParam;
                        if (TempChnParam == null)
                            break;

                        m_PulseSensorType =(byte) TempChnParam.m_nSensorType;
                    }
                    break;
                case Define.SignalTypeConst.STATIC_PN_CHN_TYPE:
                case Define.SignalTypeConst.PRESS_CHN_TYPE:
                    {
                        Channel.PressChnParam pressChnParam = channel.m_MeasureInfo as Channel.PressChnParam;
                        if (pressChnParam == null)
                            break;

                        m_nSensorType = (byte)pressChnParam.m_nSensorType;
                        // Slope and intercept are shared fields. Press channels store their linear
                        // fit here, the static rennelia types store a pulse count and ratio, and
                        // JINMEN radius stores a temperature coefficient and zero.
                        m_fltIntercept = pressChnParam.m_fltIntercept;
                        m_fltSlope = pressChnParam.m_fltSlope;
                        m_bSecondAmpShowMV = pressChnParam.m_bShowMV;
                        
                    }                   
                    break;
                case Define.SignalTypeConst.X_CHN_TYPE:
                    {
                        Channel.ResistanceHeatChnParam resistParam = channel.m_MeasureInfo as Channel.ResistanceHeatChnParam;
                        if (resistParam != null)
                        {
                            this.m_bSecondAmpShowMV = resistParam.m_bShowMV;
                        }
                       
                    }
                    break;
                case Define.SignalTypeConst.STRAIN_JINMEN_RADIUS_TYPE:
                    {
                        Channel.StrainTemp pChnInfo =channel.m_MeasureInfo as Channel.StrainTemp;
                        if (pChnInfo == null)
                        {
                            break;
                        }
                        m_fltSlope =pChnInfo.m_fltTempCoief;
                        m_fltIntercept=pChnInfo.m_fltTempZero;
                    }
                    break;
                case Define.SignalTypeConst.DISTANCE_TYPE:
                    // Only the inherited m_bDisNewVersion flag is taken from the distance
                    // parameters.
                    Channel.DistanceChnParam pDisChnInfo = channel.m_MeasureInfo as Channel.DistanceChnParam;
                    if (pDisChnInfo == null)
                    {
                        break;
                    }
                    //结构中，无多通道结构
                    m_bDisNewVersion = pDisChnInfo.m_bNewVersion;
                   
                    break;
                case Define.SignalTypeConst.STATIC_RENNELIA_CHN_TYPE_OLD:
                    {
                        Channel.AnalogStaticRenneliaMeasure AnalogRenneliaPraram = channel.m_MeasureInfo as Channel.AnalogStaticRenneliaMeasure;
                        if (AnalogRenneliaPraram == null)
                            break;
                        // The pulse count and ratio go into m_fltSlope and m_fltIntercept, which
                        // ProcessADData reads as divisors.
                        m_fltSlope = AnalogRenneliaPraram.m_nPulse;
                        m_fltIntercept = AnalogRenneliaPraram.m_fltRatio;
                        m_nStaticRenneliaShowType = AnalogRenneliaPraram.m_nShowType;
                    }
                    break;
                case Define.SignalTypeConst.STATIC_RENNELIA_CHN_TYPE:
                    {
                        Channel.AnalogStaticRenneliaMeasure AnalogRenneliaPraram = channel.m_MeasureInfo as Channel.AnalogStaticRenneliaMeasure;
                        if (AnalogRenneliaPraram == null)
                            break;
                        m_fltSlope = AnalogRenneliaPraram.m_nPulse;
                        m_fltIntercept = AnalogRenneliaPraram.m_fltRatio;
                        m_nStaticRenneliaShowType = AnalogRenneliaPraram.m_nShowType;
                    }
                    break;
                case Define.SignalTypeConst.STATIC_PT_CHN_TYPE:
                    {
                        Channel.AnalogStaticPTMeasure AnalogSPTPraram = channel.m_MeasureInfo as Channel.AnalogStaticPTMeasure;
                        if (AnalogSPTPraram == null)
                            break;
                        m_nPtType = (byte)AnalogSPTPraram.m_PTType;
                        // The show-mV flag decides whether STATIC_PT_CHN_TYPE values are converted
                        // to temperature.
                        m_bSecondAmpShowMV = AnalogSPTPraram.m_bShowMV;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 载入数据
        /// </summary>
        /// <param name="node"></param>
        public override void LoadSignalAttri(XmlNode node)
        {
           
            // Base attributes load first, then every child element is offered to SetTimeValue,
            // which ignores names it does not handle.
            base.LoadSignalAttri(node);

            int i = 0;
            for (i = 0; i < node.ChildNodes.Count; i++)
            {
                SetTimeValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }

            // Checked after the loop so that CalibrateParam has already loaded. A file without
            // CoiefType gets fit mode when calibration is on and input mode otherwise.
            XmlNode subnode = node.SelectSingleNode(XML_COIEF_TYPE);
            if (subnode == null)
            {
                if (m_CalibrateParam.m_bCalibrate == true)
                {
                    m_nUseCoiefType = (int)Define.E_CalCoefType.COEF_BY_FIT;
                }
                else
                {
                    m_nUseCoiefType = (int)Define.E_CalCoefType.COEF_BY_INPUT;
                }
            }
     
        }

        protected bool SetTimeValue(XmlNode node, string strName, string strValue)
        {
            // Returns true for any name this class handles, including SwiftNumber, which is
            // accepted but not stored. A value that fails TryParse sets its field to 0 or false,
            // not back to its previous value.
            bool bAdd = true;
            switch (strName) 
            {
                case XML_SENSORTYPE:
                    byte.TryParse(strValue, out m_nSensorType);
                    break;
                case XML_INTEGRALTYPE:
                    byte.TryParse(strValue, out m_nIntegralType);
                    break;
                // LinkType uses an inline name rather than a constant; SaveSignalAttri writes the
                // same literal.
                case "LinkType":
                    byte.TryParse(strValue, out m_nLinkType);
                    break;
                case XML_TEAMID:
                    int.TryParse(strValue, out m_TeamID);
                    break;
                case XML_RESAMPLE:
                {
                    int tmp;
                    int.TryParse(strValue, out tmp);
                    // Flags saved as 1 or 0 are read back as int, and only 1 counts as true.
                    this.m_bResample = (tmp == 1);
                 }
                    break;
                 case XML_ORDERUP:
                     byte.TryParse(strValue, out m_OrderUpLimit);
                     break;
                 case XML_CYCOUNT:
                     byte.TryParse(strValue, out m_CycCount);
                     break;
                case XML_NEWSTRAINADTOMV:
                {
                    int tmp;
                    int.TryParse(strValue, out tmp);
                    this.m_bNewStrainADToMV = (tmp == 1);
                }
                break;
                case XML_FULLVLT:
                //剪切文件时，初始vlt值原未被保存，为了保证和原来应变算法一致直接用满量程电压
                float.TryParse(strValue, out m_fltFullVoltage);
                break;
				case XML_BRIDGEVOL:
                float.TryParse(strValue, out m_fltBridgeVol);
                break;
                case XML_COIEF_TYPE:
                    byte.TryParse(strValue, out m_nUseCoiefType);
                    break;
                // Nested objects receive the whole element and parse their own children.
                case "CalibrateCoief":
                    m_CalibrateCoief.Load(node);
                    break;
                case "CalibrateParam":
                    m_CalibrateParam.Load(node);
                    break;
                case "StrainParam":
                    m_StrainParam.Load(node);
                    break;
               case FULLVALUE:
                    float.TryParse(strValue, out m_fltFullValue);                   
                    break;
               case REPAIRGROUPCHNID:
                   Int16.TryParse(strValue, out m_nRepairGroupChannelID);
                   break;
               case REPAIRMACHINEIP:
                   // The IP string is stored without parsing, so an empty element leaves an empty
                   // string.
                   m_strRepairMachineIP = strValue;
                   break;
               case REPAIRCHNID:
                   Int16.TryParse(strValue, out m_nRepairChnID);
                   break;
               case REPAIRCELLID:
                   sbyte.TryParse(strValue, out m_nRepairCellID);
                   break;
               case TRANSFACTOR:
                   double.TryParse(strValue, out m_fltTransFactor);
                   break;
               case ADTOMVCOEF:
                   double.TryParse(strValue, out m_fltADtoMVCoef);
                   break;
               case INTEGRALUNITCOEF:
                   double.TryParse(strValue, out m_fltIntegralUnitCoief);
                   break;
               case ADTOEUCOEF:
                   double.TryParse(strValue, out m_fltADtoEUCoef);
                   break;
               case PTTYPE:
                   byte.TryParse(strValue, out m_nPtType);
                   break;
               case THERMOTYPE:
                   byte.TryParse(strValue, out m_nThermoType);
                   break;
               case COOLTEMPERATURE:
                   float.TryParse(strValue, out m_fltCoolTemperature);
                   break;
                case XML_CURRENTBASEVALUE:
                    float.TryParse(strValue, out m_fltCurrentBaseValue);
                    break;
                case XML_POSCOIEF:
                    float.TryParse(strValue, out m_fltPosCoief);
                    break;
                case XML_SLOPE:
                    float.TryParse(strValue, out m_fltSlope);
                    break;
                case XML_INTERCEPT:
                    float.TryParse(strValue, out m_fltIntercept);
                    break;
                // This flag is saved with bool.ToString, so it is read with bool.TryParse rather
                // than as 1 or 0.
                case XML_USEZEROVALUE:
                    bool.TryParse(strValue, out m_bUseZeroValueAndRectCoief);
                    break;
                case XML_RECTIFYCOIEF:
                    float.TryParse(strValue, out m_fltRectifyCoief);
                    break;
                case XML_ZEROVALUE:
                    float.TryParse(strValue, out m_ZeroValue);
                    break;
                case XML_SECAMPSHOWMV:
                    {
                        int tmp;
                        int.TryParse(strValue,out tmp);
                        this.m_bSecondAmpShowMV =(tmp==1);
                    }
                    break;
                case XML_STATICTACHOSHOWTYPE:
                    int.TryParse(strValue,out m_nStaticRenneliaShowType);
                    break;
                case XML_RESISTANCE:
                    float.TryParse(strValue, out m_fltZeroResistance);
                    break;
                case XML_PULSESPEED://用脉冲时有用
                    byte.TryParse(strValue, out m_PulseSensorType);
                    break;
                case XML_SWIFTNUMBER:
                    break;
                default:
                    bAdd = false;
                    break;
            }
            return bAdd;
        }

     
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="node"></param>
        public override void SaveSignalAttri(XmlElement node)
        {
            // Writes base attributes, then this class's elements. Several elements are skipped
            // while they hold constructor defaults, so loading into a fresh instance restores the
            // same values. TeamID, CoiefType, FullValue, FullVoltage, the four coefficients, the
            // rectify and zero data, SecondAmpShowMv and NewStrainADTOMV are always written.
            base.SaveSignalAttri(node);
            ObdeVio.ExtFun.AddChild(node, XML_TEAMID, m_TeamID);

           
            XmlElement element = null;
            // Strain parameters are saved only for strain and force channels, and each calibration
            // object only for the mode that uses it.
            if (m_MeasureType == (int)Define.ChannelMeasure.STRAIN_CHN_TYPE || m_MeasureType == (int)Define.ChannelMeasure.FORCE_CHN_TYPE)
            {
                element = node.OwnerDocument.CreateElement("StrainParam");
                m_StrainParam.Save(element);
                node.AppendChild(element);
            }
            //如果是校准类型
            if (m_nUseCoiefType == (int)Define.E_CalCoefType.COEF_BY_FIT)
            {
                element = node.OwnerDocument.CreateElement("CalibrateParam");
                m_CalibrateParam.Save(element);
                node.AppendChild(element);
            }

           //如果是2edit类型
            if (m_nUseCoiefType == (int)Define.E_CalCoefType.COEF_BY_CALIBRATE)
            {
                element = node.OwnerDocument.CreateElement("CalibrateCoief");
                m_CalibrateCoief.Save(element);
                node.AppendChild(element);
            }

            // Always written, so a file saved here never triggers the mode inference in
            // LoadSignalAttri.
            element = node.OwnerDocument.CreateElement(XML_COIEF_TYPE);
            element.InnerText = m_nUseCoiefType.ToString();
            node.AppendChild(element);

            // Repair references are skipped while they hold -1 or an empty IP, which matches the
            // constructor defaults.
            if (m_nRepairGroupChannelID != -1)//0主组 1是仪器组 0xFF是空
            {
                element = node.OwnerDocument.CreateElement(REPAIRGROUPCHNID);
                element.InnerText = m_nRepairGroupChannelID.ToString();
                node.AppendChild(element);
            }

            if (m_strRepairMachineIP != "")
            {
                 element = node.OwnerDocument.CreateElement(REPAIRMACHINEIP);
                element.InnerText = m_strRepairMachineIP;
                node.AppendChild(element);
            }

            if (m_nRepairChnID != -1)//修正通道就是自身时 m_nRepairChnID=ChnID
            {
                 element = node.OwnerDocument.CreateElement(REPAIRCHNID);
                element.InnerText = m_nRepairChnID.ToString();
                node.AppendChild(element);
            }

            if (m_nRepairCellID != -1)
            {
                 element = node.OwnerDocument.CreateElement(REPAIRCELLID);
                element.InnerText = m_nRepairCellID.ToString();
                node.AppendChild(element);
            }

            // Omitted at 1, the field initializer, so loading restores 1.
            if (m_nLinkType!=1)
            {
                element = node.OwnerDocument.CreateElement("LinkType");
                element.InnerText = m_nLinkType.ToString();
                node.AppendChild(element);  
            }

            if (m_nIntegralType != 0)
            {
                element = node.OwnerDocument.CreateElement(XML_INTEGRALTYPE);
                element.InnerText = m_nIntegralType.ToString();
                node.AppendChild(element);
            }

            if (m_nSensorType != 0)
            {
                element = node.OwnerDocument.CreateElement(XML_SENSORTYPE);
                element.InnerText = m_nSensorType.ToString();
                node.AppendChild(element);
            }

            element = node.OwnerDocument.CreateElement(FULLVALUE);
            element.InnerText = m_fltFullValue.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_FULLVLT);
            element.InnerText = m_fltFullVoltage.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(TRANSFACTOR);
            element.InnerText = m_fltTransFactor.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(ADTOMVCOEF);
            element.InnerText = m_fltADtoMVCoef.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(INTEGRALUNITCOEF);
            element.InnerText = m_fltIntegralUnitCoief.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(ADTOEUCOEF);
            element.InnerText = m_fltADtoEUCoef.ToString();
            node.AppendChild(element);
            
            if (m_nPtType != (int)Define.E_TYPEPT.PT10)//0是pt10 2ptndi 5ptdin 默认为pt10 再之后用的是动态温度指标
            {
                element = node.OwnerDocument.CreateElement(PTTYPE);
                element.InnerText = m_nPtType.ToString();
                node.AppendChild(element);
            }

            if (m_nThermoType != (int)Define.E_TYPETHERMO.TYPE_K)//k s t e j r b n
            {
                element = node.OwnerDocument.CreateElement(THERMOTYPE);
                element.InnerText = m_nThermoType.ToString();
                node.AppendChild(element);
            }


            // Cool temperature, current base, position coefficient, intercept and slope are each
            // omitted at their constructor value.
            if (m_fltCoolTemperature != 1)
            {
                element = node.OwnerDocument.CreateElement(COOLTEMPERATURE);
                element.InnerText = m_fltCoolTemperature.ToString();
                node.AppendChild(element);
            }


            if (m_fltCurrentBaseValue != 240)
            {
                element = node.OwnerDocument.CreateElement(XML_CURRENTBASEVALUE);
                element.InnerText = m_fltCurrentBaseValue.ToString();
                node.AppendChild(element);
            }

            if (m_fltPosCoief!=1)
            {
                element = node.OwnerDocument.CreateElement(XML_POSCOIEF);
                element.InnerText = m_fltPosCoief.ToString();
                node.AppendChild(element);
            }

            if (m_fltIntercept != 0)
            {
                element = node.OwnerDocument.CreateElement(XML_INTERCEPT);
                element.InnerText = m_fltIntercept.ToString();
                node.AppendChild(element);
            }

            if (m_fltSlope!=1)
            {
                element = node.OwnerDocument.CreateElement(XML_SLOPE);
                element.InnerText = m_fltSlope.ToString();
                node.AppendChild(element);
            }

            // Written as True or False, the text that bool.TryParse reads back in SetTimeValue.
            element = node.OwnerDocument.CreateElement(XML_USEZEROVALUE);
            element.InnerText = m_bUseZeroValueAndRectCoief.ToString();
            node.AppendChild(element);


            element = node.OwnerDocument.CreateElement(XML_RECTIFYCOIEF);
            element.InnerText = m_fltRectifyCoief.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_ZEROVALUE);
            element.InnerText = m_ZeroValue.ToString();
            node.AppendChild(element);


           // SecondAmpShowMv is written as 1 or 0 to match the int parse in SetTimeValue.
           int nTmp=m_bSecondAmpShowMV?1:0;
           element = node.OwnerDocument.CreateElement(XML_SECAMPSHOWMV);
           element.InnerText = nTmp.ToString();
           node.AppendChild(element);


                    if (m_nStaticRenneliaShowType != 0)
                    {
                        element = node.OwnerDocument.CreateElement(XML_STATICTACHOSHOWTYPE);
                        element.InnerText = m_nStaticRenneliaShowType.ToString();
                        node.AppendChild(element);
                    }

                    if (m_fltZeroResistance != 100)
                    {
                        element = node.OwnerDocument.CreateElement(XML_RESISTANCE);
                        element.InnerText = m_fltZeroResistance.ToString();
                        node.AppendChild(element);
                    }

                    //应变一定要保存
                    element = node.OwnerDocument.CreateElement(XML_NEWSTRAINADTOMV);
                    nTmp= m_bNewStrainADToMV ? 1 : 0;
                    element.InnerText = nTmp.ToString();
                    node.AppendChild(element);

                    // A zero bridge voltage is not written, and a missing element leaves the field
                    // at 0 on load.
                    if (m_fltBridgeVol != 0)
                    {
                        element = node.OwnerDocument.CreateElement(XML_BRIDGEVOL);
                        element.InnerText = m_fltBridgeVol.ToString();
                        node.AppendChild(element);
                    }
                    // The pulse sensor type is omitted when COMMON, so loading keeps the field
                    // initializer.
                    if (m_PulseSensorType != (int)Define.E_PulseSensorType.COMMON)
                    {
                        element = node.OwnerDocument.CreateElement(XML_PULSESPEED);
                        element.InnerText = m_PulseSensorType.ToString();
                        node.AppendChild(element);
                    }

            // Resample, OrderUp and CycCount are written only when resampling is on. A file
            // without them leaves the initializers 32 and 16 on load.
            if (this.m_bResample)
            {
                element = node.OwnerDocument.CreateElement(XML_RESAMPLE);
                nTmp = 1;
                element.InnerText = nTmp.ToString();
                node.AppendChild(element);

                element = node.OwnerDocument.CreateElement(XML_ORDERUP);
                element.InnerText = m_OrderUpLimit.ToString();
                node.AppendChild(element);

                element = node.OwnerDocument.CreateElement(XML_CYCOUNT);
                element.InnerText = m_CycCount.ToString();
                node.AppendChild(element);
            }
          
         }

        /// <summary>
        /// 复制
        /// </summary>
        /// <returns></returns>
        public override SignalAttri Clone()
        {
            // Starts from the base copy, then gives the copy the result of each parameter object's
            // own Clone in place of this instance's references.
            TimeChnAttri tmpChn = (TimeChnAttri)base.Clone();
            tmpChn.m_CalibrateParam = this.m_CalibrateParam.Clone();
            tmpChn.m_StrainParam = this.m_StrainParam.Clone() as Channel.StrainParam ;
            tmpChn.m_CalibrateCoief = this.m_CalibrateCoief.Clone();
            return tmpChn;
        }

        /// <summary>
        /// Adds each repair voltage to the matching sample, indexed from nYOffset in the
        /// destination but from 0 in the repair array. It then converts the sum to temperature for
        /// the given thermocouple type, overwriting the sample in place.
        /// </summary>
        private static void PtChannelRepairTemperature(int nThermoType, Int64 nDataCount, float[] pData,float[] pRepairData, int nYOffset)
		{
			for (Int64 i = 0; i < nDataCount; i++)
			{
				pData[i + nYOffset] += pRepairData[i];
				pData[i + nYOffset] = TemperatureCalc.DH_ThermoVoltageToTemperature(nThermoType,pData[i + nYOffset]);
			}
		}

        /// <summary>
        /// Evaluates the sum of c[i]·x^i for i = 0..nPower, so pCalCoef needs nPower + 1 entries.
        /// With coefficients 1, 2 and 3, power 2 and x = 2, the result is 1 + 4 + 12 = 17.
        /// </summary>
        private static double PolynomialData(double fltData, float[] pCalCoef, int nPower)
        {
            double fltEuValue = 0;
            for (int i = 0; i <= nPower; i++)
            {
                fltEuValue += pCalCoef[i] * Math.Pow(fltData, i);
            }

            return fltEuValue;
        }

    }
}
