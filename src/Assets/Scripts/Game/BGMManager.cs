/*
 * Plays one looping music track that outlives scene loads and is muted whenever music is off in
 * Config. FadeBGM sets a target volume and a rate so Update reaches it in the given unscaled time;
 * a time of zero or less jumps at once.
 */
using UnityEngine;

public class BGMManager : MonoBehaviour {
	public static BGMManager instance;

	public AudioSource bgmSource;

	float targetVolume = 1f;
	float fadeSpeed;

	void Awake(){
		instance = this;
		DontDestroyOnLoad(gameObject);
		bgmSource.loop = true;
	}

	void Update(){
		bgmSource.mute = !Config.IsMusic;
		bgmSource.volume = Mathf.MoveTowards(bgmSource.volume, targetVolume, fadeSpeed * Time.unscaledDeltaTime);
	}

	public void StartBGM(string path){
		bgmSource.clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
		bgmSource.mute = !Config.IsMusic;
		bgmSource.Play();
	}

	public void StopBGM(){
		bgmSource.Stop();
	}

	public void FadeBGM(float target, float time){
		targetVolume = target;
		fadeSpeed = time > 0 ? Mathf.Abs(target - bgmSource.volume) / time : float.MaxValue;
	}
}
