/*
 * Keeps a list of notices paged from ApiClient: LoadNotices replaces it with one page, and
 * LoadNoticesMore appends the pages after it one at a time. Both go through Append, which records
 * the page, the size and whether the page came back full, so LoadNoticesMore does nothing until
 * LoadNotices has run.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Eonevpn.Core.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Welroren.App.ViewModels
{
    public partial class NoticeViewModel : ObservableObject
    {
        private int _page;
        private int _size;
        private bool _hasMore;

        public ObservableCollection<NoticeItemModel> Notices { get; } = new ObservableCollection<NoticeItemModel>();

        [ObservableProperty]
        private bool _isLoading;

        [ObservableProperty]
        private bool _isMoreLoading;

        /// <summary>
        /// Replaces the list with the given page.
        /// </summary>
        public async Task LoadNotices(int page, int size)
        {
            IsLoading = true;
            var notices = await ApiClient.GetNoticesAsync(page, size);
            Notices.Clear();
            Append(page, size, notices);
            IsLoading = false;
        }

        /// <summary>
        /// Appends the next page, until a page comes back shorter than the page size.
        /// </summary>
        public async Task LoadNoticesMore()
        {
            if (!_hasMore)
            {
                return;
            }
            IsMoreLoading = true;
            var notices = await ApiClient.GetNoticesAsync(_page + 1, _size);
            Append(_page + 1, _size, notices);
            IsMoreLoading = false;
        }

        private void Append(int page, int size, List<NoticeItemModel> notices)
        {
            foreach (var notice in notices)
            {
                Notices.Add(notice);
            }
            _page = page;
            _size = size;
            // With size 10, a page of 10 items allows another request and a page of 7 stops; a
            // full last page costs one more request, which comes back empty.
            _hasMore = notices.Count == size;
        }
    }
}
