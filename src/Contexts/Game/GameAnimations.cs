/*
 * Static DOTween and Spine helpers that animate gameplay feedback. Some fly a clone of an item to
 * an order icon or to the trash, some collapse a fulfilled order icon into a "Done" mark, and some
 * pulse transforms. Others play production and product-appearing Spine clips timed to an upgrade's
 * WorkTime, recolouring the skeleton slots for the product's chosen skin. The clones and the
 * instantiated prefabs destroy themselves when their tween or Spine track completes. Resource
 * paths are built from the injected game instance's city and segment together with skin data from
 * the skins service.
 */
using Contexts.Game.Components;
using Data;
using DG.Tweening;
using DG.Tweening.Core;
using Kernel.ServiceLocator;
using Managers;
using Services.Data;
using Services.GameCore;
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using Utilities;

namespace Contexts.Game
{
    public class GameAnimations
    {
        [StaticInject]
        private static IGameInstance _gameInstance;

        [StaticInject]
        private static ISkinsService _skinsService;

        public static void ItemToOrder(Transform itemView, Transform orderIcon)
        {
            var seq = DOTween.Sequence().SetEase(Ease.Linear);

            // A clone is animated so that the original view is never moved. Sorting order 10 draws
            // the clone above the other sprites while it flies.
            var go = UnityEngine.Object.Instantiate(itemView.gameObject);
            go.AddComponent<SortingGroup>().sortingOrder = 10;
            go.SetAsUIObject();
            go.name = "~Animated";
            go.transform.position = itemView.position;

            foreach (var item in go.GetComponentsInChildren<SpriteRenderer>())
            {
                // The fade starts at 0.4s and lasts 0.1s, so the clone disappears just as the 0.5s
                // move ends. This tween runs outside the sequence.
                item.DOFade(0, 0.1f).SetDelay(0.4f);
            }

            // Without a "Container" child the clone keeps its own scale; with one, it shrinks or
            // grows to match the icon over the flight.
            var icon = orderIcon.FindDeepChild("Container");

            if (icon != null)
            {
                go.transform.DOScale(icon.localScale, 0.5f);
            }

            seq.Append(go.transform.DOMove(orderIcon.position, 0.5f));
            seq.OnComplete(() =>
            {
                // A Unity object that has already been destroyed compares equal to null, so this
                // check avoids destroying it twice.
                if (go != null)
                {
                    Object.Destroy(go.gameObject);
                }
            });

            // The icon collapse starts at the same moment as the flight, not after it arrives.
            RemoveOrderIcon(orderIcon);
        }

        public static void ItemToTrash(Transform itemView, Transform trashView)
        {
            var seq = DOTween.Sequence().SetEase(Ease.Linear);

            var go = UnityEngine.Object.Instantiate(itemView.gameObject);
            go.AddComponent<SortingGroup>().sortingOrder = 10;
            go.SetAsUIObject();
            go.name = "~Animated_Trash";
            go.transform.position = itemView.position;

            seq.Append(go.transform.DOMove(trashView.position, 0.5f));
            // Join makes the scale-down and every sprite fade run in parallel with the 0.5s move.
            seq.Join(go.transform.DOScale(0, 0.5f));
            foreach (var item in go.GetComponentsInChildren<SpriteRenderer>())
            {
                seq.Join(item.DOFade(0, 0.5f));
            }
            seq.OnComplete(() =>
            {
                if (go != null)
                {
                    Object.Destroy(go.gameObject);
                }
            });
        }

        /// <summary>
        /// A caller can pass its own sequence so that these steps are appended after its existing
        /// ones; in that case no ease is set here.
        /// </summary>
        public static void RemoveOrderIcon(Transform orderIcon, Sequence seq = null)
        {
            if (seq == null)
            {
                seq = DOTween.Sequence();
                seq.SetEase(Ease.Linear);
            }

            // Append plays the children one after another. Each child grows to 1.2 over 0.33s
            // while its images fade to 0.35 alpha at the same time.
            foreach (Transform child in orderIcon)
            {
                seq.Append(child.DOScale(Vector3.one * 1.2f, 0.33f));
                foreach (var img in child.GetComponentsInChildren<UnityEngine.UI.Image>())
                {
                    seq.Join(img.DOFade(0.35f, 0.33f));
                }
            }

            // Once every child has pulsed, the children shrink to zero in turn.
            foreach (Transform child in orderIcon)
            {
                seq.Append(child.DOScale(Vector3.zero, 0.33f));
            }

            var path = Path.Combine("UI/Icons/Popup", "Done");
            // The Done mark is parented only after both child loops have run, so it is not pulsed
            // or shrunk with the other children. It starts at zero scale, grows in, squashes to
            // 1.3 wide and back, pauses, and then the whole icon shrinks. With one child the
            // sequence takes 0.33+0.33+0.27+0.17+0.17+0.17+0.23 = 1.67s.
            var done = ResourcesUtility.Instantiate<Transform>(path);
            done.SetParent(orderIcon, false);
            done.localScale = Vector3.zero;
            seq.Append(done.DOScale(Vector3.one, 0.27f));
            seq.Append(done.DOScaleX(1.3f, 0.17f));
            seq.Append(done.DOScaleX(1f, 0.17f));
            seq.AppendInterval(0.17f);
            seq.Append(orderIcon.DOScale(Vector3.zero, 0.23f));

            seq.OnComplete(() =>
            {
                Object.Destroy(orderIcon.gameObject);
                Object.Destroy(done.gameObject);
            });
        }

        public static void HighlightRefill(Transform refillTransform, Transform factoryTransform)
        {
            // The sequence targets refillTransform, so any tween still running on it makes a
            // repeated call return immediately. The factory pulses first and the refill second,
            // taking 0.8s in total.
            if (DOTween.IsTweening(refillTransform))
            {
                return;
            }

            var seq = DOTween.Sequence();
            seq.SetTarget(refillTransform);

            seq.Append(factoryTransform.DOScale(1.2f, 0.25f));
            seq.Append(factoryTransform.DOScale(1, 0.15f));

            seq.Append(refillTransform.DOScale(1.2f, 0.25f));
            seq.Append(refillTransform.DOScale(1, 0.15f));
        }

        public static void WorkFactoryProduct(string productId, EntityUpgradeData upgradeData, Transform animParent, Transform factoryView)
        {
            // A missing animation entry, prefab or SkeletonAnimation each returns early, before
            // the factory view is hidden.
            var itemData = _skinsService.GetItemAnimationData(productId);
            if (itemData == null)
            {
                return;
            }

            var path = string.Format("Game/{0}/Segment_{1}/Animations/Production/{2}", 
                _gameInstance.CurrentCity, _gameInstance.CurrentSegment, itemData.Production);

            var animationObj = ResourcesUtility.Instantiate<GameObject>(path, animParent);
            if (animationObj == null)
            {
                return;
            }

            var animation = animationObj.GetComponentInChildren<SkeletonAnimation>();
            if (animation == null)
            {
                return;
            }

            factoryView.SetActive(false);

            var currentTrack = animation.AnimationState.GetCurrent(0);
            // Scaling the clip makes it last exactly WorkTime; for example, a 2s clip with a
            // WorkTime of 4 gets a TimeScale of 0.5. When the track completes, the clip is
            // destroyed and the factory view is shown again.
            currentTrack.TimeScale = currentTrack.Animation.Duration / upgradeData.WorkTime;
            currentTrack.Complete += track =>
            {
                Object.Destroy(animationObj);
                factoryView.SetActive(true);
            };

            var usedSkin = _skinsService.GetUsedSkin(productId);
            // Skin data is applied only if the skin currently used for this product has an entry
            // in the item's skin list.
            var skinData = itemData.Skins.Find(i => i.Id == usedSkin);
            if (skinData != null)
            {
                var skeletonData = animation.SkeletonDataAsset.GetSkeletonData(true);
                foreach (var slot in skinData.Slots)
                {
                    // The slot index is looked up by name in the skeleton data and then used to
                    // index the live skeleton's slot array.
                    var slotId = skeletonData.FindSlotIndex(slot.Id);
                    var spineSlot = animation.Skeleton.Slots.Items[slotId];

                    if (!string.IsNullOrEmpty(slot.Color))
                    {
                        // Colours are parsed as HTML colour strings; a colour that cannot be
                        // parsed is logged and leaves the slot unchanged.
                        if (ColorUtility.TryParseHtmlString(slot.Color, out var color))
                        {
                            spineSlot.SetColor(color);
                        }
                        else
                        {
                            Debug.LogError("Can't parse color " + slot.Color);
                        }
                    }

                    if (slot.AlphaDuration > 0)
                    {
                        // The slot starts fully transparent and fades to full alpha over
                        // AlphaDuration, after any colour set above.
                        spineSlot.A = 0;
                        DOTween.ToAlpha(() => spineSlot.GetColor(), color => spineSlot.SetColor(color), 1, slot.AlphaDuration);
                    }
                }
            }
        }

        public static void AppearProductOnHolder(string productId, IEnumerable<HolderEntity> holders, EntityUpgradeData upgradeData)
        {
            // The first 80% of WorkTime is spent waiting and the last 20% plays the appearing
            // clip; for example, a WorkTime of 5 gives a 4s wait and a 1s clip.
            var productAnimationPart = upgradeData.WorkTime * 0.8f;
            var holderAnimDuration = upgradeData.WorkTime - productAnimationPart;
            DOTween.Sequence()
                .AppendInterval(productAnimationPart)
                .AppendCallback(() =>
                {
                    // The holders are enumerated only when the callback fires, so availability is
                    // checked at that moment. At most the first available holder gets the
                    // animation, because the loop breaks after one attempt whether it succeeded or
                    // failed.
                    foreach (var holder in holders)
                    {
                        if (!holder.Available)
                        {
                            continue;
                        }

                        var path = string.Format("Game/{0}/Segment_{1}/Animations/ProductAppearing/{2}", 
                            _gameInstance.CurrentCity, _gameInstance.CurrentSegment, productId);
                        var animationObj = ResourcesUtility.Instantiate<Transform>(path, holder.View);
                        if (animationObj == null)
                        {
                            break;
                        }

                        var animation = animationObj.GetComponentInChildren<SkeletonAnimation>();
                        if (animation == null)
                        {
                            break;
                        }

                        var currentTrack = animation.AnimationState.GetCurrent(0);
                        currentTrack.TimeScale = currentTrack.Animation.Duration / holderAnimDuration;
                        currentTrack.Complete += track =>
                        {
                            Object.Destroy(animationObj.gameObject);
                        };

                        break;
                    }
                });
        }

        public static void HolderNotAvailable(HolderEntity holder)
        {
            // play animation only for not playing animation
            foreach (var product in holder.Products.Values)
            {
                if (!DOTween.IsTweening(product))
                {
                    // Four yoyo loops of 0.2s grow the product to 1.1 and bring it back to its
                    // starting scale, taking 0.8s.
                    product.DOScale(1.1f, 0.2f).SetLoops(4, LoopType.Yoyo);
                }
            }
        }

        public static void PingObjects(string targetGroup, string targetId)
        {
            // Identities are visited in Index order, and only those that have an IConsumeEntity
            // component have their Views pinged.
            foreach (var item in IdentityManager.GetIdentities(targetGroup, targetId).OrderBy(x => x.Index))
            {
                if (item.GetComponent<IConsumeEntity>() is IConsumeEntity consumable)
                {
                    PingObjects(consumable.Views);
                }
            }
        }

        public static void PingObjects(List<Transform> objects)
        {
            foreach (var view in objects)
            {
                // Views that are null, or that are already tweening, are skipped so that a second
                // scale loop does not stack on a running one.
                if (view != null && !DOTween.IsTweening(view))
                {
                    view.DOScale(1.1f, 0.2f).SetLoops(4, LoopType.Yoyo);
                }
            }
        }
    }
}
