/*
 * Coroutine helpers that pass a 0-to-1 progress value to a callback over a duration, either every
 * frame or at a fixed interval, and that run an action after a delay or one frame later. The Start
 * and Delay methods hand these iterators to the given MonoBehaviour's StartCoroutine.
 */
using UnityEngine;
using System;
using System.Collections;

public static class LerpUtil
{
    public static IEnumerator Lerp(float duration, Action<float> action)
    {
        float time = 0;
        while (time < duration)
        {
            // Progress is elapsed time divided by duration. For example, 0.5 s into a 2 s lerp
            // gives 0.25. Inside the loop it stays below 1.
            float lerp = time / duration;

            action(lerp);

            time += Time.deltaTime;

            yield return null;
        }

        // The final call always passes exactly 1, so the end value is reached even when time
        // overshoots duration. If duration is 0 or less, the loop is skipped and only this call
        // runs.
        action(1.0f);
    }

    public static IEnumerator LerpInterval(float duration, float interval, Action<float> action)
    {
        float time = 0;
        WaitForSeconds ws = new WaitForSeconds(interval);

        while (time < duration)
        {
            float lerp = time / duration;

            action(lerp);

            // Time advances by the nominal interval rather than real elapsed time. For example,
            // duration 1 with interval 0.25 makes calls at 0, 0.25, 0.5 and 0.75, then the final
            // 1.
            time += interval;

            yield return ws;
        }
        action(1.0f);
    }

    public static void StartLerp(MonoBehaviour runner, float duration, Action<float> action)
    {
        runner.StartCoroutine(Lerp(duration, action));
    }

    public static void DelayStart(MonoBehaviour runner, float delay, Action action)
    {
        runner.StartCoroutine(_DelayStart(delay, action));
    }

    static IEnumerator _DelayStart(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);

        action();
    }

    public static void Delay1FrameStart(MonoBehaviour runner, Action action)
    {
        runner.StartCoroutine(_Delay1FrameStart(action));
    }

    static IEnumerator _Delay1FrameStart(Action action)
    {
        yield return null;

        action();
    }
}
