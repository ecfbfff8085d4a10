/*
 * Builds a CalFzList for a line only when the line's condition allows it. The new list is then
 * loaded with the line's information, its coordinate data and the condition's m_nFz value.
 * CreateModel makes all the decisions, and CreateCalFzList only allocates the empty instance.
 */
namespace Display
{
    /// <summary>
    /// 解释：
    /// 名称：ICreateCalFzList_Builder
    /// 接口说明：电压等线计算工具生成接口。
    /// Time:2012年12月11日
    /// </summary>
    public class CreateCalFzList_Common_Builder : ICreateCalFzList_Type_Builder
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CreateCalFzList_Common_Builder()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override CalFzList CreateModel(BaseLineController line)
        {
            Condition con = line.GetCondition();
            bool b = con.m_bFzList;
            bool bActive = con.m_bActiveLine;
            bool b2 = m_MiddleData.m_bLineDetach;
            CalFzList calPaintFz = null;

            // A list is made only when m_bFzList is set, and then either
            // m_MiddleData.m_bLineDetach or the line's m_bActiveLine must also be true. If
            // m_bFzList is false, or both of the others are false, the method returns null.
            if (b)
            {
                if (b2)
                {
                    calPaintFz = CreateCalFzList(line);
                }
                else
                {
                    if (bActive)
                    {
                        calPaintFz = CreateCalFzList(line);
                    }
                }
            }

            //定位线
            if (calPaintFz != null)
            {
                // This block is skipped when no list was made, so a null result carries none of
                // the line's data.
                calPaintFz.m_Information = line.GetInformation();
                calPaintFz.m_LineCoordData = line.GetLineCoordData();
                calPaintFz.SetFz(con.m_nFz);
            }

            return calPaintFz;
        }

        /// <summary>
        /// Ignores line and returns a default CalFzList, to which CreateModel attaches the line
        /// data afterwards.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private CalFzList CreateCalFzList(BaseLineController line)
        {
            CalFzList calPaintFz = new CalFzList();
            return calPaintFz;
        }
    }
}
