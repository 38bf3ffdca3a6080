// Stand-ins for the ad (Admob), analytics and sign-in leaderboard services, which are not rebuilt
// here: each prints what was asked of it.
using System;

public class Admob : ManualSingleton<Admob>
{
    // Kept for the run.
    private static bool _isNoAds;
    public bool IsNoAds { get { return _isNoAds; } set { _isNoAds = value; } }
    private int _calls;

    // An interstitial shows on every count-th call, unless ads are removed.
    public void ShowInterstitial(Action onClosed, int count)
    {
        if (!_isNoAds && ++_calls % count == 0) Console.WriteLine("ad: interstitial");
        onClosed?.Invoke();
    }
}

public class Analytics : ManualSingleton<Analytics>
{
    public void CompleteLevel(EMode mode, int level) => Console.WriteLine("analytics: level complete " + mode + " " + level);
    public void CompleteTutorial(int step) => Console.WriteLine("analytics: tutorial step " + step);
}

public class Leaderboard : ManualSingleton<Leaderboard>
{
    public void Open() => Console.WriteLine("leaderboard: open");
}
