/*
 * Home screen view. Init sets the background to the current segment's icon and the level button to
 * the numbered level. The button raises LevelButtonClicked for the mediator.
 */
using System;
using Kernel.UI;
using Kernel.HSM;
using TMPro;
using UI.Forms;
using UI.Components;
using UnityEngine;
using Contexts.Home;
using UnityEngine.UI;

namespace UI.Forms
{
    [RequireComponent(typeof(FormHomeUIMediator))]
    public class FormHomeUI : Form
    {
        [SerializeField]
        private TMP_Text _levelButtonText;
        [SerializeField]
        private Image _backImage;

        public event Action LevelButtonClicked = delegate { };

        public void Init(string currentCity, int segmentIndex, int levelIndex)
        {
            // The path is built from the city and segment; for segment 2 it ends in
            // Segment_2/SegmentIcon, and the loaded Image's sprite is used.
            _backImage.sprite = Resources.Load<Image>($"PlainMap/{currentCity}/Segment_{segmentIndex}/SegmentIcon").sprite;
            // levelIndex is zero-based, so index 0 is formatted as level 1.
            _levelButtonText.text = string.Format(I2.Loc.ScriptLocalization.LEVEL_PATTERN, levelIndex + 1);
        }

        public void LevelButtonClickedExecute()
        {
            LevelButtonClicked();
        }
    }
}
