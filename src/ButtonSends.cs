using UnityEngine;

/// <summary>
/// A language button: OpenLanguagePanel gives it a label and a language short code, and its click
/// switches the game to that language and goes back to the main panel.
/// </summary>
public class ButtonSends : MonoBehaviour {

	public string buttonLabel;
	public string lang_short;
	private GameObject GUImanager_go;

	void Start () {
		GUImanager_go = GameObject.Find("GUImanager_GO");
	}

	public void SendLanguage()
	{
		GUImanager_go.GetComponent<GUImanager_script>().SetLanguage(lang_short);
		GUImanager_go.GetComponent<GUImanager_script>().ShowMainPanel();
	}
}
