/*
 * Spawns cars in an endless delayed loop started by Initialize. Each CreateCar schedules one
 * callback after a wait that depends on the player's car level. The callback spawns a car if the
 * holder has fewer children than that level's maximum, then calls CreateCar again, so one call
 * stays pending at a time. The delayed call is linked to this object, so DOTween kills it when the
 * object is destroyed.
 */
using CommonLibrary;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using Unity.Linq;
using UnityEngine;

public class CarManager : MonoBehaviour
{
    [SerializeField]
    private Transform carHolderTr = default;

    [SerializeField]
    private List<CarStartEndPoint> carStartEndPointList = default;

    [Serializable]
    public class CarStartEndPoint
    {
        [SerializeField]
        private Transform startPointTr = default;
        public Transform StartPointTr { get { return startPointTr; } }

        [SerializeField]
        private Transform endPointTr = default;
        public Transform EndPointTr { get { return endPointTr; } }
    }

    private PlayerController playerController = default;
    private int selectPoint = 0;

    public void Initialize(PlayerController playerController)
    {
        this.playerController = playerController;

        // 車生成開始
        CreateCar();
    }

    public void CreateCar()
    {
        var waitTime = SettingsScriptableObject.Instance.GetCarAppearDuration(GameManager.Instance.PlayerInfo.CarLv);

        DOVirtual.DelayedCall(waitTime, () => {

            // 最大車数未満の場合に車を生成する
            var carCount = carHolderTr.gameObject.Children().Count();
            if (carCount < SettingsScriptableObject.Instance.GetMaxCarCount(GameManager.Instance.PlayerInfo.CarLv))
            {
                var i = this.selectPoint;
                // Alternates between the first two start/end pairs, 0, 1, 0, 1, so entries beyond
                // index 1 are never picked.
                this.selectPoint = (i == 0) ? 1 : 0;

                var carStartEndPoint = carStartEndPointList[i];

                var car = Instantiate(SettingsScriptableObject.Instance.CarPrefab, carHolderTr, false);
                car.transform.position = carStartEndPoint.StartPointTr.position;
                // The car drives along its forward, so LookAt before Setup aims it from start to
                // end.
                car.transform.LookAt(carStartEndPoint.EndPointTr);
                car.Setup(playerController, carStartEndPoint.EndPointTr);

                //再帰
                this.CreateCar();
            } else
            {
                //再帰
                this.CreateCar();
            }

        }, true).SetLink(gameObject);
    }
}
