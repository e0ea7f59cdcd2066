/// <summary>
/// Holds one active buff on a role: its static record, its stack count and the game time it
/// expires.
/// </summary>
[System.Serializable]
public class RoleBuffItem
{
    public StaticData_BuffItem buffData;
    public int currentStack;
    public float endTime;
}
