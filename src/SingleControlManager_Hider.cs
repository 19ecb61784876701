/*
 * Slides an object between its placed position and a position moved by the target control's size,
 * optionally fading a panel along with it. Awake records both endpoints and snaps to the starting
 * side. Setting isHide changes the target; Update then animates currentPosition, 0 when shown and
 * 1 when hidden, and sends Hided or Showed when it arrives. When showAtStart is set, enabling the
 * object starts a delayed reveal that then clears the flag.
 */
using UnityEngine;
using System.Collections;

public class SingleControlManager_Hider : MonoBehaviour {

    public enum HideDirection
    {
        Up, Down, Left, Right
    }

    public SingleControlManager target;
    public HideDirection hideDirection;
    public UIPanel panelForFade;
    public bool startOut = true;
    /// <summary>
    /// 0 means fully shown and 1 fully hidden; also used as the lerp factor between showCoordinate
    /// and hideCoordinate.
    /// </summary>
    private float currentPosition = 1;
    private float targetPosition = 1;
    /// <summary>
    /// Static, so one value applies to every instance.
    /// </summary>
    public static float showDuration = 0.33f;
    public static float hideDuration = 0.33f;
    const float showAlpha = 1f;
    const float hideAlpha = 0f;
    const float posTolerance = 0.01f;
    private float animationTime = 0;
    private Vector3 hideCoordinate;
    private Vector3 showCoordinate;
    public bool showAtStart = false;
    public float showAtStartAfter = 1;
    /// <summary>
    /// Setting only changes the target; Update animates toward it.
    /// </summary>
    public bool isHide
    {
        set
        {
            targetPosition = value ? 1f : 0f;
        }
        get
        {
            return targetPosition == 1f;
        }
    }

    public bool isMoving
    {
        get
        {
            return (targetPosition != currentPosition);
        }
    }


    void Awake()
    {
        // The hidden point is the Awake position moved by one full width or height of the target
        // control in the chosen direction.
        Vector3 size = target.getSizeForLocalcoordinate();
        showCoordinate = transform.localPosition;
        hideCoordinate = transform.localPosition;
        if (hideDirection == HideDirection.Up)
        {
            hideCoordinate = hideCoordinate + Vector3.up * (size.y);
        }
        if (hideDirection == HideDirection.Down)
        {
            hideCoordinate = hideCoordinate - Vector3.up * (size.y);
        }
        if (hideDirection == HideDirection.Right)
        {
            hideCoordinate = hideCoordinate + Vector3.right * (size.x);
        }
        if (hideDirection == HideDirection.Left)
        {
            hideCoordinate = hideCoordinate - Vector3.right * (size.x);
        }

        isHide = startOut;
        if (startOut)
        {
            transform.localPosition = hideCoordinate;
            currentPosition = 1;
            targetPosition = 1;
        }
        else
        {
            transform.localPosition = showCoordinate;
            currentPosition = 0;
            targetPosition = 0;
        }
    }
    void OnEnable()
    {
        if (showAtStart)
        {
            StartCoroutine(autoShow());
        }
    }

    IEnumerator autoShow()
    {

        yield return new WaitForSeconds(showAtStartAfter);
        isHide = false;
        showAtStart = false;
    }


    void Update()
    {
        if (currentPosition != targetPosition)
        {
            // animationTime grows throughout one move, so the lerp factor rises each frame and the
            // approach speeds up; once it reaches the duration, 0.33 s by default, the factor is 1
            // and the move ends.
            animationTime += Time.unscaledDeltaTime;
            // Moving toward hidden uses hideDuration, and moving toward shown uses showDuration.
            if (currentPosition < targetPosition)
            {
                currentPosition = Mathf.Lerp(currentPosition, targetPosition, animationTime / hideDuration);
            }
            else
            {
                currentPosition = Mathf.Lerp(currentPosition, targetPosition, animationTime / showDuration);
            }
            // On arrival the timer resets and Hided or Showed is sent to this object's components.
            if (Mathf.Abs(currentPosition - targetPosition) < posTolerance)
            {
                animationTime = 0;
                currentPosition = targetPosition;
                if (isHide)
                {
                    gameObject.SendMessage("Hided", SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    gameObject.SendMessage("Showed", SendMessageOptions.DontRequireReceiver);
                }
            }
            transform.localPosition = Vector3.Lerp(showCoordinate, hideCoordinate, currentPosition);

            if (panelForFade != null)
            {
                // Panel alpha follows position, from 1 when shown to 0 when hidden.
                panelForFade.alpha = Mathf.Lerp(showAlpha, hideAlpha, currentPosition);
            }
        }
    }
}
