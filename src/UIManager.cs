/*
 * Manages Unity UI contents loaded from prefabs under Resources/UI. Each instance is parented
 * under a RenderArea child of a scaled or non-scaled canvas picked by the content's layer, and is
 * tracked as part of the current page, the previous page, the visible set or the set being
 * transitioned. Starting a new page moves the current page into the previous-page list, where it
 * stays until unloaded; the show, hide and transition events of every content it loads feed
 * counters that switch the manager between busy and idle, raise the registered callbacks, and keep
 * Update enabled only while transitions run. Popups and overlays go through a show queue whose
 * head is started by a stored callback and popped when it finishes hiding, with per-id holding
 * queues that can be locked; toasts use a separate priority list shown one at a time. Init must
 * run first, since it builds the render area caches and stores the context the other methods load
 * with.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public class UIManager : MonoBehaviour 
{
	/// <summary>
	/// Name of the child object under each canvas that holds contents; GetOrCreateRenderArea looks
	/// it up by this exact name and creates a new one when no child has it.
	/// </summary>
	private const string RENDER_AREA_OBJNAME = "RenderArea";
	/// <summary>
	/// TRANSITION_IN_PROGRESS is set when any content starts showing or hiding; IDLING is set again
	/// only when a show or hide completes while no content is left in the transitioning list.
	/// </summary>
	public enum State {IDLING, TRANSITION_IN_PROGRESS};

	/// <summary>
	/// Source of the cancel event. Init subscribes HandleCancelPressed; the loading and fullscreen
	/// indicator methods unsubscribe and resubscribe it to turn back navigation off and on.
	/// </summary>
	[SerializeField]
	private InputObservable m_navigationInputObservable;

	// our Canvases
	[Header("Canvas layers")]
	[SerializeField] private Canvas m_persistentCanvasScaled;
	[SerializeField] private Canvas m_persistentCanvasNonScaled;
	/// <summary>
	/// One canvas per layer, indexed by a content's orderInLayer. InitWith can replace both arrays
	/// at run time, and IsInitialized checks that they and every element are set.
	/// </summary>
	[SerializeField] private Canvas[] m_canvasForContentsScaled;
	[SerializeField] private Canvas[] m_canvasForContentsNonScaled;

	// cache of the Transform elements pointing to render areas and their CanvasGroup
	private RectTransform[] m_canvasTransformsForScaled;
	/// <summary>
	/// Built by CacheComponentsFromCanvases: entry i is the render area of content canvas i and the
	/// last entry is that of the persistent canvas, so each cache has one more entry than its
	/// canvas array.
	/// </summary>
	private RectTransform[] m_canvasTransformsForNonScaled;
	/// <summary>
	/// Same layout as the transform caches; an entry is null when its canvas has no CanvasGroup,
	/// and the layer render toggles need a CanvasGroup at every index they touch.
	/// </summary>
	private CanvasGroup[] m_canvasGroupsScaled;
	private CanvasGroup[] m_canvasGroupsNonScaled;

    /// <summary>
    /// Scene objects that Init activates with SetActive(true); they are not tracked in any content
    /// list.
    /// </summary>
    [Header("Preloaded contents")]
    [SerializeField] private GameObject[] m_uiPreloadedContents;

	/// <summary>
	/// Prefab names under Resources/UI for the two activity indicators; an empty name makes Init
	/// skip that indicator, leaving its property null.
	/// </summary>
	[SerializeField] private string m_fullscreenActivityIndicatorPrefabName;	
	[SerializeField] private string m_activityIndicatorPrefabName;

	// our popup content
	[SerializeField] private string m_popupContentPrefabName = "UIPopupContent";
	/// <summary>
	/// Prefab names under Resources/UI for the extra contents created by the popup, overlay, toast
	/// and dialogue methods; each call instantiates a new copy.
	/// </summary>
	[SerializeField] private string m_overlayMessagePrefabName = "UIOverlayMessage";
	[SerializeField] private string m_toastMessageContentPrefabName = "ToastMessageContent";
	[SerializeField] private string m_dialoguesPrefabName = "DialoguesContent";

	// activity indicator
	private UIActivityIndicator m_fullscreenActivityIndicator;
	private UIActivityIndicator m_activityIndicator;

	/// <summary>
	/// Context stored by Init and reused by every method that loads a prefab without taking a
	/// context of its own.
	/// </summary>
	private ApplicationContext m_currentAppContext;

	/// <summary>
	/// Queued content whose show has started and whose hide has not completed;
	/// DismissCurrentVisibleOverlayMessage and FlushAllQueues act on it.
	/// </summary>
	private UIContent m_visibleQueuedContent;
	/// <summary>
	/// Toast currently shown from m_prioritizedQueue; while it is set, no other prioritized content
	/// is started.
	/// </summary>
	private PriorityQueuedContent m_visiblePrioritizedQueueContent;

	/// <summary>
	/// Pairs a queued content with the callback that starts it; the callback is invoked once the
	/// entry becomes the head of the main queue.
	/// </summary>
	public struct QueuedContent
	{
		public UIContent content;
		public ConflictResolvingHandler currentlyInQueueCallback;

		public QueuedContent(UIContent contentToEnqueue, ConflictResolvingHandler callback)
		{
			content = contentToEnqueue;
			currentlyInQueueCallback = callback;
		}
	}

	/// <summary>
	/// A class rather than a struct, so List.Remove in InternalShowNextQueuePrioritizedContent
	/// removes the exact entry that was picked, by reference.
	/// </summary>
	public class PriorityQueuedContent
	{
		public UIContent content;
		public int priority;

		public PriorityQueuedContent(UIContent contentToEnqueue, int priorityValue)
		{
			content = contentToEnqueue;
			priority = priorityValue;
		}
	}

	/// <summary>
	/// Main show queue. Its head is the content that is showing or about to show; it stays in the
	/// queue until its hide completes and InternalDequeue pops it.
	/// </summary>
	private Queue<QueuedContent> m_enqueuedForShow = new Queue<QueuedContent>();

	/// <summary>
	/// Holding queue per buffer id; contents enqueued while their buffer id is locked wait here
	/// instead of in the main queue. Queues are created on first use.
	/// </summary>
	private Registry<UIContent.QueueBufferId,Queue<QueuedContent>> m_queueBuffers = new Registry<UIContent.QueueBufferId,Queue<QueuedContent>>();
	public enum BufferQueueStatus {LOCKED, UNLOCKED};

	/// <summary>
	/// Lock status per buffer id; an id that was never set reads as UNLOCKED through the default
	/// passed to Get.
	/// </summary>
	private Registry<UIContent.QueueBufferId,BufferQueueStatus> m_queueBuffersEnabled = new Registry<UIContent.QueueBufferId,BufferQueueStatus>();
	/// <summary>
	/// How locking treats entries of that id already in the main queue: FLUSH_RUNNING unloads them,
	/// the two TRANSFER modes move them to the holding queue, and NONE and IGNORE_RUNNING leave
	/// them in place.
	/// </summary>
	public enum BufferQueueLockMode {NONE, IGNORE_RUNNING, TRANSFER_FRONT_RUNNING, TRANSFER_BACK_RUNNING, FLUSH_RUNNING};

	/// <summary>
	/// Unordered list of waiting toasts; the highest priority is searched at show time rather than
	/// kept sorted.
	/// </summary>
	private List<PriorityQueuedContent> m_prioritizedQueue = new List<PriorityQueuedContent>();

	// our loaded contents
	private List<UIContent> m_currentContents = new List<UIContent>();
	/// <summary>
	/// Previous-page contents moved out of m_currentContents by LoadContentForNewPageFromPrefab;
	/// they stay loaded until UnloadOldContents runs or they are unloaded one by one.
	/// </summary>
	private List<UIContent> m_tempContents = new List<UIContent>();

	// loading consistency
	private GameObject m_loadedPrefab;

	// our state
	private State m_state = State.IDLING;
	/// <summary>
	/// Contents whose transition Update advances each frame; filled by OnTransitionStart and
	/// emptied as transitions complete or contents are unloaded.
	/// </summary>
	private List<UIContent> m_transitioningContents = new List<UIContent>();
	/// <summary>
	/// Contents with isVisibilityTracked whose show has completed; HideAllContents and back
	/// navigation walk this list.
	/// </summary>
	private List<UIContent> m_visibleContents = new List<UIContent>();
	/// <summary>
	/// Shows and hides started minus those completed; InternalEnterToIdleState resets both to zero,
	/// so they only count transitions since the last idle.
	/// </summary>
	private int m_showingContentsCount = 0;
	private int m_hidingContentsCount = 0;

	/// <summary>
	/// Callback lists filled by the Register methods without duplicates; the Raise helpers check
	/// for null before invoking.
	/// </summary>
	private Action OnHideAllCompleted;
	private Action OnShowAllCompleted;
	private Action OnIdleEntering;
	private Action OnAllTransitionsCompleted;

	/// <summary>
	/// Picks the canvas by orderInLayer without clamping, unlike GetCanvas, so orderInLayer must be
	/// below the array length.
	/// </summary>
	public Canvas GetCanvasForContent(UIContent content)
	{
		return content.scalingActive ? m_canvasForContentsScaled[content.orderInLayer] : m_canvasForContentsNonScaled[content.orderInLayer];
	}

	/// <summary>
	/// When a content canvas array is null, the persistent canvas of the same scaling is returned.
	/// Otherwise orderInLayer is clamped to the last index: with 3 canvases, 5 gives index 2. A
	/// negative orderInLayer is not clamped.
	/// </summary>
	public Canvas GetCanvas(bool scaled, int orderInLayer)
	{
		if( (m_canvasForContentsScaled == null) && scaled)
			return m_persistentCanvasScaled;

		if( (m_canvasForContentsNonScaled == null) && !scaled)
			return m_persistentCanvasNonScaled;

		return scaled ? m_canvasForContentsScaled[Mathf.Min(m_canvasForContentsScaled.Length-1,orderInLayer)] : m_canvasForContentsNonScaled[Mathf.Min(m_canvasForContentsNonScaled.Length-1,orderInLayer)];
	}

	/// <summary>
	/// Indexes the render area caches, whose last entry belongs to the persistent canvas. With 3
	/// content canvases a cache has 4 entries, so orderInLayer 3 or more lands on the persistent
	/// canvas's render area. Needs the caches built by Init.
	/// </summary>
	public RectTransform GetTransformForLayer(bool scaled, int orderInLayer)
	{
		RectTransform transform = null;
		if( scaled )
		{
			transform = m_canvasTransformsForScaled[Mathf.Min(m_canvasTransformsForScaled.Length-1,orderInLayer)];
		}
		else
		{
			transform = m_canvasTransformsForNonScaled[Mathf.Min(m_canvasTransformsForNonScaled.Length-1,orderInLayer)];
		}
		return transform;	
	}

	public Canvas GetPersistentCanvasNonScaled()
	{
		return m_persistentCanvasNonScaled;
	}

	public Canvas GetPersistentCanvasScaled()
	{
		return m_persistentCanvasScaled;
	}

	/// <summary>
	/// Reads the first canvas of each array; First() throws on an empty array, so both arrays need
	/// at least one canvas.
	/// </summary>
	public void GetCanvasScaleFactors(out float factorForScaled, out float factorForNonScaled)
	{
		factorForScaled = m_canvasForContentsScaled.First().scaleFactor;
		factorForNonScaled = m_canvasForContentsNonScaled.First().scaleFactor;
	}

	public UIActivityIndicator fullscreenActivityIndicator {get{return m_fullscreenActivityIndicator;}}
	public UIActivityIndicator activityIndicator {get{return m_activityIndicator;}}
	public State state {get{return m_state;} private set{m_state = value;}}
	/// <summary>
	/// Gate for HandleCancelPressed; it defaults to false, so back navigation does nothing until it
	/// is set.
	/// </summary>
	public bool BackButtonEnabled	{get; set;}

	private void RaiseOnHideAllCompleted()
	{
		if(OnHideAllCompleted != null)
			OnHideAllCompleted();
	}

	private void RiseOnShowAllCompleted()
	{
		if(OnShowAllCompleted != null)
			OnShowAllCompleted();
	}

	private void RaiseOnIdleEntering()
	{
		if(OnIdleEntering != null)
			OnIdleEntering();
	}

	private void RaiseOnAllTransitionsCompleted()
	{
		if(OnAllTransitionsCompleted != null)
			OnAllTransitionsCompleted();
	}

	/// <summary>
	/// True only when both content canvas arrays are set and hold no null entry; empty arrays count
	/// as initialized. Each loop stops at the first null.
	/// </summary>
	public bool IsInitialized()
	{
		bool didLoad = (m_canvasForContentsScaled != null);
		if( didLoad ) 
		{
			for( int i = 0; i < m_canvasForContentsScaled.Length && didLoad; ++i ) 
			{
				didLoad = (m_canvasForContentsScaled[i] != null);
			}
		}
		
		didLoad = didLoad && (m_canvasForContentsNonScaled != null);
		if( didLoad ) 
		{
			for( int i = 0; i < m_canvasForContentsNonScaled.Length && didLoad; ++i ) 
			{
				didLoad = (m_canvasForContentsNonScaled[i] != null);
			}
		}

		return didLoad;
	}

	/// <summary>
	/// The passed arrays replace the serialized ones before Init, so the render area caches are
	/// built from them.
	/// </summary>
	public void InitWith(ApplicationContext context, Canvas[] canvasForContentsScaled, Canvas[] canvasForContentsNonScaled)
	{
		m_canvasForContentsScaled = canvasForContentsScaled;
		m_canvasForContentsNonScaled = canvasForContentsNonScaled;
		Init(context);
	}

	/// <summary>
	/// Must run before any load or show method, since they read the render area caches and
	/// m_currentAppContext. Calling it again rebuilds the caches and loads an indicator only while
	/// its field is still null.
	/// </summary>
	public void Init(ApplicationContext context) 
	{	
		// Removing before adding keeps the handler subscribed once even when Init runs more than
		// once.
		m_navigationInputObservable.CancelPressed -= HandleCancelPressed;
		m_navigationInputObservable.CancelPressed += HandleCancelPressed;
		m_currentAppContext = context;
		CacheComponentsFromCanvases(m_canvasForContentsScaled, m_persistentCanvasScaled, out m_canvasGroupsScaled, out m_canvasTransformsForScaled);
		CacheComponentsFromCanvases(m_canvasForContentsNonScaled, m_persistentCanvasNonScaled, out m_canvasGroupsNonScaled, out m_canvasTransformsForNonScaled);

		for(int i = 0; i < m_uiPreloadedContents.Length; ++i)
		{
			m_uiPreloadedContents[i].SetActive(true);
		}

		List<UIContent> contentsToInit = new List<UIContent>();

		// The first UIContent of the instantiated prefab is taken as the indicator. Indicators are
		// never added to m_currentContents, so page changes and UnloadAllContents leave them
		// loaded.
		if( !string.IsNullOrEmpty(m_fullscreenActivityIndicatorPrefabName) && m_fullscreenActivityIndicator == null )
		{
			m_fullscreenActivityIndicator = InternalLoadContentsFromPrefab(m_fullscreenActivityIndicatorPrefabName, m_currentAppContext)[0] as UIActivityIndicator;
			contentsToInit.Add(m_fullscreenActivityIndicator);
		}

		if( !string.IsNullOrEmpty(m_activityIndicatorPrefabName) && m_activityIndicator == null )
		{
			m_activityIndicator = InternalLoadContentsFromPrefab(m_activityIndicatorPrefabName, m_currentAppContext)[0] as UIActivityIndicator;
			contentsToInit.Add(m_activityIndicator);
		}

		if( contentsToInit.Count > 0 )
		{
			InternalInitContents(contentsToInit, context);
		}
	}

	/// <summary>
	/// Builds the render area and CanvasGroup caches for one scaling. With content canvases and a
	/// persistent canvas, each output holds one entry per content canvas plus the persistent one
	/// last; with only a persistent canvas it holds that single entry; without a persistent canvas
	/// both outputs stay null, even when content canvases exist.
	/// </summary>
	private void CacheComponentsFromCanvases(Canvas[] i_canvases, Canvas i_persistentCanvas, out CanvasGroup[] o_cachedGroups, out RectTransform[] o_cachedTransforms)
	{
		o_cachedGroups = null;
		o_cachedTransforms = null;
		if( i_canvases != null && i_canvases.Length > 0 && i_persistentCanvas != null ) 
		{
			o_cachedTransforms = new RectTransform[i_canvases.Length+1];
			o_cachedGroups = new CanvasGroup[i_canvases.Length+1];
			for( int i = 0; i < i_canvases.Length; ++i ) 
			{
                o_cachedTransforms[i] = GetOrCreateRenderArea(i_canvases[i].transform);
				o_cachedGroups[i] = i_canvases[i].GetComponent<CanvasGroup>();
			}
			o_cachedTransforms[o_cachedTransforms.Length-1] = GetOrCreateRenderArea(i_persistentCanvas.transform);
			o_cachedGroups[o_cachedGroups.Length-1] = i_persistentCanvas.GetComponent<CanvasGroup>();
		} 
		else if( i_persistentCanvas != null ) 
		{
            o_cachedTransforms = new RectTransform[] { GetOrCreateRenderArea(i_persistentCanvas.transform) };
			o_cachedGroups = new CanvasGroup[] { i_persistentCanvas.GetComponent<CanvasGroup>() };
		} 
		else 
		{
			// Do nothing
		}
	}

	/// <summary>
	/// Transform.Find with a plain name searches direct children only; an existing area is reused,
	/// so repeated Init calls do not stack new ones.
	/// </summary>
	private RectTransform GetOrCreateRenderArea(Transform parent)
	{
        RectTransform rTransform = parent.Find(RENDER_AREA_OBJNAME) as RectTransform;
        if (rTransform == null)
        {
            // A new area stretches over its canvas and is shrunk by sizeDelta, which with
            // stretched anchors is the size difference from the parent. With a 1080x2340 screen
            // and a 1080x2220 safe size, sizeDelta is (0,-120), so the area is 120 units shorter
            // and, with the default centre pivot and zero anchoredPosition, centered.
            rTransform = new GameObject(RENDER_AREA_OBJNAME).AddComponent<RectTransform>();
            rTransform.SetParent(parent, false);

            rTransform.anchorMin = Vector2.zero;
            rTransform.anchorMax = Vector2.one;
            rTransform.sizeDelta = Vector2.zero;

            Vector2 screenSize = new Vector2(Screen.width, Screen.height);
            Vector2 safeSize = StaticConf.SafeAreaConf.GetSafeSize();
            rTransform.sizeDelta = safeSize - screenSize;
            rTransform.anchoredPosition = Vector2.zero;
        }
        return rTransform;
	}

	/// <summary>
	/// Resizes and moves every cached render area to the given rectangle, given in the same units
	/// as Screen.width and Screen.height. The offset moves the area's centre from the screen centre
	/// to the rectangle's centre: on a 1080x2340 screen with a safe area at y 0 and height 2220,
	/// sizeDelta is (0,-120) and anchoredPosition (0,-60). Needs the caches from Init.
	/// </summary>
	public void SetSafeArea(Rect safeArea)
	{
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);
        for (int i = 0; i < m_canvasTransformsForScaled.Length; i++)
        {
            m_canvasTransformsForScaled[i].sizeDelta = safeArea.size - screenSize;
            m_canvasTransformsForScaled[i].anchoredPosition = safeArea.center - screenSize * 0.5f;
        }
        for (int i = 0; i < m_canvasTransformsForNonScaled.Length; i++)
        {
            m_canvasTransformsForNonScaled[i].sizeDelta = safeArea.size - screenSize;
            m_canvasTransformsForNonScaled[i].anchoredPosition = safeArea.center - screenSize * 0.5f;
        }
    }

	public bool isAlreadyLoaded(string contentName)
	{
		return (GetContentByName(contentName) != null);
	}

	/// <summary>
	/// Linear search by contentName over the current page only; previous-page contents, extras and
	/// indicators are not found. Returns the first match, or null.
	/// </summary>
	public UIContent GetContentByName(string contentName)
	{
		UIContent content = null;

		for (int i = 0; i < m_currentContents.Count; i++)
		{
			if (m_currentContents[i].contentName.Equals(contentName))
				return m_currentContents[i];
		}

		return content;
	}

    /// <summary>
    /// Returns a copy, so callers can iterate while hides or unloads remove entries from the live
    /// list.
    /// </summary>
    public List<UIContent> GetListOfVisibleContents()
    {
        return new List<UIContent>(m_visibleContents);
    }

    /// <summary>
    /// Starts a new page: returns null and loads nothing when a content with the same name is on
    /// the current page and duplicates are refused. Otherwise the current page is appended to
    /// m_tempContents, which keeps any older pages not yet unloaded, and the new instance's
    /// contents become the current page. Nothing is shown here.
    /// </summary>
    public List<UIContent> LoadContentForNewPageFromPrefab(string prefName, ApplicationContext context, bool acceptDuplicates = false)
	{
		List<UIContent> contents = InternalLoadContentsFromPrefab(prefName, context, acceptDuplicates);
		if(contents == null)
			return null;

		m_tempContents.AddRange(m_currentContents);
		m_currentContents = contents;

		// A copy is passed because m_currentContents is now the very same list object, so the
		// loop's list stays fixed even if a content's Initialize or ContentDidLoad changes the
		// page list.
		InternalInitContents(new List<UIContent>(contents), context);

		return contents;
	}

	/// <summary>
	/// Returns the instance's root-most UIContent cast to T; the result is null both when nothing
	/// was loaded and when that content is not a T.
	/// </summary>
	public T LoadContentForNewPageFromPrefab<T>(string prefName, ApplicationContext context, bool acceptDuplicates = false) where T : UIContent
	{
		List<UIContent> contents = LoadContentForNewPageFromPrefab(prefName, context, acceptDuplicates);
		if(contents == null)
			return null;		
		return contents[0] as T;
	}

	/// <summary>
	/// Loads the page and starts contents[0] through ShowAndUnloadOldOnCompleted; does nothing when
	/// the load is refused as a duplicate.
	/// </summary>
	public void PushNewPageFromPrefab(string prefName, ApplicationContext context, bool acceptDuplicates = false)
	{
		List<UIContent> contents = LoadContentForNewPageFromPrefab(prefName, context, acceptDuplicates);
		if(contents == null)
			return;

		UIContent contentToShow = contents[0];
		contentToShow.ShowAndUnloadOldOnCompleted();	
	}

	/// <summary>
	/// Same as the plain overload, except the behaviour is attached before the show starts.
	/// </summary>
	public void PushNewPageFromPrefab<CBTYPE, CTYPE>(string prefName, ApplicationContext context, CBTYPE behaviour, bool acceptDuplicates = false) where CBTYPE : UIContentBehavior<CTYPE> where CTYPE : UIContent
	{
		List<UIContent> contents = LoadContentForNewPageFromPrefab(prefName, context, acceptDuplicates);
		if(contents == null)
			return;

		UIContent contentToShow = contents[0];
		contentToShow.SetBehavior<CBTYPE, CTYPE>(behaviour);

		contentToShow.ShowAndUnloadOldOnCompleted();	
	}

	/// <summary>
	/// Adds the instance's contents to the current page instead of starting a new one. The new list
	/// is not m_currentContents itself, so it is initialized directly without a copy.
	/// </summary>
	public T LoadContentForCurrentPageFromPrefab<T>(string prefName, ApplicationContext context, bool acceptDuplicates = false) where T : UIContent
	{
		List<UIContent> contents = InternalLoadContentsFromPrefab(prefName, context, acceptDuplicates);
		if(contents == null)
			return null;

		m_currentContents.AddRange(contents);
		InternalInitContents(contents, context);

        T res = contents[0] as T;
        return res;
	}

    public UIContent GetOrLoadContentForCurrentPageFromPrefab(string prefabName)
    {
        return GetOrLoadContentForCurrentPageFromPrefab<UIContent>(prefabName, m_currentAppContext);
    }

    public T GetOrLoadContentForCurrentPageFromPrefab<T>(string prefabName) where T : UIContent
    {
        return GetOrLoadContentForCurrentPageFromPrefab<T>(prefabName, m_currentAppContext);
    }

    /// <summary>
    /// Looks up by prefab name, so an existing content is found only when its contentName equals
    /// the prefab name; otherwise a new one is loaded. The cast is explicit, so an existing content
    /// of another type throws InvalidCastException.
    /// </summary>
    public T GetOrLoadContentForCurrentPageFromPrefab<T>(string prefabName, ApplicationContext context) where T : UIContent
    {
        T content = (T)GetContentByName(prefabName);
        if (content != null)
            return content;
        return LoadContentForCurrentPageFromPrefab<T>(prefabName, context);
    }

	/// <summary>
	/// Loads a content outside the page lists: duplicates are always allowed, it joins neither
	/// m_currentContents nor m_tempContents, and it unloads itself once its hide completes. Popups,
	/// overlays, toasts and dialogues are created this way, a fresh instance per call.
	/// </summary>
	public T LoadContentExtraFromPrefab<T>(string prefName, ApplicationContext context) where T : UIContent
	{
		List<UIContent> contents = InternalLoadContentsFromPrefab(prefName, context, true);
		if(contents == null)
			return null;

		InternalInitContents(contents, context);

		T loadedContent = contents[0] as T;
		loadedContent.OnHideCompleted += (contentRef) => 
		{
			UnloadContentExtra(contentRef);
		};		
		return loadedContent;
	}

	/// <summary>
	/// Unloads current and previous page contents. A snapshot is walked because UnloadContent
	/// removes entries from both source lists; going backwards handles previous-page contents
	/// first. Extras and indicators are not included.
	/// </summary>
	public void UnloadAllContents()
	{
		List<UIContent> allContents = new List<UIContent>();
		allContents.AddRange(m_currentContents);
		allContents.AddRange(m_tempContents);

		for(int i = allContents.Count-1; i >= 0; i--)
		{
			UnloadContent(allContents[i]);
		}
	}

	/// <summary>
	/// Same snapshot walk as UnloadAllContents, but calls HideAndUnload on each content instead of
	/// UnloadContent.
	/// </summary>
	public void HideAndUnloadAllContents()
	{
		List<UIContent> allContents = new List<UIContent>();
		allContents.AddRange(m_currentContents);
		allContents.AddRange(m_tempContents);

		for(int i = allContents.Count-1; i >= 0; i--)
		{
			allContents[i].HideAndUnload();
		}
	}

	/// <summary>
	/// Walks the visible list from the end. A destroyed or missing entry compares equal to null and
	/// is removed instead of hidden.
	/// </summary>
	public void HideAllContents()
	{
		for(int i = m_visibleContents.Count-1; i >= 0; --i)
		{
			i = Mathf.Min(i, m_visibleContents.Count - 1); // this is required because the hide might change m_visibleContents
			if(m_visibleContents[i] != null)
			{
				m_visibleContents[i].Hide();
			}
			else
			{
				m_visibleContents.RemoveAt(i);
				--i;
			}

		}
	}

	private void UnloadContentExtra(UIContent content)
	{
		UnloadContent(content);
	}

	/// <summary>
	/// Loads Resources/UI/prefName; the prefab must exist and contain a UIContent. Its first
	/// UIContent, inactive ones included, supplies the name for the duplicate check and the scaling
	/// and layer that pick the parent render area. The duplicate check looks only at the current
	/// page. The result holds every UIContent of the new instance in GetComponentsInChildren order,
	/// parents before children, so index 0 is the root-most one.
	/// </summary>
	private List<UIContent> InternalLoadContentsFromPrefab(string prefName, ApplicationContext context, bool acceptDuplicates = false)
	{
		GameObject prefab = Resources.Load<GameObject>("UI/"+prefName);

		UIContent contentToLoad = prefab.GetComponentInChildren<UIContent>(true);
		UIContent alreadyLoaded = GetContentByName(contentToLoad.contentName);

		// if this content can accept duplicates, or if this content hasn't been already loaded (and stored) yet -> load it
		if(!alreadyLoaded || acceptDuplicates)
		{
			// Layer index is clamped as in GetTransformForLayer, so an orderInLayer past the last
			// content canvas lands on the persistent canvas's render area.
			Transform transform = contentToLoad.scalingActive ? 
				m_canvasTransformsForScaled[Mathf.Min(contentToLoad.orderInLayer, m_canvasTransformsForScaled.Length-1)] : 
				m_canvasTransformsForNonScaled[Mathf.Min(contentToLoad.orderInLayer, m_canvasTransformsForNonScaled.Length-1)];

			prefab = Instantiate(prefab, transform) as GameObject;

			List<UIContent> contents = new List<UIContent>(prefab.GetComponentsInChildren<UIContent>(true));

			return contents;
		}
		else
		{
			RConsole.Log("content : "+alreadyLoaded.name+" already loaded, returning null", DebugTags.DEBUG_UI);
			return null;
		}
	}

	/// <summary>
	/// The last cache entry is the persistent canvas's render area, so this reparents onto it
	/// whatever the content's layer. Passing false to SetParent keeps local position and size
	/// rather than world position.
	/// </summary>
	public void MoveContentToLastCanvas(UIContent content, Transform transformToMove)
	{
		Transform transform = content.scalingActive ? 
				m_canvasTransformsForScaled[m_canvasTransformsForScaled.Length-1] : 
				m_canvasTransformsForNonScaled[m_canvasTransformsForNonScaled.Length-1];
		transformToMove.SetParent(transform, false);
	}

	/// <summary>
	/// Reverses MoveContentToLastCanvas by reparenting to the render area picked from orderInLayer,
	/// with the same clamp used at load time.
	/// </summary>
	public void MoveContentToDefaultCanvas(UIContent content, Transform transformToMove)
	{
		Transform transform = content.scalingActive ? 
				m_canvasTransformsForScaled[Mathf.Min(content.orderInLayer, m_canvasTransformsForScaled.Length-1)] : 
				m_canvasTransformsForNonScaled[Mathf.Min(content.orderInLayer, m_canvasTransformsForNonScaled.Length-1)];
		
		transformToMove.SetParent(transform, false);
	}

	/// <summary>
	/// Gives every previous-page content notice before UnloadOldContents removes them; the list
	/// itself is not changed here.
	/// </summary>
	public void NotifyWillBeUnloadedToOldContents()
	{
		if(m_tempContents != null)
		{
			for(int i = 0; i < m_tempContents.Count; i++)
			{
				m_tempContents[i].ContentWillBeUnloaded();
			}
		}
	}

	/// <summary>
	/// Always takes the first entry and removes it explicitly: for a content that is not hidden,
	/// UnloadContent only starts HideAndUnload and may leave it in this list, and the explicit
	/// Remove keeps the loop from repeating on the same entry.
	/// </summary>
	public void UnloadOldContents()
	{
		if(m_tempContents != null)
		{
			while(m_tempContents.Count > 0)
			{
				UIContent contentToRemove = m_tempContents[0];
				UnloadContent(contentToRemove);
				m_tempContents.Remove(contentToRemove);
			}

			m_tempContents.Clear();
		}
	}

	/// <summary>
	/// Sets CanvasGroup alpha to 0 on the scaled and the non-scaled canvas at each index, hiding
	/// the layer without unloading it. Each index must be valid in both caches and have a
	/// CanvasGroup; the last index is the persistent canvas.
	/// </summary>
	public void DeactivateRenderOnLayerIndices(int[] indices)
	{
		for(int i = 0; i < indices.Length; i++)
		{
			m_canvasGroupsScaled[indices[i]].alpha = 0.0f;
			m_canvasGroupsNonScaled[indices[i]].alpha = 0.0f;
		}
	}

	/// <summary>
	/// Restores alpha 1 on the same pairs of canvas groups.
	/// </summary>
	public void ReactivateRenderOnLayerIndices(int[] indices)
	{
		for(int i = 0; i < indices.Length; i++)
		{
			m_canvasGroupsScaled[indices[i]].alpha = 1.0f;
			m_canvasGroupsNonScaled[indices[i]].alpha = 1.0f;
		}
	}

	/// <summary>
	/// Entry point for queued shows. A content whose buffer id is locked waits in that id's holding
	/// queue. Otherwise it joins the main queue, and only when it is the sole entry is its callback
	/// run at once; later entries start as InternalDequeue pops the entries ahead of them.
	/// </summary>
	public void EnqueueShow(UIContent content, ConflictResolvingHandler currentlyInQueueCallback, UIContent.QueuePushMode qMode)
	{
		// register to aspects of the content that are interesting for us
		content.OnShowStarted += InternalVisibleQueuedContent;
		// These hooks record the content as visible when its show starts and advance the queue
		// when its hide completes.
		content.OnHideCompleted += InternalDequeue;

		// determine target queue
		if(m_queueBuffersEnabled.Get(content.queueBufferId, BufferQueueStatus.UNLOCKED) == BufferQueueStatus.LOCKED)
		{
			if(!m_queueBuffers.Contains(content.queueBufferId))
				m_queueBuffers.Set(content.queueBufferId, new Queue<QueuedContent>());

			InternalEnqueue(m_queueBuffers[content.queueBufferId], new QueuedContent(content, currentlyInQueueCallback), qMode);
		}
		else
		{
			InternalEnqueue(m_enqueuedForShow, new QueuedContent(content, currentlyInQueueCallback), qMode);

			// if the queue contains just this element, directly push it
			if(m_enqueuedForShow.Count == 1)
			{
				ResumeQueuedContent(m_enqueuedForShow.Peek());
			}
		}
	}

	/// <summary>
	/// Places an entry in dstQueue. DEFAULT appends. FRONT inserts at index 1, right behind the
	/// head that is already showing, so it comes next: [A,B,C] plus D gives [A,D,B,C].
	/// REPLACE_SAME_ID goes through Replace with UnloadQueuedContent. Whatever the mode, the entry
	/// is appended while the main queue is empty.
	/// </summary>
	private void InternalEnqueue(Queue<QueuedContent> dstQueue, QueuedContent contentToEnqueue, UIContent.QueuePushMode qMode)
	{
		if(qMode == UIContent.QueuePushMode.DEFAULT || m_enqueuedForShow.Count == 0)
		{
			dstQueue.Enqueue(contentToEnqueue);
		}
		else if(qMode == UIContent.QueuePushMode.FRONT)
		{
			dstQueue.InsertAt(1,contentToEnqueue);
		}
		else if(qMode == UIContent.QueuePushMode.REPLACE_SAME_ID)
		{
			dstQueue.Replace(contentToEnqueue, UnloadQueuedContent);
		}
	}

	public void SetQueueBufferStatus(UIContent.QueueBufferId bufferId, BufferQueueStatus status)
	{
		SetQueueBufferStatus(bufferId, status, BufferQueueLockMode.NONE);

    }

	/// <summary>
	/// Records the status, then applies it. Unlocking moves the id's holding queue into the main
	/// queue; if the main queue was empty before and has entries after, nothing else would start
	/// the new head, so its callback runs here. Locking applies lockMode to entries of that id
	/// already in the main queue and dismisses the visible overlay if it has this id. Unlocking an
	/// id with no holding queue only records the status.
	/// </summary>
	public void SetQueueBufferStatus(UIContent.QueueBufferId bufferId, BufferQueueStatus status, BufferQueueLockMode lockMode)
	{
		m_queueBuffersEnabled.Set(bufferId, status);

		if(status == BufferQueueStatus.UNLOCKED && m_queueBuffers.ContainsKey(bufferId))
		{
			int currentContentsToEnqueueCount = m_enqueuedForShow.Count;
			m_enqueuedForShow.Transfer(m_queueBuffers[bufferId]);
			if(currentContentsToEnqueueCount == 0 && m_enqueuedForShow.Count > 0) // check size before and after
			{
				ResumeQueuedContent(m_enqueuedForShow.Peek());
			}
		}
		else if(status == BufferQueueStatus.LOCKED)
		{
			if(lockMode == BufferQueueLockMode.FLUSH_RUNNING)
			{
				m_enqueuedForShow.RemoveAllWithID(bufferId, UnloadQueuedContent);
			}
			else if(lockMode == BufferQueueLockMode.TRANSFER_FRONT_RUNNING || lockMode == BufferQueueLockMode.TRANSFER_BACK_RUNNING)
			{
				if(!m_queueBuffers.Contains(bufferId))
					m_queueBuffers.Set(bufferId, new Queue<QueuedContent>());
				// The bool is true for TRANSFER_FRONT_RUNNING and false for TRANSFER_BACK_RUNNING.
				m_queueBuffers[bufferId].Transfer(m_enqueuedForShow, bufferId, lockMode == BufferQueueLockMode.TRANSFER_FRONT_RUNNING);
			}
			DismissCurrentVisibleOverlayMessage(new UIContent.QueueBufferId[]{bufferId});
		}
	}

	public void SetAllQueueBuffersStatus(BufferQueueStatus status)
	{
		SetAllQueueBuffersStatus(status, BufferQueueLockMode.NONE);
	}

	/// <summary>
	/// Applies the status and lock mode to every value of the QueueBufferId enum, one
	/// SetQueueBufferStatus call each.
	/// </summary>
	public void SetAllQueueBuffersStatus(BufferQueueStatus status, BufferQueueLockMode lockMode)
	{
		UIContent.QueueBufferId[] bufferIds = (UIContent.QueueBufferId[])System.Enum.GetValues(typeof(UIContent.QueueBufferId));		
		for(int i = 0; i < bufferIds.Length; i++)
		{
			SetQueueBufferStatus(bufferIds[i], status, lockMode);
		}
	}

	public void SetAllQueueBuffersStatusButIgnore(BufferQueueStatus status, params UIContent.QueueBufferId[] ignoreBufferIds)
	{
		SetAllQueueBuffersStatusButIgnore(status, BufferQueueLockMode.NONE, ignoreBufferIds);
	}

	/// <summary>
	/// Like SetAllQueueBuffersStatus but skips any id listed in ignoreBufferIds; an empty list
	/// skips none.
	/// </summary>
	public void SetAllQueueBuffersStatusButIgnore(BufferQueueStatus status, BufferQueueLockMode lockMode, params UIContent.QueueBufferId[] ignoreBufferIds)
	{
		UIContent.QueueBufferId[] bufferIds = (UIContent.QueueBufferId[])System.Enum.GetValues(typeof(UIContent.QueueBufferId));		
		for(int i = 0; i < bufferIds.Length; i++)
		{
			if(System.Array.IndexOf<UIContent.QueueBufferId> (ignoreBufferIds, bufferIds[i]) < 0)
			{
				SetQueueBufferStatus(bufferIds[i], status, lockMode);
			}
		}
	}

	/// <summary>
	/// Unloads the holding queue's entries of this id; with flushRunning, entries of this id in the
	/// main queue are unloaded too. Removed entries go through UnloadQueuedContent, so their hides
	/// do not advance the queue.
	/// </summary>
	public void FlushQueueBuffer(UIContent.QueueBufferId bufferId, bool flushRunning)
	{
		if(m_queueBuffers.Contains(bufferId))
		{
			m_queueBuffers[bufferId].RemoveAllWithID(bufferId, UnloadQueuedContent);
		}
		
		if(flushRunning)
		{
			m_enqueuedForShow.RemoveAllWithID(bufferId, UnloadQueuedContent);
		}
	}

	// flush the default queues
	// lowpri and default ones
	public void FlushAllQueues()
	{
		// Only the DEFAULT and LOW_PRI buffers are flushed, running entries included; other buffer
		// ids keep their entries. The visible queued content is then hidden and unloaded and the
		// reference cleared at once.
		UIContent.QueueBufferId bufferId = UIContent.QueueBufferId.DEFAULT;
		FlushQueueBuffer(bufferId, true);
		bufferId = UIContent.QueueBufferId.LOW_PRI;
		FlushQueueBuffer(bufferId, true);

		if(m_visibleQueuedContent != null)
		{
			m_visibleQueuedContent.HideAndUnload();
		}
		m_visibleQueuedContent = null;
	}

	/// <summary>
	/// Subscribed per content in EnqueueShow and removed on its first call.
	/// </summary>
	private void InternalVisibleQueuedContent(UIContent content)
	{
		content.OnShowStarted -= InternalVisibleQueuedContent;
		m_visibleQueuedContent = content;
	}

	/// <summary>
	/// Runs when a queued content finishes hiding. It pops the head without checking that it is
	/// this content, then starts the new head if there is one; popping first leaves the resumed
	/// entry as the head while its callback runs. Example: with [A,B,C], A hides, A is popped and
	/// B's callback runs while C waits.
	/// </summary>
	private void InternalDequeue(UIContent content)
	{
		m_visibleQueuedContent = null;
		content.OnHideCompleted -= InternalDequeue;

		// if there is something in the queue, show it
		if(m_enqueuedForShow.Count > 0)
		{
			// remove this one from the queue, better to do this before resuming
			QueuedContent mDum = m_enqueuedForShow.Dequeue();

			if(m_enqueuedForShow.Count > 0)
			{
				mDum = m_enqueuedForShow.Peek();
				ResumeQueuedContent(mDum);		
			}			
		}
	}	

	/// <summary>
	/// Starting an entry only invokes its stored callback; the manager does not show the content
	/// itself.
	/// </summary>
	private void ResumeQueuedContent(QueuedContent contentToResume)
	{
		contentToResume.currentlyInQueueCallback();
	}

	/// <summary>
	/// Detaches InternalDequeue first so the hide started by UnloadContent does not pop the queue
	/// and start another entry.
	/// </summary>
	private void UnloadQueuedContent(UIManager.QueuedContent contentToUnload)
	{
		contentToUnload.content.OnHideCompleted -= InternalDequeue;
		contentToUnload.currentlyInQueueCallback = null;
		UnloadContent(contentToUnload.content);
	}

	/// <summary>
	/// Clears every queue: holding queues are merged into the main queue and all ids unlocked, then
	/// each entry, head included, is unloaded without advancing the queue. The manager is then
	/// forced idle, which zeroes the counters and disables Update.
	/// </summary>
	private void InternalFlushQueue()
	{
		foreach(KeyValuePair<UIContent.QueueBufferId, Queue<QueuedContent>> pair in m_queueBuffers)
		{
			m_enqueuedForShow.Transfer(pair.Value);
		}
		SetAllQueueBuffersStatus(BufferQueueStatus.UNLOCKED);

		while(m_enqueuedForShow.Count > 0)
		{
			
			QueuedContent content = m_enqueuedForShow.Dequeue();
			UnloadQueuedContent(content);
		}

		InternalEnterToIdleState();
	}

	/// <summary>
	/// Shows a popup outside the queue: any visible overlay is dismissed and all queues are cleared
	/// first, and clearing runs again when the popup's hide completes, so nothing queued meanwhile
	/// outlives it. Dropping InternalDequeue keeps its hide from popping the main queue; removing a
	/// handler that was never added does nothing.
	/// </summary>
	public void ShowCriticalPopupContentKey(UIPopupContent.Layout layout, string titleKey, string messageKey, string positiveLabel ,string negativeLabel = null, Action positiveCallback = null, Action negativeCallback = null, bool autoPositionButtons = true, bool clickableOnBG = false)
	{		
		DismissCurrentVisibleOverlayMessage();
		InternalFlushQueue();

		UIPopupContent contentToShow = LoadContentExtraFromPrefab<UIPopupContent>(m_popupContentPrefabName, m_currentAppContext);
		contentToShow.InitWithParamsKey(layout, titleKey, messageKey, positiveLabel, negativeLabel, positiveCallback, negativeCallback, autoPositionButtons, clickableOnBG);
		contentToShow.OnHideCompleted -= InternalDequeue;
		contentToShow.OnHideCompleted += (UIContent obj) => 
		{
			InternalFlushQueue();
		};

		contentToShow.ShowImmediately();
	}

    /// <summary>
    /// Uses the DEFAULT push mode and buffer id. The Key and Strings variants differ only in which
    /// InitWithParams method receives the texts.
    /// </summary>
    public void ShowPopupContentKey(UIPopupContent.Layout layout, string titleKey, string messageKey, string positiveLabel, string negativeLabel = null, Action positiveCallback = null, Action negativeCallback = null, bool autoPositionButtons = true, bool clickableOnBG = true)
    {
        ShowPopupContentKey(UIContent.QueuePushMode.DEFAULT, UIContent.QueueBufferId.DEFAULT, layout, titleKey, messageKey, positiveLabel, negativeLabel, positiveCallback, negativeCallback, autoPositionButtons, clickableOnBG);
    }

    /// <summary>
    /// Each call creates a new popup instance that unloads itself after hiding; the buffer id is
    /// set before Show(queuePushMode).
    /// </summary>
    public void ShowPopupContentKey(UIContent.QueuePushMode queuePushMode, UIContent.QueueBufferId queueBufferId, UIPopupContent.Layout layout, string titleKey, string messageKey, string positiveLabel, string negativeLabel = null, Action positiveCallback = null, Action negativeCallback = null, bool autoPositionButtons = true, bool clickableOnBG = true)
    {
        UIPopupContent contentToShow = LoadContentExtraFromPrefab<UIPopupContent>(m_popupContentPrefabName, m_currentAppContext);
        contentToShow.SetQueueBufferId(queueBufferId);
        contentToShow.InitWithParamsKey(layout, titleKey, messageKey, positiveLabel, negativeLabel, positiveCallback, negativeCallback, autoPositionButtons, clickableOnBG);
        
        contentToShow.Show(queuePushMode);
    }

    public void ShowPopupContentStrings(UIPopupContent.Layout layout, string title, string message, string positiveLabel, string negativeLabel = null, Action positiveCallback = null, Action negativeCallback = null, bool autoPositionButtons = true, bool clickableOnBG = true)
    {
        ShowPopupContentStrings(UIContent.QueuePushMode.DEFAULT, UIContent.QueueBufferId.DEFAULT, layout, title, message, positiveLabel, negativeLabel, positiveCallback, negativeCallback, autoPositionButtons, clickableOnBG);
    }

    public void ShowPopupContentStrings(UIContent.QueuePushMode queuePushMode, UIContent.QueueBufferId queueBufferId, UIPopupContent.Layout layout, string title, string message, string positiveLabel, string negativeLabel = null, Action positiveCallback = null, Action negativeCallback = null, bool autoPositionButtons = true, bool clickableOnBG = true)
    {
        UIPopupContent contentToShow = LoadContentExtraFromPrefab<UIPopupContent>(m_popupContentPrefabName, m_currentAppContext);
        contentToShow.SetQueueBufferId(queueBufferId);
        contentToShow.InitWithParamsStrings(layout, title, message, positiveLabel, negativeLabel, positiveCallback, negativeCallback, autoPositionButtons, clickableOnBG);
        
        contentToShow.Show(queuePushMode);
    }

    public void ShowToastMessage(string iconName, string message)
	{
		ShowToastMessage(iconName,message,0);
	}

	/// <summary>
	/// Adds a new toast to the priority list and starts it only if no toast is on screen; otherwise
	/// it waits until the current one hides.
	/// </summary>
	public void ShowToastMessage(string iconName, string message, int priority)
	{
		ToastMessageContent content = LoadContentExtraFromPrefab<ToastMessageContent>(m_toastMessageContentPrefabName, m_currentAppContext);
		content.InitMessage(iconName, message);

		m_prioritizedQueue.Add(new PriorityQueuedContent(content,priority));
		InternalShowNextQueuePrioritizedContent();
	}

	public void ShowOverlayMessage(string message)
	{
		// Defaults to the DEFAULT push mode and buffer id, the INFO layout and no callbacks.
		ShowOverlayMessage(UIContent.QueuePushMode.DEFAULT, UIContent.QueueBufferId.DEFAULT, UIOverlayMessage.Layout.INFO, message, null, null);
	}

	public void ShowOverlayMessage(UIOverlayMessage.Layout layout, string message, Action selectCallback = null, Action dismissCallback = null)
	{
		ShowOverlayMessage(UIContent.QueuePushMode.DEFAULT, UIContent.QueueBufferId.DEFAULT, layout, message, selectCallback, dismissCallback);	
	}

	/// <summary>
	/// Passes the text to InitWithParamsString, whereas the ShowOverlayMessageKey overloads use
	/// InitWithParamsKey; load, buffer id and queued show are the same.
	/// </summary>
	public void ShowOverlayMessage(UIContent.QueuePushMode queuePushMode, UIContent.QueueBufferId queueBufferId, UIOverlayMessage.Layout layout, string messageKey, Action selectCallback = null, Action dismissCallback = null)
	{
		UIOverlayMessage content = LoadContentExtraFromPrefab<UIOverlayMessage>(m_overlayMessagePrefabName, m_currentAppContext);
		content.SetQueueBufferId(queueBufferId);
		content.InitWithParamsString(layout, messageKey, selectCallback, dismissCallback);

		content.Show(queuePushMode);
	}

	public void ShowOverlayMessageKey(string message)
	{
		ShowOverlayMessageKey(UIContent.QueuePushMode.DEFAULT, UIContent.QueueBufferId.DEFAULT, UIOverlayMessage.Layout.INFO, message, null, null);
	}

	public void ShowOverlayMessageKey(string message, float autoCloseTime)
	{
		ShowOverlayMessageKey(UIContent.QueuePushMode.DEFAULT, UIContent.QueueBufferId.DEFAULT, UIOverlayMessage.Layout.INFO, message, autoCloseTime, null, null);
	}

	public void ShowOverlayMessageKey(UIOverlayMessage.Layout layout, string message, Action selectCallback = null, Action dismissCallback = null)
	{
		ShowOverlayMessageKey(UIContent.QueuePushMode.DEFAULT, UIContent.QueueBufferId.DEFAULT, layout, message, selectCallback, dismissCallback);	
	}

	public void ShowOverlayMessageKey(UIOverlayMessage.Layout layout, string message, float autoCloseTime, Action selectCallback = null, Action dismissCallback = null)
	{
		ShowOverlayMessageKey(UIContent.QueuePushMode.DEFAULT, UIContent.QueueBufferId.DEFAULT, layout, message, autoCloseTime, selectCallback, dismissCallback);	
	}

	public void ShowOverlayMessageKey(UIContent.QueuePushMode queuePushMode, UIContent.QueueBufferId queueBufferId, UIOverlayMessage.Layout layout, string messageKey, Action selectCallback = null, Action dismissCallback = null)
	{
		UIOverlayMessage content = LoadContentExtraFromPrefab<UIOverlayMessage>(m_overlayMessagePrefabName, m_currentAppContext);
		content.SetQueueBufferId(queueBufferId);
		content.InitWithParamsKey(layout, messageKey, selectCallback, dismissCallback);

		content.Show(queuePushMode);
	}

	/// <summary>
	/// Variant that also hands autoCloseTime to InitWithParamsKey; everything else matches the
	/// overload without it.
	/// </summary>
	public void ShowOverlayMessageKey(UIContent.QueuePushMode queuePushMode, UIContent.QueueBufferId queueBufferId, UIOverlayMessage.Layout layout, string messageKey, float autoCloseTime, Action selectCallback = null, Action dismissCallback = null)
	{
		UIOverlayMessage content = LoadContentExtraFromPrefab<UIOverlayMessage>(m_overlayMessagePrefabName, m_currentAppContext);
		content.SetQueueBufferId(queueBufferId);
		content.InitWithParamsKey(layout, messageKey, autoCloseTime, selectCallback, dismissCallback);

		content.Show(queuePushMode);
	}

	/// <summary>
	/// Acts only when the visible queued content is an overlay message. With no ids given any such
	/// overlay is dismissed; with ids, only one whose queueBufferId is among them.
	/// </summary>
	public void DismissCurrentVisibleOverlayMessage(params UIContent.QueueBufferId[] bufferIds)
	{
		if(m_visibleQueuedContent != null)
		{
			UIOverlayMessage overlayToDismiss = m_visibleQueuedContent as UIOverlayMessage;
			if(overlayToDismiss != null)
			{
				if(bufferIds.Length == 0 || Array.Exists<UIContent.QueueBufferId>(bufferIds, id => id == overlayToDismiss.queueBufferId))
				{
					overlayToDismiss.DismissButtonPressed();
				}
			}
		}
	}

	public DialoguesContent ShowDialogues(string[] dialogues, int charID, DialoguesContent.CharacterSide side, DialoguesContent.BackgroundType backgroundType, System.Action DialoguesEndCBK)
	{
		return InternalShowDialogues(dialogues, charID, side, backgroundType, DialoguesEndCBK, -1, 0);
	}

	public DialoguesContent ShowDialogues(string[] dialogues, int charID, DialoguesContent.CharacterSide side, DialoguesContent.BackgroundType backgroundType, System.Action DialoguesEndCBK, int dialogWidth)
	{
		return InternalShowDialogues(dialogues, charID, side, backgroundType, DialoguesEndCBK, dialogWidth, 0);
	}

	public DialoguesContent ShowDialogues(string[] dialogues, int charID, DialoguesContent.CharacterSide side, DialoguesContent.BackgroundType backgroundType, System.Action DialoguesEndCBK, int dialogWidth, int dialogOrderInLayerOffset)
	{
		return InternalShowDialogues(dialogues, charID, side, backgroundType, DialoguesEndCBK, dialogWidth, dialogOrderInLayerOffset);
	}


	/// <summary>
	/// A dialogWidth of -1, which the shorter ShowDialogues overloads pass, selects the InitWith
	/// overload without a width. The content shows immediately and, being an extra, unloads itself
	/// after hiding.
	/// </summary>
	private DialoguesContent InternalShowDialogues(string[] dialogues, int charID, DialoguesContent.CharacterSide side, DialoguesContent.BackgroundType backgroundType, System.Action DialoguesEndCBK, int dialogWidth, int dialogOrderInLayerOffset)
	{
		DialoguesContent content = LoadContentExtraFromPrefab<DialoguesContent>(m_dialoguesPrefabName, m_currentAppContext);
		if(dialogWidth != -1)
        {
        	content.InitWith(dialogues, charID, side, backgroundType, DialoguesEndCBK, dialogWidth, dialogOrderInLayerOffset);
        }
        else
        {
        	content.InitWith(dialogues, charID, side, backgroundType, DialoguesEndCBK, dialogOrderInLayerOffset);
        }
        content.ShowImmediately();

        return content;
	}

	/// <summary>
	/// Needs Init to have loaded the indicator from a non-empty prefab name; otherwise the field is
	/// null.
	/// </summary>
	public void ShowActivityIndicator()
	{
		m_activityIndicator.ShowImmediately();
	}

	/// <summary>
	/// The handler removes itself after running, so the callback fires for one hide only. It is
	/// first declared as null so the lambda can refer to its own variable.
	/// </summary>
	public void HideActivityIndicator(System.Action hideCompletedCallback = null)
	{
		if(hideCompletedCallback != null)
		{
			Action<UIContent> handler = null;
			handler = obj => {
				hideCompletedCallback();
				m_activityIndicator.OnHideCompleted -= handler;
			};

			m_activityIndicator.OnHideCompleted += handler;
		}
		m_activityIndicator.Hide();
	}

	/// <summary>
	/// Restores the indicator's animation curve before showing, undoing the linear curve that
	/// ShowFullScreenActivityIndicatorImmediately sets. Unlike that method it has no null check.
	/// </summary>
	public void ShowFullScreenActivityIndicator()
	{
		m_fullscreenActivityIndicator.RestoreAnimationCurve();
		m_fullscreenActivityIndicator.ShowImmediately();
		
		//la touche back ne peut plus etre utilisée
		m_navigationInputObservable.CancelPressed -= HandleCancelPressed;
	}
	

	/// <summary>
	/// Sets a linear 0 to 1 curve before showing. Back navigation is turned off even when no
	/// indicator is loaded.
	/// </summary>
	public void ShowFullScreenActivityIndicatorImmediately()
	{
		if(m_fullscreenActivityIndicator != null)
		{
			m_fullscreenActivityIndicator.SetAnimationCurve(AnimationCurve.Linear(0,0,1,1));
			m_fullscreenActivityIndicator.ShowImmediately();
		}
		//la touche back ne peut plus etre utilisée
		m_navigationInputObservable.CancelPressed -= HandleCancelPressed;
	}

	public void HideFullScreenActivityIndicator()
	{
		HideFullScreenActivityIndicator(null);
	}

	/// <summary>
	/// The callback is handled as in HideActivityIndicator. Back navigation is resubscribed after a
	/// removal, keeping a single subscription even if it was never removed.
	/// </summary>
	public void HideFullScreenActivityIndicator(System.Action hideCompletedCallback)
	{
		if(hideCompletedCallback != null)
		{
			Action<UIContent> handler = null;
			handler = obj => {
				hideCompletedCallback();
				m_fullscreenActivityIndicator.OnHideCompleted -= handler;
			};

			m_fullscreenActivityIndicator.OnHideCompleted += handler;
		}
		if(m_fullscreenActivityIndicator != null)
		{
			m_fullscreenActivityIndicator.Hide();
		}

		//la touche back redevient correcte
		m_navigationInputObservable.CancelPressed -= HandleCancelPressed;
		m_navigationInputObservable.CancelPressed += HandleCancelPressed;
	}

	public LoadingContent ShowLoading()
	{
		return ShowLoading(null);
	}

	/// <summary>
	/// Loads LoadingContent into the current page on first use and reuses it afterwards. If it is
	/// already visible the callback runs now; otherwise it is moved last among its siblings so it
	/// draws over them, and the callback is attached one-shot to its transition completion before
	/// showing. Back navigation stays off until HideLoading.
	/// </summary>
	public LoadingContent ShowLoading(Action onLoadingAppeared)
	{
		LoadingContent loadingContent = GetOrLoadContentForCurrentPageFromPrefab<LoadingContent>("LoadingContent", m_currentAppContext);
			
		if(loadingContent.transitionState == UIContent.TransitionState.VISIBLE)
		{
			// if we are already visible, invoke directly
			onLoadingAppeared.InvokeSafe();
		}
		else
		{
			// move the content on top of last canvas, to hide it and its blocking 
			loadingContent.transform.SetAsLastSibling();

			// register to the loading being displayed
			loadingContent.OnTransitionCompletedOneShot += onLoadingAppeared;

			// show loading content now
			loadingContent.ShowImmediately();
		}

		//la touche back ne peut plus etre utilisée
		m_navigationInputObservable.CancelPressed -= HandleCancelPressed;
		return loadingContent;
	}

	/// <summary>
	/// Finds the loading content on the current page only; after a page change it sits in
	/// m_tempContents and is not hidden here. Back navigation is turned back on either way.
	/// </summary>
	public void HideLoading()
	{
		UIContent loadingContent = GetContentByName("LoadingContent");
		if(loadingContent != null)
		{
			loadingContent.Hide();
		}

		//la touche back redevient correcte
		m_navigationInputObservable.CancelPressed -= HandleCancelPressed;
		m_navigationInputObservable.CancelPressed += HandleCancelPressed;
	}
	
	/// <summary>
	/// The shorter overloads pass true for closeTappingOutside and null for any text, label or
	/// action they do not take.
	/// </summary>
	public ToolTipContent ShowToolTip(RectTransform targetRect, string text)
	{
		return ShowToolTip(true, targetRect, text, null, null, null, null, null);
	}
    
	public ToolTipContent ShowToolTip(bool closeTappingOutside, RectTransform targetRect, string text)
	{
		return ShowToolTip(closeTappingOutside, targetRect, text, null, null, null, null, null);
	}
    
	public ToolTipContent ShowToolTip(RectTransform targetRect, string button1Label, UnityAction button1Action)
	{
		return ShowToolTip(true, targetRect, null, button1Label, button1Action, null, null, null);
	}
    
	public ToolTipContent ShowToolTip(bool closeTappingOutside, RectTransform targetRect, string button1Label, UnityAction button1Action)
	{
		return ShowToolTip(closeTappingOutside, targetRect, null, button1Label, button1Action, null, null, null);
	}
    
	public ToolTipContent ShowToolTip(RectTransform targetRect, string text, string button1Label, UnityAction button1Action)
	{
		return ShowToolTip(true, targetRect, text, button1Label, button1Action, null, null, null);
	}
    
	public ToolTipContent ShowToolTip(bool closeTappingOutside, RectTransform targetRect, string text, string button1Label, UnityAction button1Action)
	{
		return ShowToolTip(closeTappingOutside, targetRect, text, button1Label, button1Action, null, null, null);
	}

	public ToolTipContent ShowToolTip(RectTransform targetRect, string button1Label, UnityAction button1Action, string button2Label, string button2Value, UnityAction button2Action)
	{	
		return ShowToolTip(true, targetRect, null, button1Label, button1Action, button2Label, button2Value, button2Action);
	}
    
	public ToolTipContent ShowToolTip(bool closeTappingOutside, RectTransform targetRect, string button1Label, UnityAction button1Action, string button2Label, string button2Value, UnityAction button2Action)
	{	
		return ShowToolTip(closeTappingOutside, targetRect, null, button1Label, button1Action, button2Label, button2Value, button2Action);
	}

	/// <summary>
	/// Reuses a single tooltip on the current page. Its ID is read, it is hidden and
	/// re-initialized, and Show is called only when Init changed the ID or the tooltip is fully
	/// HIDDEN; with an unchanged ID and a Hide still in progress, it is left hiding.
	/// </summary>
	public ToolTipContent ShowToolTip(bool closeTappingOutside, RectTransform targetRect, string text, string button1Label, UnityAction button1Action, string button2Label, string button2Value, UnityAction button2Action)
	{
		ToolTipContent content =  GetOrLoadContentForCurrentPageFromPrefab<ToolTipContent>("ToolTipContent", m_currentAppContext);
        int toolTipId = content.GetID();
		
        content.Hide();

		content.Init( closeTappingOutside, targetRect, text, button1Label, button1Action, button2Label, button2Value, button2Action);

		int id = content.GetID();
		if(id != toolTipId || content.transitionState == UIContent.TransitionState.HIDDEN)
		{
			content.Show();
		}

		return content;
	}

	public void HideToolTip()
	{
		ToolTipContent loadingContent = GetContentByName("ToolTipContent") as ToolTipContent;
		if(loadingContent != null)
		{
            loadingContent.Hide();
        }
	}

	/// <summary>
	/// Drops the content from both page lists without destroying it; GetContentByName no longer
	/// finds it and page unloads skip it.
	/// </summary>
	public void RemoveFromLoadedContents(UIContent contentToRemove)
	{
		m_currentContents.Remove(contentToRemove);
		m_tempContents.Remove(contentToRemove);
	}

	/// <summary>
	/// Null input only logs. A hidden content is removed from every list and destroyed at once.
	/// </summary>
	public void UnloadContent(UIContent contentToUnload)
	{
		if(contentToUnload == null)
		{
			RConsole.Log("UIManager warning: requested to unload a null content reference", DebugTags.DEBUG_UI);
			return;
		}

		if(contentToUnload.transitionState != UIContent.TransitionState.HIDDEN)
		{
			// if we still transitioning from one state to another, destroying can cause the UIManager to hang, therefore we want to hide it (in time) and then destroy it
			contentToUnload.currentTargetTransitionDuration = 0.0f; // hide it instantly
			contentToUnload.HideAndUnload();
		}
		else
		{
			InternalExecuteContentUnload(contentToUnload);
		}
	}

	/// <summary>
	/// Loads a new copy as a new page with duplicates allowed, so contentName must also be the
	/// prefab name and the whole current page, the old content included, moves to m_tempContents.
	/// With instantReload the old copy hides and unloads while the new one shows immediately;
	/// otherwise the new one is shown only after the old one has hidden and been unloaded. Returns
	/// the new copy.
	/// </summary>
	public UIContent ReloadContent(UIContent contentToReload, bool instantReload = true)
	{
		UIContent reloaded = LoadContentForNewPageFromPrefab<UIContent>(contentToReload.contentName, m_currentAppContext, true);
		if (instantReload)
		{
			contentToReload.HideAndUnload();
			reloaded.ShowImmediately();
		}
		else
		{
			//Pour l'instant, on efface l'ancien content, le nouveau apparait et on dit que rien ne change at all
			contentToReload.OnHideCompleted += (UIContent obj) => { UnloadContent(contentToReload); reloaded.Show(); } ;
			contentToReload.Hide();
		}
		return reloaded;
	}

	/// <summary>
	/// Starts the highest-priority waiting toast if none is on screen. The one-shot handler is
	/// removed before being added so it is attached once.
	/// </summary>
	private void InternalShowNextQueuePrioritizedContent()
	{
		if(m_visiblePrioritizedQueueContent == null)
		{
		 	PriorityQueuedContent contentToShow = GetMaxPriorityQuequedContent();
		 	
		  	if(contentToShow != null)
		  	{
		   		m_prioritizedQueue.Remove(contentToShow);
		   		m_visiblePrioritizedQueueContent = contentToShow;
		   		contentToShow.content.OnHideCompletedOneShot -= HandleQueuePrioritizedContentHidden;
		   		contentToShow.content.OnHideCompletedOneShot += HandleQueuePrioritizedContentHidden;
		   		contentToShow.content.Show();
		  	}
		}
	}

	/// <summary>
	/// Starts from the first entry and replaces it only on a strictly higher priority, so ties go
	/// to the earliest added: for priorities [0,2,2] the first 2 wins. An empty list gives null,
	/// which the caller treats as nothing to show.
	/// </summary>
	private PriorityQueuedContent GetMaxPriorityQuequedContent()
	{
		PriorityQueuedContent output = m_prioritizedQueue.FirstOrDefault();
		for(int i = 0; i < m_prioritizedQueue.Count; i++)
		{
			if(m_prioritizedQueue[i].priority > output.priority)
			{
				output = m_prioritizedQueue[i];
			}
		}

		return output;
	}

	/// <summary>
	/// Frees the toast slot and chains to the next toast, so toasts play one after another.
	/// </summary>
	private void HandleQueuePrioritizedContentHidden()
	{
		m_visiblePrioritizedQueueContent = null;
		InternalShowNextQueuePrioritizedContent();
	}

	private void InternalExecuteContentUnload(UIContent content)
	{
		// remove content from stored contents
		m_tempContents.Remove(content);
		// The content leaves every tracking list before DestroyImmediate, so neither Update nor
		// the visibility and page lists keep a reference to a destroyed object.
		m_visibleContents.Remove(content);
		m_currentContents.Remove(content);
		m_transitioningContents.Remove(content);

		DestroyImmediate(content.gameObject);
	}

	// this function is called by UIContent
	public void NotifyContentDestroyed(UIContent content)
	{
		// remove content from stored contents
		m_tempContents.Remove(content);
		// Same list cleanup as InternalExecuteContentUnload, without destroying the object.
		m_visibleContents.Remove(content);
		m_currentContents.Remove(content);
		m_transitioningContents.Remove(content);
	}

	/// <summary>
	/// Each Register method adds the callback only if an equal delegate is not already in its list;
	/// the Unregister methods remove one occurrence and ignore absent ones.
	/// </summary>
	public void RegisterToShowAllCompleted(Action callback)
	{
		if( !IsInInvocationList (OnShowAllCompleted, callback) ) 
		{
			OnShowAllCompleted += callback;
		}
	}

	public void RegisterToHideAllCompleted(Action callback)
	{
		if( !IsInInvocationList (OnHideAllCompleted, callback) ) 
		{
			OnHideAllCompleted += callback;
		}
	}

	public void RegisterToIdleEntering(Action callback)
	{
		if( !IsInInvocationList (OnIdleEntering, callback) ) 
		{
			OnIdleEntering += callback;
		}
	}

	public void RegisterToAllTransitionsCompleted(Action callback)
	{
		if( !IsInInvocationList (OnAllTransitionsCompleted, callback) ) 
		{
			OnAllTransitionsCompleted += callback;
		}
	}

	public void UnregisterFromShowAllCompleted(Action callback)
	{
		OnShowAllCompleted -= callback;
	}

	public void UnregisterFromHideAllCompleted(Action callback)
	{
		OnHideAllCompleted -= callback;
	}

	public void UnregisterFromIdleEntering(Action callback)
	{
		OnIdleEntering -= callback;
	}

	public void UnregisterFromAllTransitionsCompleted(Action callback)
	{
		OnAllTransitionsCompleted -= callback;
	}

	/// <summary>
	/// Compares with Delegate.Equals, which matches the same method on the same target; separately
	/// created lambdas can be different delegates even with the same body.
	/// </summary>
	private bool IsInInvocationList(Action action, Delegate element) 
	{
		if(action != null) 
		{	
			Delegate[]list = action.GetInvocationList();
			for( int i = 0; i < list.Length; ++i )
			{
				if( list[i].Equals (element) )
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Shows current-page contents of the category that are not already VISIBLE, except
	/// contentToSkip; previous-page contents are left alone.
	/// </summary>
	public void ShowCurrentContentsOfCategory(UIContent.Category catToShow, UIContent contentToSkip = null)
	{
		for(int i = 0; m_currentContents != null && i < m_currentContents.Count; i++)
		{
			UIContent curContent = m_currentContents[i];
			if(curContent.category == catToShow && curContent.transitionState != UIContent.TransitionState.VISIBLE && curContent != contentToSkip)
			{
				curContent.Show();
			}
		}
	}

	/// <summary>
	/// Hides contents of the category on both the previous and the current page, skipping those
	/// already HIDDEN and contentToSkip.
	/// </summary>
	public void HideCurrentContentsOfCategory(UIContent.Category catToHide, UIContent contentToSkip = null)
	{
		for (int i = 0; m_tempContents != null && i < m_tempContents.Count; i++)
		{
			UIContent curContent = m_tempContents[i];
			if(curContent.category == catToHide && curContent.transitionState != UIContent.TransitionState.HIDDEN && curContent != contentToSkip)
			{
				curContent.Hide();
			}
		}
		for (int i = 0; m_currentContents != null && i < m_currentContents.Count; i++)
		{
			UIContent curContent = m_currentContents[i];
			if(curContent.category == catToHide && curContent.transitionState != UIContent.TransitionState.HIDDEN && curContent != contentToSkip )
			{
				curContent.Hide();
			}
		}
	}

	/// <summary>
	/// Asks every content on both pages other than the caller to resolve its conflict with the
	/// caller; extras and indicators are not asked.
	/// </summary>
	public void ManageMutexConflictsFromContent(UIContent callerContent)
	{
		for (int i = 0; m_tempContents != null && i < m_tempContents.Count; i++)
		{
			UIContent curContent = m_tempContents[i];
			if(curContent != callerContent)
			{
				curContent.HandleConflictWithOtherContent(callerContent);
			}
		}
		for (int i = 0; m_currentContents != null && i < m_currentContents.Count; i++)
		{
			UIContent curContent = m_currentContents[i];
			if(curContent != callerContent)
			{
				curContent.HandleConflictWithOtherContent(callerContent);
			}
		}
	}

	/// <summary>
	/// Runs only while enabled: OnTransitionStart enables the component and
	/// InternalEnterToIdleState disables it. Count is read on each step, so a content removed
	/// during its own update does not push the index past the end.
	/// </summary>
	private void Update()
	{
		for(int i = 0; i < m_transitioningContents.Count; i++)
		{
			m_transitioningContents[i].UpdateTransition();
		}
	}

	private void OnTransitionStart(UIContent content)
	{
		m_transitioningContents.AddIfNew(content);
		// Enabling the component restarts Update for the new transition.
		enabled = true;
	}

	private void OnTransitionCompleted(UIContent content)
	{
		m_transitioningContents.Remove(content);
	}

	/// <summary>
	/// Counts the show and marks the manager busy; OnShowCompleted takes the count back down.
	/// </summary>
	private void OnShowStarted(UIContent content)
	{
		m_showingContentsCount++;
		state = State.TRANSITION_IN_PROGRESS; 
	}

	private void OnHideStarted(UIContent content)
	{
		m_hidingContentsCount++;
		state = State.TRANSITION_IN_PROGRESS;
	}

	/// <summary>
	/// Tracked contents join the visible list. When no content is left transitioning the manager
	/// goes idle, which zeroes both counters, so the checks below raise the show-all and
	/// all-transitions callbacks. Example: two shows start, count 2; when the first completes the
	/// second is still in the transitioning list and the count is 1, so nothing is raised; when the
	/// second completes the list is empty, idle is entered and both callbacks fire.
	/// </summary>
	private void OnShowCompleted(UIContent content)
	{
		if( content.isVisibilityTracked ) 
		{
			m_visibleContents.Add(content);
		}

		m_showingContentsCount--;
		if(m_transitioningContents.Count == 0)
		{
			state = State.IDLING; 
			InternalEnterToIdleState();
		}
		
		if(m_showingContentsCount == 0)
		{
			RiseOnShowAllCompleted();
		}

		if(m_hidingContentsCount == 0 && m_showingContentsCount == 0)
		{
			RaiseOnAllTransitionsCompleted();
		}
	}

	/// <summary>
	/// Mirror of OnShowCompleted for hides, removing the content from the visible list first.
	/// </summary>
	private void OnHideCompleted(UIContent content)
	{
		m_visibleContents.Remove(content);
		m_hidingContentsCount--;
		if(m_transitioningContents.Count == 0)
		{
			state = State.IDLING; 
			InternalEnterToIdleState();
		}

		if(m_hidingContentsCount == 0)
		{
			RaiseOnHideAllCompleted();
		}
		if(m_hidingContentsCount == 0 && m_showingContentsCount == 0)
		{
			RaiseOnAllTransitionsCompleted();
		}
	}

	/// <summary>
	/// Zeroing the counters makes the next round of transitions count from zero, whatever was left
	/// unmatched; disabling the component stops Update until a transition starts again.
	/// </summary>
	private void InternalEnterToIdleState()
	{
		m_showingContentsCount = 0;
		m_hidingContentsCount = 0;
		enabled = false;

		RaiseOnIdleEntering();
	}

	/// <summary>
	/// Hooks the manager's six handlers onto each content, then calls Initialize on all of them
	/// before ContentDidLoad on any, so every ContentDidLoad runs after the whole batch is
	/// initialized.
	/// </summary>
	private void InternalInitContents(List<UIContent> contentsToInit, ApplicationContext context)
	{
		for(int i = 0; i < contentsToInit.Count; i++)
		{
			contentsToInit[i].OnHideStarted += OnHideStarted;
			contentsToInit[i].OnShowStarted += OnShowStarted;
			contentsToInit[i].OnTransitionStart += OnTransitionStart;
			contentsToInit[i].OnHideCompleted += OnHideCompleted;
			contentsToInit[i].OnShowCompleted += OnShowCompleted;
			contentsToInit[i].OnTransitionCompleted += OnTransitionCompleted;
			contentsToInit[i].Initialize(this, context); // has to happen before ContentDidLoad
		}
		
		for(int i = 0; i < contentsToInit.Count; i++)
		{
			contentsToInit[i].ContentDidLoad();
		}
	}

	/// <summary>
	/// Applies exec to root and every UIContent below it, inactive ones included, in reverse
	/// GetComponentsInChildren order, so each descendant is handled before its ancestors.
	/// </summary>
	public static void RunThroughContentsInv(UIContent root, Action<UIContent> exec)
	{
		UIContent[] contents = root.GetComponentsInChildren<UIContent>(true);
		for( int i = contents.Length-1; i >= 0; i-- ) 
		{
			exec(contents[i]);
		}
	}

	/// <summary>
	/// Same set in forward order, parents before their children.
	/// </summary>
	public static void RunThroughContents(UIContent root, Action<UIContent> exec)
	{
		UIContent[] contents = root.GetComponentsInChildren<UIContent>(true);
		for( int i = 0; i < contents.Length; ++i ) 
		{
			exec(contents[i]);
		}
	}

	public static UIContent GetParentContent(UIContent content)
	{
		UIContent[] ancestors = content.GetComponentsInParent<UIContent>(true);
		return ancestors != null && ancestors.Length > 0 ? ancestors[0] : null;
	}

    // -- BACK NAVIGATION
    // Triggers the back navigation on the current visible contents
    private void HandleCancelPressed()
    {
        //this is an adapter layer providing back navigation
        //no business logic developing is foreseen here.
        //normally the games programmers should not work on this class.
        if (BackButtonEnabled)
        {
            // Sorts the live visible list in place with ContentSortComparer, then offers the back
            // action from the last entry to the first until one content reports it consumed; null
            // entries are skipped. Nothing happens unless BackButtonEnabled is set, and the
            // handler does not run while the loading or fullscreen indicator methods keep it
            // unsubscribed.
            m_visibleContents.Sort(UIContent.ContentSortComparer);

            bool navigationConsumed = false;
            for (int i = m_visibleContents.Count - 1; i >= 0 && !navigationConsumed; --i)
            {
                var content = m_visibleContents[i];
                if (content != null)
                {
                    navigationConsumed = content.ContentBackNavigation();
                }
            }
        }
    }
}
