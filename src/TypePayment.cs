/// <summary>
/// Payment kinds 0 to 3: Unknown at zero, then Free, Coin and Tuna.
/// </summary>
public enum TypePayment
{
	Unknown,
	Free,
	Coin,
	Tuna
}
