/*
 * Lists notices through NoticeViewModel. It loads the first page of 20 whenever the view is
 * loaded, loads more when the list is scrolled to the bottom, and opens a clicked notice on the
 * home site in the default handler.
 */
using Welroren.App.ViewModels;
using Eonevpn.Core.Security;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welroren.App.Views
{
    /// <summary>
    /// NoticeView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class NoticeView : UserControl
    {
        private readonly NoticeViewModel _noticeViewModel;

        public NoticeView()
        {
            InitializeComponent();
            _noticeViewModel = new NoticeViewModel();
            DataContext = _noticeViewModel;
            this.Loaded += async (_, __) =>
            {
                // Loaded fires each time the control enters the visual tree, so returning to this
                // view reloads from page 1.
                await _noticeViewModel.LoadNotices(1, 20);
            };
        }

        private void OnNoticeClick(object sender, MouseButtonEventArgs e)
        {
            if (Application.Current.MainWindow is MainWindow)
            {
                var item = sender as FrameworkElement;
                if (item?.DataContext is Eonevpn.Core.Services.NoticeItemModel dataItem)
                {
                    // The address is built from HomeURL and the item's No, giving
                    // "{HomeURL}/support/notice/15" for notice 15.
                    _ = Process.Start(string.Format("{0}/support/notice/{1}", SecureSettings.Options.HomeURL, dataItem.No));
                }
            }
            // Marked handled even when nothing was opened, so the click does not bubble further.
            e.Handled = true;
        }

        private async void ScrollNotice_Change(object sender, ScrollChangedEventArgs e)
        {
            // Scroll events caused by the content or viewport changing size are ignored, so new
            // items extending the list do not trigger another load.
            if (e.ExtentHeightChange != 0 || e.ViewportHeightChange != 0)
            {
                return;
            }

            if (sender is not ScrollViewer scrollviewer)
                return;

            // A zero scrollable height means the content fits, and it would also make the ratio
            // below a division by zero.
            if (scrollviewer.ScrollableHeight == 0)
                return;

            // A ratio of 1.0 means the offset is at the bottom; IsMoreLoading keeps overlapping
            // requests from starting.
            if (scrollviewer.VerticalOffset / scrollviewer.ScrollableHeight >= 1.0 && !_noticeViewModel.IsMoreLoading)
            {
                await _noticeViewModel.LoadNoticesMore();
            }
        }
    }
}
