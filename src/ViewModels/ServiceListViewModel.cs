/*
 * Holds the signed-in user's services for the list page and refills them on each LoadServices.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Eonevpn.Core.Services;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Welroren.App.ViewModels
{
    public class ServiceListViewModel : ObservableObject
    {
        public ObservableCollection<ServiceItemModel> Services { get; } = new ObservableCollection<ServiceItemModel>();

        /// <summary>
        /// Fills the list with the signed-in user's services.
        /// </summary>
        public async Task LoadServices()
        {
            var services = await ApiClient.GetServicesAsync(App.State.CurrentUserId);
            // Because the list is cleared after the await, the old items stay shown while loading;
            // a failed request leaves the list empty.
            Services.Clear();
            foreach (var service in services)
            {
                Services.Add(service);
            }
        }
    }
}
