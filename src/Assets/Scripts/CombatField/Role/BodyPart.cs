using UnityEngine;

//a box of a body (its hit box or its size) in world space, from the transform it sits on.
public class BodyPart : MonoBehaviour
{
    //the object the body belongs to.
    public Transform rootTrans;
    public Dest.Math.Box2 bodyBox;

    public void ResetBodyBox()
    {
        bodyBox = MathLibUtils.CreateBox2(transform);
    }

    //after a move or a turn: the box follows the transform, sized by its scale in the world.
    public void ReCalculateBox()
    {
        bodyBox = MathLibUtils.CreateBox2(transform);
        Vector3 scale = MathLibUtils.GetTransformWorldScale(transform);
        bodyBox.Extents = new Vector2(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
    }
}
