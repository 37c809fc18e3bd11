/*
 * A Windows Forms panel that follows user properties published through a state manager and
 * switches audio between response sessions and the sessions of interpreters. SetSTMInterface finds
 * this user's class room and hooks session, user and property callbacks. Those callbacks keep
 * _queue (one STSState per other user), this user's own role, and the response and private session
 * references current. PlaySTSState is the one method that ends and starts audio streams for the
 * selection held in _playing, and UpdateDisplay redraws the controls from the shared fields.
 * Callbacks may arrive off the UI thread, so several methods marshal themselves onto it first. The
 * arrow buttons step through playable interpreters by language id, and the preset buttons recall a
 * stored selection or, when held for the timer's interval, store the current one.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using ButtonControl;
using ButtonToggleControl;

using STM;
using STM.Objects;
using STM.Enums;
using STM.Events;

namespace InterpretingControl
{
    public class STSView : UserControl
    {
        #region "Internal State"
        public delegate void ActivityStateChangedHandler(MainState state);
        /// <summary>
        /// Raised by SetLocalActivity after the Enable, Disable or Pause handler has run, and only
        /// when the new state differs from the previous one.
        /// </summary>
        public event ActivityStateChangedHandler OnActivityStateChanged;
        /// <summary>
        /// Snapshot of one other user's published STS properties, kept in _queue and referenced by
        /// _playing and _recallList. Entries are compared by reference, because Equals is not
        /// overridden here.
        /// </summary>
        private sealed class STSState
        {
            public IUser user = null;
            public Role role = Role.None;
            public int languageId = 0;
            /// <summary>
            /// Text shown after the user's name; null when none has been read.
            /// </summary>
            public string question = null;
            /// <summary>
            /// Id of the user's private session taken from STS.Session; while it is null,
            /// IsPlayable rejects the entry.
            /// </summary>
            public string sessionId = null;

            /// <summary>
            /// Starts with no user, Role.None and language 0, the values ChangeRoleAndLanguage
            /// treats as cleared; question stays null.
            /// </summary>
            public STSState()
            {
                user = null;
                role = Role.None; // User hasn't taken any role
                languageId = 0; // default
                sessionId = null;
            }

            /// <summary>
            /// Used when a user first appears; the caller fills sessionId separately because it is
            /// read from a different property.
            /// </summary>
            public STSState(IUser user, Role role, int language, string question)
            {
                this.user = user;
                this.role = role;
                this.languageId = language;
                this.question = question;
            }
        }

        #endregion "Internal State"
        #region "Member Variables"

        /// <summary>
        /// State manager set by SetSTMInterface; PlaySTSState, SetProperty and the create and
        /// delete session helpers return early while it is null.
        /// </summary>
        private IStateManager _istm;

        /// <summary>
        /// Last value given to SetLocalActivity. PlaySTSState starts streams, and UpdateDisplay
        /// mutes main audio, only while it is Enabled.
        /// </summary>
        private MainState _activityState;
        /// <summary>
        /// First class room, skipping any whose name contains "control room", whose user list holds
        /// this user; every session, property and audio call is scoped to it.
        /// </summary>
        private IClassRoom _classRoom;
        /// <summary>
        /// Session found from _responseSessionId; delegates join it, and its mic and speaker mute
        /// flags carry the delegate's audio.
        /// </summary>
        private ISession _responseSession;
        /// <summary>
        /// Id from this user's own STS.InterpreterSession property; null or empty means no response
        /// session is expected.
        /// </summary>
        private string _responseSessionId;
        /// <summary>
        /// This user's own STS.Role, Role.None after removal; it decides which controls are visible
        /// and which audio path is used.
        /// </summary>
        private Role _myRole;
        /// <summary>
        /// This user's own STS.Language value, 0 after removal.
        /// </summary>
        private int _myLanguage;

        /// <summary>
        /// Measures how long a preset button is held; reaching the interval stores the current
        /// selection in that preset.
        /// </summary>
        private System.Windows.Forms.Timer _presetHoldTimer;

        /// <summary>
        /// For a delegate, true when Translate.Audible is false; for an interpreter, set by the
        /// record and listen buttons. UpdateDisplay shows the microphone icon instead of the
        /// speaker icon while it is true.
        /// </summary>
        private bool _mute;

        /// <summary>
        /// Interpreter only: last STS.StateStatus value. While true the record and listen buttons
        /// are disabled and the audible delegates are unmuted.
        /// </summary>
        private bool _audioActive;

        /// <summary>
        /// Users named in this interpreter's own STS.Status events; MuteAllDelegates applies mic
        /// mute to each of them.
        /// </summary>
        private List<IUser> _audible;

        private STSState _playing;          // who's up now

        /// <summary>
        /// Four preset slots: index 0 backs Button_RecallInterpreter, and 1 to 3 back
        /// Button_Recall1 to Button_Recall3. The hold timer fills slots 1 to 3, and OnDisable
        /// clears all four.
        /// </summary>
        private STSState[] _recallList;
        /// <summary>
        /// One entry per other user seen by the language or role callbacks, in arrival order; the
        /// arrow buttons search it for playable interpreters.
        /// </summary>
        private List<STSState> _queue;

        /// <summary>
        /// Optional localized phrases; GetResourcePhrase falls back to built-in English text while
        /// this is null or lacks a tag.
        /// </summary>
        private System.Resources.ResourceManager _resman;

        // helps us identify the audio sessions with others
        private int _seedId;

        /// <summary>
        /// Session created under the name _seedId.ToString() when this user becomes an interpreter;
        /// set when the state manager reports its Add and cleared on any other operation.
        /// </summary>
        private ISession _mySession;

        #endregion
        #region "Constructor/Destructor and Helpers"

        public STSView()
        {
            _istm = null;
            _resman = null;
            _classRoom = null;
            _myRole = Role.None;
            _myLanguage = 0;
            _mute = false;
            _audioActive = false;
            _presetHoldTimer = new System.Windows.Forms.Timer();
            // One-shot hold timer for the preset buttons.
            _presetHoldTimer.Tick += OnPresetHoldTimerTick;
            // One-second hold: HandleMouseEventRecall starts the timer, and OnPresetHoldTimerTick
            // stops it on the first tick, so it fires at most once per press.
            _presetHoldTimer.Interval = 1000;
            _presetPressed = false;
            _mySession = null;

            // Seeded from clock ticks so that separate instances are likely to get different ids;
            // the id names this control's private session.
            System.Random rand = new Random((int)DateTime.Now.Ticks);
            _seedId = rand.Next();

            // Slots start null; releasing a preset whose slot is null calls PlaySTSState(null)
            // whenever something is playing.
            _recallList = new STSState[4];
            for (int i = 0; i < 4; ++i)
            {
                _recallList[i] = null;
            }

            _queue = new List<STSState>();

            _audible = new List<IUser>();

            // Controls must exist before SetLocalActivity, because OnDisable sets images and state
            // on the recall and record buttons.
            InitializeComponent();

            // Runs OnDisable before any state manager is set, so PlaySTSState returns at once. The
            // event fires only if the field's default value differs from Disabled.
            SetLocalActivity(MainState.Disabled);

            // Images come from embedded resources matched by name suffix in GetImageResource.
            SetControlImage(ControlType.ButtonInterpreterPrev,
                new Bitmap(GetImageResource("InterpretingControl.media.RepeatLeft.png")),
                new Bitmap(GetImageResource("InterpretingControl.media.RepeatLeftClicked.png")),
                new Bitmap(GetImageResource("InterpretingControl.media.RepeatLeftDisabled.png")),
                new Bitmap(GetImageResource("InterpretingControl.media.RepeatLeftHighlight.png")));
            SetControlImage(ControlType.ButtonInterpreterNext,
                new Bitmap(GetImageResource("InterpretingControl.media.RepeatRight.png")),
                new Bitmap(GetImageResource("InterpretingControl.media.RepeatRightClicked.png")),
                new Bitmap(GetImageResource("InterpretingControl.media.RepeatRightDisabled.png")),
                new Bitmap(GetImageResource("InterpretingControl.media.RepeatRightHighlight.png")));
            SetControlImage(ControlType.Preset0,
                new Bitmap(GetImageResource("InterpretingControl.media.Stop.png")),
                new Bitmap(GetImageResource("InterpretingControl.media.StopClicked.png")),
                new Bitmap(GetImageResource("InterpretingControl.media.StopDisabled.png")),
                new Bitmap(GetImageResource("InterpretingControl.media.StopHighlight.png")));
            // Puts presets 1 to 3 into their empty look with the default tooltip.
            this.UpdateRecallButtons(Button_Recall1, false, 1, null);
            this.UpdateRecallButtons(Button_Recall2, false, 2, null);
            this.UpdateRecallButtons(Button_Recall3, false, 3, null);

            // The toggle receives these four images mirrored into eight by SetImages.
            SetControlImage(ControlType.ButtonRecord,
                new Bitmap(GetImageResource("InterpretingControl.media.RecordClicked.png")),
                new Bitmap(GetImageResource("InterpretingControl.media.RecordOn.png")),
                new Bitmap(GetImageResource("InterpretingControl.media.RecordOff.png")),
                new Bitmap(GetImageResource("InterpretingControl.media.Record.png")));
            SetControlImage(ControlType.ButtonMute,
                new Bitmap(GetImageResource("InterpretingControl.media.CoverSpeakerClicked.png")),
                new Bitmap(GetImageResource("InterpretingControl.media.CoverSpeakerOff.png")),
                new Bitmap(GetImageResource("InterpretingControl.media.CoverSpeakerDisabled.png")),
                new Bitmap(GetImageResource("InterpretingControl.media.CoverSpeakerOn.png")));
        }

        /// <summary>
        /// Finalizer asks the state manager to delete the private session; Dispose(bool) does the
        /// same, and Dispose() suppresses this call afterwards.
        /// </summary>
        ~STSView()
        {
            DeleteAudioSession();
        }

        /// <summary>
        /// Also rebuilds the default tooltips. force=true posts the refresh through BeginInvoke, so
        /// it runs later on the UI thread even when called from it.
        /// </summary>
        public void SetResourceManager(ResourceManager resman)
        {
            _resman = resman;
            UpdateRecallButtons(true);
        }

        #region "Localization Methods"
        /// <summary>
        /// Example: with no resource manager, GetResourcePhrase("SetDefault", "nobody") returns
        /// "nobody"; a missing tag gives the same fallback.
        /// </summary>
        private string GetResourcePhrase(string tag, string def)
        {
            if (_resman == null)
            {
                return def;
            }

            string result = _resman.GetString(tag);
            return result != null ? result : def;
        }
        #endregion "Localization Methods"

        /// <summary>
        /// Disposes, which deletes our private session, and skips finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Update the given button according to the current _recallList state
        /// </summary>
        void UpdateRecallButtons(ButtonControl.Button button, bool on, int id, STSState state)
        {
            // Any failure, such as a missing resource or a failed name lookup, is swallowed and
            // leaves the rest of the update undone.
            try
            {
                if (button == null)
                {
                    return;
                }

                // On means the slot holds a selection: the button shows its numbered image set and
                // a tooltip naming the stored user.
                if (on)
                {
                    SetImages(
                        new Bitmap(GetImageResource("InterpretingControl.media.Button_Repeat_On_" + id.ToString() + ".png")),
                        new Bitmap(GetImageResource("InterpretingControl.media.Button_Repeat_Disabled_" + id.ToString() + ".png")),
                        new Bitmap(GetImageResource("InterpretingControl.media.Button_Repeat_Selected_" + id.ToString() + ".png")),
                        new Bitmap(GetImageResource("InterpretingControl.media.Button_Repeat_Highlight_" + id.ToString() + ".png")),
                        button,
                        null
                        );

                    // A stored null selection still counts as on and is labeled with the localized
                    // "nobody" text.
                    if (state == null)
                    {
                        button.Tooltip = this.GetResourcePhrase("NameAndLanguage_NOBODY", "nobody");

                    }
                    else
                    {
                        // Arguments are passed in the order name, language id, question, filling
                        // {0}, {1} and {2}.
                        button.Tooltip = String.Format(this.GetResourcePhrase("NameAndLanguage", "{0} in {1}, qid {2}"), this.GetUserName(state.user), state.languageId, state.question);
                    }

                }
                else
                {
                    // Off: the highlight image doubles as the normal image, and the tooltip
                    // returns to the repeat hint.
                    SetImages(
                        new Bitmap(GetImageResource("InterpretingControl.media.Button_Repeat_Highlight_" + id.ToString() + ".png")),
                        new Bitmap(GetImageResource("InterpretingControl.media.Button_Repeat_Disabled_" + id.ToString() + ".png")),
                        new Bitmap(GetImageResource("InterpretingControl.media.Button_Repeat_Selected_" + id.ToString() + ".png")),
                        new Bitmap(GetImageResource("InterpretingControl.media.Button_Repeat_Highlight_" + id.ToString() + ".png")),
                        button,
                        null
                        );


                    button.Tooltip = this.GetResourcePhrase("SetRepeat", "Click to repeat the last 30-60 seconds");

                }
            }
            catch (Exception)
            {
            }

        }


        /// <summary>
        /// Attaches this view to a state manager, or detaches it when given null. It hooks three
        /// class-room events and nine user property keys, each routed to one handler below.
        /// </summary>
        public void SetSTMInterface(IStateManager istm)
        {
            try
            {
                // Switching managers first runs the null path to unhook the old one. Because that
                // clears _istm, passing the same manager again also unhooks it and hooks it again.
                if (_istm != null && istm != null)
                {
                    SetSTMInterface(null);
                }


                if (istm != null)
                {
                    // WhoAmI fills me with this client's own user object, which is used to find
                    // its class room.
                    IUser me = null;
                    istm.WhoAmI(ref me);

                    _classRoom = null;
                    // Picks the first qualifying room in list order. If none qualifies, _classRoom
                    // stays null and the Get* state helpers return their defaults.
                    for (int i = 0; i < istm.ClassRoomListInterface.Count; ++i)
                    {
                        IClassRoom room = istm.ClassRoomListInterface.GetClassRoomInterface(i);
                        // ignore "Control Room" - it's special
                        if (!room.Name.ToLowerInvariant().Contains("control room"))
                        {
                            if (room.UserListInterface != null)
                            {
                                if (room.UserListInterface.Contains(me))
                                {
                                    _classRoom = istm.ClassRoomListInterface.GetClassRoomInterface(i);
                                    break;
                                }
                            }
                        }
                    }

                    // hook up ourself to stm;
                    // if we already are hooked up, don't bother doing it
                    if (_istm == istm)
                    {
                        return;
                    }

                    // Session events feed _mySession and _responseSession; user events keep _queue
                    // and _classRoom current.
                    istm.Events.eventClassRoomSessionChanged += new STMClassRoomSessionChanged(OnStateManagerSessionChanged);
                    istm.Events.eventClassRoomChanged += new STMClassRoomChanged(OnStateManagerClassRoomChanged);
                    istm.Events.eventClassRoomUserChanged += new STMClassRoomUserChanged(OnStateManagerClassRoomUserChanged);
                    // Each property key maps to one handler; UnhookProperty below is given the
                    // same key and handler pair.
                    istm.Events.HookProperty("STS.Language", new STMUserPropertyChanged(OnStateManagerPropertyChangedLanguage));
                    istm.Events.HookProperty("STS.Role", new STMUserPropertyChanged(OnStateManagerPropertyChangedRole));
                    istm.Events.HookProperty("STS.InterpreterSession", new STMUserPropertyChanged(OnStateManagerPropertyChangedInterpreterSession));
                    istm.Events.HookProperty("STS.Question", new STMUserPropertyChanged(OnStateManagerPropertyChangedQuestion));
                    istm.Events.HookProperty("STS.Session", new STMUserPropertyChanged(OnStateManagerPropertyChangedSessionId));
                    istm.Events.HookProperty("STS.StateStatus", new STMUserPropertyChanged(OnStateManagerPropertyChangedActiveDelegate));
                    istm.Events.HookProperty("Translate.Audible", new STMUserPropertyChanged(OnStateManagerPropertyChangedAudible));
                    istm.Events.HookProperty("STS.Name", new STMUserPropertyChanged(OnStateManagerPropertyChangedName));
                    istm.Events.HookProperty("STS.Status", new STMUserPropertyChanged(OnStateManagerPropertyChangedAudibleList));
                }
                else if (_istm != null)
                {
                    // Removing new delegate instances from the C# events works because delegates
                    // with the same target and method compare equal.
                    _istm.Events.eventClassRoomSessionChanged -= new STMClassRoomSessionChanged(OnStateManagerSessionChanged);
                    _istm.Events.eventClassRoomChanged -= new STMClassRoomChanged(OnStateManagerClassRoomChanged);
                    _istm.Events.eventClassRoomUserChanged -= new STMClassRoomUserChanged(OnStateManagerClassRoomUserChanged);
                    _istm.Events.UnhookProperty("STS.Language", new STMUserPropertyChanged(OnStateManagerPropertyChangedLanguage));
                    _istm.Events.UnhookProperty("STS.Role", new STMUserPropertyChanged(OnStateManagerPropertyChangedRole));
                    _istm.Events.UnhookProperty("STS.InterpreterSession", new STMUserPropertyChanged(OnStateManagerPropertyChangedInterpreterSession));
                    _istm.Events.UnhookProperty("STS.Question", new STMUserPropertyChanged(OnStateManagerPropertyChangedQuestion));
                    _istm.Events.UnhookProperty("STS.Session", new STMUserPropertyChanged(OnStateManagerPropertyChangedSessionId));
                    _istm.Events.UnhookProperty("STS.StateStatus", new STMUserPropertyChanged(OnStateManagerPropertyChangedActiveDelegate));
                    _istm.Events.UnhookProperty("Translate.Audible", new STMUserPropertyChanged(OnStateManagerPropertyChangedAudible));
                    _istm.Events.UnhookProperty("STS.Name", new STMUserPropertyChanged(OnStateManagerPropertyChangedName));
                    _istm.Events.UnhookProperty("STS.Status", new STMUserPropertyChanged(OnStateManagerPropertyChangedAudibleList));
                }

                _istm = istm;
            }
            catch (Exception)
            {
            }
        }
        #endregion // Helpers

        #region "Callbacks from StateManagerInterface"

        /// <summary>
        /// Handles users joining or leaving the class room. For another user, any operation other
        /// than Add drops their entry from _queue and stops playback if that entry was playing. For
        /// this user, an Add selects the room again when it qualifies.
        /// </summary>
        void OnStateManagerClassRoomUserChanged(IClassRoom room, IUser user, StateOperation op)
        {
            try
            {

                IUser me = null;
                _istm.WhoAmI(ref me);

                if (!user.Equals(me))
                {
                    if (op != StateOperation.Add)
                    {
                        /////////////////////////////////////////////////
                        //Delete that user from control interface
                        STSState state = this.FindTheUser(_queue, user);
                        if (state != null)
                        {
                            // Zeroing the language before removal means any other holder of this
                            // STSState, such as a preset slot, no longer sees it as playable.
                            state.languageId = 0;
                            _queue.Remove(state);

                            if (_playing == state)
                            {
                                // Ends the stream to the departed user's session and returns to
                                // the response-session audio.
                                PlaySTSState(null);
                            }
                        }
                    }
                    return;
                }

                if (op == StateOperation.Add)
                {
                    // Same selection rule as SetSTMInterface: rooms whose name contains "control
                    // room" are skipped.
                    if (!room.Name.ToLowerInvariant().Contains("control room"))
                    {
                        if (room.UserListInterface != null)
                        {
                            if (room.UserListInterface.Contains(me))
                            {
                                _classRoom = room;
                            }
                        }
                    }
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Class-room changes are received but cause no update.
        /// </summary>
        void OnStateManagerClassRoomChanged(IClassRoom room, StateOperation op)
        {
        }


        /// <summary>
        /// Null while the session named by _responseSessionId is not yet in the room's session
        /// list.
        /// </summary>
        ISession GetResponseSession()
        {
            return this.GetAudioSession(_responseSessionId);
        }

        /// <summary>
        /// Linear search of the class room's sessions by id, returning the first match or null. A
        /// null sessionId never matches, because Equals is called on each session's own id.
        /// </summary>
        ISession GetAudioSession(string sessionId)
        {
            for (int i = 0; i < _classRoom.SessionListInterface.Count; i++)
            {
                ISession session = _classRoom.SessionListInterface.GetSessionInterface(i);
                if (session.SessionId.Equals(sessionId))
                {
                    return session;
                }
            }

            return null;
        }

        /// <summary>
        /// Tracks two sessions: this control's private session, recognized by the _seedId name, and
        /// the response session named by _responseSessionId. A session whose Add arrives after its
        /// id is known is picked up here.
        /// </summary>
        void OnStateManagerSessionChanged(IClassRoom room, ISession session, StateOperation op)
        {
            try
            {
                if (session.SessionId.Equals(_seedId.ToString()))
                {
                    // our private audio session has changed
                    if (op == StateOperation.Add)
                    {
                        // On creation this user joins the private session, publishes its id as
                        // STS.Session, and mutes its mic there. The STS.Session handler of other
                        // views stores that id in their STSState.sessionId.
                        _mySession = session;
                        IUser me = null;
                        _istm.WhoAmI(ref me);
                        _istm.CommonOperationsInterface.AddUserToSession(_classRoom, _mySession, me);

                        this.SetProperty("STS.Session", _mySession.SessionId);

                        this.SetAudioProperties(_seedId.ToString(), CMCCommon.CMCCommonDefs.CMC_AUDIO_MIC_MUTE, true);
                    }
                    else
                    {
                        // Any non-Add operation forgets the private session reference.
                        _mySession = null;
                    }
                }

                // Without a known response session id, nothing further can match.
                if (_responseSessionId == null || _responseSessionId == string.Empty)
                {
                    return;
                }

                if (session.SessionId.Equals(_responseSessionId) && op == StateOperation.Add)
                {
                    _responseSession = session;

                    // Only delegates join the response session; other roles reach it through the
                    // monitor started in PlaySTSState.
                    if (_myRole == Role.Delegate)
                    {
                        IUser me = null;
                        _istm.WhoAmI(ref me);
                        _istm.CommonOperationsInterface.AddUserToSession(_classRoom, _responseSession, me);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the first entry whose language id equals id, or null; when several entries share
        /// a language, queue order decides.
        /// </summary>
        STSState FindTheUser(List<STSState> stsstatelist, int id)
        {
            for (int i = 0; i < stsstatelist.Count; ++i)
            {
                if (stsstatelist[i].languageId == id)
                {
                    return stsstatelist[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Matches by IUser.Equals. ChangeRoleAndLanguage keeps at most one entry per user, so the
        /// first match is the only one.
        /// </summary>
        STSState FindTheUser(List<STSState> stsstatelist, IUser user)
        {
            for (int i = 0; i < stsstatelist.Count; ++i)
            {
                if (stsstatelist[i].user.Equals(user))
                {
                    return stsstatelist[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Same search, returning the index or -1 when the user is absent.
        /// </summary>
        int FindTheUserIndex(List<STSState> stsstatelist, IUser user)
        {
            for (int i = 0; i < stsstatelist.Count; ++i)
            {
                if (stsstatelist[i].user.Equals(user))
                {
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// STS.Language changed. This user's own value only updates _myLanguage. For another user,
        /// the new language (0 on removal) is merged with the role already stored, and
        /// ChangeRoleAndLanguage decides whether playback changes. Example: an Interpreter entry
        /// whose language is removed stays queued but is no longer playable.
        /// </summary>
        void OnStateManagerPropertyChangedLanguage(IClassRoom room, IUser user, string key, IStateList value, StateOperation op)
        {
            try
            {
                IUser me = null;
                _istm.WhoAmI(ref me);

                if (user.Equals(me))
                {
                    if (op == StateOperation.Add)
                    {
                        // The boxed value is unboxed straight to int; a value of another type
                        // throws, and the catch swallows it.
                        _myLanguage = (int)value.Value;
                    }
                    else
                    {
                        _myLanguage = 0;
                    }
                    return;
                }

                // I got otherUser's state change;
                // update our list of other users

                STSState other = FindTheUser(_queue, user);

                Role role = Role.None;
                int langid = 0;
                if (other != null)
                {
                    role = other.role;
                }
                if (op == StateOperation.Add)
                {
                    langid = (int)value.Value;
                }
                this.ChangeRoleAndLanguage(user, langid, role);
            }
            catch (Exception)
            {
            }

        }  // callback


        /// <summary>
        /// STS.Role changed. For this user, current streams are ended under the old role first; the
        /// new role then sets response-session membership and the private session's lifetime. For
        /// others, the role is merged with the stored language.
        /// </summary>
        void OnStateManagerPropertyChangedRole(IClassRoom room, IUser user, string key, IStateList value, StateOperation op)
        {
            try
            {
                IUser me = null;
                _istm.WhoAmI(ref me);

                if (user.Equals(me))
                {
                    // forceUpdateDisplay=true ends the old streams without starting new ones;
                    // _playing stays selected if it is still playable.
                    this.PlaySTSState(_playing, true);

                    if (op == StateOperation.Add)
                    {
                        _myRole = (Role)value.Value;
                    }
                    else
                    {
                        _myRole = Role.None;
                    }

                    // A delegate joins the response session; any other role leaves it and falls
                    // back to PlaySTSState(null).
                    if (_responseSession != null)
                    {
                        if (_myRole == Role.Delegate)
                        {
                            _istm.CommonOperationsInterface.AddUserToSession(_classRoom, _responseSession, me);
                        }
                        else
                        {
                            _istm.CommonOperationsInterface.RemoveUserFromSession(_classRoom, _responseSession, me);

                            this.PlaySTSState(null);
                        }
                    }

                    // Only an interpreter owns a private session; every other role calls
                    // DeleteAudioSession with whatever _mySession holds.
                    if (_myRole == Role.Interpreter)
                    {
                        CreateAudioSession();
                    }
                    else
                    {
                        DeleteAudioSession();
                    }

                    UpdateDisplay();

                    return;

                }

                STSState other = FindTheUser(_queue, user);
                int langid = 0;
                if (other != null)
                {
                    langid = other.languageId;
                }
                // A role removal maps to Role.None; if the language is also 0,
                // ChangeRoleAndLanguage drops the entry.
                this.ChangeRoleAndLanguage(user, langid, op == StateOperation.Add ? (Role)value.Value : Role.None);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Named with _seedId's text so that OnStateManagerSessionChanged can recognize the session
        /// when its Add event arrives.
        /// </summary>
        private void CreateAudioSession()
        {
            if (_istm != null)
            {
                _istm.CommonOperationsInterface.CreateSession(_classRoom, _seedId.ToString(), SessionType.Default);
            }
        }
        /// <summary>
        /// Deletes by the stored reference, which is null until the Add event for the private
        /// session has arrived.
        /// </summary>
        private void DeleteAudioSession()
        {
            if (_istm != null)
            {
                _istm.CommonOperationsInterface.DeleteSession(_classRoom, _mySession);
            }
        }

        /// <summary>
        /// Merges a role and language into the entry for user and adjusts playback. A playable
        /// interpreter that is already playing is replayed with its new values. An entry with
        /// language 0 and Role.None is removed. A playing entry that is no longer an interpreter
        /// with a language stops playback. A new interpreter is only queued and never starts
        /// playing here.
        /// </summary>
        private void ChangeRoleAndLanguage(IUser user, int language, Role role)
        {
            try
            {
                STSState other = this.FindTheUser(_queue, user);

                // A new entry reads question and session id from the user's current properties,
                // because their own handlers ignore users that have no entry yet.
                if (other == null)   // new user
                {
                    other = new STSState(user, role, language, this.GetQuestion(user));
                    other.sessionId = this.GetSessionId(user);
                    _queue.Add(other);
                }
                else // changed user
                {
                    // Zero language and Role.None mean "cleared". The callers hand on the field
                    // that did not change from the earlier event.
                    other.languageId = language;
                    other.role = role;

                    // Fills a missing session id from the user's properties; a known id is left
                    // for the STS.Session handler to change.
                    if (other.sessionId == null)
                    {
                        other.sessionId = GetSessionId(user);
                    }
                }

                // We have a new person that's not de-activated.  Do we want to switch?

                if (other.languageId != 0 && other.role == Role.Interpreter)
                {
                    // Replaying the entry that is already selected ends its streams and starts
                    // them again with the current values.
                    if (other.Equals(_playing))
                    {
                        PlaySTSState(other);
                    }
                }
                else
                {

                    // Both fields cleared means the user has withdrawn completely.
                    if (other.languageId == 0 && other.role == Role.None)
                    {
                        _queue.Remove(other);
                    }

                    if (other.Equals(_playing))
                    {
                        // Example: the playing entry at language 3 changes its role to Observer,
                        // so other becomes null and playback returns to the response session.
                        if (other.languageId == 0 || other.role != Role.Interpreter)
                        {
                            other = null;
                        }
                        PlaySTSState(other);
                    }
                }
                UpdateDisplay();
            }
            catch (Exception)
            {
            }

        }  // ChangeRoleAndLanguage




        /// <summary>
        /// Ends the current streams and, because forceUpdateDisplay is true, starts none.
        /// IsPlayable(null) is false, so _playing becomes null.
        /// </summary>
        void SwitchRecentPlaying()
        {
            this.PlaySTSState(null, true);
        }

        void PlaySTSState(STSState state)
        {
            this.PlaySTSState(state, false);
        }

        /// <summary>
        /// Switches what this user hears. Each call first ends the streams of the current
        /// selection. It then stores state in _playing if IsPlayable accepts it, or null otherwise.
        /// Unless forceUpdateDisplay is set, it finally starts streams for the new selection.
        /// Outside the Enabled state, streams are only ended.
        /// </summary>
        void PlaySTSState(STSState state, bool forceUpdateDisplay)
        {
            try
            {
                if (_istm == null)
                {
                    return;
                }
                // State-manager callbacks can arrive off the UI thread; Invoke runs the call on
                // that thread and waits for it to finish.
                if (this.InvokeRequired)
                {
                    this.Invoke(new System.Action<STSState, bool>(PlaySTSState), new object[] { state, forceUpdateDisplay });
                    return;
                }
                if (this._activityState != MainState.Enabled)
                {
                    forceUpdateDisplay = true;
                }

                IUser me = null;
                _istm.WhoAmI(ref me);
                // Nothing playing means this user was on the response-session path. A delegate
                // mutes both mic and speaker there, and other roles end their monitor of it.
                if (_playing == null)
                {
                    if (_myRole == Role.Delegate)      // The delegate audio should be turned off until our view can be selected to play.
                    {
                        this.SetAudioProperties(CMCCommon.CMCCommonDefs.CMC_AUDIO_MIC_MUTE, true);
                        this.SetAudioProperties(CMCCommon.CMCCommonDefs.CMC_AUDIO_SPEAKER_MUTE, true);
                    }
                    else
                    {
                        this.EndAudioStreams(me, _responseSession);
                    }

                }
                else
                {

                    // Ends the monitor of the playing interpreter's session; a delegate also mutes
                    // its response-session audio until the new choice is applied.
                    this.EndAudioStreams(me, this.GetAudioSession(_playing.sessionId));
                    if (_myRole == Role.Delegate)      // The delegate audio should be turned off until our view can be selected to play.
                    {
                        this.SetAudioProperties(CMCCommon.CMCCommonDefs.CMC_AUDIO_MIC_MUTE, true);
                        this.SetAudioProperties(CMCCommon.CMCCommonDefs.CMC_AUDIO_SPEAKER_MUTE, true);
                    }
                }

                // An unplayable entry, for example an interpreter whose session id is still null,
                // becomes null, so the rest of the method takes the response-session path.
                if (IsPlayable(state))
                {
                    _playing = state;
                }
                else
                {
                    _playing = state = null;
                }


                // forceUpdateDisplay only skips starting streams; the display is refreshed either
                // way.
                if (forceUpdateDisplay == false)
                {
                    if (state == null)
                    {
                        if (_myRole == Role.Delegate)
                        {
                            this.SetAudioProperties(CMCCommon.CMCCommonDefs.CMC_AUDIO_MIC_MUTE, false);
                            this.SetAudioProperties(CMCCommon.CMCCommonDefs.CMC_AUDIO_SPEAKER_MUTE, false);
                        }
                        else
                        {
                            // Non-delegates monitor the response session with the mic open
                            // (micMute false).
                            this.StartAudioStreams(me, _responseSession, false);
                        }
                    }
                    else
                    {
                        // Monitors the chosen interpreter's session with the mic muted; a delegate
                        // then opens its response-session mic but keeps that speaker muted.
                        this.StartAudioStreams(me, this.GetAudioSession(_playing.sessionId), true);
                        if (_myRole == Role.Delegate)
                        {
                            this.SetAudioProperties(CMCCommon.CMCCommonDefs.CMC_AUDIO_MIC_MUTE, false);
                            this.SetAudioProperties(CMCCommon.CMCCommonDefs.CMC_AUDIO_SPEAKER_MUTE, true);
                        }
                    }
                }
                UpdateDisplay();

            }
            catch (Exception)
            {
            }
        }  // PlaySTSState
        /// <summary>
        /// Handles only this user's own STS.InterpreterSession. It stores the response session id
        /// and, once the session is found, joins it as a delegate. If the session is not listed
        /// yet, only the id is kept, and OnStateManagerSessionChanged completes the join when the
        /// session is added.
        /// </summary>
        void OnStateManagerPropertyChangedInterpreterSession(IClassRoom room, IUser user, string key, IStateList value, StateOperation op)
        {
            try
            {
                IUser me = null;
                _istm.WhoAmI(ref me);
                if (!user.Equals(me))
                {
                    return;
                }

                if (op == StateOperation.Add)
                {
                    _responseSessionId = (string)value.Value;
                    _responseSession = GetResponseSession();
                    if (_responseSession == null)
                    {
                        return;
                    }

                    if (_myRole == Role.Delegate)
                    {
                        _istm.CommonOperationsInterface.AddUserToSession(_classRoom, _responseSession, me);
                    }
                }
                else
                {
                    // Removal clears only the id; _responseSession keeps its last reference.
                    _responseSessionId = null;
                }
            }
            catch (Exception)
            {
            }

        }  // OnStateManagerPropertyChangedInterpreterSession

        /// <summary>
        /// Copies another user's STS.Question into their entry. Users without an entry are ignored
        /// until ChangeRoleAndLanguage reads the property for them.
        /// </summary>
        void OnStateManagerPropertyChangedQuestion(IClassRoom room, IUser user, string key, IStateList value, StateOperation op)
        {
            try
            {
                IUser me = null;
                _istm.WhoAmI(ref me);
                if (user.Equals(me))
                {
                    return;
                }
                STSState other = FindTheUser(_queue, user);
                if (other == null)
                {
                    return;
                }
                other.question = (string)value.Value;

                UpdateDisplay();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Keeps another user's published private-session id in their entry; a removal sets it to
        /// null, which makes the entry unplayable.
        /// </summary>
        void OnStateManagerPropertyChangedSessionId(IClassRoom room, IUser user, string key, IStateList value, StateOperation op)
        {
            try
            {
                IUser me = null;
                _istm.WhoAmI(ref me);

                if (user.Equals(me))
                {
                    return;
                }
                STSState other = this.FindTheUser(_queue, user);

                if (other == null)
                {
                    return;
                }

                if (op == StateOperation.Add)
                {
                    other.sessionId = (string)value.Value;
                }
                else
                {
                    other.sessionId = null;
                }
                UpdateDisplay();

            }
            catch (Exception)
            {
            }

        }  // callback

        /// <summary>
        /// Interpreter only. STS.StateStatus from any user sets _audioActive, which becomes false
        /// on removal. True unmutes every audible delegate; false mutes them only while record is
        /// Off and listen is idle.
        /// </summary>
        void OnStateManagerPropertyChangedActiveDelegate(IClassRoom room, IUser user, string key, IStateList value, StateOperation op)
        {
            try
            {
                if (_myRole != Role.Interpreter)
                {
                    return;
                }

                bool setActiveDelegate = false;
                if (op == StateOperation.Add)
                {
                    setActiveDelegate = (bool)value.Value;
                }

                _audioActive = setActiveDelegate;

                // updates buttons and screen view
                if (_audioActive)
                {
                    MuteAllDelegates(false);
                }
                else
                {
                    MuteAllDelegates(Button_Record.State == ButtonToggleControl.ToggleButton.ToggleState.Off && Button_Listen.State == ButtonControl.EventTypeButton.none);
                }

                UpdateDisplay();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Delegate only. Translate.Audible from any user sets _mute to its inverse; removal counts
        /// as not audible, so _mute becomes true. MuteSpeakers then applies the result.
        /// </summary>
        void OnStateManagerPropertyChangedAudible(IClassRoom room, IUser user, string key, IStateList value, StateOperation op)
        {
            try
            {
                if (this._myRole != Role.Delegate)
                {
                    return;
                }

                bool speakerAudible = false;
                if (op == StateOperation.Add)
                {
                    speakerAudible = (bool)value.Value;
                }

                _mute = !speakerAudible;



                this.MuteSpeakers(this._mute);

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// A name change only refreshes the display, because Label_Name reads the name afresh
        /// through GetUserName.
        /// </summary>
        void OnStateManagerPropertyChangedName(IClassRoom room, IUser user, string key, IStateList value, StateOperation op)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new System.Action<IClassRoom, IUser, string, IStateList, StateOperation>(OnStateManagerPropertyChangedName), new object[] { room, user, key, value, op });
                    return;
                }

                UpdateDisplay();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles STS.Status. Non-interpreters drop the audible list, and a delegate reapplies its
        /// speaker state when its own status changes. An interpreter's own status carries one IUser
        /// per event, which is added to or removed from _audible before the whole list is muted
        /// again.
        /// </summary>
        void OnStateManagerPropertyChangedAudibleList(IClassRoom room, IUser user, string key, IStateList value, StateOperation op)
        {
            try
            {
                IUser me = null;
                _istm.WhoAmI(ref me);

                if (_myRole != Role.Interpreter)
                {
                    _audible.Clear();
                    if (_myRole != Role.Delegate)
                    {
                        return;
                    }
                    if (!user.Equals(me))
                    {
                        return;
                    }
                    this.MuteSpeakers(_mute);
                    return;
                }

                if (!user.Equals(me))
                {
                    return;
                }

                try
                {
                    // A value that is not an IUser lands in the inner catch and changes nothing; a
                    // null value is skipped.
                    IUser audibleUser = (IUser)value.Value;
                    if (audibleUser != null)
                    {
                        if (op == StateOperation.Add)
                        {
                            _audible.Add(audibleUser);
                        }
                        else
                        {
                            _audible.Remove(audibleUser);
                        }
                        // Example: _mute false and _audioActive false give mute true, so every
                        // delegate in _audible is muted.
                        MuteAllDelegates(!_mute && !_audioActive);
                    }
                }
                catch (InvalidCastException)
                {
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets the mic mute flag on the link from the private session to each audible user; any
        /// role other than interpreter skips this.
        /// </summary>
        private void MuteAllDelegates(bool mute)
        {
            try
            {
                if (_myRole != Role.Interpreter)
                {
                    return;
                }

                foreach (IUser user in _audible)
                {
                    SetMicMute(_mySession, user, mute);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region "Views"

        /// <summary>
        /// BeginInvoke queues the call on the UI thread without waiting. Speakers and mic are
        /// inverse here: unmuting speakers turns record Off and mutes the response-session mic,
        /// while muting them turns record On and opens that mic. It expects _responseSession to be
        /// set.
        /// </summary>
        private void MuteSpeakers(bool mute)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new System.Action<bool>(MuteSpeakers), new object[] { mute });
            }
            else
            {
                if (!mute)
                {
                    Button_Record.State = ButtonToggleControl.ToggleButton.ToggleState.Off;
                    this.SetSessionAudioProperties(this._responseSession.SessionId, CMCCommon.CMCCommonDefs.CMC_AUDIO_MIC_MUTE, true);
                }
                else
                {
                    Button_Record.State = ButtonToggleControl.ToggleButton.ToggleState.On;
                    this.SetSessionAudioProperties(_responseSession.SessionId, CMCCommon.CMCCommonDefs.CMC_AUDIO_MIC_MUTE, false);
                }
                UpdateDisplay();
            }

        }

        private void UpdateRecallButtons()
        {
            this.UpdateRecallButtons(false);
        }

        /// <summary>
        /// Resets all preset tooltips to their defaults, then refreshes. A call with force, or from
        /// another thread, posts the parameterless overload, which comes back here with force
        /// false.
        /// </summary>
        private void UpdateRecallButtons(bool force)
        {
            try
            {
                if (this.InvokeRequired || force)
                {
                    this.BeginInvoke(new System.Action(UpdateRecallButtons), null);
                    return;
                }
                // Preset 0 shows the localized "nobody" text. Presets 1 to 3 get the repeat hint,
                // replacing any user tooltip that UpdateRecallButtons(button, true, ...) had set.
                Button_RecallInterpreter.Tooltip = this.GetResourcePhrase("SetDefault", "nobody");
                Button_Recall1.Tooltip = this.GetResourcePhrase("SetRepeat", "Click to repeat the last 30-60 seconds");
                Button_Recall2.Tooltip = this.GetResourcePhrase("SetRepeat", "Click to repeat the last 30-60 seconds");
                Button_Recall3.Tooltip = this.GetResourcePhrase("SetRepeat", "Click to repeat the last 30-60 seconds");

                this.UpdateDisplay(false);

            }
            catch (Exception)
            {
            }
        }
        private void UpdateDisplay()
        {
            this.UpdateDisplay(false);
        }
        /// <summary>
        /// Redraws controls from _myRole, _mute, _audioActive and _playing, and tells the player
        /// whether to mute main audio. A call from another thread, or with force, is posted with
        /// BeginInvoke and runs later.
        /// </summary>
        private void UpdateDisplay(bool force)
        {
            try
            {
                if (this.InvokeRequired || force)
                {
                    this.BeginInvoke(new System.Action(UpdateDisplay), null);
                    return;
                }

                // The role picks the visible controls. A delegate gets record and the speaker or
                // mic icon; an interpreter also gets name, question and listen; an observer gets
                // labels only; Role.None hides the whole view.
                switch (this._myRole)
                {
                    case Role.Delegate:
                        this.Visible = true;

                        TextBox_Question.Visible = false;
                        Label_Question_Title.Visible = false;

                        TextBox_Name.Visible = false;
                        Label_Name_Title.Visible = false;

                        Button_Record.Visible = true;
                        Button_Listen.Visible = false;

                        SpeakersOn.Visible = !_mute;
                        Microphone.Visible = _mute;

                        Label_Status_Title.Text = this.GetResourcePhrase("INTERPRETER_IS_SPEAKING", "Interpreter is speaking");

                        break;
                    case Role.Interpreter:
                        this.Visible = true;

                        this.TextBox_Question.Visible = true;
                        this.Label_Question_Title.Visible = true;

                        this.TextBox_Name.Visible = true;
                        this.Label_Name_Title.Visible = true;

                        this.Button_Record.Visible = true;
                        this.Button_Listen.Visible = true;

                        // For an interpreter, the microphone icon shows when muted or when a
                        // delegate is active.
                        SpeakersOn.Visible = !_mute && !_audioActive;
                        Microphone.Visible = _mute || _audioActive;

                        this.Label_Status_Title.Text = this.GetResourcePhrase("YOU_ARE_SPEAKING", "You are speaking");

                        break;

                    case Role.Observer:
                        this.Visible = true;

                        TextBox_Question.Visible = false;
                        Label_Question_Title.Visible = false;

                        TextBox_Name.Visible = false;
                        Label_Name_Title.Visible = false;

                        Button_Record.Visible = false;
                        Button_Listen.Visible = false;

                        SpeakersOn.Visible = false;
                        Microphone.Visible = false;

                        Label_Status_Title.Text = this.GetResourcePhrase("YOU_ARE_OBSERVER", "You are observer");


                        break;

                    case Role.None:
                        this.Visible = false;

                        this.Label_Status_Title.Text = string.Empty;
                        break;
                }

                // Record is locked while audio is active; listen is usable only with record On and
                // no active audio.
                Button_Record.Enabled = !_audioActive;

                if (Button_Record.State == ButtonToggleControl.ToggleButton.ToggleState.On)
                {
                    Button_Listen.Enabled = !_audioActive;
                }
                else
                {
                    Button_Listen.Enabled = false;
                }

                if (_istm != null)
                {
                    // Main audio is muted while Enabled when this view is muted or delegate audio
                    // is active. In any other case, including Disabled, every refresh unmutes it.
                    if (ActivityState == MainState.Enabled && (_mute || _audioActive))
                    {
                        NCommon.TError error = default(NCommon.TError);
                        _istm.PlayerOperationsInterface.EventCall(NCommon.TEventCall.MuteMainAudio, ref error);
                    }
                    else
                    {
                        NCommon.TError error = default(NCommon.TError);
                        _istm.PlayerOperationsInterface.EventCall(NCommon.TEventCall.UnmuteMainAudio, ref error);
                    }
                }

                STSState state = _playing;

                // Example: playing an entry with language 12, name N and question Q1 gives "AUDIO:
                // 12" and "N,  Q1". With nothing playing, the labels read "AUDIO: none" and the
                // "nobody" phrase.
                Label_Audio.Text = this.GetResourcePhrase("AUDIO", "AUDIO: ") + (state == null ? "none" : state.languageId.ToString("D"));

                Label_Name.Text = (state == null ? GetResourcePhrase("SetDefault", "nobody") : GetUserName(state.user)) + (state != null && state.question != null && !state.question.Equals(string.Empty) ? ",  " + state.question : string.Empty);

                // Text colors are set to black only while something is playing.
                if (state != null)
                {
                    Label_Audio.ForeColor = Color.Black;
                    Label_Name.ForeColor = Color.Black;
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region "Public Interface"

        /// <summary>
        /// Maps host commands to activity states; other command values are ignored.
        /// </summary>
        public void SetCommand(CommandType cmd)
        {
            try
            {
                switch (cmd)
                {
                    case CommandType.Enable:
                        SetLocalActivity(MainState.Enabled);
                        break;
                    case CommandType.Disable:
                        SetLocalActivity(MainState.Disabled);
                        break;
                    case CommandType.Pause:
                        SetLocalActivity(MainState.Paused);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Routes four images to the button for a ControlType. ButtonInterpreterNext goes to
        /// Button_Recall, ButtonMute to Button_Listen and ButtonRecord to the toggle; unknown types
        /// change nothing.
        /// </summary>
        public void SetControlImage(ControlType control, Image i1, Image i2, Image i3, Image i4)
        {
            try
            {
                ButtonControl.Button button = null;
                ToggleButton toggle = null;
                switch (control)
                {
                    case ControlType.ButtonInterpreterPrev:
                        button = Button_InterpreterPrev;
                        break;
                    case ControlType.ButtonInterpreterNext:
                        button = Button_Recall;
                        break;
                    case ControlType.Preset0:
                        button = Button_RecallInterpreter;
                        break;
                    case ControlType.Preset1:
                        button = Button_Recall1;
                        break;
                    case ControlType.Preset2:
                        button = Button_Recall2;
                        break;
                    case ControlType.Preset3:
                        button = Button_Recall3;
                        break;
                    case ControlType.ButtonRecord:
                        toggle = Button_Record;
                        break;
                    case ControlType.ButtonMute:
                        button = Button_Listen;
                        break;
                    default:
                        button = null;
                        break;
                }
                SetImages(i1, i2, i3, i4, button, toggle);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A button takes the four images as given. The toggle takes eight: the four followed by
        /// i3, i2, i1 and i4. Both are resized to the first image, so a null i1 ends the call in
        /// the catch.
        /// </summary>
        private static void SetImages(Image i1, Image i2, Image i3, Image i4, ButtonControl.Button button, ToggleButton toggle)
        {
            try
            {
                if (button != null)
                {
                    Image[] images = new Image[] { i1, i2, i3, i4 };
                    button.SetImages(images);
                    button.Size = new Size(i1.Width, i1.Height);
                    button.SetProperty(ButtonControl.ButtonProperty.UseImages, true);
                }
                if (toggle != null)
                {
                    Image[] images = new Image[] { i1, i2, i3, i4, i3, i2, i1, i4 };
                    toggle.SetButtonImage(images);
                    toggle.Size = new Size(i1.Width, i1.Height);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Places the control at point before showing it.
        /// </summary>
        public void Show(Point point)
        {
            this.Location = point;
            base.Show();
        }

        /// <summary>
        /// Null images are ignored; otherwise the control takes the image's pixel size.
        /// </summary>
        public void SetBackgroundImage(Image image)
        {
            if (image == null)
            {
                return;
            }
            this.BackgroundImage = image;
            this.Size = new Size(image.Width, image.Height);
        }

        public MainState ActivityState
        {
            get
            {
                return _activityState;
            }
        }

        #endregion

        #region "State Helpers"

        /// <summary>
        /// Fetches the user object again from the class room with the same name, so property reads
        /// use that room's copy; returns null when any step of the lookup fails.
        /// </summary>
        private IUser GetClassRoomUser(IClassRoom room, IUser user)
        {
            try
            {
                return _istm.ClassRoomListInterface.GetClassRoomInterface(room.Name).UserListInterface.GetUserInterface(user);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns empty text when there is no class room; otherwise the STS.Name property cast to
        /// string.
        /// </summary>
        private string GetUserName(IUser user)
        {
            if (_classRoom == null)
            {
                return string.Empty;
            }
            user = GetClassRoomUser(_classRoom, user);
            return (string)user.StateListInterface.GetProperty("STS.Name");
        }

        private string GetQuestion(IUser user)
        {
            if (_classRoom == null)
            {
                return string.Empty;
            }
            user = GetClassRoomUser(_classRoom, user);
            return (string)user.StateListInterface.GetProperty("STS.Question");
        }

        /// <summary>
        /// Returns null when there is no class room; otherwise the published private-session id.
        /// </summary>
        private string GetSessionId(IUser user)
        {
            if (_classRoom == null)
            {
                return null;
            }
            user = GetClassRoomUser(_classRoom, user);
            return (string)user.StateListInterface.GetProperty("STS.Session");
        }

        /// <summary>
        /// A missing STS.Role property reads as Role.None.
        /// </summary>
        private Role GetRole(IUser user)
        {
            if (_classRoom == null)
            {
                return Role.None;
            }
            user = GetClassRoomUser(_classRoom, user);
            object role = user.StateListInterface.GetProperty("STS.Role");
            if (role == null)
            {
                return Role.None;
            }
            return (Role)role;
        }

        /// <summary>
        /// A missing STS.Language property reads as 0, the value IsPlayable rejects.
        /// </summary>
        private int GetLanguageId(IUser user)
        {
            if (_classRoom == null)
            {
                return 0;
            }
            user = GetClassRoomUser(_classRoom, user);
            object language = user.StateListInterface.GetProperty("STS.Language");
            if (language == null)
            {
                return 0;
            }
            return (int)language;
        }

        /// <summary>
        /// Publishes one property for this user, visible to all users in the class room; does
        /// nothing until a manager and a class room are known.
        /// </summary>
        private void SetProperty(string key, object value)
        {
            if (_istm == null)
            {
                return;
            }
            if (_classRoom == null)
            {
                return;
            }
            IUser me = null;
            _istm.WhoAmI(ref me);
            PropertyBag bag = new PropertyBag();
            bag.Add(key, value);
            bag.VisibleToAll = true;
            _istm.CommonOperationsInterface.SetState(_classRoom, me, bag);
        }

        #endregion

        #region "Audio Helpers"

        /// <summary>
        /// Asks the audio layer to monitor target from source. Both bags carry the same stream
        /// settings; only the target adds mic mute as given and always mutes the speaker.
        /// </summary>
        private void StartAudioStreams(IItem source, IItem target, bool micMute)
        {
            PropertyBag sourceBag = new PropertyBag();
            sourceBag.SetProperty("AudioStream", 1);
            sourceBag.SetProperty(CMCCommon.CMCCommonDefs.CMC_AUDIO_CONNECTION_TYPE, "Default");
            sourceBag.SetProperty(CMCCommon.CMCCommonDefs.CMC_AUDIO_STREAM_LOOPBACK, 0);
            sourceBag.SetProperty(CMCCommon.CMCCommonDefs.CMC_AUDIO_STREAM_CAPTURE_DEVICE, 1);
            PropertyBag targetBag = new PropertyBag();
            targetBag.SetProperty("AudioStream", 1);
            targetBag.SetProperty(CMCCommon.CMCCommonDefs.CMC_AUDIO_CONNECTION_TYPE, "Default");
            targetBag.SetProperty(CMCCommon.CMCCommonDefs.CMC_AUDIO_STREAM_LOOPBACK, 0);
            targetBag.SetProperty(CMCCommon.CMCCommonDefs.CMC_AUDIO_STREAM_CAPTURE_DEVICE, 1);
            targetBag.SetProperty(CMCCommon.CMCCommonDefs.CMC_AUDIO_MIC_MUTE, micMute);
            targetBag.SetProperty(CMCCommon.CMCCommonDefs.CMC_AUDIO_SPEAKER_MUTE, true);
            _istm.AudioOperationsInterface.Monitor(_classRoom, source, target, sourceBag, targetBag);
        }

        /// <summary>
        /// Changes only the mic mute flag on the source-to-target link.
        /// </summary>
        private void SetMicMute(IItem source, IItem target, bool mute)
        {
            PropertyBag bag = new PropertyBag();
            bag.SetProperty(CMCCommon.CMCCommonDefs.CMC_AUDIO_MIC_MUTE, mute);
            _istm.AudioOperationsInterface.SetProperties(_classRoom, source, target, bag, default(UtilPropertySetType));
        }

        private void EndAudioStreams(IItem source, IItem target)
        {
            _istm.AudioOperationsInterface.EndAudio(_classRoom, source, target);
        }

        /// <summary>
        /// Applies a property to this user's audio in the response session; does nothing until that
        /// session is known.
        /// </summary>
        private void SetAudioProperties(string key, object value)
        {
            if (_responseSession == null)
            {
                return;
            }
            IUser me = null;
            _istm.WhoAmI(ref me);
            PropertyBag bag = new PropertyBag();
            bag.SetProperty(key, value);
            _istm.AudioOperationsInterface.SetProperties(_classRoom, me, _responseSession, bag, default(UtilPropertySetType));
        }

        /// <summary>
        /// Same as above, but for any session in the class room found by id; an unknown id does
        /// nothing.
        /// </summary>
        private void SetAudioProperties(string sessionId, string key, object value)
        {
            ISession session = this.GetAudioSession(sessionId);
            if (session == null)
            {
                return;
            }
            IUser me = null;
            _istm.WhoAmI(ref me);
            PropertyBag bag = new PropertyBag();
            bag.SetProperty(key, value);
            _istm.AudioOperationsInterface.SetProperties(_classRoom, me, session, bag, default(UtilPropertySetType));
        }

        /// <summary>
        /// Like the id-based SetAudioProperties, but goes through SetAudioPropertiesUnderSession,
        /// which takes the session before the user.
        /// </summary>
        private void SetSessionAudioProperties(string sessionId, string key, object value)
        {
            ISession session = this.GetAudioSession(sessionId);
            if (session == null)
            {
                return;
            }
            IUser me = null;
            _istm.WhoAmI(ref me);
            PropertyBag bag = new PropertyBag();
            bag.SetProperty(key, value);
            _istm.AudioOperationsInterface.SetAudioPropertiesUnderSession(_classRoom, session, me, bag);
        }

        #endregion

        #region "Activity"

        /// <summary>
        /// Entering Enabled. It fills the name box, which raises TextChanged when the text differs
        /// and so republishes STS.Name. It then turns record off, returns to the response-session
        /// path, and passes each queued entry back through ChangeRoleAndLanguage with its stored
        /// values.
        /// </summary>
        private void OnEnable()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new System.Action(OnEnable), null);
                    return;
                }
                IUser me = null;
                _istm.WhoAmI(ref me);
                TextBox_Name.Text = this.GetUserName(me);
                Button_Record.State = ButtonToggleControl.ToggleButton.ToggleState.Off;
                this.PlaySTSState(null);
                foreach (STSState state in _queue)
                {
                    this.ChangeRoleAndLanguage(state.user, state.languageId, state.role);
                }
                UpdateDisplay();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Entering Disabled. It forgets all presets, resets presets 1 to 3 to their empty look,
        /// turns record off, clears _mute, and drops the current selection without starting new
        /// streams.
        /// </summary>
        private void OnDisable()
        {
            try
            {
                for (int i = 0; i < 4; ++i)
                {
                    _recallList[i] = null;
                }
                this.UpdateRecallButtons(Button_Recall1, false, 1, null);
                this.UpdateRecallButtons(Button_Recall2, false, 2, null);
                this.UpdateRecallButtons(Button_Recall3, false, 3, null);
                Button_Record.State = ButtonToggleControl.ToggleButton.ToggleState.Off;
                _mute = false;
                SwitchRecentPlaying();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pausing changes only the stored state.
        /// </summary>
        private void OnPause()
        {
        }

        /// <summary>
        /// Stores the state before running its handler, so the handlers and PlaySTSState already
        /// see the new value. The event fires only on a real change, and the display is refreshed
        /// last.
        /// </summary>
        private void SetLocalActivity(MainState state)
        {
            MainState oldState = _activityState;
            _activityState = state;
            bool changed = oldState != _activityState;
            switch (_activityState)
            {
                case MainState.Enabled:
                    OnEnable();
                    break;
                case MainState.Disabled:
                    OnDisable();
                    break;
                case MainState.Paused:
                    OnPause();
                    break;
            }
            if (changed && OnActivityStateChanged != null)
            {
                OnActivityStateChanged(_activityState);
            }
            UpdateDisplay();
        }

        /// <summary>
        /// Returns the first embedded resource whose full name ends with name, or null when none
        /// does.
        /// </summary>
        private Stream GetImageResource(string name)
        {
            string[] names = Assembly.GetExecutingAssembly().GetManifestResourceNames();
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i].EndsWith(name))
                {
                    return Assembly.GetExecutingAssembly().GetManifestResourceStream(names[i]);
                }
            }
            return null;
        }

        /// <summary>
        /// An entry can play only as an interpreter with a non-zero language and a known session
        /// id.
        /// </summary>
        private bool IsPlayable(STSState state)
        {
            return state != null && state.role == Role.Interpreter && state.languageId != 0 && state.sessionId != null;
        }

        #endregion

        #region "User Actions"
        /// <summary>
        /// Selects the playable entry with the smallest language id above the current one, using 0
        /// when nothing plays. Example: playing 3 with playable languages 1, 4 and 7 picks 4; at 7
        /// nothing higher exists and playback is left as it is. Ties go to the earliest queue
        /// entry.
        /// </summary>
        void OnEventInterpreterPrev(object sender, ButtonControl.MyEventArgs args)
        {
            STSState next = null;
            int bestDistance = int.MaxValue;
            bool found = false;
            int current = 0;
            if (_playing != null)
            {
                current = _playing.languageId;
            }
            for (int i = 0; i < _queue.Count; i++)
            {
                if (IsPlayable(_queue[i]))
                {
                    int distance = _queue[i].languageId - current;
                    if (distance != 0 && distance >= 0 && distance < bestDistance)
                    {
                        bestDistance = distance;
                        next = _queue[i];
                        found = true;
                    }
                }
            }
            if (found)
            {
                this.PlaySTSState(next);
            }
        }

        /// <summary>
        /// Selects the playable entry with the largest language id below the current one. Example:
        /// playing 4 with 1, 3 and 7 picks 3; at 1 nothing lower exists, previous stays null, and
        /// playback stops. With nothing playing it does nothing.
        /// </summary>
        void OnEventInterpreterNext(object sender, ButtonControl.MyEventArgs args)
        {
            if (_playing == null)
            {
                return;
            }
            STSState previous = null;
            int bestDistance = int.MaxValue;
            for (int i = 0; i < _queue.Count; i++)
            {
                if (IsPlayable(_queue[i]))
                {
                    int distance = _playing.languageId - _queue[i].languageId;
                    if (distance != 0 && distance >= 0 && distance < bestDistance)
                    {
                        bestDistance = distance;
                        previous = _queue[i];
                    }
                }
            }
            this.PlaySTSState(previous);
        }

        /// <summary>
        /// Runs on every text change, publishing the name for this user after each edit.
        /// </summary>
        void HandleNameChanged(object sender, System.EventArgs args)
        {
            this.SetProperty("STS.Name", TextBox_Name.Text);
        }

        /// <summary>
        /// Publishes the question text after each edit; other views copy it into their STSState for
        /// this user.
        /// </summary>
        void HandleQuestionChanged(object sender, System.EventArgs args)
        {
            this.SetProperty("STS.Question", TextBox_Question.Text);
        }

        /// <summary>
        /// Interpreter with record On only. A click mutes the private-session mic and clears _mute;
        /// losing focus unmutes it and sets _mute. A changed _mute then re-mutes delegates: for
        /// example, _mute false with no active audio mutes them all.
        /// </summary>
        void OnListenButton(object sender, ButtonControl.MyMouseEventArgs e)
        {
            if (Button_Record.State == ButtonToggleControl.ToggleButton.ToggleState.On && this._myRole == Role.Interpreter)
            {
                bool oldState = _mute;
                if (e.Event == ButtonControl.EventTypeButton.OnMouseClicked)
                {
                    this.SetAudioProperties(_seedId.ToString(), CMCCommon.CMCCommonDefs.CMC_AUDIO_MIC_MUTE, true);
                    _mute = false;
                    UpdateDisplay(true);
                }
                else if (e.Event == ButtonControl.EventTypeButton.OnLossOfFous)
                {
                    this.SetAudioProperties(_seedId.ToString(), CMCCommon.CMCCommonDefs.CMC_AUDIO_MIC_MUTE, false);
                    _mute = true;
                    UpdateDisplay(true);
                }

                if (oldState != _mute)
                {
                    MuteAllDelegates(!_mute && !_audioActive);
                }

            }
        }
        /// <summary>
        /// Interpreter: toggling down mutes the private-session mic and clears _mute, and toggling
        /// up unmutes it and sets _mute; delegates then follow as in OnListenButton. Delegate: the
        /// same pair of actions applies to the response-session mic.
        /// </summary>
        void OnRecordButton(object sender, ButtonToggleControl.MyEventArgs e)
        {
            if (this._myRole == Role.Interpreter)
            {
                bool oldState = _mute;
                if (e.Event == ButtonToggleControl.EventTypeButton.OnButtonClickToggleDowm)
                {
                    this.SetAudioProperties(_seedId.ToString(), CMCCommon.CMCCommonDefs.CMC_AUDIO_MIC_MUTE, true);

                    _mute = false;

                    // The refresh is posted and runs after this handler returns.
                    UpdateDisplay(true);
                }
                else if (e.Event == ButtonToggleControl.EventTypeButton.OnButtonClickToggleUp)
                {
                    this.SetAudioProperties(_seedId.ToString(), CMCCommon.CMCCommonDefs.CMC_AUDIO_MIC_MUTE, false);

                    _mute = true;

                    UpdateDisplay(true);


                }

                if (oldState != _mute)
                {
                    MuteAllDelegates(!_mute && !_audioActive);
                }

            }
            else if (this._myRole == Role.Delegate)
            {

                // A delegate toggles the response-session mic instead. Before the response session
                // is known there is no mic to open, and the toggle goes back Off.
                if (_responseSession == null)
                {
                    Button_Record.State = ButtonToggleControl.ToggleButton.ToggleState.Off;
                }
                else if (e.Event == ButtonToggleControl.EventTypeButton.OnButtonClickToggleDowm)
                {
                    this.SetSessionAudioProperties(_responseSession.SessionId, CMCCommon.CMCCommonDefs.CMC_AUDIO_MIC_MUTE, true);

                    _mute = false;

                    UpdateDisplay(true);
                }
                else if (e.Event == ButtonToggleControl.EventTypeButton.OnButtonClickToggleUp)
                {
                    this.SetSessionAudioProperties(_responseSession.SessionId, CMCCommon.CMCCommonDefs.CMC_AUDIO_MIC_MUTE, false);

                    _mute = true;

                    UpdateDisplay(true);


                }

            }


        }

        /// <summary>
        /// Prevents the hold timer from restarting while the same press is already being timed.
        /// </summary>
        private bool _presetPressed;
        /// <summary>
        /// When the hold is reached, every preset button still in the clicked state stores the
        /// current selection, possibly null, and shows it. When the button is released afterwards,
        /// its OnEventPreset handler finds the slot equal to _playing and does nothing.
        /// </summary>
        void OnPresetHoldTimerTick(object sender, System.EventArgs e)
        {
            _presetHoldTimer.Stop();
            _presetPressed = false;
            if (Button_Recall1.State == ButtonControl.EventTypeButton.OnMouseClicked)
            {
                _recallList[1] = _playing;
                UpdateRecallButtons(Button_Recall1, true, 1, _playing);
            }
            if (Button_Recall2.State == ButtonControl.EventTypeButton.OnMouseClicked)
            {
                _recallList[2] = _playing;
                UpdateRecallButtons(Button_Recall2, true, 2, _playing);
            }
            if (Button_Recall3.State == ButtonControl.EventTypeButton.OnMouseClicked)
            {
                _recallList[3] = _playing;
                UpdateRecallButtons(Button_Recall3, true, 3, _playing);
            }
        }
        /// <summary>
        /// On release, plays the preset if it differs from the current selection. Slot 0 is only
        /// ever assigned null in this class, so a release stops playback whenever something is
        /// playing.
        /// </summary>
        void OnEventPreset0(object sender, ButtonControl.MyEventArgs args)
        {
            if (args.Event == ButtonControl.EventTypeButton.OnMouseUp)
            {
                if (_playing != _recallList[0])
                {
                    this.PlaySTSState(_recallList[0]);
                }

            }

        }

        /// <summary>
        /// Released before the hold interval, this plays what slot 1 holds; after a completed hold
        /// the slot already equals _playing and nothing changes.
        /// </summary>
        void OnEventPreset1(object sender, ButtonControl.MyEventArgs args)
        {
            if (args.Event == ButtonControl.EventTypeButton.OnMouseUp)
            {
                if (_playing != _recallList[1])
                {
                    this.PlaySTSState(_recallList[1]);
                }
            }
        }

        /// <summary>
        /// Same rule for slot 2.
        /// </summary>
        void OnEventPreset2(object sender, ButtonControl.MyEventArgs args)
        {
            if (args.Event == ButtonControl.EventTypeButton.OnMouseUp)
            {
                if (_playing != _recallList[2])
                {
                    this.PlaySTSState(_recallList[2]);
                }
            }
        }
        /// <summary>
        /// Same rule for slot 3.
        /// </summary>
        void OnEventPreset3(object sender, ButtonControl.MyEventArgs args)
        {
            if (args.Event == ButtonControl.EventTypeButton.OnMouseUp)
            {
                if (_playing != _recallList[3])
                {
                    this.PlaySTSState(_recallList[3]);
                }
            }
        }

        /// <summary>
        /// Preset 0 has no hold-to-store behavior.
        /// </summary>
        void OnEventMouse0(object sender, ButtonControl.MyMouseEventArgs args)
        {
        }
        void OnEventMouse1(object sender, ButtonControl.MyMouseEventArgs args)
        {
            HandleMouseEventRecall(args);
        }

        void OnEventMouse2(object sender, ButtonControl.MyMouseEventArgs args)
        {
            HandleMouseEventRecall(args);
        }
        void OnEventMouse3(object sender, ButtonControl.MyMouseEventArgs args)
        {
            HandleMouseEventRecall(args);
        }

        /// <summary>
        /// A click starts the one-second hold timer once per press. Losing focus before the tick
        /// cancels it, so that press stores nothing.
        /// </summary>
        void HandleMouseEventRecall(ButtonControl.MyMouseEventArgs args)
        {
            if (args.Event == ButtonControl.EventTypeButton.OnMouseClicked)
            {
                if (!_presetPressed)
                {
                    _presetPressed = true;
                    // Stop followed by Start restarts the interval from zero.
                    _presetHoldTimer.Stop();
                    _presetHoldTimer.Start();
                }
            }
            else if (args.Event == ButtonControl.EventTypeButton.OnLossOfFous)
            {
                _presetPressed = false;
                _presetHoldTimer.Stop();
            }
        }




        #endregion

        /// <summary>
        /// With disposing true, the private session is deleted and the designer components are
        /// disposed before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DeleteAudioSession();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Container for designer components, disposed in Dispose(bool).
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ButtonControl.Button Button_InterpreterPrev;
        private ButtonControl.Button Button_Recall;
        private ButtonControl.Button Button_RecallInterpreter;
        private ButtonControl.Button Button_Recall1;
        private ButtonControl.Button Button_Recall2;
        private ButtonControl.Button Button_Recall3;

        private Label Label_Audio;
        private ToggleButton Button_Record;
        private Label Label_Name;
        private Label Label_Question_Title;
        private TextBox TextBox_Question;
        private TextBox TextBox_Name;
        private Label Label_Name_Title;
        private ButtonControl.Button Button_Listen;
        private PictureBox Microphone;
        private PictureBox SpeakersOn;
        private Label Label_Status_Title;

        /// <summary>
        /// Designer layout: creates the controls, positions them, and wires each button and text
        /// box to its handler. Button_Recall is wired to OnEventInterpreterNext and
        /// Button_InterpreterPrev to OnEventInterpreterPrev.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(STSView));
            this.Label_Audio = new System.Windows.Forms.Label();
            this.Label_Name = new System.Windows.Forms.Label();
            this.Label_Question_Title = new System.Windows.Forms.Label();
            this.TextBox_Question = new System.Windows.Forms.TextBox();
            this.TextBox_Name = new System.Windows.Forms.TextBox();
            this.Label_Name_Title = new System.Windows.Forms.Label();
            this.Microphone = new System.Windows.Forms.PictureBox();
            this.SpeakersOn = new System.Windows.Forms.PictureBox();
            this.Button_Listen = new ButtonControl.Button();
            this.Button_Record = new ButtonToggleControl.ToggleButton();
            this.Button_Recall3 = new ButtonControl.Button();
            this.Button_Recall2 = new ButtonControl.Button();
            this.Button_Recall1 = new ButtonControl.Button();
            this.Button_RecallInterpreter = new ButtonControl.Button();
            this.Button_Recall = new ButtonControl.Button();
            this.Button_InterpreterPrev = new ButtonControl.Button();
            this.Label_Status_Title = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.Microphone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpeakersOn)).BeginInit();
            this.SuspendLayout();
            // 
            // Label_Audio
            // 
            this.Label_Audio.AutoSize = true;
            this.Label_Audio.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(229)))), ((int)(((byte)(246)))));
            this.Label_Audio.Location = new System.Drawing.Point(52, 156);
            this.Label_Audio.Name = "Label_Audio";
            this.Label_Audio.Size = new System.Drawing.Size(72, 25);
            this.Label_Audio.TabIndex = 6;
            this.Label_Audio.Text = "Delegate";
            // 
            // Label_Name
            // 
            this.Label_Name.AutoSize = true;
            this.Label_Name.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(229)))), ((int)(((byte)(246)))));
            this.Label_Name.Location = new System.Drawing.Point(130, 156);
            this.Label_Name.Name = "Label_Name";
            this.Label_Name.Size = new System.Drawing.Size(61, 25);
            this.Label_Name.TabIndex = 9;
            this.Label_Name.Text = "nobody";
            // 
            // Label_Question_Title
            // 
            this.Label_Question_Title.AutoSize = true;
            this.Label_Question_Title.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(229)))), ((int)(((byte)(246)))));
            this.Label_Question_Title.Location = new System.Drawing.Point(458, 52);
            this.Label_Question_Title.Name = "Label_Question_Title";
            this.Label_Question_Title.Size = new System.Drawing.Size(108, 25);
            this.Label_Question_Title.TabIndex = 10;
            this.Label_Question_Title.Text = "Questions";
            // 
            // TextBox_Question
            // 
            this.TextBox_Question.Location = new System.Drawing.Point(463, 81);
            this.TextBox_Question.Name = "TextBox_Question";
            this.TextBox_Question.Size = new System.Drawing.Size(158, 31);
            this.TextBox_Question.TabIndex = 11;
            this.TextBox_Question.Tag = "Question";
            this.TextBox_Question.TextChanged += new System.EventHandler(this.HandleQuestionChanged);
            // 
            // TextBox_Name
            // 
            this.TextBox_Name.Location = new System.Drawing.Point(250, 81);
            this.TextBox_Name.Name = "TextBox_Name";
            this.TextBox_Name.Size = new System.Drawing.Size(200, 31);
            this.TextBox_Name.TabIndex = 13;
            this.TextBox_Name.TextChanged += new System.EventHandler(this.HandleNameChanged);
            // 
            // Label_Name_Title
            // 
            this.Label_Name_Title.AutoSize = true;
            this.Label_Name_Title.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(229)))), ((int)(((byte)(246)))));
            this.Label_Name_Title.Location = new System.Drawing.Point(245, 52);
            this.Label_Name_Title.Name = "Label_Name_Title";
            this.Label_Name_Title.Size = new System.Drawing.Size(68, 25);
            this.Label_Name_Title.TabIndex = 12;
            this.Label_Name_Title.Text = "Name";
            // 
            // Microphone
            // 
            this.Microphone.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(229)))), ((int)(((byte)(246)))));
            this.Microphone.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.Microphone.Location = new System.Drawing.Point(387, 230);
            this.Microphone.Name = "Microphone";
            this.Microphone.Size = new System.Drawing.Size(32, 32);
            this.Microphone.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.Microphone.TabIndex = 15;
            this.Microphone.TabStop = false;
            this.Microphone.Visible = false;
            // 
            // SpeakersOn
            // 
            this.SpeakersOn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(229)))), ((int)(((byte)(246)))));
            this.SpeakersOn.Image = ((System.Drawing.Image)(resources.GetObject("SpeakersOn.Image")));
            this.SpeakersOn.Location = new System.Drawing.Point(387, 230);
            this.SpeakersOn.Name = "SpeakersOn";
            this.SpeakersOn.Size = new System.Drawing.Size(32, 32);
            this.SpeakersOn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.SpeakersOn.TabIndex = 16;
            this.SpeakersOn.TabStop = false;
            this.SpeakersOn.Visible = false;
            // 
            // Button_Listen
            // 
            this.Button_Listen.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Button_Listen.ButtonImage = null;
            this.Button_Listen.ButtonText = "";
            this.Button_Listen.ColorizeWith = System.Drawing.Color.Empty;
            this.Button_Listen.Invisible = false;
            this.Button_Listen.InvisibleTouched = false;
            this.Button_Listen.Location = new System.Drawing.Point(500, 268);
            this.Button_Listen.Name = "Button_Listen";
            this.Button_Listen.Size = new System.Drawing.Size(110, 50);
            this.Button_Listen.State = ButtonControl.EventTypeButton.none;
            this.Button_Listen.Status = ButtonControl.ButtonStateType.NORMAL;
            this.Button_Listen.TabIndex = 14;
            this.Button_Listen.Tooltip = "";
            this.Button_Listen.Visible = false;
            this.Button_Listen.EventMouse += new ButtonControl.MyMouseEventHandler(this.OnListenButton);
            // 
            // Button_Record
            // 
            this.Button_Record.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Button_Record.ButtonText = "";
            this.Button_Record.Invisible = false;
            this.Button_Record.InvisibleTouched = false;
            this.Button_Record.Location = new System.Drawing.Point(316, 268);
            this.Button_Record.Name = "Button_Record";
            this.Button_Record.Size = new System.Drawing.Size(158, 44);
            this.Button_Record.State = ButtonToggleControl.ToggleButton.ToggleState.Off;
            this.Button_Record.Status = ButtonToggleControl.ToggleButtonStatusType.NORMAL;
            this.Button_Record.TabIndex = 7;
            this.Button_Record.Visible = false;
            this.Button_Record.EventButton += new ButtonToggleControl.MyEventHandler(this.OnRecordButton);
            // 
            // Button_Recall3
            // 
            this.Button_Recall3.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Button_Recall3.ButtonImage = null;
            this.Button_Recall3.ButtonText = "";
            this.Button_Recall3.ColorizeWith = System.Drawing.Color.Empty;
            this.Button_Recall3.Invisible = false;
            this.Button_Recall3.InvisibleTouched = false;
            this.Button_Recall3.Location = new System.Drawing.Point(535, 373);
            this.Button_Recall3.Name = "Button_Recall3";
            this.Button_Recall3.Size = new System.Drawing.Size(170, 37);
            this.Button_Recall3.State = ButtonControl.EventTypeButton.none;
            this.Button_Recall3.Status = ButtonControl.ButtonStateType.NORMAL;
            this.Button_Recall3.TabIndex = 5;
            this.Button_Recall3.Tooltip = this.GetResourcePhrase("SetRepeat", "Click to repeat the last 30-60 seconds");
            this.Button_Recall3.Visible = false;
            this.Button_Recall3.EventButton += new ButtonControl.MyEventHandler(this.OnEventPreset3);
            this.Button_Recall3.EventMouse += new ButtonControl.MyMouseEventHandler(this.OnEventMouse3);
            // 
            // Button_Recall2
            // 
            this.Button_Recall2.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Button_Recall2.ButtonImage = null;
            this.Button_Recall2.ButtonText = "";
            this.Button_Recall2.ColorizeWith = System.Drawing.Color.Empty;
            this.Button_Recall2.Invisible = false;
            this.Button_Recall2.InvisibleTouched = false;
            this.Button_Recall2.Location = new System.Drawing.Point(360, 373);
            this.Button_Recall2.Name = "Button_Recall2";
            this.Button_Recall2.Size = new System.Drawing.Size(170, 37);
            this.Button_Recall2.State = ButtonControl.EventTypeButton.none;
            this.Button_Recall2.Status = ButtonControl.ButtonStateType.NORMAL;
            this.Button_Recall2.TabIndex = 4;
            this.Button_Recall2.Tooltip = this.GetResourcePhrase("SetRepeat", "Click to repeat the last 30-60 seconds");
            this.Button_Recall2.Visible = false;
            this.Button_Recall2.EventButton += new ButtonControl.MyEventHandler(this.OnEventPreset2);
            this.Button_Recall2.EventMouse += new ButtonControl.MyMouseEventHandler(this.OnEventMouse2);
            // 
            // Button_Recall1
            // 
            this.Button_Recall1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Button_Recall1.ButtonImage = null;
            this.Button_Recall1.ButtonText = "";
            this.Button_Recall1.ColorizeWith = System.Drawing.Color.Empty;
            this.Button_Recall1.Invisible = false;
            this.Button_Recall1.InvisibleTouched = false;
            this.Button_Recall1.Location = new System.Drawing.Point(185, 373);
            this.Button_Recall1.Name = "Button_Recall1";
            this.Button_Recall1.Size = new System.Drawing.Size(170, 37);
            this.Button_Recall1.State = ButtonControl.EventTypeButton.none;
            this.Button_Recall1.Status = ButtonControl.ButtonStateType.NORMAL;
            this.Button_Recall1.TabIndex = 3;
            this.Button_Recall1.Tooltip = this.GetResourcePhrase("SetRepeat", "Click to repeat the last 30-60 seconds");
            this.Button_Recall1.Visible = false;
            this.Button_Recall1.EventButton += new ButtonControl.MyEventHandler(this.OnEventPreset1);
            this.Button_Recall1.EventMouse += new ButtonControl.MyMouseEventHandler(this.OnEventMouse1);
            // 
            // Button_RecallInterpreter
            // 
            this.Button_RecallInterpreter.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Button_RecallInterpreter.ButtonImage = null;
            this.Button_RecallInterpreter.ButtonText = "";
            this.Button_RecallInterpreter.ColorizeWith = System.Drawing.Color.Empty;
            this.Button_RecallInterpreter.Invisible = false;
            this.Button_RecallInterpreter.InvisibleTouched = false;
            this.Button_RecallInterpreter.Location = new System.Drawing.Point(10, 373);
            this.Button_RecallInterpreter.Name = "Button_RecallInterpreter";
            this.Button_RecallInterpreter.Size = new System.Drawing.Size(170, 37);
            this.Button_RecallInterpreter.State = ButtonControl.EventTypeButton.none;
            this.Button_RecallInterpreter.Status = ButtonControl.ButtonStateType.NORMAL;
            this.Button_RecallInterpreter.TabIndex = 2;
            this.Button_RecallInterpreter.Tooltip = this.GetResourcePhrase("SetDefault", "nobody");
            this.Button_RecallInterpreter.Visible = false;
            this.Button_RecallInterpreter.EventButton += new ButtonControl.MyEventHandler(this.OnEventPreset0);
            this.Button_RecallInterpreter.EventMouse += new ButtonControl.MyMouseEventHandler(this.OnEventMouse0);
            // 
            // Button_Recall
            // 
            this.Button_Recall.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Button_Recall.ButtonImage = null;
            this.Button_Recall.ButtonText = "";
            this.Button_Recall.ColorizeWith = System.Drawing.Color.Empty;
            this.Button_Recall.Invisible = false;
            this.Button_Recall.InvisibleTouched = false;
            this.Button_Recall.Location = new System.Drawing.Point(91, 184);
            this.Button_Recall.Name = "Button_Recall";
            this.Button_Recall.Size = new System.Drawing.Size(128, 128);
            this.Button_Recall.State = ButtonControl.EventTypeButton.none;
            this.Button_Recall.Status = ButtonControl.ButtonStateType.NORMAL;
            this.Button_Recall.TabIndex = 1;
            this.Button_Recall.Tooltip = "";
            this.Button_Recall.Visible = false;
            this.Button_Recall.EventButton += new ButtonControl.MyEventHandler(this.OnEventInterpreterNext);
            // 
            // Button_InterpreterPrev
            // 
            this.Button_InterpreterPrev.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Button_InterpreterPrev.ButtonImage = null;
            this.Button_InterpreterPrev.ButtonText = "";
            this.Button_InterpreterPrev.ColorizeWith = System.Drawing.Color.Empty;
            this.Button_InterpreterPrev.Invisible = false;
            this.Button_InterpreterPrev.InvisibleTouched = false;
            this.Button_InterpreterPrev.Location = new System.Drawing.Point(91, 25);
            this.Button_InterpreterPrev.Name = "Button_InterpreterPrev";
            this.Button_InterpreterPrev.Size = new System.Drawing.Size(128, 128);
            this.Button_InterpreterPrev.State = ButtonControl.EventTypeButton.none;
            this.Button_InterpreterPrev.Status = ButtonControl.ButtonStateType.NORMAL;
            this.Button_InterpreterPrev.TabIndex = 0;
            this.Button_InterpreterPrev.Tooltip = "";
            this.Button_InterpreterPrev.Visible = false;
            this.Button_InterpreterPrev.EventButton += new ButtonControl.MyEventHandler(this.OnEventInterpreterPrev);
            // 
            // Label_Status_Title
            // 
            this.Label_Status_Title.AutoSize = true;
            this.Label_Status_Title.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(229)))), ((int)(((byte)(246)))));
            this.Label_Status_Title.Font = new System.Drawing.Font("Arial Unicode MS", 10.125F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label_Status_Title.Location = new System.Drawing.Point(450, 0);
            this.Label_Status_Title.Name = "Label_Status_Title";
            this.Label_Status_Title.Size = new System.Drawing.Size(0, 31);
            this.Label_Status_Title.TabIndex = 17;
            // 
            // STSView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.Label_Status_Title);
            this.Controls.Add(this.SpeakersOn);
            this.Controls.Add(this.Microphone);
            this.Controls.Add(this.Button_Listen);
            this.Controls.Add(this.TextBox_Name);
            this.Controls.Add(this.Label_Name_Title);
            this.Controls.Add(this.TextBox_Question);
            this.Controls.Add(this.Label_Question_Title);
            this.Controls.Add(this.Label_Name);
            this.Controls.Add(this.Button_Record);
            this.Controls.Add(this.Label_Audio);
            this.Controls.Add(this.Button_Recall3);
            this.Controls.Add(this.Button_Recall2);
            this.Controls.Add(this.Button_Recall1);
            this.Controls.Add(this.Button_RecallInterpreter);
            this.Controls.Add(this.Button_Recall);
            this.Controls.Add(this.Button_InterpreterPrev);
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "STSView";
            this.Size = new System.Drawing.Size(718, 423);
            this.Tag = "Status";
            ((System.ComponentModel.ISupportInitialize)(this.Microphone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpeakersOn)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion
    }
}
