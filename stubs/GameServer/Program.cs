// Stand-in for the game's own HTTP servers (api.game.example:8888 and mail-api.example:8888; the
// engine stand-in sends every game URL here): the endpoints the game calls, answered as JSON from
// what the requests send and what GameState holds in memory.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
	public static class Program
	{
		const string DefaultUrl = "http://127.0.0.1:8888";

		// Listens on http://127.0.0.1:8888 unless --urls says otherwise; --events KEY=VALUE,... turns events on (GameState).
		public static void Main(string[] args)
		{
			WebApplication _app = Build(args);
			_app.Start();
			Console.WriteLine("Game server stand-in listening on " + string.Join(", ", _app.Urls));
			_app.WaitForShutdown();
		}

		// Starts a fresh in-process copy (its own empty state) on url; stop it with StopAsync/DisposeAsync.
		public static WebApplication Start(string url, string events = null)
		{
			WebApplication _app = Build(events == null ? new[] { "--urls", url } : new[] { "--urls", url, "--events", events });
			_app.Start();
			return _app;
		}

		static WebApplication Build(string[] args)
		{
			WebApplicationBuilder _builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
			if (string.IsNullOrEmpty(_builder.Configuration["urls"]))
				_builder.WebHost.UseUrls(DefaultUrl);
			_builder.Logging.SetMinimumLevel(LogLevel.Warning);
			WebApplication _app = _builder.Build();
			GameState _state = new GameState(_builder.Configuration["events"]);

			Map(_app, "/check/getGameData", f => _state.GetGameData(f("userId")));
			Map(_app, "/check/insertGameData", f => _state.InsertGameData(f("userId"), f("deviceGameData")));
			Map(_app, "/check/connectReward", f => _state.ConnectReward(f("userId")));
			Map(_app, "/user/nickCheck", f => _state.NickCheck(f("userNick")));
			Map(_app, "/user/nick", f => _state.SetNick(f("userId"), f("userNick")));
			Map(_app, "/event_accumulate/info", f => _state.AccumulateInfo(f("userId"), f("event_type")));
			Map(_app, "/event_accumulate/setData", f => _state.AccumulateSetData(f("userId"), f("event_type"), f("data")));
			Map(_app, "/event_accumulate/getReword", f => _state.AccumulateGetReward(f("userId"), f("event_type"), f("th")));
			Map(_app, "/event/gem", f => _state.AddGemUse(f("userId"), f("eventData")));
			Map(_app, "/event/gemResult", f => _state.GemResult(f("userId")));
			Map(_app, "/event/gemCrystalGet", f => _state.GemCrystalGet(f("userId"), f("type")));
			Map(_app, "/event/gemCrystalList", f => _state.GemCrystalList(f("userId")));
			Map(_app, "/event/target", f => _state.EventTarget(f("userId"), f("eventKey"), f("eventData")));
			Map(_app, "/pet/initPet", f => _state.InitPet(f("userId"), f("key"), f("dayPlus")));
			Map(_app, "/event/eventHero", f => _state.EventHero());
			Map(_app, "/pvp/setPvpInfo", f => _state.SetPvpInfo(f("userId"), f("userNick"), f("heroInfo"), f("itemInfo"), f("etcInfo")));
			Map(_app, "/pvp/getPvpEnemy", f => _state.GetPvpEnemy(f("userId")));
			Map(_app, "/pvp/setPvpResult", f => _state.SetPvpResult(f("userId"), f("type"), f("pvpKey")));
			Map(_app, "/rank/userResult", f => _state.RankUserResult(f("userId"), f("rankGb"), f("rankFloor"), f("rankTime")));
			Map(_app, "/rank/rankList", f => _state.RankList(f("userId"), f("rankGb")));
			Map(_app, "/rank/pastRank", f => _state.PastRank(f("userId")));
			Map(_app, "/mail/load", f => _state.LoadMail(f("userId")));
			return _app;
		}

		// Answers GET and POST alike; a field is read from the form first, then from the query string.
		static void Map(WebApplication app, string path, Func<Func<string, string>, Dictionary<string, object>> handler)
		{
			app.MapMethods(path, new[] { "GET", "POST" }, async (HttpContext _context) =>
			{
				IFormCollection _form = _context.Request.HasFormContentType ? await _context.Request.ReadFormAsync() : null;
				Func<string, string> _field = _name =>
				{
					if (_form != null && _form.ContainsKey(_name))
						return _form[_name].ToString();
					return _context.Request.Query.ContainsKey(_name) ? _context.Request.Query[_name].ToString() : null;
				};
				return Results.Content(JsonSerializer.Serialize(handler(_field)), "application/json; charset=utf-8");
			});
		}
	}
}
