// The device's Google Play account, from the start's options: `--google-play ID` signs that account in on the device and
// `--friends ID,ID` names its friends; without them nobody is signed in.
using System;
using GooglePlayGames;

public static class SignInOptions
{
	public static void Read(string[] args)
	{
		int i = Array.IndexOf(args, "--google-play");
		PlayGamesLocalUser.s_account_id = i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
		i = Array.IndexOf(args, "--friends");
		PlayGamesLocalUser.s_friend_ids = i >= 0 && i + 1 < args.Length ? args[i + 1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
	}
}
