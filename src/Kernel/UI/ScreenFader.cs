using System;

namespace Kernel.UI
{
    /// <summary>
    /// Covers and reveals the screen between scenes. Nothing is drawn here, so each fade is over
    /// at once and its callback runs before the call returns.
    /// </summary>
    public static class ScreenFader
    {
        /// <summary>
        /// Covers the screen, then calls onComplete.
        /// </summary>
        public static void FadeIn(Action onComplete)
        {
            onComplete?.Invoke();
        }

        /// <summary>
        /// Reveals the screen, then calls onComplete.
        /// </summary>
        public static void FadeOut(Action onComplete = null)
        {
            onComplete?.Invoke();
        }
    }
}
