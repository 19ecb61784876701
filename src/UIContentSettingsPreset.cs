/*
 * ScriptableObject asset holding a reusable set of transition, conflict, timeout and target
 * settings, created from the editor's asset menu and exposed only through read-only properties.
 * When a UIContent has a preset, its Initialize copies these values over its own serialized fields
 * before it creates its transition and conflict behaviours.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "CreateAsset/UIContentSettingsPreset", fileName = "UIContentSettingsPreset")]
public class UIContentSettingsPreset : ScriptableObject

{
    // The transition type.
    [Header("Transition type")]
    [SerializeField]
    private UITransitionBehaviourFactory.ID m_transitionBehaviourID =
        UITransitionBehaviourFactory.ID.SCRIPT_ANIMATION;

    [SerializeField] private UIContent.AnimationType m_animationType;
    [SerializeField] private AnimationCurve m_animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    /// Conflict behaviour.
    [Header("Conflict behaviour")]
    [SerializeField]
    private UICategoryConflictBehaviourFactory.ID m_contentConflictBehaviourID =
        UICategoryConflictBehaviourFactory.ID.SAME_CAT_MUTUALLY_EXCLUSIVE;

    [SerializeField]private UIContent.Category m_category;

    /// The target values for the transition
    [Header("Target values")]
    [SerializeField]
    private bool m_hasTimeout = false;

    /// <summary>
    /// Seconds; used only when m_hasTimeout is set. UIContent adds Time.deltaTime once the show
    /// completes and hides on the first frame the total passes this, so 3 hides just after three
    /// seconds.
    /// </summary>
    [SerializeField] private float m_timeOut = 3;
    /// <summary>
    /// UIContent exposes its copy through a setter, so it can change at runtime without touching
    /// the asset.
    /// </summary>
    [SerializeField] private float m_targetTransitionDurationSecs = 0.33f;
    /// <summary>
    /// Used by FADE: written to the CanvasGroup alpha when hidden.
    /// </summary>
    [SerializeField] private float m_targetHiddenAlpha = 0f;
    [SerializeField] private float m_targetVisibleAlpha = 1f;
    /// <summary>
    /// Used by SCALE as the hidden localScale.
    /// </summary>
    [SerializeField] private Vector3 m_targetHiddenScale = Vector3.zero;
    [SerializeField] private Vector3 m_targetVisibleScale = Vector3.one;

    #region Read only fields. Modify the preset directly in the inspector

    public UITransitionBehaviourFactory.ID uiTransitionBehaviourFactoryID => m_transitionBehaviourID;

    public UIContent.AnimationType animationType => m_animationType;

    public AnimationCurve animationCurve => m_animationCurve;

    public UICategoryConflictBehaviourFactory.ID contentConflictBehaviourID => m_contentConflictBehaviourID;

    public UIContent.Category category => m_category;

    public bool hasTimeout => m_hasTimeout;

    public float timeOut => m_timeOut;

    public float targetTransitionDurationSecs => m_targetTransitionDurationSecs;
    public float targetHiddenAlpha => m_targetHiddenAlpha;
    public float targetVisibleAlpha => m_targetVisibleAlpha;
    public Vector3 targetHiddenScale => m_targetHiddenScale;
    public Vector3 targetVisibleScale => m_targetVisibleScale;

    #endregion
}
