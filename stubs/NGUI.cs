// Stand-in for the NGUI tweens (not NGUI): UITweener, TweenPosition and TweenScale move or scale
// their object from `from` to `to` over `duration` seconds while enabled; PingPong goes back and forth
// until disabled.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        PingPong,
    }

    public float duration = 1f;
    public Style style = Style.Once;
    float elapsed;

    protected abstract void Sample(float factor);

    protected void Update()
    {
        elapsed += Time.deltaTime;
        float factor = elapsed / duration;
        if (style == Style.PingPong)
        {
            factor %= 2f;
            factor = factor > 1f ? 2f - factor : factor;
        }
        Sample(factor);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void Sample(float factor) => transform.localPosition = Vector3.Lerp(from, to, factor);
}

public class TweenScale : UITweener
{
    public Vector3 from, to;

    protected override void Sample(float factor) => transform.localScale = Vector3.Lerp(from, to, factor);
}
