// Stand-in for the game's own servers (api.game.example:8888 and mail-api.example:8888): what they
// hold, kept in memory, and the rules that turn a request into a reply. Every reply is a dictionary
// that Program writes out as JSON; all values are sent as strings, as the game strips quotes anyway.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class GameState
	{
		// Accumulate events: points needed for each reward level (inapp: csInappChargeRewardPopup.NextPoint,
		// charge: 60 a level in csFreeChargePopup) and the reward mailed for each level, as the popups show it.
		static readonly Dictionary<string, int[]> LevelPoints = new Dictionary<string, int[]>
		{
			{ "charge", new[] { 60, 60, 60, 60, 60 } },
			{ "inapp", new[] { 40, 80, 185, 320, 480, 670, 890, 1180, 1500, 1850, 2200, 2600 } },
		};

		static readonly Dictionary<string, string[][]> LevelRewards = new Dictionary<string, string[][]>
		{
			{ "charge", new[]
				{
					new[] { "Honor", "C", "5000" }, new[] { "RandomItem", "C", "1" }, new[] { "DungeonTicket", "C", "5" },
					new[] { "RainBow", "C", "150" }, new[] { "RandomHero", "C", "1" },
				} },
			{ "inapp", new[]
				{
					new[] { "ItemBox", "A", "1" }, new[] { "ItemBox", "A", "3" }, new[] { "Gem", "C", "50" },
					new[] { "ItemBox", "S", "3" }, new[] { "ItemBox", "W", "3" }, new[] { "ItemBox", "A", "1" },
					new[] { "AutoBoxOpen_Coupon", "C", "1" }, new[] { "Gem", "C", "800" }, new[] { "ItemBox", "A", "4" },
					new[] { "AutoBoxOpen_Coupon", "C", "3" }, new[] { "Gem", "C", "200" }, new[] { "AutoBoxOpen_Coupon", "C", "7" },
				} },
		};

		// PvP: a newcomer's points, points won or lost per result (a draw gains a little, as the result panel shows it), and the points each grade starts at
		// (grade 1 = Bronze .. 8 = Dia; below the first threshold is still grade 1).
		const int PvpStartPoint = 1000;
		static readonly Dictionary<string, int> PvpPointChange = new Dictionary<string, int> { { "W", 30 }, { "D", 10 }, { "L", -20 } };
		static readonly int[] PvpGradePoints = { 1000, 1100, 1300, 1600, 2000, 2500, 3100, 3800 };

		// Event switches and end times handed to the intro: all off unless the operator's setting names them.
		static readonly string[] EventKeys = { "EVENT_CHRISTMAS", "EVENT_XMAS2016_BUY", "EVENT_NEWYEAR", "EVENT_HALLOWEEN",
			"EVENT_LUCKYBOX", "EVENT_VALENTINE", "EVENT_GEMUSE", "EVENT_BIG_THREE", "EVENT_RIDDLEBOX", "EVENT_GOLDTOP",
			"EVENT_PVPENTER", "EVENT_PVPHONOR" };
		static readonly string[] EventEndTimeKeys = { "EVENT_VALENTINE_EndTime", "EVENT_QUARTZ_EndTime" };
		// The bounty (wanted) heroes, one a day in turn.
		static readonly string[] WantedKeys = { "Hero_77", "Hero_78", "Hero_79", "Hero_80", "Hero_81" };

		// The hero the gem-use event hands out.
		const string GemUseEventHero = "Hero_59";
		// Days away after which a login counts as a comeback.
		const int ComebackDays = 30;

		class SavedData
		{
			public string Data;
			public int Version;
			public DateTime UpdateAt;
		}

		class Accumulate
		{
			public int Total;
			public int Taken;
		}

		class Login
		{
			public DateTime LastDay;
			public int Count;
			public bool Comeback;
		}

		class Pvp
		{
			public int Point = PvpStartPoint;
			public int MaxGrade = 1;
			public HashSet<string> Rooms = new HashSet<string>();
			// The stored line-up (null until setPvpInfo), as JSON object texts.
			public string Nick;
			public string HeroInfo;
			public string ItemInfo;
			public string EtcInfo;
			public int StoredSeq;
		}

		class RankEntry
		{
			public int Floor;
			public int Time;
			public int Seq;

			// Higher floor first, then shorter time, then the earlier post.
			public bool Beats(RankEntry other)
			{
				if (Floor != other.Floor)
					return Floor > other.Floor;
				if (Time != other.Time)
					return Time < other.Time;
				return Seq < other.Seq;
			}
		}

		readonly object mLock = new object();
		readonly Dictionary<string, string> mNickOfUser = new Dictionary<string, string>();
		readonly Dictionary<string, string> mUserOfNick = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, SavedData> mSaved = new Dictionary<string, SavedData>();
		readonly Dictionary<string, Accumulate> mAccumulate = new Dictionary<string, Accumulate>();
		readonly Dictionary<string, int> mGemUse = new Dictionary<string, int>();
		readonly Dictionary<string, Login> mLogin = new Dictionary<string, Login>();
		readonly Dictionary<string, Pvp> mPvp = new Dictionary<string, Pvp>();
		readonly Dictionary<string, int> mGemCrystal = new Dictionary<string, int>();
		// board ("D", "M", "C") + season (Monday of the week) -> user -> best result of that week.
		readonly Dictionary<string, Dictionary<string, RankEntry>> mRanks = new Dictionary<string, Dictionary<string, RankEntry>>();
		readonly Dictionary<string, string> mEventTarget = new Dictionary<string, string>();
		readonly Dictionary<string, DateTime> mPetEnd = new Dictionary<string, DateTime>();
		readonly Dictionary<string, List<Dictionary<string, object>>> mMail = new Dictionary<string, List<Dictionary<string, object>>>();
		int mLastMailNo;
		int mLastRankSeq;
		int mLastPvpSeq;
		int mLastPvpKey;
		// The operator's event switches ("Y") and end times (as the popups show them), by key.
		readonly Dictionary<string, string> mEvents = new Dictionary<string, string>();

		// events: "KEY=VALUE,KEY=VALUE" with the keys above, e.g. "EVENT_LUCKYBOX=Y,EVENT_QUARTZ_EndTime=2027-01-31";
		// null or empty: every event off.
		public GameState(string events = null)
		{
			if (string.IsNullOrEmpty(events))
				return;
			foreach (string _pair in events.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
			{
				int _eq = _pair.IndexOf('=');
				string _key = _eq > 0 ? _pair.Substring(0, _eq).Trim() : _pair;
				if (_eq <= 0 || (Array.IndexOf(EventKeys, _key) < 0 && Array.IndexOf(EventEndTimeKeys, _key) < 0))
					throw new ArgumentException("events: expected KEY=VALUE with a known EVENT_ key, got \"" + _pair + "\"");
				mEvents[_key] = _pair.Substring(_eq + 1).Trim();
			}
		}

		static Dictionary<string, object> Reply(string status, string message = null)
		{
			Dictionary<string, object> _reply = new Dictionary<string, object> { { "status", status } };
			if (message != null)
				_reply["message"] = message;
			return _reply;
		}

		static string Text(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		static string Stamp(DateTime time)
		{
			return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		static bool TryNumber(string text, out int value)
		{
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}

		// ---- saved game data ----

		public Dictionary<string, object> GetGameData(string userId)
		{
			lock (mLock)
			{
				SavedData _saved;
				if (string.IsNullOrEmpty(userId) || !mSaved.TryGetValue(userId, out _saved))
					return Reply("0");
				return SavedReply(_saved);
			}
		}

		// Stores the device's data as the next version; "-3" when there is no user or no data.
		public Dictionary<string, object> InsertGameData(string userId, string deviceGameData)
		{
			if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(deviceGameData))
				return Reply("-3", "No user or no game data.");
			lock (mLock)
			{
				SavedData _saved;
				if (!mSaved.TryGetValue(userId, out _saved))
					mSaved[userId] = _saved = new SavedData();
				_saved.Data = deviceGameData;
				_saved.Version++;
				_saved.UpdateAt = DateTime.Now;
				return SavedReply(_saved);
			}
		}

		static Dictionary<string, object> SavedReply(SavedData saved)
		{
			Dictionary<string, object> _reply = Reply("1");
			_reply["userData"] = saved.Data;
			_reply["SERVER_DATA_VERSION"] = Text(saved.Version);
			_reply["UPDATE_AT"] = Stamp(saved.UpdateAt);
			return _reply;
		}

		// ---- nick names ----

		static string NickProblem(string nick)
		{
			if (string.IsNullOrWhiteSpace(nick) || nick.Trim().Length < 2 || nick.Trim().Length > 8)
				return "A nickname must be 2 to 8 characters.";
			return null;
		}

		public Dictionary<string, object> NickCheck(string nick)
		{
			string _problem = NickProblem(nick);
			if (_problem != null)
				return Reply("0", _problem);
			lock (mLock)
			{
				if (mUserOfNick.ContainsKey(nick.Trim()))
					return Reply("0", "This nickname is already in use.");
			}
			return Reply("1", "This nickname is available.");
		}

		// Gives the user the nickname (their old one is freed) unless another user has it.
		public Dictionary<string, object> SetNick(string userId, string nick)
		{
			if (string.IsNullOrEmpty(userId))
				return Reply("-1", "No user.");
			string _problem = NickProblem(nick);
			if (_problem != null)
				return Reply("0", _problem);
			nick = nick.Trim();
			lock (mLock)
			{
				string _owner;
				if (mUserOfNick.TryGetValue(nick, out _owner) && _owner != userId)
					return Reply("0", "This nickname is already in use.");
				string _old;
				if (mNickOfUser.TryGetValue(userId, out _old))
					mUserOfNick.Remove(_old);
				mNickOfUser[userId] = nick;
				mUserOfNick[nick] = userId;
			}
			Dictionary<string, object> _reply = Reply("1");
			_reply["userNick"] = nick;
			return _reply;
		}

		// ---- accumulate events (charge, inapp) ----

		Accumulate GetAccumulate(string userId, string eventType)
		{
			Accumulate _acc;
			if (!mAccumulate.TryGetValue(userId + "|" + eventType, out _acc))
				mAccumulate[userId + "|" + eventType] = _acc = new Accumulate();
			return _acc;
		}

		// NEXT_TH: first level not yet rewarded; REMAINING_POINT: points gathered beyond the rewarded levels.
		Dictionary<string, object> AccumulateReply(string eventType, Accumulate acc)
		{
			int[] _points = LevelPoints[eventType];
			int _used = 0;
			for (int i = 0; i < acc.Taken; i++)
				_used += _points[i];
			Dictionary<string, object> _reply = Reply("1");
			_reply["data"] = new Dictionary<string, object>
			{
				{ "TOTAL_POINT", Text(acc.Total) },
				{ "NEXT_TH", Text(acc.Taken + 1) },
				{ "REMAINING_POINT", Text(acc.Total - _used) },
			};
			return _reply;
		}

		// The reply for a missing user or an unknown event, else null.
		Dictionary<string, object> EventError(string userId, string eventType)
		{
			if (string.IsNullOrEmpty(userId))
				return Reply("-1", "No user.");
			if (eventType == null || !LevelPoints.ContainsKey(eventType))
				return Reply("-1", "Unknown event.");
			return null;
		}

		public Dictionary<string, object> AccumulateInfo(string userId, string eventType)
		{
			Dictionary<string, object> _error = EventError(userId, eventType);
			if (_error != null)
				return _error;
			lock (mLock)
			{
				return AccumulateReply(eventType, GetAccumulate(userId, eventType));
			}
		}

		public Dictionary<string, object> AccumulateSetData(string userId, string eventType, string data)
		{
			int _points;
			Dictionary<string, object> _error = EventError(userId, eventType);
			if (_error != null)
				return _error;
			if (!TryNumber(data, out _points) || _points <= 0)
				return Reply("-1", "Bad points.");
			lock (mLock)
			{
				Accumulate _acc = GetAccumulate(userId, eventType);
				_acc.Total += _points;
				return AccumulateReply(eventType, _acc);
			}
		}

		// Rewards level th when it is the next one and its points are gathered; the reward goes to the mailbox.
		public Dictionary<string, object> AccumulateGetReward(string userId, string eventType, string th)
		{
			int _level;
			Dictionary<string, object> _error = EventError(userId, eventType);
			if (_error != null)
				return _error;
			if (!TryNumber(th, out _level))
				return Reply("-1", "No such reward.");
			lock (mLock)
			{
				Accumulate _acc = GetAccumulate(userId, eventType);
				int[] _points = LevelPoints[eventType];
				if (_level <= _acc.Taken)
					return Reply("0", "This reward has already been received.");
				if (_level != _acc.Taken + 1 || _level > _points.Length)
					return Reply("0", "This reward is not available.");
				int _needed = 0;
				for (int i = 0; i < _level; i++)
					_needed += _points[i];
				if (_acc.Total < _needed)
					return Reply("0", "Not enough points for this reward.");

				_acc.Taken = _level;
				string[] _reward = LevelRewards[eventType][_level - 1];
				AddMail(userId, "Event reward", "Level " + Text(_level) + " reward", _reward[0], _reward[1], _reward[2]);
				return Reply("1", "The reward has been sent to your mailbox.");
			}
		}

		// ---- gem-use event ----

		public Dictionary<string, object> AddGemUse(string userId, string eventData)
		{
			int _count;
			if (string.IsNullOrEmpty(userId))
				return Reply("-1", "No user.");
			if (!TryNumber(eventData, out _count) || _count <= 0)
				return Reply("-1", "Bad count.");
			lock (mLock)
			{
				int _total;
				mGemUse.TryGetValue(userId, out _total);
				mGemUse[userId] = _total + _count;
			}
			return Reply("1");
		}

		// "-1" until the user has spent gems.
		public Dictionary<string, object> GemResult(string userId)
		{
			lock (mLock)
			{
				int _total;
				if (string.IsNullOrEmpty(userId) || !mGemUse.TryGetValue(userId, out _total))
					return Reply("-1");
				Dictionary<string, object> _reply = Reply("1");
				_reply["result"] = new Dictionary<string, object> { { "RESULT_HERO", GemUseEventHero }, { "TOTAL_USE_GEM", Text(_total) } };
				return _reply;
			}
		}

		// ---- login days ----

		// Counts the days the user came; a first visit in ComebackDays days or more is a comeback for that day.
		public Dictionary<string, object> ConnectReward(string userId)
		{
			if (string.IsNullOrEmpty(userId))
				return Reply("-1", "No user.");
			DateTime _today = DateTime.Now.Date;
			lock (mLock)
			{
				Login _login;
				if (!mLogin.TryGetValue(userId, out _login))
				{
					mLogin[userId] = _login = new Login { LastDay = _today, Count = 1 };
				}
				else if (_login.LastDay != _today)
				{
					_login.Comeback = (_today - _login.LastDay).TotalDays >= ComebackDays;
					_login.LastDay = _today;
					_login.Count++;
				}
				Dictionary<string, object> _reply = Reply("1");
				_reply["data"] = new Dictionary<string, object> { { "CNT", Text(_login.Count) }, { "COMBACK_USER_AT", _login.Comeback ? "Y" : "N" } };
				return _reply;
			}
		}

		// ---- pvp ----

		static int GradeOf(int point)
		{
			int _grade = 1;
			for (int i = 0; i < PvpGradePoints.Length; i++)
			{
				if (point >= PvpGradePoints[i])
					_grade = i + 1;
			}
			return _grade;
		}

		Pvp GetPvp(string userId)
		{
			Pvp _pvp;
			if (!mPvp.TryGetValue(userId, out _pvp))
				mPvp[userId] = _pvp = new Pvp();
			return _pvp;
		}

		// A stored JSON object text as a JSON value of the reply; anything else becomes {}.
		static JsonNode ObjectOf(string json)
		{
			try
			{
				JsonObject _object = JsonNode.Parse(json) as JsonObject;
				if (_object != null)
					return _object;
			}
			catch (JsonException)
			{
			}
			return new JsonObject();
		}

		// Stores (replaces) the user's line-up that other players will fight.
		public Dictionary<string, object> SetPvpInfo(string userId, string userNick, string heroInfo, string itemInfo, string etcInfo)
		{
			if (string.IsNullOrEmpty(userId))
				return Reply("0");
			lock (mLock)
			{
				Pvp _pvp = GetPvp(userId);
				_pvp.Nick = userNick;
				_pvp.HeroInfo = heroInfo ?? "{}";
				_pvp.ItemInfo = itemInfo ?? "{}";
				_pvp.EtcInfo = etcInfo ?? "{}";
				_pvp.StoredSeq = ++mLastPvpSeq;
				Dictionary<string, object> _reply = Reply("1");
				_reply["result"] = new Dictionary<string, object> { { "GRADE_KEY", Text(_pvp.MaxGrade) }, { "POINT", Text(_pvp.Point) } };
				return _reply;
			}
		}

		// Opens a match against the stored line-up whose points are closest to the user's (first stored on a tie).
		public Dictionary<string, object> GetPvpEnemy(string userId)
		{
			if (string.IsNullOrEmpty(userId))
				return Reply("0");
			lock (mLock)
			{
				Pvp _mine;
				if (!mPvp.TryGetValue(userId, out _mine) || _mine.HeroInfo == null)
					return Reply("0");
				string _enemyId = null;
				foreach (KeyValuePair<string, Pvp> _other in mPvp)
				{
					if (_other.Key == userId || _other.Value.HeroInfo == null)
						continue;
					if (_enemyId == null)
					{
						_enemyId = _other.Key;
						continue;
					}
					Pvp _best = mPvp[_enemyId];
					int _distance = Math.Abs(_other.Value.Point - _mine.Point);
					int _bestDistance = Math.Abs(_best.Point - _mine.Point);
					if (_distance < _bestDistance || (_distance == _bestDistance && _other.Value.StoredSeq < _best.StoredSeq))
						_enemyId = _other.Key;
				}
				if (_enemyId == null)
					return Reply("0");

				Pvp _enemy = mPvp[_enemyId];
				string _nick = _enemy.Nick;
				if (string.IsNullOrEmpty(_nick) && !mNickOfUser.TryGetValue(_enemyId, out _nick))
					_nick = "-";
				Dictionary<string, object> _reply = Reply("1");
				_reply["result"] = new Dictionary<string, object>
				{
					{ "pvpKey", Text(++mLastPvpKey) }, { "myGrade", Text(_mine.MaxGrade) }, { "myPoint", Text(_mine.Point) },
					{ "enemyNick", _nick }, { "enemyGrade", Text(_enemy.MaxGrade) },
					{ "heroInfo", ObjectOf(_enemy.HeroInfo) }, { "itemInfo", ObjectOf(_enemy.ItemInfo) }, { "etcInfo", ObjectOf(_enemy.EtcInfo) },
				};
				return _reply;
			}
		}

		// Applies the result once per match key; type "2" when the grade rose with it (grades never fall).
		public Dictionary<string, object> SetPvpResult(string userId, string type, string pvpKey)
		{
			if (string.IsNullOrEmpty(userId))
				return Reply("-1", "No user.");
			if (type == null || !PvpPointChange.ContainsKey(type))
				return Reply("-1", "Unknown result.");
			lock (mLock)
			{
				Pvp _pvp = GetPvp(userId);
				bool _rankUp = false;
				if (string.IsNullOrEmpty(pvpKey) || _pvp.Rooms.Add(pvpKey))
				{
					_pvp.Point = Math.Max(0, _pvp.Point + PvpPointChange[type]);
					int _grade = GradeOf(_pvp.Point);
					if (_grade > _pvp.MaxGrade)
					{
						_pvp.MaxGrade = _grade;
						_rankUp = true;
					}
				}
				Dictionary<string, object> _rankInfo = new Dictionary<string, object> { { "GRADE_KEY", Text(_pvp.MaxGrade) }, { "POINT", Text(_pvp.Point) } };
				Dictionary<string, object> _reply = Reply("1");
				_reply["result"] = new Dictionary<string, object>
				{
					{ "maxGradeInfo", new Dictionary<string, object> { { "rankInfo", _rankInfo }, { "type", _rankUp ? "2" : "1" } } },
				};
				return _reply;
			}
		}

		// ---- intro: events, wanted hero, ranking season ----

		// Event switches as held here, the wanted hero of the day and the end of the last finished season.
		public Dictionary<string, object> EventHero()
		{
			DateTime _now = DateTime.Now;
			Dictionary<string, object> _result = new Dictionary<string, object>();
			foreach (string _key in EventKeys)
				_result[_key] = mEvents.ContainsKey(_key) ? mEvents[_key] : "N";
			foreach (string _key in EventEndTimeKeys)
				_result[_key] = mEvents.ContainsKey(_key) ? mEvents[_key] : string.Empty;
			int _day = (int)(_now.Date - new DateTime(1970, 1, 1)).TotalDays;
			_result["WantedKey"] = WantedKeys[_day % WantedKeys.Length];
			_result["RankEndTime"] = Stamp(SeasonOf(_now));
			Dictionary<string, object> _reply = Reply("1");
			_reply["result"] = _result;
			return _reply;
		}

		// ---- gem crystal event ----

		public Dictionary<string, object> GemCrystalGet(string userId, string type)
		{
			if (string.IsNullOrEmpty(userId))
				return Reply("-1", "No user.");
			if (type != "buy")
				return Reply("-1", "Unknown type.");
			lock (mLock)
			{
				int _total;
				mGemCrystal.TryGetValue(userId, out _total);
				mGemCrystal[userId] = _total + 1;
			}
			return GemCrystalList(userId);
		}

		public Dictionary<string, object> GemCrystalList(string userId)
		{
			if (string.IsNullOrEmpty(userId))
				return Reply("-1", "No user.");
			lock (mLock)
			{
				int _total;
				mGemCrystal.TryGetValue(userId, out _total);
				Dictionary<string, object> _reply = Reply("1");
				_reply["result"] = new Dictionary<string, object> { { "TOTAL", Text(_total) } };
				return _reply;
			}
		}

		// ---- ranks (weekly seasons starting on Monday) ----

		static DateTime SeasonOf(DateTime time)
		{
			int _sinceMonday = ((int)time.DayOfWeek + 6) % 7;
			return time.Date.AddDays(-_sinceMonday);
		}

		static string BoardKey(string rankGb, DateTime season)
		{
			return rankGb + "|" + season.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}

		static bool IsBoard(string rankGb)
		{
			return rankGb == "M" || rankGb == "C" || rankGb == "D";
		}

		// Keeps the user's best result of this week on the board (devil M, heaven C, dragon D).
		public Dictionary<string, object> RankUserResult(string userId, string rankGb, string rankFloor, string rankTime)
		{
			int _floor, _time;
			if (string.IsNullOrEmpty(userId) || !IsBoard(rankGb))
				return Reply("-1", "No user or board.");
			if (!TryNumber(rankFloor, out _floor) || !TryNumber(rankTime, out _time))
				return Reply("-1", "Bad result.");
			lock (mLock)
			{
				string _key = BoardKey(rankGb, SeasonOf(DateTime.Now));
				Dictionary<string, RankEntry> _board;
				if (!mRanks.TryGetValue(_key, out _board))
					mRanks[_key] = _board = new Dictionary<string, RankEntry>();
				RankEntry _new = new RankEntry { Floor = _floor, Time = _time, Seq = ++mLastRankSeq };
				RankEntry _best;
				if (!_board.TryGetValue(userId, out _best) || _new.Beats(_best))
					_board[userId] = _new;
			}
			return Reply("1");
		}

		// The user's place on a board: RANK (1 = best) and PERSENTAGE (top n %); empty when not on it.
		Dictionary<string, object> PlaceOn(string rankGb, DateTime season, string userId)
		{
			Dictionary<string, object> _place = new Dictionary<string, object>();
			Dictionary<string, RankEntry> _board;
			RankEntry _mine;
			if (!mRanks.TryGetValue(BoardKey(rankGb, season), out _board) || !_board.TryGetValue(userId, out _mine))
				return _place;
			int _rank = 1;
			foreach (RankEntry _other in _board.Values)
			{
				if (_other.Beats(_mine))
					_rank++;
			}
			_place["RANK"] = Text(_rank);
			_place["PERSENTAGE"] = (_rank * 100.0 / _board.Count).ToString("0.##", CultureInfo.InvariantCulture);
			return _place;
		}

		// This week's board: the best 50 with their nicknames ("-" without one), and the user's own place.
		public Dictionary<string, object> RankList(string userId, string rankGb)
		{
			if (!IsBoard(rankGb))
				return Reply("0");
			lock (mLock)
			{
				DateTime _season = SeasonOf(DateTime.Now);
				List<KeyValuePair<string, RankEntry>> _sorted = new List<KeyValuePair<string, RankEntry>>();
				Dictionary<string, RankEntry> _board;
				if (mRanks.TryGetValue(BoardKey(rankGb, _season), out _board))
					_sorted.AddRange(_board);
				_sorted.Sort((_a, _b) => _a.Value.Beats(_b.Value) ? -1 : (_b.Value.Beats(_a.Value) ? 1 : 0));

				List<Dictionary<string, object>> _list = new List<Dictionary<string, object>>();
				for (int i = 0; i < _sorted.Count && i < 50; i++)
				{
					string _nick;
					if (!mNickOfUser.TryGetValue(_sorted[i].Key, out _nick))
						_nick = "-";
					_list.Add(new Dictionary<string, object> { { "RANK", Text(i + 1) }, { "USER_NICK", _nick }, { "RANK_FLOOR", Text(_sorted[i].Value.Floor) } });
				}
				Dictionary<string, object> _reply = Reply("1");
				_reply["result"] = _list;
				_reply["myRank"] = string.IsNullOrEmpty(userId) ? new Dictionary<string, object>() : PlaceOn(rankGb, _season, userId);
				return _reply;
			}
		}

		// Last week's places on the devil (M) and heaven (C) boards, each empty when the user was not on it (the game
		// checks each for entries and closes the season only on "1").
		public Dictionary<string, object> PastRank(string userId)
		{
			if (string.IsNullOrEmpty(userId))
				return Reply("-1");
			lock (mLock)
			{
				DateTime _lastSeason = SeasonOf(DateTime.Now).AddDays(-7);
				Dictionary<string, object> _devil = PlaceOn("M", _lastSeason, userId);
				Dictionary<string, object> _heaven = PlaceOn("C", _lastSeason, userId);
				Dictionary<string, object> _reply = Reply("1");
				_reply["M"] = _devil;
				_reply["C"] = _heaven;
				return _reply;
			}
		}

		// ---- event targets, pets ----

		// Keeps the user's latest progress for an event (e.g. EVENT_VALENTINE item count).
		public Dictionary<string, object> EventTarget(string userId, string eventKey, string eventData)
		{
			int _count;
			if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(eventKey))
				return Reply("-1", "No user or event.");
			if (!TryNumber(eventData, out _count))
				return Reply("-1", "Bad count.");
			lock (mLock)
			{
				mEventTarget[userId + "|" + eventKey] = Text(_count);
			}
			return Reply("1");
		}

		// Extends the user's pet by dayPlus days from now, or from its current end if still running.
		public Dictionary<string, object> InitPet(string userId, string key, string dayPlus)
		{
			int _days;
			if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(key))
				return Reply("-1", "No user or pet.");
			if (!TryNumber(dayPlus, out _days) || _days <= 0)
				return Reply("-1", "Bad days.");
			lock (mLock)
			{
				DateTime _now = DateTime.Now;
				DateTime _end;
				if (!mPetEnd.TryGetValue(userId + "|" + key, out _end) || _end < _now)
					_end = _now;
				_end = _end.AddDays(_days);
				mPetEnd[userId + "|" + key] = _end;
				Dictionary<string, object> _reply = Reply("1");
				_reply["result"] = new Dictionary<string, object> { { "PET_KEY", key }, { "END_AT", Stamp(_end) } };
				return _reply;
			}
		}

		// ---- mail ----

		void AddMail(string userId, string title, string message, string item, string desc, string count)
		{
			List<Dictionary<string, object>> _box;
			if (!mMail.TryGetValue(userId, out _box))
				mMail[userId] = _box = new List<Dictionary<string, object>>();
			mLastMailNo++;
			_box.Add(new Dictionary<string, object>
			{
				{ "MAIL_UNIQ_NO", Text(mLastMailNo) }, { "TITLE", title }, { "MESSAGE", message },
				{ "ITEM", item }, { "DESC", desc }, { "COUNT", count },
			});
		}

		public Dictionary<string, object> LoadMail(string userId)
		{
			if (string.IsNullOrEmpty(userId))
				return Reply("-1", "No user.");
			lock (mLock)
			{
				List<Dictionary<string, object>> _box;
				Dictionary<string, object> _reply = Reply("1");
				_reply["result"] = mMail.TryGetValue(userId, out _box) ? new List<Dictionary<string, object>>(_box) : new List<Dictionary<string, object>>();
				return _reply;
			}
		}
	}
}
