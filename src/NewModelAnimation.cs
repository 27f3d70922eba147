/*
 * Plays the animation clip named by LogTag on this object's Animation and relays start and end
 * notifications. Each handler logs, then raises its event with this transform if any subscriber
 * exists. Nothing in this class calls the two handlers.
 */
using UnityEngine;

public class NewModelAnimation : MonoBehaviour
{
    public delegate void OnAnimationStart(Transform transform);
    public event OnAnimationStart onAnimationStartEvent;
    public delegate void OnAnimationEnd(Transform transform);
    public event OnAnimationEnd onAnimationEndEvent;

    public const string LogTag = "NewModelAnimation";

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 播放动画
    /// </summary>
    public void StartAnimation()
    {
        // The clip name is the LogTag string itself.
        this.animation.Play(LogTag);
    }

    /// <summary>
    /// Checks for subscribers first, since raising an event with no subscribers would be a null
    /// call.
    /// </summary>
    private void onAnimationStart()
    {
        LogUtil.Log(LogTag, "onAnimationStart: " + transform.name);
        if (onAnimationStartEvent != null)
        {
            onAnimationStartEvent(transform);
        }
    }

    private void onAnimationEnd()
    {
        LogUtil.Log(LogTag, "onAnimationEnd: " + transform.name);
        if (onAnimationEndEvent != null)
        {
            onAnimationEndEvent(transform);
        }
    }
}
