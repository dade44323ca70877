/*
 * Defines enums for leaderboard scopes by time span or friends, and six popup screen positions.
 */
using UnityEngine;
using AOT;

public enum LeaderboardScope {
    GlobalAllTime,
    GlobalWeek,
    GlobalDay,
    FriendsAllTime
}


public enum GameCirclePopupLocation {
    BOTTOM_LEFT, 
    BOTTOM_CENTER, 
    BOTTOM_RIGHT, 
    TOP_LEFT, 
    TOP_CENTER, 
    TOP_RIGHT
}
