/*
 * Makes a ground bird alternate between idling and short walks while a Spine skeleton plays the
 * matching looped animation on track 0. Idle waits a random time, then switches to Move. Move
 * walks to a random point on a horizontal line and returns to Idle on arrival. A timer, a target
 * and a home position are locals shared by the state callbacks.
 */
using Components;
using Kernel.Extensions;
using Kernel.HSM;
using Spine.Unity;
using UnityEngine;

namespace Contexts.Map.Components
{
	public class GroundBirdView : MonoBehaviourFSM
	{
		[SerializeField] string _idleAnimation;
		[SerializeField] string _walkAnimation;
		[Space]
		[SerializeField] SkeletonAnimation _skeleton;

		[Space]
		[SerializeField] Vector2 _idleTimeMinMax = new Vector2(1f, 2f);
		[SerializeField] float _moveDistance = 0.5f;
		[SerializeField] float _moveSpeed = 0.5f;
		
		protected override void Start()
		{
			FSM.Run("Idle");
		}

		protected override RootState CreateFsm()
		{
			float timer = 0;
			var target = Vector3.zero;
			// The position is read once, when the machine is built, so every walk target is
			// measured from that spot and the bird stays within _moveDistance of it.
			var pos = this.transform.localPosition;

			return new StateMachineBuilder(GetType().Name)
					.State("Idle")
						.Enter(state =>
						{
							_skeleton.AnimationState.SetAnimation(0, _idleAnimation, true);
							timer = _idleTimeMinMax.GetRandom();
						})
						.Update(state =>
						{
							timer -= Time.deltaTime;
							if(timer <= 0)
							{
								state.ChangeState("Move");
							}
						})
					.End()
					.State("Move")
						.Enter(state =>
						{
							_skeleton.AnimationState.SetAnimation(0, _walkAnimation, true);
							timer = _idleTimeMinMax.GetRandom();

							var dist = Random.Range(-_moveDistance, _moveDistance);
							// With pos.x 2 and dist -0.3, the target is 1.7, which lies to the
							// left, so the scale is one; targets to the right mirror the skeleton.
							target = pos + Vector3.right*dist;
							this.transform.localScale = (target.x < this.transform.localPosition.x) ? Vector3.one : new Vector3(-1, 1, 1);
						})
						.Update(state =>
						{
							if(MoveTo(target, _moveSpeed))
							{
								state.ChangeState("Idle");
							}
						})
					.End()
					.Build();
		}

		bool MoveTo(Vector3 targetPosition, float speedDelta)
		{
			this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, targetPosition, speedDelta*Time.deltaTime);
			// MoveTowards snaps onto the target in its last step, so the exact zero-distance check
			// becomes true on arrival.
			return (Vector3.Distance(this.transform.localPosition, targetPosition) <= 0f);
		}
	}
}
