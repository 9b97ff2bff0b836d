using UnityEngine;

/// <summary>
/// Moves one car. Mode 1 is the player's car, driven along carV at the slider's speed; mode 2 is a
/// town car of Stage2, running round the street of belongingStage; any other mode stands still.
/// </summary>
public class CarController : MonoBehaviour
{
	MySound mySound;

	public int mode;
	/// <summary>
	/// The speed slider's value, 0 to 1.
	/// </summary>
	public float speed;
	public Vector3 carV;
	public int carType;
	public GameObject belongingStage;
	public int autoIdx;
	/// <summary>
	/// Points of the street, a closed loop; MainController2.genCar reads it before the car has run.
	/// </summary>
	public int streetLength = 110;
	/// <summary>
	/// True while the car touches a wall.
	/// </summary>
	public bool crashWall;

	/// <summary>
	/// World units a second at a speed of 1.
	/// </summary>
	float maxSpeed = 60f;
	float autoSpeed = 20f;
	/// <summary>
	/// Half the side of the square street, which lies inside the 306-unit stage.
	/// </summary>
	float streetHalf = 120f;
	bool onStreet;
	/// <summary>
	/// The town car's place, from its stage's position, so it moves with the stage.
	/// </summary>
	Vector3 streetPos;

	void Start () {
		mySound = GameObject.Find("MySound").GetComponent<MySound>();
		if (mode == 2) {
			streetPos = streetPoint(autoIdx);
			onStreet = true;
		}
	}

	void Update () {
		if (mode == 1) {
			onStreet = false;
			transform.position += carV * speed * maxSpeed * Time.deltaTime;
			if (carV.magnitude > 0) {
				transform.rotation = Quaternion.LookRotation(carV);
			}
		} else if (mode == 2) {
			Vector3 stagePos = belongingStage.transform.position;
			if (!onStreet) {
				streetPos = new Vector3(transform.position.x - stagePos.x, 0, transform.position.z - stagePos.z);
				onStreet = true;
			}
			Vector3 d = streetPoint(autoIdx) - streetPos;
			float step = autoSpeed * Time.deltaTime;
			if (d.magnitude <= step) {
				// Reached the point: on to the next one round the loop.
				streetPos += d;
				autoIdx = (autoIdx + 1) % streetLength;
			} else {
				streetPos += d.normalized * step;
				// Kept as the direction the car drives on when the player takes it over.
				carV = d.normalized;
				transform.rotation = Quaternion.LookRotation(d);
			}
			transform.position = new Vector3(stagePos.x + streetPos.x, transform.position.y, stagePos.z + streetPos.z);
		}
	}

	/// <summary>
	/// Point i of the street: streetLength points evenly round a square centred on the stage.
	/// </summary>
	Vector3 streetPoint(int i) {
		float t = 8f * streetHalf * i / streetLength;
		float side = Mathf.Floor(t / (2f * streetHalf));
		float u = t - side * 2f * streetHalf - streetHalf;
		if (side == 0) {
			return new Vector3(u, 0, -streetHalf);
		} else if (side == 1) {
			return new Vector3(streetHalf, 0, u);
		} else if (side == 2) {
			return new Vector3(-u, 0, streetHalf);
		}
		return new Vector3(-streetHalf, 0, -u);
	}

	/// <summary>
	/// The player tapped their own car.
	/// </summary>
	public void hitTarget() {
		mySound.playSECarHorn();
	}

	/// <summary>
	/// The player tapped this town car: it jumps and keeps to its street.
	/// </summary>
	public void attackFinger() {
		Rigidbody rb = GetComponent<Rigidbody>();
		rb.AddForce(new Vector3(0, rb.mass * 20f, 0), ForceMode.Impulse);
		mySound.playSECollision();
	}

	void OnTriggerEnter(Collider other) {
		if (other.tag == "wall") {
			crashWall = true;
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.tag == "wall") {
			crashWall = false;
		}
	}
}
