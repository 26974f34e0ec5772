/// <summary>
/// Turns each TypeCharacter into three values: a zero-based index, a ball size and a ball colour.
/// ToIndex numbers the fifteen listed characters 0 to 14. BallSize and BallColor describe the
/// character's ball, and TypeBallSizeExtension turns the size into a scale. The three switches are
/// independent, so a character added to the enum must be added to each one, or it falls to that
/// switch's default.
/// </summary>
public static class TypeCharacterExtension
{
	public static int ToIndex(this TypeCharacter enum_)
	{
		switch(enum_) {
		case TypeCharacter.Kihon:		return 0;
		case TypeCharacter.Mike:		return 1;
		case TypeCharacter.Usi:			return 2;
		case TypeCharacter.Prince:		return 3;
		case TypeCharacter.Umibozu:		return 4;
		case TypeCharacter.Tono:		return 5;
		case TypeCharacter.Zipper:		return 6;
		case TypeCharacter.Meitantei:	return 7;
		case TypeCharacter.Mucho:		return 8;
		case TypeCharacter.Boss:		return 9;
		case TypeCharacter.KigyouSenshi:return 10;
		case TypeCharacter.Red:			return 11;
		case TypeCharacter.MechMitanex:return 12;
		case TypeCharacter.Maoh:		return 13;
		case TypeCharacter.Mitanex:	return 14;
		}
		// Any unlisted value gives -1, which is not a valid array index.
		return -1;
	}
	
	/// <summary>
	/// Each size pairs with one colour in BallColor (Small Blue, Medium Green, Large Yellow) except
	/// Mitanex, Large but Red; edit both tables together.
	/// </summary>
	public static TypeBallSize BallSize(this TypeCharacter enum_)
	{
		// The fifteen characters split evenly, five per size.
		switch(enum_) {
		case TypeCharacter.Kihon:		return TypeBallSize.Small;
		case TypeCharacter.Mike:		return TypeBallSize.Medium;
		case TypeCharacter.Usi:			return TypeBallSize.Large;
		case TypeCharacter.Prince:		return TypeBallSize.Medium;
		case TypeCharacter.Umibozu:		return TypeBallSize.Small;
		case TypeCharacter.Tono:		return TypeBallSize.Large;
		case TypeCharacter.Zipper:		return TypeBallSize.Medium;
		case TypeCharacter.Meitantei:	return TypeBallSize.Small;
		case TypeCharacter.Mucho:		return TypeBallSize.Medium;
		case TypeCharacter.Boss:		return TypeBallSize.Large;
		case TypeCharacter.KigyouSenshi:return TypeBallSize.Small;
		case TypeCharacter.Red:			return TypeBallSize.Small;
		case TypeCharacter.MechMitanex:return TypeBallSize.Large;
		case TypeCharacter.Maoh:		return TypeBallSize.Medium;
		case TypeCharacter.Mitanex:	return TypeBallSize.Large;
		}
		// The Small fallback lines up with BallColor's Blue fallback, so unlisted characters still
		// follow the size-colour pairing.
		return TypeBallSize.Small;
	}
	
	public static TypeBallColor BallColor(this TypeCharacter enum_)
	{
		switch(enum_) {
		case TypeCharacter.Kihon:		return TypeBallColor.Blue;
		case TypeCharacter.Mike:		return TypeBallColor.Green;
		case TypeCharacter.Usi:			return TypeBallColor.Yellow;
		case TypeCharacter.Prince:		return TypeBallColor.Green;
		case TypeCharacter.Umibozu:		return TypeBallColor.Blue;
		case TypeCharacter.Tono:		return TypeBallColor.Yellow;
		case TypeCharacter.Zipper:		return TypeBallColor.Green;
		case TypeCharacter.Meitantei:	return TypeBallColor.Blue;
		case TypeCharacter.Mucho:		return TypeBallColor.Green;
		case TypeCharacter.Boss:		return TypeBallColor.Yellow;
		case TypeCharacter.KigyouSenshi:return TypeBallColor.Blue;
		case TypeCharacter.Red:			return TypeBallColor.Blue;
		case TypeCharacter.MechMitanex:return TypeBallColor.Yellow;
		case TypeCharacter.Maoh:		return TypeBallColor.Green;
		// No other character uses Red.
		case TypeCharacter.Mitanex:	return TypeBallColor.Red;
		}
		return TypeBallColor.Blue;
	}
}
