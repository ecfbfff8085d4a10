/*
 * Adds two vectors given as a magnitude and an angle in degrees. Also defines a balancer chart
 * that paints only its background, remembers the signal and run serial number chosen by an operate
 * command, and returns that pair when queried. Closing, sample preparation and style changes are
 * passed to the shared BalanceHelper.BalancerGroup or to the main panel of a parent
 * BalancetControl, and each step is skipped when that group or parent is absent. Most mouse,
 * keyboard and layout hooks are empty or return false.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Display;
using Algorithm;

//平衡旋转器
namespace ViewControl
{

    /// <summary>
    ///滑冰运动员算法
    /// </summary>
    public class SLAlgorithm
    {
        /// <summary>
        ///滑冰计算
        /// </summary>
        /// <param name="s1"></param>
        /// <param name="d1"></param>
        /// <param name="s2"></param>
        /// <param name="d2"></param>
        /// <param name="s"></param>
        /// <param name="d"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Cal(float s1, float d1, float s2, float d2, ref float s, ref float d)
        {
            float a, b;
            double c;

            c = Math.PI;

            a = 0.0F;
            b = 0.0F;

            // Degrees become radians because Math.Cos and Math.Sin expect radians; d1 and d2 are
            // value parameters, so the caller's angles are left unchanged.
            d1 = d1 * (float)(c / 180);
            d2 = d2 * (float)(c / 180);

            // a and b are the summed x and y parts of both vectors. Example: s1=1, d1=0, s2=1,
            // d2=90 gives a≈1 and b=1, so s≈1.414 and d=45.
            a = a + s1 * (float)Math.Cos(d1) + s2 * (float)Math.Cos(d2);
            b = b + s1 * (float)Math.Sin(d1) + s2 * (float)Math.Sin(d2);
            s = (float)Math.Sqrt(a * a + b * b);
            // A near-zero sum, such as equal magnitudes at 0 and 180 degrees, has no direction, so
            // the angle is set to 0 before any division by a tiny s.
            if (s < 0.000001)
            {
                d = 0;
                return;
            }
            // Acos only yields 0 to 180 degrees, so the sign of b is used to select the lower
            // half-plane.
            d = (float)Math.Acos(a / s);
            if (b < 0)
            {
                d = -d;
            }
            d = d * (float)(180 / c);
            // Negative angles are shifted into 0 to 360; with unit magnitudes at 0 and 270
            // degrees, -45 becomes 315.
            if (d < 0)
            {
                d = d + 360;
            }
        }
    }

    /// <summary>
    /// 平衡旋转图类，平衡旋转图表中的绘图和查询的功能
    /// </summary>
    class BalancerChat : Chat
    {
        /// <summary>
        /// Both fields are set together by ReceiveOperateID and read by Query; until a signal
        /// arrives they hold an empty string and null.
        /// </summary>
        string m_strRunserialNum = "";
        Signal m_selSignal = null;

        /// <summary>
        /// 绘图
        /// </summary>
        public override void DrawAllLine(Graphics graph)
        {
            // Only the panel colour of the current style is painted; no lines are drawn.
            graph.Clear(m_CurrentStyle.ClrChartPanel);
        }

        /// <summary>
        /// 查询命令，如果有新的查询命令，可在主体程序中重载该函数
        /// </summary>
        public override bool Query(QueryCommand cmd)
        {
            switch (cmd.m_OperateID)
            {
                case OperatorID.GetKeepCpxSignalInfo:
                    {
                        // Returns a one-element list that describes the stored signal and its run
                        // serial number; if no signal has been received, m_selSignal is still null
                        // here.
                        cmd.m_wParam = new List<SignalInfo>()
                        {
                            new SignalInfo(m_selSignal)
                            {
                                RunSerialNumber = m_strRunserialNum
                            },
                        };
                    }
                    break;

                case OperatorID.SignalIsCpxSignal:
                    {
                        // This chart reports true for every query of this kind.
                        cmd.m_wParam = true;
                    }
                    break;
            }

            // True is returned for every command ID, whether or not it was handled.
            return true;
        }

        public override bool ReceiveOperateID(Command cmd)
        {
            // Only commands with ID 3 whose wParam is a Signal change the selection; all other
            // commands are ignored but still return true.
            if (cmd.m_OperateID != 3)
                return true;

            if (!(cmd.m_wParam is Signal))
                return true;

            m_selSignal = (Signal)cmd.m_wParam;
            // The cast requires lParam to be a string or null; any other type throws
            // InvalidCastException.
            m_strRunserialNum = (string)cmd.m_lParam;

            return true;
        }
        /// <summary>
        /// 通过Balancer类中删除算法的函数，来删除指定的算法
        /// </summary>
        public override void CloseChat()
        {
            // Nothing is deleted unless there is a BalancetControl parent, its algorithm name is
            // non-empty, and a balancer group exists.
            BalancetControl balance = this.m_Parent as BalancetControl;
            if (balance != null)
            {
                if (!string.IsNullOrEmpty(balance.m_MainPanel.AlgName))
                {
                    if (BalanceHelper.BalancerGroup != null)
                        BalanceHelper.BalancerGroup.DeleteOrderAlgorithm(balance.m_MainPanel.AlgName);
                }
            }
        }

        /// <summary>
        /// 此函数位于数据检索之后由系统自动调用
        /// </summary>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            if (BalanceHelper.BalancerGroup != null)
            {
                // A new Sample_Info is built with a fixed 65536-byte mapping size; only the
                // keep-sample flag is copied from the incoming info.
                Sample_Info operateinfo = new Sample_Info();
                operateinfo.m_NumberOfBytesToMap = 65536;
                operateinfo.m_IsKeepSample = sampleinfo.m_IsKeepSample;

                BalanceHelper.BalancerGroup.PrepareSample(operateinfo);
            }

            return true;
        }

        /// <summary>
        /// 保存布局文件
        /// </summary>
        public override void SaveLayOut(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData = false, bool bWordSave = false)
        {
        }

        /// <summary>
        /// 布局文件，重载即可
        /// </summary>
        public override void LoadLayOut(XmlNode chatnode, IFindSignal findSignal = null, ISignalInfoQuery siQuery = null)
        {
        }

        /// <summary>
        ///保存Word之前最后的存储数据 
        /// </summary>
        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        /// <summary>
        ///重载存储数据
        /// </summary>
        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        /// <summary>
        ///按键
        /// </summary>
        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        ///按键起来
        /// </summary>
        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        ///左键双击
        /// </summary>
        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        ///左键点下
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            // Left-button press is the only input handler in this class that returns true.
            return true;
        }

        /// <summary>
        ///左键起来
        /// </summary>
        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        ///鼠标移动
        /// </summary>
        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        ///鼠标滚轮
        /// </summary>
        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        ///右键点下
        /// </summary>
        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        ///右键起来
        /// </summary>
        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// 命令的异步线程处理
        /// </summary>
        /// <param name="cmd"></param>
        public override void SyncReceiveOperateID(Command cmd)
        {

        }

        /// <summary>
        /// 设置显示的样式
        /// </summary>
        public override void SetStyleParam(StyleParamter param)
        {
            // The base call runs first so that m_CurrentStyle holds the new style before the main
            // panel is restyled from it.
            base.SetStyleParam(param);
            BalancetControl balance = this.m_Parent as BalancetControl;
            if (balance != null)
            {
                balance.m_MainPanel.ResetStyle(m_CurrentStyle);
            }
        }

        /// <summary>
        /// 重置显示元素的颜色
        /// </summary>
        public override void ReSetStyleParam()
        {
            // This uses the same order as SetStyleParam: the base reset updates m_CurrentStyle,
            // and then the main panel is refreshed from it.
            base.ReSetStyleParam();
            BalancetControl balance = this.m_Parent as BalancetControl;
            if (balance != null)
            {
                balance.m_MainPanel.ResetStyle(m_CurrentStyle);
            }
        }
    };
}
