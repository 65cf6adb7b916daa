/*
 * Turns touch and mouse input into orbiting of a camera rig around a globe at the world origin,
 * and moves the camera with iTween for zooming, menu views and the score reveal. Update reads
 * input (UpdateMouse on desktop, inline touch handling on mobile) into deltaRotation, smooths it
 * and applies it as yaw and clamped pitch to the parent transform. A drag anchors on the first
 * globe hit (prev_hit), and firstShoot marks when a new anchor is needed. In game mode the same
 * hit places a pin; StartTracing then draws a random place, scores the angle to it and zooms out.
 * An idle timer adds a slow spin outside game mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class swipeCamera3 : MonoBehaviour {

	public Canvas myCanvas;

	public GameObject ZoomPointGo;
	public GameObject HitPointGo;
	public GameObject FileLoader_go;
	public GameObject GUImanager_go;
	public GameObject TracerRot_go;
	public GameObject GameController_go;

	Vector2 theSpeed;
	Vector2 theSpeed_temp;



	float altRotationSpeed = 0.2f;
	float angleXRotationSpeed = 1f;
	float lerpSpeedAlt = 5f;
	float lerpSpeedTouch = 1f;
	float noTouchTime = 2f;


	float Touch0Time;
	bool Touch0OnGoing;


	string Touch0TimeString;
	string Touch0MagnitudeString;
	int ilePalcy;
	int ilePalcyPrev;


	public GameObject planet;
	/// <summary>
	/// Parent transform of this camera; all orbiting rotates it, and this object's local z is the
	/// zoom distance.
	/// </summary>
	Transform rotator;

	/// <summary>
	/// Rotation that would turn the rig to face the pin, set by PlaceHitPoint and used by
	/// CameraZoomToggle.
	/// </summary>
	Quaternion futureRotatorRotation;

	Vector2 touch0DeltaPosition;
	Vector2 touch0DeltaPositionPrev;

	/// <summary>
	/// Starts at 2, so the first idle spin begins after about 3 seconds of no input instead of 5.
	/// </summary>
	float touch0DeltaKeptMagn;


	bool cameraFar = true;
	public Ray ray;
	Ray ray_mouse;
	RaycastHit hit;


	bool keepSpinning;

	float mouseTimer;
	bool mouseContinuousPress;
	float touchTimer;
	bool touchContinuousPress;


	/// <summary>
	/// Stays true for just the one frame in which the last single finger lifts.
	/// </summary>
	public bool oneFingerReleased;

	private Touch touchSuperZero;
	private bool tracing = false;

	float lastAngle;

	float prevRotation;

	Vector3 cameraPlayPosition;
	Vector3 cameraMenuPosition;
	Vector3 cameraMenuStatisticsPosition;
	Vector3 cameraMenuProgressPosition;

	Vector2 prevMousePosition;
	float screenDPI = 200f;
	float referenceDPI = 150f;
	RaycastHit prev_hit;
	/// <summary>
	/// True means the next globe hit becomes the new drag anchor, and Update smooths deltaRotation
	/// instead of applying it raw.
	/// </summary>
	bool firstShoot = true;


	string onGuiString;

	Vector2 currMousePosition;
	Vector3 deltaRotation;
	Vector3 deltaRotationPrev;
	Vector3 deltaRotationCurr;
	Vector3 deltaRotationSmooth;


	void Start(){
		// The rig is the parent, so the camera's own local position stays a pure zoom offset.
		rotator = this.transform.parent.transform;

		RotateAroundTarget_Ver (10f);

		// Remembered so MoveCameraToPlayView can tween back to the position set in the scene.
		cameraPlayPosition = Camera.main.transform.localPosition;
		cameraMenuPosition = new Vector3 (-40,0,-250);
		cameraMenuStatisticsPosition = new Vector3 (-20, 0, -130);

		// Unity reports 0 when the DPI is unknown, so the default of 200 is kept then.
		if (Screen.dpi != 0) {
			screenDPI = Screen.dpi;
		}

		HitPointGo.SetActive(false);
	}

	void OnGUI() {


	}

	/// <summary>
	/// Folds angles above 90 to 360 minus the angle and converts to radians: 300 becomes 60, giving
	/// about 1.047.
	/// </summary>
	float ToRadiansForCos(float angleInDeg){
		
		float cosAngle = angleInDeg;

		if (angleInDeg > 90f) {
			cosAngle = 360 - angleInDeg;
		} else {
			
		}

		return cosAngle / 360 * 2 * Mathf.PI;
	}

	/// <summary>
	/// Folds the angle the same way and maps it to 1 - a/108: 0 gives 1, 300 folds to 60 and gives
	/// about 0.444.
	/// </summary>
	float MakeItSlower(float angleInDeg){

		float corsAngle = angleInDeg;

		if (angleInDeg > 90f) {
			corsAngle = 360 - angleInDeg;
		} else {

		}
		return 1 - corsAngle / 108;
	}



	// Update is called once per frame
	void Update () {

		SoundUpdate ();

		if ( !Application.isMobilePlatform)  {

			UpdateMouse ();

		}   else {




		Touch0OnGoing = false;


		// ilePalcyPrev keeps last frame's count, so a change in finger count can be detected.
		ilePalcy = Input.touchCount;
		oneFingerReleased = false;





		if (rotator.localRotation.eulerAngles.x < 0) {
			rotator.Rotate (new Vector3 (0, rotator.localRotation.eulerAngles.y, rotator.localRotation.eulerAngles.z) );
		}


		if (ilePalcy == 1) {



			// touchTimer restarts on the first frame of a one-finger press and then adds frame
			// time while it lasts.
			if (!touchContinuousPress) {
				TouchTimeReset();
			} else {
				TouchTimeAdd ();
			}
			touchContinuousPress = true;



			touchSuperZero = Input.GetTouch (0);

			// Touches that land on the UI canvas do not drive the globe, and the next drag
			// re-anchors.
			if ( !IsPointerOverUIObject (myCanvas, new Vector2(touchSuperZero.position.x, touchSuperZero.position.y)) ) {


				if (!tracing) {

				ray = Camera.main.ScreenPointToRay (new Vector3 (touchSuperZero.position.x, touchSuperZero.position.y, 0));


				if (Physics.Raycast (ray, out hit)) {
					if (hit.transform.name == "earth") {



						// A finger count that has just become 1 starts a new drag: idle timer
						// cleared and anchor retaken.
						if ( ilePalcy != ilePalcyPrev) {
							
							noTouchTimeReset ();
							firstShoot = true;


						} else {
							Touch0TimerAdd ();
						}


						if (firstShoot) {
							prev_hit = hit;
							firstShoot = false;
						}

						Touch0OnGoing = true;

						// Both rotations look along the surface normal, one with world up and one
						// with the rig's right axis, so x from the first gives pitch and y from
						// the second gives yaw.
						Quaternion q = Quaternion.LookRotation( hit.normal, Vector3.up );
						Quaternion qp = Quaternion.LookRotation( hit.normal, rotator.right );

						Quaternion pq = Quaternion.LookRotation( prev_hit.normal, Vector3.up );
						Quaternion pqp = Quaternion.LookRotation( prev_hit.normal, rotator.right );


						// Angle difference from the drag's anchor normal to the current one;
						// Update applies it every frame while the finger stays down.
						deltaRotation = new Vector3( q.eulerAngles.x - pq.eulerAngles.x ,  	qp.eulerAngles.y - pqp.eulerAngles.y  , 0f);

						// The pin is only placed in game mode outside the check phase; the GUI is
						// told when the pin first appears so it can update its hit button.
						if (GameController_go.GetComponent<GameController> ().IsGameMode() && !GameController_go.GetComponent<GameController> ().checkPhase) {
							if (!HitPointGo.activeSelf) {
								HitPointGo.SetActive (true);
								GUImanager_go.GetComponent<GUImanager_script> ().ShouldBeHitButtonActive ();
							}
							PlaceHitPoint (ray, hit);
						}
					} else {
						firstShoot = true;
					}
				} else {
					firstShoot = true;
				}
			} else {
				firstShoot = true;
			}
			} else {

				firstShoot = true;

			}


		} 
		else if (ilePalcy > 1) {


			touchContinuousPress = false;

			// false makes Update apply deltaRotation without smoothing, so the zero set next stops
			// any spin at once.
			firstShoot = false;

			deltaRotation = Vector3.zero;


			noTouchTimeReset ();

			Touch0OnGoing = true;

			if (GameController_go.GetComponent<GameController> ().IsGameMode ()) {

				Touch touchZero = Input.GetTouch (0);
				Touch touchOne = Input.GetTouch (1);

				Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
				Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

				float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
				float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

				// Positive when the fingers spread apart, negative when they pinch together.
				float deltaMagnitudeDiff = touchDeltaMag - prevTouchDeltaMag;



				// Zoom stays between local z -240 and -76; spreading moves the camera forward
				// while z < -76 and pinching moves it back while z > -240.
				if ((deltaMagnitudeDiff < 0 && gameObject.transform.localPosition.z > -240)  ||  (deltaMagnitudeDiff > 0 && gameObject.transform.localPosition.z < -76 ) ) {

					// An overshoot is clamped: at z = -80 with a diff of 10, -70 is past -76, so
					// it moves by only 4.
					if (gameObject.transform.localPosition.z + deltaMagnitudeDiff > -76) {
						gameObject.transform.Translate (Vector3.forward * (-76 - gameObject.transform.localPosition.z), Space.Self);
					} else {
						gameObject.transform.Translate (Vector3.forward * deltaMagnitudeDiff, Space.Self);
					}


				}


				// Crossing z = -105 flips cameraFar so the flag and the GUI zoom sprite match the
				// pinched distance.
				if ((this.transform.localPosition.z > -105 && cameraFar) || (this.transform.localPosition.z <= -105 && !cameraFar))
					ToggleCameraFar ();

			}




		}
		else {


			touchContinuousPress = false;

			firstShoot = true;

			// Only the switch from exactly one finger to none clears the motion; Update's
			// smoothing then fades the spin out.
			if (ilePalcy != ilePalcyPrev) {
				if (ilePalcyPrev == 1) {

					deltaRotation = Vector3.zero;
					oneFingerReleased = true;

				}  else {
				}
					
			} 

		}


		ilePalcyPrev = ilePalcy;

		}





		// After more than 5 seconds without input the globe slowly spins outside game mode, and
		// stops in game mode.
		if (noTouchTimeLongEnough () && !GameController_go.GetComponent<GameController> ().IsGameMode ()) {
			deltaRotation = new Vector3 (0f, 0.1f, 0f);
		}
		if (noTouchTimeLongEnough () && GameController_go.GetComponent<GameController> ().IsGameMode () ) {
			deltaRotation = new Vector3 (0f, 0f, 0f);
		}



		// Idle time only grows while nothing is touched and no trace runs.
		if (!Touch0OnGoing && !tracing && !noTouchTimeLongEnough () ) {
			noTouchTimeAdd ();
		}


		onGuiString = "FIRSTSHOOT = " + firstShoot;



		// While dragging, the delta is applied directly; otherwise it lerps toward the target at
		// Time.deltaTime * 4, about 0.067 per frame at 60 fps, which gives the release glide and
		// the soft start of the idle spin.
		if (!firstShoot) {
			deltaRotationSmooth = deltaRotation;
		} 
		else {
			deltaRotationSmooth = new Vector3 (
				Mathf.Lerp (deltaRotationSmooth.x , deltaRotation.x, Time.deltaTime * 4f ) ,
				Mathf.Lerp (deltaRotationSmooth.y , deltaRotation.y, Time.deltaTime * 4f ) ,
				0f);
		}
		if (tracing) {
			deltaRotationSmooth = Vector3.zero;
		}

		// Yaw is always applied about world up through the origin.
		transform.parent.transform.RotateAround (Vector3.zero, Vector3.up  ,- deltaRotationSmooth.y   );
		// Pitch is free between 290 and 70 degrees but only during a drag; beyond that band only a
		// delta that heads back toward it is applied.
		if ( (rotator.localRotation.eulerAngles.x >=0  && rotator.localRotation.eulerAngles.x < 70 )
			|| (rotator.localRotation.eulerAngles.x > 290  && rotator.localRotation.eulerAngles.x <= 360  ) ){

			if (!firstShoot) {
				transform.parent.transform.RotateAround (Vector3.zero, rotator.right  ,  deltaRotationSmooth.x   );
			}
		} 
		else {
			if (rotator.localRotation.eulerAngles.x >= 70 && rotator.localRotation.eulerAngles.x <= 180) {
				if (deltaRotation.x < 0) {
					transform.parent.transform.RotateAround (Vector3.zero, rotator.right  ,  deltaRotationSmooth.x   );
				}

			} 
			else if (rotator.localRotation.eulerAngles.x <= 290 && rotator.localRotation.eulerAngles.x > 180) {
				if (deltaRotation.x > 0) {
					transform.parent.transform.RotateAround (Vector3.zero, rotator.right  ,  deltaRotationSmooth.x   );				
				}
			}


		}

	}

	/// <summary>
	/// Clearing the idle timer here keeps the idle spin from starting straight after a trace
	/// changes state.
	/// </summary>
	public void SetTracing(bool _val){
		tracing = _val;
		noTouchTimeReset ();
	}

	public bool GetTracing(){
		return tracing;
	}


	public bool IsTouchPointerOverMyCanvas()
	{
		// Uses the touch stored on the last one-finger frame, not a fresh reading.
		return IsPointerOverUIObject (myCanvas, new Vector2 (touchSuperZero.position.x, touchSuperZero.position.y));
	}
	public bool IsMousePointerOverMyCanvas()
	{
		return IsPointerOverUIObject (myCanvas, new Vector2 (Input.mousePosition.x, Input.mousePosition.y));
	}
	/// <summary>
	/// Raycasts only the given canvas's GraphicRaycaster, which must exist on it, and reports true
	/// when any graphic lies under the point.
	/// </summary>
	private bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
	{
		var eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		eventDataCurrentPosition.position = screenPosition;
		var graphicRaycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();
		var raycastResults = new System.Collections.Generic.List<RaycastResult>();
		graphicRaycaster.Raycast(eventDataCurrentPosition, raycastResults);
		return raycastResults.Count > 0;
	}

	/// <summary>
	/// Plays the audioCont child's sound each time the rig's yaw crosses a 30 degree band edge,
	/// such as 29 to 31 (bands 0 and 1), unless tracing or the sound is already playing.
	/// </summary>
	void SoundUpdate(){
		if ( Mathf.FloorToInt( transform.parent.rotation.eulerAngles.y / 30)  != (Mathf.FloorToInt( prevRotation / 30 ) ) && (!tracing  )
			&& ( !(planet.transform.Find("audioCont").GetComponent<AudioSource>().isPlaying) ) ) {
			planet.transform.Find ("audioCont").GetComponent<AudioSource> ().Play ();
		} else {

		}
		prevRotation = transform.parent.rotation.eulerAngles.y;
	}



	void TouchTimeAdd(){
		touchTimer = touchTimer + Time.deltaTime;
	}
	void TouchTimeReset(){
		touchTimer = 0;
	}
	public float GetTouchTime(){
		return touchTimer;
	}


	void MouseTimeAdd(){
		mouseTimer = mouseTimer + Time.deltaTime;
	}
	void MouseTimeReset(){
		mouseTimer = 0;
	}
	public float GetMouseTime(){
		return mouseTimer;
	}

	/// <summary>
	/// Mirrors the single-touch path, but the anchor and idle reset happen only when a drag starts;
	/// releasing or moving onto the UI clears the motion and marks a new anchor.
	/// </summary>
	void UpdateMouse(){
		if (Input.GetMouseButton (0)) {

			if ( !IsPointerOverUIObject (myCanvas, new Vector2(Input.mousePosition.x, Input.mousePosition.y)) ) {
				if (!tracing) {
					ray_mouse = Camera.main.ScreenPointToRay (Input.mousePosition);
					if (Physics.Raycast (ray_mouse, out hit)) {
						if (hit.transform.name == "earth") {
							if (firstShoot) {
								prev_hit = hit;
								firstShoot = false;
								noTouchTimeReset ();
							}

							Touch0OnGoing = true;


							Quaternion q = Quaternion.LookRotation( hit.normal, Vector3.up );
							Quaternion qp = Quaternion.LookRotation( hit.normal, rotator.right );

							Quaternion pq = Quaternion.LookRotation( prev_hit.normal, Vector3.up );
							Quaternion pqp = Quaternion.LookRotation( prev_hit.normal, rotator.right );


							deltaRotation = new Vector3( q.eulerAngles.x - pq.eulerAngles.x ,  	qp.eulerAngles.y - pqp.eulerAngles.y  , 0f);

							if (GameController_go.GetComponent<GameController> ().IsGameMode() && !GameController_go.GetComponent<GameController> ().checkPhase) {
								if (!HitPointGo.activeSelf) {
									HitPointGo.SetActive (true);
									GUImanager_go.GetComponent<GUImanager_script> ().ShouldBeHitButtonActive ();
								}
								PlaceHitPoint (ray_mouse, hit);
							}

						} else {
							firstShoot = true;
						}
					} else {
						firstShoot = true;
					}
				} else {
					firstShoot = true;
					Touch0OnGoing = false;
				}
			} else {
				// Zeroing here lets the smoothing in Update ease the globe to a stop.
				if (Touch0OnGoing) {
					deltaRotation = Vector3.zero;
					Touch0OnGoing = false;
				}
				firstShoot = true;
			}
		} else {

			if (Touch0OnGoing) {
				deltaRotation = Vector3.zero;
				Touch0OnGoing = false;
			}
			firstShoot = true;

		}
	}

	public void HideHitPointer(){
		HitPointGo.SetActive (false);
		GUImanager_go.GetComponent<GUImanager_script> ().ShouldBeHitButtonActive ();
	}


	/// <summary>
	/// Stands the pin on the latest globe hit with its up along the surface normal, and stores the
	/// rotation that faces that point.
	/// </summary>
	void PlaceHitPoint(Ray _ray, RaycastHit _hit){
		HitPointGo.transform.position = hit.point;
		HitPointGo.transform.rotation = Quaternion.FromToRotation ( Vector3.up, hit.normal);


		futureRotatorRotation =  Quaternion.FromToRotation ( Vector3.back, hit.normal );

	}

	public bool IsHitPointPlaced(){
		return HitPointGo.activeSelf;
	}


	/// <summary>
	/// Zooms to local z -80 when far and -130 when near, facing the pin if placed or keeping the
	/// current pitch and yaw; roll is always dropped.
	/// </summary>
	public void CameraZoomToggle(){

		if ( HitPointGo.activeSelf ) {
			if (cameraFar) {
				CameraZoomIn (-80f, new Vector3(futureRotatorRotation.eulerAngles.x, futureRotatorRotation.eulerAngles.y, 0));
			} else {
				CameraZoomIn (-130f, new Vector3(futureRotatorRotation.eulerAngles.x, futureRotatorRotation.eulerAngles.y, 0));
			}
		} else {
			if (cameraFar) {
				CameraZoomIn (-80f, new Vector3(rotator.eulerAngles.x, rotator.eulerAngles.y, 0));
			} else {
				CameraZoomIn (-130f, new Vector3(rotator.eulerAngles.x, rotator.eulerAngles.y, 0));
			}

		}
		ToggleCameraFar ();
	}

	void ToggleCameraFar(){
		cameraFar = !cameraFar;
		GUImanager_go.GetComponent <GUImanager_script> ().SetZoomOutSprite ( !cameraFar );
	}
	/// <summary>
	/// Requires a placed pin; it then starts tracing, picks a random place, pins it, scores the
	/// angle and zooms toward the place.
	/// </summary>
	public void StartTracing(){
		if ( HitPointGo.activeSelf ) {
			SetTracing (true);


			GUImanager_go.GetComponent<GUImanager_script> ().Set_showPlaceDatails (true);
			GUImanager_go.GetComponent<GUImanager_script> ().ShowDataForHit ( false );


			Quaternion hitPoint_q = Quaternion.FromToRotation (Vector3.back, hit.normal);


			int cityIndex = FileLoader_go.GetComponent<FileLoader> ().GetRandomCityIndex ();
			PlaceLangData randCity_pd = FileLoader_go.GetComponent<FileLoader> ().GetOnePlaceLangDataFromCityDataList (cityIndex);
			PlaceData randPlace_pd = FileLoader_go.GetComponent<FileLoader> ().GetRandomPlaceData ();
			float cord_rot_x = FileLoader_go.GetComponent<FileLoader> ().GetRotxFromCoordLati (randPlace_pd.latitude);
			float cord_rot_y = FileLoader_go.GetComponent<FileLoader> ().GetRotyFromCoordLong (randPlace_pd.longitude);



			Vector3 hitPoint_e = new Vector3 (hitPoint_q.eulerAngles.x, hitPoint_q.eulerAngles.y, 0);

			Vector3 rotationCameraZoomTarget = new Vector3 (cord_rot_x, cord_rot_y, 0);

			GameController gameController = GameController_go.GetComponent<GameController> ();
			// Appends an unterminated record that ends with a comma: the place id plus the pin's x
			// and y euler angles under lat and lon.
			gameController.stringToPPStats = gameController.stringToPPStats + "{\"id\":\""+  randPlace_pd.idString_short + "\",\"lat\":" + hitPoint_q.eulerAngles.x.ToString (System.Globalization.CultureInfo.InvariantCulture) + ",\"lon\":"+ hitPoint_q.eulerAngles.y.ToString (System.Globalization.CultureInfo.InvariantCulture) + "," ;


			FileLoader_go.GetComponent<FileLoader> ().CreateOnePointerPin (randCity_pd);




			Vector3 targetVector = FileLoader_go.GetComponent<FileLoader> ().GetLastCityPointPosition ();


			// Each rotation looks from one point toward the origin with up toward the other, so
			// the angle between them equals the angle between the two points seen from the origin.
			Quaternion hitPointTracerQ = Quaternion.LookRotation (Vector3.zero -HitPointGo.transform.position, Vector3.zero - targetVector);
			Quaternion targetTracerQ = Quaternion.LookRotation (Vector3.zero - targetVector , HitPointGo.transform.position);




			CountDistance( hitPointTracerQ, targetTracerQ );

			TracerRot_go.GetComponent<Tracer_script> ().RunTracerFromTo (hitPointTracerQ, targetTracerQ , HitPointGo.transform.position, targetVector );




			// lastAngle picks the zoom path: 90 degrees or more first pulls out to -200, then
			// settles at -140.
			CameraZoomOut (-140f,60f, rotationCameraZoomTarget, lastAngle);
		}
	}

	/// <summary>
	/// lastAngle is in degrees and feeds both the score and the pointer transparency.
	/// </summary>
	void CountDistance(Quaternion hitPoint_q , Quaternion randCity_q){
		lastAngle = Quaternion.Angle (hitPoint_q, randCity_q);
		GameController_go.GetComponent<GameController> ().CountLastDistance (lastAngle);
		FileLoader_go.GetComponent<FileLoader> ().SetPointerAlfa (lastAngle);
	}

	/// <summary>
	/// Values above 90 count as south and fold to 360 minus the value: 45.5 gives "45 deg,30min
	/// North", 350.25 gives "9 deg,45min South".
	/// </summary>
	string GetLatitude(float val){
		string ret = string.Empty;
		float floatVal;
		string direction;
		if (val > 90) {
			floatVal = 360 - val;
			direction = "South";
		} else {
			floatVal = val;
			direction = "North";
		}

		ret = ret + (Mathf.FloorToInt (floatVal)).ToString ();
		ret = ret + " deg,";
		string minString = Mathf.FloorToInt ( (floatVal - Mathf.FloorToInt (floatVal)) * 60).ToString ();
		ret = ret + minString + "min " + direction;
		return ret;
	}

	/// <summary>
	/// Values above 180 count as east and fold to 360 minus the value: 200.5 gives "159 deg,30min
	/// East".
	/// </summary>
	string GetLongitude(float val){
		string ret = string.Empty;
		float floatVal;
		string direction;
		if (val > 180) {
			floatVal = 360 - val;
			direction = "East";
		} else {
			floatVal = val;
			direction = "West";
		}
		ret = ret + (Mathf.FloorToInt (floatVal)).ToString ();
		ret = ret + " deg,";
		string minString = Mathf.FloorToInt ( (floatVal - Mathf.FloorToInt (floatVal)) * 60).ToString ();
		ret = ret + minString + "min " + direction;
		return ret;
	}


	/// <summary>
	/// Position and rotation tween together over 0.5 s; position is local to the rig, rotation
	/// applies to the rig.
	/// </summary>
	void CameraZoomIn(float valZ, Vector3 valRotation){
		float tweenTime = 0.5f;
		iTween.MoveTo (this.gameObject, iTween.Hash ("position", new Vector3 (0, 0, valZ), "easetype", iTween.EaseType.easeOutSine, "islocal", true, "time", tweenTime));
		iTween.RotateTo (this.transform.parent.gameObject, iTween.Hash ("rotation", valRotation, "easetype", iTween.EaseType.easeOutSine, "time", tweenTime));
	}

	public void RotateCameraOverTarget(string _placeID){

		// The first offset is 5 to 9 with a random sign, the second 8 to 24; the sign comes from
		// Range(0,2)*2-1, which gives -1 or 1.
		int randomRot = Random.Range(5,10) * ( Random.Range(0,2) * 2 - 1   ) ;
		int randomRot2 = Random.Range(8,25) * ( Random.Range(0,2) * 2 - 1   ) ;
		PlaceData randPlace_pd = FileLoader_go.GetComponent<FileLoader> ().GetRandomPlaceData ();
		float cord_rot_x = FileLoader_go.GetComponent<FileLoader> ().GetRotxFromCoordLati (randPlace_pd.latitude + randomRot );
		float cord_rot_y = FileLoader_go.GetComponent<FileLoader> ().GetRotyFromCoordLong (randPlace_pd.longitude + randomRot2 );

		Vector3 rotationCameraZoomTarget = new Vector3 (cord_rot_x, cord_rot_y, 0);
		// Passing 91 always takes the overshoot path: out to -170, then back to -110.
		CameraZoomOut (-110f,60f, rotationCameraZoomTarget, 91);
	}

	/// <summary>
	/// Always marks the camera far. Under 90 degrees it moves straight to valZ over 1.5 s;
	/// otherwise it moves to valZ - valZadd in 1 s and AfterZoomOut returns it to valZ in 0.5 s,
	/// while rotation runs 1.5 s either way.
	/// </summary>
	void CameraZoomOut(float valZ, float valZadd, Vector3 valRotation, float angle){

		cameraFar = true;
		GUImanager_go.GetComponent <GUImanager_script> ().SetZoomOutSprite ( !cameraFar );

		float tweenTime = 1.5f;



		if (angle < 90) {
			iTween.MoveTo (this.gameObject, iTween.Hash ("position", new Vector3 (0, 0, valZ), "easetype", iTween.EaseType.easeOutSine, "islocal", true, "time", tweenTime ));
		} else {
			iTween.MoveTo (this.gameObject, iTween.Hash ("position", new Vector3 (0, 0, valZ - valZadd), "easetype", iTween.EaseType.easeOutSine, "islocal", true, "time", 1f,	"oncomplete", "AfterZoomOut" ,	"oncompletetarget", this.gameObject, "oncompleteparams", valZ));

		}
		iTween.RotateTo (this.transform.parent.gameObject, iTween.Hash ("rotation", valRotation, "easetype", iTween.EaseType.easeOutSine, "time",tweenTime));
	}

	/// <summary>
	/// Called by iTween's oncomplete with valZ as its parameter.
	/// </summary>
	void AfterZoomOut( float _valZ){
		iTween.MoveTo (this.gameObject, iTween.Hash ("position", new Vector3 (0, 0, _valZ), "easetype", iTween.EaseType.easeInOutSine, "islocal", true, "time", 0.5f));
	}


	void Touch0TimerReset(){
		Touch0Time = 0f;
	}
	void Touch0TimerStop(bool gTFT){
	}

	void Touch0TimerStop(){
	}

	void Touch0TimerStart(){
	}

	/// <summary>
	/// Adds time only while Touch0OnGoing is already true from an earlier step.
	/// </summary>
	void Touch0TimerAdd(){
		if ( Touch0OnGoing == true) {
			Touch0Time = Touch0Time + Time.deltaTime;
		}
	}

	void noTouchTimeAdd(){
		noTouchTime = noTouchTime + Time.deltaTime;
	}
	void noTouchTimeReset(){
		noTouchTime = 0;
	}


	/// <summary>
	/// The threshold is 5 seconds, not the starting value of noTouchTime.
	/// </summary>
	bool noTouchTimeLongEnough(){
		return (noTouchTime > 5);
	}




	void RotateAroundTarget_Hor(float rotValue){
		rotator.RotateAround (planet.transform.position, Vector3.up, rotValue);
	}

	void RotateAroundTarget_Ver(float rotValue){
		transform.parent.transform.RotateAround (planet.transform.position, rotator.right , rotValue);
	}



	public void MoveCameraToStatsView(){
		iTween.MoveTo (this.gameObject, iTween.Hash ("position", cameraMenuStatisticsPosition, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "time", 1.0f));
	}

	/// <summary>
	/// Sets play mode on GameController first, then tweens to the stored play position or the fixed
	/// menu position.
	/// </summary>
	public void MoveCameraToPlayView(bool _val){
		GameController_go.GetComponent<GameController> ().SetPlayMode (_val);
		if (_val) {
			iTween.MoveTo (this.gameObject, iTween.Hash ("position", cameraPlayPosition, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "time", 1.0f));
		} else {
			iTween.MoveTo (this.gameObject, iTween.Hash ("position", cameraMenuPosition, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "time", 1.0f ));
		}

	}

	public void iTweenRotateTo1(){
		iTween.RotateTo (this.transform.parent.gameObject, iTween.Hash ("name","verOscilation1", "x", 15, "easetype", iTween.EaseType.easeInOutSine, "time", 1.0f));
	}

	/// <summary>
	/// Ping-pongs the rig's pitch to -30 and back every 20 s until the tween is stopped.
	/// </summary>
	public void iTweenRotateTo2(){
		iTween.RotateTo (this.transform.parent.gameObject, iTween.Hash ("name","verOscilation2", "x", -30, "easetype", iTween.EaseType.easeInOutSine, "time", 20f, "looptype", iTween.LoopType.pingPong));
	}

}
