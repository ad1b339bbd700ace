/*
 * Shows the login form and hands the entered credentials to LoginViewModel, whose Ui signal
 * reports the outcome back on the UI thread. Once the window is idle after loading, it reads the
 * stored settings to fill in the user id. If auto-login is on with a stored id, it marks the app
 * as logged in and opens the main window without asking for a password. The password is mirrored
 * between PasswordBox and PasswordTextBox, and whichever is visible (Opacity above zero) gets
 * focus. Any edit clears the error borders and message.
 */
using Welroren.App.Navigation;
using Welroren.App.ViewModels;
using Eonevpn.Core;
using Eonevpn.Core.Security;
using Eonevpn.Core.Services;
using Eonevpn.Core.Utils;
using Welroren.App.Views.Fragments;
using System;
using System.Net.Http;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welroren.App.Views
{
    public partial class LoginWindow : Window
    {
        #region Fields
        /// <summary>
        /// Also the DataContext; its Ui event is the only path by which login results reach this
        /// window.
        /// </summary>
        private readonly LoginViewModel _loginViewModel;
        /// <summary>
        /// True while the password is being copied from one box to the other, so the change event
        /// raised by that copy returns early instead of copying back again.
        /// </summary>
        private bool _isUpdating = false;
        /// <summary>
        /// Number of outstanding ShowDim(true) requests; it never drops below zero.
        /// </summary>
        private int _dimCount = 0;
        #endregion

        #region Constructor
        public LoginWindow()
        {
            InitializeComponent();
            _loginViewModel = new LoginViewModel();
            this.DataContext = _loginViewModel;

            // Setup UI event handlers
            _loginViewModel.Ui += UiHandler;
            UserIdBox.TextChanged += Input_TextChanged;
            PasswordBox.PasswordChanged += Input_TextChanged;
            PasswordTextBox.TextChanged += Input_TextChanged;
            LoginButton.Click += LoginButton_Click;
            SignupLink.Click += SignupLink_Click;
            FindAccountLink.Click += FindAccountLink_Click;
            UserIdBox.KeyDown += LoginView_KeyDown;
            PasswordBox.KeyDown += LoginView_KeyDown;
            PasswordTextBox.KeyDown += LoginView_KeyDown;

            this.Loaded += LoginWindow_Loaded;
        }
        private void LoginWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // ApplicationIdle priority defers LoadSettings until the dispatcher has no
            // higher-priority work left, such as layout and rendering, so the window is shown
            // before the settings are read.
            this.Dispatcher.BeginInvoke(new Action(LoadSettings), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }
        private void LoadSettings()
        {
            SecureStorage setting = SecureSettings.Load();

            UserIdBox.Text = setting.UserId;
            AutoLoginCheck.IsChecked = setting.IsAutoLogin;
            ApplicationVersion.Content = "ver. " + Assembly.GetExecutingAssembly().GetName().Version.ToString();

            try
            {
                // Auto-login needs both the flag and a non-blank AutoLoginId; no password is
                // checked here, and the stored id becomes the current user directly.
                if (setting.IsAutoLogin == true && !string.IsNullOrWhiteSpace(setting.AutoLoginId))
                {
                    AutoLoginCheck.IsChecked = setting.IsAutoLogin;
                    App.State.IsLogin = true;
                    App.State.CurrentUserId = setting.AutoLoginId;
                    PageFactory.CreateMainWindow();
                }

                this.Focus();
            }
            catch (Exception ex)
            {
                // A failure during auto-login is only logged, and the login window stays up for
                // manual entry.
                LogManager.Instance.Log("AutoLogin Failed " + ex.Message);
            }
        }
        #endregion


        #region UI_Helpers
        private void UiHandler(object? sender, Eonevpn.Core.UiActions.UiSignal<Eonevpn.Core.UiActions.LoginEvents, object> s)
        {
            // Invoke runs the handler on the UI thread and blocks the raiser until it finishes, so
            // Ui may be raised from any thread.
            this.Dispatcher.Invoke(() =>
            {
                switch (s.Event)
                {
                    case Eonevpn.Core.UiActions.LoginEvents.LoginSucced:
                        // The main window is created only while the application's main window is
                        // still a LoginWindow.
                        if (Application.Current.MainWindow is LoginWindow)
                        {
                            PageFactory.CreateMainWindow();
                        }
                        break;
                    case Eonevpn.Core.UiActions.LoginEvents.IdEmpty:
                    case Eonevpn.Core.UiActions.LoginEvents.PasswordEmpty:
                        // Focus goes first to whichever password control is visible; the user id
                        // check below runs afterwards, so an empty id takes focus over the
                        // password.
                        if (PasswordBox.Password.Length == 0 || PasswordTextBox.Text.Length == 0)
                        {
                            if (PasswordBox.Opacity > 0.0)
                            {
                                PasswordBox.Focus();
                            }
                            else if (PasswordTextBox.Opacity > 0.0)
                            {
                                PasswordTextBox.Focus();
                            }
                        }

                        if (UserIdBox.Text.Length == 0)
                        {
                            UserIdBox.Focus();
                        }

                        // Both borders get the "Error" tag, which Input_TextChanged removes on the
                        // next edit.
                        UserIdBorder.Tag = "Error";
                        PasswordBorder.Tag = "Error";
                        ErrorMessageBlock.Text = "아이디/비밀번호가 일치하지 않습니다.";
                        ErrorPanel.Visibility = Visibility.Visible;
                        break;

                    case Eonevpn.Core.UiActions.LoginEvents.Unauthorized:
                        // The passwords are cleared before the error is shown because clearing
                        // raises the change events, and Input_TextChanged would otherwise wipe the
                        // new error message.
                        PasswordBox.Password = string.Empty;
                        PasswordTextBox.Text = string.Empty;
                        if (PasswordBox.Opacity > 0.0)
                        {
                            PasswordBox.Focus();
                        }
                        else if (PasswordTextBox.Opacity > 0.0)
                        {
                            PasswordTextBox.Focus();
                        }
                        PasswordBorder.Tag = "Error";
                        ErrorMessageBlock.Text = "아이디/비밀번호가 일치하지 않습니다.";
                        ErrorPanel.Visibility = Visibility.Visible;
                        break;
                    case Eonevpn.Core.UiActions.LoginEvents.Exception:
                        // Unlike the credential errors, this case leaves the border tags
                        // untouched.
                        ErrorMessageBlock.Text = "통신이 원활하지 않습니다. 잠시 후 다시 시도해주세요.";
                        ErrorPanel.Visibility = Visibility.Visible;
                        break;
                }
            });
        }


        /// <summary>
        /// Shared by the user id and both password controls; the RoutedEventArgs parameter fits
        /// both TextChanged and PasswordChanged. Typing in UserIdBox also takes the TextBox branch,
        /// which copies PasswordTextBox into PasswordBox, leaving the password unchanged while the
        /// two are in sync.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "MVVMTK0034:Direct field reference to [ObservableProperty] backing field", Justification = "<Pending>")]
        private void Input_TextChanged(object sender, RoutedEventArgs e)
        {
            // The error state is cleared before the loop guard, so it also clears on the
            // re-entrant call raised by the copy below.
            if (object.Equals(UserIdBorder.Tag, "Error"))
            {
                UserIdBorder.ClearValue(FrameworkElement.TagProperty);
            }

            if (object.Equals(PasswordBorder.Tag, "Error"))
            {
                PasswordBorder.ClearValue(FrameworkElement.TagProperty);
            }

            if (string.IsNullOrWhiteSpace(ErrorMessageBlock.Text) is false)
            {
                ErrorMessageBlock.Text = string.Empty;
                ErrorPanel.Visibility = Visibility.Collapsed;
            }

            // 루프 방지 플래그
            if (_isUpdating)
            {
                return;
            }

            _isUpdating = true;

            if (sender is TextBox)
            {
                // Setting Password raises PasswordChanged and re-enters this method, and
                // _isUpdating makes that call return right after the error clearing.
                PasswordBox.Password = PasswordTextBox.Text;
            }
            else if (sender is PasswordBox)
            {
                PasswordTextBox.Text = PasswordBox.Password;
            }

            _isUpdating = false;
        }
        #endregion
        private async void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            // Only PasswordBox is read; this works because Input_TextChanged keeps it equal to
            // PasswordTextBox. Trim drops leading and trailing spaces from both values.
            string userId = UserIdBox.Text.Trim() ?? string.Empty;
            string password = PasswordBox.Password.Trim() ?? string.Empty;
            bool isAutoLogin = AutoLoginCheck.IsChecked == true;
            // The third argument is always false here; auto-login is taken from the checkbox.
            await _loginViewModel?.Login(userId, password, false, isAutoLogin);
        }


        /// <summary>
        /// Enter in any of the three input fields raises Click on LoginButton, which runs
        /// LoginButton_Click. Marking the key handled stops it from routing further.
        /// </summary>
        private void LoginView_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    LoginButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    e.Handled = true;
                    break;

            }
        }
        private void SignupLink_Click(object sender, RoutedEventArgs e)
        {
            // Opens the sign-up page in the system's default handler for the address.
            _ = System.Diagnostics.Process.Start(@"https://portal.example/signup");
        }
        private void FindAccountLink_Click(object sender, RoutedEventArgs e)
        {
            _ = System.Diagnostics.Process.Start(@"https://portal.example/user/find-id");
        }


        #region ExitPoints
        private void MiniMizeButton_Click(object sender, RoutedEventArgs e)
        {
            // Acts on the application's main window, which is not necessarily this instance.
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Hides rather than closes, so the application keeps running.
            Application.Current.MainWindow?.Hide();
        }
        #endregion

        #region Dim
        /// <summary>
        /// Reference-counted dim layer: after two ShowDim(true) calls and one ShowDim(false), the
        /// count is 1 and the dim stays visible. A further ShowDim(false) clamps the count at 0.
        /// </summary>
        public void ShowDim(bool show)
        {
            if (show == true)
            {
                _dimCount++;
            }
            else
            {
                _dimCount = Math.Max(0, _dimCount - 1);
            }

            DimLayer.Visibility = _dimCount > 0 ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion
        #region DragOut
        private void DragPoint(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is only valid while the left button is down, which is why the button
                // state is checked first.
                Window.GetWindow(this)?.DragMove();
            }
        }

        private void FocusOut(object sender, MouseButtonEventArgs e)
        {

            // Clearing the scope's logical focus and then keyboard focus makes the focused input
            // lose focus when the user clicks empty space.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), null);

            Keyboard.ClearFocus();
        }
        #endregion
    }

}
