/*
 * Drives the AGS client SDK for service start-up, score and achievement submission, player profile
 * and overlays, reporting through isDone, error and userID for callers to poll. Results arrive as
 * static SDK events, which OnEnable subscribes and OnDisable removes, so the handlers run only
 * while the component is enabled. Initialize starts the service; serviceReadyHandler then
 * initializes the sub-clients and requests the local profile, whose handlers fill userID. isLogin
 * is not stored but asks the SDK each time whether the service is ready. Public calls check
 * readiness through checkInitialize, which ends the call with an error instead of waiting.
 */
using UnityEngine;
using System.Collections.Generic;

// GameCircle SDK main class.
public class AppGameCircle : MonoBehaviour
{
	public enum DashboardType {
		ROOT,
		LEADERBOARD,
		ACHIEVEMENT,
	}
	
    public bool isInitialized { get; private set; }
    public bool isLogin { get { return _islogin(); } }
    public bool isDone { get; private set; }
    public string error { get; private set; }
    public string userID { get; private set; }
	
	/// <summary>
	/// Feature flags remembered by Initialize, so that Login can restart the service with the same
	/// choices. They are false until Initialize is first called.
	/// </summary>
	bool _usesLeaderboards;
	bool _usesAchievements;
	bool _usesWhispersync;
	/// <summary>
	/// Last profile received. It is null until PlayerAliasReceived runs and again after
	/// PlayerAliasFailed.
	/// </summary>
	AGSProfile _profile;

    // ------------------------------------------------------------------------
    // Main routine

    // Called when this script instance is being loaded.
	void Awake ()
	{
        // init state.
        this.isInitialized = false;
        this.userID = string.Empty;
        this.error = null;
        this.isDone = false;
        this._profile = null;
		
		// automatic DontDestroyOnLoad();
		DontDestroyOnLoad(this.gameObject);
	}

    // This function is called when the behaviour becomes enabled or active.
	void OnEnable()
	{
		// Setup core events
		AGSClient.ServiceReadyEvent += serviceReadyHandler;
		AGSClient.ServiceNotReadyEvent += serviceNotReadyHandler;
		
		// setup leaderboard client events
		AGSLeaderboardsClient.SubmitScoreSucceededEvent += submitScoreSucceeded;
		AGSLeaderboardsClient.SubmitScoreFailedEvent += submitScoreFailed;
		AGSLeaderboardsClient.RequestLeaderboardsFailedEvent += RequestLeaderboardsFailed;
		AGSLeaderboardsClient.RequestLeaderboardsSucceededEvent += RequestLeaderboardsSucceeded;
		
		// setup achievement client events
		AGSAchievementsClient.UpdateAchievementSucceededEvent += updateAchievementSucceeded;
		AGSAchievementsClient.UpdateAchievementFailedEvent += updateAchievementFailed;
		
		// setup profile events
		AGSProfilesClient.PlayerAliasReceivedEvent += PlayerAliasReceived;
		AGSProfilesClient.PlayerAliasFailedEvent += PlayerAliasFailed;
	}

    // This function is called when the behaviour becomes disabled or inactive.
	void OnDisable()
	{
		// Core events
		AGSClient.ServiceReadyEvent -= serviceReadyHandler;
		AGSClient.ServiceNotReadyEvent -= serviceNotReadyHandler;
		
		// Remove Leaderboard client events
		AGSLeaderboardsClient.SubmitScoreSucceededEvent -= submitScoreSucceeded;
		AGSLeaderboardsClient.SubmitScoreFailedEvent -= submitScoreFailed;
		AGSLeaderboardsClient.RequestLeaderboardsFailedEvent -= RequestLeaderboardsFailed;
		AGSLeaderboardsClient.RequestLeaderboardsSucceededEvent -= RequestLeaderboardsSucceeded;
		
		// Remove Achievement client events
		AGSAchievementsClient.UpdateAchievementSucceededEvent -= updateAchievementSucceeded;
		AGSAchievementsClient.UpdateAchievementFailedEvent -= updateAchievementFailed;
		
		// Remove Profile events
		AGSProfilesClient.PlayerAliasReceivedEvent -= PlayerAliasReceived;
		AGSProfilesClient.PlayerAliasFailedEvent -= PlayerAliasFailed;
	}
	
    // ------------------------------------------------------------------------
    // using method.

    bool checkInitialize ()
    {
        // Requires both the initialized flag and a ready service. On failure it sets isDone and
        // error itself, so a poller finishes instead of waiting for an event that will not come.
        if (false == this.isInitialized || false == this._islogin())
        {
            this.isDone = true;
            this.error = "not initialized/ service ready";
            return false;
        }
        return true;
    }

    bool _islogin ()
    {
        return AGSClient.IsServiceReady();
    }

    public void Initialize (bool usesLeaderboards, bool usesAchievements, bool usesWhispersync)
    {
		// save for login
		this.isDone = false;
		this.error = null;
		this._usesLeaderboards = usesLeaderboards;
		this._usesAchievements = usesAchievements;
		this._usesWhispersync = usesWhispersync;
		
        // Completion arrives later through serviceReadyHandler or serviceNotReadyHandler, which
        // set isDone.
        AGSClient.Init(usesLeaderboards, usesAchievements, usesWhispersync);
    }

    void serviceNotReadyHandler (string error)
    {
        this.isInitialized = false;
        this.isDone = true;
		this.error = "service is not ready";
    }

    void serviceReadyHandler ()
    {
        // service ready - initialize Profile and request data.

        this.isInitialized = true;
        this.isDone = true;
        this.error = null;
		
        AGSClient.SetPopUpEnabled(true);
		AGSClient.SetPopUpLocation(GameCirclePopupLocation.TOP_CENTER);
		
        AGSProfilesClient.Initialize();
        AGSAchievementsClient.Initialize();
        AGSLeaderboardsClient.Initialize();
        AGSWhispersyncClient.Initialize();
		
        // The answer comes through PlayerAliasReceived or PlayerAliasFailed, which set userID.
        // isDone is already true before then, so userID may still be empty when a login poll
        // finishes.
        AGSProfilesClient.RequestLocalPlayerProfile();
    }

    void RequestLeaderboardsFailed(string inerror)
    {
        this.error = inerror;
        this.isDone = true;
    }
	
    /// <summary>
    /// Also counts as a successful initialization, setting the same flags as serviceReadyHandler.
    /// </summary>
    void RequestLeaderboardsSucceeded (List<AGSLeaderboard> leaderboards)
    {
        this.isInitialized = true;
		this.isDone = true;
        this.error = null;
    }

    public void Login ()
    {
		// An already-ready service completes synchronously. Otherwise the service is started again
		// with the flags from the last Initialize call.
		if( AGSClient.IsServiceReady() )
		{
	        this.error = null;
	        this.isDone = true;
			return;
		}
        this.Initialize(this._usesLeaderboards, this._usesAchievements, this._usesWhispersync);
    }

    public void SendLeaderboardScore (string leaderboardId, long score)
    {
        if (false == this.checkInitialize())
        {
            return;
        }

        this.isDone = false;
        this.error = null;
		// The outcome comes through submitScoreSucceeded or submitScoreFailed. The handlers ignore
		// leaderboardId, so isDone and error reflect whichever submission event fired last.
		AGSLeaderboardsClient.SubmitScore(leaderboardId, score);
    }

    void submitScoreSucceeded (string leaderboardId)
    {
        this.error = null;
		this.isDone = true;
    }

    void submitScoreFailed (string leaderboardId, string inerror)
    {
		this.error = inerror;
		this.isDone = true;
	}
	
    public void SendAchievementUnlock (string achievementId, double progress = 100.0)
	{
        if( false == this.checkInitialize() )
        {
            return;
        }

        this.isDone = false;
        this.error = null;
		// The SDK takes a float, so the double is narrowed; 100.0 becomes 100f.
		AGSAchievementsClient.UpdateAchievementProgress(achievementId, (float)progress);
	}

    void updateAchievementSucceeded (string achievementId)
    {
        this.error = null;
        this.isDone = true;
    }

    void updateAchievementFailed (string achievementId, string inerror)
    {
		this.error = inerror;
		this.isDone = true;
	}

    // Profile.
    void PlayerAliasReceived (AGSProfile profile)
    {
        this._profile = profile;
        // userID takes the profile's playerId.
        this.userID = this._profile.playerId;
    }
    
    void PlayerAliasFailed (string errorMessage)
    {
        this._profile = null;
        this.userID = string.Empty;
    }

    // ダッシュボード表示
    public void ShowDashboard(DashboardType type)
    {
		// この中で処理が終わる
		this.isDone = false;
        // checkInitialize has already set isDone and error on this path; isDone is set again
        // before returning.
        if( false == this.checkInitialize() )
        {
			this.isDone = true;
            return;
        }

        // Each type opens its own overlay and returns at once, so isDone does not wait for the
        // overlay to close.
        switch( type )
        {
        case DashboardType.ROOT:
	        AGSClient.ShowGameCircleOverlay();
            break;
            
        case DashboardType.LEADERBOARD:
	        AGSLeaderboardsClient.ShowLeaderboardsOverlay();
            break;
            
        case DashboardType.ACHIEVEMENT:
        	AGSAchievementsClient.ShowAchievementsOverlay();
            break;
        }
		this.isDone = true;
    }
}
