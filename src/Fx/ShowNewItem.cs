using System;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

namespace Fx
{
    /// <summary>
    /// The reveal of a newly unlocked station: a copy of its view grows in where the station
    /// stands, then the reveal completes.
    /// </summary>
    public class ShowNewItem : MonoBehaviour
    {
        [SerializeField] private Transform _container;
        [SerializeField] private float _duration = 1f;

        private Transform _view;

        public void Init(Transform view, Vector3 position, Quaternion rotation)
        {
            if (view == null)
                return;

            _view = Instantiate(view, _container);
            _view.position = position;
            _view.rotation = rotation;
        }

        public void Play(Action onComplete)
        {
            MasterAudio.PlaySound(Consts.Sounds.NewEquipment);
            var target = _view != null ? _view : transform;
            target.localScale = Vector3.zero;
            target.DOScale(Vector3.one, _duration).OnComplete(() => onComplete?.Invoke());
        }
    }
}
