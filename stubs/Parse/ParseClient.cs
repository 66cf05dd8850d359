// Stand-in for the Parse client SDK: the members the game calls (cloud functions, users, objects and
// queries). Every call is answered by the in-process stand-in of the game's server (ParseServer), which
// completes the returned Task before the call returns unless the server is told to hold its replies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
    public static class ParseCloud
    {
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            return ParseServer.Reply(() => (T)(object)ParseServer.CallFunction(name, parameters));
        }
    }

    public class ParseObject
    {
        internal readonly string ClassName;
        internal readonly Dictionary<string, object> Fields = new Dictionary<string, object>();

        internal ParseObject(string className)
        {
            ClassName = className;
        }

        public string ObjectId { get; set; }

        public static ParseObject Create(string className)
        {
            return new ParseObject(className);
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className);
        }

        public T Get<T>(string key)
        {
            var value = Fields[key];
            return value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T));
        }

        public void Add(string key, object value)
        {
            Fields.Add(key, value);
        }

        public Task DeleteAsync()
        {
            return ParseServer.Reply<object>(() => { ParseServer.Delete(ClassName, ObjectId); return null; });
        }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        readonly string _className;

        internal ParseQuery(string className)
        {
            _className = className;
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            // Every row of the class comes back in one answer, whereas a Parse query returns at
            // most 100 results unless a limit is set.
            return ParseServer.Reply(() => ParseServer.Find(_className).Select(row =>
            {
                var found = new ParseObject(_className) { ObjectId = (string)row["objectId"] };
                foreach (var field in row.Where(f => f.Key != "objectId"))
                    found.Fields.Add(field.Key, field.Value);
                return (T)found;
            }).ToList().AsEnumerable());
        }
    }

    public static class ParseExtensions
    {
        public static Task SaveAllAsync<T>(this IEnumerable<T> objects) where T : ParseObject
        {
            var list = objects.ToList();
            return ParseServer.Reply<object>(() =>
            {
                foreach (var o in list)
                    o.ObjectId = ParseServer.Save(o.ClassName, o.ObjectId, o.Fields);
                return null;
            });
        }
    }

    public class ParseUser : ParseObject
    {
        string _password;
        bool _authenticated;

        public ParseUser() : base(ParseServer.UserClass)
        {
        }

        /// <summary>Set by LogInAsync; the user the server answers cloud functions for.</summary>
        public static ParseUser CurrentUser { get; internal set; }

        public string Username
        {
            get { object name; return Fields.TryGetValue("username", out name) ? (string)name : null; }
            set { Fields["username"] = value; }
        }

        public string Password { set { _password = value; } }

        public bool IsAuthenticated { get { return _authenticated; } }

        public static Task<ParseUser> LogInAsync(string username, string password)
        {
            return ParseServer.Reply(() =>
            {
                // The logged-in user here carries only its name and id, whereas a Parse login
                // returns the stored user with its fields.
                var user = new ParseUser { Username = username, ObjectId = ParseServer.LogIn(username, password), _authenticated = true };
                CurrentUser = user;
                return user;
            });
        }

        public Task SignUpAsync()
        {
            // Signing up here does not make this user CurrentUser or authenticated, whereas the
            // Parse SDK's SignUpAsync logs the new user in.
            return ParseServer.Reply<object>(() => { ObjectId = ParseServer.SignUp(Username, _password, null); return null; });
        }
    }
}
