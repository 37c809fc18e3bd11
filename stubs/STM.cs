// Stand-in for the outside STM library, the classroom's state manager: the interfaces and types
// that STSView calls. StateManager.cs holds an in-memory manager that implements them.
using System.Collections.Generic;
using NCommon;
using STM.Enums;
using STM.Events;
using STM.Objects;

namespace STM.Enums
{
    public enum StateOperation
    {
        Add,
        Remove
    }

    public enum SessionType
    {
        Default
    }

    public enum UtilPropertySetType
    {
        Default
    }
}

namespace STM.Objects
{
    /// <summary>Something audio can flow from or to: a user or a session.</summary>
    public interface IItem
    {
    }

    public interface IUser : IItem
    {
        IStateList StateListInterface { get; }
    }

    public interface ISession : IItem
    {
        string SessionId { get; }
    }

    /// <summary>A user's properties; as a reported change, Value is the property's value.</summary>
    public interface IStateList
    {
        object Value { get; }
        object GetProperty(string key);
    }

    public interface IUserList
    {
        bool Contains(IUser user);
        IUser GetUserInterface(IUser user);
    }

    public interface ISessionList
    {
        int Count { get; }
        ISession GetSessionInterface(int index);
    }

    public interface IClassRoom
    {
        string Name { get; }
        IUserList UserListInterface { get; }
        ISessionList SessionListInterface { get; }
    }

    public interface IClassRoomList
    {
        int Count { get; }
        IClassRoom GetClassRoomInterface(int index);
        IClassRoom GetClassRoomInterface(string name);
    }

    public class PropertyBag : Dictionary<string, object>
    {
        /// <summary>Whether the properties set with this bag are reported to everyone.</summary>
        public bool VisibleToAll { get; set; }

        public void SetProperty(string key, object value)
        {
            this[key] = value;
        }
    }
}

namespace STM.Events
{
    public delegate void STMClassRoomSessionChanged(IClassRoom room, ISession session, StateOperation op);
    public delegate void STMClassRoomChanged(IClassRoom room, StateOperation op);
    public delegate void STMClassRoomUserChanged(IClassRoom room, IUser user, StateOperation op);
    public delegate void STMUserPropertyChanged(IClassRoom room, IUser user, string key, IStateList value, StateOperation op);

    public interface IEvents
    {
        event STMClassRoomSessionChanged eventClassRoomSessionChanged;
        event STMClassRoomChanged eventClassRoomChanged;
        event STMClassRoomUserChanged eventClassRoomUserChanged;

        /// <summary>Calls the handler whenever a user's property of that key is set or removed.</summary>
        void HookProperty(string key, STMUserPropertyChanged handler);
        void UnhookProperty(string key, STMUserPropertyChanged handler);
    }
}

namespace STM
{
    public interface ICommonOperations
    {
        void AddUserToSession(IClassRoom room, ISession session, IUser user);
        void RemoveUserFromSession(IClassRoom room, ISession session, IUser user);
        void CreateSession(IClassRoom room, string sessionId, SessionType type);
        void DeleteSession(IClassRoom room, ISession session);
        void SetState(IClassRoom room, IUser user, PropertyBag properties);
    }

    /// <summary>The media player that plays the classroom's main programme.</summary>
    public interface IPlayerOperations
    {
        void EventCall(TEventCall call, ref TError error);
    }

    /// <summary>The audio engine: streams between users and sessions, and their properties.</summary>
    public interface IAudioOperations
    {
        void Monitor(IClassRoom room, IItem source, IItem target, PropertyBag sourceProperties, PropertyBag targetProperties);
        void SetProperties(IClassRoom room, IItem source, IItem target, PropertyBag properties, UtilPropertySetType type);
        void EndAudio(IClassRoom room, IItem source, IItem target);
        void SetAudioPropertiesUnderSession(IClassRoom room, ISession session, IUser user, PropertyBag properties);
    }

    public interface IStateManager
    {
        void WhoAmI(ref IUser user);
        IClassRoomList ClassRoomListInterface { get; }
        IEvents Events { get; }
        ICommonOperations CommonOperationsInterface { get; }
        IPlayerOperations PlayerOperationsInterface { get; }
        IAudioOperations AudioOperationsInterface { get; }
    }
}
