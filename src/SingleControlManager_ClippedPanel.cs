/*
 * Scales a clipped panel and its listed child widgets by one shared ratio, so their clip area,
 * sizes and offsets keep the same proportions.
 */
using UnityEngine;

public class SingleControlManager_ClippedPanel : SingleControlManager
{
	[System.Serializable]
	public class ManagedClippedChild
	{
		public UIWidget widget;
		/// <summary>
		/// Holds unscaled values: x and y are the widget's local position, and width and height are
		/// its size.
		/// </summary>
		public Rect sizeAndPosition;
	}

	private UIPanel panel;

	public ManagedClippedChild[] clippedChild;
	public Vector2 panelClipSize;

	public override void SetupPositionAndScale()
	{
		transform.localPosition = getTargetPos();
		float scaleRatio = getScaleRatio();
		panel = GetComponent<UIPanel>();
		// The clip region is centred on the panel origin, and its size is the unscaled clip size
		// times the ratio.
		panel.clipRange = new Vector4(0f, 0f, panelClipSize.x * scaleRatio, panelClipSize.y * scaleRatio);
		if (clippedChild != null)
		{
			for (int i = 0; i < clippedChild.Length; i++)
			{
				ManagedClippedChild managedClippedChild = clippedChild[i];
				// The int cast truncates, so a width of 33 at ratio 1.5 gives 49.5, which becomes
				// 49.
				managedClippedChild.widget.width = (int)((float)managedClippedChild.sizeAndPosition.width * scaleRatio);
				managedClippedChild.widget.height = (int)((float)managedClippedChild.sizeAndPosition.height * scaleRatio);
				// Using the same ratio keeps each offset proportional to the scaled sizes, and z
				// is set to zero.
				managedClippedChild.widget.transform.localPosition = new Vector3(managedClippedChild.sizeAndPosition.x, managedClippedChild.sizeAndPosition.y) * scaleRatio;
			}
		}
	}
}
