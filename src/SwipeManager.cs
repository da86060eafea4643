/*
 * Classifies a single-finger or left-mouse swipe into the shared Swipe value and, for horizontal
 * swipes, turns the Util component's Blocks object by a fixed yaw step. The rotation eases toward
 * that step every frame. Update calls DetectSwipe, which stores the press position and, on
 * release, compares the normalized movement against the axes. Presses are ignored while
 * Control.control.BoaActive() is true.
 */
using UnityEngine;

public enum Swipe
{
    None,
    Up,
    Down,
    Left,
    Right
};

public class SwipeManager : MonoBehaviour
{
    /// <summary>
    /// Swipes shorter than this many screen pixels set swipeDirection to None and are otherwise
    /// ignored.
    /// </summary>
    public float minSwipeLength = 2f;

    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;

    private Vector2 firstClickPos;
    private Vector2 secondClickPos;

    /// <summary>
    /// Static, so one value is shared by all instances. The touch path writes it only at touch end,
    /// so it keeps its last value between swipes. The mouse path resets it to None on every frame
    /// without a press, so a mouse swipe shows for a single frame.
    /// </summary>
    public static Swipe swipeDirection;

    private float desiredRot;

    private float rotSpeed = 8000f;

    private float damping = 8f;

    System.Collections.IEnumerator Start()
    {
        // Starting from the current yaw keeps the first Lerp from snapping the blocks.
        desiredRot = GetComponent<Util>().Blocks.transform.eulerAngles.y;

        yield return new WaitForSeconds(0.2f);
    }

    void Update()
    {
        DetectSwipe();
    }

    public void DetectSwipe()
    {
        if (Input.touches.Length > 0 && !Control.control.BoaActive())
        {
            Touch t = Input.GetTouch(0);
            if (t.phase == TouchPhase.Began)
            {
                firstPressPos = new Vector2(t.position.x, t.position.y);
            }
            if (t.phase == TouchPhase.Ended)
            {
                secondPressPos = new Vector2(t.position.x, t.position.y);
                currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

                // This return also skips the rotation easing at the end of DetectSwipe for this
                // frame.
                if (currentSwipe.magnitude < minSwipeLength)
                {
                    swipeDirection = Swipe.None;
                    return;
                }

                currentSwipe.Normalize();

                // For a unit vector, |x| < 0.5 means within 30 degrees of vertical: (0.3, 0.95) is
                // Up, while (0.7, 0.7) matches no branch and leaves swipeDirection and desiredRot
                // unchanged.
                if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    swipeDirection = Swipe.Up;
                }
                else if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    swipeDirection = Swipe.Down;
                }
                else if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                {
                    swipeDirection = Swipe.Left;

                    // A fixed step of about 133 degrees at any frame rate; past 180 the shorter-arc
                    // Lerp would turn the other way.
                    desiredRot += rotSpeed / 60f;
                }
                else if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                {
                    swipeDirection = Swipe.Right;

                    desiredRot -= rotSpeed / 60f;
                }
            }
        }
        else
        {
            // Editor controls for testing

            if (Input.GetMouseButtonDown(0) && !Control.control.BoaActive())
            {
                firstClickPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            }
            else
            {
                swipeDirection = Swipe.None;
            }
            if (Input.GetMouseButtonUp(0))
            {
                secondClickPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                currentSwipe = new Vector2(secondClickPos.x - firstClickPos.x, secondClickPos.y - firstClickPos.y);

                if (currentSwipe.magnitude < minSwipeLength)
                {
                    swipeDirection = Swipe.None;
                    return;
                }

                currentSwipe.Normalize();

                if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    swipeDirection = Swipe.Up;
                }
                else if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    swipeDirection = Swipe.Down;
                }
                else if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                {
                    swipeDirection = Swipe.Left;

                    desiredRot += rotSpeed / 60f;
                }
                else if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                {
                    swipeDirection = Swipe.Right;

                    desiredRot -= rotSpeed / 60f;
                }
            }
        }

        // At 60 fps smoothDeltaTime * 8 is about 0.13, so each frame covers about 13% of the
        // remaining angle to the target yaw; the X and Z Euler angles are kept.
        Quaternion target = Quaternion.Euler(GetComponent<Util>().Blocks.transform.eulerAngles.x, desiredRot, GetComponent<Util>().Blocks.transform.eulerAngles.z);
        GetComponent<Util>().Blocks.transform.rotation = Quaternion.Lerp(GetComponent<Util>().Blocks.transform.rotation, target, Time.smoothDeltaTime * damping);
    }
}
