/// <summary>
/// TypeItemの拡張クラス
/// </summary>
public static class TypeItemExtension
{
    /// <summary>
    /// Maps each listed item type to a number from 1 to 4; any other value gives -1, so a negative
    /// result marks an unknown type.
    /// </summary>
    public static int ToIndex( this TypeItem enum_ )
    {
        switch ( enum_ )
        {
            case TypeItem.NekoCoin:
                return 1;
            case TypeItem.ActionPoint:
                return 2;
            case TypeItem.GoldTuna:
                return 3;
            case TypeItem.Cat:
                return 4;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Picks the message icon sprite for an item type; any other value falls back to the blank
    /// icon.
    /// </summary>
    public static string ToSprite( this TypeItem enum_ )
    {
        switch ( enum_ )
        {
            case TypeItem.NekoCoin:
                return "message_icon_coin";
            case TypeItem.ActionPoint:
                return "message_icon_stamina";
            case TypeItem.GoldTuna:
                return "message_icon_goldtuna";
            case TypeItem.Cat:
                return "message_icon_cat";
            default:
                return "message_icon_blank";
        }
    }
}
