/*
 * Builds an empty CalCoordValuePels for any line controller; the controller argument is never
 * read.
 */
namespace Display
{
    public class CalCoordValuePels_Common_Builder : ICalCoordValuePels_Builder
    {
        public override CalCoordValuePels CreateModel(BaseLineController singleline)
        {

            CalCoordValuePels calcoordvaluepels = new CalCoordValuePels();

            return calcoordvaluepels;
        }

    }
}
