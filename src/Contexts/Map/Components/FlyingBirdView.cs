/*
 * Moves a bird, together with its child sprites, back and forth across a rectangle of local
 * positions. Init places it at a random point inside the bounds, then hands over to Move. Each
 * entry into Move scatters the children on a circle around the bird and picks a speed and a target
 * on the rectangle's edge. Move's update steps toward that target and re-enters Move on arrival.
 * The target and speed live in locals captured by both Move callbacks.
 */
using Components;
using Kernel.Extensions;
using Kernel.HSM;
using UnityEngine;

namespace Contexts.Map.Components
{
	public class FlyingBirdView : MonoBehaviourFSM
	{
		[SerializeField] float _minX;
		[SerializeField] float _maxX;
		[SerializeField] float _minY;
		[SerializeField] float _maxY;
		[Space]
		[SerializeField] Vector2 _speedMinMax;
		[SerializeField] Vector2 _distanceMinMax;

		protected override void Start()
		{
			FSM.Run("Init");
			// Move changes to itself on arrival, and this flag is set for that self-transition.
			FSM.CanTransitSelf = true;
		}

		protected override RootState CreateFsm()
		{
			var target = Vector3.zero;
			var speed = 0f;

			return new StateMachineBuilder(GetType().Name)
					.State("Init")
						.Enter(state =>
						{
							var x = Random.Range(_minX, _maxX);
							var y = Random.Range(_minY, _maxY);
							this.transform.localPosition = new Vector3(x, y);
							state.ChangeState("Move");
						})
					.End()
					.State("Move")
						.Enter(state =>
						{
							var childCount = this.transform.childCount;

							if(childCount > 0)
							{
								var distance = _distanceMinMax.GetRandom();
								// Children are spread evenly around a circle of the drawn radius.
								// With 3 children the sector is 120°, so each step adds 120° to
								// 132° once the jitter of up to a tenth of a sector is included.
								var sectorAngle = 360f/childCount;
								var startAngleDegree = Random.value*360;
								foreach (Transform child in this.transform)
								{
									var startAngleRadians = startAngleDegree * Mathf.Deg2Rad;
							        var dirX = Mathf.Cos(startAngleRadians);
							        var dirY = Mathf.Sin(startAngleRadians);

									child.transform.localPosition = new Vector3(dirX, dirY, 0)*distance;
									startAngleDegree += (sectorAngle) + Random.value*sectorAngle/10;
								}
							}

							speed = _speedMinMax.GetRandom();

							float x, y;
							// One coin flip picks a left/right edge with a random y, the other a
							// top/bottom edge with a random x.
							if(Random.value > 0.5f)
							{
								x = Random.value > 0.5f ? _minX : _maxX;
								y = Random.Range(_minY, _maxY);
							}
							else
							{
								x = Random.Range(_minX, _maxX);
								y = Random.value > 0.5f ? _minY : _maxY;
							}
							
							// A target whose height is within 10 of the current one gets a fixed y
							// of 10 or -10, regardless of _minY/_maxY. For example, from y 3 a
							// pick of 8 differs by only 5 and is replaced.
							if(Mathf.Abs(this.transform.localPosition.y - y) < 10)
							{
								y = Random.value > 0.5f ? 10 : -10;
							}

							target = new Vector3(x, y, 0);
							// The sign of x scale faces the bird toward the target: moving right
							// keeps scale one, moving left mirrors it.
							this.transform.localScale = (target.x - this.transform.localPosition.x > 0f) ? Vector3.one : new Vector3(-1, 1, 1);
						})
						.Update(state =>
						{
							if(MoveTo(target, speed))
							{
								state.ChangeState("Move");
							}
						})
					.End()
					.Build();
		}

		bool MoveTo(Vector3 targetPosition, float speedDelta)
		{
			this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, targetPosition, speedDelta*Time.deltaTime);
			// MoveTowards lands exactly on the target once it is within one step, so the
			// zero-distance test becomes true on arrival.
			return (Vector3.Distance(this.transform.localPosition, targetPosition) <= 0f);
		}
	}
}
