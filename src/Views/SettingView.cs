/*
 * Settings page that shows the app version and, on load, copies the stored settings into the view
 * model and controls. Each later change to a control writes the matching view model property and
 * runs SaveCommand. Events from controls that are not yet loaded are ignored. The connect and
 * disconnect hotkeys may not share a key unless both are "사용 안함".
 */
using Welroren.App.Services;
using Welroren.App.ViewModels;
using Eonevpn.Core.Security;
using Eonevpn.Core.Utils;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Welroren.App.Views
{
    /// <summary>
    /// SettingView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SettingView : UserControl
    {
        private readonly SettingViewModel _vm;
        private readonly DialogService _dialogService;

        public SettingView()
        {
            InitializeComponent();
            _dialogService = new DialogService();
            _vm = new SettingViewModel(_dialogService);

            this.DataContext = _vm;

            ApplicationVersion.Text = "ver. " + Assembly.GetExecutingAssembly().GetName().Version.ToString();


            Loaded += (_, __) =>
            {
                var setting = SecureSettings.Load();
                _vm.IsAutoLogin = setting.IsAutoLogin;
                _vm.IsAutoStart = setting.IsAutoStart;
                // An empty stored key is shown as "사용 안함", the value the combo boxes use for no
                // key bound.
                _vm.ConnectKey = string.IsNullOrEmpty(setting.ConnectKey) ? "사용 안함" : setting.ConnectKey;
                _vm.DisconnectKey = string.IsNullOrEmpty(setting.DisconnectKey) ? "사용 안함" : setting.DisconnectKey;

                // These assignments can raise the change handlers below, which then save the
                // values just loaded.
                AutoLoginCheck.IsChecked = _vm.IsAutoLogin;
                AutoStart.IsChecked = _vm.IsAutoStart;
                ConnectKey.SelectedValue = _vm.ConnectKey;
                DisConnectKey.SelectedValue = _vm.DisconnectKey;
            };
        }


        private void AutoLogin_Check(object sender, RoutedEventArgs e)
        {
            // The IsLoaded guard skips events raised before the control is loaded.
            if (sender is not CheckBox cb || !cb.IsLoaded)
            {
                return;
            }
            _vm.IsAutoLogin = cb.IsChecked.Value;
            _vm.SaveCommand.Execute(null);
        }
        private void AutoStart_Check(object sender, RoutedEventArgs e)
        {
            if (sender is not CheckBox cb || !cb.IsLoaded)
            {
                return;
            }
            _vm.IsAutoStart = cb.IsChecked.Value;
            _vm.SaveCommand.Execute(null);
        }

        private void SelectionChanged_Connect(object sender, SelectionChangedEventArgs e)
        {
            if (sender is not ComboBox cb || !cb.IsLoaded)
            {
                return;
            }

            // SelectedValue can be null or not a string during selection changes, and such events
            // are skipped.
            string selectedKey = cb.SelectedValue as string;
            if (selectedKey == null)
            {
                return;
            }

            // Compares against the other combo's current selection. If Disconnect holds "F9" and
            // Connect picks "F9", the alert is shown and Connect reverts to the saved key. "사용 안함"
            // is exempt so that both can be unbound.
            if (object.Equals(DisConnectKey.SelectedValue, selectedKey) && selectedKey != "사용 안함")
            {
                // 키가 중복되면 경고
                _dialogService.ShowAlert(Constants.AppConstants.PopupMessages.DuplicateKey);
                // Setting SelectedValue back raises SelectionChanged again with the previous key.
                cb.SelectedValue = _vm.ConnectKey; // 이전 값 유지
                return;
            }
            _vm.ConnectKey = selectedKey;
            _vm.SaveCommand.Execute(null);

        }
        private void SelectionChanged_DisConnect(object sender, SelectionChangedEventArgs e)
        {
            if (sender is not ComboBox cb || !cb.IsLoaded)
            {
                return;
            }

            string selectedKey = cb.SelectedValue as string;
            if (selectedKey == null)
            {
                return;
            }

            // Mirror of the connect check: a disconnect key that matches the current connect key
            // is rejected unless it is "사용 안함".
            if (object.Equals(ConnectKey.SelectedValue, selectedKey) && selectedKey !="사용 안함")
            {
                // 키가 중복되면 경고
                _dialogService.ShowAlert(Constants.AppConstants.PopupMessages.DuplicateKey);
                cb.SelectedValue = _vm.DisconnectKey; // 이전 값 유지
                return;
            }

            // The view model is updated only after the duplicate check passes, so a rejected
            // choice is never saved.
            _vm.DisconnectKey = selectedKey;
            _vm.SaveCommand.Execute(null);
        }
    }
}
