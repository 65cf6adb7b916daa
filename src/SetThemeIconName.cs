/*
 * Only carries an icon name string set in the inspector; it has no behaviour.
 */
using UnityEngine;

public class SetThemeIconName : MonoBehaviour {

	public string iconname;
}
