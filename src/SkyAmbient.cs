/*
 * Holds three editable gradients for sky, equator and ground ambient light, each symmetric about
 * 0.5 and fully opaque throughout.
 */
using UnityEngine;

[System.Serializable]
public class SkyAmbient {

    /// <summary>
    /// Six keys: darkest up to 0.225, then through a mid tone at 0.25 to a bright plateau held from
    /// 0.28 to 0.72, mirrored back down to darkest from 0.775. Outside its first and last keys a
    /// Unity gradient returns the end colors, so 0.1 and 0.9 both give the darkest color.
    /// </summary>
    [Tooltip("Ambient lighting coming from above.")]
    public Gradient SkyColor = new Gradient()
    {
        colorKeys = new GradientColorKey[6] { new GradientColorKey(new Color32(28, 32, 40, 255), 0.225f),
                                              new GradientColorKey(new Color32(55, 65, 63, 255), 0.25f),
                                              new GradientColorKey(new Color32(148, 179, 219, 255), 0.28f),
                                              new GradientColorKey(new Color32(148, 179, 219, 255), 0.72f),
                                              new GradientColorKey(new Color32(55, 65, 63, 255), 0.75f),
                                              new GradientColorKey(new Color32(28, 32, 40, 255), 0.775f) },

        alphaKeys = new GradientAlphaKey[2] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1,1) }
    };

    /// <summary>
    /// This uses the same six key times as the sky gradient, so both transitions line up.
    /// </summary>
    [Tooltip("Ambient lighting coming from side.")]
    public Gradient EquatorColor = new Gradient()
    {
        colorKeys = new GradientColorKey[6] { new GradientColorKey(new Color32(20, 25, 36, 255), 0.225f),
                                              new GradientColorKey(new Color32(80, 70, 50, 255), 0.25f),
                                              new GradientColorKey(new Color32(102, 138, 168, 255), 0.28f),
                                              new GradientColorKey(new Color32(102, 138, 168, 255), 0.72f),
                                              new GradientColorKey(new Color32(80, 70, 50, 255), 0.75f),
                                              new GradientColorKey(new Color32(20, 25, 36, 255), 0.775f) },

        alphaKeys = new GradientAlphaKey[2] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) }
    };

    /// <summary>
    /// Only four keys, with slightly narrower ramps from 0.24 to 0.27 and from 0.73 to 0.76. The
    /// two middle keys share one gray, so the value stays constant between 0.27 and 0.73.
    /// </summary>
    [Tooltip("Ambient lighting coming from below.")]
    public Gradient GroundColor = new Gradient()
    {
        colorKeys = new GradientColorKey[4] { new GradientColorKey(new Color32(20, 20, 20, 255), 0.24f),
                                              new GradientColorKey(new Color32(51, 51, 51, 255), 0.27f),
                                              new GradientColorKey(new Color32(51, 51, 51, 255), 0.73f),
                                              new GradientColorKey(new Color32(20, 20, 20, 255), 0.76f) },

        alphaKeys = new GradientAlphaKey[2] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) }
    };
}
