/*
 * Draws a box in the bottom-right corner of the screen with frame rate, frame time in milliseconds
 * and the current time scale, all taken from a smoothed unscaled frame time.
 */
using UnityEngine;

namespace Components
{
    public class FPSDisplay : MonoBehaviour
    {
        float deltaTime = 0.0f;

        void Update()
        {
            // Exponential moving average: each frame moves the value 10% of the way toward the
            // latest unscaled delta.
            deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        }

        void OnGUI()
        {
            int w = Screen.width, h = Screen.height;
            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
            string text = string.Format("FPS: {0:0.}, {1:0.0}ms, Scale: {2:0.0}", fps, msec, Time.timeScale);
            GUI.Box(new Rect(w - 202,h - 23, 200, 21), text);
        }
    }
}
