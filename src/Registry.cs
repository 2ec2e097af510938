/*
 * Wraps Microsoft.Win32 registry access so that callers pass a RegistryKeyType hive and a subkey
 * path instead of opening keys themselves. The three working methods, ifKeyExists and the longest
 * loadKey and storeKey overloads, each pick the hive's root key with a switch, open the subkey, do
 * one check, read or write, and close the key before returning. The shorter loadKey and storeKey
 * overloads only fill in defaults and forward to the longest one. Those defaults are an empty
 * value name, which the registry treats as the key's default value, and ifCreate true, which
 * creates a missing subkey. Failures while opening or accessing a key in loadKey and storeKey are
 * rethrown as ApplicationException carrying the path.
 */
using System;
using Microsoft.Win32;

namespace PELDEBEX.Library.Registry
{
    public class Registry
    {
        /// <summary>
        /// Opens the subkey read-only and reports only whether it could be opened, closing the
        /// handle straight away. Unlike loadKey and storeKey, nothing here catches exceptions, so
        /// failures from OpenSubKey reach the caller unwrapped.
        /// </summary>
        public static bool ifKeyExists(RegistryKeyType type, string path)
        {
            RegistryKey key = null;
            switch (type)
            {
                case RegistryKeyType.ClassesRoot:
                    key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(path);
                    break;
                case RegistryKeyType.CurrentConfig:
                    key = Microsoft.Win32.Registry.CurrentConfig.OpenSubKey(path);
                    break;
                case RegistryKeyType.CurrentUser:
                    key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path);
                    break;
                case RegistryKeyType.LocalMachine:
                    key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
                    break;
                case RegistryKeyType.Users:
                    key = Microsoft.Win32.Registry.Users.OpenSubKey(path);
                    break;
                // An enum value outside the five named hives falls through with key still null,
                // which is reported as a missing key.
                default:
                    break;
            }
            if (key == null) { return false; }
            key.Close();
            return true;
        }

        /// <summary>
        /// Reads the default value of the key, and creates the key if it is missing.
        /// </summary>
        public static string loadKey(RegistryKeyType type, string key)
        {
            return loadKey(type, key, "");
        } // end loadKey(RegistryKeyType type, string key)

        /// <summary>
        /// Passing ifCreate true means that even a read creates the subkey when it does not exist
        /// yet.
        /// </summary>
        public static string loadKey(RegistryKeyType type, string path, string valueName)
        {
            return loadKey(type, path, valueName, true);
        }

        public static string loadKey(RegistryKeyType type, string path, bool ifCreate)
        {
            return loadKey(type, path, "", ifCreate);
        }

        /// <summary>
        /// Returns null when the subkey is missing and not created, when the value is not set, or
        /// when the hive is not one of the five handled. Otherwise it returns the value's ToString,
        /// so a DWORD holding 3 comes back as "3".
        /// </summary>
        public static string loadKey(RegistryKeyType type, string path, string valueName, bool ifCreate)
        {
            RegistryKey key = null;
            try
            {
                switch (type)
                {
                    case RegistryKeyType.ClassesRoot:
                        key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(path);
                        if (key == null && ifCreate == true) key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(path);
                        break;
                    case RegistryKeyType.CurrentConfig:
                        key = Microsoft.Win32.Registry.CurrentConfig.OpenSubKey(path);
                        if (key == null && ifCreate == true) key = Microsoft.Win32.Registry.CurrentConfig.CreateSubKey(path);
                        break;
                    case RegistryKeyType.CurrentUser:
                        key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path);
                        if (key == null && ifCreate == true) key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(path);
                        break;
                    case RegistryKeyType.LocalMachine:
                        key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
                        if (key == null && ifCreate == true) key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(path);
                        break;
                    case RegistryKeyType.Users:
                        key = Microsoft.Win32.Registry.Users.OpenSubKey(path);
                        if (key == null && ifCreate == true) key = Microsoft.Win32.Registry.Users.CreateSubKey(path);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Closes a key that was opened before the failure, then wraps the error with the
                // path so the caller sees which key failed.
                if (key != null) key.Close();
                throw new ApplicationException(string.Format("Invalid key: {0}", path), ex);
            }
            string keyValue = null;
            if (key == null) { return null; }
            try
            {
                try
                {
                    // GetValue returns null for a value that does not exist, which leaves keyValue
                    // null instead of throwing.
                    if (key.GetValue(valueName) != null)
                        keyValue = key.GetValue(valueName).ToString();
                }
                catch (Exception ex)
                {
                    throw new ApplicationException(string.Format("Invalid key: {0}", path), ex);
                }
            }
            finally
            {
                // The finally closes the key on both the normal path and the rethrow path.
                key.Close();
            }
            
            return keyValue;
        }

        public static void storeKey(RegistryKeyType type, string path, object keyValue)
        {
            storeKey(type, path, "", keyValue);
        }

        public static void storeKey(RegistryKeyType type, string path, string valueName, object keyValue)
        {
            storeKey(type, path, valueName, keyValue, true);
        }

        public static void storeKey(RegistryKeyType type, string path, object keyValue, bool ifCreate)
        {
            storeKey(type, path, "", keyValue, ifCreate);
        }

        /// <summary>
        /// The true argument to OpenSubKey opens the subkey writable, which SetValue needs.
        /// </summary>
        public static void storeKey(RegistryKeyType type, string path, string valueName, object keyValue, bool ifCreate)
        {
            RegistryKey key = null;
            try
            {
                switch (type)
                {
                    case RegistryKeyType.ClassesRoot:
                        key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(path, true);
                        if (key == null && ifCreate == true) key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(path);
                        break;
                    case RegistryKeyType.CurrentConfig:
                        key = Microsoft.Win32.Registry.CurrentConfig.OpenSubKey(path, true);
                        if (key == null && ifCreate == true) key = Microsoft.Win32.Registry.CurrentConfig.CreateSubKey(path);
                        break;
                    case RegistryKeyType.CurrentUser:
                        key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path, true);
                        if (key == null && ifCreate == true) key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(path);
                        break;
                    case RegistryKeyType.LocalMachine:
                        key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path, true);
                        if (key == null && ifCreate == true) key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(path);
                        break;
                    case RegistryKeyType.Users:
                        key = Microsoft.Win32.Registry.Users.OpenSubKey(path, true);
                        if (key == null && ifCreate == true) key = Microsoft.Win32.Registry.Users.CreateSubKey(path);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                if (key != null) key.Close();
                throw new ApplicationException(string.Format("Invalid key: {0}", path), ex);
            }
            // A missing subkey with ifCreate false, or an unhandled hive, returns silently without
            // writing anything or raising an error.
            if (key == null) { return; }
            try
            {
                try
                {
                    // SetValue picks the registry value kind from the runtime type of keyValue, so
                    // an int is stored as a DWORD and a string as a string value.
                    key.SetValue(valueName, keyValue);
                }
                catch (Exception ex)
                {
                    throw new ApplicationException(string.Format("Invalid key: {0}", path), ex);
                }
            }
            finally
            {
                key.Close();
            }
        }
    }
}
