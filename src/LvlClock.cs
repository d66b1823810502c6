/*
 * Sets a clock's hour and minute hands every frame from the local time, turning them clockwise
 * about z.
 */
using UnityEngine;

using System;

public class LvlClock : MonoBehaviour
{

    public Transform hoursTrans;   // drag in editor
    public Transform minutesTrans; // drag in editor

    void Update()
    {
        DateTime d = DateTime.Now;
        // hh is the 12-hour form, 01 to 12; 12 maps to 360 degrees, which is the same angle as 0.
        String h = d.ToString("hh");
        String m = d.ToString("mm"); // don't confuse with "MM"

        float hF = float.Parse(h);
        float mF = float.Parse(m);
        // The hour hand moves only on whole hours: 03:30 gives 90 degrees for the hour and 180 for
        // the minutes, before negation.
        float h360 = (hF / 12) * 360f;
        float m360 = (mF / 60) * 360f;
        Vector3 hEuler = hoursTrans.localRotation.eulerAngles;
        Vector3 mEuler = minutesTrans.localRotation.eulerAngles;

        Vector3 hNewEuler = new Vector3(0, 0, -h360 + 360);
        Vector3 mNewEuler = new Vector3(0, 0, -m360 + 360);
        // Lerp with t = 1 returns the target, so the hands jump straight to it.
        Vector3 hEulerNew = Vector3.Lerp(hEuler, hNewEuler, 1.00f);
        Vector3 mEulerNew = Vector3.Lerp(mEuler, mNewEuler, 1.00f);

        hoursTrans.localRotation = Quaternion.Euler(hEulerNew);
        minutesTrans.localRotation = Quaternion.Euler(mEulerNew);
    }
}
