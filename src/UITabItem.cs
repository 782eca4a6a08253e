/*
 * Serializable tab data; UITabsComponent.Start builds and stores its controller.
 */
using UnityEngine;

[System.Serializable]
public class UITabItem
{
	public LanguageTitlesTextPair title;
	public TabItemController controller;
	public GameObject collider;
	public GameObject preTabItemObj;
	public UISprite titleBg;
}
