// Small replacement for the LeanTween plug-in (LeanTween.move and isTweening on an LTRect): the
// rect moves linearly over the given seconds of game time, one step each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTRect
{
    public Rect rect;

    public LTRect(float x, float y, float width, float height)
    {
        rect = new Rect(x, y, width, height);
    }

    public float x
    {
        get { return rect.x; }
    }
}

public static class LeanTween
{
    private static readonly List<LTRect> moving = new List<LTRect>();

    public static void move(LTRect ltRect, Vector2 to, float time)
    {
        var from = new Vector2(ltRect.rect.x, ltRect.rect.y);
        var elapsed = 0f;
        moving.Add(ltRect);
        Engine.EachFrame(() =>
        {
            elapsed += Time.deltaTime;
            var done = Math.Min(1f, elapsed / time);
            ltRect.rect.x = from.x + (to.x - from.x) * done;
            ltRect.rect.y = from.y + (to.y - from.y) * done;
            if (done < 1f) return true;
            moving.Remove(ltRect);
            return false;
        });
    }

    public static bool isTweening(LTRect ltRect)
    {
        return moving.Contains(ltRect);
    }
}
