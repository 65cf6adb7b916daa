/*
 * Touch camera for the globe. The camera sits at a local z offset under a parent, rotator, that
 * turns around the planet. Each frame, two fingers pinch the camera along its forward axis
 * within a z band, and one finger sets the swipe velocity theSpeed and times the touch. A short,
 * still tap raycasts the globe, places ZoomPointGo and tweens in to that spot. After release
 * theSpeed decays, and it is applied as horizontal and vertical rotation, with the vertical kept
 * short of the poles.
 */
using UnityEngine;

public class swipeCamera2 : MonoBehaviour
{
    public GameObject planet;
    private Transform rotator;

    public GameObject ZoomPointGo;
    public GameObject HitPointGo;
    private Vector2 touch0DeltaPosition;
    private Vector2 theSpeed, theSpeed_temp;
    private float Touch0Time;
    private bool Touch0OnGoing;
    private string Touch0TimeString, Touch0MagnitudeString;
    private string TouchPhase0;
    private float rotationSpeed = 0.2f;
    private float lerpSpeed = 5f;
    private bool readyForNewZoomPoint = true;

    private Ray ray;
    private RaycastHit hit;

    void Start()
    {
        rotator = transform.parent.transform;
        // Starts the view tilted 10° about the rotator's right axis.
        RotateAroundTarget_Ver(10);
    }

    void OnGUI()
    {
        GUI.Label(new Rect(10, 10, 300, 30), "cam_localrotX = " + rotator.localRotation.eulerAngles.x);
        GUI.Label(new Rect(10, 40, 300, 30), "cam_localrotY = " + rotator.localRotation.eulerAngles.y);
        GUI.Label(new Rect(10, 70, 300, 30), "cam_localrotZ = " + rotator.localRotation.eulerAngles.z);
        GUI.Label(new Rect(10, 100, 300, 30), "deltapos_sqrM = " + touch0DeltaPosition.sqrMagnitude);
        GUI.Label(new Rect(10, 130, 300, 30), "cam_lpos_X = " + transform.localPosition.x);
        GUI.Label(new Rect(10, 160, 300, 30), "cam_lpos_Y = " + transform.localPosition.y);
        GUI.Label(new Rect(10, 190, 300, 30), "cam_lpos_Z = " + transform.localPosition.z);
        GUI.Label(new Rect(10, 220, 300, 30), "TouchPhase0 = " + TouchPhase0);
        GUI.Label(new Rect(10, 250, 300, 30), "thespeed = " + theSpeed);
        GUI.Label(new Rect(10, 280, 300, 30), "touchTime = " + Touch0TimeString);
        GUI.Label(new Rect(10, 310, 300, 30), "Touch0OnGoing = " + Touch0OnGoing);
		GUI.Label(new Rect(10, 340, 300, 30), "readyForNewZoomPoint = " + readyForNewZoomPoint);
		GUI.Label(new Rect(10, 370, 300, 30), "Touch0MagnitudeString = " + Touch0MagnitudeString);
    }

    void Update()
    {
        if(rotator.localRotation.eulerAngles.x < 0) //czasem zostaje obrót nie wiadomo skąd, ten if przywraca rot x
        {
            rotator.Rotate(new Vector3(0f, rotator.localRotation.eulerAngles.y, rotator.localRotation.eulerAngles.z));
        }
        // Both speeds scale with zoom. At z = -240, rotationSpeed = 0.00001*57600-0.015 ≈ 0.561
        // and lerpSpeed = 0.5*60/22 ≈ 1.36. At z = -80 they are 0.049 and 5.
        rotationSpeed = 0.00001f * transform.localPosition.z * transform.localPosition.z - 0.015f;
        lerpSpeed = 0.5f * (300 + transform.localPosition.z) / 22f;

        if(Input.touchCount == 2)
        {
            // A pinch resets the tap timer, so it can never count as a tap.
            Touch0TimerReset();
            TouchPhase0 = "canceled";
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
            float deltaMagDiff = touchDeltaMag - prevTouchDeltaMag;
            // deltaMagDiff is positive when the fingers spread. Spreading moves the camera forward
            // while z < -80, and pinching moves it back while z > -240, at 0.2 units per pixel.
            // One frame can overshoot either bound slightly.
            if((deltaMagDiff < 0 && transform.localPosition.z > -240) || (deltaMagDiff > 0 && transform.localPosition.z < -80))
            {
                transform.Translate(Vector3.forward * deltaMagDiff/5, Space.Self);
            }
        }
        
        if(Input.touchCount == 1)
        {
            touch0DeltaPosition = Input.GetTouch(0).deltaPosition;
            if(Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Y is inverted for the vertical rotation. The lerp keeps mostly the new delta: t
                // = deltaTime*lerpSpeed*0.05, e.g. at 50 frames a second 0.02*5*0.05 = 0.005, so
                // 99.5% is new.
                theSpeed_temp = new Vector2(touch0DeltaPosition.x, -touch0DeltaPosition.y);
                theSpeed = Vector2.Lerp(theSpeed_temp, theSpeed, Time.deltaTime * lerpSpeed * 0.05f);
                TouchPhase0 = "moved";
                // Starts the timer on the first moving frame if Began was never seen.
                if(Touch0Time == 0)
                {
                    Touch0TimerReset();
                    Touch0TimerStart();
                }
                Touch0TimerAdd();
            }
            else if(Input.GetTouch(0).phase == TouchPhase.Began)
            {
                TouchPhase0 = "began";
                Touch0TimerReset();
                Touch0TimerStart();
            }
            else if(Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                TouchPhase0 = "ended";
                // A finished touch arms the next zoom point; a canceled one leaves it blocked.
                Touch0TimerStop(true);
            }
            else if(Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                TouchPhase0 = "stationary";
                // A resting finger brakes the spin quickly, at 100 times the rate of the swipe
                // lerp.
                theSpeed = Vector2.Lerp(theSpeed, Vector2.zero, Time.deltaTime * lerpSpeed * 5);
                if(Touch0Time == 0)
                {
                    Touch0TimerReset();
                    Touch0TimerStart();
                }
                Touch0TimerAdd();
            }
            else if(Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                TouchPhase0 = "canceled";
                Touch0TimerStop(false);
            }

            // The ray is kept for the tap test below, which also runs on frames with no touch.
            ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
        }

        Touch0TimeString = Touch0Time.ToString();
        // Tap test: the touch lasted under 0.2 s, the timer has stopped (finger lifted), no zoom
        // has run since the last Ended, and the last delta was under 1 px. Touch0Time keeps its
        // value after release, and readyForNewZoomPoint goes false, so one tap zooms once.
        if(Touch0Time > 0f && Touch0Time < 0.2f && !Touch0OnGoing && readyForNewZoomPoint && touch0DeltaPosition.sqrMagnitude < 1f)
        {
            if(Physics.Raycast(ray, out hit))
            {
                ZoomPointGo.transform.position = hit.point;
                ZoomPointGo.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
                readyForNewZoomPoint = false;
                // Rotation taking -z onto the hit normal, with roll dropped. Applied to the
                // rotator, it puts the camera's local (0,0,-70) out along that normal, facing the
                // hit point.
                Quaternion q = Quaternion.FromToRotation(Vector3.back, hit.normal);
                CameraZoomIn(-70, new Vector3(q.eulerAngles.x, q.eulerAngles.y, 0));
                Touch0MagnitudeString = touch0DeltaPosition.sqrMagnitude.ToString();
            }
        }

        if(TouchPhase0 == "ended" || TouchPhase0 == "canceled")
        {
            // Momentum after release: a real swipe (last delta over about 3 px) fades at factor 1,
            // anything smaller at factor 3.
            if(touch0DeltaPosition.sqrMagnitude > 10)
                theSpeed = Vector2.Lerp(theSpeed, Vector2.zero, Time.deltaTime * lerpSpeed*1f);
            else
                theSpeed = Vector2.Lerp(theSpeed, Vector2.zero, Time.deltaTime * lerpSpeed*3f);

        }

        if(theSpeed.x != 0)
        {
            RotateAroundTarget_Hor(theSpeed.x * rotationSpeed);
        }
        if(theSpeed.y != 0)
        if((rotator.localRotation.eulerAngles.x >= 0 && rotator.localRotation.eulerAngles.x < 80) || ((rotator.localRotation.eulerAngles.x > 280) && rotator.localRotation.eulerAngles.x <= 360))
        {
            RotateAroundTarget_Ver(theSpeed.y * rotationSpeed);
        }
        else
        {
            if(rotator.localRotation.eulerAngles.x >= 80 && rotator.localRotation.eulerAngles.x <= 90)
            {
                if(theSpeed.y < 0)
                {
                    RotateAroundTarget_Ver(theSpeed.y * rotationSpeed);
                }
            }
            else if(rotator.localRotation.eulerAngles.x <= 280)
            {
                if(rotator.localRotation.eulerAngles.x >= 270 && theSpeed.y > 0)
                {
                    RotateAroundTarget_Ver(theSpeed.y * rotationSpeed);
                }
            }
        }
    }


    /// <summary>
    /// Tweens the camera to local z = valZ over 0.9 s and the rotator to valRotation over 0.75 s.
    /// </summary>
    private void CameraZoomIn(float valZ, Vector3 valRotation)
    {
        float timeVal = 0.75f;
        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0, 0, valZ), "islocal", true, "time", timeVal+0.15f));
        iTween.RotateTo(rotator.gameObject, iTween.Hash("rotation", valRotation, "time", timeVal));
    }

    private void Touch0TimerReset()
    {
        Touch0Time = 0;
        Touch0OnGoing = false;
    }

    /// <summary>
    /// Touch0Time is left as is, so the tap test can still read the duration after release.
    /// </summary>
    private void Touch0TimerStop(bool rFNZP)
    {
        Touch0OnGoing = false;
        readyForNewZoomPoint = rFNZP;
    }

    private void Touch0TimerStart()
    {
        Touch0OnGoing = true;
    }

    private void Touch0TimerAdd()
    {
        // Time only accumulates between Touch0TimerStart and a stop or reset.
        if(Touch0OnGoing)
            Touch0Time = Touch0Time + Time.deltaTime;
    }

    void RotateAroundTarget_Hor(float rotValue)
    {
        // Orbits about world up through the planet's centre.
        rotator.RotateAround(planet.transform.position, Vector3.up, rotValue);
    }

    void RotateAroundTarget_Ver(float rotValue)
    {
        // Orbits about the rotator's own right axis, so the tilt follows the current heading.
        rotator.transform.RotateAround(planet.transform.position, rotator.right, rotValue);
    }
}
