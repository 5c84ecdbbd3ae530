/*
 * Shows a live distance readout and a new-record label, which is lit while the current distance
 * beats the saved record.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonLibrary;

public class BlownDistanceController : MonoBehaviour
{
    [SerializeField]
    private Text distanceText;
    [SerializeField]
    private Text newRecordText;

    public void UpdateInfo(float distance)
    {
        // The label is reset on every update, so it also turns off if the distance later drops
        // back under the record.
        newRecordText.enabled = false;
        distanceText.text = string.Format("{0:f2}m", distance);
        // For example, a record of 10.50 and a distance of 10.51 turns the label on, while an
        // equal distance leaves it off.
        if (GameManager.Instance.PlayerInfo.RecordDistance < distance)
        {
            newRecordText.enabled = true;
        }
    }

    public void Hide(bool isNewRecord)
    {
        if (isNewRecord)
        {
            newRecordText.enabled = true;
        }

        Destroy(gameObject);
    }
}
