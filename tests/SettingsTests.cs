/*
 * Checks ServiceLib's JSON settings file, which sits next to the assembly holding ServiceLib. It
 * also checks a Contains overload that takes a StringComparison and gives false for a null source.
 * Each test deletes the file first.
 */
using DraviLin;
using System.IO;
using System.Linq;
using Xunit;
using zenledex;

// The tests share connectorServices.json and the registry, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
    public class SettingsTests
    {
        /// <summary>
        /// CodeBase is a file URI, so LocalPath turns it into a filesystem path before the
        /// directory is taken.
        /// </summary>
        public static readonly string SettingsFile = Path.Combine(Path.GetDirectoryName(new System.Uri(typeof(ServiceLib).Assembly.CodeBase).LocalPath), "connectorServices.json");

        public SettingsTests()
        {
            File.Delete(SettingsFile);
        }

        [Fact]
        public void SavedSettingComesBackAndRemoveTakesOutOnlyItsName()
        {
            ServiceLib.CreateSetting(new ServiceDTO { serviceName = "a", timer = 5, path = "/in" });
            ServiceLib.CreateSetting(new ServiceDTO { serviceName = "b" });
            ServiceDTO a = ServiceLib.getAllSetting().First();
            Assert.Equal(new object[] { "a", 5, "/in" }, new object[] { a.serviceName, a.timer, a.path });

            ServiceLib.RemoveSettings("a");
            Assert.Equal(new[] { "b" }, ServiceLib.getAllSetting().Select(s => s.serviceName));
        }

        [Fact]
        public void UnreadableSettingsGiveAnEmptyList()
        {
            // Malformed JSON is read back as no settings instead of raising an exception.
            File.WriteAllText(SettingsFile, "{ not json");
            Assert.Empty(ServiceLib.getAllSetting());
        }

        [Fact]
        public void ContainsIgnoresCaseAndNullSourceIsFalse()
        {
            Assert.True("Connector".Contains("NECT", System.StringComparison.OrdinalIgnoreCase));
            // Calling Contains on a null string gives false instead of throwing, so this Contains
            // is not the instance method.
            Assert.False(((string)null).Contains("a", System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
