using System.Windows;
using System.Windows.Controls;

namespace Welroren.App.Views.Fragments
{
    /// <summary>
    /// The top row of both windows. Each window handles the two buttons: minimize, and close,
    /// which hides the window to the tray.
    /// </summary>
    public partial class ControlPanel : UserControl
    {
        public event RoutedEventHandler? MinimizeClick;
        public event RoutedEventHandler? CloseClick;

        public ControlPanel()
        {
            InitializeComponent();
        }

        private void Minimize_Click(object sender, RoutedEventArgs e)
        {
            MinimizeClick?.Invoke(sender, e);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            CloseClick?.Invoke(sender, e);
        }
    }
}
