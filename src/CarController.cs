/*
 * Moves one spawned car along its forward toward an end point and reacts to what is around it.
 * Setup must run first, since it finds the three child trigger colliders by name, records the
 * original materials and subscribes every handler. Shared flags link the handlers: while something
 * sits in the detect area or a hit is pending, speed is not restored, and a successful hit tweens
 * speed to zero, waits, then clears the hit flag. Camera contact fades the meshes out and back in.
 */
using CommonLibrary;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using Unity.Linq;
using UnityEngine;
using UnityEngine.Events;

public class CarController : MonoBehaviour
{
	[SerializeField]
	private Material semiTransparentMaterial;

	private Transform tr;
	
	private Collider manDetectAreaCollider;
	private Collider manHitAreaCollider;
	private Collider cameraDetectAreaCollider;

	private float carSpeed;
	private bool isHitToPlayer;
	private bool isPlayerInDetectArea;

	private readonly string manDetectAreaName = "ManDetectArea";
	private readonly string manHitAreaName = "ManHitArea";
	private readonly string cameraDetectAreaName = "CameraDetectArea";

	[SerializeField, Header("車の強さ")]
	private float carPower = 1.0f;

	/// <summary>
	/// Keyed by renderer name, so duplicate names make Add throw in Setup; FadeIn restores
	/// materials from here.
	/// </summary>
	private Dictionary<string, Material[]> orgMaterialsDict = new Dictionary<string, Material[]>();

	private void Start()
	{
	}

	public void Setup(PlayerController playerController, Transform endPointTr)
	{
		this.tr = this.transform;
		this.manDetectAreaCollider = this.gameObject.Children().OfComponent<Collider>().FirstOrDefault(x => x.name.Equals(manDetectAreaName));
		this.manHitAreaCollider = this.gameObject.Children().OfComponent<Collider>().FirstOrDefault(x => x.name.Equals(manHitAreaName));
		this.cameraDetectAreaCollider = this.gameObject.Children().OfComponent<Collider>().FirstOrDefault(x => x.name.Equals(cameraDetectAreaName));
		this.carSpeed = SettingsScriptableObject.Instance.CarMoveSpeed;

		foreach (var meshRenderer in this.gameObject.DescendantsAndSelf().OfComponent<MeshRenderer>())
		{
			if (meshRenderer != null)
			{
				orgMaterialsDict.Add(meshRenderer.name, meshRenderer.materials);
			}
		}

		this.UpdateAsObservable()
		.Subscribe(_ =>
		{
			if (!this.isPlayerInDetectArea && !this.isHitToPlayer)
			{
				// Eases back toward cruise speed by the settings rate each frame, but not while
				// slowing for something ahead or after a hit.
				this.carSpeed = Mathf.Lerp(this.carSpeed, SettingsScriptableObject.Instance.CarMoveSpeed, SettingsScriptableObject.Instance.CarSpeedUpRate);
			}

			tr.position += tr.forward * carSpeed * Time.deltaTime;
			// Within 1 unit of the end point the fade-out starts, and its callback destroys the
			// car.
			if (Vector3.Distance(tr.position, endPointTr.position) < 1.0f)
			{
				FadeOut(() => {
					Destroy(gameObject);
				});
			}
		});

		this.manHitAreaCollider.OnTriggerEnterAsObservable()
			.Subscribe(c =>
			{
				// A car slower than the settings minimum does not hit the player.
				if (c.tag.Equals("Player") && this.carSpeed > SettingsScriptableObject.Instance.CarMinHitSpeed)
				{
					this.isHitToPlayer = true;
					var isHitSuccess = playerController.Hit(c.ClosestPointOnBounds(tr.position), carPower);
					if (isHitSuccess)
					{
						var seq = DOTween.Sequence();
						// Tweens speed to zero, waits, then clears the hit flag so the Update
						// handler can restore speed.
						seq.Append(DOTween.To(() => this.carSpeed, (n) => this.carSpeed = n, 0.0f, SettingsScriptableObject.Instance.CarSpeedDownDurationAfterHit));
						seq.AppendInterval(SettingsScriptableObject.Instance.CarWaitDurationAfterHit);
						seq.AppendCallback(() => {
							this.isHitToPlayer = false;
						});
						seq.Play();
					}
				}
			});

		this.manDetectAreaCollider.OnTriggerStayAsObservable()
			.Subscribe(c =>
			{
				// Other cars count too, so a car slows behind another; each physics step inside
				// the area cuts speed by the settings rate.
				if (c.tag.Equals("Player") || c.tag.Equals("Car"))
				{
					this.isPlayerInDetectArea = true;
					if (!this.isHitToPlayer)
					{
						this.carSpeed = Mathf.Lerp(this.carSpeed, 0.0f, SettingsScriptableObject.Instance.CarSpeedDownRate);
					}
				}
			});

		this.manDetectAreaCollider.OnTriggerExitAsObservable()
			.Subscribe(c =>
			{
				if (c.tag.Equals("Player") || c.tag.Equals("Car"))
				{
					this.isPlayerInDetectArea = false;
				}
			});

		this.cameraDetectAreaCollider.OnTriggerEnterAsObservable()
			.Subscribe(c =>
			{
				if (c.tag.Equals("Camera"))
				{
					FadeOut();
				}
			});

		this.cameraDetectAreaCollider.OnTriggerExitAsObservable()
			.Subscribe(c =>
			{
				if (c.tag.Equals("Camera"))
				{
					FadeIn();
				}
			});

		SingletonMonoBehaviour<SoundManager>.Instance.Play3DSound(SettingsScriptableObject.Instance.CarEngineSound, this.transform, true);
	}

	private void FadeOut(System.Action onCompleted = null)
	{
		foreach (var meshRenderer in this.gameObject.DescendantsAndSelf().OfComponent<MeshRenderer>())
		{
			if (meshRenderer == null) continue;

			var texture = meshRenderer.material.mainTexture;
			// Each renderer gets its own copy of the semi-transparent material with the old
			// texture, so the _Alpha tween touches only this car.
			meshRenderer.material = Instantiate(semiTransparentMaterial);
			meshRenderer.material.mainTexture = texture;

			// onCompleted runs once per renderer when its alpha reaches 0, so a car with several
			// meshes calls it several times.
			meshRenderer.TweenAsObservable(1f, 0f, 0.1f, ObservableTriggerExtensions.TweenEaseType.Linear, false)
				.Subscribe(f => {

					meshRenderer.material.SetFloat("_Alpha", f);

				}, () => {

					meshRenderer.material.SetFloat("_Alpha", 0f);

					if (onCompleted != null)
					{
						onCompleted();
					}
				});
		}
	}

	private void FadeIn(System.Action onCompleted = null)
	{
		foreach (var meshRenderer in this.gameObject.DescendantsAndSelf().OfComponent<MeshRenderer>())
		{
			if (meshRenderer == null) continue;

			// Alpha goes back up, then the materials saved in Setup are restored by renderer name.
			meshRenderer.TweenAsObservable(0f, 1f, 0.25f, ObservableTriggerExtensions.TweenEaseType.Linear, false)
				.Subscribe(f => {

					meshRenderer.material.SetFloat("_Alpha", f);

				}, () => {

					meshRenderer.materials = orgMaterialsDict[meshRenderer.name];

					if (onCompleted != null)
					{
						onCompleted();
					}
				});
		}
	}
}
