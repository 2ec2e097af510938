namespace PELDEBEX.Library.Registry
{
    /// <summary>
    /// Provides functions to check installation and status of the Outlook Add-In for Outlook 2003 and 2007
    /// </summary>
    public static class Installation
    {
        /// <summary>
        /// Both paths are looked up under the CurrentUser hive only, so other users' installs are
        /// not seen.
        /// </summary>
        private const string OutlookAddInInstallPathKey = @"Software\Microsoft\Office\Outlook\Addins\PELDEBEX.OutlookAddIn";
        private const string OutlookAddInInstallPathKey2003 = @"Software\Microsoft\Office\Outlook\Addins\Outlook2003.AddIn";

        /// <summary>
        /// Checks if an Outlook Add-In is installed
        /// </summary>
        /// <param name="key">The Outlook Add-In key to check if installed</param>
        /// <returns>Boolean indicating of the Outlook Add-In is installed</returns>
        private static bool IsOutlookAddInInstalled(string key)
        {
            // Only the key's presence counts; its values are not inspected.
            if (Registry.ifKeyExists(RegistryKeyType.CurrentUser, key) == false)
                return false;
            return true;
        }

        /// <summary>
        /// Checks if the Outlook Add-In is active
        /// </summary>
        /// <param name="key">The Outlook Add-In key to check if active</param>
        /// <returns>Boolean indicating if the Outlook Add-In is active</returns>
        private static bool IsOutlookAddInActive(string key)
        {
            if (IsOutlookAddInInstalled() == false) return false;

            // Check status in the registry
            string loadBehavior = Registry.loadKey(RegistryKeyType.CurrentUser,
                key, "LoadBehavior", false);

            // Status == {3}, then active
            return loadBehavior == "3";
        }

        /// <summary>
        /// Checks if any Outlook Add-In is installed
        /// </summary>
        /// <returns>Boolean indicating if any Outlook Add-In is installed</returns>
        public static bool IsOutlookAddInInstalled()
        {
            // Both keys are always checked, and either one present is enough.
            bool installed2003 = IsOutlookAddInInstalled(OutlookAddInInstallPathKey2003);
            bool installed2007 = IsOutlookAddInInstalled(OutlookAddInInstallPathKey);

            if (!installed2003 && !installed2007)
                return false;

            return (installed2003 || installed2007);
        }

        /// <summary>
        /// Checks if any Outlook Add-In is active
        /// </summary>
        /// <returns>Boolean that indicates if any Outlook Add-In is active</returns>
        public static bool IsOutlookAddInActive()
        {
            // Each variant is evaluated independently; one active variant makes the result true.
            bool active2003 = IsOutlookAddInActive(OutlookAddInInstallPathKey2003);
            bool active2007 = IsOutlookAddInActive(OutlookAddInInstallPathKey);

            if (!active2003 && !active2007)
                return false;


            return (active2003 || active2007);
        }
    }
}
