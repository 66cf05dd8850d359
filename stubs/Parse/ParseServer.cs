// Stand-in for the game's Parse server, run in-process: it keeps the stored classes (Config, DialogItem,
// Interaction, PrizeInfo, Spin, User) in memory, seeded from server-data.json, and answers the cloud
// functions the game calls (sign_up, app_init, get_spin, do_spin, redeem_prize, send_mail).
// Rows hold JSON-like values only: string, long, double, bool, null, List<object>, Dictionary<string, object>.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Parse
{
    public static class ParseServer
    {
        /// <summary>
        /// Users are kept in a class named User, whereas Parse keeps its users in the class _User.
        /// </summary>
        internal const string UserClass = "User";
        const int WheelSlots = 24;
        const string IdChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        static readonly object Gate = new object();
        static readonly List<Action> Held = new List<Action>();
        static Dictionary<string, List<Dictionary<string, object>>> _classes;
        static Random _random;
        static bool _holdReplies;

        /// <summary>Path of the seed; by default the copy Stubs.csproj puts beside Stubs.dll.</summary>
        public static string DataFile = Path.Combine(Path.GetDirectoryName(typeof(ParseServer).Assembly.Location), "Parse", "server-data.json");

        /// <summary>Every mail send_mail accepted, as the line written to the outbox.</summary>
        public static readonly List<string> Mails = new List<string>();

        /// <summary>While true, replies wait; setting it back to false answers the waiting calls at once.</summary>
        public static bool HoldReplies
        {
            get { return _holdReplies; }
            set
            {
                List<Action> release;
                lock (Gate)
                {
                    _holdReplies = value;
                    if (value) return;
                    release = Held.ToList();
                    Held.Clear();
                }
                release.ForEach(a => a());
            }
        }

        /// <summary>Reloads the seed: users, new spins, mails, held replies and the logged-in user are dropped.</summary>
        public static void Reset()
        {
            lock (Gate)
            {
                var seed = (Dictionary<string, object>)Plain(ReadJson(File.ReadAllText(DataFile)));
                var now = Timestamp(DateTime.UtcNow);
                _classes = seed.ToDictionary(c => c.Key, c => ((List<object>)c.Value).Cast<Dictionary<string, object>>().ToList());
                foreach (var row in _classes.Values.SelectMany(rows => rows))
                {
                    row["createdAt"] = now;
                    row["updatedAt"] = now;
                }
                _random = new Random(1);
                _holdReplies = false;
                Held.Clear();
                Mails.Clear();
                ParseUser.CurrentUser = null;
            }
        }

        internal static Task<T> Reply<T>(Func<T> answer)
        {
            var source = new TaskCompletionSource<T>();
            Action complete = () =>
            {
                T result;
                try
                {
                    lock (Gate) result = answer();
                }
                catch (Exception e)
                {
                    source.SetException(e);
                    return;
                }
                source.SetResult(result);
            };
            lock (Gate)
            {
                if (_holdReplies)
                {
                    Held.Add(complete);
                    return source.Task;
                }
            }
            complete();
            return source.Task;
        }

        static List<Dictionary<string, object>> Rows(string className)
        {
            if (_classes == null) Reset();
            List<Dictionary<string, object>> rows;
            if (!_classes.TryGetValue(className, out rows))
                _classes[className] = rows = new List<Dictionary<string, object>>();
            return rows;
        }

        static Dictionary<string, object> Row(string className, object objectId)
        {
            return Rows(className).FirstOrDefault(r => Equals(r["objectId"], objectId));
        }

        internal static List<Dictionary<string, object>> Find(string className)
        {
            return Rows(className).Select(r => (Dictionary<string, object>)Copy(r)).ToList();
        }

        internal static void Delete(string className, string objectId)
        {
            // An id with no row removes nothing and raises no error, whereas Parse answers the
            // delete of an unknown object with an object-not-found error.
            Rows(className).RemoveAll(r => Equals(r["objectId"], objectId));
        }

        /// <summary>Writes the fields into the row of that id, or into a new row; returns the row's id.</summary>
        internal static string Save(string className, string objectId, Dictionary<string, object> fields)
        {
            // An id with no row makes a new row under that id, whereas Parse answers an update of
            // an unknown object with an object-not-found error.
            var row = objectId == null ? null : Row(className, objectId);
            if (row == null)
            {
                row = new Dictionary<string, object> { { "objectId", objectId ?? NewId() }, { "createdAt", Timestamp(DateTime.UtcNow) } };
                Rows(className).Add(row);
            }
            foreach (var field in fields)
                row[field.Key] = Copy(field.Value);
            row["updatedAt"] = Timestamp(DateTime.UtcNow);
            return (string)row["objectId"];
        }

        static Dictionary<string, object> User(string username)
        {
            return Rows(UserClass).FirstOrDefault(r => Equals(r["username"], username));
        }

        internal static string SignUp(string username, string password, object userId)
        {
            if (User(username) != null)
                throw new Exception("username " + username + " already taken");
            return Save(UserClass, null, new Dictionary<string, object> { { "username", username }, { "password", password }, { "user_id", userId } });
        }

        internal static string LogIn(string username, string password)
        {
            var user = User(username);
            // Failures here and in the other calls reach the caller as a faulted task holding a
            // plain Exception with only a message, whereas the Parse SDK gives a ParseException
            // carrying an error code, such as 101 for a wrong login.
            if (user == null || !Equals(user["password"], password))
                throw new Exception("invalid login parameters");
            return (string)user["objectId"];
        }

        internal static Dictionary<string, object> CallFunction(string name, IDictionary<string, object> p)
        {
            switch (name)
            {
                case "sign_up":
                    if (User((string)p["username"]) != null)
                        return new Dictionary<string, object> { { "code", 202L } };
                    SignUp((string)p["username"], (string)p["password"], p["user_id"]);
                    return new Dictionary<string, object>();
                case "app_init":
                    return AppInit(Convert.ToInt64(p["last_time"]));
                case "get_spin":
                    return p.ContainsKey("spin_id") ? Answer(Spin(p["spin_id"])) : Answer(NewSpin(p["interaction_id"], Convert.ToInt64(p["interaction_choice"])));
                case "do_spin":
                    return Answer(DoSpin(Spin(p["spin_id"])));
                case "redeem_prize":
                    return Answer(Redeem(Spin(p["spin_id"])));
                case "send_mail":
                    SendMail((string)p["email"], (string)p["subject"], (string)p["from"], (string)p["text"]);
                    return new Dictionary<string, object>();
            }
            throw new Exception("invalid function " + name);
        }

        static Dictionary<string, object> AppInit(long lastTime)
        {
            Func<string, Func<Dictionary<string, object>, bool>, string> changed = (className, chosen) =>
                JsonConvert.SerializeObject(Rows(className).Where(r => Milliseconds((string)r["updatedAt"]) > lastTime && chosen(r)));
            var owner = Owner();
            return new Dictionary<string, object>
            {
                { "new_configs", changed("Config", r => true) },
                { "new_dialog_item", changed("DialogItem", r => true) },
                { "new_interaction", changed("Interaction", r => true) },
                { "new_prize_info", changed("PrizeInfo", r => true) },
                { "new_spins", changed("Spin", r => owner != null && Equals(r["sm_owner"], owner)) },
            };
        }

        /// <summary>A new spin of the logged-in user for that interaction, its wheel filled by prize weight.</summary>
        static Dictionary<string, object> NewSpin(object interactionId, long choice)
        {
            var owner = Owner();
            if (owner == null) throw new Exception("not_logged_in");
            if (Row("Interaction", interactionId) == null) throw new Exception("invalid_interaction");
            var prizeInfos = Rows("PrizeInfo");
            var total = prizeInfos.Sum(pi => (long)pi["weight"]);
            var prizes = new List<object>();
            for (int i = 0; i < WheelSlots; i++)
            {
                // Draws a point in the summed weights and walks down them to the prize it falls on.
                long pick = (long)(_random.NextDouble() * total);
                prizes.Add(prizeInfos.First(pi => (pick -= (long)pi["weight"]) < 0)["objectId"]);
            }
            var id = Save("Spin", null, new Dictionary<string, object>
            {
                { "interaction", interactionId }, { "interaction_choice", choice }, { "prizes", prizes }, { "prize_info", "" },
                { "spin_time", 0L }, { "redeem_time", 0L }, { "sm_owner", owner },
            });
            return Row("Spin", id);
        }

        static Dictionary<string, object> DoSpin(Dictionary<string, object> spin)
        {
            if ((long)spin["spin_time"] != 0) throw new Exception("invalid_spin");
            var prizes = (List<object>)spin["prizes"];
            spin["prize_info"] = prizes[_random.Next(prizes.Count)];
            spin["spin_time"] = Milliseconds(DateTime.UtcNow);
            spin["updatedAt"] = Timestamp(DateTime.UtcNow);
            return spin;
        }

        static Dictionary<string, object> Redeem(Dictionary<string, object> spin)
        {
            if ((long)spin["spin_time"] == 0 || (long)spin["redeem_time"] != 0) throw new Exception("invalid_spin");
            spin["redeem_time"] = Milliseconds(DateTime.UtcNow);
            spin["updatedAt"] = Timestamp(DateTime.UtcNow);
            return spin;
        }

        static Dictionary<string, object> Spin(object spinId)
        {
            var spin = Row("Spin", spinId);
            if (spin == null) throw new Exception("invalid_spin");
            return spin;
        }

        static Dictionary<string, object> Answer(Dictionary<string, object> spin)
        {
            return new Dictionary<string, object> { { "spin", Copy(spin) } };
        }

        static void SendMail(string email, string subject, string from, string text)
        {
            var mail = string.Format("To: {0} | From: {1} | Subject: {2} | {3}", email, from, subject, text);
            File.AppendAllText(Path.Combine(UnityEngine.Application.persistentDataPath, "outbox.txt"), mail + Environment.NewLine);
            Console.WriteLine("[mail] " + mail);
            Mails.Add(mail);
        }

        /// <summary>Spins belong to a user through sm_owner, "user/" and the user name, as they came from StackMob.</summary>
        static string Owner()
        {
            return ParseUser.CurrentUser == null ? null : "user/" + ParseUser.CurrentUser.Username;
        }

        static string NewId()
        {
            return new string(Enumerable.Range(0, 10).Select(i => IdChars[_random.Next(IdChars.Length)]).ToArray());
        }

        static string Timestamp(DateTime utc)
        {
            return utc.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
        }

        static long Milliseconds(DateTime utc)
        {
            return (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        static long Milliseconds(string timestamp)
        {
            return Milliseconds(DateTime.Parse(timestamp, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal));
        }

        static JToken ReadJson(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }

        /// <summary>A deep copy of a value in the row form (ints become long, arrays List<object>).</summary>
        static object Copy(object value)
        {
            return Plain(value == null ? JValue.CreateNull() : JToken.FromObject(value));
        }

        static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object: return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JTokenType.Array: return token.Select(Plain).ToList();
                case JTokenType.Integer: return token.Value<long>();
                case JTokenType.Float: return token.Value<double>();
                case JTokenType.Boolean: return token.Value<bool>();
                case JTokenType.Null: return null;
                default: return token.Value<string>();
            }
        }
    }
}
