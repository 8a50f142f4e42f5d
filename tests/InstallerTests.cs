/*
 * Runs ZenleDexInstaller against the registry-backed service stubs. Each test starts with no
 * settings file, installs or uninstalls a service by name, and then checks both its registry key
 * and the settings that ServiceLib reads back.
 */
using DraviLin;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using zenledex;

namespace tests
{
    public class InstallerTests
    {
        /// <summary>
        /// The variable is set here, before any test touches Registry. Because the folder name is
        /// random, keys left by earlier runs are not seen.
        /// </summary>
        static InstallerTests()
        {
            // Mono keeps HKLM where MONO_REGISTRY_PATH points, read once at its first use.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        }

        public InstallerTests()
        {
            // Deleting the shared settings file gives each test an empty setting list. Registry
            // keys are not cleared between tests, so each test uses a service name of its own.
            File.Delete(SettingsTests.SettingsFile);
        }

        private static RegistryKey ServiceKey(string name)
        {
            return Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Services\" + name);
        }

        [Fact]
        public void InstallCreatesTheServiceUnderItsTrimmedNameAndSavesItsSetting()
        {
            // The trailing space in "demo " checks that the key is created under the trimmed name.
            // Start 3 is ServiceStartMode.Manual as the stub installer writes it.
            ZenleDexInstaller.InstallMe(new ServiceDTO { serviceName = "demo ", timer = 60000 });
            using (RegistryKey key = ServiceKey("demo"))
            {
                Assert.Equal("demo", key.GetValue("DisplayName"));
                Assert.Equal(3, key.GetValue("Start"));
            }
            Assert.Equal(60000, ServiceLib.getAllSetting().Single().timer);
        }

        [Fact]
        public void SecondInstallOfANameThrowsAndSavesNoSecondSetting()
        {
            ZenleDexInstaller.InstallMe(new ServiceDTO { serviceName = "twice" });
            // The setting count stays at one afterwards, so the second install must fail before
            // any setting is saved.
            Exception ex = Assert.Throws<Exception>(() => ZenleDexInstaller.InstallMe(new ServiceDTO { serviceName = "twice" }));
            Assert.Equal("Ya existe un servicio con ese nombre", ex.Message);
            Assert.Single(ServiceLib.getAllSetting());
        }

        [Fact]
        public async Task UninstallRemovesTheServiceAndItsSettingForAQuotedName()
        {
            // The quote in the name makes the uninstall path escape it in the Win32_Service path
            // and unescape it again before deleting the key.
            ZenleDexInstaller.InstallMe(new ServiceDTO { serviceName = "o'neil" });
            await ZenleDexInstaller.Uninstall(new ServiceDTO { serviceName = "o'neil" });
            Assert.Null(ServiceKey("o'neil"));
            Assert.Empty(ServiceLib.getAllSetting());
        }

        [Fact]
        public async Task UninstallOfANameNeverInstalledThrows()
        {
            // ThrowsAnyAsync accepts any exception type, so it does not pin down which step fails
            // for an unknown name.
            await Assert.ThrowsAnyAsync<Exception>(() => ZenleDexInstaller.Uninstall(new ServiceDTO { serviceName = "never" }));
            Assert.Null(ServiceKey("never"));
        }
    }
}
