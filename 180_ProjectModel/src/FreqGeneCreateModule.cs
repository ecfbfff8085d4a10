/*
 * Common create module that swaps in the frequency/gene dot drawer builder.
 */
using Display;
using ObdeVio;

namespace ProjectModel
{
    class FreqGeneCreateModule : CreateCommonModule
    {
        public FreqGeneCreateModule()
        {
            m_DrawLineBuilder = new CreateDrawLine_FreqGene_Builder();
        }
    }
}
