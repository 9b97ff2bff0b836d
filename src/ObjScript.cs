/*
 * Makes a scene object react when the player's car drives into it. The trigger records the car's
 * heading, the next Update turns it into a push and a spin, and the object's tag picks the sound,
 * the particle effect and when the object is removed.
 */
using UnityEngine;

public class ObjScript : MonoBehaviour
{
	private MySound mySound;
	public bool StageSet;

	private bool attackForce;
	private Vector3 attackVec;
	private GameObject effect;

	void Start() {
		mySound = GameObject.Find("MySound").GetComponent<MySound>();
	}

	void Update() {
		// The push is applied once per hit. With heading (1, 0, 0) and StageSet false the force is
		// (80, 10, 0), and the same vector is used as torque.
		if (attackForce) {
			float powRate;
			if (StageSet) {
				powRate = 50f;
			} else {
				powRate = 80f;
			}
			GetComponent<Rigidbody>().AddForce(new Vector3(attackVec.x * powRate, 10f, attackVec.z * powRate), ForceMode.Impulse);
			GetComponent<Rigidbody>().AddTorque(new Vector3(attackVec.x * powRate, 10f, attackVec.z * powRate), ForceMode.Impulse);
			attackForce = false;
		}
		if (GetComponent<Rigidbody>() == null) {
			Rigidbody rb = gameObject.AddComponent<Rigidbody>();
			rb.mass = 1.0f;
			rb.angularDrag = 0.05f;
			rb.useGravity = true;
			rb.isKinematic = false;
		}
	}

	void OnTriggerEnter(Collider other) {
        // Reacts only to the collider tagged targetCar, which MainController2 gives to the
        // player's car.
        if(other.tag == "targetCar"){

            // 向き
            attackForce = true;
			attackVec = other.GetComponent<CarController>().carV;

            // SEとエフェクト
            if (gameObject.tag == "icePrefab") {
				// Ice and water hide the object at once and destroy it together with the effect
				// after the particle duration. Star keeps the object visible with the effect
				// attached and destroys both after 5 seconds.
				effect = Instantiate (Resources.Load ("FX/3D Ice Explosion 01 PS"), transform.position, transform.rotation) as GameObject;
				float duration = effect.GetComponent<ParticleSystem>().duration;
				mySound.playSEIce();
				Invoke ("effectRemove", duration);
				gameObject.SetActive (false);
			} else if (gameObject.tag == "starPrefab") {
				effect = Instantiate (Resources.Load ("FX/3D Stars Sphere 02 PS"), transform.position, transform.rotation) as GameObject;
				effect.transform.parent = transform;
				mySound.playSEStar();
				Invoke ("destroySelf", 5.0f);
			} else if (gameObject.tag == "waterPrefab") {
				effect = Instantiate (Resources.Load ("FX/3D Toon Splash 01 PS"), transform.position, transform.rotation) as GameObject;
				float duration = effect.GetComponent<ParticleSystem>().duration;
				mySound.playSEWater();
				Invoke ("effectRemove", duration);
				gameObject.SetActive (false);
			} else if (gameObject.tag == "firePrefab") {
				mySound.playSECollision();
				// The fire object only makes a collision sound at first and bursts 0.5 seconds
				// later in fire.
				Invoke ("fire", 0.5f);
			} else if (gameObject.tag == "fusen") {
				mySound.playSEFusen();
			} else {
				mySound.playSEDice();
			}
			if (!StageSet) {
				GameObject.Find("Effect").GetComponent<EffectStage1>().effectAttach (1);
			}
        }
	}

	private void fire() {
		effect = Instantiate (Resources.Load ("FX/Fire Puff Sharp 01 PS"), transform.position, transform.rotation) as GameObject;
		float duration = effect.GetComponent<ParticleSystem>().duration;
		mySound.playSEExplode();
		gameObject.SetActive (false);
		Invoke ("effectRemove", duration);
	}

	private void effectRemove() {
		Destroy (effect);
		Destroy (gameObject);
	}

	private void destroySelf() {
		Destroy (gameObject);
	}
}
