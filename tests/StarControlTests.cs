/*
 * Checks that StarControl stores the best star count for each level in each mode in the
 * PlayerPrefs file, and that it tracks the current mode and level. Fresh points PlayerPrefs at a
 * file before creating the component, so a second component on the same path reads what the first
 * one saved.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StarControlTests
{
    private static StarControl Fresh(string path)
    {
        PlayerPrefs.Path = path;
        return new GameObject().AddComponent<StarControl>();
    }

    [Fact]
    public void StarsKeepTheBestAndANewLevelExtendsTheList()
    {
        var path = Path.GetTempFileName();
        var stars = Fresh(path);
        // Level 1 gets 2, then 3, then 1 and keeps 3. Level 2 adds a second entry, giving [3, 2].
        // Normal keeps a separate list.
        stars.SetStar(EMode.Easy, 1, 2);
        stars.SetStar(EMode.Easy, 1, 3);
        stars.SetStar(EMode.Easy, 1, 1);
        stars.SetStar(EMode.Easy, 2, 2);
        stars.SetStar(EMode.Normal, 1, 1);
        Assert.Equal(new[] { 3, 2 }, stars.GetStars(EMode.Easy));

        var again = Fresh(path);
        Assert.Equal(new[] { 3, 2 }, again.GetStars(EMode.Easy));
        Assert.Equal(new[] { 1 }, again.GetStars(EMode.Normal));
        // Hard was never set, so its list is empty.
        Assert.Empty(again.GetStars(EMode.Hard));
    }

    [Fact]
    public void ProgressMovesOnAndNeverBack()
    {
        var stars = Fresh(Path.GetTempFileName());
        Assert.Equal((EMode.Easy, 0), (stars.GetCurrentMode(), stars.GetCurrentLevel()));
        stars.SetStar(EMode.Easy, 1, 3);
        stars.SetStar(EMode.Easy, 2, 1);
        // Replaying level 1 does not move progress back from level 2.
        stars.SetStar(EMode.Easy, 1, 3);
        Assert.Equal((EMode.Easy, 2), (stars.GetCurrentMode(), stars.GetCurrentLevel()));
        stars.SetStar(EMode.Normal, 1, 2);
        // Once Normal is reached, a later Easy result leaves the mode at Normal, level 1.
        stars.SetStar(EMode.Easy, 5, 3);
        Assert.Equal((EMode.Normal, 1), (stars.GetCurrentMode(), stars.GetCurrentLevel()));
    }
}
