/*
 * Switches every team to sample mode 1 when any team's sample frequency is above the hardware's
 * continuous maximum, then forces the store type and the stop and start trigger settings to match.
 * It also switches every team back to mode 2 and clamps frequencies when triggers are edited under
 * store type 0. Each team's settings are read from its first channel group and written back for
 * the whole team through UpdateTeamSampleParam. Teams with no groups are skipped in every loop.
 * Both public methods return int prompt codes, one per setting they forced.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Channel;

namespace LorveRa
{
    public class LimitSampleParam_Common_Group_Instant : ILimitSampleParam
    {
        //修改采样频率之后，在进行一次修改
        //进行判断：即时设置容量， 是否能够包容多通道，高速采集时，限制触发参数在一个范围内
        //特殊的通用参数：瞬时设置容量，触发延时为有效值。
        //组设备的寄存器 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<int> CheckAfterChangeSampleFreq(int nTeamID)
        {
            // Collects one prompt code per forced change; it is returned empty when no team
            // exceeds its continuous maximum, and then nothing is modified.
            List<int> listReSetSoftMessage = new List<int>();
            if (false == IsMustInstantSample())
            {
                return listReSetSoftMessage;
            }
            // The mode switch runs before the store type and trigger checks, so SwitchToTrigType
            // sees each team already in mode 1.
            ChangeAllGroupSampleModeInstant();


            //采集保存更改。
            int m_nCntMode = m_InstrumentManage.m_SoftSampleParam.GetStoreType();
            // Store type is forced to 1 here, and prompt code 0 records that change.
            if (m_nCntMode != 1)
            {
                m_InstrumentManage.m_SoftSampleParam.ChangeStoreType(1);
                listReSetSoftMessage.Add(0);
            }

            //保存参数触发更改
            List<int> newChangedList = SwitchToTrigType();
            if (null != newChangedList)
            {
                listReSetSoftMessage.AddRange(newChangedList);
            }

            return listReSetSoftMessage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<int> CheckAfterChangeTrigParam(int nEditParamType)
        {
            List<int> listReSetSoftMessage = new List<int>();

            // Store type 0 takes the continuous path; any other value falls through to the instant
            // path below.
            int nSaveStyle = m_InstrumentManage.m_SoftSampleParam.GetStoreType();
            //连续存储模式，不用进行瞬时检查
            if (nSaveStyle == 0)
            {
                //进行连续设置判断
                if (true == ChangeAllGroupSampleModeContinue())
                {
                    // This prompt is added only when some team's frequency was clamped, not merely
                    // when its mode was reset.
                    listReSetSoftMessage.Add((int)ConstantValue.ESoft_Prompt.Enum_CHANGE_CNTMODE_CONTINUE);
                }
                return listReSetSoftMessage;
            }

            // Unlike CheckAfterChangeSampleFreq, this path keeps the current store type and only
            // reapplies mode 1 and the trigger rules.
            ChangeAllGroupSampleModeInstant();
            return SwitchToTrigType();
        }


        //过采样时，勾选了N秒存储
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsMustInstantSample()
        {
            // Returns true at the first team whose first-group frequency is above its continuous
            // maximum; for example, 200000 against a maximum of 100000 gives true without checking
            // later teams.
            List<MapTeam> listMapTeam = m_HardWareCtrl.GetMapTeamID();
            for (int nIndex = 0; nIndex < listMapTeam.Count; nIndex++)
            {
                int nTeamID = listMapTeam[nIndex].m_TeamID;
                List<ChannelGroup> listTeamGroup = m_InstrumentManage.GetTeamGroup(nTeamID);
                if (listTeamGroup.Count == 0)
                {
                    continue;
                }

                //查看设置的最大采样频率。
                float fltMaxShareFreq = 0.0f;
                m_HardWareControl.GetTeamMaxContinueSampleFreq(nTeamID, out fltMaxShareFreq);
                if (listTeamGroup[0].GetSampleParam().GetSampleFreq() > fltMaxShareFreq)
                {
                    return true;
                }
            }

            return false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChangeAllGroupSampleModeInstant()
        {
            //进行瞬时设置
            List<MapTeam> listMapTeam = m_HardWareCtrl.GetMapTeamID();
            for (int nIndex = 0; nIndex < listMapTeam.Count; nIndex++)
            {
                int nTeamID = listMapTeam[nIndex].m_TeamID;
                List<ChannelGroup> listTeamGroup = m_InstrumentManage.GetTeamGroup(nTeamID);
                if (listTeamGroup.Count == 0)
                {
                    continue;
                }
                SampleParam sampleParam = listTeamGroup[0].GetSampleParam();
                // Teams already in mode 1 are left alone, so UpdateTeamSampleParam is called only
                // for teams that actually change.
                if (sampleParam.m_nSampleMode == 1)
                {
                    continue;
                }
                //如果没有设置。改为过采样模式。
                sampleParam.m_nSampleMode = 1;

                //s由第一个通道控制组，更改所有的组通道。
                m_InstrumentManage.UpdateTeamSampleParam(nTeamID, sampleParam);
            }
        }

        //把组模式。全部更改为连续，并更改对应组的采样频率为有效值。
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ChangeAllGroupSampleModeContinue()
        {
            //得到当前所有的组第一通道数值，比较是否全部的通道都满足瞬时存储容量
            List<MapTeam> listMapTeam = m_HardWareCtrl.GetMapTeamID();
            // Becomes true only when a frequency is lowered; mode changes alone do not set it.
            bool bHadChangeSampleMode = false;
            for (int nIndex = 0; nIndex < listMapTeam.Count; nIndex++)
            {
                int nTeamID = listMapTeam[nIndex].m_TeamID;
                List<ChannelGroup> listTeamGroup = m_InstrumentManage.GetTeamGroup(nTeamID);
                if (listTeamGroup.Count == 0)
                {
                    continue;
                }
                //得到采样参数
                SampleParam sampleParam = listTeamGroup[0].GetSampleParam();

                //不管什么模式，恢复为连续模式
                sampleParam.m_nSampleMode = 2;

                //得到最大连续频率
                float fltMaxShareFreq = 0.0f;
                m_HardWareControl.GetTeamMaxContinueSampleFreq(nTeamID, out fltMaxShareFreq);

                //高频模式，需要更改为高频的最大采样频率和模式设置
                if (sampleParam.GetSampleFreq() > fltMaxShareFreq)
                {
                    // A frequency above the maximum is lowered to it: 500000 with a maximum of
                    // 100000 becomes 100000.
                    sampleParam.SetSampleFreq(fltMaxShareFreq);
                    bHadChangeSampleMode = true;
                }

                m_InstrumentManage.UpdateTeamSampleParam(nTeamID, sampleParam);
            }

            return bHadChangeSampleMode;
        }

        //采集模式改为瞬时，连续改瞬时，触发参数需要判断设置
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<int> SwitchToTrigType()
        {
            List<int> listChangeType = new List<int>();
            //保存参数变更，由连续改为截取后，截取触发参数由软件
            EndStoreParam endParam = m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam;
            // Stop trigger type is forced to 2 and its time type to 1; each adds its own prompt
            // code only when it was different.
            int nTrigType = endParam.TriggerType;
            if (nTrigType != 2)
            {
                listChangeType.Add((int)ConstantValue.ESoft_Prompt.Enum_SOFT_TO_INSTANT_STOPTYPE);
                endParam.TriggerType = 2;
            }
            int nTimeType = endParam.GetTimeType();
            if (nTimeType != 1)
            {
                listChangeType.Add((int)ConstantValue.ESoft_Prompt.Enum_SOFT_TO_INSTANT_STOPTIMETYPE);
                endParam.SetTimeType(1);
            }

            //读取启动参数进行设置
            StartStoreParam startParam = m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam;

            //找到对应设备，软触发到即时触发
            List<MapTeam> listMapTeam = m_HardWareCtrl.GetMapTeamID();
            for (int nIndex = 0; nIndex < listMapTeam.Count; nIndex++)
            {
                int nTeamID = listMapTeam[nIndex].m_TeamID;
                List<ChannelGroup> listTeamGroup = m_InstrumentManage.GetTeamGroup(nTeamID);
                if (listTeamGroup.Count == 0)
                {
                    continue;
                }
                float fltSampleFreq = listTeamGroup[0].GetSampleParam().GetSampleFreq();

                //采集保存时，如果触发模式为软触发，变为即时触发
                int nTrigmode = startParam.GetTeamTrigType(nTeamID);
                // A team whose start trigger type is neither instant nor hard is switched to
                // instant, with one prompt code added per such team.
                if (nTrigmode != (int)ConstantValue.EStartTrigLimit.Enum_Limit_Instant
                    && nTrigmode != (int)ConstantValue.EStartTrigLimit.Enum_Limit_Hard)
                {
                    listChangeType.Add((int)ConstantValue.ESoft_Prompt.Enum_SOFT_TO_INSTANT_STORETRIGTYPE);
                    startParam.ChangeTeamTrigType(nTeamID, (int)ConstantValue.EStartTrigLimit.Enum_Limit_Instant);
                    nTrigmode = (int)ConstantValue.EStartTrigLimit.Enum_Limit_Instant;
                }

                // The maximum instant sample count comes from the team's first-group frequency,
                // read after the mode switch.
                int nMaxSampleSize = ICheckSampleMode.GetTeamMaxTrigInstantSize(m_HardWareControl, m_InstrumentManage, nTeamID, fltSampleFreq);


                //根据硬件限制的触发采样数量，和延时是否存在执行最大容量或者延时复位
                CheckTeamInsantCountAndDelayCount(nTeamID, nMaxSampleSize, fltSampleFreq);
            }

            return listChangeType;
        }
        //高速，检测是否超过即时设置的最大辐值（延时固定，继续减小容量）
        //检测通道的设置两种，一种是，延时固定，瞬时容量调整。另一种是触发延时→0；瞬时容量恒定
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<int> CheckTeamInsantCountAndDelayCount(int teamID, int nMaxSampleSize, float fltSampleFreq)
        {
            // The start trigger type is read per team from m_SoftSampleParam and passed through
            // unchanged.
            int nTrigType = m_SoftSampleParam.GetStartTrigType(teamID);

            //取得是否有硬件
            int nHardTrig = 0;
            // Queries whether the team has a hardware trigger; the result goes out as an int flag.
            m_HardWareControl.IsTeamExistHardTrig(teamID, out nHardTrig);
            //取得是否支持即时设置触发采样数和延时
            int bInstantSetPoint;
            // Queries whether the team supports setting the trigger sample count and delay
            // directly. ReSetInsantCountAndDelayCount then does the adjustment, using both flags,
            // the maximum size and the frequency.
            m_HardWareControl.IsTeamSupportInstantSetPoint(teamID, out bInstantSetPoint);
            //设置
            return m_SoftSampleParam.ReSetInsantCountAndDelayCount(teamID, nTrigType, nHardTrig, bInstantSetPoint, nMaxSampleSize, fltSampleFreq);
        }
    }
}
