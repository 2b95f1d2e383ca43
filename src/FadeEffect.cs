using UnityEngine;

/// <summary>
/// Covers the screen: alpha goes 0 to 1 over time, the message goes to the target, alpha holds for
/// keepTime, goes back to 0 over time, and the fader removes itself.
/// </summary>
public class FadeEffect : MonoBehaviour
{
    //遮罩不透明度
    public float alpha;

    private float time;
    private float keepTime;
    private GameObject target;
    private string message;
    private float timer;
    private bool sent;

    public static void DoFade(float time, GameObject target, string message, float keepTime)
    {
        FadeEffect fade = new GameObject("FadeEffect").AddComponent<FadeEffect>();
        fade.time = time;
        fade.target = target;
        fade.message = message;
        fade.keepTime = keepTime;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (!sent && timer >= time)
        {
            sent = true;
            target.SendMessage(message);
        }
        alpha = timer < time ? timer / time : 1 - Mathf.Clamp01((timer - time - keepTime) / time);
        if (timer >= 2 * time + keepTime)
        {
            Destroy(gameObject);
        }
    }
}
