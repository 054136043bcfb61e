using UnityEngine;

/// <summary>
/// The menu scene's choices that the game scene reads. The menu's own work is not in this project.
/// </summary>
public class MainMenu : MonoBehaviour
{
    // Zero-based level index.
    public static int CurrentLevel;
    // Enemies to shoot to complete the level.
    public static int CurrentEnemies;
    // Child index of GameManager.Guns.
    public static int CurrentGun;
    // 0 and 1 pick GameManager.sky.
    public static int CurrentTime;
}
