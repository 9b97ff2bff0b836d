/*
 * Plays all of the game's audio through three AudioSources it adds to itself. One plays looping
 * music, one plays overlapping one-shot effects, and one plays the looping engine sound. The
 * object is kept across scene loads, and other scripts find it by the name MySound. The music and
 * effect switches are loaded from PlayerPrefs at start and saved on every change. Each method that
 * starts a sound checks its switch first; the stop methods do not.
 */
using UnityEngine;

/*
   ゲームの音周りの処理を管理
*/

public class MySound : MonoBehaviour
{
	/// <summary>
	/// Both keys store 1 for on and 0 for off; a missing key reads as 1, so sound starts enabled.
	/// </summary>
	public const string prefKeyBGM = "prefKeyBGM";
	public const string prefKeySE = "prefKeySE";

	private AudioSource audioSource;
	private AudioSource seSource;
	private AudioSource seRunSource;
	
	/*** 各Listが鳴っているかどうか ***/
	public bool bgmPlay;
	public bool sePlay;
	
	/*** 各BGM追加 ***/
	public AudioClip bgmTitle;
	public AudioClip bgm1;
	public AudioClip bgm2;
	
	/*** 各btnとイベント追加 ***/
	public AudioClip se_btn_common;
	
	public AudioClip se_collision;
	
	public AudioClip se_btn_speeddown;
	public AudioClip se_btn_speedup;

	public AudioClip se_ice;
	public AudioClip se_water;
	public AudioClip se_explode;
	public AudioClip se_star;
	public AudioClip se_switch;

	public AudioClip se_floor_ice;
	public AudioClip se_floor_leaf;
	public AudioClip se_floor_dirt;
	public AudioClip se_fusen;
	public AudioClip se_dice;
	public AudioClip se_barrel;
	public AudioClip se_tree;
	public AudioClip se_fence;
	public AudioClip se_house;
	public AudioClip se_rock;

	public AudioClip se_car_fire;
	public AudioClip se_car_police;
	public AudioClip se_car_rescue;
	public AudioClip se_car_horn;
	public AudioClip se_car_run;
	public AudioClip se_car_run2;

	void Awake(){
		// シーン切り替えでこのオブジェクトを削除しない
		DontDestroyOnLoad(this);
		// Separate sources let stopSE cut effects without touching the music or the engine loop.
		audioSource = gameObject.AddComponent<AudioSource>();
		seSource = gameObject.AddComponent<AudioSource> ();
		seRunSource = gameObject.AddComponent<AudioSource> ();

		// 音のオンオフ情報を読み込む
		bgmPlay = PlayerPrefs.GetInt (prefKeyBGM, 1) > 0;
		sePlay = PlayerPrefs.GetInt (prefKeySE, 1) > 0;
	}

	/***** BGM *****/
	// setting scene BGM
	public void setIsPlayBGM(bool setValue) {
		// Saved at once so the choice holds on the next launch; this alone does not start or stop
		// music, which is why toggleBGM follows it with playBGM2.
		bgmPlay = setValue;
		if (bgmPlay) {
			PlayerPrefs.SetInt(prefKeyBGM, 1);
			PlayerPrefs.Save();
		} else {
			PlayerPrefs.SetInt(prefKeyBGM, 0);
			PlayerPrefs.Save();
		}
	}
	
	// setting scene SE
	public void setIsPlaySE(bool setValue) {
		sePlay = setValue;
		if (sePlay) {
			PlayerPrefs.SetInt(prefKeySE, 1);
			PlayerPrefs.Save();
		} else {
			PlayerPrefs.SetInt(prefKeySE, 0);
			PlayerPrefs.Save();
		}
	}

	public void playBGMTitle() {
		// Stops whatever is playing first, so with music switched off the call leaves silence.
		if (audioSource.isPlaying) {
			audioSource.Stop();
		}
		if (bgmPlay) {
			audioSource.clip = bgmTitle;
			audioSource.loop = true;
			audioSource.Play();
		}
	}
	public void playBGM1() {
		if (audioSource.isPlaying) {
			audioSource.Stop();
		}
		if (bgmPlay) {
			audioSource.clip = bgm1;
			audioSource.loop = true;
			audioSource.Play();
		}
	}
	
	public void playBGM2() {
		if (audioSource.isPlaying) {
			audioSource.Stop();
		}
		if (bgmPlay) {
			audioSource.clip = bgm2;
			audioSource.loop = true;
			audioSource.Play();
		}
	}

	public void stopBGM() {
		audioSource.Stop ();
	}
	
	/***** SE *****/
	// btn up effect
	public void playSEBtnCommon() {
		if (sePlay) {
			// PlayOneShot lets several effects overlap on one source, and stopSE cuts all of them
			// together.
			seSource.PlayOneShot(se_btn_common);
		}
	}

	// btn up effect
	public void playSEBtnSpeedUp() {
		if (sePlay) {
			seSource.PlayOneShot(se_btn_speedup);
		}
	}

	// btn up effect
	public void playSEBtnSpeedDown() {
		if (sePlay) {
			seSource.PlayOneShot(se_btn_speeddown);
		}
	}

	// car collision
	public void playSECollision() {
		if (sePlay) {
			seSource.PlayOneShot(se_collision);
		}
	}

	// ice effect
	public void playSEIce() {
		if (sePlay) {
			seSource.PlayOneShot(se_ice);
		}
	}
	public void playSEWater() {
		if (sePlay) {
			seSource.PlayOneShot(se_water);
		}
	}
	public void playSEExplode() {
		if (sePlay) {
			seSource.PlayOneShot(se_explode);
		}
	}
	public void playSEStar() {
		if (sePlay) {
			seSource.PlayOneShot(se_star);
		}
	}
	public void playSESwitch() {
		if (sePlay) {
			seSource.PlayOneShot(se_switch);
		}
	}
	public void playSEFloorIce() {
		if (sePlay) {
			seSource.PlayOneShot(se_floor_ice);
		}
	}
	public void playSEFloorLeaf() {
		if (sePlay) {
			seSource.PlayOneShot(se_floor_leaf);
		}
	}
	public void playSEFloorDirt() {
		if (sePlay) {
			seSource.PlayOneShot(se_floor_dirt);
		}
	}
	public void playSEFusen() {
		if (sePlay) {
			seSource.PlayOneShot(se_fusen);
		}
	}
	public void playSEDice() {
		if (sePlay) {
			seSource.PlayOneShot(se_dice);
		}
	}
	public void playSEBarrel() {
		if (sePlay) {
			seSource.PlayOneShot(se_barrel);
		}
	}
	public void playSETree() {
		if (sePlay) {
			seSource.PlayOneShot(se_tree);
		}
	}
	public void playSEFence() {
		if (sePlay) {
			seSource.PlayOneShot(se_fence);
		}
	}
	public void playSEHouse() {
		if (sePlay) {
			seSource.PlayOneShot(se_house);
		}
	}
	public void playSERock() {
		if (sePlay) {
			seSource.PlayOneShot(se_rock);
		}
	}

	// car effect
	public void playSECarFire() {
		if (sePlay) {
			seSource.PlayOneShot(se_car_fire);
		}
	}
	public void playSECarPolice() {
		if (sePlay) {
			seSource.PlayOneShot(se_car_police);
		}
	}
	public void playSECarRescue() {
		if (sePlay) {
			seSource.PlayOneShot(se_car_rescue);
		}
	}
	public void playSECarHorn() {
		if (sePlay) {
			seSource.PlayOneShot(se_car_horn);
		}
	}
	public void stopSE() {
		seSource.Stop ();
	}
	public void playSERun(float pitch) {
		// Pitch 0 means the car has stopped, so the loop ends.
		if (pitch == 0f) {	// 車が止まっている場合は停止させる
			if (seRunSource.isPlaying) {
				seRunSource.Stop ();
			}
		} else {
			// While the loop is playing only its pitch changes, so it does not restart, even with
			// effects switched off; starting it from silence needs sePlay.
			if (seRunSource.isPlaying) {	// 車が走っている場合はピッチだけ変える
				seRunSource.pitch = pitch;
			} else { // 車が止まっている状態で音が短い時は、ピッチを変えて再生
				if (sePlay) {
					seRunSource.pitch = pitch;
					seRunSource.Play();
				}
			}
		}
	}
	public void stopSERun() {
		seRunSource.Stop ();
	}
	/// <summary>
	/// Type 0 picks se_car_run and any other value se_car_run2; the source is set to loop, but
	/// playback starts only through playSERun.
	/// </summary>
	public void changeSERun(int type) {
		if (type == 0) {
			seRunSource.clip = se_car_run;
		} else {
			seRunSource.clip = se_car_run2;
		}
		seRunSource.loop = true;
	}
}
