/*
 * Checks STSView from the outside through a Classroom. Each case sets users' properties, clicks
 * the panel's buttons through their own mouse handlers and calls its public methods. It then
 * asserts on the controls' texts, visibility and state, and on what the panel left in the
 * in-memory manager: streams, audio link properties, session members and the player's last call.
 * Mic and Speaker are the mute property keys on audio links, and Repeat is the tooltip a preset
 * button has while it holds no interpreter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using ButtonToggleControl;
using CMCCommon;
using NCommon;
using STM;
using STM.Enums;
using STM.Objects;
using Xunit;

namespace InterpretingControl.Tests
{
    public class STSViewTests
    {
        private const string Mic = CMCCommonDefs.CMC_AUDIO_MIC_MUTE;
        private const string Speaker = CMCCommonDefs.CMC_AUDIO_SPEAKER_MUTE;
        private const string Repeat = "Click to repeat the last 30-60 seconds";

        /// <summary>
        /// Builds a source-to-target pair in the form the manager's Streams list holds it; Tuple
        /// compares by its items, so Contains and Equal match any pair of the same two items.
        /// </summary>
        private static Tuple<IItem, IItem> Stream(IItem source, IItem target)
        {
            return Tuple.Create(source, target);
        }

        /// <summary>
        /// Without a role the panel is still laid out: button sizes come from the panel's own
        /// images, and SetControlImage resizes a button to its new image.
        /// </summary>
        [Fact]
        public void PanelTakesItsImagesSizeAndPlace()
        {
            using (Classroom c = new Classroom(Role.None))
            {
                Assert.Equal(new Size(128, 128), c.Control<Control>("Button_InterpreterPrev").Size);
                Assert.Equal(new Size(128, 128), c.Control<Control>("Button_Recall").Size);
                Assert.Equal(new Size(170, 37), c.Control<Control>("Button_Recall3").Size);
                Assert.Equal(new Size(158, 44), c.Control<Control>("Button_Record").Size);
                Assert.Equal(new Size(110, 50), c.Control<Control>("Button_Listen").Size);

                Bitmap image = new Bitmap(40, 30);
                c.View.SetControlImage(ControlType.Preset2, image, image, image, image);
                Assert.Equal(new Size(40, 30), c.Control<Control>("Button_Recall2").Size);

                Bitmap background = new Bitmap(900, 600);
                c.View.SetBackgroundImage(background);
                // A null background is passed over: the earlier image stays, and the panel keeps
                // that image's 900 by 600 size.
                c.View.SetBackgroundImage(null);
                Assert.Same(background, c.View.BackgroundImage);
                Assert.Equal(new Size(900, 600), c.View.Size);

                // Show(point) both places the panel and makes it visible.
                c.View.Show(new Point(7, 9));
                Assert.Equal(new Point(7, 9), c.View.Location);
                Assert.True(c.View.Visible);
            }
        }

        /// <summary>
        /// Control Room lists Me and comes first, yet names are published to Room 1. Once Room 2 is
        /// added with Me, the next name goes there, so the panel is expected to publish to the
        /// last-listed room holding Me and to follow new rooms.
        /// </summary>
        [Fact]
        public void AttachTakesTheRoomThatListsMeAndDetachUnhooks()
        {
            using (Classroom c = new Classroom(Role.None, "Control Room"))
            {
                List<IClassRoom> published = new List<IClassRoom>();
                c.Stm.HookProperty("STS.Name", (room, user, key, value, op) => published.Add(room));
                // Each assignment is published at once, with no pumping in between.
                c.Control<TextBox>("TextBox_Name").Text = "first";
                ClassRoom later = c.Stm.AddClassRoom("Room 2");
                c.Stm.AddUser(later, c.Me);
                c.Control<TextBox>("TextBox_Name").Text = "second";
                Assert.Equal(new IClassRoom[] { c.Room, later }, published);

                // Detaching with null unhooks the panel, so a role change leaves it hidden;
                // attaching again hooks it, and the same change then shows it.
                c.View.SetSTMInterface(null);
                c.Set(c.Me, "STS.Role", Role.Observer);
                Assert.False(c.View.Visible);
                c.View.SetSTMInterface(c.Stm);
                c.Set(c.Me, "STS.Role", Role.Observer);
                Assert.True(c.View.Visible);
            }
        }

        /// <summary>
        /// Disable ends the stream and turns Record off, and while the panel is disabled or paused
        /// the arrow and Recall start nothing. The handler is added after the Classroom's own
        /// Enable, and the second Pause is not reported, so three changes are expected.
        /// </summary>
        [Fact]
        public void CommandsSetTheActivityAndOnlyEnabledPlays()
        {
            using (Classroom c = new Classroom(Role.Interpreter))
            {
                ISession anna = c.Interpreter(c.Anna, 1);
                List<MainState> changes = new List<MainState>();
                c.View.OnActivityStateChanged += changes.Add;
                c.Click("Button_InterpreterPrev");
                // As interpreter, Record starts no stream of its own: only the stream to Anna's
                // session is listed.
                c.Click("Button_Record");
                Assert.Equal(new[] { Stream(c.Me, anna) }, c.Stm.Streams);

                c.View.SetCommand(CommandType.Disable);
                Assert.Empty(c.Stm.Streams);
                Assert.Equal(ToggleButton.ToggleState.Off, c.Control<ToggleButton>("Button_Record").State);
                c.Click("Button_InterpreterPrev");
                c.View.SetCommand(CommandType.Pause);
                c.View.SetCommand(CommandType.Pause);
                c.Click("Button_Recall");
                c.Click("Button_InterpreterPrev");
                Assert.Empty(c.Stm.Streams);

                // The name set while paused is in the text box once the panel is enabled again.
                c.Set(c.Me, "STS.Name", "Maria");
                c.View.SetCommand(CommandType.Enable);
                Assert.Equal(new List<MainState> { MainState.Disabled, MainState.Paused, MainState.Enabled }, changes);
                Assert.Equal(MainState.Enabled, c.View.ActivityState);
                Assert.Equal("Maria", c.Text("TextBox_Name"));
            }
        }

        /// <summary>
        /// Observer and Delegate make no session. Only the Interpreter role creates one, with Me as
        /// its only member; it publishes the session's id as STS.Session and sets MicMute true on
        /// the link from Me to it. Removing the role hides the panel and deletes that session.
        /// </summary>
        [Fact]
        public void OwnRoleShowsItsControlsAndTheInterpreterOwnsASession()
        {
            using (Classroom c = new Classroom(Role.Observer))
            {
                Assert.Equal("You are observer", c.Text("Label_Status_Title"));
                Assert.False(c.Control<Control>("Button_Record").Visible);

                c.Set(c.Me, "STS.Role", Role.Delegate);
                Assert.Equal("Interpreter is speaking", c.Text("Label_Status_Title"));
                Assert.True(c.Control<Control>("Button_Record").Visible);
                Assert.False(c.Control<Control>("Button_Listen").Visible);
                Assert.Empty(c.Room.Sessions);

                c.Set(c.Me, "STS.Role", Role.Interpreter);
                Assert.Equal("You are speaking", c.Text("Label_Status_Title"));
                Assert.True(c.Control<Control>("Button_Listen").Visible);
                Assert.True(c.Control<Control>("TextBox_Question").Visible);
                Session own = (Session)Assert.Single(c.Room.Sessions);
                Assert.Equal(new IUser[] { c.Me }, own.Members);
                Assert.Equal(own.SessionId, c.Me.States.GetProperty("STS.Session"));
                Assert.Equal(true, c.Link(c.Me, own, Mic));

                c.Stm.RemoveProperty(c.Room, c.Me, "STS.Role");
                Assert.False(c.View.Visible);
                Assert.Empty(c.Room.Sessions);
            }
        }

        /// <summary>
        /// The first block creates the response session after naming it, the second block before.
        /// In the second, the name alone joins nothing until the role is Delegate, and turning
        /// Observer leaves the session.
        /// </summary>
        [Fact]
        public void DelegateJoinsTheResponseSessionInEitherOrderAndLeavesWithTheRole()
        {
            using (Classroom c = new Classroom(Role.Delegate))
            {
                c.Set(c.Me, "STS.InterpreterSession", "response");
                Session response = (Session)c.Session("response");
                Assert.Equal(new IUser[] { c.Me }, response.Members);
            }
            using (Classroom c = new Classroom(Role.None))
            {
                Session response = (Session)c.Session("response");
                c.Set(c.Me, "STS.InterpreterSession", "response");
                Assert.Empty(response.Members);
                c.Set(c.Me, "STS.Role", Role.Delegate);
                Assert.Equal(new IUser[] { c.Me }, response.Members);
                c.Set(c.Me, "STS.Role", Role.Observer);
                Assert.Empty(response.Members);
            }
        }

        /// <summary>
        /// Label_Name joins name and question with a comma and two spaces, as in "Anna,  q2", and
        /// follows their changes. Removing the played interpreter from the room ends the stream and
        /// resets both labels. Removing Ben's language or role resets Label_Audio, and after either
        /// is restored a new arrow click is needed to play him.
        /// </summary>
        [Fact]
        public void LabelsFollowTheOtherUsersAndALeavingInterpreterStopsPlaying()
        {
            using (Classroom c = new Classroom(Role.Observer))
            {
                Assert.Equal("AUDIO: none", c.Text("Label_Audio"));
                ISession anna = c.Interpreter(c.Anna, 2);
                c.Click("Button_InterpreterPrev");
                Assert.Equal("AUDIO: 2", c.Text("Label_Audio"));
                Assert.Equal("Anna,  q2", c.Text("Label_Name"));

                c.Set(c.Anna, "STS.Name", "Anne");
                c.Set(c.Anna, "STS.Question", "why?");
                Assert.Equal("Anne,  why?", c.Text("Label_Name"));
                Assert.Contains(Stream(c.Me, anna), c.Stm.Streams);

                c.Stm.RemoveUser(c.Room, c.Anna);
                Assert.DoesNotContain(Stream(c.Me, anna), c.Stm.Streams);
                Assert.Equal("AUDIO: none", c.Text("Label_Audio"));
                Assert.Equal("nobody", c.Text("Label_Name"));
                // With no interpreter left, the arrow has nothing to play.
                c.Click("Button_InterpreterPrev");
                Assert.Equal("AUDIO: none", c.Text("Label_Audio"));

                c.Interpreter(c.Ben, 3);
                c.Click("Button_InterpreterPrev");
                c.Stm.RemoveProperty(c.Room, c.Ben, "STS.Language");
                Assert.Equal("AUDIO: none", c.Text("Label_Audio"));
                c.Set(c.Ben, "STS.Language", 3);
                c.Click("Button_InterpreterPrev");
                Assert.Equal("AUDIO: 3", c.Text("Label_Audio"));
                c.Stm.RemoveProperty(c.Room, c.Ben, "STS.Role");
                Assert.Equal("AUDIO: none", c.Text("Label_Audio"));
                c.Set(c.Ben, "STS.Role", Role.Interpreter);
                c.Click("Button_InterpreterPrev");
                Assert.Equal("AUDIO: 3", c.Text("Label_Audio"));
            }
        }

        /// <summary>
        /// The arrow goes up by language and stops at the highest: Anna (1), then Ben (3), then Ben
        /// again. Carl, set up without a session, name or question, is passed over. Recall steps
        /// back down, and at the lowest language it stops playing.
        /// </summary>
        [Fact]
        public void ArrowsStepThroughThePlayableLanguages()
        {
            using (Classroom c = new Classroom(Role.Delegate))
            {
                c.Set(c.Me, "STS.InterpreterSession", "response");
                ISession response = c.Session("response");
                ISession anna = c.Interpreter(c.Anna, 1);
                ISession ben = c.Interpreter(c.Ben, 3);
                User carl = new User("Carl");
                c.Stm.AddUser(c.Room, carl);
                c.Set(carl, "STS.Language", 2);
                c.Set(carl, "STS.Role", Role.Interpreter);

                c.Click("Button_InterpreterPrev");
                Assert.Equal(new[] { Stream(c.Me, anna) }, c.Stm.Streams);
                // While an interpreter plays, the delegate's link to the response session has
                // MicMute false and SpeakerMute true; stopping sets SpeakerMute false.
                Assert.Equal(false, c.Link(c.Me, response, Mic));
                Assert.Equal(true, c.Link(c.Me, response, Speaker));
                c.Click("Button_InterpreterPrev");
                Assert.Equal(new[] { Stream(c.Me, ben) }, c.Stm.Streams);
                c.Click("Button_InterpreterPrev");
                Assert.Equal(new[] { Stream(c.Me, ben) }, c.Stm.Streams);

                c.Click("Button_Recall");
                Assert.Equal(new[] { Stream(c.Me, anna) }, c.Stm.Streams);
                c.Click("Button_Recall");
                Assert.Empty(c.Stm.Streams);
                Assert.Equal(false, c.Link(c.Me, response, Speaker));
                Assert.Equal("AUDIO: none", c.Text("Label_Audio"));
            }
        }

        /// <summary>
        /// Holding Recall1 for 1300 ms, with the form's messages pumped during the hold, stores the
        /// playing interpreter and sets the button's tooltip; a click followed by the same wait
        /// stores nothing. A click on a filled preset plays it, RecallInterpreter stops playing,
        /// and Disable then Enable empties the presets.
        /// </summary>
        [Fact]
        public void HeldPresetStoresTheInterpreterAndAClickPlaysIt()
        {
            using (Classroom c = new Classroom(Role.Observer))
            {
                c.Interpreter(c.Anna, 1);
                c.Interpreter(c.Ben, 2);
                c.Click("Button_InterpreterPrev");
                c.Press("Button_Recall1");
                Classroom.Pump(1300);
                c.Release("Button_Recall1");
                ButtonControl.Button preset = c.Control<ButtonControl.Button>("Button_Recall1");
                Assert.Equal("Anna in 1, qid q1", preset.Tooltip);

                c.Click("Button_Recall2");
                Classroom.Pump(1300);
                Assert.Equal(Repeat, c.Control<ButtonControl.Button>("Button_Recall2").Tooltip);

                c.Click("Button_InterpreterPrev");
                c.Click("Button_InterpreterPrev");
                Assert.Equal("AUDIO: 2", c.Text("Label_Audio"));
                c.Click("Button_Recall1");
                Assert.Equal("AUDIO: 1", c.Text("Label_Audio"));
                c.Click("Button_RecallInterpreter");
                Assert.Equal("AUDIO: none", c.Text("Label_Audio"));

                c.View.SetCommand(CommandType.Disable);
                c.View.SetCommand(CommandType.Enable);
                Assert.Equal(Repeat, preset.Tooltip);
                c.Click("Button_InterpreterPrev");
                c.Click("Button_Recall1");
                // After the reset, a click on Recall1 leaves nothing playing.
                Assert.Equal("AUDIO: none", c.Text("Label_Audio"));
            }
        }

        /// <summary>
        /// Both texts are published on Me at once, with no pumping before the asserts.
        /// </summary>
        [Fact]
        public void TypingPublishesNameAndQuestion()
        {
            using (Classroom c = new Classroom(Role.Interpreter))
            {
                c.Control<TextBox>("TextBox_Name").Text = "Maria";
                c.Control<TextBox>("TextBox_Question").Text = "Which page?";
                Assert.Equal("Maria", c.Me.States.GetProperty("STS.Name"));
                Assert.Equal("Which page?", c.Me.States.GetProperty("STS.Question"));
            }
        }

        /// <summary>
        /// STS.Status holds a user, here Anna, and the panel sets MicMute true on the link from the
        /// own session to her. Record on sets MicMute false there and on the link from Me to the
        /// session. Holding Listen sets both true only while it is pressed, and Record off sets
        /// them true again. Another user's STS.StateStatus true sets the link to Anna false and
        /// disables Record and Listen.
        /// </summary>
        [Fact]
        public void RecordPutsTheInterpreterOnAirAndListenTakesItOff()
        {
            using (Classroom c = new Classroom(Role.Interpreter))
            {
                ISession own = c.Room.Sessions[0];
                c.Set(c.Me, "STS.Status", c.Anna);
                Assert.Equal(true, c.Link(own, c.Anna, Mic));

                c.Click("Button_Record");
                Assert.Equal(false, c.Link(c.Me, own, Mic));
                Assert.Equal(false, c.Link(own, c.Anna, Mic));
                Assert.True(c.Control<Control>("Microphone").Visible);
                Assert.False(c.Control<Control>("SpeakersOn").Visible);
                Assert.True(c.Control<Control>("Button_Listen").Enabled);

                c.Press("Button_Listen");
                Assert.Equal(true, c.Link(c.Me, own, Mic));
                Assert.Equal(true, c.Link(own, c.Anna, Mic));
                c.Release("Button_Listen");
                Assert.Equal(false, c.Link(c.Me, own, Mic));
                Assert.Equal(false, c.Link(own, c.Anna, Mic));

                c.Click("Button_Record");
                Assert.Equal(true, c.Link(c.Me, own, Mic));
                Assert.Equal(true, c.Link(own, c.Anna, Mic));
                Assert.True(c.Control<Control>("SpeakersOn").Visible);

                c.Set(c.Ben, "STS.StateStatus", true);
                Assert.Equal(false, c.Link(own, c.Anna, Mic));
                Assert.False(c.Control<Control>("Button_Record").Enabled);
                Assert.False(c.Control<Control>("Button_Listen").Enabled);
                Assert.True(c.Control<Control>("Microphone").Visible);
            }
        }

        /// <summary>
        /// Clicking Record before the response session exists leaves it Off. Translate.Audible true
        /// leaves Record Off, sets MicMute true for Me under the response session and shows
        /// SpeakersOn. Audible false turns Record On from code, sets MicMute false and hides
        /// SpeakersOn. After that, each Record click flips MicMute: Off gives true, On gives false.
        /// </summary>
        [Fact]
        public void AudibilityTurnsTheDelegateSpeakersAndResponseMic()
        {
            using (Classroom c = new Classroom(Role.Delegate))
            {
                ToggleButton record = c.Control<ToggleButton>("Button_Record");
                c.Click("Button_Record");
                Assert.Equal(ToggleButton.ToggleState.Off, record.State);
                c.Set(c.Me, "STS.InterpreterSession", "response");
                ISession response = c.Session("response");
                // Reads MicMute as set for Me under the response session, keyed by session and
                // user.
                Func<object> mic = () => c.Stm.SessionAudioProperties[Stream(response, c.Me)][Mic];

                c.Set(c.Me, "Translate.Audible", true);
                Assert.Equal(ToggleButton.ToggleState.Off, record.State);
                Assert.Equal(true, mic());
                Assert.True(c.Control<Control>("SpeakersOn").Visible);

                c.Set(c.Me, "Translate.Audible", false);
                Assert.Equal(ToggleButton.ToggleState.On, record.State);
                Assert.Equal(false, mic());
                Assert.False(c.Control<Control>("SpeakersOn").Visible);

                c.Click("Button_Record");
                Assert.Equal(true, mic());
                c.Click("Button_Record");
                Assert.Equal(false, mic());
            }
        }

        /// <summary>
        /// The player is unmuted from the start. It is muted while Record is on or while another
        /// user's STS.StateStatus is true, and Pause unmutes it again.
        /// </summary>
        [Fact]
        public void MainAudioIsMutedWhileOnAirOrWhileTheDelegatesSpeak()
        {
            using (Classroom c = new Classroom(Role.Interpreter))
            {
                Assert.Equal(TEventCall.UnmuteMainAudio, c.Stm.MainAudio);
                c.Click("Button_Record");
                Assert.Equal(TEventCall.MuteMainAudio, c.Stm.MainAudio);
                c.Click("Button_Record");
                Assert.Equal(TEventCall.UnmuteMainAudio, c.Stm.MainAudio);

                c.Set(c.Ben, "STS.StateStatus", true);
                Assert.Equal(TEventCall.MuteMainAudio, c.Stm.MainAudio);
                c.View.SetCommand(CommandType.Pause);
                Assert.Equal(TEventCall.UnmuteMainAudio, c.Stm.MainAudio);
            }
        }

        /// <summary>
        /// Knows three keys and returns null for all others, so the test can see the panel fall
        /// back to its built-in English.
        /// </summary>
        private sealed class Phrases : ResourceManager
        {
            public override string GetString(string name)
            {
                switch (name)
                {
                    case "YOU_ARE_OBSERVER": return "Beobachter";
                    case "SetDefault": return "niemand";
                    case "AUDIO": return "TON: ";
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Only the prefix of Label_Audio is localized, so "none" stays. SetDefault gives both the
        /// empty name label and the RecallInterpreter tooltip. Setting null restores the English
        /// texts.
        /// </summary>
        [Fact]
        public void ResourceManagerLocalizesTextsAndFallsBackToTheBuiltIn()
        {
            using (Classroom c = new Classroom(Role.Observer))
            {
                c.View.SetResourceManager(new Phrases());
                Classroom.Pump();
                Assert.Equal("Beobachter", c.Text("Label_Status_Title"));
                Assert.Equal("TON: none", c.Text("Label_Audio"));
                Assert.Equal("niemand", c.Text("Label_Name"));
                Assert.Equal("niemand", c.Control<ButtonControl.Button>("Button_RecallInterpreter").Tooltip);
                Assert.Equal(Repeat, c.Control<ButtonControl.Button>("Button_Recall1").Tooltip);

                c.View.SetResourceManager(null);
                Classroom.Pump();
                Assert.Equal("You are observer", c.Text("Label_Status_Title"));
                Assert.Equal("nobody", c.Control<ButtonControl.Button>("Button_RecallInterpreter").Tooltip);
            }
        }

        /// <summary>
        /// Disposing the view deletes the own interpreter session. So does disposing the form that
        /// holds it, since a form disposes its child controls.
        /// </summary>
        [Fact]
        public void DisposeDeletesThePrivateSession()
        {
            using (Classroom c = new Classroom(Role.Interpreter))
            {
                Assert.Single(c.Room.Sessions);
                c.View.Dispose();
                Assert.Empty(c.Room.Sessions);
            }
            Classroom closed = new Classroom(Role.Interpreter);
            closed.Dispose();
            Assert.Empty(closed.Room.Sessions);
        }
    }
}
