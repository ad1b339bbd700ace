using System.Windows;

namespace Welroren.App.Views
{
    /// <summary>
    /// The tray icon's menu. App places it by its fixed Width and Height and toggles it by
    /// _isTrayMenuOpen.
    /// </summary>
    public partial class TrayMenu : Window
    {
        public bool _isTrayMenuOpen = false;

        public TrayMenu()
        {
            InitializeComponent();
            Deactivated += (_, __) =>
            {
                Hide();
                _isTrayMenuOpen = false;
            };
        }

        private void Open_Click(object sender, RoutedEventArgs e)
        {
            ((App)Application.Current).ShowMainWindow();
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            ((App)Application.Current).ExitApp();
        }
    }
}
