using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using InterpretingControl;
using STM;
using STM.Enums;
using STM.Objects;
using Xunit;

// Windows Forms under Mono wants one form at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InterpretingControl.Tests
{
    /// <summary>
    /// The host's part: an in-memory classroom "Room 1" holding Me, Anna and Ben, and a form that
    /// shows one STSView attached to it and enabled, with Me in the given role.
    /// </summary>
    sealed class Classroom : IDisposable
    {
        public readonly User Me = new User("Me");
        public readonly User Anna = new User("Anna");
        public readonly User Ben = new User("Ben");
        public readonly StateManager Stm;
        public readonly ClassRoom Room;
        public readonly STSView View = new STSView();
        private readonly Form _form = new Form();

        /// <param name="roomBefore">A room listing Me that the manager lists before Room 1.</param>
        public Classroom(Role role, string roomBefore = null)
        {
            Stm = new StateManager(Me);
            if (roomBefore != null)
            {
                Stm.AddUser(Stm.AddClassRoom(roomBefore), Me);
            }
            Room = Stm.AddClassRoom("Room 1");
            Stm.AddUser(Room, Me);
            Stm.AddUser(Room, Anna);
            Stm.AddUser(Room, Ben);
            _form.Controls.Add(View);
            _form.Show();
            View.SetSTMInterface(Stm);
            View.SetCommand(CommandType.Enable);
            if (role != Role.None)
            {
                Set(Me, "STS.Role", role);
            }
            Pump();
        }

        public void Set(IUser user, string key, object value)
        {
            PropertyBag bag = new PropertyBag();
            bag.Add(key, value);
            Stm.SetState(Room, user, bag);
        }

        /// <summary>Makes the user an interpreter of the language, with a session named after them.</summary>
        public ISession Interpreter(User user, int language)
        {
            Stm.CreateSession(Room, user.Name, SessionType.Default);
            Set(user, "STS.Name", user.Name);
            Set(user, "STS.Session", user.Name);
            Set(user, "STS.Question", "q" + language);
            Set(user, "STS.Language", language);
            Set(user, "STS.Role", Role.Interpreter);
            return Room.Sessions.Find(session => session.SessionId == user.Name);
        }

        public ISession Session(string id)
        {
            Stm.CreateSession(Room, id, SessionType.Default);
            return Room.Sessions.Find(session => session.SessionId == id);
        }

        public T Control<T>(string name) where T : Control
        {
            return (T)View.Controls[name];
        }

        public string Text(string name)
        {
            return View.Controls[name].Text;
        }

        /// <summary>A property that the panel set on the audio link from source to target.</summary>
        public object Link(IItem source, IItem target, string key)
        {
            return Stm.AudioProperties[Tuple.Create(source, target)][key];
        }

        /// <summary>Presses a button as the mouse does, through the control's own handling.</summary>
        public void Press(string name)
        {
            Mouse(name, "OnMouseDown");
        }

        public void Release(string name)
        {
            Mouse(name, "OnMouseUp");
            Pump();
        }

        public void Click(string name)
        {
            Press(name);
            Release(name);
        }

        private void Mouse(string name, string handler)
        {
            Control control = View.Controls[name];
            control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        }

        /// <summary>Runs the form's messages, for at least the given time.</summary>
        public static void Pump(int milliseconds = 0)
        {
            DateTime until = DateTime.Now.AddMilliseconds(milliseconds);
            do
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            while (DateTime.Now < until);
        }

        public void Dispose()
        {
            _form.Dispose();
        }
    }
}
