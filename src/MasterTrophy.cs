/*
 * Loads trophy definitions from a column-based text table and keeps them in a static id lookup
 * plus an array sorted by sort key. Initialize builds a new dictionary, skips the first row as a
 * header and turns each later row into an instance. It then sets Lists and isLoaded. Release drops
 * the dictionary and clears the flag but leaves Lists as it was. Get needs the dictionary to
 * exist, while GetAll and Count return null or 0 when it does not.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;



public sealed class MasterTrophy
{
    /// <summary>
    /// These are the column positions in each row, and MAX is the column count handed to the
    /// parser. The reserverid columns are never read.
    /// </summary>
    enum CIdx
    {
        id,
        sort,
        type,
        data_value,
        data_string1,
        data_string2,
        bonus,
        continuous,
        unlocked_name,
        locked_description,
        unlocked_description,
        facebook_text_id,
        twitter_text_id,
        gamecenter_id,
        googleplayachievement_id,
        playphoneachievement_id,
		gamecircleachievement_id,
		reserverid_1,
		reserverid_2,
		reserverid_3,
		reserverid_4,

        MAX
    }
    //	実績トリガータイプ
    public enum AchievementType
    {
        REINFORCE,
        SCORE,
        INVALID,
    }

    /// <summary>
    /// Set to true at the end of Initialize and cleared by Release.
    /// </summary>
    public static bool isLoaded = false;

    public string id;
    public int sortKey;
    public AchievementType trophy_type = AchievementType.INVALID;
    /// <summary>
    /// These values are held as ObscuredInt from the imported anti-cheat types rather than as plain
    /// ints.
    /// </summary>
    public ObscuredInt bonusDiamond;
    public ObscuredInt data_value;
    public string data_string1;
    public string data_string2;
    public int continuous;
    public string name;
    public string locked_description;
    public string unlocked_description;
    public string facebook;
    public string twitter;
    public string gamecenter_id;
    public string gpgameservices_id;
    public string playphone_id;
	public string gamecircle_id;

    /// <summary>
    /// Sorted by sortKey and replaced on each Initialize. Release does not clear it.
    /// </summary>
    public static MasterTrophy[] Lists
    {
        get;
        private set;
    }

    private static Dictionary<string, MasterTrophy> dic;

    /// <summary>
    /// Returns null for an unknown id. Before Initialize, or after Release, dic is null and the
    /// lookup throws.
    /// </summary>
    public static MasterTrophy Get(string key)
    {
        MasterTrophy ret;
        if (!dic.TryGetValue(key, out ret))
        {
            return null;
        }
        return ret;
    }
    /// <summary>
    /// Returns a new array in dictionary enumeration order, not in sort order; use Lists for sorted
    /// order. Returns null when nothing is loaded.
    /// </summary>
    public static MasterTrophy[] GetAll()
    {
        if (dic == null || dic.Count <= 0)
        {
            return null;
        }
        MasterTrophy[] array = new MasterTrophy[dic.Count];
        int arrayIndex = 0;
        foreach (var pair in dic)
        {
            array[arrayIndex] = pair.Value;
            ++arrayIndex;
        }
        return array;
    }
    public static int Count
    {
        get
        {
            if (dic == null)
            {
                return 0;
            }
            return dic.Count;
        }
    }
    public static void Release()
    {
        dic = null;
        isLoaded = false;
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "Score", an empty string or null all give INVALID.
    /// </summary>
    public static AchievementType ConvertToTrophyType(string s)
    {
        if ("reinforce".Equals(s))
        {
            return AchievementType.REINFORCE;
        }
        else if ("score".Equals(s))
        {
            return AchievementType.SCORE;
        }

        return AchievementType.INVALID;
    }

    /// <summary>
    /// Always returns 0. A repeated id makes dic.Add throw, which ends the load before Lists and
    /// isLoaded are set.
    /// </summary>
    public static int Initialize(string filetext)
    {
        dic = new Dictionary<string, MasterTrophy>();

        var hMasterParser = new AsciiMasterParser(( int )CIdx.MAX, filetext);

        MasterTrophy master;

        string spare;
        List<MasterTrophy> list = new List<MasterTrophy>(32);

        // The first row is read and discarded as the header.
        hMasterParser.ReadLine();
        while (hMasterParser.ReadLine())
        {
            master = new MasterTrophy();
            master.id = MetroString.Intern(hMasterParser.String((int)CIdx.id));
            master.trophy_type = ConvertToTrophyType(hMasterParser.String((int)CIdx.type));
            master.sortKey = hMasterParser.Integer((int)CIdx.sort);
            master.data_value = hMasterParser.Integer((int)CIdx.data_value);

            // nullも落とすぞ
            spare = hMasterParser.String((int)CIdx.data_string1);
            // Empty cells leave the field at its default of null, so readers only need a null
            // check.
            if (spare != null && spare.Length > 0)
            {
                master.data_string1 = spare;
            }
            spare = hMasterParser.String((int)CIdx.data_string2);
            if (spare != null && spare.Length > 0)
            {
                master.data_string2 = spare;
            }

            master.bonusDiamond = hMasterParser.Integer((int)CIdx.bonus);
            master.continuous = hMasterParser.Integer((int)CIdx.continuous);
            master.name = MetroString.Intern(hMasterParser.String((int)CIdx.unlocked_name));
            master.locked_description = MetroString.Intern(hMasterParser.String((int)CIdx.locked_description));
            master.unlocked_description = MetroString.Intern(hMasterParser.String((int)CIdx.unlocked_description));
            master.facebook = MetroString.Intern(hMasterParser.String((int)CIdx.facebook_text_id));
            master.twitter = MetroString.Intern(hMasterParser.String((int)CIdx.twitter_text_id));

            // nullも落とすぞ
            spare = hMasterParser.String((int)CIdx.gamecenter_id);
            if (spare != null && spare.Length > 0)
            {
                master.gamecenter_id = spare;
            }
            // nullも落とすぞ
            spare = hMasterParser.String((int)CIdx.googleplayachievement_id);
            if (spare != null && spare.Length > 0)
            {
                master.gpgameservices_id = spare;
            }
            // nullも落とすぞ
            spare = hMasterParser.String((int)CIdx.playphoneachievement_id);
            if (spare != null && spare.Length > 0)
            {
                master.playphone_id = spare;
            }
			// nullも落とすぞ
			spare = hMasterParser.String((int)CIdx.gamecircleachievement_id);
			if (spare != null && spare.Length > 0)
			{
				master.gamecircle_id = spare;
			}

            list.Add(master);
            dic.Add(master.id, master);
        }

        // The comparator subtracts sort keys; for example, keys 5 and 2 give 3, so 2 sorts first.
        // List.Sort is not stable, so rows with equal keys can come out in any order.
        list.Sort((MasterTrophy mcs1, MasterTrophy mcs2) => { return mcs1.sortKey - mcs2.sortKey; });
        Lists = list.ToArray();
        // ToArray made a separate array, so clearing the list does not touch Lists.
        list.Clear();


        isLoaded = true;

        return 0;
    }

}
