using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;

public class ADInit : MonoBehaviour {

    public string gameId;
    // Set this to true to enable Test Mode while developing your game.
    public bool enableTestMode = true;
    

    IEnumerator Start()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(gameId, enableTestMode);
        }

        // If ads are unsupported, Initialize is skipped and this loop keeps polling every frame.
        while (!Advertisement.isInitialized || !Advertisement.IsReady()) {
			yield return null;
        }

        Debug.Log("Advertise is ready!");
    }

 
}
