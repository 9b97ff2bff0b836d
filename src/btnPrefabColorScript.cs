/*
 * A floor switch that flips a colour scheme when a car drives onto it. A hit plays a sound, sinks
 * the cylinder, darkens it and disables the collider. colorChange swaps the wall and floor
 * materials between two palettes and schedules btnReset one second later to re-arm the switch.
 */
using UnityEngine;

public class btnPrefabColorScript : MonoBehaviour
{
	MySound mySound;
	bool colorSwitch;
	
	GameObject Cylinder;
	Material mat;
	public Material wallMat;
	public Material floor1Mat;
	public Material floor2Mat;
	Color colorOff = new Color( 44f/255, 80f/255, 186f/255 );
	Color colorOn = new Color( 23f/255, 43f/255, 99f/255 );
	Color wallPColorOff = new Color( 255f/255, 69f/255, 157f/255 );
	Color wallPColorOn = new Color( 255f/255, 211f/255, 0f/255 );
	Color floor1Off = new Color( 37f/255, 69f/255, 186f/255 );
	Color floor1On = new Color( 43f/255, 148f/255, 13f/255 );
	Color floor2Off = new Color( 19f/255, 144f/255, 176f/255 );
	Color floor2On = new Color( 65f/255, 172f/255, 44f/255 );
	
	void Start ()
	{
		mySound = GameObject.Find( "MySound" ).GetComponent<MySound>();
		Cylinder = this.transform.FindChild( "Cylinder" ).gameObject;
		mat = Cylinder.GetComponent<Renderer>().material;
		
		btnReset();
		// Start calls colorChange once, so colorSwitch starts as true and the On palette is
		// applied at load.
		colorChange();
	}

	void btnReset()
	{
		this.gameObject.GetComponent<Collider>().enabled = true;
		mat.SetColor( "_Color", colorOff );
		Cylinder.transform.localPosition = new Vector3( 0, 0, 0 );
	}
	
	void OnTriggerEnter( Collider other )
	{
		if( other.tag == "targetCar" )
		{
			mySound.playSESwitch();
			this.gameObject.GetComponent<Collider>().enabled = false;
			Cylinder.transform.localPosition = new Vector3( 0, -3.8f, 0 );
			mat.SetColor( "_Color", colorOn );
			colorChange();
		}
	}
	
	void colorChange()
	{
		colorSwitch = !colorSwitch;
		
		if( colorSwitch )
		{
			// The referenced materials themselves are changed, so every renderer using them
			// changes colour too.
			wallMat.SetColor( "_Color", wallPColorOn );
			floor1Mat.SetColor( "_Color", floor1On );
			floor2Mat.SetColor( "_Color", floor2On );
		} else {
			wallMat.SetColor( "_Color", wallPColorOff );
			floor1Mat.SetColor( "_Color", floor1Off );
			floor2Mat.SetColor( "_Color", floor2Off );
		}
		Invoke( "btnReset", 1 );
	}
}
