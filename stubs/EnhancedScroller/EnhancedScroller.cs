// Stand-in for EnhancedScroller's EnhancedUI.EnhancedScroller.EnhancedScroller (uGUI recycling list
// asset): a vertical list that asks its Delegate for the number of cells, their sizes and their
// views, keeps the views of the cells in sight (all of them when it has no height of its own),
// recycles the others and keeps the scroll position, raising scrollerScrolled when it moves.
// Cells lie one after the other with no spacing. Declared inside its namespace, as the game's
// files in that namespace expect. Stand-in, not the vendor's code.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
	public class EnhancedScroller : MonoBehaviour
	{
		public enum TweenType
		{
			linear
		}

		public enum CellViewPositionEnum
		{
			Before,
			After
		}

		/// <summary>Raised whenever the scroll position changes.</summary>
		public ScrollerScrolledDelegate scrollerScrolled;

		private IEnhancedScrollerDelegate m_delegate;
		private GameObject m_container;
		private float m_scrollPosition;
		private readonly List<float> m_cellSizes = new List<float>();
		private readonly List<float> m_cellOffsets = new List<float>();
		private readonly List<EnhancedScrollerCellView> m_activeViews = new List<EnhancedScrollerCellView>();
		private readonly List<EnhancedScrollerCellView> m_recycledViews = new List<EnhancedScrollerCellView>();
		private readonly Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView> m_prefabOfView = new Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView>();
		private Coroutine m_tween;

		public IEnhancedScrollerDelegate Delegate
		{
			get { return m_delegate; }
			set { m_delegate = value; }
		}

		/// <summary>The offset of the top of the view from the top of the first cell.</summary>
		public float ScrollPosition
		{
			get { return m_scrollPosition; }
			set
			{
				float position = Mathf.Clamp(value, 0f, ScrollSize);
				if (position == m_scrollPosition)
				{
					return;
				}
				m_scrollPosition = position;
				ShowVisibleCells();
				if (scrollerScrolled != null)
				{
					// Like a vertical scroll rect: 1 at the top, 0 at the bottom.
					float normalized = ScrollSize > 0f ? m_scrollPosition / ScrollSize : 0f;
					scrollerScrolled(this, new Vector2(0f, 1f - normalized), m_scrollPosition);
				}
			}
		}

		/// <summary>The child object the cell views are placed under (with a VerticalLayoutGroup).</summary>
		private GameObject Container
		{
			get
			{
				if (m_container == null)
				{
					m_container = new GameObject("Container");
					m_container.transform.SetParent(transform, false);
					m_container.AddComponent<VerticalLayoutGroup>();
				}
				return m_container;
			}
		}

		/// <summary>The height of the visible area, 0 when the scroller has no rectangle.</summary>
		private float ViewSize
		{
			get
			{
				RectTransform rectTransform = transform as RectTransform;
				return rectTransform != null ? Mathf.Max(rectTransform.rect.height, 0f) : 0f;
			}
		}

		private float ContentSize
		{
			get { return m_cellOffsets.Count == 0 ? 0f : m_cellOffsets[m_cellOffsets.Count - 1] + m_cellSizes[m_cellSizes.Count - 1]; }
		}

		private float ScrollSize
		{
			get { return Mathf.Max(ContentSize - ViewSize, 0f); }
		}

		private void Awake()
		{
			_ = Container;
		}

		/// <summary>Asks the delegate for every cell again and shows those in sight.</summary>
		public void ReloadData()
		{
			m_cellSizes.Clear();
			m_cellOffsets.Clear();
			if (m_delegate != null)
			{
				// Sizes are asked while the old views are still active, so a delegate can measure them.
				int count = m_delegate.GetNumberOfCells(this);
				float offset = 0f;
				for (int i = 0; i < count; i++)
				{
					float size = m_delegate.GetCellViewSize(this, i);
					m_cellOffsets.Add(offset);
					m_cellSizes.Add(size);
					offset += size;
				}
			}
			ClearActive();
			m_scrollPosition = Mathf.Clamp(m_scrollPosition, 0f, ScrollSize);
			ShowVisibleCells();
		}

		/// <summary>Lets every shown view redraw itself.</summary>
		public void RefreshActiveCellViews()
		{
			EnhancedScrollerCellView[] views = m_activeViews.ToArray();
			for (int i = 0; i < views.Length; i++)
			{
				views[i].RefreshCellView();
			}
		}

		/// <summary>Recycles every shown view.</summary>
		public void ClearActive()
		{
			while (m_activeViews.Count > 0)
			{
				Recycle(m_activeViews[m_activeViews.Count - 1]);
			}
		}

		/// <summary>A recycled view made from this prefab, or a new copy of it placed under the scroller.</summary>
		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
		{
			EnhancedScrollerCellView view = m_recycledViews.Find(v => v != null && MadeFrom(v, cellPrefab));
			if (view != null)
			{
				m_recycledViews.Remove(view);
			}
			else
			{
				GameObject copy = Instantiate(cellPrefab.gameObject, Container.transform);
				view = copy.GetComponent<EnhancedScrollerCellView>();
				m_prefabOfView[view] = cellPrefab;
			}
			view.gameObject.SetActive(true);
			view.active = true;
			return view;
		}

		/// <summary>The shown view of that data index, or null when it is not shown.</summary>
		public EnhancedScrollerCellView GetActiveCellView(int dataIndex)
		{
			for (int i = 0; i < m_activeViews.Count; i++)
			{
				if (m_activeViews[i] != null && m_activeViews[i].dataIndex == dataIndex)
				{
					return m_activeViews[i];
				}
			}
			return null;
		}

		/// <summary>The scroll position of the top (Before) or bottom (After) of a cell.</summary>
		public float GetScrollPositionForDataIndex(int dataIndex, CellViewPositionEnum insertPosition)
		{
			if (m_cellOffsets.Count == 0)
			{
				return 0f;
			}
			int index = Mathf.Clamp(dataIndex, 0, m_cellOffsets.Count - 1);
			return insertPosition == CellViewPositionEnum.Before ? m_cellOffsets[index] : m_cellOffsets[index] + m_cellSizes[index];
		}

		/// <summary>
		/// Scrolls so that the point cellOffset (0 top, 1 bottom) of the cell lies at scrollerOffset
		/// (0 top, 1 bottom) of the view, at once or, with a tween time, moving there linearly.
		/// There is no spacing, so useSpacing changes nothing.
		/// </summary>
		public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0f, float cellOffset = 0f, bool useSpacing = true, TweenType tweenType = TweenType.linear, float tweenTime = 0f, Action jumpComplete = null)
		{
			float target = 0f;
			if (m_cellOffsets.Count > 0)
			{
				int index = Mathf.Clamp(dataIndex, 0, m_cellOffsets.Count - 1);
				target = m_cellOffsets[index] + cellOffset * m_cellSizes[index] - scrollerOffset * ViewSize;
			}
			if (m_tween != null)
			{
				StopCoroutine(m_tween);
				m_tween = null;
			}
			if (tweenTime <= 0f || !gameObject.activeInHierarchy)
			{
				ScrollPosition = target;
				if (jumpComplete != null)
				{
					jumpComplete();
				}
				return;
			}
			m_tween = StartCoroutine(Tween(m_scrollPosition, target, tweenTime, jumpComplete));
		}

		private IEnumerator Tween(float from, float to, float duration, Action jumpComplete)
		{
			float elapsed = 0f;
			while (elapsed < duration)
			{
				yield return null;
				elapsed += Time.unscaledDeltaTime;
				ScrollPosition = Mathf.Lerp(from, to, elapsed / duration);
			}
			m_tween = null;
			if (jumpComplete != null)
			{
				jumpComplete();
			}
		}

		/// <summary>Recycles the views out of sight and asks the delegate for the cells come into sight.</summary>
		private void ShowVisibleCells()
		{
			int first = 0;
			int last = m_cellSizes.Count - 1;
			float viewSize = ViewSize;
			if (viewSize > 0f)
			{
				while (first <= last && m_cellOffsets[first] + m_cellSizes[first] <= m_scrollPosition)
				{
					first++;
				}
				while (last >= first && m_cellOffsets[last] >= m_scrollPosition + viewSize)
				{
					last--;
				}
			}
			for (int i = m_activeViews.Count - 1; i >= 0; i--)
			{
				EnhancedScrollerCellView view = m_activeViews[i];
				if (view == null || view.cellIndex < first || view.cellIndex > last)
				{
					Recycle(view);
				}
			}
			if (m_delegate == null)
			{
				return;
			}
			for (int cellIndex = first; cellIndex <= last; cellIndex++)
			{
				if (m_activeViews.Exists(v => v.cellIndex == cellIndex))
				{
					continue;
				}
				EnhancedScrollerCellView view = m_delegate.GetCellView(this, cellIndex, cellIndex);
				if (view == null)
				{
					continue;
				}
				view.cellIndex = cellIndex;
				view.active = true;
				view.layoutElement.minHeight = m_cellSizes[cellIndex];
				m_activeViews.Add(view);
			}
			// Views lie under the container in cell order.
			m_activeViews.Sort((a, b) => a.cellIndex.CompareTo(b.cellIndex));
			for (int i = 0; i < m_activeViews.Count; i++)
			{
				m_activeViews[i].transform.SetAsLastSibling();
			}
		}

		private bool MadeFrom(EnhancedScrollerCellView view, EnhancedScrollerCellView cellPrefab)
		{
			EnhancedScrollerCellView prefab;
			return m_prefabOfView.TryGetValue(view, out prefab) && prefab == cellPrefab;
		}

		private void Recycle(EnhancedScrollerCellView view)
		{
			m_activeViews.Remove(view);
			if (view == null)
			{
				return;
			}
			view.active = false;
			view.gameObject.SetActive(false);
			m_recycledViews.Add(view);
		}
	}
}
