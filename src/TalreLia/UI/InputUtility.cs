/*
 * Adds an EventSystem at run time so UI pointer events can be delivered in scenes that have none.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalreLia.UI
{
    public static class InputUtility
    {
        /// <summary>
        /// Does nothing when the scene already has an EventSystem.
        /// </summary>
        public static void CreateEventSystem(int dragThreshold)
        {
            if (Object.FindObjectOfType<EventSystem>() != null)
            {
                return;
            }

            var go = new GameObject("EventSystem");
            var eventSystem = go.AddComponent<EventSystem>();
            // Sets how many pixels a pointer must move before a press counts as a drag. With 10, a
            // 5-pixel wobble still counts as a click.
            eventSystem.pixelDragThreshold = dragThreshold;
        }
    }
}
