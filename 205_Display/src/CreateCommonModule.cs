using System;
using System.Collections.Generic;

namespace Display
{
    /// <summary>
    /// 一般曲线图的创建模块：按各类生成器(Builder)为每条线创建关联对象，
    /// 子类替换其中的生成器即可改变某一部分(如画线、拾取精度)
    /// </summary>
    public class CreateCommonModule : ICreateModule
    {
        #region 生成器
        protected ICreateMatchConditionBuilder m_MatchConditionBuilder = new CreateMatchCondition_Common();
        protected ICreateSampleDataProcessor_Builder m_SampleDataProcessorBuilder = new CreateSampleDataProcessor_Common_Builder();
        protected ICreateSingleLineDP_Builder m_SingleLineDPBuilder = new CreateSingleLineDP_Common_Builder();
        protected ICreateProcessZoom_Builder m_ProcessZoomBuilder = new CreateProcessZoom_Common_Builder();
        protected ICreateProcessZoomInOut_Builder m_ProcessZoomInOutBuilder = new CreateProcessZoomInOut_Common_Builder();
        protected ICreateProcessPosEdit_Builder m_ProcessPosEditBuilder = new CreateProcessPosEdit_Common_Builder();
        protected ICreateProcessCoordEdit_Builder m_ProcessCoordEditBuilder = new CreateProcessCoordEdit_Common_Builder();
        protected ICreateCalLineArea_Type_Builder m_CalLineAreaBuilder = new CreateCalLineArea_Common_Builder();

        protected ICreateCoordDataOffer_Type_Builder m_CoordDataOfferBuilder = new CreateCoordDataOffer_Common_Builder();
        protected ICreateCalDelta_Type_Builder m_CalDeltaBuilder = new CreateCalDelta_Common_Builder();
        protected ICreateCalCoordData_XType_Builder m_CalCoordDataXBuilder = new CreateCalCoordData_XCommon_Builder();
        protected ICreateCalCoordData_YType_Builder m_CalCoordDataYBuilder = new CreateCalCoordData_YCommon_Builder();

        protected ICreateCalInformation_Type_Builder m_CalInformationBuilder = new CreateCalInformation_Common_Builder();
        protected ICreateCalStatInfo_Type_Builder m_CalStatInfoBuilder = new CreateCalStatInfo_Common_Builder();
        protected ICreateCalPeakList_Type_Builder m_CalPeakListBuilder = new CreateCalPeakList_Common_Builder();
        protected ICreateCalFzList_Type_Builder m_CalFzListBuilder = new CreateCalFzList_Common_Builder();
        protected ICreateCalValleyList_Type_Builder m_CalValleyListBuilder = new CreateCalValleyList_Common_Builder();
        protected ICreateCalXCoordMinMax_Type_Builder m_CalXCoordMinMaxBuilder = new CreateCalXCoordMinMax_Common_Builder();
        protected ICreateCalYCoordMinMax_Type_Builder m_CalYCoordMinMaxBuilder = new CreateCalYCoordMinMax_Common_Builder();
        protected ICreateCalPrecisionLogX_Type_Builder m_CalPrecisionLogXBuilder = new CreateCalPrecisionLogX_Common_Builder();
        protected ICreateCalPrecisionLogY_Type_Builder m_CalPrecisionLogYBuilder = new CreateCalPrecisionLogY_Common_Builder();
        protected ICreateGetXUnit_Type_Builder m_GetXUnitBuilder = new CreateGetXUnit_Common_Builder();
        protected ICreateGetYUnit_Type_Builder m_GetYUnitBuilder = new CreateGetYUnit_Common_Builder();

        protected ICreatePelsDataOffer_Type_Builder m_PelsDataOfferBuilder = new CreatePelsDataOffer_Common_Builder();
        protected ICreateXYBaseLine_Builder m_XYBaseLineBuilder = new CreateXYBaseLine_Common_Builder();
        protected ICreateCalXPels_Type_Builder m_CalXPelsBuilder = new CreateCalXPels_Common_Builder();
        protected ICreateCalYPels_Type_Builder m_CalYPelsBuilder = new CreateCalYPels_Common_Builder();
        protected ICreateCalRatioX_Builder m_CalRatioXBuilder = new CreateCalRatioX_Common_Builder();
        protected ICreateCalRatioY_Builder m_CalRatioYBuilder = new CreateCalRatioY_Common_Builder();
        protected ICreateCalLinePels_Type_Builder m_CalLinePelsBuilder = new CreateCalLinePels_Common_Builder();
        protected ICreateCalCursorPels_Type_Builder m_CalCursorPelsBuilder = new CreateCalCursorPels_Common_Builder();
        protected ICreateCalPeakListPels_Type_Builder m_CalPeakListPelsBuilder = new CreateCalPeakListPels_Common_Builder();
        protected ICreateCalFzListPels_Type_Builder m_CalFzListPelsBuilder = new CreateCalFzListPels_Common_Builder();
        protected ICreateCalValleyListPels_Type_Builder m_CalValleyListPelsBuilder = new CreateCalValleyListPels_Common_Builder();
        protected ICreateCalEventMarkPels_Type_Builder m_CalEventMarkPelsBuilder = new CreateCalEventMarkPels_Common_Builder();
        protected ICreateCalNoteMarkPels_Type_Builder m_CalNoteMarkPelsBuilder = new CreateCalNoteMarkPels_Common_Builder();
        protected ICreateCalYellowLinePels_Type_Builder m_CalYellowLinePelsBuilder = new CreateCalYellowLinePels_Common_Builder();
        protected ICreateCalZoomInOutPels_Type_Builder m_CalZoomInOutPelsBuilder = new CreateCalZoomInOutPels_Common_Builder();
        protected ICreateCalZoomResetPels_Type_Builder m_CalZoomResetPelsBuilder = new CreateCalZoomResetPels_Common_Builder();
        protected ICreatePickupPrec_Type_Builder m_PickupPrecBuilder = new CreatePickupPrec_Common_Builder();
        protected ICalCoordScalePels_Builder m_CalCoordScalePelsBuilder = new CalCoordScalePels_Common_Builder();
        protected ICreateCalXScalePels_Type_Builder m_CalXScalePelsBuilder = new CreateCalXScalePels_Common_Builder();
        protected ICreateCalYScalePels_Type_Builder m_CalYScalePelsBuilder = new CreateCalYScalePels_Common_Builder();
        protected ICreateCalXGridPels_Type_Builder m_CalXGridPelsBuilder = new CreateCalXGridPels_Common_Builder();
        protected ICreateCalYGridPels_Type_Builder m_CalYGridPelsBuilder = new CreateCalYGridPels_Common_Builder();
        protected ICalCoordValuePels_Builder m_CalCoordValuePelsBuilder = new CalCoordValuePels_Common_Builder();
        protected ICreateCalXValuePels_Type_Builder m_CalXValuePelsBuilder = new CreateCalXValuePels_Common_Builder();
        protected ICreateCalYValuePels_Type_Builder m_CalYValuePelsBuilder = new CreateCalYValuePels_Common_Builder();
        protected ICreateGetStringValue_XCoordValue_Builder m_GetStringXCoordValueBuilder = new CreateGetStringValue_XCoordValue_Common_Builder();
        protected ICreateGetStringValue_YCoordValue_Builder m_GetStringYCoordValueBuilder = new CreateGetStringValue_YCoordValue_Common_Builder();
        protected ICreateCalUnitPels_Builder m_CalUnitPelsBuilder = new CreateCalUnitPels_Common_Builder();
        protected ICreateCalLineMoveImgPels_Builder m_CalLineMovePelsBuilder = new CreateCalLineMove_Common_Builder();
        protected ICreateGetCursorValue_Type_Builder m_GetCursorValueBuilder = new CreateGetCursorValue_Common_Builder();
        protected ICreateCalLegendPels_Type_Builder m_CalLegendPelsBuilder = new CreateCalLegendPels_Common_Builder();
        protected ICreateCalFitPels_Type_Builder m_CalFitPelsBuilder = new CreateCalFitPels_Common_Builder();
        protected ICreateCalStatPels_Type_Builder m_CalStatPelsBuilder = new CreateCalStatPels_Common_Builder();
        protected ICreateCalGuideLinePels_Type_Builder m_CalGuideLinePelsBuilder = new CreateCalGuideLinePels_Common_Builder();

        protected ICreateDrawGraph_Builder m_DrawGraphBuilder = new CreateDrawGraph_Common_Builder();
        protected ICreateDrawXGrid_Builder m_DrawXGridBuilder = new CreateDrawXGrid_Common_Builder();
        protected ICreateDrawYGrid_Builder m_DrawYGridBuilder = new CreateDrawYGrid_Common_Builder();
        protected IDrawBackGround_Builder m_DrawBackGroundBuilder = new DrawBackGround_Common_Builder();
        protected IDrawChatTitle_Builder m_DrawChatTitleBuilder = new DrawChatTitle_Common_Builder();
        protected ICreateDrawLine_Builder m_DrawLineBuilder = new CreateDrawLine_Common_Builder();
        protected ICreateDrawXCoordAxis_Builder m_DrawXCoordAxisBuilder = new CreateDrawXCoordAxis_Common_Builder();
        protected ICreateDrawYCoordAxis_Builder m_DrawYCoordAxisBuilder = new CreateDrawYCoordAxis_Common_Builder();
        protected ICreateDrawXCoordScale_Builder m_DrawXCoordScaleBuilder = new CreateDrawXCoordScale_Common_Builder();
        protected ICreateDrawYCoordScale_Builder m_DrawYCoordScaleBuilder = new CreateDrawYCoordScale_Common_Builder();
        protected ICreateDrawXCoordValue_Builder m_DrawXCoordValueBuilder = new CreateDrawXCoordValue_Common_Builder();
        protected ICreateDrawYCoordValue_Builder m_DrawYCoordValueBuilder = new CreateDrawYCoordValue_Common_Builder();
        protected ICreateDrawCursor_Builder m_DrawCursorBuilder = new CreateDrawCursor_Common_Builder();
        protected ICreateDrawEventMark_Builder m_DrawEventMarkBuilder = new CreateDrawEventMark_Common_Builder();
        protected ICreateDrawNoteMark_Builder m_DrawNoteMarkBuilder = new CreateDrawNoteMark_Common_Builder();
        protected ICreateDrawYellowLine_Builder m_DrawYellowLineBuilder = new CreateDrawYellowLine_Common_Builder();
        protected ICreateDrawInformation_Builder m_DrawInformationBuilder = new CreateDrawInformation_Common_Builder();
        protected ICreateShowSampleData_Builder m_ShowSampleDataBuilder = new CreateShowSampleData_Common_Builder();

        protected ICreateZoomEdit_Type_Builder m_ZoomEditBuilder = new CreateZoomEdit_Common_Builder();
        protected ICreateLineAreaMove_Builder m_LineAreaMoveBuilder = new CreateLineMove_Common_Builder();
        protected ICreateControlMoveRespond_Builder m_ControlMoveBuilder = new CreateControlMoveRespond_Common_Builder();
        protected ICreateCursorRespond_Type_Builder m_CursorRespondBuilder = new CreateCursorRespond_Common_Builder();
        protected ICreateShowEventMarkInfo_Type_Builder m_ShowEventMarkInfoBuilder = new CreateShowEventMarkInfo_Common_Builder();
        protected ICreateMenuRespond_Base_Type_Builder m_MenuRespondBuilder = new CreateMenuRespond_Base_Common_Builder();
        protected ICreateCoordMaxMinEdit_Type_Builder m_CoordMaxMinEditBuilder = new CreateCoordMaxMinEdit_Common_Builder();
        protected ICreateZoomInOut_Type_Builder m_ZoomInOutBuilder = new CreateZoomInOut_Common_Builder();
        protected ICreateFitChangeRespond_Type_Builder m_FitChangeRespondBuilder = new CreateFitChangeRespond_Common_Builder();
        protected ICreateCommonRespond_Base_Type_Builder m_CommonRespondBuilder = new CreateCommonRespond_Base_Common_Builder();
        protected ICreateNoteMarkRespond_Type_Builder m_NoteMarkRespondBuilder = new CreateNoteMarkRespond_Common_Builder();
        protected ICreateYellowLineRespond_Type_Builder m_YellowLineRespondBuilder = new CreateYellowLineRespond_Common_Builder();
        protected ICreateControlMaxSizeRespond_Builder m_ControlMaxSizeBuilder = new CreateControlMaxSizeRespond_Common_Builder();
        #endregion

        public override void CreateAssociateObject(Command cmd)
        {
            if (m_lstSingleLineController == null)
                return;
            SetBuilderContext();
            for (int i = 0; i < m_lstSingleLineController.Count; i++)
            {
                CreateLineObject(m_lstSingleLineController[i]);
            }
        }

        public override void CreateCalCoordMinMax()
        {
            if (m_lstSingleLineController == null)
                return;
            SetBuilderContext();
            foreach (BaseLineController line in m_lstSingleLineController)
            {
                if (line.m_CalInformation == null)
                    continue;
                line.m_CalInformation.m_GetCoordXMinMax = m_CalXCoordMinMaxBuilder.CreateModel(line);
                line.m_CalInformation.m_GetCoordYMinMax = m_CalYCoordMinMaxBuilder.CreateModel(line);
            }
        }

        /// <summary>
        /// 生成器共用的中间数据、图形、窗口句柄与线集合
        /// </summary>
        protected virtual void SetBuilderContext()
        {
            m_MatchConditionBuilder.m_MiddleData = m_MiddleData;
            m_SampleDataProcessorBuilder.m_MiddleData = m_MiddleData;
            m_SampleDataProcessorBuilder.m_Chat = m_Chat;
            m_SingleLineDPBuilder.m_MiddleData = m_MiddleData;
            m_ProcessZoomBuilder.m_MiddleData = m_MiddleData;
            m_ProcessZoomInOutBuilder.m_MiddleData = m_MiddleData;
            m_ProcessZoomInOutBuilder.m_Chat = m_Chat;
            m_ProcessPosEditBuilder.m_MiddleData = m_MiddleData;
            m_ProcessPosEditBuilder.m_chat = m_Chat;
            m_ProcessCoordEditBuilder.m_MiddleData = m_MiddleData;
            m_ProcessCoordEditBuilder.m_chat = m_Chat;
            m_CalLineAreaBuilder.m_MiddleData = m_MiddleData;
            m_CalLineAreaBuilder.m_hWnd = m_hWnd;

            m_CoordDataOfferBuilder.m_MiddleData = m_MiddleData;
            m_CoordDataOfferBuilder.m_Chat = m_Chat;
            m_CalDeltaBuilder.m_MiddleData = m_MiddleData;
            m_CalCoordDataXBuilder.m_MiddleData = m_MiddleData;
            m_CalCoordDataXBuilder.m_Chat = m_Chat;
            m_CalCoordDataYBuilder.m_MiddleData = m_MiddleData;
            m_CalCoordDataYBuilder.m_Chat = m_Chat;

            m_CalInformationBuilder.m_MiddleData = m_MiddleData;
            m_CalStatInfoBuilder.m_MiddleData = m_MiddleData;
            m_CalPeakListBuilder.m_MiddleData = m_MiddleData;
            m_CalFzListBuilder.m_MiddleData = m_MiddleData;
            m_CalValleyListBuilder.m_MiddleData = m_MiddleData;
            m_CalXCoordMinMaxBuilder.m_MiddleData = m_MiddleData;
            m_CalYCoordMinMaxBuilder.m_MiddleData = m_MiddleData;
            m_CalPrecisionLogXBuilder.m_MiddleData = m_MiddleData;
            m_CalPrecisionLogYBuilder.m_MiddleData = m_MiddleData;
            m_GetXUnitBuilder.m_MiddleData = m_MiddleData;
            m_GetYUnitBuilder.m_MiddleData = m_MiddleData;

            m_PelsDataOfferBuilder.m_MiddleData = m_MiddleData;
            m_XYBaseLineBuilder.m_MiddleData = m_MiddleData;
            m_CalXPelsBuilder.m_MiddleData = m_MiddleData;
            m_CalYPelsBuilder.m_MiddleData = m_MiddleData;
            m_CalRatioXBuilder.m_MiddleData = m_MiddleData;
            m_CalRatioYBuilder.m_MiddleData = m_MiddleData;
            m_CalLinePelsBuilder.m_MiddleData = m_MiddleData;
            m_CalCursorPelsBuilder.m_MiddleData = m_MiddleData;
            m_CalCursorPelsBuilder.m_Chat = m_Chat;
            m_CalPeakListPelsBuilder.m_MiddleData = m_MiddleData;
            m_CalFzListPelsBuilder.m_MiddleData = m_MiddleData;
            m_CalValleyListPelsBuilder.m_MiddleData = m_MiddleData;
            m_CalEventMarkPelsBuilder.m_MiddleData = m_MiddleData;
            m_CalNoteMarkPelsBuilder.m_MiddleData = m_MiddleData;
            m_CalNoteMarkPelsBuilder.m_Hwnd = m_hWnd;
            m_CalYellowLinePelsBuilder.m_MiddleData = m_MiddleData;
            m_CalYellowLinePelsBuilder.m_Chat = m_Chat;
            m_CalZoomInOutPelsBuilder.m_MiddleData = m_MiddleData;
            m_CalZoomResetPelsBuilder.m_MiddleData = m_MiddleData;
            m_PickupPrecBuilder.m_MiddleData = m_MiddleData;
            m_CalCoordScalePelsBuilder.m_MiddleData = m_MiddleData;
            m_CalXScalePelsBuilder.m_MiddleData = m_MiddleData;
            m_CalYScalePelsBuilder.m_MiddleData = m_MiddleData;
            m_CalXGridPelsBuilder.m_MiddleData = m_MiddleData;
            m_CalYGridPelsBuilder.m_MiddleData = m_MiddleData;
            m_CalCoordValuePelsBuilder.m_MiddleData = m_MiddleData;
            m_CalXValuePelsBuilder.m_MiddleData = m_MiddleData;
            m_CalXValuePelsBuilder.m_hWnd = m_hWnd;
            m_CalYValuePelsBuilder.m_MiddleData = m_MiddleData;
            m_CalYValuePelsBuilder.m_hWnd = m_hWnd;
            m_GetStringXCoordValueBuilder.m_MiddleData = m_MiddleData;
            m_GetStringYCoordValueBuilder.m_MiddleData = m_MiddleData;
            m_CalUnitPelsBuilder.m_MiddleData = m_MiddleData;
            m_CalLineMovePelsBuilder.m_MiddleData = m_MiddleData;
            m_GetCursorValueBuilder.SetMiddleData(m_MiddleData);
            m_GetCursorValueBuilder.SetLineContain(m_lstSingleLineController);
            m_CalLegendPelsBuilder.m_MiddleData = m_MiddleData;
            m_CalFitPelsBuilder.m_MiddleData = m_MiddleData;
            m_CalStatPelsBuilder.m_MiddleData = m_MiddleData;
            m_CalStatPelsBuilder.m_hWnd = m_hWnd;
            m_CalGuideLinePelsBuilder.m_MiddleData = m_MiddleData;

            m_DrawGraphBuilder.m_MiddleData = m_MiddleData;
            m_DrawGraphBuilder.m_hWnd = m_hWnd;
            m_DrawXGridBuilder.m_MiddleData = m_MiddleData;
            m_DrawYGridBuilder.m_MiddleData = m_MiddleData;
            m_DrawBackGroundBuilder.m_MiddleData = m_MiddleData;
            m_DrawChatTitleBuilder.m_MiddleData = m_MiddleData;
            m_DrawChatTitleBuilder.m_Chat = m_Chat;
            m_DrawLineBuilder.m_MiddleData = m_MiddleData;
            m_DrawXCoordAxisBuilder.m_MiddleData = m_MiddleData;
            m_DrawYCoordAxisBuilder.m_MiddleData = m_MiddleData;
            m_DrawXCoordScaleBuilder.m_MiddleData = m_MiddleData;
            m_DrawYCoordScaleBuilder.m_MiddleData = m_MiddleData;
            m_DrawXCoordValueBuilder.m_MiddleData = m_MiddleData;
            m_DrawYCoordValueBuilder.m_MiddleData = m_MiddleData;
            m_DrawCursorBuilder.m_MiddleData = m_MiddleData;
            m_DrawEventMarkBuilder.m_MiddleData = m_MiddleData;
            m_DrawNoteMarkBuilder.m_MiddleData = m_MiddleData;
            m_DrawYellowLineBuilder.m_MiddleData = m_MiddleData;
            m_DrawYellowLineBuilder.m_Chat = m_Chat;
            m_DrawInformationBuilder.m_MiddleData = m_MiddleData;
            m_DrawInformationBuilder.m_hWnd = m_hWnd;
            m_DrawInformationBuilder.m_listController = m_lstSingleLineController;
            m_ShowSampleDataBuilder.m_MiddleData = m_MiddleData;

            m_ZoomEditBuilder.m_MiddleData = m_MiddleData;
            m_ZoomEditBuilder.m_Chat = m_Chat;
            m_LineAreaMoveBuilder.m_MiddleData = m_MiddleData;
            m_LineAreaMoveBuilder.m_Chat = m_Chat;
            m_ControlMoveBuilder.m_MiddleData = m_MiddleData;
            m_ControlMoveBuilder.m_Chat = m_Chat;
            m_CursorRespondBuilder.m_MiddleData = m_MiddleData;
            m_CursorRespondBuilder.m_Chat = m_Chat;
            m_ShowEventMarkInfoBuilder.m_MiddleData = m_MiddleData;
            m_ShowEventMarkInfoBuilder.m_Chat = m_Chat;
            m_MenuRespondBuilder.m_MiddleData = m_MiddleData;
            m_MenuRespondBuilder.m_Chat = m_Chat;
            m_CoordMaxMinEditBuilder.m_MiddleData = m_MiddleData;
            m_CoordMaxMinEditBuilder.m_Chat = m_Chat;
            m_ZoomInOutBuilder.m_MiddleData = m_MiddleData;
            m_ZoomInOutBuilder.m_Chat = m_Chat;
            m_FitChangeRespondBuilder.m_MiddleData = m_MiddleData;
            m_FitChangeRespondBuilder.m_Chat = m_Chat;
            m_CommonRespondBuilder.m_MiddleData = m_MiddleData;
            m_CommonRespondBuilder.m_Chat = m_Chat;
            m_CommonRespondBuilder.m_hWnd = m_hWnd;
            m_NoteMarkRespondBuilder.m_MiddleData = m_MiddleData;
            m_NoteMarkRespondBuilder.m_Chat = m_Chat;
            m_YellowLineRespondBuilder.m_MiddleData = m_MiddleData;
            m_YellowLineRespondBuilder.m_Chat = m_Chat;
            m_ControlMaxSizeBuilder.m_MiddleData = m_MiddleData;
            m_ControlMaxSizeBuilder.m_Chat = m_Chat;
            m_ControlMaxSizeBuilder.m_hWnd = m_hWnd;
        }

        /// <summary>
        /// 为一条线创建全部关联对象。后创建的对象要用先创建的(如光标像素要用X/Y像素计算)，顺序不能变
        /// </summary>
        protected virtual void CreateLineObject(BaseLineController line)
        {
            line.m_MatchCondition = m_MatchConditionBuilder.CreateModel(line);
            line.m_SampleDataProcessor = m_SampleDataProcessorBuilder.CreateModel(line);
            line.m_CalLineArea = m_CalLineAreaBuilder.CreateModel(line);

            //坐标数据
            CoordDataOffer coordDataOffer = m_CoordDataOfferBuilder.CreateModel(line);
            if (coordDataOffer != null)
            {
                coordDataOffer.m_CalDelta = m_CalDeltaBuilder.CreateModel(line);
                coordDataOffer.m_CalCoordDataX = m_CalCoordDataXBuilder.CreateModel(line);
                coordDataOffer.m_CalCoordDataY = m_CalCoordDataYBuilder.CreateModel(line);
            }
            line.m_CoordDataOffer = coordDataOffer;

            //统计、峰值等信息
            CalInformation calInformation = m_CalInformationBuilder.CreateModel(line);
            if (calInformation != null)
            {
                calInformation.m_CalStatInfo = m_CalStatInfoBuilder.CreateModel(line);
                calInformation.m_CalPeakList = m_CalPeakListBuilder.CreateModel(line);
                calInformation.m_CalFzList = m_CalFzListBuilder.CreateModel(line);
                calInformation.m_CalValleyList = m_CalValleyListBuilder.CreateModel(line);
                calInformation.m_GetCoordXMinMax = m_CalXCoordMinMaxBuilder.CreateModel(line);
                calInformation.m_GetCoordYMinMax = m_CalYCoordMinMaxBuilder.CreateModel(line);
                calInformation.m_CalPrecLogX = m_CalPrecisionLogXBuilder.CreateModel(line);
                calInformation.m_CalPrecLogY = m_CalPrecisionLogYBuilder.CreateModel(line);
                calInformation.m_GetXUnit = m_GetXUnitBuilder.CreateModel(line);
                calInformation.m_GetYUnit = m_GetYUnitBuilder.CreateModel(line);
            }
            line.m_CalInformation = calInformation;

            //像素计算：X/Y像素先放入，其余的计算要用到它们
            PelsDataOffer pels = m_PelsDataOfferBuilder.CreateModel(line);
            line.m_PelsDataOffer = pels;
            if (pels != null)
            {
                pels.m_CalXBaseLine = m_XYBaseLineBuilder.CreateCalXBaseLine(line);
                pels.m_CalYBaseLine = m_XYBaseLineBuilder.CreateCalYBaseLine(line);
                pels.m_CalXPels = m_CalXPelsBuilder.CreateModel(line);
                pels.m_CalYPels = m_CalYPelsBuilder.CreateModel(line);
                pels.m_CalRatioX = m_CalRatioXBuilder.CreateModel(line);
                pels.m_CalRatioY = m_CalRatioYBuilder.CreateModel(line);
                pels.m_CalLinePels = m_CalLinePelsBuilder.CreateModel(line);
                pels.m_CalCursorPels = m_CalCursorPelsBuilder.CreateModel(line);
                pels.m_CalPeakListPels = m_CalPeakListPelsBuilder.CreateModel(line);
                pels.m_CalFzListPels = m_CalFzListPelsBuilder.CreateModel(line);
                pels.m_CalValleyListPels = m_CalValleyListPelsBuilder.CreateModel(line);
                pels.m_CalEventMarkPels = m_CalEventMarkPelsBuilder.CreateModel(line);
                pels.m_CalNoteMarkPels = m_CalNoteMarkPelsBuilder.CreateModel(line);
                pels.m_CalYellowLinePels = m_CalYellowLinePelsBuilder.CreateModel(line);
                pels.m_CalZoomInOutPels = m_CalZoomInOutPelsBuilder.CreateModel(line);
                pels.m_CalZoomResetPels = m_CalZoomResetPelsBuilder.CreateModel(line);
                pels.m_PickupPrec = m_PickupPrecBuilder.CreateModel(line);

                CalCoordScalePels scalePels = m_CalCoordScalePelsBuilder.CreateModel(line);
                if (scalePels != null)
                {
                    scalePels.m_CalXScalePels = m_CalXScalePelsBuilder.CreateModel(line);
                    scalePels.m_CalYScalePels = m_CalYScalePelsBuilder.CreateModel(line);
                }
                pels.m_CalCoordScalePels = scalePels;

                CalGridPels gridPels = new CalGridPels();
                gridPels.m_CalXGridPels = m_CalXGridPelsBuilder.CreateModel(line);
                gridPels.m_CalYGridPels = m_CalYGridPelsBuilder.CreateModel(line);
                pels.m_CalGridPels = gridPels;

                CalCoordValuePels valuePels = m_CalCoordValuePelsBuilder.CreateModel(line);
                if (valuePels != null)
                {
                    valuePels.m_CalXValuePels = m_CalXValuePelsBuilder.CreateModel(line);
                    if (valuePels.m_CalXValuePels != null)
                        valuePels.m_CalXValuePels.m_GetStringValue = m_GetStringXCoordValueBuilder.CreateModel(line);
                    valuePels.m_CalYValuePels = m_CalYValuePelsBuilder.CreateModel(line);
                    if (valuePels.m_CalYValuePels != null)
                        valuePels.m_CalYValuePels.m_GetStringValue = m_GetStringYCoordValueBuilder.CreateModel(line);
                }
                pels.m_CalCoordValuePels = valuePels;

                pels.m_CalUnitPels = m_CalUnitPelsBuilder.CreateModel(line);
                pels.m_CalLineMovePels = m_CalLineMovePelsBuilder.CreateModel(line);

                GetCursorValue getCursorValue = m_GetCursorValueBuilder.CreateModel(line);
                if (getCursorValue != null)
                {
                    CalCursorValue calCursorValue = new CalCursorValue();
                    calCursorValue.m_GetCursorValue = getCursorValue;
                    calCursorValue.m_PelsPosition = line.GetPelsPosition();
                    calCursorValue.m_LineArea = line.GetLineArea();
                    calCursorValue.m_Graph = line.GetGraphAttribute();
                    pels.m_CalCursorValue = calCursorValue;
                }
                else
                {
                    pels.m_CalCursorValue = null;
                }
                pels.m_CalLegendPels = m_CalLegendPelsBuilder.CreateModel(line);
                pels.m_CalFitPels = m_CalFitPelsBuilder.CreateModel(line);
                pels.m_CalStatPels = m_CalStatPelsBuilder.CreateModel(line);
                pels.m_CalGuideLinePels = m_CalGuideLinePelsBuilder.CreateModel(line);
            }

            //绘制
            DrawGraph drawGraph = m_DrawGraphBuilder.CreateModel(line);
            line.m_DrawGraph = drawGraph;
            if (drawGraph != null)
            {
                DrawGridBase grid = new DrawGridBase();
                grid.m_DrawXGrid = m_DrawXGridBuilder.CreateModel(line);
                grid.m_DrawYGrid = m_DrawYGridBuilder.CreateModel(line);
                drawGraph.m_DrawGrid = grid;
                drawGraph.m_DrawBackGround = m_DrawBackGroundBuilder.CreateModel(line);
                drawGraph.m_DrawTitle = m_DrawChatTitleBuilder.CreateModel(line);
                drawGraph.m_DrawLine = m_DrawLineBuilder.CreateModel(line);

                DrawCoordinate_base coord = new DrawCoordinate_base();
                coord.m_DrawCoordAxisX = m_DrawXCoordAxisBuilder.CreateModel(line);
                coord.m_DrawCoordAxisY = m_DrawYCoordAxisBuilder.CreateModel(line);
                coord.m_DrawCoordScaleX = m_DrawXCoordScaleBuilder.CreateModel(line);
                coord.m_DrawCoordScaleY = m_DrawYCoordScaleBuilder.CreateModel(line);
                coord.m_DrawCoordValueX = m_DrawXCoordValueBuilder.CreateModel(line);
                coord.m_DrawCoordValueY = m_DrawYCoordValueBuilder.CreateModel(line);
                drawGraph.m_DrawCoord = coord;

                drawGraph.m_DrawCursor = m_DrawCursorBuilder.CreateModel(line);
                drawGraph.m_DrawEventMark = m_DrawEventMarkBuilder.CreateModel(line, m_Chat);
                drawGraph.m_DrawNotaMark = m_DrawNoteMarkBuilder.CreateModel(line);
                drawGraph.m_DrawYellowLine = m_DrawYellowLineBuilder.CreateModel(line);
                drawGraph.m_DrawInformation = m_DrawInformationBuilder.CreateModel(line);
                drawGraph.m_ShowSampleData = m_ShowSampleDataBuilder.CreateModel(m_Chat, line);
            }

            //交互缩放、移动、坐标编辑
            SingleLineDP_Impl singleLineDP = m_SingleLineDPBuilder.CreateModel(line);
            if (singleLineDP != null)
            {
                singleLineDP.m_ProcessZoom = m_ProcessZoomBuilder.CreateModel(line);
                singleLineDP.m_ProcessZoomInOut = m_ProcessZoomInOutBuilder.CreateModel(line);
                singleLineDP.m_ProcessPosEdit = m_ProcessPosEditBuilder.CreateModel(line);
                singleLineDP.m_ProcessCoordEdit = m_ProcessCoordEditBuilder.CreateModel(line);
            }
            line.m_SingleLineDP = singleLineDP;

            //鼠标、菜单响应(要用到绘制信息)
            OperateRespond respond = new OperateRespond();
            respond.m_ZoomEdit = m_ZoomEditBuilder.CreateModel(line);
            respond.m_LineAreaMove = m_LineAreaMoveBuilder.CreateModel(line);
            respond.m_ControlMove = m_ControlMoveBuilder.CreateModel(line);
            respond.m_CursorMove = m_CursorRespondBuilder.CreateModel(line);
            respond.m_MouseMove = m_ShowEventMarkInfoBuilder.CreateModel(line);
            respond.m_MenuRespond = m_MenuRespondBuilder.CreateModel(line);
            respond.m_CoordEdit = m_CoordMaxMinEditBuilder.CreateModel(line);
            respond.m_CoordZoomInOut = m_ZoomInOutBuilder.CreateModel(line);
            respond.m_FitChangeRespond = m_FitChangeRespondBuilder.CreateModel(line);
            respond.m_CommonRespond = m_CommonRespondBuilder.CreateModel(line);
            respond.m_NoteMarkMove = m_NoteMarkRespondBuilder.CreateModel(line);
            respond.m_YellowLineMove = m_YellowLineRespondBuilder.CreateModel(line);
            respond.m_ControlMaxSize = m_ControlMaxSizeBuilder.CreateModel(line);
            line.m_OperateRespond = respond;
        }
    }
}
