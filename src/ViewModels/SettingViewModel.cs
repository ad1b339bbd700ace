using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Eonevpn.Core.Security;
using Eonevpn.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Welroren.App.Constants;
using Welroren.App.Services;

namespace Welroren.App.ViewModels
{
    public partial class SettingViewModel : ObservableObject
    {
        private readonly DialogService _dialogService;

        [ObservableProperty]
        private bool _isAutoLogin;

        [ObservableProperty]
        private bool _isAutoStart;

        [ObservableProperty]
        private string _connectKey = "사용 안함";

        [ObservableProperty]
        private string _disconnectKey = "사용 안함";

        /// <summary>
        /// The choices of both hotkey boxes: "사용 안함", then A to Z as Key.ToString() names them.
        /// </summary>
        public List<string> KeyList { get; } = new[] { "사용 안함" }.Concat(Enumerable.Range('A', 26).Select(c => ((char)c).ToString())).ToList();

        public SettingViewModel(DialogService dialogService)
        {
            _dialogService = dialogService;
        }

        /// <summary>
        /// Stores the four settings of this page, keeping the other stored fields, and sets or
        /// removes the auto start.
        /// </summary>
        [RelayCommand]
        private void Save()
        {
            try
            {
                var setting = SecureSettings.Load();
                setting.IsAutoLogin = IsAutoLogin;
                setting.IsAutoStart = IsAutoStart;
                setting.ConnectKey = ConnectKey;
                setting.DisconnectKey = DisconnectKey;
                SecureSettings.Save(setting);
                new SettingManager(SecureSettings.Options.BrandName).SetAutoStart(IsAutoStart);
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log("Setting save failed " + ex.Message);
                _dialogService.ShowAlert(AppConstants.PopupMessages.SaveFailed);
            }
        }
    }
}
