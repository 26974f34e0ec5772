/*
 * Maps each box material to a speed effect level from 0 to 3: Cardboard 0, Wood 1, Iron 2, Ice and
 * Snow 3, and any other value 1.
 */
using UnityEngine;

public static class TypeBoxMaterialExtension
{
	public static int SpeedEffectLevel(this TypeBoxMaterial enum_)
	{
		switch (enum_)
		{
			case TypeBoxMaterial.Cardboard: return 0;
			case TypeBoxMaterial.Wood: return 1;
			case TypeBoxMaterial.Iron: return 2;
			case TypeBoxMaterial.Ice: return 3;
			case TypeBoxMaterial.Snow: return 3;
			default: return 1;
		}
	}
}
