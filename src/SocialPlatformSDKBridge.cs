/*
 * Gives the game one social-platform interface over three kit components on the same GameObject,
 * choosing the kit by App.marketType on every call: AppGameCenter for APPSTORE, AppGameServices
 * for GOOGLEPLAY and AppGameCircle for AMAZONAPPSTORE. Login starts a coroutine that polls the
 * chosen kit's isDone each frame and then sets this component's isDone. Score and achievement
 * calls first check the kit's isInitialized and isLogin and return false when either is unset. A
 * true result means a request was issued, not that it succeeded. Other market types match none of
 * the branches.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SocialPlatformSDKBridge : MonoBehaviour
{
    AppGameCenter           gamecenterkit;
    AppGameServices         gameserviceskit;
    AppGameCircle           gamecirclekit;

    public        bool          isDone          { get; private set; }
    public        string        error           { get; private set; }
    public        bool          isLogin         { get { return this._isLogin(); } }
    public        bool          isDashboardView { get { return this._isDashboardView(); } }
    public        bool          isNativeIcon    { get { return this._isnativeIcon(); } }
    public        string        userID          { get { return this._getUserID(); } }

    void Awake()
    {
        // GetComponent returns null when a kit is not attached. Each dispatch below uses only the
        // kit of the current market.
        this.gamecenterkit = this.GetComponent<AppGameCenter>();
        this.gameserviceskit = this.GetComponent<AppGameServices>();
        this.gamecirclekit = this.GetComponent<AppGameCircle>();

        this.error = null;
        this.isDone = false;
    }

    string _getUserID()
    {
        if( MarketType.APPSTORE == App.marketType )
        {
            return this.gamecenterkit.userID;
        }
        else if( MarketType.GOOGLEPLAY == App.marketType )
        {
            return this.gameserviceskit.userID;
        }
        else if( MarketType.AMAZONAPPSTORE == App.marketType )
        {
            return this.gamecirclekit.userID;
        }
        return string.Empty;
    }

    public void Login()
    {
        // For a market type without a branch, no coroutine starts, so isDone stays false.
        this.isDone = false;
        if( MarketType.APPSTORE == App.marketType )
        {
            StartCoroutine(gamecenter_login_proceed());
        }
        else if( MarketType.GOOGLEPLAY == App.marketType )
        {
            StartCoroutine(gpgameservices_login_proceed());
        }
        else if( MarketType.AMAZONAPPSTORE == App.marketType )
        {
            StartCoroutine(gamecircle_login_proceed());
        }
    }

    bool _isLogin()
    {
        if( MarketType.APPSTORE == App.marketType )
        {
            return this.gamecenterkit.isLogin;
        }
        else if( MarketType.GOOGLEPLAY == App.marketType )
        {
            return this.gameserviceskit.isLogin;
        }
        else if( MarketType.AMAZONAPPSTORE == App.marketType )
        {
            return this.gamecirclekit.isLogin;
        }
        return false;
    }

    /// <summary>
    /// These icon members return false unconditionally.
    /// </summary>
    bool _isnativeIcon(){
        return false;
    }
    
    public bool ShowNativeIcon()
    {
        return false;
    }

    public bool HideNativeIcon()
    {
        return false;
    }

    // ダッシュボード表示
    public void Dashboard()
    {
        if( MarketType.APPSTORE == App.marketType )
        {
            this.gamecenterkit.ShowDashboard(AppGameCenter.DashboardType.ROOT);
        }
        else if( MarketType.GOOGLEPLAY == App.marketType )
        {
            this.gameserviceskit.ShowDashboard(AppGameServices.DashboardType.ROOT);
        }
        else if( MarketType.AMAZONAPPSTORE == App.marketType )
        {
            this.gamecirclekit.ShowDashboard(AppGameCircle.DashboardType.ROOT);
        }
    }

    public void DashboardLeaderboards()
    {
        if( MarketType.APPSTORE == App.marketType )
        {
            this.gamecenterkit.ShowDashboard(AppGameCenter.DashboardType.LEADERBOARD);
        }
        else if( MarketType.GOOGLEPLAY == App.marketType )
        {
            this.gameserviceskit.ShowDashboard(AppGameServices.DashboardType.LEADERBOARD);
        }
        else if( MarketType.AMAZONAPPSTORE == App.marketType )
        {
            this.gamecirclekit.ShowDashboard(AppGameCircle.DashboardType.LEADERBOARD);
        }
    }

    public void DashboardAchievement()
    {
        if( MarketType.APPSTORE == App.marketType )
        {
            this.gamecenterkit.ShowDashboard(AppGameCenter.DashboardType.ACHIEVEMENT);
        }
        else if( MarketType.GOOGLEPLAY == App.marketType )
        {
            this.gameserviceskit.ShowDashboard(AppGameServices.DashboardType.ACHIEVEMENT);
        }
        else if( MarketType.AMAZONAPPSTORE == App.marketType )
        {
            this.gamecirclekit.ShowDashboard(AppGameCircle.DashboardType.ACHIEVEMENT);
        }
    }

    bool _isDashboardView()
    {
        // Reports the kit's isDone, which each kit's ShowDashboard sets to true before returning.
        if( MarketType.APPSTORE == App.marketType )
        {
            return this.gamecenterkit.isDone;
        }
        else if( MarketType.GOOGLEPLAY == App.marketType )
        {
            return this.gameserviceskit.isDone;
        }
        else if( MarketType.AMAZONAPPSTORE == App.marketType )
        {
            return this.gamecirclekit.isDone;
        }
        return false;
    }

    // SocialPlatformにリーダーボードの記録を送信する
    public bool SendLeaderboardScore(string id, long score)
    {
        if( MarketType.APPSTORE == App.marketType )
        {
	        if (false == gamecenterkit.isInitialized)
	        {
		        return false;
	        }

	        if (false == gamecenterkit.isLogin)
            {
		        return false;
	        }

	        gamecenterkit.SendLeaderboardScore(id, score);
        }
        else if( MarketType.GOOGLEPLAY == App.marketType )
        {
	        if (false == gameserviceskit.isInitialized)
	        {
		        return false;
	        }

	        if (false == gameserviceskit.isLogin)
            {
		        return false;
	        }

	        gameserviceskit.SendLeaderboardScore(id, score);
        }
        else if( MarketType.AMAZONAPPSTORE == App.marketType )
        {
	        if (false == gamecirclekit.isInitialized)
	        {
		        return false;
	        }

	        if (false == gamecirclekit.isLogin)
            {
		        return false;
	        }

	        gamecirclekit.SendLeaderboardScore(id, score);
        }

		// Reached after a request is issued, and also when the market type matches no branch and
		// nothing is sent.
		return true;
	}

    // SocialPlatformにアチーブメントの進捗を送信する
	public bool SendAchievementUnlock (MasterTrophy mt, AchievementRecord rec)
	{
        // 解除でなくパーセントで制御する実績の場合は送信せず、マークだけする
        if (false == rec.complete && 0 == mt.continuous)
        {
            return false;
        }

		// A completed record reports 100 and an incomplete one with continuous set reports 0. For
		// example, rec.complete false with mt.continuous 1 sends a progress of 0.0.
		double progress = 100.0;
        if( false == rec.complete )
		{
			progress = 0.0;
		}

        // Marks the record uploaded only when it is complete and the kit reported no error, so a
        // 0-progress report leaves uploadSocialPlatform false.
        Action<string> complete = (error) => {
            if (rec.complete && null == error)
            {
                rec.uploadSocialPlatform = true;
            }
        };

        if( MarketType.APPSTORE == App.marketType )
        {
	        if (false == gamecenterkit.isInitialized)
	        {
		        return false;
	        }

	        if (false == gamecenterkit.isLogin)
            {
		        return false;
	        }

	        gamecenterkit.SendAchievementUnlock(mt.gamecenter_id, progress, complete);
        }
        else if( MarketType.GOOGLEPLAY == App.marketType )
        {
            if (false == gameserviceskit.isInitialized)
	        {
		        return false;
	        }

	        if (false == gameserviceskit.isLogin)
            {
		        return false;
	        }

	        gameserviceskit.SendAchievementUnlock(mt.gpgameservices_id, progress, complete);
        }
        else if( MarketType.AMAZONAPPSTORE == App.marketType )
        {
            // amazonでは解除のみ
            if (rec.complete)
            {
                if (false == gamecirclekit.isInitialized)
    	        {
    		        return false;
    	        }

    	        if (false == gamecirclekit.isLogin)
                {
    		        return false;
    	        }

    	        // No callback is passed on this path, so uploadSocialPlatform is not set here. An
    	        // incomplete record on this market returns true without sending anything.
    	        gamecirclekit.SendAchievementUnlock(mt.gamecircle_id, progress);
            }
        }

		return true;
	}
	
    /// <summary>
    /// If the kit's Login finishes synchronously, the loop exits on the first check; otherwise it
    /// yields one frame per check.
    /// </summary>
    private IEnumerator gamecenter_login_proceed()
    {
        this.gamecenterkit.Login();

        while (false == this.gamecenterkit.isDone)
        {
            yield return null;
        }
        
        this.isDone = true;
    }

    private IEnumerator gpgameservices_login_proceed()
    {
        this.gameserviceskit.Login();

        while (false == this.gameserviceskit.isDone)
        {
            yield return null;
        }
        
        this.isDone = true;
    }

    private IEnumerator gamecircle_login_proceed()
    {
        this.gamecirclekit.Login();

        while (false == this.gamecirclekit.isDone)
        {
            yield return null;
        }
        
        this.isDone = true;
    }

    public static SocialPlatformSDKBridge GetObjectInScene()
    {
        // FindGameObjectWithTag finds only active objects, and the result is null when none
        // carries the tag. GetComponent can also return null if the tagged object lacks this
        // component.
        GameObject socialPlatformObj = GameObject.FindGameObjectWithTag("socialplatform");
        if (null == socialPlatformObj)
        {
            return null;
        }
        return socialPlatformObj.GetComponent<SocialPlatformSDKBridge>();
    }
}
