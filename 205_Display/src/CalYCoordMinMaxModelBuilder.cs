using DataBaseManager;
using DataBaseAnalysisIO;

namespace Display
{
}
