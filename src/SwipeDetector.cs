/*
 * Turns a single-finger touch or a left-mouse drag into a swipe and turns the Util component's
 * Blocks object about its vertical axis in response. Update records where and when a press starts.
 * On release it classifies the motion by speed, length and angle. A left or right swipe moves the
 * target yaw desiredRot by a fixed step, while up and down call empty handlers. Every frame, the
 * Blocks rotation is then eased toward that target.
 */
using UnityEngine;
using System.Collections;

public class SwipeDetector : MonoBehaviour
{
    private const int mMessageWidth = 200;
    private const int mMessageHeight = 64;

    /// <summary>
    /// Half-width of each direction's cone in degrees, so a swipe between 30 and 60 degrees off
    /// both axes triggers nothing.
    /// </summary>
    private const float mAngleRange = 30f; // Maximum angle allowed for swipe
    private const float mMinSwipeDist = 5.0f; // Minimum swipe distance for inputs
    private const float mMinVelocity = 50.0f; // Minimum velocity for a swipe

    private readonly Vector2 mXAxis = new Vector2(1f, 0f); // Unit vector for X axis
    private readonly Vector2 mYAxis = new Vector2(0f, 1f); // Unit vector for Y axis

    // Private members for tracking touches.
    private Vector2 mStartPosition;
    private float mSwipeStartTime;

    /// <summary>
    /// Target yaw in degrees; it grows without bound as swipes add up, which Quaternion.Euler
    /// accepts.
    /// </summary>
    private float desiredRot;

    /// <summary>
    /// Each swipe adds rotSpeed / 60, about 83 degrees at any frame rate.
    /// </summary>
    private float rotSpeed = 5000f;

    /// <summary>
    /// Scales the per-frame Lerp factor: at 60 fps smoothDeltaTime * 3 is about 0.05, so the blocks
    /// close about 5% of the remaining angle each frame.
    /// </summary>
    private float damping = 3f;

    /// <summary>
    /// Seeds desiredRot from the current yaw so the first Lerp does not snap, then after 0.2 s
    /// applies one left step so the board turns once by itself; Util.Blocks must already be set
    /// when this runs.
    /// </summary>
    IEnumerator Start()
    {
        desiredRot = GetComponent<Util>().Blocks.transform.eulerAngles.y;

        yield return new WaitForSeconds(0.2f);

        OnSwipeLeft();
    }

    void Update()
    {
        // Handle native touch events
        if (Input.touches.Length > 0 && !Control.control.BoaActive())
        {
            // Only the first touch is read; when there is no touch or BoaActive() is true, control
            // falls to the mouse branch, which repeats the BoaActive check.
            Touch t = Input.GetTouch(0);

            if (t.phase == TouchPhase.Began)
            {
                mStartPosition = new Vector2(t.position.x, t.position.y);
                mSwipeStartTime = Time.time;
            }
            if (t.phase == TouchPhase.Ended)
            {
                // If the press began and ended in the same frame, deltaTime is 0 and velocity
                // becomes infinity, leaving only the distance test to filter the swipe.
                float deltaTime = Time.time - mSwipeStartTime;
                Vector2 endPos = new Vector2(t.position.x, t.position.y);
                Vector2 swipeVector = endPos - mStartPosition;

                float velocity = swipeVector.magnitude / deltaTime;

                if (velocity > mMinVelocity && swipeVector.magnitude > mMinSwipeDist)
                {
                    // if the swipe has enough velocity and enough distance

                    swipeVector.Normalize();

                    // The dot with the unit X axis is the cosine of the swipe angle: (100, 20)
                    // normalized gives about 0.98, or about 11 degrees, so it is Right; (-100, 10)
                    // gives about 174 degrees, and 180 - 174 < 30, so it is Left.
                    float angleOfSwipe = Vector2.Dot(swipeVector, mXAxis);
                    angleOfSwipe = Mathf.Acos(angleOfSwipe) * Mathf.Rad2Deg;

                    // Left or Right
                    if (angleOfSwipe < mAngleRange)
                    {
                        OnSwipeRight();
                    }
                    else if ((180.0f - angleOfSwipe) < mAngleRange)
                    {
                        OnSwipeLeft();
                    }
                    else
                    {
                        // Top or Bottom
                        angleOfSwipe = Vector2.Dot(swipeVector, mYAxis);
                        angleOfSwipe = Mathf.Acos(angleOfSwipe) * Mathf.Rad2Deg;
                        if (angleOfSwipe < mAngleRange)
                        {
                            OnSwipeTop();
                        }
                        else if ((180.0f - angleOfSwipe) < mAngleRange)
                        {
                            OnSwipeBottom();
                        }
                    }
                }
            }
        }
        else
        {
            // Handle mouse events

            if (Input.GetMouseButtonDown(0) && !Control.control.BoaActive())
            {
                mStartPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                mSwipeStartTime = Time.time;
            }
            if (Input.GetMouseButtonUp(0) && !Control.control.BoaActive())
            {
                float deltaTime = Time.time - mSwipeStartTime;
                Vector2 endPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                Vector2 swipeVector = endPos - mStartPosition;

                float velocity = swipeVector.magnitude / deltaTime;

                if (velocity > mMinVelocity && swipeVector.magnitude > mMinSwipeDist)
                {
                    // if the swipe has enough velocity and enough distance

                    swipeVector.Normalize();

                    float angleOfSwipe = Vector2.Dot(swipeVector, mXAxis);
                    angleOfSwipe = Mathf.Acos(angleOfSwipe) * Mathf.Rad2Deg;

                    // Left or Right
                    if (angleOfSwipe < mAngleRange)
                    {
                        OnSwipeRight();
                    }
                    else if ((180.0f - angleOfSwipe) < mAngleRange)
                    {
                        OnSwipeLeft();
                    }
                    else
                    {
                        // Top or Bottom
                        angleOfSwipe = Vector2.Dot(swipeVector, mYAxis);
                        angleOfSwipe = Mathf.Acos(angleOfSwipe) * Mathf.Rad2Deg;
                        if (angleOfSwipe < mAngleRange)
                        {
                            OnSwipeTop();
                        }
                        else if ((180.0f - angleOfSwipe) < mAngleRange)
                        {
                            OnSwipeBottom();
                        }
                    }
                }
            }
        }

        // Keeps the current X and Z Euler angles and replaces only the yaw; Quaternion.Lerp clamps
        // its factor to 0..1 and follows the shorter arc, which the 83-degree step stays under.
        Quaternion target = Quaternion.Euler(GetComponent<Util>().Blocks.transform.eulerAngles.x, desiredRot, GetComponent<Util>().Blocks.transform.eulerAngles.z);
        GetComponent<Util>().Blocks.transform.rotation = Quaternion.Lerp(GetComponent<Util>().Blocks.transform.rotation, target, Time.smoothDeltaTime * damping);
    }

    private void OnSwipeLeft()
    {
        // rotSpeed / 60 is 83.33 degrees, a fixed step per swipe that is not scaled by frame time.
        desiredRot += rotSpeed / 60f;
    }

    private void OnSwipeRight()
    {
        desiredRot -= rotSpeed / 60f;
    }

    private void OnSwipeTop()
    {
    }

    private void OnSwipeBottom()
    {
    }
}
