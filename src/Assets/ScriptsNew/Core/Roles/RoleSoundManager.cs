/*
 * Holds sound effect names for a role's hit and death.
 */
using UnityEngine;

public class RoleSoundManager : MonoBehaviour
{
    public string roleHitSFX;
    public string roleDieSFX;
}
