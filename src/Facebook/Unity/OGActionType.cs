/*
 * Action types SEND, ASKFOR and TURN, with values zero to two.
 */
namespace Facebook.Unity
{
    public enum OGActionType
    {
        SEND,
        ASKFOR,
        TURN
    }
}
