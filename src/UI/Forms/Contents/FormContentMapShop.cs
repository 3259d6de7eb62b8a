/*
 * View for a map shop dialog: Init sets the shop image and description and shows the play button
 * only when isOpened is true. PlayButtonExecute raises PlayButtonClicked null-conditionally, since
 * the event has no default handler.
 */
using System;
using Data;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace UI.Forms.Contents
{
    [RequireComponent(typeof(FormContentMapShopMediator))]
    public class FormContentMapShop : FormContent
    {
        [SerializeField] private Image _shopImage = null;
        [SerializeField] private TMP_Text _shopDescText = null;
        [SerializeField] private Button _playLevelButton = null;

        public event Action PlayButtonClicked;

        public void Init(Sprite icon, string desc, bool isOpened)
        {
            _shopImage.sprite = icon;
            _shopDescText.text = desc;
            _playLevelButton.SetActive(isOpened);
        }

        public void PlayButtonExecute()
        {
            PlayButtonClicked?.Invoke();
        }
    }
}
