/*
 * Lets the user drag a WinForms UserControl inside its parent with the mouse, and clamps each new
 * position so the control stays at least padding pixels inside the parent's left, right and bottom
 * edges and below a top limit. The constructor hooks mouse handlers on both the control and its
 * parent, so the control must already have a Parent when it is passed in. A press on the control
 * records the grab point, and later moves and the release reposition the control through
 * SetPosition. When NeedParentMove is true, pressing and dragging on the parent hides the control
 * until the button is released.
 */
namespace ProjectChat
{
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class ControlMover
    {
        /// <summary>
        /// The control being moved. Its Parent supplies the extra mouse events and the bounds used
        /// for clamping.
        /// </summary>
        private UserControl moveControl;
        private MouseStatus mouseStatus;
        /// <summary>
        /// The point inside the control where the button went down, in the control's own client
        /// coordinates.
        /// </summary>
        private Point oldPosition;
        private Point newPosition;
        /// <summary>
        /// The smallest gap, in pixels, kept between the control and the parent's edges.
        /// </summary>
        private int padding = 5;
        /// <summary>
        /// Set only by a press on the parent while NeedParentMove is true. The parent move and
        /// release handlers do nothing unless it is set.
        /// </summary>
        private bool mouseDown;
        private bool needParentMove;
        private bool isDrawTitle;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ControlMover(UserControl moveControl)
        {
            this.moveControl = moveControl;
            AddEvent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddEvent()
        {
            // Parent is read here, so a control that has no parent throws a NullReferenceException
            // at construction.
            moveControl.Parent.MouseDown += new MouseEventHandler(Parent_MouseDown);
            moveControl.Parent.MouseMove += new MouseEventHandler(Parent_MouseMove);
            moveControl.Parent.MouseUp += new MouseEventHandler(Parent_MouseUp);
            moveControl.MouseDown += new MouseEventHandler(Move_MouseDown);
            moveControl.MouseMove += new MouseEventHandler(Move_MouseMove);
            moveControl.MouseUp += new MouseEventHandler(Move_MouseUp);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Move_MouseDown(object sender, MouseEventArgs e)
        {
            oldPosition = e.Location;
            mouseStatus = MouseStatus.MouseDown;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Move_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseStatus == MouseStatus.MouseDown)
            {
                SetPosition(e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Move_MouseUp(object sender, MouseEventArgs e)
        {
            // Repositions once more on release, so the final location follows where the button was
            // let go.
            mouseStatus = MouseStatus.MouseUp;
            SetPosition(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Parent_MouseDown(object sender, MouseEventArgs e)
        {
            if (!NeedParentMove)
            {
                return;
            }
            mouseDown = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Parent_MouseMove(object sender, MouseEventArgs e)
        {
            if (!mouseDown)
            {
                return;
            }
            // Hides the control while the parent is being dragged. Parent_MouseUp shows it again
            // and clears mouseDown.
            moveControl.Visible = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Parent_MouseUp(object sender, MouseEventArgs e)
        {
            if (!mouseDown)
            {
                return;
            }
            mouseDown = false;
            moveControl.Visible = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPosition(MouseEventArgs e)
        {
            // Adds the mouse's movement since the grab point to the current location. Example:
            // Location.X 100, grab at X 10 and mouse now at X 30 give 100 + 30 - 10 = 120.
            newPosition.X = (moveControl.Location.X + e.X) - oldPosition.X;
            newPosition.Y = (moveControl.Location.Y + e.Y) - oldPosition.Y;
            Control parent = moveControl.Parent;

            // Continuing the example with width 50, padding 5 and a parent 160 wide: 120 + 50 + 5
            // = 175 is not below 160, so X is clamped to 160 - 50 - 5 = 105. A position at or left
            // of padding snaps to 5 instead.
            bool insideX = ((newPosition.X + moveControl.Width) + padding) < parent.Width && (newPosition.X - padding) > 0;
            if (!insideX)
            {
                newPosition.X = ((newPosition.X + moveControl.Width) + padding) >= parent.Width ? (parent.Width - moveControl.Width) - padding : padding;
            }

            // With IsDrawTitle set, the top limit is padding plus 0x19, and a position at or above
            // that limit snaps down to it.
            int top = IsDrawTitle ? padding + 0x19 : padding;
            bool insideY = ((newPosition.Y + moveControl.Height) + padding) < parent.Height && (newPosition.Y - top) > 0;
            if (!insideY)
            {
                newPosition.Y = ((newPosition.Y + moveControl.Height) + padding) >= parent.Height ? (parent.Height - moveControl.Height) - padding : top;
            }

            moveControl.Location = newPosition;
        }

        public bool NeedParentMove
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => 
                this.needParentMove;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => 
                this.needParentMove = value;
        }

        public bool IsDrawTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => 
                this.isDrawTitle;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => 
                this.isDrawTitle = value;
        }
    }
}
