using System.Collections.Generic;
using Channel;
using Xunit;

namespace Tests.HardChannelTests
{
    public class ChannelKeyTests
    {
        private static HardChannel MakeChannel(string ip, int group, int id)
        {
            HardChannel channel = new HardChannel();
            channel.m_strMachineIP = ip;
            channel.m_nChannelGroupID = group;
            channel.m_nChannelID = id;
            channel.m_nMachineID = 1;
            channel.m_nMacChnID = id;
            return channel;
        }

        [Fact]
        public void KeysSurviveTheXmlExchange()
        {
            Channel_Key key = new Channel_Key(MakeChannel("10.0.0.5", 2, 7));
            key.m_fltCoief1 = 1.5f;
            string xml = Channel_Key.ConvertToXML(new List<Channel_Key> { key });

            List<Channel_Key> keys;
            Assert.True(Channel_Key.ConvertXMLToC(xml, out keys));
            Assert.Single(keys);
            Assert.True(keys[0].IsSame(key));
            Assert.Equal(1.5f, keys[0].m_fltCoief1);
            Assert.True(keys[0].IsTheSameChannel(MakeChannel("10.0.0.5", 2, 7)));
            Assert.False(keys[0].IsTheSameChannel(MakeChannel("10.0.0.5", 2, 8)));

            Assert.False(Channel_Key.ConvertXMLToC("<Other/>", out keys));
            Assert.Empty(keys);
        }

        [Fact]
        public void IPSortComparesNumericPartsAndFallsBackToGroup()
        {
            Channel_Key a = new Channel_Key { m_strIP = "192.168.0.9", m_nChannelGroupID = 5 };
            Channel_Key b = new Channel_Key { m_strIP = "192.168.0.10", m_nChannelGroupID = 1 };
            List<Channel_Key> keys = new List<Channel_Key> { b, a };
            keys.Sort(Channel_Key.IPSort);
            Assert.Same(a, keys[0]);

            Channel_Key noIP = new Channel_Key { m_strIP = "", m_nChannelGroupID = 9 };
            Assert.Equal(1, Channel_Key.IPSort(noIP, b));
        }

        [Fact]
        public void KeyValueWritesOnlyChangedValuesAndReadsThemBack()
        {
            Channel_Key_Value value = new Channel_Key_Value(MakeChannel("10.0.0.5", 2, 7));
            value.m_fltValue = 12.5;
            value.m_strInfo = "free";
            string xml = Channel_Key_Value.ConvertListToXML(new List<Channel_Key_Value> { value });
            Assert.DoesNotContain("<Status>", xml);

            List<Channel_Key_Value> values;
            Assert.True(Channel_Key_Value.ConvertXMLToString(xml, out values));
            Assert.Equal(1, values[0].m_bStatus);
            Assert.Equal(12.5, values[0].m_fltValue);
            Assert.Equal("free", values[0].m_strInfo);
            Assert.Equal(7, values[0].m_nChannelID);
            Assert.Equal("10.0.0.5", values[0].m_strIP);
        }

        [Fact]
        public void PastingCopiesOnlyParametersTheChannelHolds()
        {
            HardChannel source = MakeChannel("10.0.0.5", 1, 1);
            source.m_fltTransFactor = 2.5f;
            source.m_cDetail = "front axle";
            HardChannel target = MakeChannel("10.0.0.5", 1, 2);

            List<int> pasted = target.PasteParam(source, new List<int> {
                ParamShowDefine.SHOW_CHANNEL_SENSECOEF, ParamShowDefine.SHOW_CHANNEL_DESCRIPTION, ParamShowDefine.SHOW_STRAIN_POSION });

            Assert.Equal(new List<int> { ParamShowDefine.SHOW_CHANNEL_SENSECOEF, ParamShowDefine.SHOW_CHANNEL_DESCRIPTION }, pasted);
            Assert.Equal(2.5f, target.m_fltTransFactor);
            Assert.Equal("front axle", target.GetDetail());
            Assert.Equal(2, target.m_nChannelID);
        }
    }
}
