using System;
using TMPro;
using UnityEngine;

namespace UI.Components
{
    /// <summary>
    /// The HUD lives panel: the lives count and, while lives are not full, the time until the next
    /// life (mm:ss). Clicking it raises Clicked.
    /// </summary>
    public class UILivesPanel : MonoBehaviour
    {
        [SerializeField] private TMP_Text _livesText;
        [SerializeField] private TMP_Text _timerText;

        private bool _isFullLives;

        public event Action Clicked = () => { };

        public bool ShowTimer
        {
            set { _timerText.SetActive(value); }
        }

        /// <summary>
        /// Set before LivesCount; with full lives the timer is blank.
        /// </summary>
        public bool IsFullLives
        {
            set
            {
                _isFullLives = value;
                if (value)
                    _timerText.text = string.Empty;
            }
        }

        public int LivesCount
        {
            set { _livesText.text = value.ToString(); }
        }

        /// <summary>
        /// Seconds until the next life.
        /// </summary>
        public int RestoringTime
        {
            set
            {
                var span = TimeSpan.FromSeconds(value);
                _timerText.text = _isFullLives ? string.Empty : $"{span.Minutes:D2}:{span.Seconds:D2}";
            }
        }

        public void ClickedExecute()
        {
            Clicked();
        }
    }
}
