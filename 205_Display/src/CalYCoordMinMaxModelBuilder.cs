
namespace Display
{
}
