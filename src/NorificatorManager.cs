/*
 * Schedules two local notifications, ids 1 and 2, on each Awake, with the same title, icon and
 * flags; they differ in the delay value and in one extra exclamation mark.
 */
using UnityEngine;
using PushNotifications.LocalCall;

public class NorificatorManager : MonoBehaviour
{
    void Awake()
    {
        LocalNotification.SendNotification
        (
           1, 
            86400L, 
            "Assault Commando", 
            "Come back Soldier, We need you!",
            Color.white, 
            true, 
            true, 
            true, 
            "notify_icon_small"
        );

        LocalNotification.SendNotification
        (
            2, 
            604800L, 
            "Assault Commando", 
            "Come back Soldier, We need you!!",
            Color.white,
            true,
            true,
            true,
            "notify_icon_small"
        );
    }
}
