/*
 * Turns each of the three buttons into a fresh page from PageFactory and hands it to the hosting
 * MainWindow's NavigateToPage.
 */
using System.Windows;
using System.Windows.Controls;
using Welroren.App.Navigation;

namespace Welroren.App.Views.Fragments
{
    /// <summary>
    /// The bottom row of the main window: services, notices and settings.
    /// </summary>
    public partial class NavigationPanel : UserControl
    {
        public NavigationPanel()
        {
            InitializeComponent();
        }

        private async void Navigate(UserControl page)
        {
            // When the panel is not inside a MainWindow, the page is dropped without being shown.
            if (Window.GetWindow(this) is MainWindow main)
            {
                await main.NavigateToPage(page);
            }
        }

        private void Services_Click(object sender, RoutedEventArgs e) => Navigate(PageFactory.CreateServiceEntry());

        private void Notices_Click(object sender, RoutedEventArgs e) => Navigate(PageFactory.CreateNotice());

        private void Settings_Click(object sender, RoutedEventArgs e) => Navigate(PageFactory.CreateSetting());
    }
}
