/*
 * Checks settings persistence, the update check and autostart registration, using a brand folder
 * under ApplicationData. The constructor points the options at a port with nothing listening and
 * wipes that folder. Each test therefore starts with no saved file and no reachable server. Tests
 * that need the server call UseOptions again with TestServer.Prefix.
 */
using Eonevpn.Core.Security;
using Eonevpn.Core.Utils;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Welroren.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// The tests find the saved file by listing this folder, not by its name.
        /// </summary>
        private static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), TestServer.Brand);

        public SettingsTests()
        {
            TestServer.UseOptions(TestServer.FreePrefix());
            // The recursive delete clears files left by an earlier test, which would otherwise
            // break the single-file checks below.
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
        }

        [Fact]
        public void SavedSettingsLoadBackAndAreNotStoredAsPlainText()
        {
            var saved = new SecureStorage { UserId = "demo", IsAutoLogin = true, AutoLoginId = "demo", IsAutoStart = true, ConnectKey = "C", DisconnectKey = "D" };
            SecureSettings.Save(saved);

            // Comparing the JSON of both objects checks every serialized property at once, without
            // depending on how SecureStorage defines equality.
            Assert.Equal(JsonConvert.SerializeObject(saved), JsonConvert.SerializeObject(SecureSettings.Load()));
            var file = Assert.Single(Directory.GetFiles(Folder));
            // The user id must not appear in readable form in the stored file.
            Assert.DoesNotContain("demo", File.ReadAllText(file));
        }

        [Fact]
        public void MissingOrUnreadableFileGivesTheDefaults()
        {
            var fresh = SecureSettings.Load();
            Assert.Equal(("", false, "사용 안함", "사용 안함"), (fresh.UserId, fresh.IsAutoLogin, fresh.ConnectKey, fresh.DisconnectKey));

            SecureSettings.Save(new SecureStorage { UserId = "demo", ConnectKey = "C" });
            // Overwriting the saved file with text that was never protected makes it unreadable,
            // and Load must then return defaults instead of throwing.
            File.WriteAllText(Directory.GetFiles(Folder).Single(), "not protected");
            Assert.Equal(("", "사용 안함"), (SecureSettings.Load().UserId, SecureSettings.Load().ConnectKey));
        }

        [Fact]
        public async Task NewerVersionStartsTheUpdaterWithTheDownloadAddress()
        {
            var argsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Updater.args.txt");
            File.Delete(argsFile);
            var manager = new SettingManager(TestServer.Brand);

            TestServer.UseOptions(TestServer.Prefix, "1.0.1.0");
            Assert.False(await manager.CheckForUpdatesAsync("Updater", 1));
            TestServer.UseOptions(TestServer.Prefix, "1.0.0.9");
            Assert.True(await manager.CheckForUpdatesAsync("Updater", 1));

            // The updater runs as its own process, so this polls up to 100 times at 100 ms, about
            // ten seconds, for the file it writes.
            for (int i = 0; i < 100 && !File.Exists(argsFile); i++)
                await Task.Delay(100);
            // The Updater program joins its arguments with spaces, so this equality holds when the
            // download address arrives whole.
            Assert.Equal("https://www.vpnbrand.example/download/Welroren-1.0.1.0.zip", File.ReadAllText(argsFile));
        }

        [Fact]
        public async Task UpdateCheckWithNoServerGivesFalse()
        {
            // With the constructor's unreachable address, the failed request must give false
            // rather than an exception.
            Assert.False(await new SettingManager(TestServer.Brand).CheckForUpdatesAsync("Updater", 1));
        }

        [Fact]
        public void AutoStartSetsThenRemovesTheRunValue()
        {
            var manager = new SettingManager(TestServer.Brand);
            const string runKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

            manager.SetAutoStart(true);
            // The Run value is the quoted path of the running executable, so a path with spaces
            // stays one command.
            using (var key = Registry.CurrentUser.OpenSubKey(runKey))
                Assert.Equal($"\"{Process.GetCurrentProcess().MainModule.FileName}\"", key.GetValue(TestServer.Brand));

            manager.SetAutoStart(false);
            using (var key = Registry.CurrentUser.OpenSubKey(runKey))
                Assert.Null(key.GetValue(TestServer.Brand));
        }
    }
}
