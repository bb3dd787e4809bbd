/*
 * Keeps the running score in a Text and flashes a fading "PERFECT!" banner carrying the
 * smooth-catch streak. The banner starts transparent, and each smooth report adds one point and
 * restarts the fade.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScoreEffect : MonoBehaviour
{
    [SerializeField] Text totalScore;
    [SerializeField] Text smoothText;

    int score = 0;
    public bool Showing { get; private set; }

    void Awake()
    {
        totalScore.text = "0";
        smoothText.text = "PERFECT!";
        var color = smoothText.color;
        color.a = 0;
        smoothText.color = color;
    }

    public void Show(int number, Vector3 world)
    {
        score += number;
        totalScore.text = score.ToString();
    }

    public void ShowSmooth(int continuousCount)
    {
        score += 1;
        totalScore.text = score.ToString();

        if (continuousCount == 1)
        {
            smoothText.text = "PERFECT!";
        }
        else
        {
            // A count of 3 reads "PERFECT!\n×3". A count of 0 still adds the point, but the check
            // below starts no fade, so the banner stays hidden.
            smoothText.text = string.Format("PERFECT!\n×{0}", continuousCount);
        }

        if (continuousCount >= 1)
        {
            StartCoroutine(Gradation(smoothText));
        }
    }

    IEnumerator Gradation(Text targetText)
    {
        Showing = true;

        Color color = targetText.color;
        yield return LerpUtil.Lerp(0.5f, t =>
        {
            // Cubic easing keeps the text visible longer: at t = 0.5 alpha is 1 - 0.125 = 0.875,
            // and it then drops quickly to 0.
            color.a = Mathf.Lerp(1f, 0f, t*t*t);
            targetText.color = color;
        });

        Showing = false;
    }
}
