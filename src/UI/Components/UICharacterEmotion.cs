/*
 * Shows short-lived emoji icons around a character, according to an emotion computed from order
 * progress. ShowEmotion picks the emotion and the icons. AddSmile clones each icon into a
 * container and runs a delayed pop-and-pulse sequence that destroys the clone at its end.
 * OnDisable kills those sequences and clears the containers.
 */
using Contexts.Game;
using DG.Tweening;
using Lean.Pool;
using UnityEngine;

namespace UI.Components
{
    using UI.Behaviours;

    public class UICharacterEmotion : UIBehaviourElement
    {
        [SerializeField]
        private Transform _leftContainer;
        [SerializeField]
        private Transform _topContainer;
        [SerializeField]
        private Transform _rightContainer;

        [Space]
        [SerializeField]
        private Transform[] _goodSmiles;
        [SerializeField]
        private Transform[] _badSmiles;

        /// <summary>
        /// Shared tag for every smile sequence, so OnDisable can kill them all together.
        /// </summary>
        private object _localTweenTarget = new object();

        protected void OnDisable()
        {
            // Killing the sequences means their destroy callbacks never run, so ClearSmiles
            // removes the leftover clones.
            DOTween.Kill(_localTweenTarget);
            
            ClearSmiles();
        }
        
        public void ShowEmotion(float progress)
        {
            var emotion = GameUtility.GetCharacterEmotion(progress);
            
            switch (emotion)
            {
                case Types.Emotion.Happy:
                    
                    // Happy takes three good icons and places one each on the left, the top and
                    // the right.
                    var happyEmotions = _goodSmiles.GetRandoms(3);

                    for (int i = 0; i < 3; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                AddSmile(happyEmotions[i], _leftContainer, 0.75f);
                                break;
                            case 1:
                                AddSmile(happyEmotions[i], _topContainer, 0.75f);
                                break;
                            case 2:
                                AddSmile(happyEmotions[i], _rightContainer, 0.75f);
                                break;
                        }
                    }
                    break;
                
                // Bad and Good each show a single icon of their kind on the right.
                case Types.Emotion.Bad:
                    AddSmile(_badSmiles.GetRandom(), _rightContainer, 0.75f);
                    break;

                case Types.Emotion.Good:
                    
                    AddSmile(_goodSmiles.GetRandom(), _rightContainer, 0.75f);
                    break;
                
                // Angry shows a bad icon with no delay. Emotion values without a case here show
                // nothing.
                case Types.Emotion.Angry:
                    AddSmile(_badSmiles.GetRandom(), _rightContainer, 0.0f);
                    break;
            }
        }
        
        private void AddSmile(Transform prefab, Transform container, float delay)
        {
            var smile = Instantiate(prefab);
            
            smile.SetParent(container, false);
            smile.localScale = Vector3.zero;

            // Timeline: a 0.75 s delay, a pop from 0 to full scale in 0.2 s, a swell to 1.2 and
            // back in 1 s (two 0.5 s yoyo loops), then the destroy, about 1.95 s after the call.
            var seq = DOTween.Sequence().SetTarget(_localTweenTarget).SetDelay(delay);
            
            seq.Append(smile.DOScale(Vector3.one, 0.2f));
            
            seq.Append(smile.DOScale(1.2f, .5f).SetLoops(2, LoopType.Yoyo));

            seq.AppendCallback(() =>
            {
                Destroy(smile.gameObject);
            });
        }
        
        private void ClearSmiles()
        {
            _leftContainer.DestroyChildren();
            _rightContainer.DestroyChildren();
            _topContainer.DestroyChildren();
        }
    }
}
