/*
 * Keeps this object 3 units ahead of the player in x, drags the ground body along under the
 * player, and fills a progress gauge with the share of the start-to-goal distance covered. It
 * stays still after the initial placement until GameStart caches the start, goal and ground
 * positions. GameOver freezes it, and GameClear eases the lead from 3 down to 0 over 1.5 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerTracer : MonoBehaviour
{
    [SerializeField] Player player;
    [SerializeField] Transform startPoint;
    [SerializeField] Image progressGauge;
    [SerializeField] BackgroundTracer backgroundTracer;
    [SerializeField] Rigidbody2D ground;

    float startPosX;
    float goalPosX;
    float distance;
    Vector3 groundPos;

    bool stopped = true;

    void Awake()
    {
        progressGauge.fillAmount = 0;

        AdjustPosition();
    }

    void Update()
    {
        if (stopped)
        {
            return;
        }

        AdjustPosition();

        // Only x follows the player; the ground keeps the y and z captured in GameStart.
        groundPos.x = player.transform.position.x;
        ground.transform.position = groundPos;

        // Start 0, goal 100, player at 25 gives 0.25; the value is not clamped.
        progressGauge.fillAmount = (player.transform.position.x - startPosX) / distance;
    }

    void AdjustPosition()
    {
        Vector3 pos = transform.position;
        pos.x = player.transform.position.x + 3f;
        transform.position = pos;

        backgroundTracer.AdjustPosition();
    }

    internal void GameStart()
    {
        stopped = false;
        startPosX = startPoint.transform.position.x;
        goalPosX = Singletons.Instance.Goal.transform.position.x;
        distance = goalPosX - startPoint.position.x;
        groundPos = ground.transform.position;
    }

    internal void GameOver()
    {
        stopped = true;
    }

    internal void GameClear()
    {
        stopped = true;

        StartCoroutine(_GameClear());
    }

    IEnumerator _GameClear()
    {
        Vector3 pos = transform.position;
        yield return LerpUtil.Lerp(1.5f, t =>
        {
            var dx = Mathf.Lerp(3f, 0f, t);
            pos.x = player.transform.position.x + dx;
            transform.position = pos;

            backgroundTracer.AdjustPosition();
        });
    }
}
