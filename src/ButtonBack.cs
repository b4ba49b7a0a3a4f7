/*
 * Clicking or tapping this object's collider switches the menu to its spaces panel.
 */
using UnityEngine;

public class ButtonBack : MonoBehaviour {
	public MenuController menuController;

	void OnMouseDown()
	{
		menuController.OpenSpacesPanel();
	}
}
