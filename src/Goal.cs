/*
 * A swinging double door. Awake snaps both leaves to the serialized state. OpenForward,
 * OpenBackward and Close all go through SetState, which tweens both leaves with DOTween over
 * openTime and plays the matching sound. The box collider is enabled only while the door is
 * closed.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(BoxCollider))]
public class Goal : MonoBehaviour
{
    /// <summary>
    /// Forward opening turns the left leaf to -90 and the right to 90 degrees about Y, and backward
    /// opening is the mirror of that.
    /// </summary>
    public enum GoalState
    {
        OpenedForward,
        OpenedBackward,
        Closed
    }

    [SerializeField]
    private float openTime = 0.25f;
    [SerializeField]
    private Ease openType = Ease.Linear;
    /// <summary>
    /// The serialized starting state; after Awake it holds the last requested state, which is set
    /// as soon as its tween starts.
    /// </summary>
    [SerializeField]
    private GoalState currentState;

    [SerializeField]
    private Transform left;
    [SerializeField]
    private Transform right;

    [SerializeField]
    private AudioSource open;
    [SerializeField]
    private AudioSource close;

    /// <summary>
    /// Cached in Awake, and SetState uses it, so the public methods need Awake to have run first.
    /// </summary>
    private BoxCollider coll;

    /// <summary>
    /// Snaps the leaves straight to the serialized starting state, with no tween and no sound.
    /// </summary>
    private void Awake()
    {
        coll = GetComponent<BoxCollider>();
        switch (currentState)
        {
            case GoalState.OpenedBackward:
                coll.enabled = false;
                left.localEulerAngles = new Vector3(0f, 90f, 0f);
                right.localEulerAngles = new Vector3(0f, -90f, 0f);
                break;
            case GoalState.OpenedForward:
                coll.enabled = false;
                left.localEulerAngles = new Vector3(0f, -90f, 0f);
                right.localEulerAngles = new Vector3(0f, 90f, 0f);
                break;
            case GoalState.Closed:
                coll.enabled = true;
                left.localEulerAngles = Vector3.zero;
                right.localEulerAngles = Vector3.zero;
                break;
        }
    }

    /// <summary>
    /// With closing false the door only opens forward. With closing true, a call while it is
    /// already open forward closes it, so repeated calls toggle open and shut.
    /// </summary>
    public void OpenForward(bool closing)
    {
        if (closing == false) SetState(GoalState.OpenedForward);
        else
        {
            if (currentState == GoalState.OpenedForward) Close();
            else SetState(GoalState.OpenedForward);
        }
    }
    public void Close()
    {
        SetState(GoalState.Closed);
    }
    /// <summary>
    /// Mirror of OpenForward for the backward direction.
    /// </summary>
    public void OpenBackward(bool closing)
    {
        if (closing == false) SetState(GoalState.OpenedBackward);
        else
        {
            if (currentState == GoalState.OpenedBackward) Close();
            else SetState(GoalState.OpenedBackward);
        }
    }

    private void SetState(GoalState state)
    {
        // Repeating the current state is ignored, so a second identical call replays no sound.
        if (currentState == state) return;
        currentState = state;
        switch (state)
        {
            case GoalState.OpenedBackward:
                coll.enabled = false;
                open.Play();
                // The same angles Awake sets for OpenedBackward, whichever state the door was in.
                left.DOLocalRotate(new Vector3(0f, 90f, 0f), openTime).SetEase(openType);
                right.DOLocalRotate(new Vector3(0f, -90f, 0f), openTime).SetEase(openType);
                break;
            case GoalState.OpenedForward:
                coll.enabled = false;
                open.Play();
                left.DOLocalRotate(new Vector3(0f, -90f, 0f), openTime).SetEase(openType);
                right.DOLocalRotate(new Vector3(0f, 90f, 0f), openTime).SetEase(openType);
                break;
            case GoalState.Closed:
                coll.enabled = true;
                close.Play();
                left.DOLocalRotate(Vector3.zero, openTime).SetEase(openType);
                right.DOLocalRotate(Vector3.zero, openTime).SetEase(openType);
                break;
        }
    }
}
