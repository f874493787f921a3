/*
 * Three permission levels with implicit values Deny 0, ReadOnly 1, ReadWrite 2.
 */
namespace VelvaTra
{
    public enum VelvaTraPermissionTypes
    {
        Deny,
        ReadOnly,
        ReadWrite
    }
}
