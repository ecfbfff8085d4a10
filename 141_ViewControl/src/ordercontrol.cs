/*
 * Hosts an OrderTable as the content of a chart control and ties it to the rest of the view.
 * InitParam gives the table to the order chat and passes it the controller and project, while
 * GetYellowPos and GetInstantIndex read the cursor and time range from the preview. CloseChat
 * disposes the table after the base close.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Display;
using Common;
using Algorithm;

namespace ViewControl
{
    public class OrderControl : WpfControl
    {
        private OrderTable m_OrderTable;

        public OrderControl()
            : base()
        {
            m_OrderTable = new OrderTable();
            m_OrderTable.HorizontalAlignment = HorizontalAlignment.Stretch;
            Content = m_OrderTable;
        }

        /// <summary>
        /// Needs the base control's chat, controller and project in place; the chat is cast to
        /// OrderChat, which receives the table.
        /// </summary>
        public void InitParam()
        {
            Chat chat = base.GetChat();
            if (chat != null)
            {
                (chat as OrderChat).SetParam(m_OrderTable);
            }

            m_OrderTable.SetParam(m_MainController, m_Project);
        }

        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            DelOrAndLine(signainfo);
        }

        #region 阶比表格

        /// <summary>
        /// Returns 0 when there is no preview.
        /// </summary>
        public double GetYellowPos()
        {
            double yellowlinepos = 0;
            if (m_DataPreView != null)
            {
                yellowlinepos = m_DataPreView.GetYellowLinePos();
            }
            return yellowlinepos;
        }

        /// <summary>
        /// All three outputs stay 0 when there is no preview.
        /// </summary>
        public void GetInstantIndex(out int index, out double begin, out double end)
        {
            index = 0;
            begin = 0;
            end = 0;
            if (m_DataPreView != null)
            {
                PreviewInfo info = m_DataPreView.GetTimeArea();

                index = info.InstantIndex;
                begin = info.StartTime;
                end = info.EndTime;
            }
        }

        public void SetStyleParam(StyleParamter obj)
        {
            if (m_OrderTable != null)
            {
                m_OrderTable.SetStyleParam(obj.Clone());
            }
        }

        /// <summary>
        /// The table is disposed after the base close, releasing its row handlers and clearing the
        /// grid.
        /// </summary>
        public override void CloseChat()
        {
            base.CloseChat();
            if (m_OrderTable != null)
            {
                m_OrderTable.Dispose();
            }
        }
        

        #endregion
    }
}
