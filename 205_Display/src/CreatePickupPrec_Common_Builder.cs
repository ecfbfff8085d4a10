/*
 * Assembles a PickupPrec from one X pickup and one Y pickup, each chosen from the line's condition
 * and the builder's middle data. For X, a log axis gets PickupX_Log; otherwise a full-cycle-time Y
 * signal gets PickupX_Cyc, VA test mode gets PickupX_VA_Lin, and anything else gets PickupX_Lin.
 * For Y, a log axis gets PickupY_Log, VA test mode gets PickupY_VA_Lin, and a linear axis gets a
 * zero-scale variant when m_bShowZeroScale is set. Both pickups then receive the same information,
 * pixel position and scale before they are stored on the result.
 */
namespace Display
{
    using System;

    /// <summary>
    /// 解释：
    /// 名称：ICreatePickupPrec_Type_Builder
    /// 接口说明：数据采集工具接口。
    /// Time:2013年12月11日
    /// </summary>
    public unsafe class CreatePickupPrec_Common_Builder : ICreatePickupPrec_Type_Builder
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CreatePickupPrec_Common_Builder()
        {
        }

        /// <summary>
        /// 解释：创建拾取器方法。
        /// 参数：
        /// 	@line:线段对象。
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override PickupPrec CreateModel(BaseLineController line)
        {
            //获当前的采集工具
            PickupPrec ppReturn = new PickupPrec();
            // Both locals are assigned on every path because each switch below has a default
            // label, so the shared setup after the switches never sees null.
            PickupX x;
            PickupY yh;

            //////X坐标//////
            Condition con = line.GetCondition();
            AXIS_X_TYPE XType = con.m_nXType;
            AXIS_Y_TYPE YType = con.m_nYType;
            //基本信息定义
            switch (XType)
            {
                //笛卡儿坐标。
                //默认采集工具为：笛卡尔+线性
                case AXIS_X_TYPE.AXIS_XTYPE_LIN:
                default:
                    // The full-cycle-time signal test comes before the VA test, so a line that
                    // matches both gets the cycle pickup.
                    if (con.m_YSignalType == Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_FULLCYCLE_TIME)//射频信号
                    {
                        PickupX_Cyc cx = new PickupX_Cyc();
                        //循环坐标
                        cx.m_LineData = line.GetLineCoordData();
                        // Only PickupX_Cyc and PickupX_VA_Lin receive the middle data and extra
                        // line data here. PickupX_Lin and PickupX_Log get only the common fields
                        // set further down.
                        cx.m_MiddleData = this.m_MiddleData;
                        //条件
                        cx.m_Condition = con;
                        x = cx;
                    }
                    #region VA坐标
                    else if (MiddleData.m_bVATest)
                    {
                        PickupX_VA_Lin cx = new PickupX_VA_Lin();
                        cx.m_MiddleData = this.m_MiddleData;
                        cx.m_LineArea = line.GetLineArea();//区域
                        cx.m_CalXPels = line.GetCalXPels(); //X坐标计算
                        cx.m_OriginDataCondition = line.GetOriginDataCondition();  //源数据条件

                        x = cx;
                    }
                    #endregion
                    else
                    {
                        //X轴
                        x = new PickupX_Lin();
                    }
                    break;

                //对数坐标                    
                case AXIS_X_TYPE.AXIS_XTYPE_LOG:
                    //X轴
                    x = new PickupX_Log();
                    break;
            }

            //Y轴
            switch (YType)
            {
                //笛卡儿坐标。
                //默认采集工具为：笛卡尔+线性
                case AXIS_Y_TYPE.AXIS_YTYPE_LIN:
                default:

                    #region VA曲线
                    // VA mode takes precedence over the zero-scale setting, because
                    // m_bShowZeroScale is consulted only when VA testing is off.
                    if (MiddleData.m_bVATest)
                    {
                        //Y轴拾取
                        yh = new PickupY_VA_Lin();

                        // The cast exposes m_OriginDataCondition, and since yh already refers to
                        // the same object, the reassignment below changes nothing.
                        PickupY_VA_Lin cyh = (PickupY_VA_Lin)yh;
                        cyh.m_OriginDataCondition = line.GetOriginDataCondition();
                        yh = cyh;

                    }
                    else
                    {
                        if (m_MiddleData.m_bShowZeroScale)
                        {
                            yh = new PickupY_Lin_ZeroScale();
                        }
                        else
                        {
                            yh = new PickupY_Lin();
                        }
                    }
                    #endregion
                    break;

                //对数
                case AXIS_Y_TYPE.AXIS_YTYPE_LOG:
                    //Y轴拾取
                    yh = new PickupY_Log();
                    break;
            }

            //基本信息
            x.m_Information = line.GetInformation();
            // Information, pixel position and scale go to both pickups whichever types were
            // chosen, with the scale read again through GetCondition.
            x.m_PelsPosition = line.GetPelsPosition();
            x.m_Scale = line.GetCondition().m_Scale;
            yh.m_Information = line.GetInformation();
            yh.m_PelsPosition = line.GetPelsPosition();
            yh.m_Scale = line.GetCondition().m_Scale;

            ////////////返回///////////////////////
            ppReturn.m_PickupX = x;
            ppReturn.m_PickupY = yh;

            return ppReturn;
        }

    }
}
