/*
 * A floor switch that, when a car enters it, sinks and darkens its cylinder, spawns a particle
 * effect above itself and plays a matching sound. Each press takes the next effect in effectArr.
 * After three times the effect's duration, effectRemove destroys the effect and re-arms the
 * switch.
 */
using UnityEngine;

public class btnPrefabScript : MonoBehaviour
{
	MySound mySound;
	
	int btnPosNumber;
	GameObject Cylinder;
	Material mat;
	Color colorOff = new Color( 191f/255, 0f/255, 11f/255 );
	Color colorOn = new Color( 91f/255, 0f/255, 11f/255 );
	GameObject effect;
	string[] effectArr = new string[]{ "FX/3D Dirt Cone 01 PS", "FX/3D Ice Cone 02 PS", "FX/3D Leaves Cone 01 PS" };
	
	void Start ()
	{
		mySound = GameObject.Find( "MySound" ).GetComponent<MySound>();
		Cylinder = this.transform.FindChild( "Cylinder" ).gameObject;
		mat = Cylinder.GetComponent<Renderer>().material;
		
		btnReset();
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
			// Wraps the index: presses 1, 2, 3 and 4 use entries 0, 1, 2 and 0, paired with the
			// dirt, ice and leaf sounds below.
			if( btnPosNumber >= effectArr.Length )
			{
				btnPosNumber = 0;
			}
			effect = Instantiate( Resources.Load( effectArr[btnPosNumber] ) ) as GameObject;
			effect.transform.parent = this.transform;
			effect.transform.localPosition = new Vector3( 0, 3, 0 );
			effect.transform.rotation = Quaternion.Euler( -90, 0, 0 );
			
			if( btnPosNumber == 0 )
			{
				mySound.playSEFloorDirt();
			}else if(  btnPosNumber == 1 )
			{
				mySound.playSEFloorIce();
			}else{
				mySound.playSEFloorLeaf();
			}
			// The collider stays off until this delay ends, so the switch cannot fire again while
			// the effect is playing.
			float time = effect.GetComponent<ParticleSystem>().duration * 3;
			Invoke( "effectRemove", time );
			mat.SetColor( "_Color", colorOn );
			btnPosNumber++;
		}
	}
	
	void effectRemove()
	{
		btnReset();
		Destroy( effect );
	}
}
