/*
 * Role kinds, with Unknown first so it is the default value.
 */
namespace VALNEVIK.Common.Enumerations
{
    public enum RoleType
    {
        Unknown,
        Administrator,
        General
    }
}
