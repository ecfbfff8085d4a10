/*
 * DrawGraph holds optional drawing components for one chart and forwards each paint step to
 * whichever are assigned, skipping null ones. Draw paints the base layers in order: background,
 * information buttons and legend, grid and border, then axes. Separate calls add the line, yellow
 * line, cursor, tracker values and marks. m_Condition flags choose optional pieces, m_LineArea and
 * m_PelsPosition give pixel geometry, and m_hWnd names the hosting window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Display
{
   public class DrawGraph
   {
      /// <summary>
      /// Display flags read by Draw, DrawCursor's siblings, ShowStatInfo and DrawEventMark; it must
      /// be assigned before those run with their components set.
      /// </summary>
      public Condition m_Condition;

      //画线区域
      public SingleLineArea m_LineArea;
      //X轴为点和Y轴之间距离
      public PelsPosition m_PelsPosition;
      //画图控件的handle
      public IntPtr m_hWnd;
      //网格
      public IDrawGrid m_DrawGrid;   
      //背景
      public IDrawBackGround m_DrawBackGround; 
      //标题 
      public DrawChatTitle_Base m_DrawTitle;
      //游标
      public IDrawLine m_DrawLine;

      public IDrawCoordinate m_DrawCoord;

      public IDrawCursor m_DrawCursor;     
      
      public IDrawEventMark m_DrawEventMark;

      public IDrawNoteMark m_DrawNotaMark;

      public IDrawYellowLine m_DrawYellowLine;

      public IDrawInformation m_DrawInformation;

      //绘制采样点（大于等于3倍采样显示采样点）
      public ShowSampleData m_ShowSampleData;

      public IDrawCursor GetDrawCursor()
      {
         return m_DrawCursor;
      }

      public IDrawCoordinate GetDrawCoordinate()
      {
         return m_DrawCoord;
      }

      //总调用函数
      public virtual bool Draw(Graphics graph)
      {
         //绘制背景
         if (m_DrawBackGround != null)
         {
            m_DrawBackGround.DrawBackGround(graph);
         }

         //绘制坐标信息
         if (m_DrawInformation != null)
         {
            m_DrawInformation.DrawLegend(graph);
            m_DrawInformation.DrawZoomIn(graph);
            m_DrawInformation.DrawZoomOut(graph);

            // Under the MiddleData.m_bVATest switch, ResetZoom and Fit are also drawn, between the
            // zoom buttons and the unit.
            if (MiddleData.m_bVATest)
            {
               m_DrawInformation.ResetZoom(graph);
               m_DrawInformation.Fit(graph);
            }

            m_DrawInformation.DrawUnit(graph);
            m_DrawInformation.DrawLineMoveBtn(graph);
            m_DrawInformation.DrawGuideLine(graph);
         }

         //绘制网格
         if( m_DrawGrid != null )
         {
            // Grid lines depend on m_bGrid, but the border is drawn whenever a grid component
            // exists.
            if( m_Condition.m_bGrid )
            {
               m_DrawGrid.DrawGrid(graph);
            }
            
            //绘制边框
            m_DrawGrid.DrawBorder(graph);
         }
         
         //绘制横纵坐标
         if( m_DrawCoord != null )
         {           
            m_DrawCoord.DrawCoordinate(graph);
         }
         
         return true;
      }

      public void DrawLineMoveBtn(Graphics g)
      {
         if(m_DrawInformation != null)
         {
            m_DrawInformation.DrawLineMoveBtn(g);
         }
      }

      //画折线
      public bool DrawLine(Graphics graph)
      {
         // The result is false whether or not a line was drawn.
         if( m_DrawLine != null )
         {
            m_DrawLine.DrawLine(graph);
         }
         return false;
      }

      public bool DrawYellowLine(Graphics g)
      {
         if( m_DrawYellowLine != null)
         {
            m_DrawYellowLine.DrawLine(g);
         }
         return false;
      }

      //画游标
      public bool DrawCursor(Graphics graph)
      {
         // Skipped while m_PelsPosition.m_bDirection is true; m_PelsPosition must be non-null
         // whenever a cursor component is set.
         if (m_DrawCursor != null && !m_PelsPosition.m_bDirection)
         {
             m_DrawCursor.DrawCursor(graph);
         }
         return false;
      }

      //绘制追踪剪头
      public bool DrawTracker(Graphics graph)
      {
         //画数值
         if (m_DrawInformation != null)
         {
             // Each value list appears only when its m_Condition flag is on; channel info at the
             // end is always drawn.
             if (m_Condition.m_bPeakList)
             {
                 m_DrawInformation.DrawPeakListTagAndValue(graph);
             }

             if (m_Condition.m_bFzList)
             {
                 m_DrawInformation.DrawFzListTagAndValue(graph);
             }

             if (m_Condition.m_bValleyList)
             {
                 m_DrawInformation.DrawValleyListTagAndValue(graph);
             }

             if (m_Condition.m_bStat)
             {
                 m_DrawInformation.DrawStatValue(graph);
             }

             // Cursor readouts need an active cursor type; CURSOR_TYPE_NONE hides them.
             if (m_Condition.m_Cursor.GetCursorType() != CURSOR_TYPE.CURSOR_TYPE_NONE)
             {
                 m_DrawInformation.DrawCursorValue(graph);
             }

             m_DrawInformation.DrawChInfoValue(graph);
         }
         return true;
      }
      //--------------------------------绘制统计区域-------------

      //更新统计区域
      public void ShowSampleData(Point[] aSamplePelsData)
      {
         if(m_ShowSampleData != null)
         {
            // Pixel points go with the window handle so the component can draw on that window.
            m_ShowSampleData.ShowData(m_hWnd, aSamplePelsData);
         }
      }

      public void ShowJumpData(PointF[] aJumpPelsData)
      {
         if (m_ShowSampleData != null)
         {
            m_ShowSampleData.ShowJumpData(m_hWnd, aJumpPelsData);
         }
      }

      //填充统计值
      public void ShowStatInfo()
      {
         // Nothing is painted here; the stat and cursor readout rectangles are invalidated so the
         // next paint redraws them.
         if (!m_Condition.m_bStat)
         {
            return;
         }

         int nSumTagNum = m_PelsPosition.m_vecStatValue.Count;//统计区域个数

         int nTagHeight = m_PelsPosition.m_nStatHeight;

         //统计区域
         int nLeftX = m_LineArea.m_SingleRect.Left + m_PelsPosition.m_ipStatDisValue.X;

         int nY = m_LineArea.m_SingleRect.Top + m_PelsPosition.m_ipStatDisValue.Y;

         int nRightX = nLeftX + m_PelsPosition.m_nStatWidth;//统计区域右边界X值

         // Height grows with the value count: 3 stat values of height 18 give 54; with none the
         // rectangle has zero height.
         int nHeight = nY + nTagHeight * nSumTagNum;

         // Example: area left 10 plus offset 5 gives x 15; top 20 plus offset 30 gives y 50; width
         // m_nStatWidth 80, so (15, 50, 80, 54).
         Rectangle rectStat = new Rectangle(nLeftX, nY, nRightX - nLeftX, nHeight - nY);

         //游标值的个数
         nSumTagNum = m_PelsPosition.m_vecCursorValue.Count;

         nTagHeight = m_PelsPosition.m_nTextHeight;

         //通道和X轴左边的距离
         nLeftX = m_LineArea.m_SingleRect.Left + m_PelsPosition.m_ipCursorDisValue.X;

         //通道的Y
         nY = m_LineArea.m_SingleRect.Top + m_PelsPosition.m_ipCursorDisValue.Y;

         nRightX = nLeftX + m_PelsPosition.m_nTextWidth;

         nHeight = nY + nTagHeight * nSumTagNum;

         Rectangle rectCursor = new Rectangle(nLeftX, nY, nRightX - nLeftX, nHeight - nY);

         Region regionToInvalidate = new Region(rectStat);
         regionToInvalidate.Union(rectCursor);
         // m_hWnd must belong to a WinForms control in this process, since Invalidate is called on
         // the result.
         Control control = Control.FromHandle(m_hWnd);

         control.Invalidate(regionToInvalidate);
      }
      //--------------------------------绘制统计区域-------------

      //画事件标记框，在控件上
      public void DrawEventMark(Graphics g)
      {
         bool bCreateGraphics = false;

         bool bControlInside = false;

         // With no Graphics given, one is made from the window handle and the component is told it
         // is not drawing inside the control; a null g with no handle takes the else branch.
         if (g == null && m_hWnd != IntPtr.Zero)
         {
            //通过控件句柄获得
            g = Graphics.FromHwnd(m_hWnd);

            bCreateGraphics = true;
         }
         else
         {
            bControlInside = true;
         }

         if (m_DrawEventMark != null && m_Condition.m_bShowEventMark)
         {
            m_DrawEventMark.DrawMark(g, bControlInside);
         }
 
         
         //通过句柄创建的GDI对象
         if (bCreateGraphics && g != null)
         {
             g.Dispose();
         }
      }

      //画便盖章
      public void DrawNoteMark(Graphics g)
      {
         // Unlike event marks, no m_Condition flag gates note marks.
         if (m_DrawNotaMark != null)
         {
            m_DrawNotaMark.DrawMark(g);
         }
      }
   }
}
