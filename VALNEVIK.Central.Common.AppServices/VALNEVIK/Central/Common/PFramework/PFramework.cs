// EventLogWrapper names this namespace; nothing in it is used here.
namespace VALNEVIK.Central.Common.PFramework
{
}
