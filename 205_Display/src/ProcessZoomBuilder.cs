/*
 * The XY zoom builder returns null, so no zoom processor is created.
 */
namespace Display
{
    public class CreateProcessZoom_XY_Builder : ICreateProcessZoom_Builder
    {
        public override ProcessZoom CreateModel(BaseLineController singleline)
        {
           
                return null;
            
        }
    }

   
}
