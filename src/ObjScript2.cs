/*
 * Knocks a scenery object around when a car hits it and puts it back later. OnTriggerEnter or
 * attackFinger sets crash, a one-shot force flag and a direction. The next Update turns that flag
 * into a single impulse of force and torque, then times the crash. After more than 5 seconds of
 * crash time the object returns to its starting local position and rotation and its Rigidbody is
 * removed. The hit effect and sound are chosen by the GameObject's name.
 */
using UnityEngine;

public class ObjScript2 : MonoBehaviour
{
	MySound mySound;
	Vector3 startPos;
	Quaternion startRot;
	
	/// <summary>
	/// Blocks new trigger hits until the 5-second reset clears it.
	/// </summary>
	bool crash = false;
	
	float time;
	bool attackForce = false;
	bool attackForce2 = false;
	Vector3 attackVec = new Vector3( 0f, 0f, 0f );
	GameObject effect;
	
	void Start ()
	{
		mySound = GameObject.Find( "MySound" ).GetComponent<MySound>();
		startPos = this.transform.localPosition;
		startRot = this.transform.rotation;
		time = 0f;
	}
	
	void Update ()
	{
		if( crash )
		{
			time += Time.deltaTime;
			if( attackForce )
			{
				// Only x and z are scaled, so the push stays horizontal: a carV of (0.5, 0, -1)
				// gives a force of (10, 0, -20). Clearing the flag makes the impulse land only
				// once.
				this.GetComponent<Rigidbody>().AddForce( new Vector3( attackVec.x * 20, 0, attackVec.z * 20 ), ForceMode.Impulse );
				this.GetComponent<Rigidbody>().AddTorque( new Vector3( attackVec.x * 20, 0, attackVec.z * 20 ), ForceMode.Impulse );
				attackForce = false;
			}
			if( attackForce2 )
			{
				this.GetComponent<Rigidbody>().AddForce( new Vector3( attackVec.x * 100, 0, attackVec.z * 100 ), ForceMode.Impulse );
				this.GetComponent<Rigidbody>().AddTorque( new Vector3( attackVec.x * 100, 0, attackVec.z * 100 ), ForceMode.Impulse );
				attackForce2 = false;
			}
		}
		
		if( time > 5f )
		{
			time = 0f;
			this.transform.localPosition = startPos;
			this.transform.rotation = startRot;
			Destroy( this.GetComponent<Rigidbody>() );
			crash = false;
		}
		else
		{
			// This runs on every frame where the timer is at or below 5 s, including frames where
			// no crash is happening, so a Rigidbody removed by the reset is created again on a
			// later frame.
			if( this.GetComponent<Rigidbody>() == null )
			{
				this.gameObject.AddComponent<Rigidbody>();
				this.GetComponent<Rigidbody>().mass = 1;
				this.GetComponent<Rigidbody>().angularDrag = 0.05f;
				this.GetComponent<Rigidbody>().useGravity = true;
				this.GetComponent<Rigidbody>().isKinematic = false;
			}
		}
	}
	
	public void attackFinger()
	{
		attackForce2 = true;
		// A fixed diagonal direction, used with the stronger 100 scale in Update.
		attackVec = new Vector3( 1, 0, 1 );
		crash = true;
	}
	
	void OnTriggerEnter( Collider other )
	{
		if( crash )
		{
			return;
		}
		
		if( other.tag == "targetCar" )
		{
			if( this.GetComponent<Rigidbody>() == null )
			{
				this.gameObject.AddComponent<Rigidbody>();
				this.GetComponent<Rigidbody>().mass = 1;
				this.GetComponent<Rigidbody>().angularDrag = 0.05f;
				this.GetComponent<Rigidbody>().useGravity = true;
				this.GetComponent<Rigidbody>().isKinematic = false;
			}
			
			attackForce = true;
			
			attackVec = other.GetComponent<CarController>().carV;
			
			crash = true;
			
			if( this.gameObject.name == "BigTree01" || this.gameObject.name == "BigTree02" || this.gameObject.name == "PineTree01" || this.gameObject.name == "Tree02" )
			{
				effect = Instantiate( Resources.Load("FX/3D Leaves Explosion 01 PS"), this.transform.position, this.transform.rotation ) as GameObject;
				float duration = effect.GetComponent<ParticleSystem>().duration;
				// The effect is destroyed after one particle system duration; the effect field
				// holds only the latest instance.
				Invoke( "effectRemove", duration );
				
				mySound.playSETree();
			}
			else if( this.gameObject.name == "Rock01" || this.gameObject.name == "Rock02" || this.gameObject.name == "Rock03" || this.gameObject.name == "Rock04" || this.gameObject.name == "Rock05" || this.gameObject.name == "Rock06" || this.gameObject.name == "Rock07" || this.gameObject.name == "Rock08" )
			{
				effect = Instantiate( Resources.Load("FX/Smoke Puff Sharp PS"), this.transform.position, this.transform.rotation ) as GameObject;
				float duration = effect.GetComponent<ParticleSystem>().duration;
				Invoke( "effectRemove", duration );
				
				mySound.playSERock();
			}
			else if( this.gameObject.name == "BarrelOpen" )
			{
				mySound.playSEBarrel();
			}
			else if( this.gameObject.name == "WoodenFence" )
			{
				mySound.playSEFence();
			}
			else if( this.gameObject.name == "BigHouse" || this.gameObject.name == "House" )
			{
				mySound.playSEHouse();
			}
		}
	}
	
	void effectRemove()
	{
		Destroy( effect );
	}
}
