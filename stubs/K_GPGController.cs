// Stand-in for the Play Games service: it only logs each request.
using UnityEngine;

public static class K_GPGController
{
    public static void ShowLeaderboard(string id)
    {
        Debug.Log("[Play Games] show leaderboard " + id);
    }

    public static void ShowAchievement()
    {
        Debug.Log("[Play Games] show achievements");
    }

    public static void Leaderboard(string id, int score)
    {
        Debug.Log("[Play Games] leaderboard " + id + " score " + score);
    }

    public static void Achievement(string id)
    {
        Debug.Log("[Play Games] achievement " + id);
    }
}
