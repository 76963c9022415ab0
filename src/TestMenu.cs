/*
 * Menu buttons that each load one named test scene; each name must match a scene included in the
 * build for LoadLevel to find it.
 */
using UnityEngine;

public class TestMenu : MonoBehaviour {

	public void LoadAdColonyTest(){
		Application.LoadLevel("AdColonyTest");
	}

	public void LoadChartboostTest(){
		Application.LoadLevel("ChartboostTest");
	}

	public void LoadFacebookTest(){
		Application.LoadLevel("FacebookTest");
	}

	public void LoadTwitterSMSTest(){
		Application.LoadLevel("TwitterSMSTest");
	}

	public void LoadFlurryTest(){
		Application.LoadLevel("FlurryTest");
	}

	public void LoadWebviewTest(){
		Application.LoadLevel("UniWebViewTest");
	}
}
