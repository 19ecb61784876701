/*
 * Places a tooltip next to a target rect and fills it with optional text, up to two buttons and an
 * optional header. Init fills the content, reads the render mode of the target's canvas, and works
 * out the anchor point and whether the arrow points up or down. ContentDidLoad must have stored
 * the screen rect bounds first, because the camera-space path maps into them. On appearing,
 * DrawTooltip is queued for the next willRenderCanvases to place and flip the tooltip, and for
 * camera or world-space canvases to push it back inside the screen rect.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

public class ToolTipContent : UIContent {
	[SerializeField] RectTransform m_toolTip;
	[SerializeField] RectTransform m_arrow;
	[SerializeField] RectTransform m_screenSize;
	[SerializeField] RectTransform[] m_toReverse;
	[SerializeField] RectTransform m_headerContainerTransf;
	[SerializeField] Text m_text;
	[SerializeField] UIBaseButton m_button1;
	[SerializeField] UIBaseButton m_button2;
	[SerializeField] Text m_button2value;
	[SerializeField] bool m_autoHide = true;
	[SerializeField] float m_autoHideDelay = 2f;

	Transform m_headerTransf;
	Transform m_reparentToOnDisappear;

	static readonly Vector3 yReverse = new Vector3(1f, -1f, 1f);
	const float mk_borderOffset =  11f;
	const float mk_screenVerticalLimit = 0.75f;

	Vector2 m_targetPos;
	Vector2 m_targetLeftDownLimit;
	Vector2 m_targetRightUpLimit;
	Vector2 m_leftDownLimitWS;
	Vector2 m_rightUpLimitWS;
	Vector2 m_leftDownLimitSS;
	Vector2 m_rightUpLimitSS;

	int m_id;
	ArrowSide m_arrowSide;
	RenderMode m_targetCanvasRenderMode;
	bool m_closeTappingOutside;

	/// <summary>
	/// An empty text or label hides the matching element. m_id is the target's hash code, which
	/// GetID returns.
	/// </summary>
	public void Init(bool closeTappingOutside, RectTransform targetRect, string text, string button1Label, UnityAction button1Action, string button2Label, string button2Value, UnityAction button2Action){

		m_closeTappingOutside = closeTappingOutside;
		// Returns any header from an earlier use to its own parent before the content is rebuilt.
		RemoveHeader();

		m_id = targetRect.GetHashCode();

		if (string.IsNullOrEmpty(text)) {
			m_text.gameObject.SetActive(false);
		} else {
			m_text.gameObject.SetActive(true);
			m_text.text = text;
		}
		if (string.IsNullOrEmpty(button1Label)) {
			m_button1.gameObject.SetActive(false);
		} else {
			m_button1.gameObject.SetActive(true);
			m_button1.SetLabelString (button1Label);
			m_button1.Init (button1Action);
		}
		if (string.IsNullOrEmpty(button2Label)) {
			m_button2.gameObject.SetActive(false);
		} else {
			m_button2.gameObject.SetActive(true);
			m_button2.SetLabelString (button2Label);
			m_button2value.text = button2Value;
			m_button2.Init (button2Action);
		}

		var canvas = targetRect.GetComponentInParent<Canvas>();

		// With no parent canvas, the camera-space path is used.
		m_targetCanvasRenderMode = RenderMode.ScreenSpaceCamera;
		if (canvas != null) {
			m_targetCanvasRenderMode = canvas.renderMode;
		}

		switch(m_targetCanvasRenderMode) {
		case RenderMode.ScreenSpaceOverlay:
			SetTargetOverlay (targetRect);
			break;
		case RenderMode.ScreenSpaceCamera:
		case RenderMode.WorldSpace:
			SetTargetCameraSpace (targetRect);
			break;
		}
	}

	/// <summary>
	/// Parents the header under the container while keeping its local layout, and remembers where
	/// RemoveHeader must put it back.
	/// </summary>
	public void AddHeader(Transform headerTransf, Transform reparentToOnDisappear){
		m_headerContainerTransf.gameObject.SetActive (true);
		m_headerTransf = headerTransf;
		m_reparentToOnDisappear = reparentToOnDisappear;
		headerTransf.SetParent (m_headerContainerTransf, false);
	}

	void RemoveHeader() {
		if (m_headerTransf != null) {
			m_headerTransf.SetParent(m_reparentToOnDisappear, false);
		}
		m_headerContainerTransf.gameObject.SetActive(false);
	}

	void SetTargetCameraSpace(RectTransform targetRect){

		var worldCorners = new Vector3[4];
		targetRect.GetWorldCorners(worldCorners);

		m_targetLeftDownLimit = worldCorners[0];
		m_targetRightUpLimit = worldCorners[2];

		var vpPos = MenuCameraUtils.Instance.GetUIViewPortPosition(targetRect.position);

		// Corners run bottom-left, top-left, top-right, bottom-right. A target above 0.75 of the
		// viewport height gets the arrow up, anchored at the middle of its bottom edge. Otherwise
		// the arrow points down, anchored at the middle of its top edge.
		m_arrowSide = (vpPos.y > mk_screenVerticalLimit)? ArrowSide.UP: ArrowSide.DOWN;

		var sidePos = new Vector3 ();
		switch(m_arrowSide) {
		case ArrowSide.UP:
			sidePos = (worldCorners[0] + worldCorners[3])/2;
			break;
		case ArrowSide.DOWN:
			sidePos = (worldCorners[1] + worldCorners[2])/2;
			break;
		}

		vpPos = MenuCameraUtils.Instance.GetUIViewPortPosition(sidePos);

		var diff = m_rightUpLimitWS - m_leftDownLimitWS;

		// Maps the anchor's viewport position into the screen rect's world bounds. Bounds (-5,-3)
		// to (5,3) with viewport (0.5,0.2) give (0,-1.8).
		m_targetPos = m_leftDownLimitWS + new Vector2(vpPos.x * diff.x, vpPos.y * diff.y);
	}

	void SetTargetOverlay(RectTransform targetRect) {

		Vector3[] worldCorners = new Vector3[4];
		// Corners are built as the position plus or minus half the rect size, in the same order as
		// GetWorldCorners.
		worldCorners [0] = targetRect.position + new Vector3 (-targetRect.rect.width / 2, -targetRect.rect.height / 2);
		worldCorners [1] = targetRect.position + new Vector3 (-targetRect.rect.width / 2, targetRect.rect.height / 2);
		worldCorners [2] = targetRect.position + new Vector3 (targetRect.rect.width / 2, targetRect.rect.height / 2);
		worldCorners [3] = targetRect.position + new Vector3 (targetRect.rect.width / 2, -targetRect.rect.height / 2);

		m_targetLeftDownLimit = worldCorners[0];
		m_targetRightUpLimit = worldCorners[2];

		var diff = m_rightUpLimitWS - m_leftDownLimitWS;

		// The up/down split compares the target's y against 0.75 of the screen rect height.
		m_arrowSide = (targetRect.position.y > mk_screenVerticalLimit * diff.y)? ArrowSide.UP: ArrowSide.DOWN;

		var sidePos = new Vector3 ();
		switch(m_arrowSide) {
		case ArrowSide.UP:
			sidePos = (worldCorners[0] + worldCorners[3])/2;
			break;
		case ArrowSide.DOWN:
			sidePos = (worldCorners[1] + worldCorners[2])/2;
			break;
		}

		m_targetPos = sidePos;
	}

	public int GetID(){
		return m_id;
	}

	#region ContentEvents
	/// <summary>
	/// Stores the screen rect's world-space corners, which both target paths and the border
	/// correction use.
	/// </summary>
	public override void ContentDidLoad() {

		var worldCorners = new Vector3[4];
		m_screenSize.GetWorldCorners(worldCorners);

		m_leftDownLimitWS = worldCorners[0];
		m_rightUpLimitWS = worldCorners[2];

		m_leftDownLimitSS = new Vector2 (m_screenSize.position.x - m_screenSize.rect.width/2, m_screenSize.position.y - m_screenSize.rect.height/2);
		m_rightUpLimitSS = new Vector2 (m_screenSize.position.x + m_screenSize.rect.width/2, m_screenSize.position.y + m_screenSize.rect.height/2);
	}

	protected override void ContentDidAppear() {
		if (m_autoHide) {
			// Calls the method named Hide after the delay; ContentWillDisappear cancels it if the
			// tooltip closes first.
			Invoke ("Hide", m_autoHideDelay);
		}
	}

	protected override void ContentWillAppear() {
		Canvas.willRenderCanvases += DrawTooltip;
	}

	protected override void ContentWillDisappear() {
		// Also removes DrawTooltip in case it has not run yet.
		Canvas.willRenderCanvases -= DrawTooltip;
		CancelInvoke ();
	}
	#endregion

	void DrawTooltip() {

		// Unsubscribes itself so that placement runs once per appearance.
		Canvas.willRenderCanvases -= DrawTooltip;

		m_toolTip.position = m_targetPos;

		// The tooltip centre moves away from the anchor by the arrow height plus half the
		// tooltip's own height. A 20-unit arrow and a 100-unit tooltip give 70.
		var toolTipHeightDiff = m_arrow.rect.height + m_toolTip.rect.height/2;

		// In UP mode, the tooltip and the m_toReverse elements are mirrored vertically. DOWN
		// restores unit scale on all of them.
		switch (m_arrowSide) {
		case ArrowSide.UP:
			for(int i = 0; i < m_toReverse.Length; i++){
				m_toReverse[i].localScale = yReverse;
			}
			m_toolTip.localScale = yReverse;
			m_toolTip.localPosition = new Vector2(m_toolTip.localPosition.x, m_toolTip.localPosition.y - toolTipHeightDiff);
			break;
		case ArrowSide.DOWN:
			for(int i = 0; i < m_toReverse.Length; i++){
				m_toReverse[i].localScale = Vector3.one;
			}
			m_toolTip.localScale = Vector3.one;
			m_toolTip.localPosition = new Vector2(m_toolTip.localPosition.x, m_toolTip.localPosition.y + toolTipHeightDiff);
			break;
		}

		switch(m_targetCanvasRenderMode) {
		// Overlay placement skips the border correction.
		case RenderMode.ScreenSpaceOverlay:

			break;
		case RenderMode.ScreenSpaceCamera:
		case RenderMode.WorldSpace:
			FixPositionCameraSpace ();
			break;
		}
	}

	protected override void ContentDidDisappear() {
		RemoveHeader();
	}

	/// <summary>
	/// Shifts the tooltip back inside the screen rect when its edge passes the left or right bound,
	/// and moves the arrow the opposite way by the same amount. If neither edge is past a bound, it
	/// centres the arrow.
	/// </summary>
	void FixPositionCameraSpace() {

		m_targetLeftDownLimit = new Vector2 (m_toolTip.position.x - m_toolTip.rect.width/2, m_toolTip.position.y - m_toolTip.rect.height/2);
		m_targetRightUpLimit = new Vector2 (m_toolTip.position.x + m_toolTip.rect.width/2, m_toolTip.position.y + m_toolTip.rect.height/2);

		if (m_targetLeftDownLimit.x < m_leftDownLimitWS.x) {
			// Overflow plus an 11-unit margin. Width 300, screen width 800 and local x -300 give
			// 150 − (400 − 300) + 11 = 61.
			var diffX = m_toolTip.rect.width / 2 - (m_screenSize.rect.width/2 - Mathf.Abs(m_toolTip.localPosition.x)) + mk_borderOffset;
			m_arrow.localPosition = new Vector2 (-diffX, m_arrow.localPosition.y);
			m_toolTip.localPosition += Vector3.right * diffX;
		} else if (m_targetRightUpLimit.x > m_rightUpLimitWS.x) {
			var diffX = m_toolTip.rect.width / 2 - (m_screenSize.rect.width/2 - Mathf.Abs(m_toolTip.localPosition.x)) + mk_borderOffset;
			m_arrow.localPosition = new Vector2 (diffX, m_arrow.localPosition.y);
			m_toolTip.localPosition += Vector3.left * diffX;
		} else {
			m_arrow.localPosition = new Vector2 (0f, m_arrow.localPosition.y);		
		}
	}

	public enum ArrowSide {
		UP,
		DOWN,
	}
}
