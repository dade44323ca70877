/*
 * Clip indexes of the sound dictionaries. GameSE values index the game SE SoundClipDictionary (the
 * four swipe sounds follow SWIPE_1), MenuSE values the menu one, and BGMIndex values
 * SoundBGM.bgmFileName.
 */
public enum GameSE
{
	SLASH,
	SWIPE_1,
	SHOUT = SWIPE_1 + 4,
	KOBAN,
}

public enum MenuSE
{
	NONE = -1,
}

public enum BossVoiceCommon
{
}

public static class BGMIndex
{
	public const int START = 0;
	public const int GAME01 = 1;
}
