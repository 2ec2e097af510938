/*
 * Names the five registry hives the Registry class can open.
 */
namespace PELDEBEX.Library.Registry
{
    public enum RegistryKeyType
    {
        ClassesRoot,
        CurrentUser,
        LocalMachine,
        Users,
        CurrentConfig
    }
}
