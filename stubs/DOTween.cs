// Stand-in for the DOTween asset: the position shake, run by the frames as a component.
using UnityEngine;

namespace DG.Tweening;

public delegate void TweenCallback();

public class Tweener : MonoBehaviour
{
    internal float duration, strength;
    internal Vector3 rest;
    float elapsed;
    TweenCallback onComplete;

    public Tweener OnComplete(TweenCallback action)
    {
        onComplete = action;
        return this;
    }

    // A random offset of at most strength each frame, then back to rest.
    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < duration)
        {
            Vector3 offset = new Vector3(Next(), Next(), Next());
            transform.localPosition = rest + offset * (strength / System.MathF.Max(1, offset.magnitude));
            return;
        }
        transform.localPosition = rest;
        Destroy(this);
        onComplete?.Invoke();
    }

    static float Next() => (float)Random.random.NextDouble() * 2 - 1;
}

public static class ShortcutExtensions
{
    // vibrato, randomness and snapping are accepted and not used.
    public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false)
    {
        var tween = target.gameObject.AddComponent<Tweener>();
        tween.duration = duration;
        tween.strength = strength;
        tween.rest = target.localPosition;
        return tween;
    }
}
