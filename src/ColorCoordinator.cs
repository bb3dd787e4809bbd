using UnityEngine;

/// <summary>
/// Colours a stage: one of its entries paints the background, the bar colour tints the ground.
/// </summary>
public class ColorCoordinator : MonoBehaviour
{
    [SerializeField] Color[] backgroundColors;
    [SerializeField] SpriteRenderer ground;

    public int Length { get { return backgroundColors.Length; } }

    public void SetColors(int index, Color barColor)
    {
        Camera.main.backgroundColor = backgroundColors[index];
        ground.color = barColor;
    }
}
