/*
 * Exercises ApiClient against the in-process API server. Each test first calls
 * TestServer.UseOptions to point the static settings at a server, then checks what comes back:
 * sign-in results, paged notices and per-user service lists. The options are shared static state,
 * and every test here sets them before its first call. Turning off parallel test runs keeps one
 * test from pointing the client elsewhere while another is running.
 */
using Eonevpn.Core.Services;
using Eonevpn.Core.UiActions;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Welroren.Tests
{
    public class ServerTests
    {
        [Fact]
        public async Task SignInAnswersByIdAndPassword()
        {
            // Prefix starts the server on first use, so this line can also boot it for the rest of
            // the run.
            TestServer.UseOptions(TestServer.Prefix);
            Assert.Equal(LoginEvents.LoginSucced, await ApiClient.LoginAsync("demo", "demo1234"));
            // A wrong password and an unknown id both give Unauthorized, so the result does not
            // reveal which field was wrong.
            Assert.Equal(LoginEvents.Unauthorized, await ApiClient.LoginAsync("demo", "wrong"));
            Assert.Equal(LoginEvents.Unauthorized, await ApiClient.LoginAsync("nobody", "demo1234"));
        }

        [Fact]
        public async Task SignInWithBlankFieldsAsksNothingAndWithNoServerFails()
        {
            // Nothing listens here: a request would come back as Exception.
            TestServer.UseOptions(TestServer.FreePrefix());
            // Blank fields are answered without a request, since with nothing listening a request
            // would give Exception; a whitespace-only id counts as blank.
            Assert.Equal(LoginEvents.IdEmpty, await ApiClient.LoginAsync(" ", "demo1234"));
            Assert.Equal(LoginEvents.PasswordEmpty, await ApiClient.LoginAsync("demo", ""));
            Assert.Equal(LoginEvents.Exception, await ApiClient.LoginAsync("demo", "demo1234"));
        }

        [Fact]
        public async Task NoticesComeInPagesNewestFirst()
        {
            TestServer.UseOptions(TestServer.Prefix);
            // Pages start at 1: with five notices and page size 3, page 1 holds 5, 4, 3 and page 2
            // only the remaining 2, 1.
            var first = await ApiClient.GetNoticesAsync(1, 3);
            var last = await ApiClient.GetNoticesAsync(2, 3);
            Assert.Equal(new[] { 5, 4, 3 }, first.Select(n => n.No));
            Assert.Equal("연말 점검 안내", first[0].Title);
            Assert.Equal(new[] { 2, 1 }, last.Select(n => n.No));
        }

        [Fact]
        public async Task UserGetsOnlyTheirOwnServices()
        {
            TestServer.UseOptions(TestServer.Prefix);
            var services = await ApiClient.GetServicesAsync("guest");
            // Assert.Single fails on zero or several services, so guest must own exactly one.
            var service = Assert.Single(services);
            Assert.Equal("S200", service.SubId);
            Assert.Equal("vpn3.vpnbrand.example", service.Server);
            Assert.Equal("v200", service.VpnId);
            Assert.Equal("p200", service.VpnPassword);
            Assert.Equal(new DateTime(2027, 1, 31), service.ExpireDate);
            // demo's two services must come back in the order S100, S101.
            Assert.Equal(new[] { "S100", "S101" }, (await ApiClient.GetServicesAsync("demo")).Select(s => s.SubId));
        }
    }
}
