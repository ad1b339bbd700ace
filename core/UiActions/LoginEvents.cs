/*
 * Lists the outcomes of ApiClient.LoginAsync, which LoginViewModel raises unchanged to its view.
 */
namespace Eonevpn.Core.UiActions
{
    public enum LoginEvents
    {
        LoginSucced,
        IdEmpty,
        PasswordEmpty,
        Unauthorized,
        Exception
    }
}
