// Namespaces the data services import; nothing of them is used here.
namespace Lanravia.Extensions
{
}

namespace Lanravia.PublicOtherProperty
{
}
