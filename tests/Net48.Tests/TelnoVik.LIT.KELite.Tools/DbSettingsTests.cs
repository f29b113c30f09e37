/*
 * Round-trips a database setting through a file-backed settings provider in a fresh temporary
 * folder. The first provider starts on a missing file, so it returns GetDefault's values and
 * writes the file. A second provider then reads the saved setting back from disk.
 */
using System;
using System.IO;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.DBSettings;
using TelnoVik.LIT.KELite.Tools.DBSettings.Services;
using TelnoVik.LIT.KELite.Tools.Security;
using Xunit;

namespace Tests.KELiteTools
{
    public class DbSettingsTests
    {
        public class Settings
        {
            public DbSetting MsSqlDbSetting { get; set; }
        }

        private class Provider : SettingsProvider<Settings>
        {
            public Provider(string path) : base(path, true)
            {
            }

            protected override Settings GetDefault() => new Settings {MsSqlDbSetting = new DbSetting {ServerType = ServerTypes.MsSqlce, DataSource = "default.sdf"}};
        }

        [Fact]
        public void Settings_are_written_to_the_file_and_read_back_with_the_password_protected()
        {
            var path = Path.Combine(Path.GetTempPath(), "kelite-tests-" + Guid.NewGuid().ToString("N"), "settings.xml");
            var passwords = new DBPasswordService(new PasswordStoreService());
            var provider = new Provider(path);
            Assert.Equal("default.sdf", provider.Settings.MsSqlDbSetting.DataSource);
            Assert.True(File.Exists(path));

            // Update writes the new values into the setting object the provider already holds.
            // Save then persists them.
            provider.Settings.MsSqlDbSetting.Update(new DbSetting
                {
                    ServerType = ServerTypes.MsSql, DataSource = "localhost", Database = "KELite", UserId = "sa",
                    EncodedPassword = passwords.Encode("secret")
                });
            provider.Save();

            // A new provider reads the file itself rather than the first instance's cached
            // settings.
            var read = new Provider(path).Settings.MsSqlDbSetting;
            Assert.Equal(ServerTypes.MsSql, read.ServerType);
            Assert.Equal("KELite", read.Database);
            // Only the encoded form is stored: the plain password must be absent from the file,
            // yet decoding what was read gives it back.
            Assert.DoesNotContain("secret", File.ReadAllText(path));
            Assert.Equal("secret", passwords.Decode(read.EncodedPassword));
            Directory.Delete(Path.GetDirectoryName(path), true);
        }
    }
}
