// Stand-in for the Heyzap ad SDK's rewarded video: an ad service, so nothing is shown here. An ad is
// available only after a fetch for its tag (which only a test makes), and showing it uses it up.
using System.Collections.Generic;

public static class HZIncentivizedAd {
    private static readonly HashSet<string> fetched = new HashSet<string>();

    public static void fetch(string tag) {
        fetched.Add(tag);
    }

    public static bool isAvailable(string tag) {
        return fetched.Contains(tag);
    }

    public static void show(string tag) {
        fetched.Remove(tag);
    }
}
