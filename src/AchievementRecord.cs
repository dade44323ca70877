/*
 * Holds the unlock state of one achievement and converts it to and from a list of string key/value
 * pairs for storage. A new record starts locked and not yet reported. SocialPlatformSDKBridge sets
 * uploadSocialPlatform once a report of a completed record comes back without error.
 */
using System.Collections.Generic;

//-----------------------------------------------------------------------------
//  アチーブメントのレコード
//-----------------------------------------------------------------------------
// complete:                その実績が解除されたかどうか
//                          達成率を設定されている実績の場合、100%到達の瞬間を
//                          解除とする
// uploadSocialPlatform:    SocialPlatformにアップデートを送信したかどうか
public sealed class AchievementRecord
{
    public AchievementRecord(string recid )
    {
        this.id = recid;
        this.complete = false;
        this.uploadSocialPlatform = false;
    }

    public string id            { get; private set; }
    public bool   complete;
    public bool   uploadSocialPlatform;

    /// <summary>
    /// Writes the bools with bool.ToString, giving "True" or "False", which is the form Deserialize
    /// compares against.
    /// </summary>
    public List<KeyValuePair<string, string>> Serialize()
    {
        List<KeyValuePair<string, string>> wlist = new List<KeyValuePair<string, string>>();
        wlist.Add( new KeyValuePair<string,string>("id", this.id ) );
        wlist.Add( new KeyValuePair<string,string>("complete", this.complete.ToString() ) );
        wlist.Add( new KeyValuePair<string,string>("uploadsocialplatform", this.uploadSocialPlatform.ToString() ) );
        return wlist;
    }

    /// <summary>
    /// Only the two flags are read. id stays as set by the constructor, unknown keys are ignored,
    /// and a missing key leaves its field unchanged. Any value other than "True", including "true",
    /// reads as false.
    /// </summary>
    public void Deserialize(List<KeyValuePair<string, string>> list)
    {
		string trueString = true.ToString();
        foreach (KeyValuePair<string, string> pair in list)
        {
            if (pair.Key == "complete")
            {
				this.complete = (pair.Value == trueString);
            }
            else if (pair.Key == "uploadsocialplatform")
            {
				this.uploadSocialPlatform = (pair.Value == trueString);
            }
        }
    }
}
