/*
 * Demonstrates the registry helpers: stores a text value under a current-user key, reads it back,
 * checks that the key exists, then prints the add-in's installed and active status.
 */
using System;
using PELDEBEX.Library.Registry;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            const string path = @"Software\RegistryExample";
            // Runs first so that the read and the existence check below find the key this call
            // creates.
            Registry.storeKey(RegistryKeyType.CurrentUser, path, "Greeting", "Hello from the registry");
            Console.WriteLine("Stored and read back: {0}", Registry.loadKey(RegistryKeyType.CurrentUser, path, "Greeting"));
            Console.WriteLine("Key exists: {0}", Registry.ifKeyExists(RegistryKeyType.CurrentUser, path));
            Console.WriteLine("Outlook Add-In installed: {0}", Installation.IsOutlookAddInInstalled());
            Console.WriteLine("Outlook Add-In active: {0}", Installation.IsOutlookAddInActive());
        }
    }
}
