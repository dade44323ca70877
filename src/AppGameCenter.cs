/*
 * Wraps Unity's Social API for login, score and achievement reporting and for showing the platform
 * UI, exposing progress through isDone and error for callers to poll. Each asynchronous call
 * clears isDone and error, and its callback fills them in. isInitialized becomes true only after a
 * successful login, and the score, achievement and dashboard calls do nothing until then. The
 * object persists across scene loads.
 */
using UnityEngine;

public class AppGameCenter : MonoBehaviour
{
	public enum DashboardType {
		ROOT,
		LEADERBOARD,
		ACHIEVEMENT,
	}

	public	bool	isInitialized
	{
		get;
		private set;
	}
	
    public	bool	isLogin
	{
		get;
		private set;
	}

    public bool isDone { get; private set; }
    public string error { get; private set; }
    public string userID { get; private set; }

    // ------------------------------------------------------------------------
    // Main routine

    // Called when this script instance is being loaded.
	void Awake()
    {
        // init state.
		this.isInitialized = false;
		this.isLogin = false;
        this.userID = string.Empty;
        this.error = null;
        this.isDone = false;
		
		DontDestroyOnLoad(this.gameObject);
	}

    // ------------------------------------------------------------------------
    // using method

    // ログイン処理
    public void Login()
    {
        // Cleared before authenticating, so a poller waits for processAuthentication instead of
        // seeing a previous result.
        this.isDone = false;
        this.error = null;

        // 認証開始.
        Social.localUser.Authenticate(processAuthentication);
    }

    /**
	 * 認証成功/失敗の処理.
     * ここに来た時点で認証の成否は確定している.
	 */
    private void processAuthentication(bool success)
    {
        if (success)
        {
            // Prefers the user name, falls back to the id, and then to an empty string, so userID
            // is not null after a successful login.
            this.userID = Social.localUser.userName;
            if( string.IsNullOrEmpty(this.userID) )
            {
                this.userID = Social.localUser.id;
                if (null == this.userID)
                {
                    this.userID = string.Empty;
                }
            }

            this.isLogin = true;
            this.error = null;
            this.isInitialized = true;
        }
        else
        {
            // On failure, isInitialized keeps its previous value and userID is left unchanged.
            this.error = "login fail";
            this.isLogin = false;
        }

        this.isDone = true;
    }
    
    // リーダーボード送信
    public void SendLeaderboardScore (string leaderboardId, long score)
	{
		// Returns without touching isDone or error, so a poller sees whatever the last operation
		// left.
		if (false == this.isInitialized)
        {
			return;
        }
        this.isDone = false;
        this.error = null;
		
		Social.ReportScore(score, leaderboardId, (bool result) =>
        {
			if( result == true )
            {
                this.error = null;
			}
            else
            {
				this.error = "fail send leaderboard score";
			}
			this.isDone = true;
		});
	}

    // アチーブメント送信
	public void SendAchievementUnlock(string achievementId, double progress = 100.0, System.Action<string> complete = null)
	{
		// progress is passed straight to Social.ReportProgress. complete, when given, receives
		// null on success or the error text, and it runs after isDone is set.
		if (false == this.isInitialized)
        {
			return;
        }
        this.isDone = false;
        this.error = null;

		Social.ReportProgress(achievementId, progress, (bool result) =>
        {
			if (result == true)
            {
                this.error = null;
            }
            else
            {
				this.error = "fail send leaderboard score";
			}
			this.isDone = true;
            
            if (null != complete)
            {
                complete(this.error);
            }
		});
	}

    // ダッシュボード表示
    public void ShowDashboard(DashboardType type)
    {
        this.isDone = false;
        if (false == this.isInitialized)
        {
            this.isDone = true;
            return;
        }

        // ROOT and LEADERBOARD open the same leaderboard UI. isDone is true again by the time this
        // returns.
        switch (type)
        {
        case DashboardType.ROOT:
            Social.ShowLeaderboardUI();
            break;
            
        case DashboardType.LEADERBOARD:
            Social.ShowLeaderboardUI();
            break;
            
        case DashboardType.ACHIEVEMENT:
            Social.ShowAchievementsUI();
            break;
        }
        this.isDone = true;
    }
}
