/*
 * Handles the three answers to the rating prompt: PleaseNow and PleaseNever store the never-ask
 * flag that TitleController checks before prompting again, while PleaseRater only logs.
 */
using UnityEngine;

public class PleaseListener : MonoBehaviour 
{

	void Start () 
	{

	}
	
	void Update ()
	{
		
	}
	
	public void PleaseNow()
	{
		MyDebug.Log( "PleaseNow" );
		PlayerPrefs.SetInt( Define.prefKeyPleaseNever, 1 );
		PlayerPrefs.Save();
	}

	
	public void PleaseRater()
	{
		MyDebug.Log( "PleaseRater" );
	}


	
	public void PleaseNever()
	{
		MyDebug.Log( "PleaseNever" );
		PlayerPrefs.SetInt( Define.prefKeyPleaseNever, 1 );
		PlayerPrefs.Save();
	}
}
