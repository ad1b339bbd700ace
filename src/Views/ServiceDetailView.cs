/*
 * Shows the detail of one service identified by subId. The view model's events are subscribed on
 * Loaded and unsubscribed on Unloaded, so each visit pairs them. Back returns to a new service
 * entry page with a backward slide.
 */
using Welroren.App.ViewModels;
using Eonevpn.Core;
using Eonevpn.Core.Utils;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Welroren.App.Views
{
    /// <summary>
    /// ServiceDetailView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ServiceDetailView : UserControl
    {
        ServiceDetailViewModel _vm;
        public ServiceDetailView(string subId)
        {
            try
            {
                // Constructor failures are logged and swallowed, which can leave the control
                // without a view model or handlers.
                InitializeComponent();
                _vm = new ServiceDetailViewModel(subId, new Services.DialogService());
                DataContext = _vm;
                this.Loaded += async (_, __) =>
                {
                    // Events are subscribed before LoadService so that notifications raised during
                    // loading are received.
                    _vm.SubscribeEvents();
                    await _vm.LoadService();
                };
                this.Unloaded += (_, __) =>
                {
                    _vm.UnSubscribeEvents();                
                };
            }
            catch(Exception ex)
            {
                LogManager.Instance.Log("Exception:::: " + ex.Message);
            }
        }

        private async void Back_Click(object sender, RoutedEventArgs e)
        {
            // Navigation only works when the hosting window is a MainWindow; otherwise Back does
            // nothing.
            if (Window.GetWindow(this) is MainWindow main)
            {
                await main.NavigateToPage(Navigation.PageFactory.CreateServiceEntry(), true);
            }
        }
    }
}
