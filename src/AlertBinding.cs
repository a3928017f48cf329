/*
 * Passes an alert message to the native _ShowAlert on iPhone; on other platforms ShowAlert does
 * nothing.
 */
using UnityEngine;
using System.Runtime.InteropServices;


public class AlertBinding
{
    [DllImport("__Internal")]
    private static extern void _ShowAlert(string msg);

    public static void ShowAlert(string msg)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _ShowAlert(msg);
        }
    }
}
