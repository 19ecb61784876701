using System;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
///     All UI elements present on screen are UIContents.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class UIContent : MonoBehaviour
{
    /// <summary>
    ///     UIContent animation types.
    /// </summary>
    public enum AnimationType
    {
        FADE,  //fades in and out
        SCALE, //scales up and down
        SLIDE, //slides in and out
    }

    /// <summary>
    ///     UIContent category.
    /// </summary>
    public enum Category
    {
        PAGE,  // are shown in the main body of the UI, only one can be on at a time
        POPUP, // appear on top of pages as a modal dialog that covers the whole screen
        OVERLAY, // appear on top of pages as a modeless light dialog that does not cover the whole screen
        PAGE_ITEM,
        PAGE_ITEM2,
    }

    /// <summary>
    ///     Queue type.
    /// </summary>
    public enum QueuePushMode
    {
        DEFAULT,
        FRONT,
        REPLACE_SAME_ID
    }

    /// <summary>
    ///     Queue ID. Used for REPLACE_SAME_ID
    /// </summary>
    public enum QueueReplaceID
    {
        DEFAULT,
    }

    /// <summary>
    ///     Queue buffer ID.
    /// </summary>
    public enum QueueBufferId
    {
        DEFAULT,
        LOW_PRI
    }

    /// <summary>
    ///     UIContent potential states.
    /// </summary>
    public enum TargetState
    {
        VISIBLE,
        HIDDEN
    }

    /// <summary>
    ///     UIContent transition.
    /// </summary>
    public enum TransitionState
    {
        HIDDEN,
        VISIBLE,
        IN_TRANSITION
    }

    /// <summary>
    ///     The target state
    /// </summary>
    private TargetState m_currentTargetState;

    //---------------------------------------------------------------------------------------------
    //Update Function
    //---------------------------------------------------------------------------------------------
    /// <summary>
    ///     Used to specify update function depending upon the state
    /// </summary>
    private delegate void UpdateFunction();

    /// <summary>
    /// Holds the per-frame step that UpdateTransition runs. It is UpdateBehaviour while a
    /// transition runs, and UpdateTimeout after a show completes on a content with a timeout.
    /// StopUpdate only resets the timer and leaves this delegate unchanged.
    /// </summary>
    private UpdateFunction currentUpdateFunc;

    //---------------------------------------------------------------------------------------------
    //Private Variables
    //---------------------------------------------------------------------------------------------
    /// <summary>
    ///     If the content uses a scale animation.
    /// </summary>
    [Header("Transition type")] [SerializeField]
    private bool m_scalingActive = true;

    [SerializeField] private bool m_isVisibilityTracked = true;

    [SerializeField] private UITransitionBehaviourFactory.ID m_transitionBehaviourID =
        UITransitionBehaviourFactory.ID.SCRIPT_ANIMATION;

    [SerializeField] private AnimationCurve m_animationCurve =
        AnimationCurve.Linear(0f, 0f, 1f, 1f);

   

    /// <summary>
    ///     The time passed since activated.
    /// </summary>
    private float m_currentTime;

    /// <summary>
    ///     If UIContent is unloading (destroy called by the unload process).
    /// </summary>
    private bool m_isUnloading;

    /// <summary>
    ///     If the destroy method was called.
    /// </summary>
    private bool m_destroyCalled;

    /// <summary>
    ///     The initial state (HIDDEN or VISIBLE).
    /// </summary>
    [Header("Target values")] [SerializeField]
    private TargetState m_initialState = TargetState.HIDDEN;

    /// <summary>
    ///     The timeout of the content.
    /// </summary>
    [SerializeField] private float m_timeOut = 3;

    /// <summary>
    ///     The transition state.
    /// </summary>
    private TransitionState m_transitionState;

    /// <summary>
    ///     When doing a transition, the target transition duration time
    /// </summary>
    [SerializeField] private float m_targetTransitionDurationSecs = 0.33f;

    /// <summary>
    ///     When doing a transition, the target alpha value.
    /// </summary>
    [SerializeField] private float m_targetHiddenAlpha;

    /// <summary>
    ///     When doing a transition, the target alpha value.
    /// </summary>
    [SerializeField] private float m_targetVisibleAlpha = 1;

    /// <summary>
    ///     When doing a transition, the target scale when hidden.
    /// </summary>
    [SerializeField] private Vector3 m_targetHiddenScale = Vector3.zero;

    /// <summary>
    ///     When doing a transition, the target scale when visible.
    /// </summary>
    [SerializeField] private Vector3 m_targetVisibleScale = Vector3.one;

    /// <summary>
    ///     When doing a transition, the target position when hidden.
    /// </summary>
    [SerializeField] private Vector3 m_targetHiddenSlidingPos;

    /// <summary>
    ///     When doing a transition, the target position when visible.
    /// </summary>
    [SerializeField] private Vector3 m_targetVisibleSlidingPos;

    /// <summary>
    ///     Reference to the UiManager
    /// </summary>
    private UIManager m_uiManager;

    /// <summary>
    ///     Reference to the ApplicationContext
    /// </summary>
    private ApplicationContext m_appContext;

    /// <summary>
    ///     Reference to the transition behaviour
    /// </summary>
    private UITransitionBehaviour m_transitionBehaviour;

    /// <summary>
    ///     Reference to conflict(category) behaviour
    /// </summary>
    private UICategoryConflictBehaviour m_categoryConflictBehaviour;

    // ---------------------------------------------------------------------------
    // ------------------- Content behaviour start -------------------------------
    private UIContentBehavior<UIContent> m_contentBehaviour;
    // -------------------- Content behaviour end --------------------------------
    // ---------------------------------------------------------------------------

    /// <summary>
    ///     The content conflict behaviour.
    /// </summary>
    [Header("Conflict behaviour")] [SerializeField]
    private UICategoryConflictBehaviourFactory.ID m_contentConflictBehaviourID;

    /// <summary>
    ///     The category.
    /// </summary>
    [SerializeField] private Category m_category;

    /// <summary>
    ///     Animation type
    /// </summary>
    [SerializeField] private AnimationType m_animationType;

    /// <summary>
    ///     buffer ID. Used by SAME_CAT_QUEUED_EXCLUSIVE
    /// </summary>
    [Tooltip("Properties used only with SAME_CAT_QUEUED_EXCLUSIVE conflict behaviour.")] [SerializeField]
    private QueueBufferId m_queueBufferId;

    /// <summary>
    ///     replace ID for whole queue. Used by SAME_CAT_QUEUED_EXCLUSIVE
    /// </summary>
    [SerializeField] private QueueReplaceID m_replaceID;

    /// <summary>
    ///     If the content has timeout.
    /// </summary>
    [SerializeField] private bool m_hasTimeout;

    /// <summary>
    ///     The canvas group reference.
    /// </summary>
    private CanvasGroup m_canvasGroupRef;

    /// <summary>
    ///     If there is a application quit
    /// </summary>
    private bool m_isQuitting;

    /// <summary>
    /// Captured in Initialize before any preset is applied. RestoreAnimationCurve returns to this
    /// value after SetAnimationCurve has replaced the curve.
    /// </summary>
    private AnimationCurve m_originalAnimationCurve;

    /// <summary>
    /// Each entry is started when a show transition begins, so every slot must reference an
    /// animator.
    /// </summary>
    [Header("Additional transition animations")] [SerializeField]
    private UIMonoAnimator[] m_showAnimations;

    [SerializeField] private UIMonoAnimator[] m_hideAnimations;

    /// <summary>
    ///     Optional preset overriding the transition and conflict settings
    /// </summary>
    [Header("Settings preset (optional)")]
    [Tooltip(
        "Overrides trasition type, conflict behaviour and target values inserted below with the ones of the preset")]
    [SerializeField]
    private UIContentSettingsPreset m_settingsPreset;

    [SerializeField]
    private UnityEngine.U2D.SpriteAtlas m_atlas;

    /// <summary>
    /// Highest-weighted key in ContentSortComparer, ahead of the scaling flag and the sibling
    /// index.
    /// </summary>
    [Header("Render config")]
    [SerializeField]
    private int m_orderInLayer;

    /// <summary>
    ///     The layer indices to disable when this AppContent is shown
    /// </summary>
    [SerializeField]
    private int[] m_disableLayerIndices;
    
    /// <summary>
    ///     Sprite atlas for the content and its children.
    /// </summary>
    public UnityEngine.U2D.SpriteAtlas atlas => m_atlas;
    
    /// <summary>
    ///      Content ordering
    /// </summary>
    public int orderInLayer => m_orderInLayer;

    /// <summary>
    ///     The layer indices to disable render when this AppContent is shown
    /// </summary>
    public int[] disableLayersIndices => m_disableLayerIndices;

    /// <summary>
    ///     Is this content using a scale animation?
    /// </summary>
    public bool scalingActive => m_scalingActive;

    /// <summary>
    ///     Does this content need to be updated when the application is paused in the background?
    /// </summary>
    public bool isVisibilityTracked => m_isVisibilityTracked;

    /// <summary>
    ///     Gets the animation type of this ui content
    /// </summary>
    public AnimationType animationType => m_animationType;

    /// <summary>
    ///     Gets the animation curve used for this content
    /// </summary>
    public AnimationCurve animationCurve => m_animationCurve;

    /// <summary>
    ///     Replace ID for the whole queue, useful when used with CATEGORY_CONFLICT_QUEUED_EXCLUSIVE,
    ///     such as popups.
    /// </summary>
    public QueueReplaceID replaceID
    {
        get { return m_replaceID; }
        set { m_replaceID = value; }
    }

    /// <summary>
    ///     If the AppContent is unloading
    /// </summary>
    public bool contentIsUnloading => m_isUnloading;

    /// <summary>
    ///     The target transition duration in seconds
    /// </summary>
    public float currentTargetTransitionDuration
    {
        get { return m_targetTransitionDurationSecs; }
        set { m_targetTransitionDurationSecs = value; }
    }

    /// <summary>
    ///     The alpha to use when the target is hidden
    /// </summary>
    public float currentTargetHiddenAlpha => m_targetHiddenAlpha;

    /// <summary>
    ///     The alpha to use when the target is visible
    /// </summary>
    public float currentTargetVisibleAlpha => m_targetVisibleAlpha;

    /// <summary>
    ///     The scale to use when the target is hidden
    /// </summary>
    public Vector3 currentTargetHiddenScale => m_targetHiddenScale;

    /// <summary>
    ///     The scale to use when the target is visible
    /// </summary>
    public Vector3 currentTargetVisibleScale => m_targetVisibleScale;

    /// <summary>
    ///     The sliding position when the target is hidden
    /// </summary>
    public Vector3 currentTargetHiddenSlidingPos => m_targetHiddenSlidingPos;

    /// <summary>
    ///     The sliding position when the target is visible
    /// </summary>
    public Vector3 currentTargetVisibleSlidingPos => m_targetVisibleSlidingPos;

    /// <summary>
    ///     The transition state (if it is hidden, visible or in transition).
    /// </summary>
    public TransitionState transitionState => m_transitionState;

    /// <summary>
    ///     The current target state (if the new state to achieve will be hidden or visible).
    /// </summary>
    public TargetState currentTargetState => m_currentTargetState;


    /// <summary>
    ///     The content name (without "(clone)")
    /// </summary>
    public string contentName => gameObject.name.Split("(".ToCharArray())[0];

    /// <summary>
    ///     The UIManager this content belongs to
    /// </summary>
    public UIManager uiManager => m_uiManager;

    /// <summary>
    ///     The application context
    /// </summary>
    public ApplicationContext appContext => m_appContext;

    /// <summary>
    ///     The transition behaviour
    /// </summary>
    public UITransitionBehaviour transitionBehaviour => m_transitionBehaviour;

    /// <summary>
    ///     The category conflict behaviour
    /// </summary>
    public UICategoryConflictBehaviour conflictBehaviour => m_categoryConflictBehaviour;

    /// <summary>
    ///     Event triggered whenever the transition began
    /// </summary>
    public event Action<UIContent> OnShowStarted;

    /// <summary>
    ///     Event triggered whenever the transition began
    /// </summary>
    public event Action<UIContent> OnHideStarted;

    /// <summary>
    ///     Event triggered whenever the transition began
    /// </summary>
    public event Action<UIContent> OnTransitionStart;

    /// <summary>
    ///     Event triggered whenever the transition finishes
    /// </summary>
    public event Action<UIContent> OnShowCompleted;

    /// <summary>
    ///     Event triggered whenever the transition finishes
    /// </summary>
    public event Action<UIContent> OnHideCompleted;

    /// <summary>
    ///     Event triggered whenever the transition finishes
    /// </summary>
    public event Action<UIContent> OnTransitionCompleted;

    /// <summary>
    ///     Event triggered whenever the transition one shot finishes
    /// </summary>
    public event Action OnTransitionCompletedOneShot;

    /// <summary>
    ///     Event triggered whenever the hide transition finishes
    /// </summary>
    public event Action OnHideCompletedOneShot;

    /// <summary>
    ///     Raise On ShowStarted event
    /// </summary>
    private void RaiseOnShowStarted()
    {
        OnShowStarted?.Invoke(this);
    }

    /// <summary>
    ///     Raise On HideStarted event
    /// </summary>
    private void RaiseOnHideStarted()
    {
        OnHideStarted?.Invoke(this);
    }

    /// <summary>
    ///     Raise On TransitionStart event
    /// </summary>
    private void RaiseOnTransitionStart()
    {
        OnTransitionStart?.Invoke(this);
    }

    /// <summary>
    ///     Raise On Show Completed event
    /// </summary>
    private void RaiseOnShowCompleted()
    {
        OnShowCompleted?.Invoke(this);
    }

    /// <summary>
    ///     Raise On Hide Completed event
    /// </summary>
    private void RaiseOnHideCompleted()
    {
        OnHideCompleted?.Invoke(this);
    }

    /// <summary>
    ///     Raise On Transition Completed event
    /// </summary>
    private void RaiseOnTransitionCompleted()
    {
        OnTransitionCompleted?.Invoke(this);
    }

    /// <summary>
    ///     Raise OnTransitionCompletedOneShot event
    /// </summary>
    private void RaiseOnTransitionCompletedOneShot()
    {
        // The event is cleared before invoking, so each handler runs once. A handler that
        // subscribes again from inside the call is kept for the next completion instead of being
        // dropped.
        Action handlers = OnTransitionCompletedOneShot;
        OnTransitionCompletedOneShot = null;
        handlers?.Invoke();
    }

    /// <summary>
    ///     Raise OnHideCompletedOneShot event
    /// </summary>
    private void RaiseOnHideCompletedOneShot()
    {
        // Same one-shot pattern. HideAndUnload relies on it so UnloadContent runs once per hide.
        Action handlers = OnHideCompletedOneShot;
        OnHideCompletedOneShot = null;
        handlers?.Invoke();
    }

    /// <summary>
    ///     The queue buffer ID
    /// </summary>
    public QueueBufferId queueBufferId => m_queueBufferId;

    /// <summary>
    ///     Sets the queue buffer ID
    /// </summary>
    /// <param name="id"></param>
    public void SetQueueBufferId(QueueBufferId id)
    {
        m_queueBufferId = id;
    }

    /// <summary>
    ///     The canvas group of the content
    /// </summary>
    public CanvasGroup canvasGroup => m_canvasGroupRef;

    /// <summary>
    ///     The category.
    /// </summary>
    public Category category => m_category;

    /// <summary>
    ///     Initializes the UIContent with the given UIManager.
    /// </summary>
    /// <param name="i_uiManager">The given UIManager.</param>
    public void Initialize(UIManager i_uiManager, ApplicationContext context)
    {
        currentUpdateFunc = UpdateDefault;
        // The CanvasGroup and manager must be set before anything below, since SetHidden,
        // SetVisible and the transition callbacks use both.
        m_canvasGroupRef = GetComponent<CanvasGroup>();
        m_uiManager = i_uiManager;
        m_appContext = context;

        //save the original animation curve
        m_originalAnimationCurve = m_animationCurve;

        // The preset must be applied before the factories below run, because it overwrites the
        // behaviour IDs, category and animation type they read, and SetHidden or SetVisible reads
        // the animation type too.
        if (m_settingsPreset != null)
        {
            SetPresetValues();
        }

        currentUpdateFunc = UpdateBehaviour;

        m_transitionBehaviour = UITransitionBehaviourFactory.CreateTransitionBehaviour(m_transitionBehaviourID);
        m_categoryConflictBehaviour =
            UICategoryConflictBehaviourFactory.CreateUIContentCategory(m_contentConflictBehaviourID);

        // The transition behaviour is prepared for this content before the initial state is
        // forced. That state is applied directly, with no transition, no events and no conflict
        // request.
        m_transitionBehaviour.InitForContent(this);

        if (m_initialState == TargetState.HIDDEN)
        {
            SetHidden();
        }
        else
        {
            SetVisible();
        }
    }


    protected virtual void ContentBehaviourSet<CBTYPE, CTYPE>(CBTYPE behavior)
        where CBTYPE : UIContentBehavior<CTYPE>
        where CTYPE : UIContent
    {
    }

    /// <summary>
    ///     Callback invoked when the content has been loaded
    /// </summary>
    public virtual void ContentDidLoad()
    {
    }

    /// <summary>
    ///     Callback invoked when the content will unload
    /// </summary>
    public virtual void ContentWillBeUnloaded()
    {
    }

    /// <summary>
    ///     Callback invoked when the content is updating
    /// </summary>
    protected virtual void ContentTransitionUpdate()
    {
    }

    /// <summary>
    ///     Callback invoked when the content will appear
    /// </summary>
    protected virtual void ContentWillAppear()
    {
    }

    /// <summary>
    ///     Callback invoked when the content did appear
    /// </summary>
    protected virtual void ContentDidAppear()
    {
    }

    /// <summary>
    ///     Callback invoked when the content will disappear
    /// </summary>
    protected virtual void ContentWillDisappear()
    {
    }

    /// <summary>
    ///     Callback invoked when the content did disappear
    /// </summary>
    protected virtual void ContentDidDisappear()
    {
    }

    /// <summary>
    ///     Callback invoked when the content will get unloaded from memory
    /// </summary>
    protected virtual void ContentWillUnload()
    {
    }

    /// <summary>
    ///     Callback invoked when back navigation is triggered
    /// </summary>
    /// <returns>Signals whether a back operation has been done</returns>
    public virtual bool ContentBackNavigation()
    {
        return false;
    }

    private void InternalContentWillAppear()
    {
        ContentWillAppear();
    }

    private void InternalContentDidAppear()
    {
        ContentDidAppear();
    }

    private void InternalContentWillDisappear()
    {
        ContentWillDisappear();
    }

    private void InternalContentDidDisappear()
    {
        ContentDidDisappear();
    }

    // ---------------------------------------------------------------------------
    // ------------------- Content behaviour start -------------------------------
    public void SetBehavior<CBTYPE, CTYPE>(CBTYPE behavior)
        where CBTYPE : UIContentBehavior<CTYPE>
        where CTYPE : UIContent
    {
        // On a swap, each behaviour is told about the other before the old one is disposed, and
        // only then is the new one initialized. Init does nothing if the new behaviour was already
        // initialized.
        if (m_contentBehaviour != null)
        {
            m_contentBehaviour.SwapToBehavior(behavior as UIContentBehavior<UIContent>);
            behavior.SwapFromBehavior(m_contentBehaviour as CBTYPE);
            m_contentBehaviour.Dispose();

            behavior.Init((this as CTYPE));
            m_contentBehaviour = (behavior as UIContentBehavior<UIContent>);

            //if the content is visible or in transition to visible, call "will appear" and "did appear" on the behaviour.
            if (currentTargetState == TargetState.VISIBLE)
            {
                m_contentBehaviour.WillAppear();
                if (transitionState == TransitionState.VISIBLE)
                {
                    m_contentBehaviour.DidAppear();
                }
            }
        }
        else
        {
            behavior.Init((this as CTYPE));
            m_contentBehaviour = (behavior as UIContentBehavior<UIContent>);
        }

        // Subclasses are notified of every assignment, first or replacement, after the new
        // behaviour is stored.
        ContentBehaviourSet<CBTYPE, CTYPE>(behavior);
    }

    public CBTYPE GetBehavior<CBTYPE, CTYPE>() where CBTYPE : UIContentBehavior<CTYPE> where CTYPE : UIContent
    {
        return m_contentBehaviour as CBTYPE;
    }

    private bool hasBehaviour => !(m_contentBehaviour is null);

    // -------------------- Content behaviour end --------------------------------
    // ---------------------------------------------------------------------------


    /// <summary>
    ///     Sets the default curve type.
    /// </summary>
    /// <param name="curve">The new curve</param>
    public void SetAnimationCurve(AnimationCurve curve)
    {
        m_animationCurve = curve;
    }

    /// <summary>
    ///     Restores the default curve type.
    /// </summary>
    public void RestoreAnimationCurve()
    {
        m_animationCurve = m_originalAnimationCurve;
    }

    #region Transition Interface

    /// <summary>
    ///     Shows the content.
    /// </summary>
    public void Show(QueuePushMode queuePushMode = QueuePushMode.DEFAULT)
    {
        // Does nothing while the target is already VISIBLE. That includes the time between the
        // request and conflict resolution, because InternalShowInit sets the target first.
        if (m_currentTargetState == TargetState.HIDDEN)
        {
            // A hide still in progress is interrupted before the new show is requested.
            if (m_transitionState == TransitionState.IN_TRANSITION)
            {
                m_transitionBehaviour.OnInterruptTransitionRequest();
            }

            // The show transition starts only when the conflict behaviour raises
            // OnConflictResolved, not here.
            ConflictResolvingHandler conflictResolvingHandler = () =>
            {
                m_transitionBehaviour.OnShowRequest(ShowStarted, ShowCompleted);
            };

            //unsubscribe the last delegate to avoid it being called more than once
            m_categoryConflictBehaviour.OnConflictResolved -= conflictResolvingHandler;
            m_categoryConflictBehaviour.OnConflictResolved += conflictResolvingHandler;

            // The handler is attached before this call, so it is in place before the conflict
            // behaviour receives the request.
            InternalShowInit(queuePushMode);
        }
    }

    // special for UIEffect. No delayed show
    public void ShowImmediately()
    {
        ShowImmediately(QueuePushMode.DEFAULT);
    }

    // special for UIEffect. No delayed show
    public void ShowImmediately(QueuePushMode queuePushMode)
    {
        // Same flow as Show, except that the resolved conflict calls OnShowImmediatelyRequest.
        if (m_currentTargetState == TargetState.HIDDEN)
        {
            if (m_transitionState == TransitionState.IN_TRANSITION)
            {
                m_transitionBehaviour.OnInterruptTransitionRequest();
            }

            ConflictResolvingHandler conflictResolvingHandler = () =>
            {
                m_transitionBehaviour.OnShowImmediatelyRequest(ShowStarted, ShowCompleted);
            };

            //unsubscribe the last delegate to avoid it being called more than once
            m_categoryConflictBehaviour.OnConflictResolved -= conflictResolvingHandler;
            m_categoryConflictBehaviour.OnConflictResolved += conflictResolvingHandler;

            InternalShowInit(queuePushMode);
        }
    }


    // special for the AppContext.
    // appContext cant use queues, so the UIManager use category conflicts to simulate them. 
    // the old contents are notified that they will be unloaded, the new content is shown,
    // and once its show transition completes the old contents are unloaded.
    // only used by appContext to simulate queueing when using a switcher.
    public void ShowAndUnloadOldOnCompleted(QueuePushMode queuePushMode = QueuePushMode.DEFAULT)
    {
        if (m_currentTargetState == TargetState.HIDDEN)
        {
            // Old contents are warned before this content's show is requested. They are unloaded
            // in ShowCompletedUnloadOld once the show finishes.
            uiManager.NotifyWillBeUnloadedToOldContents();

            if (m_transitionState == TransitionState.IN_TRANSITION)
            {
                m_transitionBehaviour.OnInterruptTransitionRequest();
            }

            ConflictResolvingHandler conflictResolvingHandler = () =>
            {
                m_transitionBehaviour.OnShowRequest(ShowStarted, ShowCompletedUnloadOld);
            };

            //unsubscribe the last delegate to avoid it being called more than once
            m_categoryConflictBehaviour.OnConflictResolved -= conflictResolvingHandler;
            m_categoryConflictBehaviour.OnConflictResolved += conflictResolvingHandler;

            InternalShowInit(queuePushMode);
        }
        else
        {
            //ensure unloading of loaded contents, in case they were left hidden
            uiManager.UnloadOldContents();
        }
    }

    /// <summary>
    ///     Hides the content.
    /// </summary>
    public void Hide()
    {
        // Only a content whose target is VISIBLE hides. Repeated calls, such as further
        // UpdateTimeout ticks before HideStarted replaces the update step, do nothing after the
        // first.
        if (m_currentTargetState == TargetState.VISIBLE)
        {
            // Any running transition is interrupted without checking the state first. The target
            // is then set to HIDDEN before the hide transition is requested.
            m_transitionBehaviour.OnInterruptTransitionRequest();
            InternalHideInit();
            m_transitionBehaviour.OnHideRequest(HideStarted, HideCompleted);
        }
    }

    /// <summary>
    ///     Hide the content and calls Unload on the UIManager afterwards
    /// </summary>
    public void HideAndUnload()
    {
        // The flag makes this run once per content; it is never cleared here.
        if (!m_isUnloading)
        {
            m_isUnloading = true;

            // The content leaves the loaded list at once, before any hide transition finishes.
            uiManager.RemoveFromLoadedContents(this);

            ContentWillBeUnloaded();

            //If we are not going to wait for the subsequent transition, we unload now
            if (m_transitionState == TransitionState.HIDDEN)
            {
                // A content that is already fully hidden is unloaded now, since there is no
                // transition to wait for.
                UnloadContent();
            }
            else
            {
                //else, we let the OnHideCompleted event unload the content
                OnHideCompletedOneShot -= UnloadContent;
                // If a hide is already running, the Hide call below does nothing, and the running
                // hide's completion triggers the unload.
                OnHideCompletedOneShot += UnloadContent;

                //initiate hide transition
                Hide();
            }
        }
    }

    private void UnloadContent()
    {
        // Once OnDestroy has run, the manager is not asked to unload this content again.
        if (!m_destroyCalled)
        {
            uiManager.UnloadContent(this);
        }
    }

    private void InternalShowInit(QueuePushMode queuePushMode = QueuePushMode.DEFAULT)
    {
        // The target goes VISIBLE before the conflict behaviour decides, so currentTargetState
        // reads VISIBLE even while the show is still pending.
        m_currentTargetState = TargetState.VISIBLE;

        m_categoryConflictBehaviour.OnShowRequest(this, queuePushMode);
    }

    private void InternalHideInit()
    {
        m_currentTargetState = TargetState.HIDDEN;
        m_categoryConflictBehaviour.OnHideRequest(this);
        // Layers disabled at ShowCompleted are re-enabled as soon as hiding begins, so they render
        // again during the hide transition.
        uiManager.ReactivateRenderOnLayerIndices(m_disableLayerIndices);
    }

    public void HandleConflictWithOtherContent(UIContent otherContent)
    {
        // This is null until Initialize, so conflicts reported to an uninitialized content are
        // ignored.
        if (m_categoryConflictBehaviour != null)
        {
            m_categoryConflictBehaviour.OnConflictWithContent(this, otherContent);
        }
    }

    /// <summary>
    ///     Hides the content.
    /// </summary>
    /// <param name="interrupt"></param>
    private void HideStarted(bool interrupt = false)
    {
        for (var i = 0; i < m_hideAnimations.Length; i++)
        {
            m_hideAnimations[i].StartAnimation();
        }

        //call callback callback
        InternalContentWillDisappear();
        // Input is cut when the hide starts, not when it ends, so the outgoing content cannot be
        // clicked.
        m_canvasGroupRef.blocksRaycasts = false;
        TransitionStarted();
        RaiseOnHideStarted();
    }

    /// <summary>
    ///     Callback to indicate that the transition for hiding a content was completed
    /// </summary>
    private void HideCompleted()
    {
        StopUpdate();
        m_transitionState = TransitionState.HIDDEN;


        InternalContentDidDisappear();

        // Transition events fire before hide events. The one-shot hide handlers, including
        // UnloadContent from HideAndUnload, run last.
        RaiseOnTransitionCompleted();
        RaiseOnTransitionCompletedOneShot();
        RaiseOnHideCompleted();
        RaiseOnHideCompletedOneShot();
    }

    /// <summary>
    ///     Shows the content.
    /// </summary>
    /// <param name="interrupt">Wherever or not it has been interrupted.</param>
    private void ShowStarted(bool interrupt = false)
    {
        for (var i = 0; i < m_showAnimations.Length; i++)
        {
            m_showAnimations[i].StartAnimation();
        }

        InternalContentWillAppear();
        // Input is enabled when the show starts, before the transition completes.
        m_canvasGroupRef.blocksRaycasts = true;
        TransitionStarted();
        RaiseOnShowStarted();
    }

    /// <summary>
    ///     Called when a transition starts
    /// </summary>
    private void TransitionStarted()
    {
        // Every transition, show or hide, switches back to UpdateBehaviour, which also ends a
        // running timeout.
        currentUpdateFunc = UpdateBehaviour;
        m_transitionState = TransitionState.IN_TRANSITION;
        RaiseOnTransitionStart();
    }

    /// <summary>
    ///     Updates the transition.
    /// </summary>
    public void UpdateTransition()
    {
        currentUpdateFunc();
        ContentTransitionUpdate();
    }

    private void UpdateBehaviour()
    {
        m_transitionBehaviour.OnBehaviourUpdateRequest();
    }

    private void UpdateTimeout()
    {
        // Accumulates while this step is active. With m_timeOut 3 and Time.deltaTime near 0.0167,
        // Hide is called after roughly 180 frames, because the check is strictly greater.
        // Time.deltaTime follows Time.timeScale, so a time scale of 0 stops the count.
        m_currentTime += Time.deltaTime;

        if (m_currentTime > m_timeOut)
        {
            Hide();
        }
    }

    private void UpdateDefault()
    {
        Debug.LogWarning("UIContent.Update: update called before Initialize.");
    }

    /// <summary>
    ///     Callback to indicate that the transition was completed
    /// </summary>
    private void ShowCompleted()
    {
        // With a timeout, the content keeps updating after the show to count down. Otherwise only
        // the timer is reset.
        if (m_hasTimeout)
        {
            StopUpdate();
            currentUpdateFunc = UpdateTimeout;
        }
        else
        {
            StopUpdate();
        }

        m_transitionState = TransitionState.VISIBLE;

        // Completion events fire before ContentDidAppear. Layers are disabled only after both,
        // once the content is fully shown.
        RaiseOnTransitionCompleted();
        RaiseOnTransitionCompletedOneShot();
        RaiseOnShowCompleted();

        InternalContentDidAppear();
        uiManager.DeactivateRenderOnLayerIndices(m_disableLayerIndices);
    }

    /// <summary>
    ///     Callback to indicate that the transition for showing a content was completed
    /// </summary>
    private void ShowCompletedUnloadOld()
    {
        // The old contents are unloaded only after this content's own completion callbacks have
        // run.
        ShowCompleted();
        uiManager.UnloadOldContents();
    }

    /// <summary>
    ///     Stops the update function.
    /// </summary>
    private void StopUpdate()
    {
        m_currentTime = 0;
    }

    /// <summary>
    ///     Set as hidden.
    /// </summary>
    private void SetHidden()
    {
        // Only the property driven by the animation type is set. The others keep whatever the
        // transform or CanvasGroup already holds.
        if (m_animationType == AnimationType.FADE)
        {
            m_canvasGroupRef.alpha = m_targetHiddenAlpha;
        }
        else if (m_animationType == AnimationType.SCALE)
        {
            transform.localScale = m_targetHiddenScale;
        }
        else if (m_animationType == AnimationType.SLIDE)
        {
            transform.localPosition = m_targetHiddenSlidingPos;
        }

        m_canvasGroupRef.blocksRaycasts = false;
        m_transitionState = TransitionState.HIDDEN;
        m_currentTargetState = TargetState.HIDDEN;
    }

    /// <summary>
    ///     Set as visible.
    /// </summary>
    private void SetVisible()
    {
        // Forces the visible end state without a transition. It raises the appear callbacks but
        // none of the events, and it does not disable layers.
        InternalContentWillAppear();

        if (m_animationType == AnimationType.FADE)
        {
            m_canvasGroupRef.alpha = m_targetVisibleAlpha;
            m_canvasGroupRef.blocksRaycasts = true;
        }
        else if (m_animationType == AnimationType.SCALE)
        {
            transform.localScale = m_targetVisibleScale;
        }
        else if (m_animationType == AnimationType.SLIDE)
        {
            transform.localPosition = m_targetVisibleSlidingPos;
        }

        m_transitionState = TransitionState.VISIBLE;
        m_currentTargetState = TargetState.VISIBLE;

        InternalContentDidAppear();
    }

    #endregion

    public bool SkipTransition()
    {
        // Returns true only when a transition was running and a skip was requested.
        if (m_transitionState == TransitionState.IN_TRANSITION)
        {
            m_transitionBehaviour.OnSkipTransitionRequest();
            return true;
        }

        return false;
    }

    private void SetPresetValues()
    {
        // Only these fields are copied. The animation curve, sliding positions, scaling flag and
        // queue IDs keep this content's own serialized values. Because the values are copied,
        // later edits to the preset do not reach a content that is already initialized.
        m_transitionBehaviourID = m_settingsPreset.uiTransitionBehaviourFactoryID;
        m_animationType = m_settingsPreset.animationType;
        m_contentConflictBehaviourID = m_settingsPreset.contentConflictBehaviourID;
        m_category = m_settingsPreset.category;
        m_hasTimeout = m_settingsPreset.hasTimeout;
        m_timeOut = m_settingsPreset.timeOut;
        m_targetTransitionDurationSecs = m_settingsPreset.targetTransitionDurationSecs;
        m_targetHiddenAlpha = m_settingsPreset.targetHiddenAlpha;
        m_targetVisibleAlpha = m_settingsPreset.targetVisibleAlpha;
        m_targetHiddenScale = m_settingsPreset.targetHiddenScale;
        m_targetVisibleScale = m_settingsPreset.targetVisibleScale;
    }

    private void OnApplicationQuit()
    {
        // Unity calls this before OnDestroy when the application quits, so OnDestroy can skip
        // manager notifications during shutdown.
        m_isQuitting = true;
    }

    private void OnDestroy()
    {
        // A content that was never initialized has no manager, so it skips all of the teardown
        // below.
        if (!m_isQuitting && uiManager != null)
        {
            // Set first, so any UnloadContent reached during teardown does not ask the manager to
            // unload again.
            m_destroyCalled = true;

            uiManager.NotifyContentDestroyed(this);

            if (m_transitionState == TransitionState.IN_TRANSITION)
            {
                m_transitionBehaviour.OnInterruptTransitionRequest();
            }

            m_categoryConflictBehaviour.Dispose(this);
            m_transitionBehaviour.Dispose();

            //make sure the close callbacks are called
            if (m_currentTargetState == TargetState.VISIBLE)
            {
                // Marks the content as unloading, so contentIsUnloading reads true inside the
                // close callbacks below.
                m_isUnloading = true;
                ContentWillBeUnloaded();
                InternalContentWillDisappear();
                InternalContentDidDisappear();
            }

            ContentWillUnload();
        }
    }

    /// <summary>
    ///     Compares the order for two AppContents based on order in layer, scaling and sibling index.
    /// </summary>
    /// <param name="c1">The first app content to compare.</param>
    /// <param name="c2">The second app content to compare.</param>
    /// <returns>The difference between the two app contents.</returns>
    public static int ContentSortComparer(UIContent c1, UIContent c2)
    {
        if (c1 != null && c2 != null)
        {
            // The weights are 10000 per orderInLayer step, 1000 for a non-scaling content and 1
            // per sibling index. Example: c1 has order 1, scaling, sibling 3; c2 has order 0, not
            // scaling, sibling 5. That gives 10000 - 1000 - 2 = 8998, which is positive, so c1
            // sorts after c2. The tiers stay separate only while sibling-index gaps are under
            // 1000.
            var diff =
                // Sorting by orderInLayer
                (c1.orderInLayer - c2.orderInLayer) * 10000 
                
                // Sorting by type of scaling: always scaling pages on top
                + (
                   (c1.scalingActive
                      ? 0
                      : 1000) - (c2.scalingActive
                      ? 0
                      : 1000) 
                // Sorting by sibling index
                   + (c1.transform.GetSiblingIndex() - c2.transform.GetSiblingIndex()));

            return diff;
        }

        // If either argument is null, c1 is reported as the smaller one.
        return -1;
    }
}
