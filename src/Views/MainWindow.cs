/*
 * Hosts the signed-in pages in ContentArea, starting with the service entry page, and swaps them
 * with a slide transition while recording the current page in App.State. The view model is created
 * on Loaded with a DialogService and becomes the DataContext. An application-wide input hook sends
 * Alt+key chords to the view model's TryHandleHotKey, but only while this window is active. The
 * dim layer is reference-counted, and closing hides the window.
 */
using Welroren.App.Navigation;
using Welroren.App.Services;
using Welroren.App.ViewModels;
using Eonevpn.Core.Animations;
using Welroren.App.Views.Fragments;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welroren.App.Views
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        // Fields
        private MainViewModel _viewModel;
        /// <summary>
        /// Outstanding ShowDim(true) requests; clamped at zero.
        /// </summary>
        private int _dimCount = 0;

        // Constructor
        public MainWindow()
        {
            InitializeComponent();
            ContentArea.Content = PageFactory.CreateServiceEntry();
            this.Loaded += MainWindow_Loaded;
        }
        #region Event Handlers
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Created on Loaded rather than in the constructor, so until then DataContext is not a
            // MainViewModel and OnPreProcessInput ignores keys.
            _viewModel = new MainViewModel(new DialogService());
            this.DataContext = _viewModel;
        }
        #endregion

        // Window Lifecycle
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // PreProcessInput sees all application input before it is routed, which lets hotkeys
            // work whichever control has focus.
            InputManager.Current.PreProcessInput += OnPreProcessInput;
        }

        private void OnPreProcessInput(object sender, PreProcessInputEventArgs e)
        {
            if (e.StagingItem.Input is not KeyEventArgs keyEvent)
            {
                return;
            }

            if (keyEvent.RoutedEvent != Keyboard.PreviewKeyDownEvent)
            {
                return;
            }

            // Only chords with Alt held are treated as hotkeys; other key presses pass through
            // untouched.
            bool isAltDown = (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt;

            if (!isAltDown)
            {
                return;
            }

            if (!this.IsActive)
            {
                return;
            }

            if (this.DataContext is not MainViewModel controller)
            {
                return;
            }

            // With Alt held, WPF reports Key.System and puts the real key in SystemKey, so Alt+C
            // arrives as Key.System with SystemKey C.
            Key key = keyEvent.Key == Key.System ? keyEvent.SystemKey : keyEvent.Key;

            if (controller.TryHandleHotKey(key))
            {
                // Marking the key handled stops the chord from reaching focused controls.
                keyEvent.Handled = true;
            }
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        // Navigation
        public async Task NavigateToPage(UserControl page, bool isBackward = false)
        {
            // The current page is recorded before the animation is awaited, so state already names
            // the new page during the transition.
            App.State.CurrentPage = page;
            await PageTransitionHelper.SlideTransitionAsync(ContentArea, page, isBackward);
        }

        // Dim Layer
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


        #region ExitPoints
        private void MiniMizeButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Hides to the tray; the tray icon shows the window again.
            Hide();
        }
        #endregion

        #region DragOut
        private void FocusOut(object sender, MouseButtonEventArgs e)
        {

            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), null);

            Keyboard.ClearFocus();
        }
        #endregion
    }
}
