namespace Display
{
    /// <summary>
    /// XY图的创建模块：有XY专用生成器的部分换成XY的
    /// </summary>
    public class XYCreateModule : CreateCommonModule
    {
        public XYCreateModule()
        {
            m_MatchConditionBuilder = new CreateMatchCondition_XY();
            m_SampleDataProcessorBuilder = new CreateSampleDataProcessor_XY_Builder();
            m_SingleLineDPBuilder = new CreateSingleLineDP_XY_Builder();
            m_ProcessZoomBuilder = new CreateProcessZoom_XY_Builder();
            m_ProcessZoomInOutBuilder = new CreateProcessZoomInOut_XY_Builder();
            m_ProcessPosEditBuilder = new CreateProcessPosEdit_XY_Builder();
            m_ProcessCoordEditBuilder = new CreateProcessCoordEdit_XY_Builder();
            m_CalLineAreaBuilder = new CreateCalLineArea_XY_Builder();
            m_CoordDataOfferBuilder = new CreateCoordDataOffer_XY_Builder();
            m_CalDeltaBuilder = new CreateCalDelta_XY_Builder();
            m_CalCoordDataXBuilder = new CreateCalCoordData_X_XY_Builder();
            m_CalCoordDataYBuilder = new CreateCalCoordData_Y_XY_Builder();
            m_CalInformationBuilder = new CreateCalInformation_XY_Builder();
            m_CalStatInfoBuilder = new CreateCalStatInfo_XY_Builder();
            m_CalPeakListBuilder = new CreateCalPeakList_XY_Builder();
            m_CalFzListBuilder = new CreateCalFzList_XY_Builder();
            m_CalValleyListBuilder = new CreateCalValleyList_XY_Builder();
            m_CalXCoordMinMaxBuilder = new CreateCalXCoordMinMax_XY_Builder();
            m_CalYCoordMinMaxBuilder = new CreateCalYCoordMinMax_XY_Builder();
            m_CalPrecisionLogXBuilder = new CreateCalPrecisionLogX_XY_Builder();
            m_CalPrecisionLogYBuilder = new CreateCalPrecisionLogY_XY_Builder();
            m_GetXUnitBuilder = new CreateGetXUnit_XY_Builder();
            m_GetYUnitBuilder = new CreateGetYUnit_XY_Builder();
            m_PelsDataOfferBuilder = new CreatePelsDataOffer_XY_Builder();
            m_XYBaseLineBuilder = new CreateXYBaseLine_XY_Builder();
            m_CalXPelsBuilder = new CreateCalXPels_XY_Builder();
            m_CalYPelsBuilder = new CreateCalYPels_XY_Builder();
            m_CalRatioXBuilder = new CreateCalRatioX_XY_Builder();
            m_CalRatioYBuilder = new CreateCalRatioY_XY_Builder();
            m_CalLinePelsBuilder = new CreateCalLinePels_XY_Builder();
            m_CalCursorPelsBuilder = new CreateCalCursorPels_XY_Builder();
            m_CalPeakListPelsBuilder = new CreateCalPeakListPels_XY_Builder();
            m_CalFzListPelsBuilder = new CreateCalFzListPels_XY_Builder();
            m_CalValleyListPelsBuilder = new CreateCalValleyListPels_XY_Builder();
            m_CalEventMarkPelsBuilder = new CreateCalEventMarkPels_XY_Builder();
            m_CalNoteMarkPelsBuilder = new CreateCalNoteMarkPels_XY_Builder();
            m_CalYellowLinePelsBuilder = new CreateCalYellowLinePels_XY_Builder();
            m_CalZoomInOutPelsBuilder = new CreateCalZoomInOutPels_XY_Builder();
            m_CalZoomResetPelsBuilder = new CreateCalZoomResetPels_XY_Builder();
            m_PickupPrecBuilder = new CreatePickupPrec_XY_Builder();
            m_CalCoordScalePelsBuilder = new CalCoordScalePels_XY_Builder();
            m_CalXScalePelsBuilder = new CreateCalXScalePels_XY_Builder();
            m_CalYScalePelsBuilder = new CreateCalYScalePels_XY_Builder();
            m_CalXGridPelsBuilder = new CreateCalXGridPels_XY_Builder();
            m_CalYGridPelsBuilder = new CreateCalYGridPels_XY_Builder();
            m_CalCoordValuePelsBuilder = new CalCoordValuePels_XY_Builder();
            m_CalXValuePelsBuilder = new CreateCalXValuePels_XY_Builder();
            m_CalYValuePelsBuilder = new CreateCalYValuePels_XY_Builder();
            m_GetStringXCoordValueBuilder = new CreateGetStringValue_XCoordValue_XY_Builder();
            m_GetStringYCoordValueBuilder = new CreateGetStringValue_YCoordValue_XY_Builder();
            m_CalUnitPelsBuilder = new CreateCalUnitPels_XY_Builder();
            m_GetCursorValueBuilder = new CreateGetCursorValue_XY_Builder();
            m_CalLegendPelsBuilder = new CreateCalLegendPels_XY_Builder();
            m_CalFitPelsBuilder = new CreateCalFitPels_XY_Builder();
            m_CalStatPelsBuilder = new CreateCalStatPels_XY_Builder();
            m_DrawGraphBuilder = new CreateDrawGraph_XY_Builder();
            m_DrawXGridBuilder = new CreateDrawXGrid_XY_Builder();
            m_DrawYGridBuilder = new CreateDrawYGrid_XY_Builder();
            m_DrawBackGroundBuilder = new DrawBackGround_XY_Builder();
            m_DrawLineBuilder = new CreateDrawLine_XY_Builder();
            m_DrawXCoordAxisBuilder = new CreateDrawXCoordAxis_XY_Builder();
            m_DrawYCoordAxisBuilder = new CreateDrawYCoordAxis_XY_Builder();
            m_DrawXCoordScaleBuilder = new CreateDrawXCoordScale_XY_Builder();
            m_DrawYCoordScaleBuilder = new CreateDrawYCoordScale_XY_Builder();
            m_DrawXCoordValueBuilder = new CreateDrawXCoordValue_XY_Builder();
            m_DrawYCoordValueBuilder = new CreateDrawYCoordValue_XY_Builder();
            m_DrawCursorBuilder = new CreateDrawCursor_XY_Builder();
            m_DrawEventMarkBuilder = new CreateDrawEventMark_XY_Builder();
            m_DrawNoteMarkBuilder = new CreateDrawNoteMark_XY_Builder();
            m_DrawYellowLineBuilder = new CreateDrawYellowLine_XY_Builder();
            m_DrawInformationBuilder = new CreateDrawInformation_XY_Builder();
            m_ShowSampleDataBuilder = new CreateShowSampleData_XY_Builder();
            m_ZoomEditBuilder = new CreateZoomEdit_XY_Builder();
            m_ControlMoveBuilder = new CreateControlMoveRespond_XY_Builder();
            m_CursorRespondBuilder = new CreateCursorRespond_XY_Builder();
            m_ShowEventMarkInfoBuilder = new CreateShowEventMarkInfo_XY_Builder();
            m_MenuRespondBuilder = new CreateMenuRespond_Base_XY_Builder();
            m_CoordMaxMinEditBuilder = new CreateCoordMaxMinEdit_XY_Builder();
            m_ZoomInOutBuilder = new CreateZoomInOut_XY_Builder();
            m_FitChangeRespondBuilder = new CreateFitChangeRespond_XY_Builder();
            m_CommonRespondBuilder = new CreateCommonRespond_Base_XY_Builder();
            m_NoteMarkRespondBuilder = new CreateNoteMarkRespond_XY_Builder();
            m_YellowLineRespondBuilder = new CreateYellowLineRespond_XY_Builder();
        }
    }
}
