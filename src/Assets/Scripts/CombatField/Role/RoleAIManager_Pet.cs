using UnityEngine;

//the AI of a pet of the player; disposed when the run is reset, it stops where it stands.
[System.Serializable]
public class RoleAIManager_Pet : RoleAIManager
{
    public void DiposePetAI()
    {
        isAIWorking = false;
        CleanTarget();
        roleOwner.OnUpdateMoveDir(Vector2.zero);
    }
}
