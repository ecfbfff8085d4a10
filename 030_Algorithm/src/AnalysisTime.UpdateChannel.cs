/*
 * Keeps the time analysis's per-channel algorithms and signals in step when hardware channels or
 * channel groups change. UpdateChannelInfo picks the branch for the channel's kind and finds that
 * channel's existing signal and algorithm. It re-inits the algorithm from the channel, refreshes
 * the signal attributes and renumbers real-time signals through m_SerialNumberManage. Rotate and
 * pulse channels that change role first drop the old role's algorithms through the Del helpers,
 * then update or create the new one. The group-level methods rebuild associated signals after an
 * ID, IP, link or sampling change and then refresh the spare and substitute links.
 */
#region using

using System.Collections.Generic;
using System.Windows.Forms;
using Common;
using Channel;

#endregion

namespace Algorithm
{
    public partial class AnalysisTime : Analysis , IAnalysisTime , ITimeAnalysisQuery

    {
        /// <summary>
        /// 更新信号算法（新增信号算法）
        /// </summary>
        /// <param name="groupchannel">通道组</param>
        /// <param name="hardchannel">硬件通道</param>
        /// <param name="bNeedCreateSignal">是否需要创建信号算法（如果原来信号算法为空，新增一个信号算法）</param>
        /// <returns></returns>
        public bool UpdateChannelInfo(ChannelGroup groupchannel, HardChannel hardchannel, bool bNeedCreateSignal = true)
        {
            // Stays false unless an existing algorithm for the channel was found and updated, or a
            // new one was created. The caller gets this flag back. A channel whose kind matches
            // none of the tests below falls through every branch and returns false.
            bool bChanged = false;

            // The kind tests run in this order and only the first match runs. A channel that
            // passes more than one test is handled as the earliest one: analog, then rotate,
            // signal source and force signal, then the nested chain of bus, I/O and other kinds.
            if (hardchannel.IsAnalogChn())//模拟通道  变更一下信号变量组
            {
                // The analog case passes false as the third argument. The CAN, RS422, torque,
                // counter and rotate refreshes pass true. Here bChanged is exactly what
                // UpdateTimeSignal reports.
                bChanged = UpdateTimeSignal(groupchannel, hardchannel, false); //更新时间信号

                // An analog channel can feed extra rennelia channels. Their key-phase groups are
                // refreshed so they follow the analog channel's new settings.
                List<HardChannel> listHardchannel = groupchannel.GetAssicateExtraRennelia(hardchannel.m_nMachineID, hardchannel.m_nMacChnID);
                // The key-phase refreshes do not feed bChanged. An empty list leaves the result as
                // the time-signal update set it.
                for (int k = 0; k < listHardchannel.Count; k++)
                {

                    UpdateKeyPhaseSignal(groupchannel, listHardchannel[k]);//更新关联关键相变量组
                }
            }
            else if (hardchannel.IsRotateChn())  //旋变通道
            {
                // Without this switch flag only the rotate algorithm is refreshed in place by the
                // else below. Nothing is deleted or created there, even when bNeedCreateSignal is
                // true.
                if (hardchannel.IsRenneliaSwitchToTorque())
                {
                    //原来有同步转速算法
                    if (hardchannel.IsRotateTorque()) //同步转速通道变扭矩通道
                    {
                        // The rennelia algorithm has to be deleted before the torque signal is
                        // updated or created, so the channel never holds both algorithms at once.
                        // Passing false leaves the channel's key-phase signal in the time
                        // algorithm.
                        DelRenneliaAndKeyPhaseSignal(hardchannel, false);//必须先删除同步转速算法
                        // False means no torque signal was found for the channel yet. Only then,
                        // and only if the caller allows creation, is a new torque algorithm built.
                        // bChanged is then forced true because something new now exists.
                        bChanged = UpdateToqueSignal(groupchannel, hardchannel);
                        if (!bChanged)
                        {
                            if (bNeedCreateSignal)//如果在这里新的信号算法为空
                            {
                                CreateTorqueSignal(groupchannel, hardchannel);
                                bChanged = true;
                            }
                        }

                    }
                    else
                    {
                        // The torque algorithm has to be deleted before the channel goes back to a
                        // rotate (rennelia) signal, so the channel is never left with both.
                        DelTorqueSignal(hardchannel);//必须先删除扭矩算法

                        // Same update-then-create fallback as the torque path. Here false means
                        // FindRenneliaSignal found no rennelia signal for the channel.
                        bChanged = UpdateRotateSignal(groupchannel, hardchannel); //更改旋变通道为
                        if (!bChanged)
                        {
                            if (bNeedCreateSignal)//如果在这里新的信号算法为空
                            {
                                CreateRtotateChnSignal(groupchannel,hardchannel);
                                bChanged = true;

                            }
                        } 
                       
                    }
                }
                else
                    bChanged = UpdateRotateSignal(groupchannel, hardchannel);
            }
            else if (hardchannel.IsSignalSource()) //信号源通道
            {
                // bInside only feeds the serial-number request below. Within UpdateChannelInfo,
                // this is the one branch that passes a value taken from the channel, not a
                // constant, as that flag.
                bool bInside = hardchannel.IsExtraSignalSource();

                SignalSourceSignal signalsourceSignal;
                SignalSourceAlgorithm signalsourceAlgorithm;

                // This branch never creates an algorithm. If nothing is found, bChanged stays
                // false and no signal-source algorithm is added, whatever bNeedCreateSignal says.
                // The same holds for every find-based branch below that has no Create call.
                if (FindSignalSourceSignal(hardchannel, out signalsourceSignal, out signalsourceAlgorithm))
                {
                    signalsourceAlgorithm.InitBaseInfo(hardchannel);  //更新基本信息
                    bChanged = true;
                    // Only real-time signals get a regenerated serial number. The others keep the
                    // number they already carry.
                    if (signalsourceSignal.IsRealTime())//重新生成序号
                    {
                        string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, bInside);
                        signalsourceSignal.SetSerialNumber(strNumber);
                    }

                    signalsourceSignal.UpdateSignalAttri(hardchannel, groupchannel);
                    // m_IsInside is cleared after the attribute update. Whatever UpdateSignalAttri
                    // may have put there is overwritten, and the signal is marked as not internal
                    // to the algorithm.
                    signalsourceSignal.GetSignalSourceAttri().m_IsInside = false;
                }
            }
            else if (hardchannel.IsForceSignalChn()) //强制信号
            {
                ForceSignal forceSignal;

                ForceSignalSourceAlgorithm forceSignalAlgorithm;

                // Follows the signal-source pattern, but the serial-number request always passes
                // false as its last flag.
                if (FindForceSignal(hardchannel, out forceSignal, out forceSignalAlgorithm))
                {
                    forceSignalAlgorithm.InitBaseInfo(hardchannel);
                    bChanged = true;
                    if (forceSignal.IsRealTime())//重新生成序号
                    {
                        string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
                        forceSignal.SetSerialNumber(strNumber);
                    }

                    forceSignal.UpdateSignalAttri(hardchannel, groupchannel);
                    forceSignal.GetSignalSourceAttri().m_IsInside = false;
                }
            }
            else
            {

                // The remaining kinds are tested in the nested chain inside this else. As above,
                // only the first matching test runs.
                if (hardchannel.IsGPS())
                {

                    List<Signal> listGPS;
                    GPSAlgorithm gpsal;

                    // Several GPS signals can hang off one GPS algorithm. The algorithm is
                    // re-initialised once, and then each signal is handled in list order.
                    if (FindGPSSignal(hardchannel, out listGPS, out gpsal))
                    {
                        gpsal.InitBaseInfo(hardchannel);
                        bChanged = true;
                        for (int i = 0; i < listGPS.Count; i++)
                        {
                            GPSSignal gpsSignal = listGPS[i] as GPSSignal;
                            if (gpsSignal != null)
                            {
                                if (gpsSignal.IsRealTime())
                                {
                                    // Each GPS signal gets the base hardware number plus its
                                    // 1-based list position. With base B, listGPS[0] becomes B1
                                    // and listGPS[2] becomes B3. Entries that are not GPSSignal
                                    // are skipped but still use up their position.
                                    string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false) + (i + 1).ToString();
                                    gpsSignal.SetSerialNumber(strNumber);
                                }

                                gpsSignal.UpdateSignalAttri(hardchannel, groupchannel);
                            }
                        }
                    }
                }
                else if (hardchannel.IsCAN())
                {
                    // The group lookup only matters when creation is not forced. With
                    // bNeedCreateSignal true the CAN signals are always rebuilt. Otherwise they
                    // are rebuilt only when a CAN group already exists for the channel. Both paths
                    // go through CreateCANChnSignal, and CAN has no separate in-place update.
                    CANGroup grp = FindCANGroup(hardchannel);

                    if (bNeedCreateSignal)
                    {
                        CreateCANChnSignal(groupchannel, hardchannel);
                        bChanged = true;

                    }
                    else
                    {
                        if (grp != null)
                        {
                            CreateCANChnSignal(groupchannel, hardchannel);
                            bChanged = true;
                        }
                    }

                    //开启增量存储开关
                    if (bChanged && hardchannel.m_nChannelStyle == 0)
                    {
                        // Runs only for channel style 0 and only after the CAN signals were
                        // created. A CAN channel with no group and creation disabled leaves the
                        // time signal untouched.
                        UpdateTimeSignal(groupchannel, hardchannel, true); //更新时间信号
                    }
                }
                else if (hardchannel.IsFlexRay())
                {
                    // Same create rule as CAN: always when creation is forced, otherwise only if a
                    // FlexRay group exists. No time-signal refresh follows.
                    FlexRayGroup flexraygrp = FindFlexRayGroup(hardchannel);

                    if (bNeedCreateSignal)
                    {
                        CreateFlexRayChnSignal(groupchannel, hardchannel);
                        bChanged = true;
                    }
                    else
                    {
                        if (flexraygrp != null)
                        {
                            CreateFlexRayChnSignal(groupchannel, hardchannel);
                            bChanged = true;
                        }
                    }
                }
                else if (hardchannel.IsPulseCounter()) //脉冲量通道变化
                {
                    // The flag marks a pulse channel whose role is changing. Each target role
                    // first deletes the algorithms of the other two roles (counter, rennelia,
                    // torque), then updates or creates its own. Each Del helper does nothing when
                    // its group is missing, so the deletions can run unconditionally.
                    if (hardchannel.IsPulseSwithToRennelia()) //判断是否脉冲量切转速转扭矩
                    {
                        if (hardchannel.IsPulseRotate())//脉冲量变转速
                        {
                            // When a pulse channel switches to speed, the counter and torque
                            // algorithms are removed first. Only after that is the rennelia updated
                            // or created.
                            DelPulseCounterSignal(hardchannel);
                            DelTorqueSignal(hardchannel);
                            // False here means no rennelia signal exists yet for the pulse
                            // channel. The same rotate creation as for rotate channels then
                            // applies.
                            bChanged = UpdateRotateSignal(groupchannel, hardchannel);
                            if (!bChanged)
                            {
                                if (bNeedCreateSignal)//如果在这里新的信号算法为空
                                {
                                    CreateRtotateChnSignal(groupchannel, hardchannel);
                                    bChanged = true;
                                }
                            }
                        }
                        else if (hardchannel.IsPulseTorque())//假如脉冲量变扭矩
                        {
                            // When a pulse channel switches to torque, the counter and rennelia
                            // algorithms are removed first. Passing false keeps the key-phase
                            // signal in the time algorithm.
                            DelPulseCounterSignal(hardchannel);
                            DelRenneliaAndKeyPhaseSignal(hardchannel, false);
                            // False means no torque signal was found, so CreateTorqueSignal runs
                            // when creation is allowed.
                            bChanged = UpdateToqueSignal(groupchannel, hardchannel);
                            if (!bChanged)
                            {
                                if (bNeedCreateSignal)//如果在这里新的信号算法为空
                                {
                                    CreateTorqueSignal(groupchannel, hardchannel);
                                    bChanged = true;
                                }
                            }
                        }
                        else//假如脉冲量还是脉冲量
                        {
                            // The pulse channel keeps plain pulse counting here, so both the rennelia
                            // and its key-phase signal are removed. Passing true also drops the
                            // key-phase entry from the time algorithm.
                            DelRenneliaAndKeyPhaseSignal(hardchannel, true);
                            DelTorqueSignal(hardchannel);
                            // False from UpdateCounterSignal means no counter signal exists, which
                            // leads to CreatePulseChnSignal when creation is allowed.
                            bChanged = UpdateCounterSignal(groupchannel, hardchannel);
                            if (!bChanged)
                            {
                                if (bNeedCreateSignal)//如果在这里新的信号算法为空
                                {
                                    CreatePulseChnSignal(groupchannel, hardchannel);
                                    bChanged = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // No role switch, so only the counter algorithm is refreshed. Nothing is
                        // deleted or created, even if the counter algorithm is missing, and
                        // bChanged can come back false.
                        bChanged = UpdateCounterSignal(groupchannel, hardchannel);
                    }

                }
                else if (hardchannel.IsExtraIOChannel()) //I/O变化
                {
                    List<Signal> listIO;
                    ExtraIOAlgorithm ioAlgorithm;

                    // The extra I/O branch asks for serial numbers with the flag set to true. The
                    // general analog I/O branch below passes false. Otherwise the two branches do
                    // the same steps.
                    if (FindExtraIOSignal(hardchannel, out listIO, out ioAlgorithm))
                    {
                        ioAlgorithm.InitBaseInfo(hardchannel);
                        bChanged = true;
                        for (int i = 0; i < listIO.Count; i++)
                        {
                            IOBaseSignal ioSignal = listIO[i] as IOBaseSignal;

                            if (ioSignal != null)
                            {
                                int nSubIndex = ioSignal.GetDataIndex();
                                if (ioSignal.IsRealTime())//重新生成序号
                                {
                                    // The suffix uses the signal's own data index, not its list
                                    // position. A signal with GetDataIndex() 0 gets base plus "1",
                                    // and one with index 3 gets base plus "4".
                                    string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, true)
                                                     + (nSubIndex + 1).ToString();
                                    ioSignal.SetSerialNumber(strNumber);
                                }

                                // The list position i, which counts skipped non-IOBaseSignal
                                // entries too, is passed through separately from the data index
                                // used for the serial number.
                                ioSignal.UpdateIOChAttri(hardchannel, groupchannel, true, i);
                            }

                        }
                    }


                }
                else if (hardchannel.IsAnalogIOChannel()) //通用I/O变化
                {
                    List<Signal> listIO;
                    AnalogIOAlgorithm ioAlgorithm;

                    // Analog I/O signals are found with FindIOSignal and an AnalogIOAlgorithm. No
                    // I/O algorithm is ever created in either I/O branch.
                    if (FindIOSignal(hardchannel, out listIO, out ioAlgorithm))
                    {
                        ioAlgorithm.InitBaseInfo(hardchannel);
                        bChanged = true;
                        for (int i = 0; i < listIO.Count; i++)
                        {
                            IOBaseSignal ioSignal = listIO[i] as IOBaseSignal;

                            if (ioSignal != null)
                            {
                                int nSubIndex = ioSignal.GetDataIndex();

                                if (ioSignal.IsRealTime())//重新生成序号
                                {
                                    string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false)
                                                     + (nSubIndex + 1).ToString();
                                    ioSignal.SetSerialNumber(strNumber);
                                }
                                ioSignal.UpdateIOChAttri(hardchannel, groupchannel, true, i);
                            }
                        }
                    }

                }
                else if (hardchannel.IsVideoChannel()) //视频变更了
                {
                    VideoSignal vSignal;
                    VideoAlgorithm vAl;

                    // Attributes are refreshed before the serial number here, so a regenerated
                    // number replaces whatever number UpdateSignalAttri may leave on the signal.
                    if (FindVideoSignal(hardchannel, out vSignal, out vAl))
                    {
                        vAl.InitBaseInfo(hardchannel);
                        bChanged = true;

                        vSignal.UpdateSignalAttri(hardchannel, groupchannel);

                        if (vSignal.IsRealTime())//重新生成序号
                        {
                            string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
                            vSignal.SetSerialNumber(strNumber);
                        }

                    }

                }
                else if (hardchannel.IsAudioChannel()) //语音变更了
                {
                    AudioSignal asignal;
                    AudioAlgorithm al;

                    // Same steps as the video branch: re-init the algorithm, refresh attributes,
                    // then renumber if real-time.
                    if (FindAudioSignal(hardchannel, out asignal, out al))
                    {
                        al.InitBaseInfo(hardchannel);
                        bChanged = true;

                        asignal.UpdateSignalAttri(hardchannel, groupchannel);

                        if (asignal.IsRealTime())//重新生成序号
                        {
                            string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
                            asignal.SetSerialNumber(strNumber);
                        }

                    }

                }
                else if (hardchannel.IsDHCOutDataChn())//DHC输出数据通道
                {
                    OutDataSignal outdataSignal;
                    OutDataAlgorithm outdataAlgorithm;

                    // The three out-data branches share OutDataSignal and OutDataAlgorithm and
                    // differ only in the Find method they call. Each clears m_IsInside after the
                    // attribute update.
                    if (FindOutDataSignal(hardchannel, out outdataSignal, out outdataAlgorithm))
                    {
                        outdataAlgorithm.InitBaseInfo(hardchannel);
                        bChanged = true;

                        outdataSignal.UpdateSignalAttri(hardchannel, groupchannel);
                        outdataSignal.GetOutAttri().m_IsInside = false;

                        if (outdataSignal.IsRealTime())//重新生成序号
                        {
                            string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
                            outdataSignal.SetSerialNumber(strNumber);
                        }
                    }
                }
                else if (hardchannel.IsValrolorDataChn()) //MOOG数据通道
                {
                    OutDataSignal outdataSignal;
                    OutDataAlgorithm outdataAlgorithm;

                    // Valrolor out-data channels go through their own finder but are then handled
                    // like the out-data branch above.
                    if (FindValrolorOutDataSignal(hardchannel, out outdataSignal, out outdataAlgorithm))
                    {
                        outdataAlgorithm.InitBaseInfo(hardchannel);
                        bChanged = true;

                        outdataSignal.UpdateSignalAttri(hardchannel, groupchannel);
                        outdataSignal.GetOutAttri().m_IsInside = false;

                        if (outdataSignal.IsRealTime())//重新生成序号
                        {
                            string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
                            outdataSignal.SetSerialNumber(strNumber);
                        }
                    }
                }
                else if (hardchannel.IsNIDataChn()) //NI数据输出通道
                {
                    OutDataSignal outdataSignal;
                    OutDataAlgorithm outdataAlgorithm;

                    // Same handling as the two out-data branches above, reached through
                    // FindNIOutDataSignal.
                    if (FindNIOutDataSignal(hardchannel, out outdataSignal, out outdataAlgorithm))
                    {
                        outdataAlgorithm.InitBaseInfo(hardchannel);
                        bChanged = true;

                        outdataSignal.UpdateSignalAttri(hardchannel, groupchannel);
                        outdataSignal.GetOutAttri().m_IsInside = false;

                        if (outdataSignal.IsRealTime())//重新生成序号
                        {
                            string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
                            outdataSignal.SetSerialNumber(strNumber);
                        }
                    }
                }
                else if (hardchannel.IsValrolorIOChn())//Moog输入输出通道
                {

                    ValrolorIOSignal valrolorIOSignal;
                    ValrolorIOAlgorithm valrolorIOAlgorithm;
                    // Single signal and algorithm per channel. The flag stays false when none is
                    // found.
                    if (FindValrolorIOSignal(hardchannel, out valrolorIOSignal, out valrolorIOAlgorithm))
                    {
                        valrolorIOAlgorithm.InitBaseInfo(hardchannel);
                        bChanged = true;

                        valrolorIOSignal.UpdateSignalAttri(hardchannel, groupchannel);

                        if (valrolorIOSignal.IsRealTime())//重新生成序号
                        {
                            string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
                            valrolorIOSignal.SetSerialNumber(strNumber);
                        }
                    }
                }
                else if (hardchannel.IsDigitalChn()) //数字通道变化
                {
                    DigitalAlgorithm digital;
                    DigitalSignal digitalSignal;
                    // A digital channel is updated only when its signal and algorithm are found.
                    // Missing ones are not created here.
                    if (FindDigitalSignal(hardchannel, out digitalSignal, out digital))
                    {
                        digital.InitBaseInfo(hardchannel);
                        bChanged = true;

                       digitalSignal.UpdateSignalAttri(hardchannel, groupchannel);
                       digitalSignal.GetDigitalAttri().m_IsInside = false;//因为是按用户的真实选择有些信号与该算法无关，所以此信号不是算法内部使用的信号  [2011-03-07]
                       if (digitalSignal.IsRealTime())//重新生成序号
                       {
                           string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
                           digitalSignal.SetSerialNumber(strNumber);
                       }
                    }
                }
                else if (hardchannel.IsOutStatChn()) //输出状态通道变化
                {

                    OutStatSignal outstatSignal;
                    OutStatAlgorithm outstatAlgorithm;
                    // Output-status channels follow the same find, re-init, update and renumber
                    // sequence.
                    if (FindOutStatSignal(hardchannel, out outstatSignal, out outstatAlgorithm))
                    {
                        outstatAlgorithm.InitBaseInfo(hardchannel);
                        bChanged = true;

                        outstatSignal.UpdateSignalAttri(hardchannel, groupchannel);

                        if (outstatSignal.IsRealTime())//重新生成序号
                        {
                            string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
                            outstatSignal.SetSerialNumber(strNumber);
                        }
                    }
                }
                else if (hardchannel.IsRS422Chn()) //RS422总线
                {
                    // The base serial number is fetched once, before the lookup, and shared by all
                    // RS422 signals of the channel. It is computed even when no RS422 algorithm is
                    // found.
                    string strSerial = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
                    //开启增量存储开关
                    if (hardchannel.m_nChannelStyle == 0)
                    {
                        // For style 0 the time signal is refreshed whether or not an RS422
                        // algorithm exists, unlike the CAN branch, which waits for bChanged.
                        UpdateTimeSignal(groupchannel, hardchannel, true); //更新时间信号
                    }

                    List<Signal> listRS422;
                    RS422Algorithm al;
                    if (FindRS422Signal(hardchannel, out listRS422, out al))
                    {
                        al.InitBaseInfo(hardchannel);

                        // An algorithm with an empty signal list leaves bChanged false. That sends
                        // it through the delete-and-recreate block below.
                        if (listRS422.Count > 0)
                        {
                            bChanged = true;
                        }

                        for (int j = 0; j < listRS422.Count; j++)
                        {
                            RS422Signal rs422Signal = listRS422[j] as RS422Signal;

                            // Any signal whose Update422SignalAttri returns false clears bChanged,
                            // and it stays cleared for the rest of the loop. One failing signal
                            // out of three is enough to force the rebuild.
                            if (!rs422Signal.Update422SignalAttri(hardchannel, groupchannel, j))
                            {
                                bChanged = false;
                            }

                            if (rs422Signal.IsRealTime())//重新生成序号
                            {
                                // The suffix is the 0-based position: with base B the signals
                                // become B0, B1 and B2.
                                rs422Signal.SetSerialNumber(strSerial + j.ToString());
                            }
                        }

                        //除非产生的信号算法都是一样的，否则需要备品和替代通道重新调整
                        if (!bChanged)
                        {
                            //删除算法
                            RS422Group grp = this.FindGroup<RS422Group>(hardchannel, (int)DataConvert.DHAlgorithmType.RS422);
                            // The old RS422 algorithm for this channel ID is removed before
                            // CreateRS422Signal builds a new one. If no RS422 group is found, the
                            // create still runs.
                            if (grp != null)
                            {
                                grp.DelRS422Algorithm(hardchannel.m_nChannelID);
                            }
                            
                            //重新生成算法
                            CreateRS422Signal(groupchannel, hardchannel);
                            // After a rebuild the method reports a change. If FindRS422Signal
                            // found nothing at all, none of this runs and bChanged stays false.
                            bChanged = true;
                        }

                    }
                }
                else if (hardchannel.IsWiFiChn()) //WiFi总线
                {
                    WiFiSignal wifiSignal;
                    WiFiAlgorithm al;
                    if (FindWiFiSignal(hardchannel, out wifiSignal, out al))
                    {
                        al.InitBaseInfo(hardchannel);
                        bChanged = true;

                        wifiSignal.UpdateSignalAttri(hardchannel, groupchannel);

                        if (wifiSignal.IsRealTime())//重新生成序号
                        {
                            string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
                            wifiSignal.SetSerialNumber(strNumber);
                        }
                    }



                }
                else if (hardchannel.Is1553SignalChn()) //1553总线
                {
                    // 1553 and MIC channels get no per-signal update here. bChanged only reports
                    // whether a group of that type exists for the channel.
                    PCI1553Group pci1553 = FindGroup<PCI1553Group>(hardchannel, (int)DataConvert.DHAlgorithmType.PCI1553);
                    if (pci1553 != null)
                    {
                        bChanged = true;
                    }

                }
                else if (hardchannel.IsMICSignalChn()) //MIC总线
                {
                    MICGroup mic = FindGroup<MICGroup>(hardchannel, (int)DataConvert.DHAlgorithmType.MIC);
                    if (mic != null)
                    {
                        bChanged = true;
                    }
                }
                else if (hardchannel.IsPWMChannel())
                {
                    PWMSignal pwmSignal;
                    PWMAlgorithm al;
                    // PWM channels use the same find, re-init, update and renumber sequence as
                    // video and audio. Nothing is created when the lookup fails.
                    if (FindPWMSignal(hardchannel, out pwmSignal, out al))
                    {
                        al.InitBaseInfo(hardchannel);
                        bChanged = true;

                        pwmSignal.UpdateSignalAttri(hardchannel, groupchannel);

                        if (pwmSignal.IsRealTime())//重新生成序号
                        {
                            string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false);
                            pwmSignal.SetSerialNumber(strNumber);
                        }
                    }
                }
            }

           
            // True means the caller's channel now has an updated or newly created algorithm in the
            // branch that matched.
            return bChanged;
        }

        /// <summary>
        /// 删除脉冲量信号算法
        /// </summary>
        /// <param name="hardchannel"></param>
        private void DelPulseCounterSignal(HardChannel hardchannel)
        {
            // Pulse counter algorithms are found by both channel ID and cell ID. The rennelia and
            // torque deletions use the channel ID only.
            PulseCounterGroup grp = FindGroup<PulseCounterGroup>(hardchannel, (int)DataConvert.DHAlgorithmType.PulseCount);
            // With no pulse-counter group for the channel there is nothing to delete, and the call
            // returns silently.
            if (grp != null)
            {
                grp.DelCounterAlg(hardchannel.m_nChannelID, hardchannel.m_nCellID);
            }
        }

        /// <summary>
        /// 删除扭矩信号算法
        /// </summary>
        /// <param name="hardchannel"></param>
        private void DelTorqueSignal(HardChannel hardchannel)
        {

            // The role-switch paths call this unconditionally. A missing torque group makes it a
            // no-op, and torque algorithms are removed by channel ID only.
            TorqueGroup grp = FindGroup<TorqueGroup>(hardchannel, (int)DataConvert.DHAlgorithmType.Torque);

            if (grp != null)
            {
                grp.DelTorqueAlg(hardchannel.m_nChannelID);
            }

        }
        /// <summary>
        /// 删除同步转速和关键相信号算法
        /// </summary>
        /// <param name="hardchannel"></param>
        private void DelRenneliaAndKeyPhaseSignal(HardChannel hardchannel, bool bDelKeyPhaseSignal)
        {
            // Does nothing if no rennelia group exists for the channel.
            RenneliaGroup grp = FindGroup<RenneliaGroup>(hardchannel, (int)DataConvert.DHAlgorithmType.Rennelia);
            if (grp != null)
            {
                grp.DelRenneliaAlg(hardchannel.m_nChannelID);
            }

            // The key-phase deletion does not depend on the rennelia group. It still runs when no
            // rennelia group was found, as long as a time group and a time algorithm for the
            // channel exist.
            if (bDelKeyPhaseSignal)//同步转速变脉冲量
            {
                TimeGroup timeGrp = FindGroup<TimeGroup>(hardchannel, (int)DataConvert.DHAlgorithmType.Time);
                if(timeGrp != null)
                {
                    TimeAlgorithm timeAlgorithm = timeGrp.FindTimeAlgorithm(hardchannel.m_nChannelID);
                    if(timeAlgorithm != null)
                    {
                        // The key-phase signal is removed from the channel's time algorithm by
                        // channel ID and cell ID. Callers pass true only when the channel stays a
                        // plain pulse counter.
                        timeAlgorithm.DelKeyPhaseSignal(hardchannel.m_nChannelID, hardchannel.m_nCellID);
                    }
                }

            }
        }

        /// <summary>
        /// 更新扭矩算法
        /// </summary>
        /// <param name="groupchannel"></param>
        /// <param name="hardchannel"></param>
        /// <returns></returns>
        private bool UpdateToqueSignal(ChannelGroup groupchannel, HardChannel hardchannel)
        {
            // The time signal and the key-phase group are refreshed before the lookup and whatever
            // its outcome. They change even when no torque signal exists and false is returned.
            bool bisUpdate = false;
            UpdateTimeSignal(groupchannel, hardchannel, true); //更新时间信号

            UpdateKeyPhaseSignal(groupchannel, hardchannel);//更新关联关键相变量组



            // These initial lists are replaced by the out arguments of FindTorqueSignal.
            List<Signal> listTorque = new List<Signal>();
            List<TorqueAlgorithm> torqueal = new List<TorqueAlgorithm>();

            if (FindTorqueSignal(hardchannel, out listTorque, out torqueal))
            {
                // Unlike the single-algorithm finders, the torque lookup can return several
                // algorithms for one channel. Each of them is re-initialised.
                for (int i = 0; i < torqueal.Count; i++)
                {
                    torqueal[i].InitBaseInfo(hardchannel);
                }
                bisUpdate = true;

                for (int i = 0; i < listTorque.Count; i++)
                {
                    TorqueSignal tSignal = listTorque[i] as TorqueSignal;

                    if (tSignal != null)
                    {
                        tSignal.UpdateSignalAttri(hardchannel, groupchannel);

                        if (tSignal.IsRealTime())//重新生成序号
                        {
                            // 0-based suffix by list position: base B gives B0 and B1 for the
                            // first two signals. Non-TorqueSignal entries are skipped but keep
                            // their position.
                            string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, false)
                                             + i.ToString();
                            tSignal.SetSerialNumber(strNumber);
                        }

                    }
                }
            }

            return bisUpdate;
        }

        /// <summary>
        /// 更新脉冲量算法
        /// </summary>
        /// <param name="groupchannel"></param>
        /// <param name="hardchannel"></param>
        /// <returns></returns>
        private bool UpdateCounterSignal(ChannelGroup groupchannel, HardChannel hardchannel)
        {
            bool bisUpdate = false;
            // bIsExtraPlus does two jobs. It skips the time-signal refresh, and it is passed as
            // the serial-number flag, so extra pulse channels get their numbers with the flag set
            // to true.
            bool bIsExtraPlus = hardchannel.IsExtraPlusChn();

            //云内脉冲量不需要启动增量存储
            if (!bIsExtraPlus)
            {
                UpdateTimeSignal(groupchannel, hardchannel, true); //更新时间信号
            }

            List<Signal> listpulse;
            CounterAlgorithm pulseAlgorithm;

            // False means no counter signal was found. UpdateChannelInfo may then fall back to
            // CreatePulseChnSignal.
            if (FindCounterSignal(hardchannel, out listpulse, out pulseAlgorithm))
            {
                pulseAlgorithm.InitBaseInfo(hardchannel);
                bisUpdate = true;

                for (int i = 0; i < listpulse.Count; i++)
                {
                   CounterSignal pulseSignal = listpulse[i] as CounterSignal;

                    if (pulseSignal != null)
                    {
                        pulseSignal.UpdateSignalAttri(hardchannel, groupchannel);
                        pulseSignal.GetCounterAttri().m_IsInside = false;//因为是按用户的真实选择有些信号与该算法无关，所以此信号不是算法内部使用的信号  [2011-03-07]

                        if (pulseSignal.IsRealTime())//重新生成序号
                        {
                            // 0-based suffix by list position: with base B, the second counter
                            // signal gets B1.
                            string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, bIsExtraPlus)
                                             + i.ToString();
                            pulseSignal.SetSerialNumber(strNumber);
                        }

                    }
                }
            }

            return bisUpdate;
        }


        /// <summary>
        /// 更新旋变算法
        /// </summary>
        /// <param name="groupchannel"></param>
        /// <param name="hardchannel"></param>
        /// <returns></returns>
        private bool UpdateRotateSignal(ChannelGroup groupchannel, HardChannel hardchannel)
        {
            bool bisUpdate = false;
            // bIsExtraRotate does the same two jobs as bIsExtraPlus in the counter update. It
            // skips the time and key-phase refresh, and it is passed as the serial-number flag.
            bool bIsExtraRotate = hardchannel.IsExtraRotateChn();

            //云内旋变不需要启动增量存储
            if (!bIsExtraRotate)
            {
                UpdateTimeSignal(groupchannel, hardchannel, true); //更新时间信号
                
                UpdateKeyPhaseSignal(groupchannel, hardchannel);//更新关联关键相变量组
            }

            // The "_Rennelia" suffix keeps the rotate signal's number separate from other signals
            // built on the same hardware base number. It is computed even when no rennelia signal is
            // found.
            string strNumber = m_SerialNumberManage.GetHardWareSerialNumber(groupchannel.GetChannelPerCase(), hardchannel.m_nChannelStyle, hardchannel, bIsExtraRotate);
            strNumber += "_Rennelia";

            OriRotateSignal Rotatesignal;
            RenneliaAlgorithm renneliaAlgorithm;

            // One rennelia signal per channel is looked up. False lets UpdateChannelInfo fall back
            // to CreateRtotateChnSignal when creation is allowed.
            if (FindRenneliaSignal(hardchannel, out Rotatesignal, out renneliaAlgorithm))
            {
                renneliaAlgorithm.InitBaseInfo(hardchannel);//修改旋变转速算法物理通道隐丢的错误
                bisUpdate = true;

                //旋变w
                Rotatesignal.UpdateSignalAttri(hardchannel, groupchannel);
                Rotatesignal.GetRenneliaAttri().m_IsInside = false;//因为是按用户的真实选择有些信号与该算法无关，所以此信号不是算法内部使用的信号  [2011-03-07]

                if (Rotatesignal.IsRealTime())//重新生成序号
                {
                    // The full number is the base plus the fixed suffix, with no per-index part.
                    // For example, base B becomes B_Rennelia.
                    Rotatesignal.SetSerialNumber(strNumber);
                }

            }
            return bisUpdate;
        }

        /// <summary>
        /// 改变通道组IP
        /// </summary>
        /// <param name="nOldChannelGroupID">原通道组ID</param>
        /// <param name="strIP"></param>
        /// <param name="nNewChannelGroupID">新通道组ID</param>
        /// <param name="strNewIP"></param>
        /// <returns></returns>
        public bool ChangeChannelGroupID(GroupChannelManage manage, int nOldChannelGroupID, string strIP, int nNewChannelGroupID, string strNewIP)
        {
            // Only hardware groups whose IsAssicateInstr returns true get their stored
            // channel-group ID and IP rewritten. Entries of m_Groups that are not HardWareGroup,
            // or not associated, are left alone.
            for (int i = 0; i < m_Groups.Count; i++)
            {
                HardWareGroup g = m_Groups[i] as HardWareGroup;
                if (g != null && g.IsAssicateInstr())
                {
                    g.ChangeChannelGroupID(nOldChannelGroupID, strIP, nNewChannelGroupID, strNewIP);
                }

            }

            //关联通道重新创建算法
            List<ChannelGroup> listGroupChannel = manage.GetAllChannelGroup();
            // After the IDs are rewritten, every channel group held by manage, not just the
            // changed one, has its associated signals recreated. The spare and substitute refresh
            // then runs once for all of them.
            for (int i = 0; i < listGroupChannel.Count; i++)
            {
                ChannelGroup cg = listGroupChannel[i];
                CreateChnAssicateSignal(cg);
            }

            //更新所有需要关联的备品替代通道
            InitAssicateRepairChnSignal();

            // The method has no failure path of its own, so the caller always gets true.
            return true;
        }

        /// <summary>
        /// 更改通道是否可用
        /// </summary>
        /// <param name="channel">通道</param>
        /// <param name="bUse">是否可用</param>
        public void ChangeChannelUsedFlag(HardChannel channel, bool bUse)
        {
            // Every signal built on this hardware channel gets the same use flag. The status
            // becomes HAVE_TEST_RESULT when enabled and CAN_NOT_TEST when disabled, so re-enabling
            // does not bring back any earlier status.
            List<Signal> listSignalChange = GetSignalsBaseHardChannel(channel);

            foreach (Signal signal in listSignalChange)
            {
                signal.SetSignalUse(bUse);

                if (bUse)
                {
                    signal.SetSignalStatus((int)SignalStatus.HAVE_TEST_RESULT);
                }
                else
                {
                    signal.SetSignalStatus((int)SignalStatus.CAN_NOT_TEST);
                }
            }
        }

        /// <summary>
        /// 每个通道组连接状态签改变（IP改变或连接断开）
        /// </summary>
        /// <param name="groupchannel"></param>
        public void ChannelGroupLinkChange(ChannelGroup groupchannel)
        {
            // A null group is ignored, and then neither the rebuild nor the spare and substitute
            // refresh runs.
            if (groupchannel == null)
            {
                return;
            }

            //重新创建算法信号
            CreateChnAssicateSignal(groupchannel);
   
            //更新所有需要关联的备品替代通道
            InitAssicateRepairChnSignal();

        }

        /// <summary>
        /// 清空数据和关联
        /// </summary>
        /// 
        public void ClearDataAndCutAssicate()
        {
            // Data is cleared before associations are cut. Both calls go to the Analysis
            // implementation through base, not to any override in this class.
            base.ClearData();
            base.ClearAssicate();
        }


        /// <summary>
        /// 刷新采样参数
        /// </summary>
        /// <param name="lstGroupChn"></param>
        public void ReGetSampleParam(List<ChannelGroup> lstGroupChn)
        {
            // The list must not be null, since Count is read straight away. An empty list returns
            // before InitAssicateRepairChnSignal, so the spare and substitute links are not
            // refreshed either.
            if (lstGroupChn.Count == 0)
            {
                return;
            }

            //重新创建需要关联通道的算法信号
            for (int i = 0; i < lstGroupChn.Count; i++)
            {
                // Only the groups passed in are rebuilt, unlike ChangeChannelGroupID, which
                // rebuilds every group held by the manager.
                ChannelGroup cg = lstGroupChn[i];
                CreateChnAssicateSignal(cg);
            }

            //更新所有需要关联的备品替代通道
            InitAssicateRepairChnSignal();
        }

        /// <summary>
        /// 当录制参数发生改变时重新初始化通道组
        /// </summary>
        /// <param name="groupchannel"></param>
        private void ReInitHardGroup(ChannelGroup groupchannel)
        {
            // The time group is re-initialised whenever it exists. Every other algorithm type is
            // re-initialised only when the channel group reports it holds that kind and a matching
            // group is found.
            TimeGroup timeGroup = FindGroup<TimeGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.Time);
            if (timeGroup != null)
            {
                timeGroup.InitHardGroup(groupchannel);
            }

            if (groupchannel.IsExistRennelia())
            {
                RenneliaGroup renneliaGroup = FindGroup<RenneliaGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.Rennelia);
                if (renneliaGroup != null)
                {
                    renneliaGroup.InitHardGroup(groupchannel);
                }

                //转速转扭矩后，扭矩采样数据不是原始的数据，由于在转换的时候有可能插值，类似于关键相一样
                if (groupchannel.IsExistRotateTorque())
                {
                    // Nested under the rennelia check, so torque groups fed by rotate channels are
                    // re-initialised only when the channel group also reports rennelia channels.
                    TorqueGroup torqueGroup = FindGroup<TorqueGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.Torque);
                    if(torqueGroup != null)
                    {
                        torqueGroup.InitHardGroup(groupchannel);
                    }
                }
            }

            if (groupchannel.IsExistSignalSource())
            {
                SignalSourceGroup sourceGroup = FindGroup<SignalSourceGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.SignalSource);
                if (sourceGroup != null)
                {
                    sourceGroup.InitHardGroup(groupchannel);
                }
            }

            if (groupchannel.IsExistForceSignal())
            {
                ForceSignalSourceGroup forcesignalGroup = FindGroup<ForceSignalSourceGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.ForceSignal);
                if (forcesignalGroup != null)
                {
                    forcesignalGroup.InitHardGroup(groupchannel);
                }
            }

            if (groupchannel.IsExistGPS())
            {
                GPSGroup gpsGroup = FindGroup<GPSGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.GPS);
                if (gpsGroup != null)
                {
                    gpsGroup.InitHardGroup(groupchannel);
                }
            }

            if (groupchannel.IsExistCAN())
            {
                // CAN can have several groups per channel group, so every group returned is
                // re-initialised. An empty list does nothing.
                List<CANGroup> cangrouplist = FindCANGroup(groupchannel);
                for (int j = 0; j < cangrouplist.Count; j++)
                {
                    cangrouplist[j].InitHardGroup(groupchannel);
                }
            }

            if (groupchannel.IsExistFlexray())
            {
                // FlexRay is handled like CAN: each group found for the channel group is
                // re-initialised in turn.
                List<FlexRayGroup> flexraygrouplist = FindFlexrayGroup(groupchannel);
                for (int j = 0; j < flexraygrouplist.Count; j++)
                {
                    FlexRayGroup flexraygroup = flexraygrouplist[j];
                    flexraygroup.InitHardGroup(groupchannel);
                }
            }

            if (groupchannel.IsExistPlus())
            {
                // The counter group is re-initialised first. Pulse channels switched to speed or
                // torque are covered by the checks that follow.
                PulseCounterGroup pulseGroup = FindGroup<PulseCounterGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.PulseCount);
                if (pulseGroup != null)
                {
                    pulseGroup.InitHardGroup(groupchannel);
                }

                // Pulse channels switched to speed or torque live in the rennelia and torque groups,
                // so those are re-initialised here too. When a channel group has both rotate and
                // pulse tachos, the rennelia group can be initialised twice.
                if (groupchannel.IsExistPulseRotate())
                {
                    RenneliaGroup renneliaGroup = FindGroup<RenneliaGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.Rennelia);
                    if (renneliaGroup != null)
                    {
                        renneliaGroup.InitHardGroup(groupchannel);
                    }
                }

                if (groupchannel.IsExistPulseTorque())
                {
                    TorqueGroup torqueGroup = FindGroup<TorqueGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.Torque);
                    if (torqueGroup != null)
                    {
                        torqueGroup.InitHardGroup(groupchannel);
                    }
                }
            }

            if (groupchannel.IsExistIO())
            {
                // A single IO group is re-initialised here, while UpdateChannelInfo treats extra
                // I/O and analog I/O through separate algorithms.
                IOGroup ioGroup = FindGroup<IOGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.IO);
                if (ioGroup != null)
                {
                    ioGroup.InitHardGroup(groupchannel);
                }

            }

            if (groupchannel.IsExistVideo())
            {
                VideoGroup videoGroup = FindGroup<VideoGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.Video);
                if (videoGroup != null)
                {
                    videoGroup.InitHardGroup(groupchannel);
                }
            }

            if (groupchannel.IsExistAudio())
            {
                AudioGroup audioGroup = FindGroup<AudioGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.Audio);
                if (audioGroup != null)
                {
                    audioGroup.InitHardGroup(groupchannel);
                }
            }

            if (groupchannel.IsExistDHCOutDataChn())
            {
                // Each out-data kind has its own group type and algorithm type value, so the three
                // kinds are re-initialised independently.
                OutDataGroup outdataGroup = FindGroup<OutDataGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.OutData);
                if (outdataGroup != null)
                {
                    outdataGroup.InitHardGroup(groupchannel);
                }
            }

            if (groupchannel.IsExistValrolorOutDataChn())
            {
                ValrolorOutDataGroup outdataGroup = FindGroup<ValrolorOutDataGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.ValrolorOutData);
                if (outdataGroup != null)
                {
                    outdataGroup.InitHardGroup(groupchannel);
                }
            }

            if (groupchannel.IsExistNIOutDataChn())
            {
                NIOutDataGroup outdataGroup = FindGroup<NIOutDataGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.NIOutData);
                if (outdataGroup != null)
                {
                    outdataGroup.InitHardGroup(groupchannel);
                }
            }

            if (groupchannel.IsExistDigital())
            {
                DigitalGroup digitalGroup = FindGroup<DigitalGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.Digital);
                if (digitalGroup != null)
                {
                    digitalGroup.InitHardGroup(groupchannel);
                }
            }

            if (groupchannel.IsExistWiFiChn())
            {
                WiFiGroup wifiGroup = FindGroup<WiFiGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.WiFi);
                if (wifiGroup != null)
                {
                    wifiGroup.InitHardGroup(groupchannel);
                }
            }

            if (groupchannel.IsExistMICChn())
            {
                MICGroup micGroup = FindGroup<MICGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.MIC);
                if (micGroup != null)
                {
                    micGroup.InitHardGroup(groupchannel);
                }
            }

             if(groupchannel.IsExist1553Chn())
            {
                // Mirrors the UpdateChannelInfo handling of 1553 channels, which only checks that
                // this group exists.
                PCI1553Group pci1553Group = FindGroup<PCI1553Group>(groupchannel, (int)DataConvert.DHAlgorithmType.PCI1553);
                if (pci1553Group != null)
                {
                    pci1553Group.InitHardGroup(groupchannel);
                }
            }

             if (groupchannel.IsExistValrolorIOChn())//Moog输入输出通道
             {
                 ValrolorIOGroup valrolorIOGroup = FindGroup<ValrolorIOGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.ValrolorIO);
                 if (valrolorIOGroup != null)
                 {
                     valrolorIOGroup.InitHardGroup(groupchannel);
                 }
             }
            if(groupchannel.IsExistOutStatChn())
            {
                OutStatGroup outstatgroup = FindGroup<OutStatGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.OutStat);
                if (outstatgroup != null)
                {
                    outstatgroup.InitHardGroup(groupchannel);
                }
            }
             if(groupchannel.IsExist422Chn())
            {
                // RS422 groups are re-initialised as a whole here. The per-channel delete and
                // recreate happens in UpdateChannelInfo.
                RS422Group rs422group = FindGroup<RS422Group>(groupchannel, (int)DataConvert.DHAlgorithmType.RS422);
                if (rs422group != null)
                {
                    rs422group.InitHardGroup(groupchannel);
                }
            }

             if (groupchannel.IsExistPWMChn())
             {
                 // Last in the sequence. The group re-inits are independent, so their order only
                 // matters if InitHardGroup calls share state not shown here.
                 PWMGroup pwmGroup = FindGroup<PWMGroup>(groupchannel, (int)DataConvert.DHAlgorithmType.PWM);
                 if (pwmGroup != null)
                 {
                     pwmGroup.InitHardGroup(groupchannel);
                 }
             }
        }

        /// <summary>
        /// 更新文件头中各信号名称等信息（如传感器变化，需要保存新的信号名称等信息）
        /// </summary>
        public void UpdateFileHeaderInfo()
        {
             // Each HardWareGroup in m_Groups saves its file header with SAVEFILE_TYPE_CALCDATA,
             // in list order. Entries that are not HardWareGroup are skipped.
             for (int i = 0; i < m_Groups.Count; i++)
             {
                 HardWareGroup group = m_Groups[i] as HardWareGroup;

                 if (group != null)
                 {
                     group.SaveFileHeader((int)SaveType.SAVEFILE_TYPE_CALCDATA);
                 }

             }
        }


    }

}
