/*
 * Animates scoring rings around a guessed place. ShowRings fades six children named ring0-ring5 in
 * with 0.1 s staggers, starting with ring5, and HideRings fades them out and deactivates them. The
 * ring set by SetHitRing gets a marked material (red for 5), calls GameController.ShowPoints and
 * plays a sound when its fade ends; the other rings switch to gradMat.
 */
using UnityEngine;

public class PlacePointerController : MonoBehaviour {

	public Material shineMat;
	public Material markedMat;
	public Material markedMatRED;
	public Material gradMat;

	private AudioSource audioS;
	public AudioClip clipYellow;
	public AudioClip clipRed;
	public AudioClip clipBoo;
	private GameObject GameController_go;



	private int ringNb;


	// Use this for initialization
	void Start () {
		audioS = transform.Find ("CityPoint/audioCont").GetComponent<AudioSource> ();
		// The GameController is located once, by this object name.
		GameController_go = GameObject.Find("GameCTR_GO");
	}
	
	// Update is called once per frame
	void Update () {}

	public void ShowRings()
	{
		ShowOneRing(5, 0.0f, 0.1f);
		ShowOneRing(0, 0.1f, 0.1f);
		ShowOneRing(1, 0.2f, 0.1f);
		ShowOneRing(2, 0.3f, 0.1f);
		ShowOneRing(3, 0.4f, 0.1f);
		ShowOneRing(4, 0.5f, 0.1f);
	}

	public void HideRings()
	{
		HideOneRing(5, 0.0f, 0.1f);
		HideOneRing(0, 0.1f, 0.1f);
		HideOneRing(1, 0.2f, 0.1f);
		HideOneRing(2, 0.3f, 0.1f);
		HideOneRing(3, 0.4f, 0.1f);
		HideOneRing(4, 0.5f, 0.1f);
	}

	public void HideOneRing(int _nb, float delay, float time)
	{
		string stringToSend = "ring" + _nb.ToString();
		Material mat = shineMat;
		transform.Find (stringToSend).gameObject.GetComponent<Renderer>().material = mat;

		Color colToSet = new Color(mat.color.r, mat.color.g, mat.color.b, 0.0f);

		iTween.ColorTo(transform.Find(stringToSend).gameObject, iTween.Hash(
			"color", colToSet,
			"time", time,
			"delay", delay,
			"easetype", iTween.EaseType.linear,
			"oncomplete", "ActiveFalseRing", 
			"oncompletetarget", this.gameObject,
			"oncompleteparams",stringToSend
		));
	}

	public void ShowOneRing(int _nb, float delay, float time)
	{
		string stringToSend = "ring" + _nb.ToString();

		transform.Find (stringToSend).gameObject.SetActive(true);

		Material mat;

		if(_nb == ringNb)
		{
			if(ringNb == 5){
				mat = markedMatRED;
			}else{
				mat = markedMat;
			}

			GameController_go.GetComponent<GameController>().ShowPoints();

		}else{
			mat = shineMat;
		}
		// A hit value of 10 matches no ring, so ring4 triggers ShowPoints instead. Any value above
		// 5 also makes ring4's fade end play clipBoo.
		if (_nb == 4 && ringNb == 10) 
		{
			GameController_go.GetComponent<GameController> ().ShowPoints ();
		}
		transform.Find (stringToSend).gameObject.GetComponent<Renderer>().material = mat;

		Color colToSet = new Color(mat.color.r, mat.color.g, mat.color.b, 0.0f);


		// ColorFrom starts fully transparent and fades to the material colour, then calls
		// ChangeMaterial with the ring name.
		iTween.ColorFrom(transform.Find(stringToSend).gameObject, iTween.Hash(
			"color", colToSet,
			"time", time,
			"delay", delay,
			"easetype", iTween.EaseType.linear,
			"oncomplete", "ChangeMaterial", 
			"oncompletetarget", this.gameObject,
			"oncompleteparams",stringToSend
		));
	}

	/// <summary>
	/// Completion callback of HideOneRing, receiving the ring name.
	/// </summary>
	public void ActiveFalseRing(string name)
	{
		transform.Find (name).gameObject.SetActive(false);
	}

	public void ChangeMaterial(string name)
	{
		if(name.Equals("ring"+ringNb.ToString()))
		{
			if (ringNb == 5) {
				audioS.PlayOneShot(clipRed);
			}else{
				audioS.PlayOneShot(clipYellow);
			}

		}else{
			transform.Find(name).gameObject.GetComponent<Renderer>().material = gradMat;	

			if(name.Equals("ring4") && ringNb>5)
			{
				audioS.PlayOneShot(clipBoo);
			}
	
		}


	}

	public void SetHitRing(int _rNb)
	{
		ringNb = _rNb;
	}
}
