using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Algorithm;
using Display;
using ProjectChat;
using Xunit;

namespace Tests.CommonProjectChatTests
{
    /// <summary>
    /// A chart made by DisplayFacade in project mode during a sampling run, with a project model joined to it.
    /// </summary>
    internal static class ProjectChart
    {
        public static Chat Create(Panel panel)
        {
            Chat chat = (Chat)new DisplayFacade().CreateCommonChat(panel.Handle, new Rectangle(0, 0, panel.Width, panel.Height));
            chat.m_Parent = panel;
            // the host gives each chart its style
            Font font = SystemFonts.DefaultFont;
            chat.SetStyleParam(new StyleParamter { FontTitle = font, FontXAxis = font, FontYAxis = font, FontChannel = font,
                FontInfoTitle = font, FontInfo = font, FontNote = font });
            chat.m_bProjectChat = true;
            chat.m_bSampling = true;
            return chat;
        }

        /// <summary>
        /// What ProjectGroup.SetChat and AddSignal do with the model's algorithm and panel when the chart adds a
        /// line. The group itself does not load under Mono: it holds a WPF ProjectParamControl.
        /// </summary>
        public static void JoinAsTheGroupDoes(Chat chat, DHAlgorithm alg, ProjectViewControl view)
        {
            view.SetStyle(chat.GetSytleParam());
            chat.EventAddOutSignal += (s, e) =>
            {
                foreach (Signal des in alg.LinkSignal(e.datachangesignal))
                    des.EventDataChanged += view.UpdateDataSource;
                view.SetStyle(chat.GetSytleParam());
            };
        }

        /// <summary>Adds a line of a sampled 4 ± 1 sine, 100 Hz, one period every 100 samples.</summary>
        public static void AddSineLine(Chat chat)
        {
            Signal sine = new Signal();
            sine.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            sine.SetSampleFreq(100f);
            sine.SetSampleMode(0, false);
            sine.SetMaxScreenSize(1001);
            sine.SetMaxMinCoordValue(6, 0);
            sine.ChangeSignalName("S1");
            sine.Reset();
            float[] y = new float[1000];
            for (int i = 0; i < y.Length; i++) y[i] = 4f + (float)Math.Sin(i * Math.PI / 50);
            sine.SaveSerialDataToBuffer(0, 0, y.Length, y, 0, null, 0, true);

            LineAgent agent = new LineAgent();
            agent.m_YSignal = sine;
            agent.setPositionInfo(false, 0, 0, 10, 0);
            AddLineInfo info;
            Assert.True(agent.GetLineCondition(out info), "line condition");
            Command cmd = new Command(OPERATE_ID.OPERATE_ADD_LINE);
            cmd.m_wParam = info;
            Assert.True(chat.ReceiveOperateID(cmd), "add line");
        }

        /// <summary>The values the panel shows, by row.</summary>
        public static List<string> Shown(ProjectViewControl view)
        {
            Dictionary<string, DisplayInfo> rows = (Dictionary<string, DisplayInfo>)typeof(DisplayResultControl)
                .GetField("contentInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
            List<string> shown = new List<string>();
            foreach (DisplayInfo row in rows.Values)
                if (row.valueInfo != null) shown.Add(row.valueInfo);
            return shown;
        }
    }
}
