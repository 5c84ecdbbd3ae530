 using UnityEngine;
 
 namespace CommonLibrary
 {
     /// <summary>
     /// Saved as one object under a single PlayerPrefs key; renaming a field drops its saved value
     /// on the next load.
     /// </summary>
     [System.Serializable]
     public class PlayerInfo
     {
         //お金
         [SerializeField]
         private int totalMoney = 0;
         //記録
         [SerializeField]
         private float recordDistance = 0;
         //強化レベル
         [SerializeField]
         private int blowingPowerLv = 1;
         /// <summary>
         /// Upgrade levels start at 1, not 0; code using them as indexes has to allow for that
         /// base.
         /// </summary>
         [SerializeField]
         private int slowDownPowerLv = 1;
         [SerializeField]
         private int carLv = 1;
         //課金要素
         [SerializeField]
         private bool isAdsRemoved = false;

        /// <summary>
        /// プロパティ
        /// </summary>
        /// <value>The total money.</value>
        /// 総額
        public int TotalMoney{
            get{ return totalMoney;}
            set{ totalMoney = value ;}
         }
        /// <summary>
        /// プロパティ
        /// </summary>
        /// <value>The record distance.</value>
        /// 記録
        public float RecordDistance{
            get{ return recordDistance; }
            set{ recordDistance = value; }
        }
        /// <summary>
        /// プロパティ
        /// </summary>
        /// <value>The blowing power lv.</value>
        /// 風力LV
        public int BlowingPowerLv{
            get{ return blowingPowerLv; }
            set{ blowingPowerLv = value; }
        }
        /// <summary>
        /// プロパティ
        /// </summary>
        /// <value>The slow down power lv.</value>
        /// 失速速度LV
        public int SlowDownPowerLv{
            get{ return slowDownPowerLv; }
            set{ slowDownPowerLv = value; }
        }
        /// <summary>
        /// Gets or sets the CarLv.
        /// </summary>
        public int CarLv{
            get{ return carLv; }
            set{ carLv = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="CommonLibrary.PlayerInfo"/> is ads removed.
        /// </summary>
        public bool IsAdsRemoved{
            get{ return isAdsRemoved; }
            set{ isAdsRemoved = value;}
        }
        public void HalveTotalMoney()
        {
            totalMoney /= 2;
        }
    }
}
