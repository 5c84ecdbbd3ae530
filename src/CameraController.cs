/*
 * Makes the camera trail a player once Initialize is called. Each Update moves this object onto
 * the player and places two follow points by rotating the configured offsets to the facing of the
 * rotation transform. Each LateUpdate then eases the camera base toward the position point and
 * aims it at the aim point. MoveAim turns the rotation transform, so both offsets swing around the
 * player.
 */
using CommonLibrary;
using DG.Tweening;
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	[SerializeField]
	private Transform cameraBaseTr;

	[SerializeField]
	private Transform cameraPosFollowTr; //カメラの座標を決定するTransform

	[SerializeField]
	private Transform cameraAimFollowTr; //カメラが見る座標を決定するTransform

	[SerializeField]
	private Transform cameraRotationTr; //カメラの回転に使用されるTransform

	// カメラの状態
	public enum CameraMode
	{
		Normal,
	}

	private CameraMode cameraMode;

	private float maxHeight;
	private float minHeight;
	private float currentHeight = 0.0f;

	public void Initialize(Transform playerTr)
	{
		// 通常モード時の更新
		this.LateUpdateAsObservable()
			.Where(x => this.cameraMode == CameraMode.Normal)
			.Subscribe(_ =>
			{
				// Covers 30% of the remaining gap each frame, e.g. 10 units away becomes 7, then
				// 4.9.
				cameraBaseTr.position = Vector3.Lerp(cameraBaseTr.position, cameraPosFollowTr.position, 0.3f);
				cameraBaseTr.LookAt(cameraAimFollowTr);
			});

		// カメラの回転方向に合わせて、座標決定用のTransformを更新する
		this.UpdateAsObservable()
			.Subscribe(_ =>
			{
				transform.position = playerTr.position;
				cameraPosFollowTr.localPosition = Quaternion.LookRotation(cameraRotationTr.forward) * SettingsScriptableObject.Instance.CameraOffsetPos;
				cameraAimFollowTr.localPosition = Quaternion.LookRotation(cameraRotationTr.forward) * SettingsScriptableObject.Instance.CameraOffsetAim;
			});
	}

	public void MoveAim(float x, float y)
	{
		float speed = SettingsScriptableObject.Instance.CameraRotationSpeed;
		cameraRotationTr.Rotate(new Vector3(0.0f, (x * speed), 0.0f));
	}
}
