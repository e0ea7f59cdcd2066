using UnityEngine;

[System.Serializable]
public class RoleMovement
{
    public CombatRole roleOwner;
    public bool facingRight = true;
    //world units per second at 100% move speed.
    public float speed;

    public void InitMovement(CombatRole role, float s)
    {
        roleOwner = role;
        speed = s;
    }

    public void UpdateFacing(Vector2 faceDir, bool isCheckStatus = true)
    {
        if (faceDir.x == 0 || (isCheckStatus && !roleOwner.roleStatus.canTurnFace.curStatus))
        {
            return;
        }
        facingRight = faceDir.x > 0;
        Transform model = roleOwner.modelManager.transform;
        Vector3 scale = model.localScale;
        scale.x = Mathf.Abs(scale.x) * (facingRight ? 1 : -1);
        model.localScale = scale;
    }

    //moves within the active area of the zone; z follows y so lower roles are drawn in front.
    public void Move(Vector2 dir, float dt)
    {
        Vector3 pos = roleOwner.position + (Vector3)(dir * speed * roleOwner.roleAttr.moveSpeed.current / 100f * dt);
        SetPosition(pos);
    }

    public void SetPosition(Vector3 pos)
    {
        if (CombatFieldInfo.instance != null && CombatFieldInfo.instance.curZone != null && !CombatFieldInfo.instance.curZone.IsActiveAtPos(pos))
        {
            return;
        }
        pos.z = pos.y;
        roleOwner.transform.position = pos;
    }
}
