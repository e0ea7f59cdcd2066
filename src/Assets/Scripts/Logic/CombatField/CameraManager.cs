/*
 * Moves the camera rig after a target role and keeps the view inside the current zone's camera
 * area. Awake registers the static instance and adds a CameraEffectControl wired to the bossFinish
 * child and the combat camera. Start then applies fov as the orthographic size.
 */
using UnityEngine;


public class CameraManager : MonoBehaviour {

    public static CameraManager instance;

    public CameraEffectControl effectControl;

    public Camera combatCamera;

    public CombatRole target;
    public float speed;
    public float fov;

    public Vector2 cameraSize;

	void Awake () {
        instance = this;
        effectControl = gameObject.AddComponent<CameraEffectControl>();

        effectControl.bossFinishGO = transform.FindChild("bossFinish").gameObject;
        effectControl.curCamera = combatCamera;
    }

    // Use this for initialization
    void Start () {
        SetCameraFOV(fov);
    }
	
	// Update is called once per frame
	void Update () {
        if (target != null && CombatFieldInfo.instance.curZone != null)
        {
            // Each frame the rig lerps toward a point 1.3 units ahead in the target's facing
            // direction and 0.75 units up. Afterwards pos.z is forced back to -10.
            Vector3 pos = Vector3.Lerp(transform.position, target.position + new Vector3(target.roleMovement.facingRight?1.3f:-1.3f , 0.75f, -10), speed * TimeManager.deltaTime);
            // cameraSize holds half extents, so each test compares a view edge with the area. When
            // the area is narrower than the view, the min side wins because the max test sits in
            // an else branch.
            if (pos.x - cameraSize.x < CombatFieldInfo.instance.curZone.zoneData.cameraArea.xMin)
            {
                pos.x = CombatFieldInfo.instance.curZone.zoneData.cameraArea.xMin + cameraSize.x;
            }
            else if (pos.x + cameraSize.x > CombatFieldInfo.instance.curZone.zoneData.cameraArea.xMax)
            {
                pos.x = CombatFieldInfo.instance.curZone.zoneData.cameraArea.xMax - cameraSize.x;
            }
            if (pos.y - cameraSize.y < CombatFieldInfo.instance.curZone.zoneData.cameraArea.yMin)
            {
                pos.y = CombatFieldInfo.instance.curZone.zoneData.cameraArea.yMin + cameraSize.y;
            }
            else if (pos.y + cameraSize.y > CombatFieldInfo.instance.curZone.zoneData.cameraArea.yMax)
            {
                pos.y = CombatFieldInfo.instance.curZone.zoneData.cameraArea.yMax - cameraSize.y;
            }
            pos.z = -10;
            transform.position = pos;
        }
    }

    public void SetCameraFOV(float f)
    {
        fov = f;
        combatCamera.orthographicSize = fov;
        // orthographicSize is half the view height, so this is half the width: 1920x1080 with fov
        // 4.8 gives about 8.53.
        float width = Screen.width * fov / Screen.height;
        cameraSize = new Vector2(width, fov);
    }
}
