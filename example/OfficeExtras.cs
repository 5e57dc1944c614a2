using UnityEngine;

// The office level's tough guy (EnemySpawner's big enemy of the later waves): an enemy with more health and XP whose
// health shows on the HUD's enemy bar once the hero is on its floor (HealthBarAssignment).
public static partial class Scenes
{
    static GameObject ToughGuy(Transform prefabs)
    {
        GameObject guy = Object.Instantiate(Characters.Enemy, prefabs);
        guy.name = "ToughGuy";
        guy.GetComponent<Health>().maxHealth = 8f;
        Set(guy.GetComponent<Health>(), "_xpPoints", 30);
        guy.AddComponent<HealthBarAssignment>();
        return guy;
    }
}
