// Stand-in for the outside STM library's state manager: an in-memory classroom for one own user,
// working on the caller's thread. Its audio operations stand in for the audio engine and its
// player operations for the media player: they keep and print what they were asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using NCommon;
using STM.Enums;
using STM.Events;
using STM.Objects;

namespace STM
{
    public class User : IUser
    {
        public User(string name)
        {
            Name = name;
            States = new StateList();
        }

        public string Name { get; private set; }
        public StateList States { get; private set; }
        public IStateList StateListInterface => States;

        public override string ToString() => Name;
    }

    public class StateList : Dictionary<string, object>, IStateList
    {
        public object Value { get; set; }

        public object GetProperty(string key)
        {
            object value;
            TryGetValue(key, out value);
            return value;
        }
    }

    public class Session : ISession
    {
        public Session(string sessionId)
        {
            SessionId = sessionId;
            Members = new List<IUser>();
        }

        public string SessionId { get; private set; }
        public List<IUser> Members { get; private set; }

        public override string ToString() => "session " + SessionId;
    }

    public class ClassRoom : IClassRoom, IUserList, ISessionList
    {
        public ClassRoom(string name)
        {
            Name = name;
            Users = new List<IUser>();
            Sessions = new List<ISession>();
        }

        public string Name { get; private set; }
        public List<IUser> Users { get; private set; }
        public List<ISession> Sessions { get; private set; }
        public IUserList UserListInterface => this;
        public ISessionList SessionListInterface => this;

        public bool Contains(IUser user) => Users.Contains(user);
        public IUser GetUserInterface(IUser user) => Users.Contains(user) ? user : null;
        int ISessionList.Count => Sessions.Count;
        public ISession GetSessionInterface(int index) => Sessions[index];
    }

    public class StateManager : IStateManager, IClassRoomList, IEvents, ICommonOperations, IPlayerOperations, IAudioOperations
    {
        private readonly IUser _me;
        private readonly List<ClassRoom> _rooms = new List<ClassRoom>();
        private readonly Dictionary<string, STMUserPropertyChanged> _hooks = new Dictionary<string, STMUserPropertyChanged>();

        public StateManager(IUser me)
        {
            _me = me;
            Streams = new List<Tuple<IItem, IItem>>();
            AudioProperties = new Dictionary<Tuple<IItem, IItem>, PropertyBag>();
            SessionAudioProperties = new Dictionary<Tuple<IItem, IItem>, PropertyBag>();
        }

        /// <summary>The streams that Monitor started and EndAudio has not ended, as source and target.</summary>
        public List<Tuple<IItem, IItem>> Streams { get; private set; }

        /// <summary>The properties set on the link from a source to a target.</summary>
        public Dictionary<Tuple<IItem, IItem>, PropertyBag> AudioProperties { get; private set; }

        /// <summary>The properties set for a user under a session, by session and user.</summary>
        public Dictionary<Tuple<IItem, IItem>, PropertyBag> SessionAudioProperties { get; private set; }

        /// <summary>The player's last call, null before the first.</summary>
        public TEventCall? MainAudio { get; private set; }

        public void WhoAmI(ref IUser user)
        {
            user = _me;
        }

        public IClassRoomList ClassRoomListInterface => this;
        public IEvents Events => this;
        public ICommonOperations CommonOperationsInterface => this;
        public IPlayerOperations PlayerOperationsInterface => this;
        public IAudioOperations AudioOperationsInterface => this;

        #region "Host side"

        public ClassRoom AddClassRoom(string name)
        {
            ClassRoom room = new ClassRoom(name);
            _rooms.Add(room);
            eventClassRoomChanged?.Invoke(room, StateOperation.Add);
            return room;
        }

        public void AddUser(ClassRoom room, IUser user)
        {
            room.Users.Add(user);
            eventClassRoomUserChanged?.Invoke(room, user, StateOperation.Add);
        }

        public void RemoveUser(ClassRoom room, IUser user)
        {
            room.Users.Remove(user);
            eventClassRoomUserChanged?.Invoke(room, user, StateOperation.Remove);
        }

        public void RemoveProperty(IClassRoom room, User user, string key)
        {
            object old = user.States.GetProperty(key);
            if (user.States.Remove(key))
            {
                Report(room, user, key, old, StateOperation.Remove);
            }
        }

        #endregion

        #region "Rooms and events"

        int IClassRoomList.Count => _rooms.Count;

        public IClassRoom GetClassRoomInterface(int index) => _rooms[index];

        public IClassRoom GetClassRoomInterface(string name) => _rooms.FirstOrDefault(room => room.Name == name);

        public event STMClassRoomSessionChanged eventClassRoomSessionChanged;
        public event STMClassRoomChanged eventClassRoomChanged;
        public event STMClassRoomUserChanged eventClassRoomUserChanged;

        public void HookProperty(string key, STMUserPropertyChanged handler)
        {
            STMUserPropertyChanged hooked;
            _hooks.TryGetValue(key, out hooked);
            _hooks[key] = hooked + handler;
        }

        public void UnhookProperty(string key, STMUserPropertyChanged handler)
        {
            STMUserPropertyChanged hooked;
            if (_hooks.TryGetValue(key, out hooked))
            {
                _hooks[key] = hooked - handler;
            }
        }

        private void Report(IClassRoom room, IUser user, string key, object value, StateOperation op)
        {
            STMUserPropertyChanged hooked;
            if (_hooks.TryGetValue(key, out hooked) && hooked != null)
            {
                hooked(room, user, key, new StateList { Value = value }, op);
            }
        }

        #endregion

        #region "Common operations"

        public void AddUserToSession(IClassRoom room, ISession session, IUser user)
        {
            List<IUser> members = ((Session)session).Members;
            if (!members.Contains(user))
            {
                members.Add(user);
            }
        }

        public void RemoveUserFromSession(IClassRoom room, ISession session, IUser user)
        {
            ((Session)session).Members.Remove(user);
        }

        public void CreateSession(IClassRoom room, string sessionId, SessionType type)
        {
            if (room == null)
            {
                return;
            }
            Session session = new Session(sessionId);
            ((ClassRoom)room).Sessions.Add(session);
            eventClassRoomSessionChanged?.Invoke(room, session, StateOperation.Add);
        }

        public void DeleteSession(IClassRoom room, ISession session)
        {
            if (room != null && session != null && ((ClassRoom)room).Sessions.Remove(session))
            {
                eventClassRoomSessionChanged?.Invoke(room, session, StateOperation.Remove);
            }
        }

        public void SetState(IClassRoom room, IUser user, PropertyBag properties)
        {
            foreach (KeyValuePair<string, object> property in properties)
            {
                ((User)user).States[property.Key] = property.Value;
                Report(room, user, property.Key, property.Value, StateOperation.Add);
            }
        }

        #endregion

        #region "Player and audio engine"

        public void EventCall(TEventCall call, ref TError error)
        {
            MainAudio = call;
            Console.WriteLine("Player: " + call);
        }

        public void Monitor(IClassRoom room, IItem source, IItem target, PropertyBag sourceProperties, PropertyBag targetProperties)
        {
            Streams.Add(Tuple.Create(source, target));
            Print("Monitor", source, target, targetProperties);
        }

        public void EndAudio(IClassRoom room, IItem source, IItem target)
        {
            Streams.Remove(Tuple.Create(source, target));
            Print("EndAudio", source, target, new PropertyBag());
        }

        public void SetProperties(IClassRoom room, IItem source, IItem target, PropertyBag properties, UtilPropertySetType type)
        {
            Keep(AudioProperties, source, target, properties);
            Print("SetProperties", source, target, properties);
        }

        public void SetAudioPropertiesUnderSession(IClassRoom room, ISession session, IUser user, PropertyBag properties)
        {
            Keep(SessionAudioProperties, session, user, properties);
            Print("SetAudioPropertiesUnderSession", session, user, properties);
        }

        private static void Keep(Dictionary<Tuple<IItem, IItem>, PropertyBag> kept, IItem first, IItem second, PropertyBag properties)
        {
            PropertyBag bag;
            if (!kept.TryGetValue(Tuple.Create(first, second), out bag))
            {
                bag = kept[Tuple.Create(first, second)] = new PropertyBag();
            }
            foreach (KeyValuePair<string, object> property in properties)
            {
                bag[property.Key] = property.Value;
            }
        }

        private static void Print(string call, IItem source, IItem target, PropertyBag properties)
        {
            Console.WriteLine("Audio: {0} {1} -> {2} {3}", call, source == null ? "none" : source.ToString(), target == null ? "none" : target.ToString(),
                string.Join(", ", properties.Select(property => property.Key + "=" + property.Value)));
        }

        #endregion
    }
}
