/*
 * Shows the service list, loads it each time the view is loaded, and opens a detail page for the
 * clicked row.
 */
using Eonevpn.Core.Services;
using System.Windows;
using System.Windows.Controls;
using Welroren.App.ViewModels;

namespace Welroren.App.Views
{
    /// <summary>
    /// The user's services. Choosing one opens its detail page.
    /// </summary>
    public partial class ServiceListView : UserControl
    {
        private readonly ServiceListViewModel _vm = new ServiceListViewModel();

        public ServiceListView()
        {
            InitializeComponent();
            DataContext = _vm;
            Loaded += async (_, __) => await _vm.LoadServices();
        }

        private async void Service_Click(object sender, RoutedEventArgs e)
        {
            // The clicked element's DataContext is the row's service, and only its SubId is passed
            // to the detail page.
            if ((sender as FrameworkElement)?.DataContext is ServiceItemModel service && Window.GetWindow(this) is MainWindow main)
            {
                await main.NavigateToPage(new ServiceDetailView(service.SubId));
            }
        }
    }
}
