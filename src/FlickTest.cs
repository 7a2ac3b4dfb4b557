/*
 * Moves a target transform two units in the direction of a quick background swipe. OnDown records
 * the press time and tap point, and OnRelease sorts the swipe into one of four axis directions.
 * Update then starts the move if it sees the release within the interval measured from the press.
 */
using UnityEngine;
using System.Collections;

public class FlickTest : MonoBehaviour
{
    [SerializeField]
    private Transform test;
    public Vector3 Position
    {
        get
        {
            return test.position;
        }
        set
        {
            test.position = value;
        }
    }

    private bool isdown;
    private bool isrelease;
    private bool isflick;
    private float starttime;
    /// <summary>
    /// Set in Awake from the frame delta then, so the flick window is about ten frames long when
    /// measured by that first delta.
    /// </summary>
    private float interval;

    private Transform self;
    private Vector3 tappoint;
    private Vector3 flickdir;

    private void Awake()
    {
        self = transform;
        interval = Time.deltaTime * 10;
    }

    private void Update()
    {
        if (Time.realtimeSinceStartup - starttime <= interval
            && isrelease)
        {
            isrelease = false;
            // EventStart runs while isflick is still false, so the coroutine's guard lets this
            // first move go through. isflick then stays true, so later flicks do nothing.
            EventStart();
            isflick = true;
        }
    }

    public void OnDown()
    {
        if (isdown) return;
        starttime = Time.realtimeSinceStartup;
        isdown = true;
        isrelease = false;
        tappoint = InputEventTrigger.BgTapPoint;
    }

    public void OnRelease()
    {
        if (isrelease) return;
        isrelease = true;

        // Input is polled once more here, so BgTapPoint is read after this frame's update.
        Singleton<BaseGameManager>.Instance.GetInputEvent.InputUpdate();
        // Normalizing a zero vector gives zero, so a release at the press point matches no
        // direction.
        Vector3 dir = Vector3.Normalize(InputEventTrigger.BgTapPoint - tappoint);

        float towardup = Vector3.Dot(dir, Vector3.up);
        float towarddown = Vector3.Dot(dir, Vector3.down);
        float towardleft = Vector3.Dot(dir, Vector3.left);
        float towardright = Vector3.Dot(dir, Vector3.right);

        // A dot product of at least 0.75 means within about 41 degrees of that axis. For direction
        // (0.8, 0.6), up gives 0.6 and right gives 0.8, so right is chosen. Swipes near 45 degrees
        // match nothing and leave flickdir unchanged.
        if (towardup >= 0.75f)
        {
            flickdir = Vector3.up;
        }
        else if (towarddown >= 0.75f)
        {
            flickdir = Vector3.down;
        }
        else if (towardleft >= 0.75f)
        {
            flickdir = Vector3.left;
        }
        else if (towardright >= 0.75f)
        {
            flickdir = Vector3.right;
        }
    }

    private void EventStart()
    {
        StartCoroutine(IEventStart());
    }

    private IEnumerator IEventStart()
    {
        if (isflick == true) yield break;

        float movestarttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - movestarttime;
        float moveinterval = 1;

        // The target is fixed at the start of the move.
        Vector3 target = Position + (flickdir * 2);

        while (diff <= moveinterval)
        {
            // Each frame moves the current position a growing fraction of the remaining way, so
            // the motion eases out and the last step lands near, not necessarily on, the target.
            Position = Vector3.Lerp(Position, target, diff / moveinterval);
            diff = Time.realtimeSinceStartup - movestarttime;
            yield return null;
        }

        yield return null;
    }
}
