/*
 * Controls the goal platform. Its two support colliders stay off until something first hits the
 * goal, and Failed turns them off for good. Excellent recolours the goal sprites and reports the
 * Excellent result.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    [SerializeField] BoxCollider2D support1;
    [SerializeField] BoxCollider2D support2;
    bool isFailed = false;

    /// <summary>
    /// Time before which another player hit is ignored; each accepted hit pushes it 0.1 seconds
    /// ahead.
    /// </summary>
    float nextVibrateTime = 0;

    private void Awake()
    {
        support1.enabled = false;
        support2.enabled = false;
    }

    public void Failed()
    {
        isFailed = true;

        support1.enabled = false;
        support2.enabled = false;
    }

    internal void Excellent()
    {
        var srs = GetComponentsInChildren<SpriteRenderer>();
        // Sprites named with Bar are left alone, those named with Rect turn orange, and the rest
        // turn yellow.
        foreach (var sr in srs)
            if (!sr.name.StartsWith("Bar"))
                if (sr.name.StartsWith("Rect"))
                    sr.color = new Color32(255, 121, 59, 255);
                else
                    sr.color = new Color32(255, 208, 0, 255);

        ExcellentResult.Instance.ShowExcellent();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // After Failed, collisions no longer turn the supports on.
        if (isFailed) return;

        support1.enabled = true;
        support2.enabled = true;
        
        Player p = collision.gameObject.GetComponent<Player>();
        // Only a player that is not goal-jumping counts, and at most once every 0.1 seconds.
        if (p && !p.IsGoalJumping && Time.time > nextVibrateTime)
        {
            nextVibrateTime = Time.time + 0.1f;
            
        }
    }
}
