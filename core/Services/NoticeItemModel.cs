/*
 * Holds one notice of a page from ApiClient.GetNoticesAsync.
 */
namespace Eonevpn.Core.Services
{
    public class NoticeItemModel
    {
        public int No { get; set; }
        public string Title { get; set; }
        public string Date { get; set; }
    }
}
