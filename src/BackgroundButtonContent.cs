/*
 * Shows a full-background button that runs a given click action. When a reference content is
 * passed, the button also shows itself each time that content finishes showing.
 */
using UnityEngine;
using UnityEngine.Events;

public class BackgroundButtonContent : UIContent
{
    [SerializeField]
    private UIBaseButton m_backgroundButton;

    private UIContent m_refContent;


    public void Init(UnityAction onClick)
    {
        // Without a reference content, the button is shown only when a caller shows it.
        Init(onClick, null);
    }

    public void Init (UnityAction onClick, UIContent refContent)
    {
        m_backgroundButton.Init(onClick);
        m_refContent = refContent;
        if (m_refContent != null)
        {
            m_refContent.OnShowCompleted += ShowWithContent;
        }
    }

    void ShowWithContent(UIContent content)
    {
        Show(QueuePushMode.DEFAULT);
    }
}
