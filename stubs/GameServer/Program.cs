// Stand-in for the game's web services, run on this machine: the account service of CBManager
// (users, leaderboards, achievements, friends, inventory and user files, kept in memory while it
// runs), the gem-code check of the title and world map, the text the shop reads its pack sizes
// and the banner's address from, the remote version AutoRegUser compares with, the broadcast text
// and the banner image. It listens on 127.0.0.1 on the port given first on its command line:
//   GameServer <port> [--code KEY=GEMS]... [--version N] [--broadcast TEXT] [--serverinfo TEXT]
// It knows no gem code unless one is given; the version, broadcast and server info are empty unless
// given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;

public static class GameServer
{
	class User
	{
		public long Id;
		public string GUID, Username, Password, Email, CustomData = "{}";
		public HashSet<long> Friends = new HashSet<long>();
	}

	class Record
	{
		public long Id, UserId;
		public string Name, CustomData = "{}";
		public int Quantity;
		public byte[] File;
	}

	class Score
	{
		public long UserId;
		public double Value;
		public DateTime At;
	}

	static readonly object gate = new object();
	static readonly List<User> users = new List<User>();
	static readonly Dictionary<long, List<Score>> scores = new Dictionary<long, List<Score>>();
	static readonly Dictionary<(long, long), int> progress = new Dictionary<(long, long), int>();
	static readonly List<Record> inventory = new List<Record>();
	static readonly List<Record> files = new List<Record>();
	static readonly Dictionary<string, int> codes = new Dictionary<string, int>();
	static readonly HashSet<string> usedCodes = new HashSet<string>();
	static string version = "", broadcast = "", serverInfo = "";
	static long nextId = 1;
	const int PageSize = 10;

	public static void Main(string[] args)
	{
		Start(args).WaitForShutdown();
	}

	/// <summary>Starts the server with the command line's settings and returns it running.</summary>
	public static WebApplication Start(string[] args)
	{
		for(int i = 1; i < args.Length; i++)
		{
			if(args[i] == "--code")
			{
				string[] kv = args[++i].Split('=');
				codes[kv[0].ToUpper()] = int.Parse(kv[1]);
			}
			else if(args[i] == "--version")
				version = args[++i];
			else if(args[i] == "--broadcast")
				broadcast = args[++i];
			else if(args[i] == "--serverinfo")
				serverInfo = args[++i];
		}
		var builder = WebApplication.CreateSlimBuilder();
		builder.WebHost.UseUrls("http://127.0.0.1:" + int.Parse(args[0]));
		WebApplication app = builder.Build();
		app.Map("/{**path}", Handle);
		app.Start();
		return app;
	}

	static async Task Handle(HttpContext context)
	{
		string page = context.Request.Path.Value.Split('/').Last();
		IFormCollection form = context.Request.HasFormContentType ? await context.Request.ReadFormAsync() : null;
		Func<string, string> field = name => form != null ? form[name].ToString() : "";
		lock(gate)
		{
			User me = users.FirstOrDefault(u => u.Id.ToString() == field("UID") && u.GUID == field("UGUID"));
			switch(page)
			{
			case "users.php": Reply(context, Users(field, me)); return;
			case "leaderboards.php": Reply(context, Leaderboards(field, me)); return;
			case "achievements.php": Reply(context, Achievements(field, me)); return;
			case "friends.php": Reply(context, Friends(field, me)); return;
			case "inventory.php": Reply(context, Records(inventory, field, me, null)); return;
			case "user_files.php": Reply(context, Records(files, field, me, form?.Files["File"])); return;
			case "gemcode.php": Text(context, GemCode(field("key"))); return;
			case "serverinfo.txt": Text(context, serverInfo); return;
			case "version.txt": Text(context, version); return;
			case "broadcast.txt": Text(context, broadcast); return;
			case "banner.png": context.Response.ContentType = "image/png"; context.Response.Body.WriteAsync(BlankPng).AsTask().Wait(); return;
			}
		}
		context.Response.StatusCode = 404;
	}

	static object Users(Func<string, string> field, User me)
	{
		switch(field("action"))
		{
		case "create":
			if(users.Any(u => u.Username == field("Username")))
				return Fail("Username already exists");
			var user = new User { Id = nextId++, GUID = Guid.NewGuid().ToString(), Username = field("Username"), Password = field("Password"), Email = field("Email"), CustomData = Or(field("CustomData")) };
			users.Add(user);
			return Ok(UserJson(user));
		case "login":
			User found = users.FirstOrDefault(u => u.Username == field("Username") && u.Password == field("Password"));
			return found == null ? Fail("Invalid username or password") : Ok(UserJson(found));
		case "logout":
			return Ok("");
		case "update":
			if(me == null)
				return Fail("No user logged in");
			me.CustomData = Or(field("CustomData"));
			return Ok(UserJson(me));
		}
		return Fail("Unknown action");
	}

	static object Leaderboards(Func<string, string> field, User me)
	{
		long board = long.Parse(Or(field("IdLeaderboard"), "0"));
		if(!scores.ContainsKey(board))
			scores[board] = new List<Score>();
		// A player's place is his best score within the interval: 0 all time, 1 the last week, 2 today.
		DateTime since = field("Interval") == "1" ? DateTime.Now.AddDays(-7) : field("Interval") == "2" ? DateTime.Today : DateTime.MinValue;
		var ranking = scores[board].Where(s => s.At >= since).GroupBy(s => s.UserId).Select(g => new { User = g.Key, Best = g.Max(s => s.Value) }).OrderByDescending(s => s.Best).ToList();
		switch(field("action"))
		{
		case "load":
			return Ok(JsonSerializer.Serialize(new { Id = board }));
		case "score":
			if(me == null)
				return Fail("No user logged in");
			scores[board].Add(new Score { UserId = me.Id, Value = double.Parse(field("Score")), At = DateTime.Now });
			return Ok("");
		case "highscore":
			int pageNo = Math.Max(1, int.Parse(Or(field("Page"), "1")));
			var rows = ranking.Skip((pageNo - 1) * PageSize).Take(PageSize).Select((s, i) => new Dictionary<string, object> { ["Rank"] = (pageNo - 1) * PageSize + i + 1, ["Score"] = s.Best, ["User"] = UserJson(users.First(u => u.Id == s.User)) });
			return new Dictionary<string, object> { ["total"] = ranking.Count, ["pages"] = (ranking.Count + PageSize - 1) / PageSize, ["results"] = rows.ToList() };
		case "highscore_account":
			int rank = ranking.FindIndex(s => s.User.ToString() == field("Id")) + 1;
			if(rank == 0)
				return Fail("No score");
			return new Dictionary<string, object> { ["Rank"] = rank, ["Score"] = ranking[rank - 1].Best, ["Page"] = (rank - 1) / PageSize + 1 };
		}
		return Fail("Unknown action");
	}

	static object Achievements(Func<string, string> field, User me)
	{
		if(me == null)
			return Fail("No user logged in");
		switch(field("action"))
		{
		case "load":
			return Results(progress.Where(p => p.Key.Item1 == me.Id).Select(p => (object)new Dictionary<string, object> { ["Id"] = p.Key.Item2, ["Progress"] = p.Value }));
		case "progress":
			progress[(me.Id, long.Parse(field("IdAchievement")))] = int.Parse(field("Progress"));
			return Ok("");
		}
		return Fail("Unknown action");
	}

	static object Friends(Func<string, string> field, User me)
	{
		if(me == null)
			return Fail("No user logged in");
		User other = users.FirstOrDefault(u => field("Username") != "" ? u.Username == field("Username") : u.Id.ToString() == field("Id"));
		switch(field("action"))
		{
		case "list":
			User of = users.FirstOrDefault(u => u.Id.ToString() == field("Id")) ?? me;
			return Results(users.Where(u => of.Friends.Contains(u.Id)).Select(u => (object)JsonDocument.Parse(UserJson(u)).RootElement));
		case "add":
		case "delete":
			if(other == null)
				return Fail("User not found");
			if(field("action") == "add")
				me.Friends.Add(other.Id);
			else
				me.Friends.Remove(other.Id);
			return Ok("");
		}
		return Fail("Unknown action");
	}

	// Inventory items and user files: a user's records, listed for the user whose Id is asked (the
	// logged-in one when none is), saved (new when Id is 0, else replaced) and deleted by Id.
	static object Records(List<Record> list, Func<string, string> field, User me, IFormFile file)
	{
		if(me == null)
			return Fail("No user logged in");
		long id = long.Parse(Or(field("Id"), "0"));
		Record record = list.FirstOrDefault(r => r.Id == id && r.UserId == me.Id);
		switch(field("action"))
		{
		case "list":
			return Results(list.Where(r => r.UserId == (id == 0 ? me.Id : id)).Select(r => (object)new Dictionary<string, object> { ["Id"] = r.Id, ["Name"] = r.Name, ["Quantity"] = r.Quantity, ["CustomData"] = JsonDocument.Parse(r.CustomData).RootElement }));
		case "save":
			if(record == null)
				list.Add(record = new Record { Id = nextId++, UserId = me.Id });
			record.Name = field("Name");
			record.Quantity = int.Parse(Or(field("Quantity"), "0"));
			record.CustomData = Or(field("CustomData"));
			if(file != null)
			{
				var bytes = new MemoryStream();
				file.CopyTo(bytes);
				record.File = bytes.ToArray();
			}
			return Ok(record.Id.ToString());
		case "delete":
			if(record == null)
				return Fail("Not found");
			list.Remove(record);
			return Ok("");
		}
		return Fail("Unknown action");
	}

	// "null" for a code it does not know, "checked" for one already used, "done|GEMS" the first time.
	static string GemCode(string key)
	{
		key = key.ToUpper();
		if(!codes.ContainsKey(key))
			return "null";
		if(!usedCodes.Add(key))
			return "checked";
		return "done|" + codes[key];
	}

	static string UserJson(User u)
	{
		return JsonSerializer.Serialize(new Dictionary<string, object> { ["Id"] = u.Id, ["GUID"] = u.GUID, ["Username"] = u.Username, ["Email"] = u.Email, ["CustomData"] = JsonDocument.Parse(u.CustomData).RootElement });
	}

	static string Or(string value, string otherwise = "{}")
	{
		return string.IsNullOrEmpty(value) || value == "null" ? otherwise : value;
	}

	static object Ok(string message)
	{
		return new Dictionary<string, object> { ["success"] = true, ["message"] = message };
	}

	static object Fail(string message)
	{
		return new Dictionary<string, object> { ["success"] = false, ["message"] = message };
	}

	static object Results(IEnumerable<object> rows)
	{
		return new Dictionary<string, object> { ["success"] = true, ["results"] = rows.ToList() };
	}

	static void Reply(HttpContext context, object body)
	{
		Text(context, JsonSerializer.Serialize(body));
	}

	static void Text(HttpContext context, string text)
	{
		context.Response.ContentType = "text/plain; charset=utf-8";
		context.Response.WriteAsync(text).Wait();
	}

	// A 1x1 white PNG: the banner's blank placeholder.
	static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");
}
