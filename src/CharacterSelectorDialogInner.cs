/*
 * Tags an inner content block with the dialog Type for which CharacterSelectorDialog.Show
 * activates it.
 */
using UnityEngine;

public class CharacterSelectorDialogInner : MonoBehaviour
{
	public CharacterSelectorDialog.Type type;
}
