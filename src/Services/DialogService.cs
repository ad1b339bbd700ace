using Eonevpn.Core.Security;
using System;
using System.Windows;
using Welroren.App.Views;

namespace Welroren.App.Services
{
    public class DialogService
    {
        /// <summary>
        /// Dims the current main window while a modal message box over it shows the message.
        /// </summary>
        public void ShowAlert(string message)
        {
            var owner = Application.Current.MainWindow;
            Action<bool> showDim = owner switch
            {
                LoginWindow login => login.ShowDim,
                MainWindow main => main.ShowDim,
                _ => _ => { }
            };

            showDim(true);
            MessageBox.Show(owner, message, SecureSettings.Options.BrandName);
            showDim(false);
        }
    }
}
