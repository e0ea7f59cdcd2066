/*
 * Spawns a sound prefab from Resources, plays it once and destroys it when the clip ends. If the
 * prefab has no AudioSource, one is added with the clip loaded from the same path. Nothing spawns
 * when SFX are off.
 */
using UnityEngine;

public class SoundCue {
	public static void PlayPrefabAndDestroy(string path){
		if(!Config.IsSFX){
			return;
		}
		GameObject soundObj = (GameObject)Object.Instantiate(Resources.Load(path, typeof(GameObject)));
		AudioSource source = soundObj.GetComponent<AudioSource>();
		if(source == null){
			source = soundObj.AddComponent<AudioSource>();
			source.clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
		}
		source.Play();
		Object.Destroy(soundObj, source.clip != null ? source.clip.length : 0f);
	}
}
