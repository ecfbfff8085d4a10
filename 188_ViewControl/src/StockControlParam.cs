/*
 * Bundles a stock-wave group with its stock and moving algorithm objects.
 */
using Algorithm;

namespace ViewControl
{
    class StockControlParam
    {
        public StockWaveGroup stockGroup;
        public StockAlgorithm stockAlgorithm;
        public MovingAlgorithm moveAlgorithm;
    }
}
