using Eonevpn.Core.Security;
using Eonevpn.Core.UiActions;
using Eonevpn.Core.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Eonevpn.Core.Services
{
    /// <summary>
    /// Client of the server at SecureSettings.Options.AdmURL.
    /// </summary>
    public static class ApiClient
    {
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private static string Url(string path) => SecureSettings.Options.AdmURL.TrimEnd('/') + path;

        /// <summary>
        /// Blank fields are answered without a request. 200 signs in, 401 is an unknown id or a
        /// wrong password, and any other answer, or none, is an Exception.
        /// </summary>
        public static async Task<LoginEvents> LoginAsync(string id, string password)
        {
            if (string.IsNullOrWhiteSpace(id))
                return LoginEvents.IdEmpty;
            if (string.IsNullOrWhiteSpace(password))
                return LoginEvents.PasswordEmpty;

            try
            {
                var body = new StringContent(JsonConvert.SerializeObject(new { id, password }), Encoding.UTF8, "application/json");
                using (var response = await Http.PostAsync(Url("/api/login"), body))
                {
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.OK:
                            return LoginEvents.LoginSucced;
                        case HttpStatusCode.Unauthorized:
                            return LoginEvents.Unauthorized;
                    }
                    LogManager.Instance.Log("Login answered " + (int)response.StatusCode);
                }
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log("Login failed " + ex.Message);
            }
            return LoginEvents.Exception;
        }

        /// <summary>
        /// One page of notices, newest first. A failed request gives an empty page.
        /// </summary>
        public static async Task<List<NoticeItemModel>> GetNoticesAsync(int page, int size)
        {
            return await GetAsync<List<NoticeItemModel>>($"/api/notices?page={page}&size={size}") ?? new List<NoticeItemModel>();
        }

        /// <summary>
        /// The services of one user. A failed request gives an empty list.
        /// </summary>
        public static async Task<List<ServiceItemModel>> GetServicesAsync(string userId)
        {
            return await GetAsync<List<ServiceItemModel>>("/api/services?userId=" + Uri.EscapeDataString(userId)) ?? new List<ServiceItemModel>();
        }

        /// <summary>
        /// The newest version of program type `type`, or null when the server does not answer.
        /// </summary>
        public static Task<VersionItemModel> GetVersionAsync(int type)
        {
            return GetAsync<VersionItemModel>("/api/version?type=" + type);
        }

        private static async Task<T> GetAsync<T>(string path) where T : class
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(await Http.GetStringAsync(Url(path)));
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log("Request failed " + path + " " + ex.Message);
                return null;
            }
        }
    }
}
