// Stand-ins for the gameplay scripts that src/ calls into (player, mouse look, zombie registry);
// the real ones are not in src/. They hold the values that the game's menus read and set.
using UnityEngine;
using UnityEngine.UI;

public class FPSPlayer : MonoBehaviour
{
    public float hitPoints = 100f;
    public float maximumHitPoints = 100f;
    public Slider PlayerHealthSlider;

    public void HealPlayer(float healAmt, bool isHitPoints)
    {
        hitPoints = System.Math.Min(hitPoints + healAmt, maximumHitPoints);
    }
}

public class SmoothMouseLook : MonoBehaviour
{
    public float sensitivity = 4f;
}

/// <summary>count: the zombies killed so far.</summary>
public class NPCRegistry : MonoBehaviour
{
    public int count;
}
