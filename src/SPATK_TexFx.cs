/*
 * Each enable tweens the object elastically to a fixed position over 0.4 seconds; disabling snaps
 * it back below, ready to replay.
 */
using UnityEngine;
using Holoville.HOTween;

public class SPATK_TexFx : MonoBehaviour
{
    public GUITexture gt;

    void OnEnable()
    {
        HOTween.To(transform, .4f, new TweenParms().Prop("position", new Vector3(0.8f, 0.5f, 0)).Ease(EaseType.EaseInOutElastic));
    }

    void OnDisable()
    {
        transform.position = new Vector3(0.8f, -1, 0);
    }
}
