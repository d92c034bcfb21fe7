/// <summary>
/// Holds the program's analytics tracker.
/// </summary>
public static class Analytics
{
    public static GoogleUniversalAnalytics gua = new GoogleUniversalAnalytics();
}
