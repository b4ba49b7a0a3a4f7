/*
 * Swaps the menu from the levels panel to the spaces panel.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {
	public GameObject SpacesPanel;
	public GameObject LevelsPanel;

	public void OpenSpacesPanel() {
		SpacesPanel.SetActive(true);
		LevelsPanel.SetActive(false);
	}
}
