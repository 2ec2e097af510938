/*
 * Tests the registry helpers against the real hives by writing under one test path and checking
 * the results directly through the platform registry API. The constructor calls Dispose, which
 * clears that path in every hive named by the enum, so stale keys cannot leak between tests. The
 * tests pin down several behaviours: creation side effects, the ifCreate flag, the default-value
 * overloads, types matching no hive, and exception wrapping.
 */
using System;
using Microsoft.Win32;
using PELDEBEX.Library.Registry;
using Xunit;
using Hives = Microsoft.Win32.Registry;
using Registry = PELDEBEX.Library.Registry.Registry;

namespace Tests
{
    public class RegistryTests : IDisposable
    {
        private const string Path = @"Software\PELDEBEX.Tests";
        /// <summary>
        /// Cast from an integer so the tests can pass a key type that the helpers match to no hive.
        /// </summary>
        private const RegistryKeyType NoHive = (RegistryKeyType)99;

        internal static RegistryKey Hive(RegistryKeyType type)
        {
            switch (type)
            {
                case RegistryKeyType.ClassesRoot: return Hives.ClassesRoot;
                case RegistryKeyType.CurrentConfig: return Hives.CurrentConfig;
                case RegistryKeyType.LocalMachine: return Hives.LocalMachine;
                case RegistryKeyType.Users: return Hives.Users;
                // CurrentUser and any unlisted value land here, so this helper always returns a
                // real hive.
                default: return Hives.CurrentUser;
            }
        }

        public RegistryTests() { Dispose(); }

        public void Dispose()
        {
            // Enum.GetValues yields each named member, so every hive's copy of the test path is
            // removed; false turns a missing key into a no-op rather than an error.
            foreach (RegistryKeyType type in Enum.GetValues(typeof(RegistryKeyType)))
                Hive(type).DeleteSubKeyTree(Path, false);
        }

        private static object Raw(string valueName)
        {
            // OpenSubKey returns null for a missing key, so a null result means the key was never
            // created, not that the value was empty.
            using (RegistryKey key = Hives.CurrentUser.OpenSubKey(Path))
                return key == null ? null : key.GetValue(valueName);
        }

        [Fact]
        public void IfKeyExistsFindsAKeyWithoutCreatingOne()
        {
            Assert.False(Registry.ifKeyExists(RegistryKeyType.CurrentUser, Path));
            // Checks through the platform API that the existence check left no key behind.
            Assert.Null(Hives.CurrentUser.OpenSubKey(Path));
            Hives.CurrentUser.CreateSubKey(Path).Close();
            Assert.True(Registry.ifKeyExists(RegistryKeyType.CurrentUser, Path));
        }

        [Fact]
        public void LoadKeyReturnsAValueAsText()
        {
            using (RegistryKey key = Hives.CurrentUser.CreateSubKey(Path))
                key.SetValue("LoadBehavior", 3, RegistryValueKind.DWord);
            // The DWORD 3 comes back as the string "3", so loadKey returns what it reads as text.
            Assert.Equal("3", Registry.loadKey(RegistryKeyType.CurrentUser, Path, "LoadBehavior", false));
        }

        [Fact]
        public void StoreKeyCreatesTheKeyAndWritesTheValue()
        {
            Registry.storeKey(RegistryKeyType.CurrentUser, Path, "Name", "value");
            Assert.Equal("value", Raw("Name"));
        }

        [Theory]
        [InlineData(RegistryKeyType.ClassesRoot)]
        [InlineData(RegistryKeyType.LocalMachine)]
        [InlineData(RegistryKeyType.Users)]
        [InlineData(RegistryKeyType.CurrentConfig)]
        public void EachTypeUsesItsOwnHive(RegistryKeyType type)
        {
            Registry.storeKey(type, Path, "Name", type.ToString());
            using (RegistryKey key = Hive(type).OpenSubKey(Path))
                Assert.Equal(type.ToString(), key.GetValue("Name"));
            Assert.True(Registry.ifKeyExists(type, Path));
            Assert.Equal(type.ToString(), Registry.loadKey(type, Path, "Name", false));
        }

        [Fact]
        public void DefaultValueIsStoredAndLoadedThroughTheShortOverloads()
        {
            // The three-argument storeKey and the two-argument loadKey target the unnamed default
            // value, which Raw reads by the empty name.
            Registry.storeKey(RegistryKeyType.CurrentUser, Path, "default");
            Assert.Equal("default", Raw(""));
            Assert.Equal("default", Registry.loadKey(RegistryKeyType.CurrentUser, Path));
            Registry.storeKey(RegistryKeyType.CurrentUser, Path, (object)"again", false);
            Assert.Equal("again", Registry.loadKey(RegistryKeyType.CurrentUser, Path, false));
        }

        [Fact]
        public void AnAbsentValueLoadsAsNullAndTheReadCreatesTheKey()
        {
            // A missing value yields null, yet the read creates the key itself, unlike the calls
            // with ifCreate false in the next test.
            Assert.Null(Registry.loadKey(RegistryKeyType.CurrentUser, Path, "Missing"));
            Assert.NotNull(Hives.CurrentUser.OpenSubKey(Path));
        }

        [Fact]
        public void IfCreateFalseOnAMissingKeyCreatesNothing()
        {
            Assert.Null(Registry.loadKey(RegistryKeyType.CurrentUser, Path, "Name", false));
            Registry.storeKey(RegistryKeyType.CurrentUser, Path, (object)"value", false);
            Assert.Null(Hives.CurrentUser.OpenSubKey(Path));
        }

        [Fact]
        public void ATypeMatchingNoHiveFindsAndStoresNothing()
        {
            // Hive would map NoHive to CurrentUser, yet nothing lands there, so the helpers
            // themselves skip a type with no hive.
            Registry.storeKey(NoHive, Path, "Name", "value");
            Assert.False(Registry.ifKeyExists(NoHive, Path));
            Assert.Null(Registry.loadKey(NoHive, Path, "Name"));
            Assert.Null(Raw("Name"));
        }

        [Fact]
        public void FailuresAreRethrownAsInvalidKey()
        {
            // The message is the prefix plus the path, which is empty when the path is null, and
            // the original failure is kept as InnerException.
            ApplicationException load = Assert.Throws<ApplicationException>(() => Registry.loadKey(RegistryKeyType.CurrentUser, null, "Name"));
            Assert.Equal("Invalid key: ", load.Message);
            Assert.NotNull(load.InnerException);
            ApplicationException store = Assert.Throws<ApplicationException>(() => Registry.storeKey(RegistryKeyType.CurrentUser, Path, "Name", null));
            Assert.Equal("Invalid key: " + Path, store.Message);
            Assert.NotNull(store.InnerException);
        }
    }
}
