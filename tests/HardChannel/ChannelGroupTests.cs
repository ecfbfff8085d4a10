using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using Channel;
using Xunit;

namespace Tests.HardChannelTests
{
    public class ChannelGroupTests
    {
        internal static ChannelGroup MakeGroup(string ip, int groupID, params CHANNEL_STYLE[] styles)
        {
            ChannelGroup group = new ChannelGroup();
            group.IP = ip;
            group.GroupID = groupID;
            for (int i = 0; i < styles.Length; i++)
            {
                HardChannel channel = new HardChannel();
                channel.m_strMachineIP = ip;
                channel.m_nChannelGroupID = groupID;
                channel.m_nChannelStyle = (int)styles[i];
                channel.m_nChannelID = i;
                channel.m_nMacChnID = i;
                channel.m_cMeaName = "ch" + i;
                channel.m_bChanUsedFlag = true;
                group.AddChannel(channel);
            }
            return group;
        }

        [Fact]
        public void GroupsAndChannelsSurviveTheXmlOfTheManager()
        {
            GroupChannelManage manage = new GroupChannelManage();
            ChannelGroup group = MakeGroup("10.0.0.5", 3, CHANNEL_STYLE.ANALOG_CHANNEL_STYLE, CHANNEL_STYLE.CAN_CHANNEL_STYLE);
            group.GetSampleParam().SetSampleFreq(5120);
            manage.GetAllChannelGroup().Add(group);
            string xml = manage.ConvertAllChannelGroupToXML();

            GroupChannelManage loaded = new GroupChannelManage();
            Assert.True(loaded.LoadAndCreateChannelGroup(xml, false, false));
            ChannelGroup read;
            Assert.True(loaded.GetGroupChannel(3, "10.0.0.5", out read));
            Assert.Equal(5120f, read.GetSampleFrequency());
            Assert.Equal(2, read.GetChannelCount());
            Assert.True(read.IsExistCAN());
            Assert.False(read.IsExistGPS());

            ChannelGroup found;
            HardChannel channel;
            Channel_Key key = new Channel_Key { m_strIP = "10.0.0.5", m_nChannelGroupID = 3, m_nChannelID = 1,
                m_nChannelStyle = (int)CHANNEL_STYLE.CAN_CHANNEL_STYLE };
            Assert.True(loaded.GetChannel(key, out found, out channel));
            Assert.Equal("ch1", channel.m_cMeaName);
        }

        [Fact]
        public void BinaryRecordsLoadEachGroup()
        {
            List<byte> buffer = new List<byte>(BitConverter.GetBytes((short)2));
            foreach (ChannelGroup group in new[] { MakeGroup("10.0.0.6", 1, CHANNEL_STYLE.ANALOG_CHANNEL_STYLE),
                MakeGroup("10.0.0.5", 2, CHANNEL_STYLE.GPS_CHANNEL_STYLE) })
            {
                byte[] record = group.ToBinary();
                buffer.AddRange(BitConverter.GetBytes(record.Length));
                buffer.AddRange(record);
            }
            IntPtr point = Marshal.AllocHGlobal(buffer.Count);
            try
            {
                Marshal.Copy(buffer.ToArray(), 0, point, buffer.Count);
                GroupChannelManage manage = new GroupChannelManage();
                Assert.True(manage.LoadAndCreateChannelGroupFromBinary(point, buffer.Count, false, false));
                List<ChannelGroup> groups = manage.GetAllChannelGroup();
                Assert.Equal(2, groups.Count);
                // groups are sorted by IP after loading
                Assert.Equal("10.0.0.5", groups[0].GetMachineIP());
                Assert.True(groups[0].IsExistGPS());
            }
            finally
            {
                Marshal.FreeHGlobal(point);
            }
        }

        [Fact]
        public void RenumberingAGroupMovesItsChannelsAndTheRepairLinks()
        {
            GroupChannelManage manage = new GroupChannelManage();
            ChannelGroup source = MakeGroup("10.0.0.5", 1, CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            ChannelGroup other = MakeGroup("10.0.0.6", 2, CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            other.GetAllChannel()[0].m_nRepairChannelGroupID = 1;
            manage.GetAllChannelGroup().AddRange(new[] { source, other });

            manage.ChangeChannelGroupID(1, "10.0.0.5", 7);

            Assert.Equal(7, source.GetChannelGroupID());
            Assert.Equal(7, source.GetAllChannel()[0].m_nChannelGroupID);
            Assert.Equal(7, other.GetAllChannel()[0].m_nRepairChannelGroupID);
        }

        [Fact]
        public void SameGroupComparesIDsOnlyForALocalSource()
        {
            Assert.True(GroupChannelManage.IsSameGroup(1, "", 1, "127.0.0.1"));
            Assert.False(GroupChannelManage.IsSameGroup(2, "", 1, "127.0.0.1"));
            Assert.True(GroupChannelManage.IsSameGroup(2, "10.0.0.5", 1, "10.0.0.5"));
            Assert.False(GroupChannelManage.IsSameGroup(1, "10.0.0.6", 1, "10.0.0.5"));
        }

        // Saved parameters (ParamOperator.SaveParam) reloaded into the groups the program holds
        // (LoadParam): two groups on the local machine each get their own channels back.
        [Fact]
        public void ReloadedParametersGoToTheGroupWithTheirID()
        {
            GroupChannelManage saved = new GroupChannelManage();
            ChannelGroup first = MakeGroup("127.0.0.1", 1, CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            ChannelGroup second = MakeGroup("127.0.0.1", 2, CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            first.GetAllChannel()[0].m_cMeaName = "A";
            second.GetAllChannel()[0].m_cMeaName = "B";
            saved.GetAllChannelGroup().AddRange(new[] { first, second });
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("GroupChannelManage");
            saved.Save(node);

            GroupChannelManage online = new GroupChannelManage();
            online.GetAllChannelGroup().AddRange(new[] { MakeGroup("127.0.0.1", 1, CHANNEL_STYLE.ANALOG_CHANNEL_STYLE),
                MakeGroup("127.0.0.1", 2, CHANNEL_STYLE.ANALOG_CHANNEL_STYLE) });
            online.LoadGroupChannel(node);

            ChannelGroup group;
            Assert.True(online.GetGroupChannel(1, "127.0.0.1", out group));
            Assert.Equal("A", group.GetAllChannel()[0].m_cMeaName);
            Assert.True(online.GetGroupChannel(2, "127.0.0.1", out group));
            Assert.Equal("B", group.GetAllChannel()[0].m_cMeaName);
        }

        [Fact]
        public void OnlyLinkedGroupsGiveChannels()
        {
            GroupChannelManage manage = new GroupChannelManage();
            ChannelGroup linked = MakeGroup("10.0.0.9", 1, CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            ChannelGroup unlinked = MakeGroup("10.0.0.5", 2, CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            linked.ChangeLink(true);
            manage.GetAllChannelGroup().AddRange(new[] { linked, unlinked });

            List<HardChannel> channels = manage.GetAllChannel();
            Assert.Single(channels);
            Assert.Equal("10.0.0.9", channels[0].m_strMachineIP);
        }

        [Fact]
        public void ValrolorChannelTriggersBecomeStartConditions()
        {
            ChannelGroup group = MakeGroup("10.0.0.5", 1, CHANNEL_STYLE.VALROLOR_IO_STYLE, CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            foreach (HardChannel channel in group.GetAllChannel())
            {
                channel.m_TrigInfo.m_bTrigger = true;
                channel.m_TrigInfo.m_fltTriggerLevel = 2.5f;
            }
            GroupChannelManage manage = new GroupChannelManage();
            manage.GetAllChannelGroup().Add(group);
            string xml = manage.ConvertAllChannelGroupToXML();

            GroupChannelManage loaded = new GroupChannelManage();
            Assert.True(loaded.LoadAndCreateChannelGroup(xml, true, false));
            // only the Valrolor-type channel counts; it goes to both lists
            StartStoreParam start = loaded.m_SoftSampleParam.m_StartStoreParam;
            Assert.Single(start.m_lstSignalTrig);
            Assert.Equal(GeneralSignalType.VALROLOR, start.m_lstSignalTrig[0].m_SignalType);
            Assert.Equal(2.5f, start.m_lstSignalTrig[0].m_fltTriggerLevel);
            Assert.Single(start.m_ValrolorTrigCondition.m_TrigCondition);
            Assert.NotSame(start.m_lstSignalTrig[0], start.m_ValrolorTrigCondition.m_TrigCondition[0]);
        }
    }
}
