using UnityEngine;
using DG.Tweening;

using System;
using Kernel.HSM;
using Components;


namespace Contexts.Map
{
	public static class MapAnimations
	{
        /// <summary>
        /// Animates a copy so the source view is untouched. The copy is destroyed and onComplete
        /// runs only when the sequence ends.
        /// </summary>
        public static void MoveLevelPass(Transform passView, Transform targetView, Action onComplete = null)
		{
            var tempView = GameObject.Instantiate(passView.gameObject);
            tempView.name = "~Animated";
            tempView.SetActive(true);
            tempView.SetAsUIObject();
            tempView.transform.position = passView.position;

			var sequence = DOTween.Sequence();

			sequence.SetEase(Ease.Linear);

			sequence.OnComplete(() =>
			{
                GameObject.Destroy(tempView);
				onComplete?.Invoke();
			});

            var startPos = tempView.transform.position;
            tempView.transform.position += Vector3.down;

            tempView.transform.rotation = Quaternion.AngleAxis(33f, Vector3.forward);

            // These tweens are not part of the sequence. They run alongside the 1 second interval,
            // so the copy is upright before the 0.5s move that ends at 1.5s.
            tempView.transform.DOMove(startPos, 1f);
            tempView.transform.DORotateQuaternion(Quaternion.AngleAxis(0f, Vector3.forward), 1f);

			sequence.AppendInterval(1f);

            // The full run is 1.5 seconds, and the InBack ease makes the copy overshoot backwards
            // before it flies to the target.
            sequence.Append(tempView.transform.DOMove(targetView.position, 0.5f).SetEase(Ease.InBack));
        }
	}
}
