// Stand-in for the GoogleUniversalAnalytics plug-in: each hit is printed instead of sent.
using System;

public class GoogleUniversalAnalytics
{
    public enum HitType { Social }

    private string _hit = string.Empty;

    public void beginHit(HitType hitType)
    {
        _hit = hitType.ToString();
    }

    public void addSocialNetwork(string network)
    {
        _hit += " network=" + network;
    }

    public void addSocialAction(string action)
    {
        _hit += " action=" + action;
    }

    public void sendHit()
    {
        Console.WriteLine("Analytics hit: " + _hit);
    }

    public void sendAppScreenHit(string screenName)
    {
        Console.WriteLine("Analytics screen: " + screenName);
    }
}
