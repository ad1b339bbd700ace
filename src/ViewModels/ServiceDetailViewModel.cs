/*
 * Backs one service's detail page: it looks the service up by its SubId in the signed-in user's
 * list, and it dials or hangs up the shared VpnConnection. IsConnected starts from the
 * connection's state and then follows StateChanged while subscribed, so a page pairs
 * SubscribeEvents with UnSubscribeEvents to keep the singleton's event from holding this view
 * model. Failures show an alert through the dialog service.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Eonevpn.Core.Services;
using System.Linq;
using System.Threading.Tasks;
using Welroren.App.Constants;
using Welroren.App.Services;

namespace Welroren.App.ViewModels
{
    public partial class ServiceDetailViewModel : ObservableObject
    {
        private readonly string _subId;
        private readonly DialogService _dialogService;

        [ObservableProperty]
        private ServiceItemModel? _service;

        [ObservableProperty]
        private bool _isConnected;

        public ServiceDetailViewModel(string subId, DialogService dialogService)
        {
            _subId = subId;
            _dialogService = dialogService;
        }

        /// <summary>
        /// Finds this service among the signed-in user's services.
        /// </summary>
        public async Task LoadService()
        {
            var services = await ApiClient.GetServicesAsync(App.State.CurrentUserId);
            // Service stays null when no service has this SubId, and Connect then shows an alert
            // without dialing.
            Service = services.FirstOrDefault(s => s.SubId == _subId);
            IsConnected = VpnConnection.Instance.IsConnected;
        }

        public void SubscribeEvents()
        {
            VpnConnection.Instance.StateChanged += OnStateChanged;
        }

        public void UnSubscribeEvents()
        {
            VpnConnection.Instance.StateChanged -= OnStateChanged;
        }

        private void OnStateChanged(object? sender, bool connected)
        {
            IsConnected = connected;
        }

        [RelayCommand]
        private async Task Connect()
        {
            // The credentials come from the loaded Service; IsConnected changes through
            // StateChanged, not here.
            if (Service == null || !await VpnConnection.Instance.ConnectAsync(Service.Server, Service.VpnId, Service.VpnPassword))
            {
                _dialogService.ShowAlert(AppConstants.PopupMessages.ConnectFailed);
            }
        }

        [RelayCommand]
        private async Task Disconnect()
        {
            // Hangs up the entry by its name, whether or not this page's service dialed it.
            if (!await VpnConnection.Instance.DisconnectAsync())
            {
                _dialogService.ShowAlert(AppConstants.PopupMessages.DisconnectFailed);
            }
        }
    }
}
