using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Controls;

namespace Welroren.App.ViewModels
{
    /// <summary>
    /// The session: who is signed in and which page the main window shows.
    /// </summary>
    public partial class AppState : ObservableObject
    {
        [ObservableProperty]
        private bool _isLogin;

        [ObservableProperty]
        private string _currentUserId = string.Empty;

        [ObservableProperty]
        private UserControl? _currentPage;
    }
}
