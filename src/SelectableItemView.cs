using UnityEngine;

/// <summary>
/// A list item that can be shown as the selected one; a subclass decides how the selection looks.
/// </summary>
public abstract class SelectableItemView : MonoBehaviour
{
	public abstract void SetGraphicSelection(bool active);
}
