/// <summary>
/// Five box materials numbered 0 to 4; Cardboard is the default.
/// </summary>
public enum TypeBoxMaterial
{
	Cardboard,
	Wood,
	Iron,
	Ice,
	Snow,
}
