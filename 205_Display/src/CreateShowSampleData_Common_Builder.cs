/*
 * Creates the ShowSampleData that shows sample values for a line. It uses the Bode variant under a
 * single condition and the plain class otherwise. It then attaches pixel positions, cursor, graph
 * attributes, line area and draw graph from the controller, plus the given chat.
 */
namespace Display
{
	/// <summary>
	/// CreateShowSampleData_Common_Builder の概要の説明です。
	/// </summary>
    public class CreateShowSampleData_Common_Builder : ICreateShowSampleData_Builder
    {
        /// <summary>
        /// ShowSampleDataを作る
        /// </summary>
        /// <returns></returns>
        public override ShowSampleData CreateModel( Chat chat,  BaseLineController singleline )
        {
            ShowSampleData show_sample_data;

            Condition condi = singleline.GetCondition();
            // Only signal type 40 with the rennelia value shown gets the Bode display; everything
            // else uses the plain ShowSampleData.
            if( condi.m_YSignalType == 40 && condi.IsBodeShowRenneliaValue() == true ){
                show_sample_data = new ShowSampleData_Bode();
                show_sample_data.m_PelsPosition = singleline.GetPelsPosition();
            }
            else{
                show_sample_data = new ShowSampleData();
            }

            show_sample_data.m_PelsPosition = singleline.GetPelsPosition();
            show_sample_data.m_Cursor = singleline.GetCursor();
            // chat is stored as passed in, while every other field comes from singleline.
            show_sample_data.m_Chat = chat;

            show_sample_data.m_GraphAttribute = singleline.GetGraphAttribute();
            show_sample_data.m_LineArea = singleline.GetLineArea();


                // The draw graph is read from the controller's public field rather than through a
                // getter like the others.
                show_sample_data.m_DrawGraph = singleline.m_DrawGraph;

            return show_sample_data;
        }
    }
}
