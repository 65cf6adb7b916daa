/*
 * Animates the trail from a guess to the target across the globe. RunTracerFromTo resets the
 * labels, builds one hidden pin per 200 km of arc between two rotations, and starts two coroutines
 * that share tracerStep and tracerTime. PutTracerPins moves tracerStep on once per oneStepTime,
 * showing each pin and opening a new line segment. Every frame, RotateTracer lerps this object's
 * rotation and the km counter between neighbouring pins and stretches the current segment to the
 * tracer. When the pins are done, camera tracing is switched off, the pointer pin is shown and
 * GameController moves to the next attempt.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Tracer_script : MonoBehaviour {
  
	
	public GameObject FileLoader_go;    
	public GameObject GameController_go;    


	Quaternion startTracingRotation, deltaTracingRotation; 
	/// <summary>
	/// Spacing of trail pins in km; deltaALFA is derived from it.
	/// </summary>
	int deltaKM = 200;
	int tracing_pin_count;


	float deltaALFA;
	private float tracerMoveAngle;

	public GameObject TracerPinPRFB;    
	GameObject[] TracerPinTAB = new GameObject[1]; //tablica pinuf tracera, tworzona podczas tracowania
	GameObject[] linesTAB = new GameObject[1];
	Vector3 lineStart, lineEnd;
	private float distance_gui;

	int tracerStep = -1;
	private float distance;
	private float tracerTime;
	private float wholeMinTime = 0.3f;//czas minimalny dla całego tracera (gdy jest mało pinów)
	private float wholeTime;
	private float oneStepAdditionalTime = 0.03f;//dodatkowy czas na każdy jeden pin (gdy jest dużo pinów, to cały stajje się dłuższy)
	private float oneStepTime;

	public GameObject OneLinePRFB;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void RunTracerFromTo(Quaternion rot_g_from, Quaternion rot_g_to, Vector3 fromPos, Vector3 toPos){
		transform.Find("Tracer/Sphere").gameObject.SetActive(true);
		Vector3 tsphere_euler_angles = transform.Find("Tracer/Sphere").transform.eulerAngles;
		tsphere_euler_angles.z = 0;
		transform.Find("Tracer/Sphere").transform.eulerAngles = tsphere_euler_angles;

		distance_gui = 0;
		transform.Find("Tracer/Sphere/Canvas_tracer/Text_distance").GetComponent<Text>().text = distance_gui.ToString();
		transform.Find("Tracer/Sphere/Canvas_tracer/Text_points").GetComponent<Text>().text = string.Empty;
		transform.Find("Tracer/Sphere/Canvas_tracer/Text_pointsDet").GetComponent<Text>().text = string.Empty;
		transform.Find("Tracer/Sphere/Canvas_tracer/Text_pointsDet2").GetComponent<Text>().text = string.Empty;

		tracerMoveAngle = Quaternion.Angle(rot_g_from, rot_g_to);
		// Turns 200 km into degrees of arc on a 40030.176 km circumference: 200*360/40030.176 ≈
		// 1.8°.
		deltaALFA = deltaKM*360/40030.176f;
		distance = GameController_go.GetComponent<GameController>().GetLastDistance();
		// Objects from the previous run are destroyed before the arrays are replaced below.
		EmptyThisTAB(TracerPinTAB);
		EmptyThisTAB(linesTAB);
		StartTracing();
		FillTracerPinTab(rot_g_from, rot_g_to);
		transform.rotation = rot_g_from;
		tracerStep = -1;
		tracerTime = 0;
		// One segment per pin plus one: segment 0 runs from the start point to pin 0, and segment
		// i+1 runs onward from pin i.
		linesTAB = new GameObject[TracerPinTAB.Length+1];
        // The start point is lifted off the surface by a tenth of a unit along its direction from
        // the world origin.
        lineStart = fromPos + fromPos.normalized / 10;
        lineEnd = lineStart;
		CreateLine(0);
		// Example: 20 pins give wholeTime 0.3+20*0.03 = 0.9 s and oneStepTime 0.9/21 ≈ 0.043 s per
		// step.
		wholeTime = wholeMinTime+TracerPinTAB.Length*oneStepAdditionalTime;
		oneStepTime = wholeTime/(TracerPinTAB.Length+1);
		StartCoroutine(RotateTracer(rot_g_from, rot_g_to));
		StartCoroutine(PutTracerPins());
	}

	/// <summary>
	/// Leg tracerStep runs from the previous pin (rq_from when the step is -1) to the next pin
	/// (rq_to after the last pin). tracerTime is reset to 0 by PutTracerPins at each step, and Lerp
	/// clamps it at 1.
	/// </summary>
	IEnumerator RotateTracer(Quaternion rq_from, Quaternion rq_to){
		while(tracerStep < TracerPinTAB.Length){

			Quaternion prevRotation = rq_from;
			if(tracerStep >= 0)
				prevRotation = TracerPinTAB[tracerStep].transform.rotation;
			Quaternion nextRotation = rq_to;
			if(tracerStep < TracerPinTAB.Length-1)
				nextRotation = TracerPinTAB[tracerStep+1].transform.rotation;
		
			transform.rotation = Quaternion.Lerp(prevRotation, nextRotation, tracerTime);
			Vector3 rotSphere = transform.Find("Tracer/Sphere").transform.eulerAngles;
			rotSphere.z = 0;
			transform.Find("Tracer/Sphere").transform.eulerAngles = rotSphere;

			if(TracerPinTAB.Length > 0){
				// The distance is split evenly over the legs, one more than the pins. Example: 900 km
				// over 8 pins is 100 km per leg, so halfway through step 1 the label reads
				// Lerp(200,300,0.5) = 250.
				float oneStepDist = distance/(TracerPinTAB.Length+1);
				distance_gui = Mathf.Lerp(oneStepDist*(tracerStep+1), oneStepDist*(tracerStep+2), tracerTime);
			}
			else{
				distance_gui = Mathf.Lerp(0, distance, tracerTime);
			}
            transform.Find("Tracer/Sphere/Canvas_tracer/Text_distance").GetComponent<Text>().text = "-"+ distance_gui.ToString("00") + " km";

            lineEnd = transform.Find("Tracer").transform.position;
			UpdateLine(tracerStep+1);
			// The last leg, from the final pin to the destination, advances twice as fast and
			// reaches t = 1 in half a step.
			if(tracerStep == TracerPinTAB.Length-1){
				tracerTime += 2*Time.deltaTime/oneStepTime;
			}
			else{
				tracerTime += Time.deltaTime/oneStepTime;
			}
			// With no pins, any positive time jumps to 1, so the whole move lands on the
			// destination at once.
			if(TracerPinTAB.Length <= 0 && tracerTime > 0)
				tracerTime = 1;
			yield return null;
		}
	}

    IEnumerator PutTracerPins(){
        // Loops one step further than RotateTracer, so the final leg to the destination gets its
        // own wait before the hand-off below.
        while(tracerStep < TracerPinTAB.Length + 1){
            if(tracerStep >= 0 && tracerStep < TracerPinTAB.Length){
              
                TracerPinTAB[tracerStep].SetActive(true);
                lineStart = TracerPinTAB[tracerStep].transform.Find("TracerCapsule").transform.position;
				if(tracerStep > 0)
					TracerPinTAB[tracerStep - 1].transform.Find("TracerCapsule/audioCont").GetComponent<AudioSource>().Pause();
                lineEnd = lineStart;
                // Closes segment tracerStep at this pin and opens a zero-length segment
                // tracerStep+1 from it, which RotateTracer then stretches.
                UpdateLine(tracerStep);
                CreateLine(tracerStep + 1);
            }
            yield return new WaitForSeconds(oneStepTime);
            tracerStep++;
			// The step and the time change together, so RotateTracer starts each leg at t = 0.
			tracerTime = 0;
        }
		Camera.main.GetComponent<swipeCamera3>().SetTracing(false);
		FileLoader_go.GetComponent<FileLoader>().ShowPointerPin();
		GameController_go.GetComponent<GameController>().GoToNextAttempt();
    }

    /// <summary>
    /// Spawns the line prefab and starts it at the current lineStart/lineEnd; when they are equal
    /// the segment has zero length.
    /// </summary>
    void CreateLine(int _index){
        linesTAB[_index] = (GameObject)Instantiate(OneLinePRFB, Vector3.zero, Quaternion.identity);
		linesTAB[_index].GetComponent<OneLinePrfb> ().CreateLine (lineStart, lineEnd);
    }

    void UpdateLine(int _index){
        linesTAB[_index].GetComponent<OneLinePrfb>().UpdateLineEnd(lineEnd);
    }

	void EmptyTracerPinTab(){
		for(int a=0; a<TracerPinTAB.Length; a++){
			if(TracerPinTAB[a] != null)
				Destroy(TracerPinTAB[a]);
		}
	}
  
	/// <summary>
	/// Destroys the non-null entries but leaves their references in the array; callers assign a new
	/// array afterwards.
	/// </summary>
	void EmptyThisTAB(GameObject[] _TAB){
		for(int a=0; a<_TAB.Length; a++){
			if(_TAB[a] != null)
				Destroy(_TAB[a]);
		}
	}

	void FillTracerPinTab(Quaternion from_rot_q, Quaternion to_rot_q){
		// Pin count is floor(angle/deltaALFA). Example: 10° at 1.8° gives 5 pins placed at 1.8°,
		// 3.6° … 9°. RotateTowards never goes past to_rot_q.
		int pinCount = Mathf.FloorToInt (tracerMoveAngle / deltaALFA);
		TracerPinTAB = new GameObject[pinCount];
		for(int i=0;i < pinCount;i++){
			GameObject tmp_pin = (GameObject)Instantiate(TracerPinPRFB, Vector3.zero, Quaternion.identity);
			tmp_pin.transform.Find("TracerCapsule").gameObject.SetActive(false);
			tmp_pin.transform.rotation = Quaternion.RotateTowards(from_rot_q, to_rot_q, (i + 1) * deltaALFA);
			tmp_pin.SetActive(false);
			TracerPinTAB[i] = tmp_pin;
		}
	}

	public void StartTracing(){
		ResetTracingAngle();
		tracing_pin_count = 0;
	}
    
	public void ResetTracingAngle(){
		startTracingRotation = transform.rotation;
		deltaTracingRotation = transform.rotation;
	}

	/// <summary>
	/// Measures the angle swept since ResetTracingAngle and activates pins as it passes whole
	/// multiples of deltaALFA. tracing_pin_count only grows and caps the highest index shown at
	/// ile-1.
	/// </summary>
	public void WhileTracing(){
		deltaTracingRotation = transform.rotation;
		float angle = Quaternion.Angle(startTracingRotation, deltaTracingRotation);
		int ile = Mathf.FloorToInt(angle / deltaALFA);
		for(int a= 0; a < ile; a++){
			if(a > tracing_pin_count){
				tracing_pin_count++;
				TracerPinTAB[tracing_pin_count].SetActive(true);
			}
		}
	}

	public void DestroyPinsAndLines(){
		for(int i=0;i < TracerPinTAB.Length;i++){
			Destroy(TracerPinTAB[i]);
		}
		for(int i=0;i < linesTAB.Length;i++){
			Destroy(linesTAB[i]);
		}
		// Also hides the tracer sphere with its distance labels until the next RunTracerFromTo.
		transform.Find("Tracer/Sphere").gameObject.SetActive(false);

	}

	/// <summary>
	/// Arc length in km for the angle between the start and the current rotation; 90° gives about
	/// 10007.5 km.
	/// </summary>
	float DeltaDistance(){
		float angle = Quaternion.Angle(startTracingRotation, deltaTracingRotation);
		return 40030.176f * (angle / 360f);
	}
}
