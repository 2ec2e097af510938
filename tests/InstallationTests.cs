/*
 * Tests the add-in status checks against the real current-user hive. Each test writes a
 * LoadBehavior DWORD under one of two add-in keys and asserts what the checks report. The
 * constructor and Dispose both delete both keys, so every test starts and ends with neither key
 * present. A key left behind by one test therefore cannot make another test pass.
 */
using System;
using Microsoft.Win32;
using PELDEBEX.Library.Registry;
using Xunit;
using Hives = Microsoft.Win32.Registry;

namespace Tests
{
    public class InstallationTests : IDisposable
    {
        private const string AddIn = @"Software\Microsoft\Office\Outlook\Addins\PELDEBEX.OutlookAddIn";
        private const string AddIn2003 = @"Software\Microsoft\Office\Outlook\Addins\Outlook2003.AddIn";

        public InstallationTests() { Dispose(); }

        public void Dispose()
        {
            // Passing false keeps DeleteSubKeyTree from throwing when the key is already absent,
            // which is the usual case on the call from the constructor.
            Hives.CurrentUser.DeleteSubKeyTree(AddIn, false);
            Hives.CurrentUser.DeleteSubKeyTree(AddIn2003, false);
        }

        private static void Install(string key, int loadBehavior)
        {
            using (RegistryKey addIn = Hives.CurrentUser.CreateSubKey(key))
                addIn.SetValue("LoadBehavior", loadBehavior, RegistryValueKind.DWord);
        }

        [Fact]
        public void NeitherKeyMeansNotInstalledNorActive()
        {
            Assert.False(Installation.IsOutlookAddInInstalled());
            Assert.False(Installation.IsOutlookAddInActive());
        }

        [Theory]
        [InlineData(AddIn)]
        [InlineData(AddIn2003)]
        public void EitherKeyMeansInstalledButNotActiveUnlessLoadBehaviorIs3(string key)
        {
            Install(key, 2);
            Assert.True(Installation.IsOutlookAddInInstalled());
            Assert.False(Installation.IsOutlookAddInActive());
        }

        [Theory]
        [InlineData(AddIn)]
        [InlineData(AddIn2003)]
        public void LoadBehavior3MeansActive(string key)
        {
            Install(key, 3);
            Assert.True(Installation.IsOutlookAddInActive());
        }
    }
}
