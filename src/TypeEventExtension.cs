/// <summary>
/// Numbers two TypeEvent values as 1 and 2; all others give 0.
/// </summary>
public static class TypeEventExtension
{
    public static int ToIndex(this TypeEvent enum_)
    {
        switch (enum_) {
        case TypeEvent.NoActionPointForSpecialStage: return 1;
        case TypeEvent.CatSale: return 2;
        }
        return 0;
    }
}
