namespace Display
{
    /// <summary>
    /// 极坐标图的创建模块：以XY图为底，有极坐标专用生成器的部分换成极坐标的
    /// </summary>
    public class PolarCreateMode : XYCreateModule
    {
        public PolarCreateMode()
        {
            m_SampleDataProcessorBuilder = new CreateSampleDataProcessor_Polar_Builder();
            m_CalLineAreaBuilder = new CreateCalLineArea_Polar_Builder();
            m_CoordDataOfferBuilder = new CreateCoordDataOffer_Polar_Builder();
            m_CalCoordDataXBuilder = new CreateCalCoordData_XPolar_Builder();
            m_CalCoordDataYBuilder = new CreateCalCoordData_YPolar_Builder();
            m_CalXCoordMinMaxBuilder = new CreateCalXCoordMinMax_Polar_Builder();
            m_CalYCoordMinMaxBuilder = new CreateCalYCoordMinMax_Polar_Builder();
            m_CalLinePelsBuilder = new CreateCalLinePels_Polar_Builder();
            m_CalNoteMarkPelsBuilder = new CreateCalNoteMarkPels_Polar_Builder();
            m_CalUnitPelsBuilder = new CreateCalUnitPels_Polar_Builder();
            m_DrawXGridBuilder = new CreateDrawXGrid_Polar_Builder();
            m_DrawYGridBuilder = new CreateDrawYGrid_Polar_Builder();
            m_DrawLineBuilder = new CreateDrawLine_Polar_Builder();
            m_ShowSampleDataBuilder = new CreateShowSampleData_Polar_Builder();
            m_NoteMarkRespondBuilder = new CreateNoteMarkRespond_Polar_Builder();
        }
    }
}
