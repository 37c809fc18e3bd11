/*
 * Opens a window holding one STSView panel attached to an in-memory StateManager with one
 * classroom, so the panel can be tried by hand. The panel is attached and enabled before any state
 * is set, so each later SetState reaches it as a reported change. As Delegate, the own user also
 * gets a response session. Two interpreters then join, each with their own session and language.
 */
using System;
using System.Windows.Forms;
using InterpretingControl;
using STM;
using STM.Enums;
using STM.Objects;

namespace Example
{
    /// <summary>
    /// The caller's part: one panel in a window, handed an in-memory classroom whose room holds the
    /// own user and two interpreters. The first argument is the own role: Delegate (the default),
    /// Interpreter or Observer.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Parsing ignores case, so "observer" gives Role.Observer; a name that is not a Role
            // makes Enum.Parse throw before the window opens.
            Role role = args.Length > 0 ? (Role)Enum.Parse(typeof(Role), args[0], true) : Role.Delegate;
            User me = new User("Me");
            StateManager stm = new StateManager(me);
            ClassRoom room = stm.AddClassRoom("Room 1");
            stm.AddUser(room, me);

            Form form = new Form { Text = "Interpreting console: " + role, AutoSize = true };
            STSView view = new STSView();
            form.Controls.Add(view);
            form.Show();
            view.SetSTMInterface(stm);
            view.SetCommand(CommandType.Enable);

            Set(stm, room, me, "STS.Role", role);
            if (role == Role.Delegate)
            {
                stm.CreateSession(room, "response", SessionType.Default);
                Set(stm, room, me, "STS.InterpreterSession", "response");
            }
            string[] names = { "Anna", "Ben" };
            // Languages count from 1, so Anna gets language 1 and "question 1", and Ben gets
            // language 2.
            for (int language = 1; language <= names.Length; language++)
            {
                User interpreter = new User(names[language - 1]);
                stm.AddUser(room, interpreter);
                stm.CreateSession(room, interpreter.Name, SessionType.Default);
                Set(stm, room, interpreter, "STS.Name", interpreter.Name);
                Set(stm, room, interpreter, "STS.Session", interpreter.Name);
                Set(stm, room, interpreter, "STS.Question", "question " + language);
                Set(stm, room, interpreter, "STS.Language", language);
                Set(stm, room, interpreter, "STS.Role", Role.Interpreter);
            }
            Application.Run(form);
        }

        /// <summary>
        /// Wraps one key in its own bag, so each call is a separate SetState.
        /// </summary>
        static void Set(StateManager stm, IClassRoom room, IUser user, string key, object value)
        {
            PropertyBag bag = new PropertyBag();
            bag.Add(key, value);
            stm.CommonOperationsInterface.SetState(room, user, bag);
        }
    }
}
