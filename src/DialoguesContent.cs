/*
 * Shows a page in which one character, on the left or right side, speaks a sequence of dialogue
 * lines. InitWith chooses that side's container, sprite, text, layout and animators, sets the skip
 * button's background and builds one scheduler group per line. When the page appears,
 * StartDialogues runs the groups. At the start of each group, ShowCurrentDialogue writes the next
 * formatted line and clamps its width. The skip button advances the scheduler. When the scheduler
 * ends, or back is pressed, the page hides, and the end callback runs when it disappears.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialoguesContent : UIContent
{   
    /// <summary>
    /// A width of -1 means the text sets its own width, capped at the width of m_maxDialogSizeRect.
    /// </summary>
    public const int DIALOG_WIDTH_AUTO = -1;

    public enum CharacterSide {LEFT, RIGHT};
    public enum BackgroundType {DARK_SKIP, CLEAR_SKIP, CLEAR_NOSKIP};
    public enum CharacterID { MANAGER};    

    [SerializeField]
    UIMonoAnimatorScheduler m_animatorScheduler;
    [SerializeField]
    UIMonoAnimator          m_leftDialogueAnimation;
    [SerializeField]
    UIMonoAnimator          m_rightDialogueAnimation;
    [SerializeField]
    UIMonoAnimator          m_leftCharacterAnimation;
    [SerializeField]
    UIMonoAnimator          m_rightCharacterAnimation;
    /// <summary>
    /// Set per side by InitWith; the scheduler groups are built from m_currDialogueAnimation.
    /// </summary>
    UIMonoAnimator          m_currDialogueAnimation;
    UIMonoAnimator          m_currentCharAnimator;

    [SerializeField]
    GameObject              m_leftCharacterContainer;
    [SerializeField]
    GameObject              m_rightCharacterContainer;    

    [SerializeField]
    RectTransform m_maxDialogSizeRect;
    [SerializeField]
    UnityEngine.UI. Image     m_leftCharacterImage;
    [SerializeField]
    UnityEngine.UI. Image     m_rightCharacterImage;

    [SerializeField]
    TextLocalized           m_leftDialogueText;    
    [SerializeField]
    TextLocalized           m_rightDialogueText;    
    [SerializeField]
    UnityEngine.UI.LayoutElement m_leftTextLayout;    
    [SerializeField]
    UnityEngine.UI.LayoutElement m_rightTextLayout;    

    [SerializeField]
    Sprite[]                m_charactersSprite;
    [SerializeField]
    Button                  m_skipButton;

    string[]                m_dialogues;
    TextLocalized           m_currentDialogueText;
    UnityEngine.UI.LayoutElement m_currentTextLayout;
    
    /// <summary>
    /// Index of the next line to show; it advances on each group start.
    /// </summary>
    int                     m_currentDialogueIdx;

    System.Action DialoguesEndCallback;
    /// <summary>
    /// The six-argument InitWith does not reset this, so an explicit width set earlier carries
    /// over.
    /// </summary>
    int m_prefDialogWidth = DIALOG_WIDTH_AUTO;

    /// <summary>
    /// Keeps ContentWillAppear from restarting a sequence that is already running.
    /// </summary>
    bool m_dialoguesStarted;

    #region ContentEvents

    public override void ContentDidLoad()
    {    
        m_skipButton.onClick.AddListener(HandleDialogueSkip);
    }

    protected override void ContentWillUnload()
    {
        m_skipButton.onClick.RemoveAllListeners();
    }

	protected override void ContentWillAppear()    
	{
        // Starts only after InitWith has supplied lines. SetAsLastSibling draws the page above its
        // siblings.
        if (m_dialogues != null && !m_dialoguesStarted)
        {
            StartDialogues();
            this.transform.SetAsLastSibling();
        }
    }

    protected override void ContentWillDisappear()
    {
        // Runs on every disappear, including one caused by back navigation.
        if (DialoguesEndCallback != null)
        {
            DialoguesEndCallback();
        }
    }

    #endregion

    /// <summary>
    /// Runs the base init, then, for any width other than -1, fixes that side's preferred width and
    /// stores it for ClampToMaxWidth. For example, width 400 with RIGHT sets
    /// m_rightTextLayout.preferredWidth to 400.
    /// </summary>
    public void InitWith(string[] dialogues,
                         int charID,
                         CharacterSide side,
                         BackgroundType bgType,
                         System.Action DialoguesEndCBK, int dialogWidth, int dialogOrderInLayerOffset)
    {
        InitWith(dialogues, charID, side, bgType, DialoguesEndCBK, dialogOrderInLayerOffset);

        if (dialogWidth != DIALOG_WIDTH_AUTO)
        {
            if (side == CharacterSide.LEFT)
            {
                m_leftTextLayout.preferredWidth = dialogWidth;
                m_prefDialogWidth = dialogWidth;
            }
            else
            {
                m_rightTextLayout.preferredWidth = dialogWidth;
                m_prefDialogWidth = dialogWidth;
            }
        }
    }

    /// <summary>
    /// Initilize the group of dialogues.
    /// </summary>
    /// <param name="dialogues">Dialogues.</param>
    public void InitWith (string[] dialogues, 
                          int charID, 
                          CharacterSide side,
                          BackgroundType bgType,
                          System.Action DialoguesEndCBK, int dialogOrderInLayerOffset) 
    {
        m_dialogues = dialogues;
        // Only the chosen side's container is active. charID must be a valid index into
        // m_charactersSprite.
        if (side == CharacterSide.LEFT)
        {
            m_leftCharacterContainer.SetActive(true);
            m_rightCharacterContainer.SetActive(false);

            m_leftCharacterImage.sprite = m_charactersSprite[charID];
            m_currentDialogueText = m_leftDialogueText;
            m_currentTextLayout = m_leftTextLayout;

            m_currentCharAnimator = m_leftCharacterAnimation;
            m_currDialogueAnimation = m_leftDialogueAnimation;
            
            AddDialogOrderInLayerOffset(m_leftCharacterContainer, dialogOrderInLayerOffset);
        }
        else
        {
            m_rightCharacterContainer.SetActive(true);
            m_leftCharacterContainer.SetActive(false);
            m_rightCharacterImage.sprite = m_charactersSprite[charID];

            m_currentDialogueText = m_rightDialogueText;
            m_currentTextLayout = m_rightTextLayout;

            m_currentCharAnimator = m_rightCharacterAnimation;
            m_currDialogueAnimation = m_rightDialogueAnimation;

            AddDialogOrderInLayerOffset(m_rightCharacterContainer, dialogOrderInLayerOffset);
        }

        // CLEAR_SKIP keeps the full-screen button clickable but transparent. CLEAR_NOSKIP disables
        // its image, so it takes no raycasts. DARK_SKIP only re-enables the image and does not
        // restore a color cleared by an earlier CLEAR_SKIP.
        switch (bgType)
        {
            case BackgroundType.DARK_SKIP:
                m_skipButton.image.enabled = true;
                break;

            case BackgroundType.CLEAR_SKIP:
                m_skipButton.image.enabled = true;
                m_skipButton.image.color = Color.clear;
                break;

            case BackgroundType.CLEAR_NOSKIP:
                m_skipButton.image.enabled = false;
                break;
        }

        DialoguesEndCallback = DialoguesEndCBK;

        // Must come after m_currDialogueAnimation is chosen, since every group uses it.
        CreateDialoguesAnimations();
    }

    /// <summary>
    /// An explicit width always wins. Otherwise, text wider than the rect is capped: text 900 wide
    /// with a rect 600 wide gives 600. Narrower text leaves the layout's current value.
    /// </summary>
    void ClampToMaxWidth()
    {
        if (m_prefDialogWidth != DIALOG_WIDTH_AUTO)
        {
            m_currentTextLayout.preferredWidth = m_prefDialogWidth;
        }
        else if (m_currentDialogueText.textComponent.preferredWidth > m_maxDialogSizeRect.rect.width)
        {
            m_currentTextLayout.preferredWidth = m_maxDialogSizeRect.rect.width;
        }
    }

    void StartDialogues()
    {
        m_dialoguesStarted = true;
        m_currentCharAnimator.StartAnimation();
        m_currentDialogueIdx = 0;
        // Removing before adding keeps exactly one subscription across repeated starts.
        m_animatorScheduler.OnAnimatorSchedulerEndedOneShotEvent -= HandleDialogueEnded;
        m_animatorScheduler.OnAnimatorSchedulerEndedOneShotEvent += HandleDialogueEnded;
        m_animatorScheduler.StartAnimationsFrom(0);
        appContext.audioManager.PlayFXOneShot(appContext.audioManager.audioReferences.slide);
    }

    void ShowCurrentDialogue(UIMonoAnimatorScheduler.UIMonoAnimatorGroup animGroup, int animIdx)
    {        
        // Ignores group starts beyond the number of lines.
        if (m_currentDialogueIdx >= m_dialogues.Length)
        {
            return;
        }

        string textToDisplay = StaticConf.DialogFormatting.GetCurrencyFormattedTranslatedText(m_dialogues[m_currentDialogueIdx]);
        m_currentDialogueText.text = textToDisplay;
        // Incremented after display, so the next group shows the following line.
        m_currentDialogueIdx ++;

        ClampToMaxWidth();
    }

    void HandleDialogueEnded()
    {
        // Clearing the flag lets the sequence start again if the page reappears.
        m_dialoguesStarted = false;
        m_animatorScheduler.StopAllAnimations(false);
        Hide();
    }

    void HandleDialogueSkip()
    {
        m_animatorScheduler.SkipCurrentAnimationGroup();
    }
            

    void CreateDialoguesAnimations()
    {        
        // One group per line, each reusing the same dialogue animator. With three lines the
        // animator plays three times, and each start writes the next line.
        UIMonoAnimatorScheduler.UIMonoAnimatorGroup[] groups = new UIMonoAnimatorScheduler.UIMonoAnimatorGroup[m_dialogues.Length];
        for(int i = 0; i < m_dialogues.Length; ++ i)
        {            
            groups[i] = new UIMonoAnimatorScheduler.UIMonoAnimatorGroup(new UIMonoAnimator[]{m_currDialogueAnimation});
        }

        m_animatorScheduler.SetAnimatorsGroups(groups);
        m_animatorScheduler.SetOnAnimatorsGroupStartCallback(ShowCurrentDialogue);
    }

    public  override bool ContentBackNavigation()
    {
        // Ends the dialogue as if the scheduler had finished, and returns true to report back
        // navigation as handled.
        HandleDialogueEnded();
        return true;        
    }

    /// <summary>
    /// An offset of 0 keeps the prefab's sorting. Otherwise a Canvas that overrides sorting is
    /// added, with order orderInLayer + offset; for example 10 and 5 give 15.
    /// </summary>
    private void AddDialogOrderInLayerOffset(GameObject dialogObj, int offset)
    {
        if (offset != 0)
        {
            Canvas canvas = dialogObj.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = orderInLayer + offset;
        }
    }
    
}
