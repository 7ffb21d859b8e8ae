// The start's online objects, as the title scene holds them: the account service client, the automatic
// account, the broadcast label and the banner. Their addresses point at the game-server stand-in
// (stubs/GameServer) on this machine: the root comes from the environment variable GAME_SERVER_URL, or
// http://127.0.0.1:8090/.
using System;
using UnityEngine;

public static partial class Example
{
	public static string ServerRoot = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8090/";

	/// <summary>CBManager (logging purchases), AutoRegUser (app version 1), WebBrocast and WWWTexture.</summary>
	public static void BuildOnline()
	{
		GameObject go = new GameObject("CB");
		go.SetActive(false);
		CBManager cb = go.AddComponent<CBManager>();
		cb.urlRootProduction = ServerRoot;
		cb.LogEnable = true;
		AutoRegUser reg = go.AddComponent<AutoRegUser>();
		reg.wpath = ServerRoot + "version.txt";
		reg.vstr = 1;
		reg.smes = "A new version is out: please update.";
		reg.debugTxt = new GameObject("VersionText").AddComponent<GUIText>();
		go.SetActive(true);

		GameObject broadcast = new GameObject("Broadcast");
		broadcast.SetActive(false);
		broadcast.AddComponent<UILabel>();
		broadcast.AddComponent<WebBrocast>().url = ServerRoot + "broadcast.txt";
		broadcast.SetActive(true);

		GameObject banner = new GameObject("Banner");
		banner.SetActive(false);
		banner.AddComponent<UITexture>();
		banner.AddComponent<WWWTexture>().webUrl = ServerRoot + "serverinfo.txt";
		banner.SetActive(true);
	}
}
