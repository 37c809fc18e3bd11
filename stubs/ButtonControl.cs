// Stand-in for the outside ButtonControl library: an image button that paints its images and
// reports presses, written from what STSView does with it.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ButtonControl
{
    /// <summary>
    /// What a press is doing: none, held down (OnMouseClicked), released over the button
    /// (OnMouseUp) or ended (OnLossOfFous).
    /// </summary>
    public enum EventTypeButton
    {
        none,
        OnMouseClicked,
        OnMouseUp,
        OnLossOfFous
    }

    public enum ButtonStateType
    {
        NORMAL
    }

    public enum ButtonProperty
    {
        UseImages
    }

    public class MyEventArgs : EventArgs
    {
        public MyEventArgs(EventTypeButton e)
        {
            Event = e;
        }

        public EventTypeButton Event { get; private set; }
    }

    public class MyMouseEventArgs : MyEventArgs
    {
        public MyMouseEventArgs(EventTypeButton e) : base(e)
        {
        }
    }

    public delegate void MyEventHandler(object sender, MyEventArgs args);
    public delegate void MyMouseEventHandler(object sender, MyMouseEventArgs args);

    public class Button : Control
    {
        private readonly ToolTip _toolTip = new ToolTip();
        private string _tooltip = string.Empty;
        private Image[] _images;
        private bool _useImages;
        private bool _hover;

        public Button()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>Raised once with OnMouseUp when a press is released over the button.</summary>
        public event MyEventHandler EventButton;

        /// <summary>Raised with OnMouseClicked when a press starts and OnLossOfFous when it ends.</summary>
        public event MyMouseEventHandler EventMouse;

        public Image ButtonImage { get; set; }
        public string ButtonText { get; set; }
        public Color ColorizeWith { get; set; }
        public bool Invisible { get; set; }
        public bool InvisibleTouched { get; set; }
        public EventTypeButton State { get; set; }
        public ButtonStateType Status { get; set; }

        public string Tooltip
        {
            get
            {
                return _tooltip;
            }
            set
            {
                _tooltip = value;
                _toolTip.SetToolTip(this, value);
            }
        }

        /// <summary>Normal, pressed, disabled and highlight images, in that order.</summary>
        public void SetImages(Image[] images)
        {
            _images = images;
            Invalidate();
        }

        /// <summary>With UseImages set and images given, the button paints them and shows itself.</summary>
        public void SetProperty(ButtonProperty property, bool value)
        {
            _useImages = value;
            if (value && _images != null)
            {
                Visible = true;
            }
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            State = EventTypeButton.OnMouseClicked;
            Invalidate();
            EventMouse?.Invoke(this, new MyMouseEventArgs(EventTypeButton.OnMouseClicked));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (EndPress())
            {
                EventButton?.Invoke(this, new MyEventArgs(EventTypeButton.OnMouseUp));
            }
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
            EndPress();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            EndPress();
        }

        /// <summary>Ends a press under way with OnLossOfFous; false when there was none.</summary>
        private bool EndPress()
        {
            Invalidate();
            if (State != EventTypeButton.OnMouseClicked)
            {
                return false;
            }
            State = EventTypeButton.none;
            EventMouse?.Invoke(this, new MyMouseEventArgs(EventTypeButton.OnLossOfFous));
            return true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            bool pressed = State == EventTypeButton.OnMouseClicked;
            if (Invisible && !(InvisibleTouched && pressed))
            {
                return;
            }
            Image image = ButtonImage;
            if (_useImages && _images != null)
            {
                image = _images[!Enabled ? 2 : pressed ? 1 : _hover ? 3 : 0];
            }
            if (image != null)
            {
                e.Graphics.DrawImage(image, ClientRectangle);
            }
            TextRenderer.DrawText(e.Graphics, ButtonText, Font, ClientRectangle, ForeColor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
