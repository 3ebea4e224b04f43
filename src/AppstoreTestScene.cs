using UnityEngine;

/// <summary>
///  Put this script on a GameObject in your scene your are testing the Appstore functionality.
///  In OnButtonClick define all the buttons that will interact with the the Appstore class.
/// </summary>
public class AppstoreTestScene : MonoBehaviour
{
	public string m_appID_IOS = "YOUR_IOS_APP_ID";
	public string m_appID_Android = "com.example.app";

	public void OnButtonClick(string buttonName)
	{
		if (buttonName == "ViewApp")
		{ 
			// The store cannot be opened in the editor, so the editor only logs.
			if (!Application.isEditor)
			{
				Singleton<AppstoreHandler>.Instance.openAppInStore(Application.platform == RuntimePlatform.Android ? m_appID_Android : m_appID_IOS);
			}
			else {
				Debug.Log ("AppstoreTestScene:: Cannot view app in Editor.");
			}
		}

	}
}
