/*
 * Each frame reads the controller's battery level and shows only the child named "level" plus the
 * band index, in bands of 25.
 */
using UnityEngine;

public class HVRBattery : MonoBehaviour
{

    void Update()
    {
        if (HVRController.m_Controller == null)
        {
            return;
        }
        // Subtracting 1 keeps 100 in the top band: 100 becomes 99 and 99 / 25 = 3, while 25
        // becomes 24, giving band 0.
        var nLeftBatteryLevel = Mathf.Max(HVRController.m_Controller.GetBatteryLevel() - 1, 0);
        int level = nLeftBatteryLevel / 25;
        BatteryLevel(level);
    }
    /// <summary>
    /// 设置电池电量
    /// </summary>
    /// <param name="batteryLevel"></param>
    void BatteryLevel(int batteryLevel)
    {
        // Each index from 0 to childCount - 1 needs a child named "level" plus that index.
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (i == batteryLevel)
            {
                transform.Find("level" + i).gameObject.SetActive(true);
            }
            else
            {
                transform.Find("level" + i).gameObject.SetActive(false);
            }
        }
    }
}
