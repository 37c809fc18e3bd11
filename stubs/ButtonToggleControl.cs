// Stand-in for the outside ButtonToggleControl library: an image button that flips between Off
// and On at each click and reports the flip, written from what STSView does with it.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ButtonToggleControl
{
    /// <summary>A click that turned the toggle Off (OnButtonClickToggleDowm) or On (OnButtonClickToggleUp).</summary>
    public enum EventTypeButton
    {
        OnButtonClickToggleDowm,
        OnButtonClickToggleUp
    }

    public enum ToggleButtonStatusType
    {
        NORMAL
    }

    public class MyEventArgs : EventArgs
    {
        public MyEventArgs(EventTypeButton e)
        {
            Event = e;
        }

        public EventTypeButton Event { get; private set; }
    }

    public delegate void MyEventHandler(object sender, MyEventArgs e);

    public class ToggleButton : Control
    {
        public enum ToggleState
        {
            Off,
            On
        }

        private ToggleState _state;
        private Image[] _images;
        private bool _pressed;
        private bool _hover;

        public ToggleButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>Raised by a click, after State has flipped. Setting State from code raises nothing.</summary>
        public event MyEventHandler EventButton;

        public ToggleButtonStatusType Status { get; set; }
        public string ButtonText { get; set; }
        public bool Invisible { get; set; }
        public bool InvisibleTouched { get; set; }

        public ToggleState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Eight images: normal, pressed, disabled and highlight while Off, then the same four while On.
        /// </summary>
        public void SetButtonImage(Image[] images)
        {
            _images = images;
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _pressed = true;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!_pressed)
            {
                return;
            }
            _pressed = false;
            State = State == ToggleState.On ? ToggleState.Off : ToggleState.On;
            EventButton?.Invoke(this, new MyEventArgs(State == ToggleState.On ? EventTypeButton.OnButtonClickToggleUp : EventTypeButton.OnButtonClickToggleDowm));
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _hover = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _hover = false;
            _pressed = false;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Invisible && !(InvisibleTouched && _pressed))
            {
                return;
            }
            if (_images != null)
            {
                int offset = State == ToggleState.On ? 4 : 0;
                e.Graphics.DrawImage(_images[offset + (!Enabled ? 2 : _pressed ? 1 : _hover ? 3 : 0)], ClientRectangle);
            }
            TextRenderer.DrawText(e.Graphics, ButtonText, Font, ClientRectangle, ForeColor);
        }
    }
}
