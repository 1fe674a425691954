/*
 * Opens a fixed web page in the default browser when OpenSite is called.
 */
using UnityEngine;

public class WebSiteButton : MonoBehaviour {
 
	public void OpenSite()
	{
		Application.OpenURL("http://studio-site.example/about-the-game");
	}


}
