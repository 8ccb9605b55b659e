// Stand-in for the screen fade script: StartFade takes a full-screen overlay colour from its current value to the
// given one over that much game time.
using UnityEngine;

public class CameraFade : MonoBehaviour
{
    public Color color = Color.clear;
    Color from, to;
    float time, duration;

    public void StartFade(Color newColor, float seconds)
    {
        from = color;
        to = newColor;
        time = 0;
        duration = seconds;
    }

    void Update()
    {
        if (duration <= 0) return;
        time = System.Math.Min(time + Time.deltaTime, duration);
        float t = time / duration;
        color = new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
    }
}
