using System.Windows;
using System.Windows.Controls;
using Welroren.App.Views;

namespace Welroren.App.Navigation
{
    public static class PageFactory
    {
        /// <summary>
        /// Shows the main window, titled "Main" for ActivateExistingInstance, as the application's
        /// main window and closes the sign-in window.
        /// </summary>
        public static void CreateMainWindow()
        {
            var login = Application.Current.MainWindow;
            var main = new MainWindow { Title = "Main", WindowStartupLocation = WindowStartupLocation.CenterScreen };
            Application.Current.MainWindow = main;
            main.Show();
            login?.Close();
        }

        public static UserControl CreateServiceEntry()
        {
            return new ServiceListView();
        }

        public static UserControl CreateNotice()
        {
            return new NoticeView();
        }

        public static UserControl CreateSetting()
        {
            return new SettingView();
        }
    }
}
