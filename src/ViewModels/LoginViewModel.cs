using CommunityToolkit.Mvvm.ComponentModel;
using Eonevpn.Core.Security;
using Eonevpn.Core.Services;
using Eonevpn.Core.UiActions;
using System;
using System.Threading.Tasks;

namespace Welroren.App.ViewModels
{
    public class LoginViewModel : ObservableObject
    {
        /// <summary>
        /// Raised with the outcome of every sign-in.
        /// </summary>
        public event EventHandler<UiSignal<LoginEvents, object>>? Ui;

        /// <summary>
        /// A successful sign-in stores the id and the auto sign-in choice and starts the session.
        /// </summary>
        public async Task Login(string userId, string password, bool isRetry, bool isAutoLogin)
        {
            var result = await ApiClient.LoginAsync(userId, password);
            if (result == LoginEvents.LoginSucced)
            {
                var setting = SecureSettings.Load();
                setting.UserId = userId;
                setting.IsAutoLogin = isAutoLogin;
                setting.AutoLoginId = isAutoLogin ? userId : string.Empty;
                SecureSettings.Save(setting);

                App.State.IsLogin = true;
                App.State.CurrentUserId = userId;
            }
            Ui?.Invoke(this, new UiSignal<LoginEvents, object> { Event = result });
        }
    }
}
