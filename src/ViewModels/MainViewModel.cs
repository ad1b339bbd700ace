using CommunityToolkit.Mvvm.ComponentModel;
using Eonevpn.Core.Security;
using System.Windows.Input;
using Welroren.App.Services;

namespace Welroren.App.ViewModels
{
    public class MainViewModel : ObservableObject
    {
        /// <summary>
        /// The hotkeys' commands show their own alerts, so the dialog service is not kept here.
        /// </summary>
        public MainViewModel(DialogService dialogService)
        {
        }

        /// <summary>
        /// Runs Connect or Disconnect of the open service page when the key is the stored hotkey
        /// for it. "사용 안함" is never a key's name, so it matches nothing.
        /// </summary>
        public bool TryHandleHotKey(Key key)
        {
            if (App.State.CurrentPage?.DataContext is not ServiceDetailViewModel detail)
            {
                return false;
            }

            var setting = SecureSettings.Load();
            if (key.ToString() == setting.ConnectKey)
            {
                detail.ConnectCommand.Execute(null);
                return true;
            }
            if (key.ToString() == setting.DisconnectKey)
            {
                detail.DisconnectCommand.Execute(null);
                return true;
            }
            return false;
        }
    }
}
