/*
 * Describes one measuring point's channel and converts between channel-name text and numeric IDs.
 * Localized labels, loaded into static fields, name channel kinds, sensor tags, short codes and
 * the AI, NI and PFI channel prefixes. GetSensorID maps Tag to its short code,
 * GetMachineIdChannelId splits a prefix-plus-"m-c" name into machine and channel numbers, and the
 * matching methods compare those numbers with hardware IDs, folding NI machine and channel into
 * one index. Repair channels round-trip between a PFI name and the integer i*4+j, and
 * SecondAmpExtension searches lists of points with the same matching rule.
 */
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MSOffice
{
    public class MeasureTempChanInfo : NotifyPropertyChanged
    {
        #region 通道类型标签名字

        /// <summary>
        /// //热阻通道类型
        /// </summary>
        public static string HeatResisMeasureHeat = MultiLanguage.GetText(18112);
        /// <summary>
        /// //热电偶通道类型
        /// </summary>
        public static string HeatTempMeasureHeat = MultiLanguage.GetText(18113);
        /// <summary>
        /// //压力试验通道类型
        /// </summary>
        public static string PressTest = MultiLanguage.GetText(18114);

        public static string ElecMeasure = MultiLanguage.GetText(18171);
        /// <summary>
        ////压电通道类型
        /// </summary>
        public static string PressElec = MultiLanguage.GetText(18115);
        //压阻
        public static string PressResis = MultiLanguage.GetText(18116);
        #endregion

        #region 测点类型名称
        /// <summary>
        ////热阻测量热流类型
        /// </summary>
        public static string HeatResisMeasureHeatShort = MultiLanguage.GetText(18163);
        /// <summary>
        /// //热电偶测量热流类型
        /// </summary>
        public static string HeatTempMeasureHeatShort = MultiLanguage.GetText(18164);
        /// <summary>
        /// //压电传感器类型
        /// </summary>
        public static string PressElecShort = MultiLanguage.GetText(18165);
        /// <summary>
        /// //压阻测点类型
        /// </summary>
        public static string PressResisShort = MultiLanguage.GetText(18166);

        public static string ElecMeasureShort = MultiLanguage.GetText(18167);

        public static string IEPEShort = MultiLanguage.GetText(18198);
        #endregion

        #region 传感器类型
        /// <summary>
        ////热阻传感器类型
        /// </summary>
        public static string HeatResisMeasureHeatTag = MultiLanguage.GetText(18117);
        /// <summary>
        ////热电偶类型
        /// </summary>
        public static string HeatTempMeasureHeatTag = MultiLanguage.GetText(18118);
        /// <summary>
        /// 压电类型
        /// </summary>
        public static string PressElecTag = MultiLanguage.GetText(18119);
        /// <summary>
        ////压阻类型
        /// </summary>
        public static string PressResisTag = MultiLanguage.GetText(18120);

        public static string ElecMeasureTag = MultiLanguage.GetText(18162);

        public static string IEPETag = MultiLanguage.GetText(18197);
        #endregion

        /// <summary>
        /// 量热积分类型  计算发射区点的热流密度
        /// </summary>
        public static string IntergralType = MultiLanguage.GetText(18121);

        /// <summary>
        ///  放大状态输入方式(热电偶 和 压电默认输入方式)
        /// </summary>
        public static string HeatResisDefaultInputMode = MultiLanguage.GetText(18168);

        public static string PressAndHeatTempDefaultInputMode = MultiLanguage.GetText(18169);

        public static string ElecMeasureDefaultInputMode = MultiLanguage.GetText(18170);

        public static string IEPEDefaultInputMode = MultiLanguage.GetText(18199);

        /// <summary>
        /// 通道类型 模拟通道
        /// </summary>
        public static readonly string AI = MultiLanguage.GetText(16171);

        /// <summary>
        /// 通道类型NI
        /// </summary>
        public static readonly string NI = MultiLanguage.GetText(16172);

        public static readonly string PFI = MultiLanguage.GetText(16187);

        /// <summary>
        /// 分割字符串  
        /// </summary>
        private const char SplitChar = '_';

        /// <summary>
        ///通道名字分割字符串// AI1-1
        /// </summary>
        private const char ChannelNameSplitChar = '-';

        /// <summary>
        /// 默认初始脉宽
        /// </summary>
        private const float DefaultPluse = 1.0f;


        /// <summary>
        /// 是否读取通道信息
        /// </summary>
        public bool IsReadChnParam = false;

        #region 测点通道基础信息(所有的测点必有都有的属性,不需要修改数据库,所有的测试方法都需要)
        /// <summary>
        /// 通道数据库Id 
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        ///机器ID 通过通道名字获取  
        /// </summary>
        public int MachineID { get; set; }

        /// <summary>
        /// 通道ID 通过通道名字获取
        /// </summary>
        public int ChanID { get; set; }

        /// <summary>
        /// 通道名称(AI1-2)
        /// </summary>
        public string ChannelName { get; set; }

        /// <summary>
        /// 通道类型:压阻、压电、热电偶、热阻
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// 测点位置(天线罩1、头螺、尾螺、筋条 。。。  
        /// </summary>
        public string PointPosition { get; set; }

        /// <summary>
        /// 测点编号，1、2、3、、、、
        /// </summary>
        public string PointId { get; set; }

        /// <summary>
        /// 坐标X
        /// </summary>
        public float CoordinateX { get; set; }

        /// <summary>
        /// 坐标Y
        /// </summary>
        public float CoordinateY { get; set; }

        /// <summary>
        /// 坐标Z
        /// </summary>
        public float CoordinateZ { get; set; }

        /// <summary>
        /// 传感器编号（不同类型的传感器传感器编号中的类型字母不同）例如T1,Y2,R3,H4,C  压电、压阻、热电偶等采集前就设计的默认，采集时默认创建（可改）
        /// </summary>
        public string SensorID { get; set; }

        /// <summary>
        /// Concatenates the short code for Tag with SensorID; an unknown Tag adds nothing and a
        /// null SensorID concatenates as empty. Example: Tag equal to PressElecTag and SensorID "3"
        /// give PressElecShort followed by "3".
        /// </summary>
        public string GetSensorID()
        {
            return GetShorNameByTag() + SensorID;
        }
        /// <summary>
        /// Compares Tag with each sensor-type label in turn and returns the first matching short
        /// code, or an empty string when none matches, including for a null Tag.
        /// </summary>
        string GetShorNameByTag()
        {
            string shortName = "";
            if (Tag == HeatResisMeasureHeatTag)
            {
                shortName = HeatResisMeasureHeatShort;
            }
            else if (Tag == HeatTempMeasureHeatTag)
            {
                shortName = HeatTempMeasureHeatShort;
            }
            else if (Tag == PressElecTag)
            {
                shortName = PressElecShort;
            }
            else if (Tag == PressResisTag)
            {
                shortName = PressResisShort;
            }
            else if(Tag == ElecMeasureTag)
            {
                shortName = ElecMeasureShort;
            }
            else if(Tag == IEPETag)
            {
                shortName = IEPEShort;
            }
            return shortName;
        }

        /// <summary>
        /// 根据数据库转换数据模型和透传数据模型的关系 
        /// 转换模型-透传数据模型（点号比如“C”之后带的数字，如C头帽可用1、2、3...）
        /// </summary>
        public string ModelFaceConvert { get; set; }

        /// <summary>
        /// 采集类型（ADDA采集、数据采集仪、坐标系采集、其他） 主要是用于透传
        /// </summary>
        public string SerialType { get; set; }

        /// <summary>
        /// 引线出地面（如能放置在一个三芯插座中，如Y3出地面盒子为（输出）盒子2；如T1出地面盒子为（输出）盒子1；盒子1和盒子2均已设定好在气缸匹配方式中
        /// </summary>
        public string OutLet { get; set; }

        /// <summary>
        ///  线号ID
        /// </summary>
        public string LineId { get; set; }

        /// <summary>
        /// 标定数据(去除最后结尾的氏型度K)
        /// </summary>
        public string DemarcateData { get; set; }

        /// <summary>
        /// 点名称
        /// </summary>
        public string MeasureName { get; set; }
        #endregion

        #region 可扩展属性信息

        /// <summary>
        /// 先头、表头、后尾
        /// </summary>
        public float PrefixPlus { get; set; }

        /// <summary>
        /// 后尾
        /// </summary>
        public float PostPlus { get; set; }

        /// <summary>
        /// 脉宽ms
        /// </summary>
        public float Pluse { get; set; }

        /// <summary>
        /// 修复通道信息串 点4_1
        /// </summary>
        public string BlowUpChannelName { get; set; }

        /// <summary>
        /// 是否NI通道
        /// </summary>
        public bool IsNIChannel { get; set; }

        /// <summary>
        /// 修复通道信息串 PFI0-0
        /// </summary>
        /// 用工作类型判断
        public string BlowUpMacWorkType { get; set; }

        /// <summary>
        /// 压电标定修正系数（压电没有热电偶的K值，参数菜单中保存了做标定时标定的修正值，这个值直接从采集仪中读）
        /// </summary>
        public float SensorSlope { get; set; }

        /// <summary>
        /// 压电标定修正系数（截尾）
        /// </summary>
        public float SensorInter { get; set; }

        /// <summary>
        /// 桥路连接类型
        /// </summary>
        public string BridgePress { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string PressUnit { get; set; }

        /// <summary>
        /// 变送器初始压值mpa
        /// </summary>
        public float InitPressure { get; set; }

        /// <summary>
        /// 压阻的初始压阻
        /// </summary>
        public float InitResis { get; set; }

        /// <summary>
        /// 压阻的引线电阻
        /// </summary>
        public float LeadResis { get; set; }

        /// <summary>
        /// 压力换算回路2bit放大倍数 看是否是压阻压电类型
        /// </summary>
        public float Coief { get; set; }

        /// <summary>
        /// 500M上弛型的压阻灵敏度特征8位二进制数转16进制
        /// </summary>
        public float SensorPCK { get; set; }

        /// <summary>
        /// 热电偶和压电放大器提升频率必选模式1字节 01应变状态 02放大状态
        /// </summary>
        public string UpFreq { get; set; }

        /// <summary>
        /// 热电偶和压电放大器衰减频率可选项1字节 01应变状态 02放大状态
        /// </summary>
        public string DownFreq { get; set; }

        /// <summary>
        /// 热电偶输入方式、以及 放大状态下1-6字段、应变状态下的1-4字段
        /// </summary>
        public string InputMode { get; set; }

        /// <summary>
        /// 放大状态下的1-6字段、应变状态下的1-4字段
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// 量热积分方式 可以类比积分常数 量热积分方式 0:默认模式 1:第一测量模式 2:梯度一致性判断模式 3:热流密度响应模式 (B样积分方式为3)点表菜单中  量热积分方式可选    积分类型可选
        /// </summary>
        public string Intergral { get; set; }

        /// <summary>
        /// y 是否查到传感器对应的Rand
        /// </summary>
        public string Rand { get; set; }
        #endregion

        #region 扩展属性
        /// <summary>
        /// 是否压力类型测点
        /// </summary>
        public bool IsPress { get; set; }

        /// <summary>
        /// 是否电压类型测点
        /// </summary>
        public bool IsVltChn { get; set; }

        /// <summary>
        /// 是否是IEPE类型
        /// </summary>
        public bool IsIEPE { get; set; }

        /// <summary>
        /// 是否是热流或者压力
        /// </summary>
        public bool IsHeatOrPress { get; set; }

        /// <summary>
        /// 是否找到标定信息
        /// </summary>
        public bool IsFindDemarcateInfo { get; set; }

        /// <summary>
        /// 是否找到采集方式
        /// </summary>
        public bool IsFindDataCollectInfo { get; set; }

        /// <summary>
        /// PrefixPlus, PostPlus and Pluse all start at DefaultPluse (1.0), and a new point counts
        /// as a non-NI channel.
        /// </summary>
        public MeasureTempChanInfo()
        {
            PrefixPlus = DefaultPluse;
            PostPlus = DefaultPluse;
            Pluse = DefaultPluse;
            IsNIChannel = false;

        }

        #endregion

        #region 拼接 测点位置和测点编号
        /// <summary>
        /// 返回测点位置和测点编号
        /// </summary>
        /// <returns></returns>
        public string GetSignalDetail()
        {
            // Joins position and number with '_', the form CheckIsCanSplit splits apart again:
            // position "A" and number "2" give "A_2".
            return this.PointPosition + SplitChar + this.PointId;
        }

        /// <summary>
        /// 是否满足这个机器Id 和通道Id
        /// </summary>
        public bool IsFeachMachineIdChannelId(bool isNiChannel, int hardMachineId, int hardChannelId)
        {
            // A point only matches hardware of its own kind; the static overload then compares the
            // numbers.
            if (IsNIChannel != isNiChannel) return false;
            return IsFeachMachineIdChannelId(isNiChannel, MachineID, ChanID, hardMachineId, hardChannelId); 
            
        }

        /// <summary>
        /// Static form that takes the point's numbers explicitly, so it can be used without an
        /// instance.
        /// </summary>
        public static bool IsFeachMachineIdChannelId(bool isNiChannel, int MachineID, int ChanID, int hardMachineId, int hardChannelId)
        {
            if (isNiChannel)
            {
                // NI numbering: MachineID counts from 1 and each machine contributes two channels,
                // so machine 3, channel 1 gives (3−1)*2+1 = 5; hardMachineId is not compared in
                // this branch.
                int channelId = (MachineID - 1) * 2 + ChanID;
                return channelId == hardChannelId;
            }
            else
            {
                // Other channels must match both numbers exactly.
                return MachineID == hardMachineId && ChanID == hardChannelId;
            }
        }

        /// <summary>
        /// (天线罩1_1或者天线1)是否可以分割为  PointPosition    PointID
        /// </summary>
        public static bool CheckIsCanSplit(string str, out string PointPosition, out string PointId)
        {
            PointPosition = string.Empty;
            PointId = string.Empty;
            // Null or empty input fails with both outputs empty.
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            // The underscore form must split into exactly two non-empty parts: "A_1" succeeds,
            // while "A_1_2" and "A_" fail without trying the digit rule below.
            if (str.Contains(SplitChar))
            {
                string[] strs = str.Split(SplitChar);
                if (strs.Length == 2)
                {
                    PointPosition = strs[0];
                    PointId = strs[1];
                    return !string.IsNullOrEmpty(PointPosition) && !string.IsNullOrEmpty(PointId);
                }
                else
                {
                    return false;
                }
            }
            // Without an underscore, the trailing digits form PointId and everything up to the
            // last non-digit forms PointPosition: for "X12" the loop prepends '2' then '1' to give
            // "12", stops at 'X' and sets the position to "X".
            for (int i = str.Length - 1; i >= 0; i--)
            {
                char cha = str[i];
                // char.IsNumber also accepts non-ASCII numeric characters, so those count as part
                // of the number too.
                if (char.IsNumber(cha))
                {
                    PointId = cha.ToString() + PointId;
                }
                else
                {
                    PointPosition = str.Substring(0, i + 1);
                    break;
                }
            }
            // An all-digit string leaves PointPosition empty and a string without trailing digits
            // leaves PointId empty; both return false.
            return !string.IsNullOrEmpty(PointPosition) && !string.IsNullOrEmpty(PointId);

        }

        #endregion

        #region  通过通道名字转为机器编号和通道编号
        /// <summary>
        /// 通道名字转行机器编号和通道编号
        /// </summary>
        public static bool GetMachineIdChannelId(string channelName, out int machineID, out int chanID)
        {

            // channelName must not be null, since Contains is called on it directly.
            string[]  aryStr=null;
            bool isAi = true;
            // Only the first prefix found is handled, and Replace removes every occurrence of it
            // before the rest is split on '-'.
            if (channelName.Contains(AI))
            {
                aryStr = channelName.Replace(AI, "").Split(ChannelNameSplitChar);

            }
            else if (channelName.Contains(NI))
            {
                isAi = false;
                aryStr = channelName.Replace(NI, "").Split(ChannelNameSplitChar);
            }
            else if (channelName.Contains(PFI))
            {
                isAi = false;
                aryStr = channelName.Replace(PFI, "").Split(ChannelNameSplitChar);
            }
            // Exactly one '-' is required; any other count, or no known prefix, returns false with
            // both outputs 0.
            if (aryStr != null && aryStr.Length == 2)
            {

                machineID = ExtFun.ToInt(aryStr[0]);
                chanID = ExtFun.ToInt(aryStr[1]);
                // AI names are 1-based and are shifted to 0-based: the AI label followed by "1-2"
                // gives machine 0, channel 1. NI and PFI numbers are kept as written.
                if (isAi)
                {
                    machineID = machineID - 1;  // 采集仪是从0 开始
                    chanID = chanID - 1;
                }

                return true;
            }
            machineID = 0;
            chanID = 0;
            return false;


        }

        /// <summary>
        /// 是否是NI通道
        /// </summary>
        public static bool GetIsNIChannel(string channelName)
        {
            // Null or empty names are not NI; otherwise any occurrence of the NI label counts.
            if (string.IsNullOrEmpty(channelName)) return false;
            return channelName.Contains(NI);
        }

        /// <summary>
        /// 根据修复通道的id转化为字符串
        /// </summary>
        /// <param name="chnId"></param>
        /// <returns></returns> 
        public static string GetBlowUpChannelNameByRepairId(int chnId)
        {
            // Negative IDs yield an empty string.
            if (chnId < 0) { return ""; }
            // Four repair channels per group: ID 6 gives 6/4 = 1 and 6%4 = 2, i.e. the PFI label
            // followed by "1-2".
            int i = chnId / 4;
            int j = chnId % 4;
            return PFI + i.ToString() + ChannelNameSplitChar + j.ToString();
        }

        /// <summary>
        /// 修复通道名字转为整形
        /// </summary>
        public string GetBlowUpChannelId()
        {
            return GetBlowUpChannelId(BlowUpChannelName);
        }

        private static string GetBlowUpChannelId(string blowUpChannelName)
        {
            // Empty names and names without the PFI label give an empty string.
            if (string.IsNullOrEmpty(blowUpChannelName) || !blowUpChannelName.Contains(PFI)) return "";
            int i, j;
            if (GetMachineIdChannelId(blowUpChannelName, out i, out j))
            {
                // Inverse of GetBlowUpChannelNameByRepairId: "1-2" after the PFI label gives 1*4+2
                // = 6, and a name that does not split into two numbers gives an empty string.
                return (i * 4 + j).ToString();
            }
            return "";
        }

        #endregion

        /// <summary>
        /// 实现一个克隆体
        /// </summary>
        /// <returns></returns>
        public MeasureTempChanInfo Clone()
        {
            // MemberwiseClone makes a shallow copy; every property declared here is a value type
            // or a string, so setting a property on the clone leaves the original unchanged.
            return this.MemberwiseClone() as MeasureTempChanInfo;
        }
    }
    /// <summary>
    /// List lookups built on the matching rule of IsFeachMachineIdChannelId.
    /// </summary>
    public static class SecondAmpExtension
    {
        /// <summary>
        /// 获取特征对象
        /// </summary>
        public static MeasureTempChanInfo GetFeachInfo(this List<MeasureTempChanInfo> lstInfo,bool isNiChannel, int machineId, int channelId)
        {
            // A null list yields null, the same as when nothing matches.
            if (lstInfo == null) return null;
            MeasureTempChanInfo resultInfo = null;
            // The first point in list order that matches wins; later matches are ignored.
            foreach (var info in lstInfo)
            {
                if (info.IsFeachMachineIdChannelId(isNiChannel,machineId, channelId))
                {
                    resultInfo = info;
                    break;
                }
            }
            return resultInfo;
        }

        /// <summary>
        /// 是否满足这个机器Id  和通道Id,并且获取下标
        /// </summary>
        public static bool GetFeachIndex(this MeasureTempChanInfo info, bool isNiChannel, List<int> lstMachineId, List<int> lstChannelId, out int feachIndex)
        {
            feachIndex = -1;
            if (info == null) return false;
            // The two lists are parallel, with element i of each forming one machine/channel pair,
            // so they must be non-empty and of equal length.
            if (lstMachineId == null || lstChannelId == null || lstMachineId.Count == 0 || lstMachineId.Count != lstChannelId.Count) return false;
            bool bResult = false;
            // feachIndex receives the position of the first matching pair and stays -1 when none
            // matches.
            for (int i = 0; i < lstMachineId.Count; i++)
            {
                int machineId = lstMachineId[i];
                int channelId = lstChannelId[i];
                if (info.IsFeachMachineIdChannelId(isNiChannel, machineId, channelId))
                {
                    bResult = true;
                    feachIndex = i;
                    break;
                }
            }
            return bResult;
        }
    }
}   
