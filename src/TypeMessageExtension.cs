/// <summary>
/// TypeMessageの拡張クラス
/// </summary>
public static class TypeMessageExtension
{
    /// <summary>
    /// Maps each listed message type to a number from 1 to 5; any type not listed returns -1.
    /// </summary>
    public static int ToIndex( this TypeMessage enum_ )
    {
        switch ( enum_ )
        {
            case TypeMessage.Present:
                return 1;
            case TypeMessage.News:
                return 2;
            case TypeMessage.GameUserItem:
                return 3;
            case TypeMessage.FacebookUserItem:
                return 4;
            case TypeMessage.UseFree:
                return 5;
            default:
                return -1;
        }
    }
}
