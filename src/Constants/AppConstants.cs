/*
 * Holds the messages that view models pass to DialogService.ShowAlert, which shows them titled
 * with the brand name over a dimmed window.
 */
namespace Welroren.App.Constants
{
    public static class AppConstants
    {
        public static class PopupMessages
        {
            public const string DuplicateKey = "이미 다른 단축키에 지정된 키입니다.";
            public const string ConnectFailed = "VPN 연결에 실패했습니다.";
            public const string DisconnectFailed = "VPN 연결 해제에 실패했습니다.";
            public const string SaveFailed = "설정을 저장하지 못했습니다.";
        }
    }
}
