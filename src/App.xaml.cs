/*
 * Starts the tray-based desktop client and keeps it to a single running instance. OnStartup runs
 * the gates in order: command-line arguments are saved to a file, a second launch asks the running
 * copy to show itself, and a non-elevated launch relaunches itself as administrator. Only after
 * these gates pass does it set up the tray icon, core settings and the connection service, wait
 * for the update check, and open the login window. A registered window message, handled by
 * HandleMessage, lets a later launch bring an existing window to the front.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Welroren.App.ViewModels;
using Welroren.App.Views;
using Application = System.Windows.Application;
using Control = System.Windows.Forms.Control;
using DragEventArgs = System.Windows.Forms.DragEventArgs;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using NotifyIcon = System.Windows.Forms.NotifyIcon;


namespace Welroren.App
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        const string MAIN_VIEW_NAME = "MainWindow";
        /// <summary>
        /// Static, so one state object is shared by the whole process.
        /// </summary>
        public static AppState State { get; } = new AppState();
        private static Mutex? _mutex;
        /// <summary>
        /// RegisterWindowMessage gives the same id to every process that registers the same string,
        /// so the posting instance and the receiving instance agree on it.
        /// </summary>
        private static readonly int ShowAppMessage = RegisterWindowMessage("show_Welroren");

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int RegisterWindowMessage(string lpString);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern IntPtr FindWindow(string? lpClassName, string? lpWindowName);

        protected override async void OnStartup(StartupEventArgs e)
        {
            // The mutex is requested already owned; createdNew is false when another process holds
            // the name.
            _mutex = new Mutex(true, "Welroren", out bool createdNew);
            // Arguments are checked before the instance test, so a launch with arguments always
            // just records them and exits, whether or not another copy is running.
            if (e.Args.Length > 0)
            {
                ProcessArguments(e.Args);
                Shutdown();
                return;
            }

            if (!createdNew)
            {
                ActivateExistingInstance();
                Shutdown();
                return;
            }

            // 관리자 권한 확인 및 재시작 로직
            if (!IsRunAsAdministrator())
            {
                // The mutex is let go before the elevated copy starts, so that copy can take it.
                // This process then shuts down whether the launch succeeds or fails.
                _mutex.ReleaseMutex();
                _mutex.Dispose();
                RestartAsAdmin();
                Shutdown();
                return;
            }
            base.OnStartup(e);

            // Sets WPF to software-only rendering for the whole process.
            RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;

            // NotifyIcon 초기화
            try
            {
                var dir = AppDomain.CurrentDomain.BaseDirectory;
                _notifyIcon = new NotifyIcon
                {
                    Icon = new System.Drawing.Icon(Path.Combine(dir, "Assets", "Icon.ico")),
                    Visible = true,
                    Text = "Welroren"
                };
                _notifyIcon.MouseDown += NotifyIcon_MouseDown;
                _notifyIcon.DoubleClick += (_, _) =>
                {
                    ShowMainWindow();
                };
            }
            catch
            {
                // A null icon leaves the app running without a tray entry; OnExit uses a
                // null-conditional call on it for this reason.
                _notifyIcon = null;
            }

            // The protection scope and entropy have the types used by Windows data protection.
            // LocalMachine scope means data protected this way can be read by any account on the
            // same machine.
            Eonevpn.Core.Security.SecureSettings.Initialize(new Eonevpn.Core.Security.SecureOptions
            {
                BrandName = "Welroren",
                HomeURL = "https://www.vpnbrand.example",
                AdmURL = "https://adm.vpnbrand.example",
                Entropy = Encoding.UTF8.GetBytes("ENTROPY_PLACEHOLDER"),
                Scope = System.Security.Cryptography.DataProtectionScope.LocalMachine,
                DefaultConnectSelected = "사용 안함",
                DefaultDisConnectSelected = "사용 안함", 
                AppVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()
            });

            Eonevpn.Core.Services.VpnConnection.Initialize("Welroren");

            var settingManager = new Eonevpn.Core.Utils.SettingManager("Welroren");
            // Because this is awaited, the login window only appears after the update check
            // finishes.
            await settingManager.CheckForUpdatesAsync("Updater", 1);

            StartWindow();
        }
        private NotifyIcon _notifyIcon;
        private TrayMenu _trayMenu;
        public NotifyIcon TrayIcon
        {
            get { return _notifyIcon; }
        }
        public TrayMenu TrayMenu
        {
            get { return _trayMenu; }
        }

        // NotifyIcon 관련 메서드 및 필드
        public bool _isExit = false;

        /// <summary>
        /// A right click works as a toggle. If the menu is open, it is hidden. Otherwise the menu
        /// is created once, on the first use, and then shown. Other buttons do nothing here; the
        /// double-click handler opens the main window.
        /// </summary>
        private void NotifyIcon_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (TrayMenu != null && TrayMenu._isTrayMenuOpen)
                {
                    TrayMenu.Hide();
                    TrayMenu._isTrayMenuOpen = false;
                    return;
                }
                else if (TrayMenu == null)
                {
                    _trayMenu = new TrayMenu();
                }

                ShowTrayMenu();
                TrayMenu._isTrayMenuOpen = true;
            }
        }
        private void ShowTrayMenu()
        {
            // Places the menu's bottom-right corner at the cursor, lowered by 10. For example,
            // with the cursor at (1900, 1060) and a 200×300 menu, Left is 1700 and Top is 770.
            ObnoRel.Helper.ScaleParseHelper.getMouseCursorPosition(out var point);
            TrayMenu.Left = point.X - TrayMenu.Width;
            TrayMenu.Top = point.Y - TrayMenu.Height + 10;
            TrayMenu.Topmost = true;
            TrayMenu.Show();
            TrayMenu.Activate();
            TrayMenu.Focusable = true;
            TrayMenu.Focus();
        }
        /// <summary>
        /// Does nothing until a main window has been assigned. Otherwise it shows the window,
        /// restores it from minimized, and activates it.
        /// </summary>
        internal void ShowMainWindow()
        {
            if (Current.MainWindow == null)
                return;

            if (!Current.MainWindow.IsVisible)
                Current.MainWindow.Show();

            if (Current.MainWindow.WindowState == WindowState.Minimized)
                Current.MainWindow.WindowState = WindowState.Normal;

            Current.MainWindow.Activate();
        }
        internal async void ExitApp()
        {
            // The disconnect is awaited before the flag is set and the tray icon is hidden, so
            // shutdown starts only after the disconnect call returns.
            await Eonevpn.Core.Services.VpnConnection.Instance?.DisconnectAsync();
            _isExit = true;
            TrayIcon.Visible = false;
            Application.Current.Shutdown();
        }

        /// <summary>
        /// The messages are only posted, not sent. This method returns right away, and the running
        /// instance reacts when HandleMessage sees the message.
        /// </summary>
        private static void ActivateExistingInstance()
        {
            // These lookups match by window title, so they only find windows titled exactly "Main"
            // or "Login". StartWindow sets the "Login" title, PageFactory.CreateMainWindow the "Main" one.
            IntPtr handle = FindWindow(null, "Main");
            if (handle != IntPtr.Zero)
                PostMessage(handle, (uint)ShowAppMessage, IntPtr.Zero, IntPtr.Zero);

            IntPtr login = FindWindow(null, "Login");
            if (login != IntPtr.Zero)
                PostMessage(login, (uint)ShowAppMessage, IntPtr.Zero, IntPtr.Zero);
        }

        // 관리자 권한 확인 메서드
        private bool IsRunAsAdministrator()
        {
            // Checks the token of the current process, so a non-elevated launch by an
            // administrator account still counts as not elevated.
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        // 현재 프로세스를 관리자 권한으로 재시작
        private static bool RestartAsAdmin()
        {
            try
            {
                ProcessStartInfo processInfo = new ProcessStartInfo();
                // The runas verb needs UseShellExecute to be true. It raises the elevation prompt,
                // and declining it makes Process.Start throw, which this method turns into false.
                processInfo.FileName = Process.GetCurrentProcess().MainModule.FileName;
                processInfo.UseShellExecute = true;
                processInfo.Verb = "runas"; // 관리자 권한으로 실행

                Process.Start(processInfo);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        private void StartWindow()
        {
            _window = new LoginWindow();
            _window.Title = "Login";
            _window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _window.Show();
            // Setting Topmost on and then off brings the window to the front without leaving it
            // always on top.
            _window.Topmost = true;
            _window.Activate();
            _window.Topmost = false;
            // The message hook is only attached here, after the login window has been shown, so a
            // show request that arrives earlier is not handled.
            System.Windows.Interop.ComponentDispatcher.ThreadPreprocessMessage += HandleMessage;
        }
        private static void ProcessArguments(string[] args)
        {
            try
            {
                // For example, the arguments "connect" and "a" become "connect a". Each call
                // overwrites Key\Command.txt under the app folder, creating the folder first, and
                // any I/O error is swallowed.
                var content = string.Join(" ", args);
                var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Key", "Command.txt");
                Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                File.WriteAllText(path, content);
            }
            catch (Exception)
            {
            }
        }
        private void HandleMessage(ref System.Windows.Interop.MSG msg, ref bool handled)
        {
            if (msg.message != ShowAppMessage)
                return;

            // Chooses the first loaded window in the application's window list and falls back to
            // MainWindow. Such a window is un-hidden, restored (even from maximized), and brought
            // forward using the same Topmost toggle.
            var target = Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsLoaded) ?? Current.MainWindow;
            if (target == null)
                return;

            if (target.Visibility != Visibility.Visible)
                target.Visibility = Visibility.Visible;

            if (target.WindowState != WindowState.Normal)
                target.WindowState = WindowState.Normal;

            bool wasTopmost = target.Topmost;
            target.Topmost = true;
            target.Activate();
            target.Topmost = wasTopmost;

            // Marks the message as handled only when a window was actually brought forward.
            handled = true;
        }
        private LoginWindow? _window;
        protected override void OnExit(ExitEventArgs e)
        {
            // Disposing the icon takes it out of the notification area when the app exits.
            TrayIcon?.Dispose();
            base.OnExit(e);
        }
    }
}
