/*
 * Recenters a parent UIScrollView on whichever UIButtonKeys child is the current UICamera
 * selection. It does this on enable, on select and after each drag ends. The first Recenter finds
 * the scroll view, disabling this component if there is none, and hooks the drag-finished
 * callbacks back to itself. The centering itself is handed to a UICenterOnChild component on the
 * same object.
 */
using UnityEngine;

public class UICenterOnSelected : MonoBehaviour {
	
	public SpringPanel.OnFinished onFinished;
	private UIScrollView mDrag;
	private GameObject mCenteredObject;
	public float springStrength = 8f;
	
	public GameObject centeredObject {
		get {
			return mCenteredObject;
		}
	}
	
	void OnSelect () {
		Recenter();
	}
		
	void OnEnable () {
		Recenter();
	}
	
	void OnDragFinished () {
		if (enabled) {
			Recenter();
		}
	}
	
	public void Recenter () {
		if (mDrag == null) {
			mDrag = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mDrag == null) {
				enabled = false;
				return;
			}
			// Replaces any earlier onDragFinished handlers on the scroll view and its scroll bars.
			mDrag.onDragFinished = OnDragFinished;
			if (mDrag.horizontalScrollBar != null) mDrag.horizontalScrollBar.onDragFinished = OnDragFinished;
			if (mDrag.verticalScrollBar != null) mDrag.verticalScrollBar.onDragFinished = OnDragFinished;
		}

	    if (mDrag.panel == null)
			return;

		Vector4 clip = mDrag.panel.clipRange;
		Transform panelTrans = mDrag.panel.cachedTransform;
		Vector3 pos = panelTrans.localPosition;
		pos.x += clip.x;
		pos.y += clip.y;
		pos = panelTrans.parent.TransformPoint(pos);
		mDrag.currentMomentum = Vector3.zero;
		Transform selectedChild = null;
		Transform trans = transform;
		foreach (UIButtonKeys child in trans.GetComponentsInChildren<UIButtonKeys>()){
			if (child.gameObject == UICamera.selectedObject){
				selectedChild = child.transform;
				break;
			}
		}
		
		if (selectedChild != null)
			 GetComponent<UICenterOnChild>().CenterOn(selectedChild.gameObject.transform);
		else
			mCenteredObject = null;
	}
}
